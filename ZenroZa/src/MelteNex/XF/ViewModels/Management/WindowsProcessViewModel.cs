using MelteNex.XF.Models;

namespace MelteNex.XF.ViewModels.Management
{
    public class WindowsProcessViewModel : ViewModel
    {
        public WindowsProcessModel Process { get; }

        public uint Id => Process.ProcessId;
        public string Name => Process.Name;
        public ulong Memory => Process.WorkingSetSize;
        public string Handle => Process.Handle;
        public string ComputerName => Process.ComputerName;

        public WindowsProcessViewModel(WindowsProcessModel model)
        {
            Process = model;
        }
    }
}
