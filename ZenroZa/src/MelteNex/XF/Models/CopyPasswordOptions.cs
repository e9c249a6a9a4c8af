using System;
using XLabs.Ioc;

namespace MelteNex.XF.Models
{
    /// <summary>
    /// Enum describing what data to copy to clipboard when downloading credential
    /// </summary>
    [Flags]
    public enum CopyPasswordOptions
    {
        /// <summary>
        /// Flags combine bitwise: CopyPassword | DontShowPopup is 3. Cancelled is 128, well clear
        /// of the option bits.
        /// </summary>
        None = 0,
        CopyPassword = 1,
        DontShowPopup = 2,
        /// <summary>
        /// Flag for inner use only: If set user has cancelled
        /// </summary>
        Cancelled = 0x80
    }
}
