/*
 * Serves a list that subclasses fill in to Android adapter views, uses each position as the item
 * id, and measures the widest row the adapter draws.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

internal abstract class ListAdapter<T> : BaseAdapter<T>
{
    public override T this[int position] => Items[position];

    public override int Count => Items.Count;

    public override long GetItemId(int position)
    {
        return position;
    }

    public int MeasureContentWidth()
    {
        var ms = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
        var maxWidth = 0;
        View listItem = null;

        for (var i = 0; i < Count; i++)
        {
            // Passing the previous row back as the convert view offers GetView one view to reuse
            // for every row, and no parent is given.
            listItem = this.GetView(i, listItem, null);
            listItem.Measure(ms, ms);
            maxWidth = System.Math.Max(maxWidth, listItem.MeasuredWidth);
        }

        return maxWidth;
    }

    protected IList<T> Items;
}
