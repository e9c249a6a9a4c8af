/*
 * Renders a SegmentedControl as a horizontal Android RadioGroup with one inflated
 * SegmentedControlButton per option. When a button is checked, its label is written back to the
 * element's SelectedValue.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Android.Renderers;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SegmentedControl), typeof(SegmentedControlRenderer))]
class SegmentedControlRenderer : ViewRenderer<SegmentedControl, RadioGroup>
{
	public SegmentedControlRenderer (Context context) : base(context) { }

	protected override void OnElementChanged(ElementChangedEventArgs<SegmentedControl> args)
	{
		RadioGroup group = new RadioGroup(Context);
		group.Orientation = Orientation.Horizontal;

		group.CheckedChange += (sender, e) => {
			 RadioGroup radioGroup = (RadioGroup)sender;
			 // A CheckedRadioButtonId of -1 means no button is checked, so SelectedValue is left
			 // unchanged.
			 if (radioGroup.CheckedRadioButtonId == -1)
			 {
			 	return;
			 }

			 int radioButtonId = radioGroup.CheckedRadioButtonId;

			 // The checked id is resolved to its child index and then to its button, whose Text
			 // becomes the element's SelectedValue.
			 int index = radioGroup.IndexOfChild(radioGroup.FindViewById(radioButtonId));
			 RadioButton button = (RadioButton)radioGroup.GetChildAt(index);
			 string stringValue = button.Text;

			 args.NewElement.SelectedValue = stringValue;
		};

		base.OnElementChanged(args);

		for (int i = 0; i < args.NewElement.Options.Count; i++)
		{
			SegmentedControlOption segment = args.NewElement.Options[i];
			SegmentedControlButton button = ViewUtils.InflateView<SegmentedControlButton>(Resource.Layout.segmented_control, null);
			button.Text = segment.Label;

			// Only the end buttons get the left and right backgrounds, and the middle ones keep
			// the layout's own background. With a single option, i == 0 matches first, so that
			// button gets only the left one.
			if (i == 0)
			{
				button.SetBackgroundResource(Resource.Drawable.segemented_left_background);
			}
			else if (i == args.NewElement.Options.Count - 1)
			{
				button.SetBackgroundResource(Resource.Drawable.segemented_right_background);
			}

			group.AddView(button);
		}

		this.SetNativeControl(group);
	}
}
