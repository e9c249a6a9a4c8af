// Stand-in for the Android view types the Android head calls; views keep their properties and children, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        AtMost = -2147483648,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
    }

    public enum LayerType
    {
        Software = 1,
    }

    public enum DescendantFocusability
    {
        AfterDescendants = 262144,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Secure = 0x2000,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = -2147483648,
    }

    [Flags]
    public enum SoftInput
    {
        AdjustPan = 0x20,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public Context Context { get; }

        public int Id { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public ViewStates Visibility { get; set; }

        public float Alpha { get; set; } = 1f;

        public bool Focusable { get; set; }

        public bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.Parent)
                {
                    if (v.Visibility != ViewStates.Visible)
                        return false;
                }
                return true;
            }
        }

        public int Width { get; internal set; }

        public int Height { get; internal set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        internal ViewGroup Parent { get; set; }

        public View RootView
        {
            get
            {
                View v = this;
                while (v.Parent != null)
                    v = v.Parent;
                return v;
            }
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Android.Graphics.Drawables.Drawable Background { get; set; }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public virtual void SetBackgroundColor(Color color)
        {
            Background = new Android.Graphics.Drawables.ColorDrawable(color);
        }

        public void SetBackgroundResource(int resid)
        {
        }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public virtual void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void GetLocationOnScreen(int[] outLocation)
        {
            outLocation[0] = 0;
            outLocation[1] = 0;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(heightMeasureSpec);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindViewTraversal(id) as T;
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }

            public MotionEvent Event { get; }
        }

        public static class MeasureSpec
        {
            const int ModeMask = 0x3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            internal static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            internal static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public int ChildCount => children.Count;

        public DescendantFocusability DescendantFocusability { get; set; }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public virtual void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child);
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (View child in children)
                child.Parent = null;
            children.Clear();
        }

        public int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        public void SetClipChildren(bool clipChildren)
        {
        }

        public void SetClipToPadding(bool clipToPadding)
        {
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (View child in children)
            {
                View found = child.FindViewTraversal(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        public void AddOnPreDrawListener(IOnPreDrawListener listener)
        {
        }

        public void RemoveOnPreDrawListener(IOnPreDrawListener victim)
        {
        }

        public interface IOnPreDrawListener
        {
            bool OnPreDraw();
        }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        MotionEvent()
        {
        }

        public float GetX()
        {
            return 0;
        }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(Context context, IOnGestureListener listener)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent ev)
        {
            return false;
        }

        public interface IOnGestureListener
        {
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual void OnLongPress(MotionEvent e)
            {
            }
        }
    }

    /// <summary>Builds the views of a layout the app embeds as "layout/NAME.xml", NAME and view ids taken from the app's Resource class.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            Assembly app = context.GetType().Assembly;
            string name = ResourceFields(app, "Layout").FirstOrDefault(f => (int)f.GetValue(null) == resource)?.Name;
            using Stream stream = name == null ? null : app.GetManifestResourceStream("layout/" + name + ".xml");
            if (stream == null)
                throw new System.IO.FileNotFoundException("layout resource " + resource);
            View view = Create(XElement.Load(stream), app);
            if (root == null)
                return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element, Assembly app)
        {
            string typeName = element.Name.LocalName;
            Type type = app.GetType(typeName) ?? typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName.Substring(typeName.LastIndexOf('.') + 1) && typeof(View).IsAssignableFrom(t) && t.GetConstructor(new[] { typeof(Context) }) != null);
            View view = (View)Activator.CreateInstance(type ?? (element.HasElements ? typeof(ViewGroup) : typeof(View)), context);
            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
                view.Id = (int)ResourceFields(app, "Id").First(f => f.Name == id.Substring(id.IndexOf('/') + 1)).GetValue(null);
            foreach (XElement child in element.Elements())
                ((ViewGroup)view).AddView(Create(child, app));
            return view;
        }

        static IEnumerable<FieldInfo> ResourceFields(Assembly app, string kind) =>
            app.GetTypes().Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource").SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static));
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new ViewGroup(context);
        }

        public View DecorView { get; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }

        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetStatusBarColor(Color color)
        {
        }
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        Java.Lang.ICharSequence TitleFormatted { get; }

        IMenuItem SetEnabled(bool enabled);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
    }

    [Flags]
    public enum ImeFlags
    {
        NoExtractUi = 0x10000000,
    }
}
