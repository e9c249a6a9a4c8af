/*
 * Measures a label's size through the ILabelHelper the XLabs resolver supplies, and passes the
 * width through unchanged.
 */
using Xamarin.Forms;
using XLabs.Ioc;
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.Helpers
{
    public static class LabelExtensions
    {
        public static Size MeasureSize(this Label label, double widthRequest = -1)
        {
            return Resolver.Resolve<ILabelHelper>().MeasureSize(label, widthRequest);
        }
    }
}
