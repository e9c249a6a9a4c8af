using MelteNex.XF.Interfaces;
using XLabs.Ioc;

namespace MelteNex.XF.Android
{
    /// <summary>
    /// Registers the services the Android head provides, in the container ServiceInitializer set up.
    /// </summary>
    public static class AndroidServices
    {
        public static void Register(IDependencyContainer container)
        {
            container.Register<IClipboardService>(new ClipboardService());
            container.Register<ILabelHelper>(new LabelMeasurer());
            container.RegisterSingle<IEmailService, MailSender>();
            container.RegisterSingle<SharedFileImporter, SharedFileImporter>();
            container.RegisterSingle<IFileChooser, FileChooser>();
            container.Register<IDevice>(new AndroidDevice());
            container.Register<IDisplay>(new AndroidDisplay());
            container.Register<IToolbarItemManager>(new ToolbarItemManager());
        }
    }
}
