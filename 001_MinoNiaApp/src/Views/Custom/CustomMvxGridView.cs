/*
 * Grid view that is measured to the full height of its content instead of a bounded height, and
 * that keeps the result by writing it into its own layout params.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MinoNia.App.Views.Custom
{
    public class CustomMvxGridView : MvxGridView
    {
        public CustomMvxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CustomMvxGridView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs,
            adapter)
        {
        }

        protected CustomMvxGridView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // int.MaxValue >> 2 keeps the size within the bits that a MeasureSpec leaves for the
            // size, and AtMost lets the grid report its whole content height up to that bound.
            var newHeightSpec = MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);

            base.OnMeasure(widthMeasureSpec, newHeightSpec);
            // LayoutParameters must already be set, because the measured height is written into it
            // on every measure pass.
            LayoutParameters.Height = MeasuredHeight;
        }
    }
}
