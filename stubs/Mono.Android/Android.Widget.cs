// Stand-in for the Android widget types the Android head calls; widgets keep their values and raise their change events, nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class TextView : View
    {
        string text = string.Empty;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public Typeface Typeface { get; set; }

        public ColorStateList TextColors { get; private set; } = new ColorStateList();

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

        public InputTypes InputType { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetText(string text, BufferType type)
        {
            Text = text;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public void SetTextColor(Color color)
        {
            TextColors = new ColorStateList();
        }

        public void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
        }

        public void SetSingleLine(bool singleLine)
        {
        }

        public void SetTextAppearance(Context context, int resId)
        {
        }

        public void SetTextAppearance(int resId)
        {
        }

        public enum BufferType
        {
            Normal = 0,
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class CompoundButton : TextView
    {
        bool isChecked;

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                OnCheckedChanged();
            }
        }

        internal virtual void OnCheckedChanged()
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        internal override void OnCheckedChanged()
        {
            if (Checked && Parent is RadioGroup group)
                group.SetChecked(this);
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm);
        }

        public void SetImageResource(int resId)
        {
            Drawable = null;
        }

        public void SetColorFilter(Color color)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public void SetOrientation(Orientation orientation)
        {
            Orientation = orientation;
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void SetChecked(RadioButton button)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton other && other != button)
                    other.Checked = false;
            }
            CheckedRadioButtonId = button.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs()
            {
            }
        }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public bool FillViewport { get; set; }

        public void ScrollTo(int x, int y)
        {
        }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }

        public virtual int ViewTypeCount => 1;

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, int position)
            {
                Parent = parent;
                Position = position;
            }

            public AdapterView Parent { get; }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public IListAdapter Adapter { get; set; }

        public Drawable Divider { get; set; }

        public int DividerHeight { get; set; }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        private readonly T[] objects;

        public ArrayAdapter(Context context, int resource, T[] objects)
        {
            this.objects = objects;
        }

        public override int Count => objects.Length;

        public override T this[int position] => objects[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return convertView;
        }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        public ListPopupWindow(Context context)
        {
        }

        public View AnchorView { get; set; }

        public int HorizontalOffset { get; set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public void SetAdapter(IListAdapter adapter)
        {
        }

        public void Show()
        {
        }

        public void Dismiss()
        {
        }
    }
}
