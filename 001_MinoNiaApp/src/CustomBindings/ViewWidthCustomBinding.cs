/*
 * Sets a view's width to a fixed share of the screen width. The bound int value is ignored.
 */
using System;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class ViewWidthCustomBinding : MvxAndroidTargetBinding
    {
        public ViewWidthCustomBinding(object target) : base(target)
        {
        }
        public override Type TargetType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            if (!(target is View view))
                return;
            // Uses the whole display width in pixels: for example, 1080 / 3.65 ≈ 295.9, truncated
            // to 295 pixels. The height fills the parent.
            var width = global::Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels/3.65;
            view.LayoutParameters = new LinearLayout.LayoutParams((int) width,LinearLayout.LayoutParams.MatchParent);
        }
    }
}
