/*
 * A StackLayout that behaves as a button. On iOS it holds a real Button. On Android it holds a
 * tappable Label 44 units high, which can be preceded by a wrapping description label. Both
 * platforms route a press through Gesture_Tapped. That method raises Clicked and then runs
 * ClickedCommand if the command allows it. Changes to Text are forwarded to the inner view stored
 * in _view, and Description is applied only on Android.
 */
using System;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class CustomButton : StackLayout
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomButton), null, BindingMode.OneWay, null, TextPropertyChanged);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // _view holds the Label on Android and the Button on iOS; for any other type, the
            // change is ignored.
            var button = ((CustomButton)bindable)._view;
            switch (button)
            {
                case Label label:
                    label.Text = (string)newValue;
                    break;
                case Button label:
                    label.Text = (string)newValue;
                    break;
            }
        }

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(CustomButton), null, BindingMode.OneWay, null, DescriptionPropertyChanged);
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        static void DescriptionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // On other platforms the description is stored but never shown.
            if (Device.RuntimePlatform == Device.Android)
                ((CustomButton)bindable).UpdateDescriptionLabel((string)newValue);
        }

        /// <summary>
        /// Raised before ClickedCommand is run; the sender is the inner Label or Button, not this
        /// layout.
        /// </summary>
        public event EventHandler Clicked;
        public static readonly BindableProperty ClickedCommandProperty = BindableProperty.Create(nameof(ClickedCommand), typeof(System.Windows.Input.ICommand), typeof(CustomButton), null, BindingMode.OneWay);
        public System.Windows.Input.ICommand ClickedCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }
        public static readonly BindableProperty ClickedCommandParameterProperty = BindableProperty.Create(nameof(ClickedCommandParameter), typeof(object), typeof(CustomButton), null, BindingMode.OneWay);
        public object ClickedCommandParameter
        {
            get { return GetValue(ClickedCommandParameterProperty); }
            set { SetValue(ClickedCommandParameterProperty, value); }
        }

        /// <summary>
        /// The inner view that shows Text; it is set in the Android branch or by
        /// GenerateButtonView.
        /// </summary>
        View _view;

        public CustomButton()
            : base()
        {
            View view = null;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    view = GenerateButtonView();
                    break;
                case Device.Android:
                    var label = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 44.0
                    };
                    // Dynamic resources are used so that a change to the theme dictionary
                    // recolours the control while it is displayed.
                    label.SetDynamicResource(Label.TextColorProperty, nameof(ColorStyles.ButtonForegroundColor));

                    view = label;
                    _view = label;
                    var gesture = new TapGestureRecognizer();
                    gesture.Tapped += Gesture_Tapped;
                    view.GestureRecognizers.Add(gesture);
                    // The layout matches the label's 44-unit height, so the tap area fills the
                    // control.
                    this.HeightRequest = 44.0;
                    break;
            }
            // This inset sits on the child until a description appears; UpdateDescriptionLabel
            // then moves it to the layout's Padding.
            view.Margin = new Thickness(16, 8);
            this.SetDynamicResource(BackgroundColorProperty, nameof(ColorStyles.ButtonBackgroundColor));
            this.Children.Add(view);
        }

        void Gesture_Tapped(object sender, EventArgs e)
        {
            // Copying the delegate first means a handler that unsubscribes between the check and
            // the call cannot cause a null invocation.
            var handler = Clicked;
            if (handler != null) handler(sender, e);

            // The parameter is read at each press, so rebinding ClickedCommandParameter takes
            // effect for the next press.
            var command = ClickedCommand;

            if (command == null)
                return;


            // make sure the command can be executed
            if (command.CanExecute(ClickedCommandParameter))
                // invoke the command
                command.Execute(ClickedCommandParameter);
        }

        /// <summary>
        /// Builds the iOS view and also records it in _view, so TextPropertyChanged can reach it.
        /// </summary>
        private Button GenerateButtonView()
        {
            var button = new Button
            {
                Text = this.Text,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            button.SetDynamicResource(Button.TextColorProperty, nameof(ColorStyles.ForegroundColor));
            // Forwarding the Button's Clicked event gives iOS the same Clicked-then-command path
            // as the Android tap gesture.
            button.Clicked += (sender, e) => { Gesture_Tapped(sender, e); };

            // The button takes the same background resource as the surrounding layout.
            button.SetDynamicResource(BackgroundColorProperty, nameof(ColorStyles.ButtonBackgroundColor));

            _view = button;

            return button;
        }

        /// <summary>
        /// Toggles a description label at index 0. For example, setting Description to "Sync" with
        /// one child inserts the label, which shifts the main label to index 1. The 16,8 inset then
        /// moves from that child to the layout's Padding. Setting it back to "" or whitespace
        /// removes the label, resets Padding to 0 and restores the child's 16,8 margin.
        /// </summary>
        void UpdateDescriptionLabel(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                if (this.Children.Count == 1)
                {
                    this.Children.Insert(0, new Label
                    {
                        Text = text,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    });
                    this.Padding = new Thickness(16, 8);
                    this.Children[1].Margin = new Thickness(0);
                }
                else if (this.Children[0] is Label descriptionLabel)
                    descriptionLabel.Text = text;
            }
            else
            {
                // The removal runs only when a description is present, so clearing it repeatedly
                // does nothing.
                if (this.Children.Count == 2)
                {
                    this.Padding = new Thickness(0);
                    this.Children.RemoveAt(0);
                    this.Children[0].Margin = new Thickness(16, 8);
                }
            }
        }
    }
}
