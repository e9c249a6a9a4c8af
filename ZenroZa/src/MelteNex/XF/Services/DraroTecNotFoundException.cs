/*
 * Exception type with no members beyond those it inherits from Exception.
 */
using System;

namespace MelteNex.XF.Services
{
    public class DraroTecNotFoundException:Exception
    {
    }
}
