/*
 * Gives each list child a 2-pixel gap on all four sides, except TextView children, which keep zero
 * offsets.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace MinoNia.App.GroupedRecycleView.GuestInfo
{
    public class MarginItemDecoration : RecyclerView.ItemDecoration
    {
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            if (view is TextView)
                return;

            // The offsets are raw pixels, not dp.
            outRect.Left = outRect.Right = outRect.Top = outRect.Bottom = 2;
        }
    }
}
