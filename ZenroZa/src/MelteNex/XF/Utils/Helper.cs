using Xamarin.Forms;

namespace MelteNex.XF.Utils
{
    public static class Helper
    {
        /// <summary>
        /// Ends the app, so its next start reads the stored settings afresh.
        /// </summary>
        public static void RestartApp()
        {
            Application.Current.Quit();
        }
    }
}
