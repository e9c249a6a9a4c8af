/*
 * Measures how much space a Xamarin.Forms label's text needs by laying it out in a throwaway
 * Android TextView with the same font, text and size.
 */
using System;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Interfaces;
using Xamarin.Forms;

internal class LabelMeasurer : ILabelHelper
{
	public Xamarin.Forms.Size MeasureSize(Label label, double widthConstraint = -1)
	{
		if (widthConstraint < 0)
			widthConstraint = label.WidthRequest;

		// A WidthRequest below 0.1, such as the default -1 or zero, means there is no width limit.
		if (widthConstraint < 0.1)
			widthConstraint = double.MaxValue;

		TextView textView = new TextView(Android.App.Application.Context);
		textView.Typeface = GetTypeface(label.FontFamily);
		textView.SetText(label.Text, TextView.BufferType.Normal);
		textView.SetTextSize(ComplexUnitType.Px, (float)label.FontSize);
		// Math.Min caps double.MaxValue at int.MaxValue before the cast, and AtMost lets the text
		// wrap at that limit.
		int widthMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec((int)Math.Min(widthConstraint, int.MaxValue), MeasureSpecMode.AtMost);
		// Height is left unbounded so that every wrapped line counts.
		int heightMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

		textView.Measure(widthMeasureSpec, heightMeasureSpec);
		return new Xamarin.Forms.Size(textView.MeasuredWidth, textView.MeasuredHeight);
	}

	static Typeface GetTypeface(string fontFamily)
	{
		if (fontFamily == null)
			return Typeface.Default;

		return Typeface.Create(fontFamily, TypefaceStyle.Normal);
	}
}
