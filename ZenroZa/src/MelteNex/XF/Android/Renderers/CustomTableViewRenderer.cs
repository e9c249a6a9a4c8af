/*
 * Removes row separators from CustomTableView elements whose ShowSeperators is false. It swaps in
 * an adapter that makes each row's second child transparent and sets the list's divider to
 * transparent with zero height. When ShowSeperators is true, the base renderer's setup is left
 * unchanged.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.CustomTableView), typeof(MelteNex.XF.Android.Renderers.CustomTableViewRenderer))]

namespace MelteNex.XF.Android.Renderers {

	public class CustomTableViewRenderer : Xamarin.Forms.Platform.Android.TableViewRenderer {

		public CustomTableViewRenderer(Context context) : base(context) {

		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TableView> e)
        {
			base.OnElementChanged(e);

			// Stops after the base setup when there is no native list or element, or when
			// separators are wanted.
			if (Control == null || Element == null || ((CustomTableView)Element).ShowSeperators) return;

            // The adapter wraps the same native ListView and element, so rows still come from the
            // base table model.
            Control.Adapter = new MyTableViewModelRenderer(Control.Context, Control, this.Element);
            Control.Divider = new ColorDrawable(global::Android.Graphics.Color.Transparent); //Or adjust as needed
            Control.DividerHeight = 0; //Or adjust as needed
        }

		public class MyTableViewModelRenderer : TableViewModelRenderer
		{
            public MyTableViewModelRenderer(Context context, global::Android.Widget.ListView listView, Xamarin.Forms.TableView view) : base(context, listView, view)
            {
            }

            public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
            {
                var view = (ViewGroup)base.GetView(position, convertView, parent);
                // Assumes each row view from the base adapter has at least two children; the
                // second one is made transparent on every bind, including recycled rows.
                view.GetChildAt(1).SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                return view;
            }
        }
    }
}
