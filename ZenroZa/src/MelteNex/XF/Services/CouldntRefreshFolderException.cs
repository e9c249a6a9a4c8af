/*
 * Exception that wraps another exception, reusing its message and keeping it as the inner
 * exception.
 */
using System;

namespace MelteNex.XF.Services
{
    public class CouldntRefreshFolderException:Exception
    {
        public CouldntRefreshFolderException(Exception ex) : base(ex.Message, ex)
        { }
    }
}
