// Stand-in for the Xamarin.Forms Android renderer base classes the Android head derives from; they draw nothing.
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;
using AViewGroup = global::Android.Views.ViewGroup;
using AListView = global::Android.Widget.ListView;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IRegisterable where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; }

        public AViewGroup ViewGroup => this;

        protected bool AutoPackage { get; set; } = true;

        public virtual SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            Measure(widthConstraint, heightConstraint);
            return new SizeRequest(new Size(MeasuredWidth, MeasuredHeight));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default;
        }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control != null)
                AddView(control);
        }
    }

    public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
    {
        public ImageRenderer(AContext context) : base(context)
        {
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(AContext context) : base(context)
        {
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(AContext context) : base(context)
        {
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(AContext context) : base(context)
        {
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(AContext context) : base(context)
        {
        }
    }

    internal static class ListViewAdapter
    {
        internal static readonly BindableProperty IsSelectedProperty = BindableProperty.CreateAttached("IsSelected", typeof(bool), typeof(Cell), false);
    }

    public class TableViewRenderer : ViewRenderer<TableView, AListView>
    {
        public TableViewRenderer(AContext context) : base(context)
        {
        }
    }

    public class TableViewModelRenderer : global::Android.Widget.BaseAdapter<object>
    {
        readonly AContext context;
        readonly TableView view;

        public TableViewModelRenderer(AContext context, AListView listView, TableView view)
        {
            this.context = context;
            this.view = view;
        }

        Cell[] Cells => view.Root.SelectMany(section => section).ToArray();

        public override object this[int position] => Cells[position];

        public override int Count => Cells.Length;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override AView GetView(int position, AView convertView, AViewGroup parent)
        {
            var row = new global::Android.Widget.LinearLayout(context);
            row.AddView(CellFactory.GetCell(Cells[position], null, row, context, view) ?? new AView(context));
            row.AddView(new AView(context));
            return row;
        }
    }

    public class CellRenderer : IRegisterable
    {
        protected Cell Cell { get; set; }

        public AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            if (Cell != null)
                Cell.PropertyChanged -= OnCellPropertyChanged;
            Cell = item;
            if (item != null)
                item.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            return new AView(context);
        }

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class ViewCellRenderer : CellRenderer
    {
    }

    public static class CellFactory
    {
        public static AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context, View view)
        {
            CellRenderer renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(item) ?? new CellRenderer();
            return renderer.GetCell(item, convertView, parent, context);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public abstract class ViewRenderer<TView, TControl> : Xamarin.Forms.Platform.Android.ViewRenderer<TView, TControl> where TView : View where TControl : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }
    }
}
