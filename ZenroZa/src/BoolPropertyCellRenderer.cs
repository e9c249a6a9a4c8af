/*
 * Renders a BoolPropertyCell as an Android row with the cell's text beside a switch that mirrors
 * its On value but is disabled, so the user cannot toggle it. GetCellCore reuses a recycled row
 * only when its root id matches this layout. It keeps the looked-up title and switch views in a
 * holder stored on the row's Tag, so later binds skip the view lookups.
 */
using System;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Views.Cells;
using AndroidX.AppCompat.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.Lang;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Cells.BoolPropertyCell), typeof(BoolPropertyCellRenderer))]

internal class BoolPropertyCellRenderer : CellRenderer
{
    /// <summary>
    /// Holds the two child views, found once per inflated row; it derives from Java.Lang.Object so
    /// it can be stored in the native Tag.
    /// </summary>
    private class CellViewHolder : Java.Lang.Object
    {
        private readonly TextView _text;
        private readonly SwitchCompat _switch;

        public TextView TitleText { get { return _text; } }
        public SwitchCompat ToggleSwitch { get { return _switch; } }


        public CellViewHolder(Android.Views.ViewGroup parent)
        {
            _text = parent.FindViewById<TextView>(Resource.Id.bool_property_text);
            _switch = parent.FindViewById<SwitchCompat>(Resource.Id.bool_property_switch);
        }
    }

    protected override Android.Views.View GetCellCore(Xamarin.Forms.Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
    {
        Android.Views.ViewGroup cell = convertView as Android.Views.ViewGroup;

        // A recycled view built from another layout has a different root id and cannot be reused,
        // so a fresh row is inflated without a parent.
        if (cell == null || cell.Id != Resource.Id.bool_property_root)
        {
            cell = ViewUtils.InflateView<Android.Views.ViewGroup>(Resource.Layout.bool_property_cell, null);
        }

        CellViewHolder nativeCell = cell.Tag as CellViewHolder;

        // Freshly inflated rows have no holder yet, while recycled rows keep theirs.
        if (nativeCell == null)
        {
            cell.Tag = nativeCell = new CellViewHolder(cell);
        }

        var formsCell = (MelteNex.XF.Views.Cells.BoolPropertyCell)item;

        nativeCell.TitleText.Text = formsCell.Text;
        nativeCell.ToggleSwitch.Checked = formsCell.On;
        // Disabled on every bind, so the switch only shows On and never changes it.
        nativeCell.ToggleSwitch.Enabled = false;
        return cell;
    }
}
