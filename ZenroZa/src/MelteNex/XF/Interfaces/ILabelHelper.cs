using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// Plattform ILabelHelper to calculate label bounds
    /// </summary>
    public interface ILabelHelper
    {
        /// <summary>
        /// -1 is the Xamarin.Forms value for an unset WidthRequest and is used when no width is
        /// given.
        /// </summary>
        Size MeasureSize(Label label, double widthRequest = -1);
    }
}
