/*
 * Event severity levels with explicit values 0 to 5; Unknown is 0.
 */
namespace MelteNex.XF.Models
{
    public enum WindowsEventLevel
    {
        Unknown = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        AuditFailure =4,
        AuditSuccess = 5
    }
}
