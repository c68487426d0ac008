/*
 * Grid layout manager that keeps the standard span layout but reports that it can scroll neither
 * vertically nor horizontally. Its constructors pass straight through to the base, including the
 * JNI handle constructor that the runtime uses when it wraps an existing Java object.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;

namespace MinoNia.App.Views.Custom
{
    public class NotScrolledGridLayoutManager : GridLayoutManager
    {
        public NotScrolledGridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public NotScrolledGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr,
            int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public NotScrolledGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }

        public NotScrolledGridLayoutManager(Context context, int spanCount, int orientation,
            bool reverseLayout) : base(context, spanCount, orientation, reverseLayout)
        {
        }

        /// <summary>
        /// Because this returns false, the recycler view does not scroll its items along this axis.
        /// </summary>
        public override bool CanScrollVertically()
        {
            return false;
        }

        public override bool CanScrollHorizontally()
        {
            return false;
        }
    }
}
