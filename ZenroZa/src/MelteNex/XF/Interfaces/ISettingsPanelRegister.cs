using MelteNex.XF.ViewModels.Settings;

namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// A connection settings panel that holds the choice of the connection's template.
    /// </summary>
    public interface ISettingsPanelRegister
    {
        SelectTemplateViewModel SelectTemplate { get; }
    }
}
