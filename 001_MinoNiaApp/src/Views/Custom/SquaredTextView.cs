/*
 * Text view whose height is measured under the same constraint as its width, so it comes out
 * square when the width is exact.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace MinoNia.App.Views.Custom
{
    public class SquaredTextView : TextView
    {
        protected SquaredTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SquaredTextView(Context context) : base(context)
        {
        }

        public SquaredTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquaredTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SquaredTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The width spec is passed as the height spec, so an exact 120-pixel width gives a
            // 120×120 view.
            base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
        }
    }
}
