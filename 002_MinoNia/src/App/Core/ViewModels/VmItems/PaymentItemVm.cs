/*
 * Represents one payment type on the payments page, with an editable sum. Every assignment to Sum,
 * including the first one in the constructor, calls back into the page's UpdateAmounts so the page
 * totals follow each change. Removing the item sets its sum to zero, and the edit command opens a
 * dialog on this item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Dto;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class PaymentItemVm : MvxNotifyPropertyChanged
    {
        public PaymentItemVm(PaymentsPage context, PaymentTypeDto paymentType)
        {
            // Context must be set before Sum, because the Sum setter calls Context.UpdateAmounts.
            Context = context;
            // Reuses the sum of an existing payment item with the same Id, or else falls back to
            // the payment type's own Sum. SingleOrDefault throws if that Id appears more than
            // once.
            Sum = context.OrderPayment.PaymentItems.SingleOrDefault(x => x.Id == paymentType.Id)?.Sum ?? paymentType.Sum;
            PaymentType = paymentType;
            Name = PaymentType.Name;
            InterlinearText = PaymentTypeKindToString(paymentType.Kind);
        }

        protected PaymentsPage Context { get; }
        public PaymentTypeDto PaymentType { get; }

        private string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        private decimal _sum;
        public decimal Sum
        {
            get => _sum;
            set
            {
                SetProperty(ref _sum, value);
                // Runs after every assignment, even when the value is unchanged.
                Context.UpdateAmounts();
            }
        }
        
        private bool _clickable = true;
        public bool Clickable { get => _clickable; set => SetProperty(ref _clickable, value); }

        private string _interlinearText;
        public string InterlinearText { get => _interlinearText; set => SetProperty(ref _interlinearText, value); }

        public IMvxAsyncCommand EditPaymentSumCommand => new MvxAsyncCommand(DoShowEditPaymentSum);
        public IMvxCommand RemovePaymentItemCommand => new MvxCommand(DoRemovePaymentItem);

        private readonly IMvxNavigationService _navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        /// <summary>
        /// Sets this payment to whatever the page reports as still left to pay, and the Sum setter
        /// then refreshes the page.
        /// </summary>
        public virtual void CalculateMaxPayment()
        {
            Sum = Context.LeftToPay;
        }

        private Task DoShowEditPaymentSum()
        {
            return _navigation.Navigate<PaymentItemSumDialogViewModel, PaymentItemVm, bool>(this);
        }

        /// <summary>
        /// Only the sum is zeroed; the item stays, and the page is updated through the Sum setter.
        /// </summary>
        private void DoRemovePaymentItem()
        {
            Sum = 0m;
        }

        /// <summary>
        /// Any kind without a case throws NotImplementedException, which would surface from the
        /// constructor.
        /// </summary>
        private string PaymentTypeKindToString(PaymentTypeDto.PaymentTypeKind kind)
        {
            return kind switch
            {
                PaymentTypeDto.PaymentTypeKind.Unknown => Translate.PaymentTypeUnknown,
                PaymentTypeDto.PaymentTypeKind.Cash => Translate.PaymentTypeCash,
                PaymentTypeDto.PaymentTypeKind.BankCard => Translate.PaymentTypeBankCard,
                PaymentTypeDto.PaymentTypeKind.BraratroCard5 => Translate.loading_balances_,
                PaymentTypeDto.PaymentTypeKind.PrimeHill => "PrimeHill",
                _ => throw new NotImplementedException("All paymentType kinds must be defined."),
            };
        }
    }
}
