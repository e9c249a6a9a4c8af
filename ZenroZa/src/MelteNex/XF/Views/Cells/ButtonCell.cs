using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Cells
{
    /// <summary>
    /// A row that acts as a button; Description is shown below the text.
    /// </summary>
    public class ButtonCell : TextCell
    {
        public static readonly BindableProperty ClickedCommandProperty = BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(ButtonCell), null,
            propertyChanged: (b, o, n) => ((ButtonCell)b).Command = (ICommand)n);

        public event EventHandler Clicked;

        public ICommand ClickedCommand
        {
            get => (ICommand)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public string Description
        {
            get => Detail;
            set => Detail = value;
        }

        protected override void OnTapped()
        {
            base.OnTapped();
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SettingsMenuCell : ImageCell
    {
    }
}
