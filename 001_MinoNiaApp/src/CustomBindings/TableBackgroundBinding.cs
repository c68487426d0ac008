/*
 * Sets a view's background directly to a bound Drawable, such as one produced by the table status
 * converters.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class TableBackgroundBinding:MvxAndroidTargetBinding
    {
        private readonly View _layout;
        public TableBackgroundBinding(View layout):base(layout)
        {
            _layout = layout;
        }
        public override  Type TargetType => typeof(Drawable);
        
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        /// <summary>
        /// Delegates to SetValue so both entry points share the same assignment.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            SetValue(value);
        }

        public override void SetValue(object value)
        {
            // A value that is not a Drawable throws on the cast, and null sets a null background.
            var drawable = (Drawable) value;
            _layout.Background = drawable;
        }
        
    }
}
