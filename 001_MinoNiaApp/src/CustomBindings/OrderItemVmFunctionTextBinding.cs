/*
 * Binds a TextView to a whole OrderDishItemVm rather than to one property. It subscribes to the
 * item's PropertyChanged event and refreshes the text and font size when FunctionText or Status
 * changes. SetValueImpl moves the subscription whenever the bound item changes, and Dispose
 * removes the last one so the item's event no longer references this binding.
 */
using System;
using System.ComponentModel;
using Android.Util;
using Android.Widget;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Enums;
using MvvmCross.Platforms.Android.Binding.Target;

namespace MinoNia.App.CustomBindings
{
    public class OrderItemVmFunctionTextBinding:MvxAndroidTargetBinding
    {
        readonly TextView _textView;
        /// <summary>
        /// Holds the item currently subscribed to; it must be unsubscribed before it is replaced
        /// and on dispose.
        /// </summary>
        OrderDishItemVm _rootItem;

        public OrderItemVmFunctionTextBinding(TextView textView):base(textView)
        {
            _textView = textView;
        }

        public override  Type TargetType => typeof(OrderDishItemVm);

        protected override void SetValueImpl(object target, object value)
        {
            // The previously bound item is unsubscribed first. A non-item value leaves the view
            // untouched.
            if (_rootItem != null) _rootItem.PropertyChanged -= RootItemOnPropertyChanged;
            _rootItem = value as OrderDishItemVm;
            if (_rootItem != null) 
            {
                _rootItem.PropertyChanged += RootItemOnPropertyChanged;
                UpdateView();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (_rootItem != null) {
                _rootItem.PropertyChanged -= RootItemOnPropertyChanged;
            }
            base.Dispose(isDisposing);
        }

        void RootItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Status is watched as well because it decides which sizing branch applies.
            if (propertyChangedEventArgs.PropertyName == "FunctionText" ||
                propertyChangedEventArgs.PropertyName=="Status")
            {
                UpdateView();
            }
        }

        /// <summary>
        /// FunctionText is read first so the size below is chosen from the text actually shown.
        /// </summary>
        void UpdateView()
        {
            _textView.Text = _rootItem?.FunctionText;
            
            if (_rootItem?.Course == OrderItemCourseInternal.Drink 
                && _rootItem?.Status != OrderItemStatusInternal.CookingCompleted 
                && _rootItem?.Status != OrderItemStatusInternal.Served)
            {
                // In either branch, text of up to 6 characters gets 18sp, exactly 7 characters get
                // 16sp, and 8 or more get 15sp. For example, a 6-character string gets 18sp.
                if (_textView.Text.Length <= 6)
                    _textView.SetTextSize(ComplexUnitType.Sp, 18f);
                else if (_textView.Text.Length < 8)
                    _textView.SetTextSize(ComplexUnitType.Sp, 16);
                else
                    _textView.SetTextSize(ComplexUnitType.Sp, 15);
            }
            else
            {
                if (_textView.Text.Length <= 6)
                    _textView.SetTextSize(ComplexUnitType.Sp, 18f);
                else if (_textView.Text.Length < 8)
                    _textView.SetTextSize(ComplexUnitType.Sp, 16);
                else
                    _textView.SetTextSize(ComplexUnitType.Sp, 15);
            }
        }
    }
}
