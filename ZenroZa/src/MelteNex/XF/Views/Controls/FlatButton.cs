/*
 * A ContentView used as a text button. The constructor creates a centred Label as Content and a
 * single TapGestureRecognizer. Each property's change callback then copies the new value into one
 * of those two objects. The callbacks cast Content to Label and GestureRecognizers[0] to
 * TapGestureRecognizer, so swapping the content or putting another recognizer first would send
 * values to the wrong object or fail.
 */
using RoyalStringResources;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class FlatButton : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(SRDevicesApp.Command,
            typeof(ICommand), typeof(FlatButton), null, BindingMode.OneWay, null, CommandPropertyChanged);
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// The command is not kept by the button itself; it is handed to the tap recognizer created
        /// in the constructor, so tapping the padded area runs it.
        /// </summary>
        private static void CommandPropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
            ((sender as FlatButton).GestureRecognizers[0] as TapGestureRecognizer).Command = (ICommand)newValue;
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(SRDevicesApp.Text,
            typeof(string), typeof(FlatButton), null, BindingMode.OneWay, null, TextPropertyChanged);
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The label shows the text in invariant upper case, so "Save" appears as "SAVE"; a null
        /// value clears the label text through the null-conditional call.
        /// </summary>
        private static void TextPropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
            ((sender as FlatButton).Content as Label).Text = ((string)newValue)?.ToUpperInvariant();
        }

        /// <summary>
        /// Change callbacks run only when the value actually changes, so the 14.0 default reaches
        /// the label only after FontSize is set to another value and back.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(SRDevicesApp.FontSize,
            typeof(double), typeof(FlatButton), 14.0, BindingMode.OneWay, null, FontSizePropertyChanged);
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        private static void FontSizePropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
            ((sender as FlatButton).Content as Label).FontSize = (double)newValue;
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(SRDevicesApp.TextColor,
            typeof(Color), typeof(FlatButton), Color.Black, BindingMode.OneWay, null, TextColorPropertyChanged);
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private static void TextColorPropertyChanged(BindableObject sender, object oldValue, object newValue)
        {
            ((sender as FlatButton).Content as Label).TextColor = (Color)newValue;
        }

        public FlatButton()
        {
            // A padding of 8 on every side widens the tappable area around the label text.
            Padding = 8;

            Content = new Label() { HorizontalTextAlignment = TextAlignment.Center };

            GestureRecognizers.Add(new TapGestureRecognizer());
        }
    }
}
