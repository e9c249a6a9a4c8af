namespace MelteNex.XF.Views.Controls
{
    public class ListView : Xamarin.Forms.ListView
    {
    }
}
