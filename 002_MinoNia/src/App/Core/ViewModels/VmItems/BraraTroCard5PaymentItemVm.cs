/*
 * A payment row whose amount is capped by a limit. The row starts unclickable, and setting a
 * nonzero limit while the order is not at Bill status makes it clickable. Every limit update
 * rewrites the row's second line with the available amount. CalculateMaxPayment fills Sum with the
 * smaller of the limit and what is left to pay.
 */
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;
using MvxNotifyPropertyChanged = MvvmCross.ViewModels.MvxNotifyPropertyChanged;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class BraraTroCard5PaymentItemVm: PaymentItemVm
    {
        private decimal _paymentLimit;

        public BraraTroCard5PaymentItemVm(PaymentsPage context, PaymentTypeDto paymentType) : base(context, paymentType)
        {
            Clickable = false;
            // The order status is captured once here; later status changes do not affect whether
            // the row becomes clickable.
            OrderStatus = context.OrderPayment.Order.Status;
        }

        public decimal PaymentLimit
        {
            get => _paymentLimit;
            set
            {
                _paymentLimit = value;
                // Only ever enables the row; setting the limit back to zero does not make it
                // unclickable again.
                if (value != 0 && OrderStatus != OrderStatusInternal.Bill)
                {
                    Clickable = true; 
                }
                InterlinearText = Translate.available + ": " + (value).ConvertAsMoneyWithCurrency();
            }
        }

        private OrderStatusInternal OrderStatus { get; }
        
        public override void CalculateMaxPayment()
        {
            // With LeftToPay 120 and a limit of 50, Sum is 50. With LeftToPay 30, Sum is 30.
            Sum = Context.LeftToPay >= PaymentLimit ? PaymentLimit : Context.LeftToPay;
        }
    }
}
