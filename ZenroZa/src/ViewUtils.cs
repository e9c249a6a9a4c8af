/*
 * Android-side helpers for a Xamarin.Forms app: finding the current activity's root view,
 * inflating layouts, loading drawables either by rendering an image or from app resources,
 * tinting, disposing bitmaps and searching the view hierarchy. Many members reach the activity
 * through ActivityHolder.Get(), and some cast it to MainActivity, so they need a live activity of
 * that type. With no parent given, the hierarchy searches start from CurrentRootView and walk
 * children depth-first, either lazily (the Enumerate methods) or by hit-testing screen rectangles
 * (FindViewAt). The toolbar lookups build on EnumerateViewsOfType and match menu items by their
 * title text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using MelteNex.XF.Android;
using SkiaSharp;
using SkiaSharp.Views.Android;
using TaltaBex;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ImageView = Android.Widget.ImageView;
using Rect = Android.Graphics.Rect;
using Rectangle = Xamarin.Forms.Rectangle;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;

internal static class ViewUtils
{
    /// <summary>
    /// Read once when the class is initialised. Multiplying a size in dp by it gives pixels, so 32
    /// at density 2.0 becomes 64.
    /// </summary>
    public static readonly float DisplayDensity = Android.App.Application.Context.Resources.DisplayMetrics.Density;

    public static View CurrentRootView
    {
        get
        {
            var activity = (MainActivity) ActivityHolder.Get();
            return activity.Window.DecorView.RootView;
        }
    }
    public static T InflateView<T>(int resource, ViewGroup parent = null) where T : View
    {
        var rootview = ((MainActivity) ActivityHolder.Get()).LayoutInflater.Inflate(resource, parent);
        return (T) rootview;
    }

    public static Drawable LoadDrawable(string name, int size = 32)
    {
        return ViewUtils.LoadScaledDrawable(name, size, size);
    }

    /// <summary>
    /// An image rendered by DrawImage at the pixel size wins. Only when that returns null is a
    /// resource name built, looked up, and replaced by a generic user icon if the lookup fails.
    /// </summary>
    public static Drawable LoadScaledDrawable(string name, int width, int height)
    {
        var bitmap = MelteNex.XF.Views.Common.Images.DrawImage(name, (int) (width*DisplayDensity), (int) (height*DisplayDensity));
        if (bitmap != null)
            return new BitmapDrawable(ActivityHolder.Get().Resources, bitmap.ToBitmap());
        name = PathResolver.Resolve(name);
        // Example: "star" at 24x24 becomes "star$32". It lacks "24x24", so it becomes "star24x24".
        // A name that already holds the size keeps its "$32" suffix.
        if (!name.EndsWith("$32"))
            name += "$32";
        if (!name.Contains($"{width}"+$"x{height}"))
        {
            name = name.Replace("$32", "") + $"{width}x{height}";
        }

        var id = ResourceManager.GetDrawableId(ActivityHolder.Get(), name);
        if (id == 0)
        {
            // The fallback depends only on width: any width other than 32 picks "contour1.user",
            // otherwise "user".
            name = width != 32 ? "contour1.user" : "user";
            id = ResourceManager.GetDrawableId(ActivityHolder.Get(), name);
        }

        return ContextCompat.GetDrawable(ActivityHolder.Get(), id);
    }

    /// <summary>
    /// Callers must handle a null result, because any exception during decoding is logged with the
    /// array length and turned into null.
    /// </summary>
    public static Bitmap DecodeBitmap(byte[] data)
    {
        try
        {
            return BitmapFactory.DecodeByteArray(data, 0, data.Length);
        }
        catch (Exception e)
        {
            AppLog.Log("Error Bitmap Array", $"Error loading Byte Array: Length = {data.Length}", null, TaltaBex.RoyalLogEntry.Severities.Debug, null, e);

            return null;
        }
    }

    public static Drawable TintDrawable(this Drawable drawable, int colorResId)
    {
        // colorResId is a resource id, not a colour. It is resolved to an ARGB value against the
        // current activity before ApplyTint runs.
        var color = ContextCompat.GetColor(ActivityHolder.Get(), colorResId);
        return drawable.ApplyTint(color);
    }

    public static Drawable ApplyTint(this Drawable drawable, int color)
    {
        if (drawable != null)
        {
            // From API 21 the platform SetTint is used directly. Older versions go through
            // DrawableCompat. A null drawable skips both branches and null is returned.
            switch ((int) Android.OS.Build.VERSION.SdkInt < 21 ? 1 : 0)
            {
                case 0:
                    drawable.SetTint(color);
                    break;
                case 1:
                    var wrapped = DrawableCompat.Wrap(drawable);
                    drawable.Mutate();
                    DrawableCompat.SetTint(wrapped, color);
                    break;
            }
        }

        return drawable;
    }

    public static void DisposeImageBitmap(ImageView imageView)
    {
        // Only a BitmapDrawable is handled; any other drawable type leaves this method doing
        // nothing.
        BitmapDrawable bitmapDrawable = imageView.Drawable as BitmapDrawable;
        try
        {
            if (bitmapDrawable != null)
            {
                if (bitmapDrawable.Bitmap != null)
                {
                    bitmapDrawable.Bitmap.Dispose();
                }
            }
        }
        finally
        {
            // Disposing the drawable in finally means it is still released if disposing its bitmap
            // throws.
            if (bitmapDrawable != null)
            {
                ((IDisposable) bitmapDrawable).Dispose();
            }
        }
    }

    public static IMenuItem FindMenuItem(ToolbarItem toolbarItem)
    {
        // Every Toolbar in the current window is collected. Titles are compared as plain text, so
        // if several items share the same text, the first one in depth-first order wins.
        Toolbar[] actionBarItems = EnumerateViewsOfType<Toolbar>(null).ToArray();
        for (int i = 0; i < actionBarItems.Length; ++i)
        {
            Toolbar item = actionBarItems[i];
            for (int j = 0, len = item.Menu.Size(); j < len; ++j)
            {
                var menuItem = item.Menu.GetItem(j);
                if (toolbarItem.Text == menuItem.TitleFormatted.ToString())
                {
                    return menuItem;
                }
            }
        }

        return null;
    }

    public static Toolbar FindToolbarForItem(ToolbarItem toolbarItem)
    {
        // Same search as FindMenuItem, but this returns the toolbar that owns the matching item.
        Toolbar[] actionBarItems = EnumerateViewsOfType<Toolbar>(null).ToArray();
        for (int i = 0; i < actionBarItems.Length; ++i)
        {
            Toolbar item = actionBarItems[i];
            for (int j = 0, len = item.Menu.Size(); j < len; ++j)
            {
                var menuItem = item.Menu.GetItem(j);
                if (toolbarItem.Text == menuItem.TitleFormatted.ToString())
                {
                    return item;
                }
            }
        }

        return null;
    }

    public static View FindViewAt(int x, int y)
    {
        return FindChildViewAt((ViewGroup) ViewUtils.CurrentRootView, x, y);
    }

    public static View FindChildViewAt(ViewGroup parent, int x, int y)
    {
        // x and y are screen coordinates, because the rectangles come from GetLocationOnScreen. A
        // hidden parent, or a point outside it, yields null.
        var rootRec = GetScreenRect(parent);

        if (!parent.IsShown ||
            !rootRec.Contains(x, y))
            return null;
        // Children are tested from the last index down, so the topmost shown child containing the
        // point wins. If no child matches, the parent itself is returned.
        for (int i = parent.ChildCount - 1; i >= 0; i--)
        {
            View child = parent.GetChildAt(i);
            var rec = GetScreenRect(child);
            if (!child.IsShown || !rec.Contains(x, y))
                continue;
            if (child is ViewGroup vg)
            {
                // This recursion cannot yield null: the child has already passed the shown and
                // contains checks, so at worst it returns itself.
                return ViewUtils.FindChildViewAt(vg, x, y);
            }

            return child;
        }

        return parent;
    }

    public static Rect GetScreenRect(View view)
    {
        int[] location = new int[2];
        view.GetLocationOnScreen(location);
        // Example: a 100x50 view at (10,20) gives Rect(10,20,110,70). Rect.Contains excludes the
        // right and bottom edges, so (110,40) does not match.
        return new Rect(location[0], location[1], location[0] + view.Width, location[1] + view.Height);
    }

    /// <summary>
    /// This is a lazy pre-order walk: each view is yielded before its descendants, and the tree is
    /// read only as the caller enumerates. The type parameter is named view.
    /// </summary>
    public static IEnumerable<view> EnumerateViewsOfType<view>(Android.Views.View parent = null) where view : Android.Views.View
    {
        if (parent == null)
            parent = CurrentRootView;
        if (parent is view p)
        {
            yield return p;
        }

        if (parent is not ViewGroup vg)
            yield break;
        for (int i = 0; i < vg.ChildCount; i++)
        {
            foreach (view resultchild in ViewUtils.EnumerateViewsOfType<view>(vg.GetChildAt(i)))
            {
                yield return resultchild;
            }
        }
    }

    public static IEnumerable<View> EnumerateViewsById(int id, View parent = null)
    {
        if (parent == null)
            parent = CurrentRootView;
        // Ids need not be unique in a hierarchy, so every matching view is yielded, not just the
        // first.
        if (parent.Id == id)
        {
            yield return parent;
        }

        if (parent is not ViewGroup vg)
            yield break;
        for (int i = 0; i < vg.ChildCount; i++)
        {
            foreach (View resultchild in ViewUtils.EnumerateViewsById(id, vg.GetChildAt(i)))
            {
                yield return resultchild;
            }
        }
    }

    public static void DumpViewTree(View view, StringBuilder builder = null, int indent = 0)
    {
        if (builder == null)
            builder = new StringBuilder();
        // Each nesting level adds two spaces of indentation, and a null view is printed as "null".
        string indentStr = string.Join("", Enumerable.Repeat(' ', indent));
        builder.AppendFormat("{0}View:{1}\n", indentStr, view?.GetType().Name ?? "null");
        if (view is ViewGroup vg)
        {
            for (int i = 0; i < vg.ChildCount; i++)
            {
                View child = vg.GetChildAt(i);
                DumpViewTree(child, builder, indent + 2);
            }
        }

        // Only the outermost call, at indent 0, writes the log. A caller starting at another
        // indent only fills the builder.
        if (indent == 0)
        {
            AppLog.Log("Hierarchy", builder.ToString(), null, TaltaBex.RoyalLogEntry.Severities.Verbose, null, null);
        }
    }
}
