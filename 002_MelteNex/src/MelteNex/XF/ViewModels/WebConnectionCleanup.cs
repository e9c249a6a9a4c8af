namespace MelteNex.XF.ViewModels
{
    public static class ViewModelDisposer
    {
        public static void r(WebConnectionViewModel vm) => vm.CloseTunnelIfNeeded();
    }

    public static class ConnectionCleanup
    {
        public static void r(WebConnectionViewModel vm) => vm.Close();
    }
}
