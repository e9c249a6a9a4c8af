using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class LocalWebView : CustomWebView
    {
        /// <summary>
        /// A view shown beside the page, sharing the page's binding context.
        /// </summary>
        public View Side { get; set; }
    }
}
