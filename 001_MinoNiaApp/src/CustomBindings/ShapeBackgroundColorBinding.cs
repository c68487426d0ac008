/*
 * Sets a view's background to a plain color, overriding the base color binding's setter.
 */
using Android.Graphics;
using Android.Views;
using MvvmCross.Plugin.Color.Platforms.Android.Binders;
using MvvmCross.Plugin.Color.Platforms.Android.BindingTargets;

namespace MinoNia.App.CustomBindings
{
    public class ShapeBackgroundColorBinding : MvxViewColorBinding
    {
        public ShapeBackgroundColorBinding(View view) : base(view)
        {
        }
        protected override void SetValueImpl(object target, object value)
        {
            var view = (View)target;
            if (null == view) return;
            // Replaces the current background, such as a shape drawable, with a color. The value
            // must be an Android Color, or the cast throws.
            view.SetBackgroundColor((Color)value);
        }
    }
}
