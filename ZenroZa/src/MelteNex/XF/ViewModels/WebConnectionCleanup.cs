namespace MelteNex.XF.ViewModels
{
    public static class ViewModelDisposer
    {
        public static void Dispose(WebConnectionViewModel vm) => vm.CloseTunnelIfNeeded();
    }

    public static class ConnectionCleanup
    {
        public static void Run(WebConnectionViewModel vm) => vm.Close();
    }
}
