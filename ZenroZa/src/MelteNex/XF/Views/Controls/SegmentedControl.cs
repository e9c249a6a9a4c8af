using System.Collections.Generic;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    /// <summary>
    /// A row of options of which one is chosen; SelectedValue holds the chosen option's label.
    /// </summary>
    [ContentProperty(nameof(Options))]
    public class SegmentedControl : View
    {
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(string), typeof(SegmentedControl), null, BindingMode.TwoWay);

        public string SelectedValue
        {
            get => (string)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        public IList<SegmentedControlOption> Options { get; } = new List<SegmentedControlOption>();
    }

    public class SegmentedControlOption : BindableObject
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(SegmentedControlOption), null);

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
    }
}
