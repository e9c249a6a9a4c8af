/*
 * Declares read-only device information: identity, display, firmware and hardware versions,
 * memory, language, time zone and whether a hardware keyboard is attached.
 */
namespace MelteNex.XF.Interfaces
{
    public interface IDevice
    {
        string Id { get; }
        
        IDisplay Display { get; }

        string Name { get; }

        string FirmwareVersion { get; }

        string HardwareVersion { get; }

        string Manufacturer { get; }

        long TotalMemory { get; }

        string LanguageCode { get; }

        double TimeZoneOffset { get; }

        string TimeZone { get; }

        bool HardwareKeyboardConnected { get; }
    }
}
