/*
 * Strikes through a TextView's text while the bound value converts to true.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class OrderItemVmIsDeletedBinding:MvxAndroidTargetBinding
    {
        readonly TextView _textView;

        public OrderItemVmIsDeletedBinding(TextView textView):base(textView)
        {
            _textView = textView;
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            // True adds the strike-through flag to the existing paint flags. False replaces all
            // paint flags with AntiAlias alone, clearing any other flags as well.
            if (Convert.ToBoolean(value)) {
                _textView.PaintFlags |= PaintFlags.StrikeThruText;
            }
            else
            {
                _textView.PaintFlags = PaintFlags.AntiAlias;
            }
        }
    }
    
}
