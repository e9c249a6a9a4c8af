/*
 * Exception with only a parameterless constructor, carrying the default base message.
 */
using System;

namespace CytaTro.SSHTunneling
{
    public class UserCanceledException : Exception
    {
        public UserCanceledException() : base()
        {
        }
    }
}
