/*
 * Draws a RadioButton with a coloured bar along its bottom edge. The bar uses the indicator height
 * when the button is checked and the mask height otherwise, with sizes and colour read once from
 * styled attributes at construction.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MelteNex.XF.Android.Renderers
{
    public class SegmentedControlButton : RadioButton
    {
        private int _indicatorHeight;
        private int _maskHeight;
        private Paint _maskPaint;

        public SegmentedControlButton(Context context) : this(context, null)
        {

        }

        /// <summary>
        /// The two-argument constructor supplies SimpleButtonStyle as the default style attribute.
        /// </summary>
        public SegmentedControlButton(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.SimpleButtonStyle)
        {

        }

        public SegmentedControlButton(Context context, IAttributeSet attributes, int defStyle)
            : base(context, attributes, defStyle)
        {
            Init(attributes, defStyle);
        }

        void Init(IAttributeSet attrs, int defStyle)
        {
            // Values fall back to the SegmentedControlOption_Default style, and the typed array is
            // recycled right after the three values are read.
            var style = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SegmentedControlOption, defStyle, Resource.Style.SegmentedControlOption_Default);
            _maskHeight = style.GetDimensionPixelSize(2, 0);
            var color = style.GetColor(0, 0);
            _indicatorHeight = style.GetDimensionPixelSize(1, 0);
            style.Recycle();
            _maskPaint = new Paint();
            _maskPaint.Color = color;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Nothing is drawn when the colour is all zero or both heights are zero. Otherwise,
            // for example, a Height of 100 with an indicator of 6 fills rows 94 to 100 across the
            // full width when checked.
            if (_maskPaint.Color.ToArgb() != 0 && (_indicatorHeight > 0 || _maskHeight > 0))
            {
                var height = Checked ? _indicatorHeight : _maskHeight;
                if (height > 0)
                {
                    var rect = new Rect(0, Height - height, Width, Height);
                    canvas.DrawRect(rect, _maskPaint);
                }
            }
        }
    }
}
