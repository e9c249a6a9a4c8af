/*
 * Three service states numbered 0 to 2; OK is the default value.
 */
namespace MelteNex.XF.ViewModels.Management
{
    public enum ServiceState
    {
        OK,
        Warning,
        NotOK
    }
}
