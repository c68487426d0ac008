/*
 * Payment screen logic for one order, built on MvvmCross. Prepare wraps the order passed in the
 * OrderPage parameter in an OrderPayment, and Initialize sets the titles and calls Load. Load
 * fetches the payment types from the plugin, builds one item view model per type, fills the
 * totals, and then asks for BraratroCard5 limits. Each item is given this page, and UpdateAmounts
 * recomputes the change and CanPay from LeftToPay. PayOrder posts the payments and SavePayments
 * puts them; both retry for as long as the user picks repeat in the error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Converters;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.VmItems;
using MinoNia.Shared.Dto;
using MvvmCross.Commands;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.ViewModels.Pages
{
    /// <summary>
    /// Navigated to with an OrderPage as parameter; Prepare must run before Initialize because
    /// every other member reads OrderPayment.
    /// </summary>
    public class PaymentsPage : BaseViewModel<OrderPage>
    {
        public RepositoryService Repository { get; }

        /// <summary>
        /// One plugin context is shared by every request on this page; Strategy&lt;T&gt; picks JSON
        /// or Protobuf serialization per call.
        /// </summary>
        private readonly PluginHttpContext _pluginContext = new PluginHttpContext();

        private bool _canPay;
        private string _changeSum;
        private string _discountOrSurchargePercent;
        private string _table;

        private IMvxCommand<PaymentItemVm> _paymentItemClick;
        private IMvxAsyncCommand _exitFromPaymentCommand;
        private bool _hasChange;
        private bool _isProgressVisible;
        private MvxObservableCollection<PaymentItemVm> _payments;
        private MvxAsyncCommand _payOrderCommand;
        private MvxAsyncCommand _savePaymentsCommand;
        private string _prepaymentSum;
        private string _subtotal;
        private string _discountOrSurchargeSum;
        private string _title;
        private string _toPaySum;

        public bool IsProgressVisible
        {
            get => _isProgressVisible;

            set => SetProperty(ref _isProgressVisible, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Table
        {
            get => _table;
            set => SetProperty(ref _table, value);
        }

        public bool HasChange
        {
            get => _hasChange;

            set => SetProperty(ref _hasChange, value);
        }
        public MvxObservableCollection<PaymentItemVm> Payments
        {
            get => _payments;
            set => SetProperty(ref _payments, value);
        }

        /// <summary>
        /// Leaves the screen without sending the entered payments anywhere.
        /// </summary>
        public IMvxAsyncCommand ExitFromPaymentCommand =>
            _exitFromPaymentCommand ?? (_exitFromPaymentCommand = new MvxAsyncCommand(() => NavigationService.Close(this)));

        /// <summary>
        /// The command can run only while CanPay is true; the CanPay setter tells the command to
        /// re-query.
        /// </summary>
        public IMvxAsyncCommand PayOrderCommand =>
            _payOrderCommand ?? (_payOrderCommand = new MvxAsyncCommand(PayOrder, () => CanPay));

        public IMvxCommand<PaymentItemVm> PaymentItemClick =>
            _paymentItemClick ?? (_paymentItemClick = new MvxCommand<PaymentItemVm>(PaymentItemClicked));

        public IMvxAsyncCommand SavePaymentsCommand =>
            _savePaymentsCommand ?? (_savePaymentsCommand = new MvxAsyncCommand(SavePayments));

        /// <summary>
        /// Read from the current user's plugin and compared in SavePayments to gate saving.
        /// </summary>
        private Version PluginVersion => Repository.CurrentUser.Plugin.PluginVersion;

        public string DiscountOrSurchargeSum
        {
            get => _discountOrSurchargeSum;
            set => SetProperty(ref _discountOrSurchargeSum, value);
        }

        public string PrepaymentSum
        {
            get => _prepaymentSum;
            set => SetProperty(ref _prepaymentSum, value);
        }

        public string DiscountOrSurchargePercent
        {
            get => _discountOrSurchargePercent;
            set => SetProperty(ref _discountOrSurchargePercent, value);
        }

        public string Subtotal
        {
            get => _subtotal;

            set => SetProperty(ref _subtotal, value);
        }

        public string ToPaySum
        {
            get => _toPaySum;
            set => SetProperty(ref _toPaySum, value);
        }

        public string ChangeSum
        {
            get => _changeSum;

            set => SetProperty(ref _changeSum, value);
        }

        public bool CanPay
        {
            get => _canPay;
            set
            {
                // SetProperty returns true only on a real change, so CanExecuteChanged is not
                // raised for repeated equal values.
                if (SetProperty(ref _canPay, value)) PayOrderCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Example: ResultSum 100, Prepayment 20, items 30 and 60 give -10, an overpayment of 10;
        /// before Load sets Payments the item part counts as 0.
        /// </summary>
        public decimal LeftToPay =>
            OrderPayment.Order.ResultSum - OrderPayment.Prepayment - (Payments?.Sum(x => x.Sum) ?? 0);

        public OrderPayment OrderPayment { get; private set; }

        public PaymentsPage(RepositoryService repositoryService)
        {
            Repository = repositoryService;
        }

        public override void Prepare(OrderPage context)
        {
            // Runs before Initialize; OrderPayment stays null until here.
            OrderPayment = new OrderPayment(context.CurrentOrder);
        }

        public override async Task Initialize()
        {
            Title = $"{Translate.table} {OrderPayment.Order.Table.Number}";
            Table = $"{Translate.Order} {OrderPayment.Order.Number}";

            await Load().ConfigureAwait(false);
        }

        internal void UpdateAmounts()
        {
            // A negative remainder means overpayment: the amount to pay shows zero and the
            // absolute remainder is shown as change.
            if (LeftToPay < 0)
            {
                HasChange = true;

                ToPaySum = 0m.ConvertAsMoneyWithCurrency();
                ChangeSum = Math.Abs(LeftToPay).ConvertAsMoneyWithCurrency();
            }
            else
            {
                HasChange = false;
                ToPaySum = LeftToPay.ConvertAsMoneyWithCurrency();
            }

            // Paying is allowed at exactly zero too, e.g. LeftToPay 0 or -10, but not 0.01.
            CanPay = LeftToPay <= 0;
        }

        private void HideProgress() => IsProgressVisible = false;

        private void ShowProgress() => IsProgressVisible = true;

        /// <summary>
        /// Progress is hidden first so the dialog is not covered; callers treat true as repeat,
        /// false as back to the order list, and null as staying on this screen.
        /// </summary>
        private Task<bool?> DisplayPayingBottomError(string text)
        {
            HideProgress();
            return NavigationService.Navigate<BottomTwoActions, BottomTwoActionsDialogNavigationParams, bool?>(
           new BottomTwoActionsDialogNavigationParams
           {
               ExitText = Translate.to_list_of_orders,
               DraftAlertMessage = CoreConverter.TryParseEnums(text),
               RepeatText = Translate.repeat,
               Cancelable = true,
               Title = Translate.order_was_not_saved
           });
        }

        /// <summary>
        /// The enum name is passed as text, so it goes through the same TryParseEnums conversion as
        /// server error strings.
        /// </summary>
        private Task<bool?> DisplayPayingBottomError(MessageCode messageCode)
        {
            return DisplayPayingBottomError(messageCode.ToString());
        }

        /// <summary>
        /// Each loop pass is one payment attempt; the loop ends unless the dialog returns true.
        /// </summary>
        private async Task PayOrder()
        {
            bool? repeat;

            do
            {
                AppcenterAnalytics.TrackEvent("Payment screen", "Operation", "Payment");

                repeat = null;
                ShowProgress();

                //при малой задержке прогресс отображается слишком долго.
                var waiting = Task.Delay(3000);

                // Posted to a path ending with the waiter's PIN, with a body built from the
                // current items; the delay started above runs alongside, so each attempt lasts at
                // least three seconds.
                var (status, response) = await _pluginContext.Strategy<JsonStrategy>().Post<BaseJsonDto>("op/payorder/" + Repository.CurrentUser.Waiter.Pin,
                    OrderPayment.CreateRequest(Payments), timeout: TimeSpan.FromSeconds(30)).ConfigureAwait(false);

                await waiting.ConfigureAwait(false);

                // NoContent and Ok both count as transport success, but a non-blank Error in the
                // body still shows the failure dialog.
                if (status == MessageCode.NoContent || status == MessageCode.Ok)
                {
                    if (!string.IsNullOrWhiteSpace(response?.Error))
                    {
                        repeat = await DisplayPayingBottomError(response.Error).ConfigureAwait(false);
                    }
                    else
                    {
                        // On success the whole stack is popped to the root, not only this page.
                        await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint(true));
                    }
                }
                else
                {
                    repeat = await DisplayPayingBottomError(status).ConfigureAwait(false);
                }
            }
            while (repeat.HasValue && repeat.Value);


            // Only an explicit false leads back to the order list; null, from dismissing the
            // cancelable dialog, keeps the user here with the entered payments.
            if (repeat.HasValue && !repeat.Value)
            {
                await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint(true));
            }
        }

        private async Task SavePayments()
        {
            AppcenterAnalytics.TrackEvent("Payment screen", "Operation", "Save payment");

            // Example: a plugin at 7.6.5 gets only the information alert and no request is sent.
            if (PluginVersion < new Version("7.7.0"))
            {
                await ShowAlert(Translate.information, Translate.UnsupportedFeatureForPluginVersion);
                return;
            }

            bool? repeat;

            do
            {
                repeat = null;

                // The save starts at once; the spinner appears only if it takes longer than 350
                // ms, and then stays at least 1200 ms more.
                var waiting = Task.Delay(350);
                var saving = _pluginContext.Strategy<JsonStrategy>().Put<BaseJsonDto>($"op/orderpayproto/{OrderPayment.Order.Id}",
                      OrderPayment.CreateRequest(Payments),
                      timeout: TimeSpan.FromSeconds(30));

                if (await Task.WhenAny(waiting, saving).ConfigureAwait(false) == waiting)
                {
                    ShowProgress();

                    await Task.Delay(1200); //подождать пока выполнится анимация
                }

                // Awaited in both branches, so the result is read whether or not the spinner was
                // shown.
                var (status, response) = await saving.ConfigureAwait(false);

                HideProgress();

                if (status == MessageCode.NoContent || status == MessageCode.Ok)
                {
                    if (!string.IsNullOrWhiteSpace(response?.Error))
                    {
                        repeat = await DisplayPayingBottomError(response.Error).ConfigureAwait(false);
                    }
                    else
                    {
                        // A successful save closes only this page, unlike PayOrder, which pops to
                        // the root.
                        await NavigationService.Close(this);
                    }
                }
                else
                {
                    repeat = await DisplayPayingBottomError(status).ConfigureAwait(false);
                }
            }
            while (repeat.HasValue && repeat.Value);

            // False closes the page, and null leaves it open.
            if (repeat.HasValue && !repeat.Value)
            {
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// A tap fills an empty item with its maximum payment; items that already hold a sum, or
        /// any tap while change is owed, do nothing.
        /// </summary>
        private void PaymentItemClicked(PaymentItemVm item)
        {
            if (item.Sum == 0 && !HasChange)
            {
                item.CalculateMaxPayment();
            }
        }

        private async Task Load()
        {
            var waiting = Task.Delay(350);
            // Fetched as Protobuf with the waiter's token in the path, unlike the JSON pay and
            // save calls.
            var gettingOrder = _pluginContext.Strategy<ProtobufStrategy>().Get<OrderForPaymentDto>($"op/orderpayproto/{OrderPayment.Order.Id}/{Repository.CurrentUser.Waiter.Token}");

            // The same 350 ms / 1200 ms spinner rule as SavePayments, and each branch logs which
            // side of 350 ms the load fell on.
            if ((await Task.WhenAny(waiting, gettingOrder).ConfigureAwait(false)) == waiting) //занимает более 350мс
            {
                AppcenterAnalytics.TrackEvent("Payment screen", "Loading time", "More than 350ms");

                ShowProgress();

                await Task.Delay(1200); //подождать пока выполнится анимация
            }
            else
            {
                AppcenterAnalytics.TrackEvent("Payment screen", "Loading time", "Less than 350ms");
            }

            var (status, response) = await gettingOrder.ConfigureAwait(false);

            HideProgress();

            // Only Ok is accepted here, so NoContent fails too; the alert shows the server message
            // if there is one, else the status name, and Payments stays null.
            if (status != MessageCode.Ok || !string.IsNullOrWhiteSpace(response?.ErrorMessage))
            {
                await ShowAlert(response?.ErrorMessage ?? status.ToString()).ConfigureAwait(false);
                return;
            }

            // Must come before building the items, because CreatePaymentItemsVm enumerates
            // OrderPayment.PaymentItems.
            OrderPayment.SetOrderPayments(response);

            // The bound collection is replaced on the main thread, and the lazy iterator below
            // runs inside this call.
            await MainThread.InvokeOnMainThreadAsync(() => Payments = new MvxObservableCollection<PaymentItemVm>(CreatePaymentItemsVm()));

            // Runs after Payments is set, so LeftToPay includes any sums the new items start with.
            CalculateAmounts();

            // Limits are applied last, to items that already exist in Payments.
            await HandleBraratroCard5().ConfigureAwait(false);

            // Local iterator; nothing here runs until the collection constructor enumerates it.
            IEnumerable<PaymentItemVm> CreatePaymentItemsVm()
            {
                Log.Information("Available payment types for order {id}:\n{paymentTypes}", OrderPayment.Order.Id, string.Join("\n", OrderPayment.PaymentItems.Select(x => $"{x.Name} ({x.Id})")));

                foreach (var paymentType in OrderPayment.PaymentItems)
                {
                    // BraratroCard5 payment types get their own item type so the limit request
                    // later finds them with OfType.
                    if (paymentType.Kind != PaymentTypeDto.PaymentTypeKind.BraratroCard5)
                        yield return new PaymentItemVm(this, paymentType);
                    else
                        yield return new BraraTroCard5PaymentItemVm(this, paymentType);
                }
            }
        }

        /// <summary>
        /// Обработка платежных систем. Пока только braratroCard5
        /// </summary>
        private async Task HandleBraratroCard5()
        {
            // Does nothing when the order offers no BraratroCard5 payment type.
            var braratroCard5PaymentTypes = Payments.OfType<BraraTroCard5PaymentItemVm>().ToList();

            if (!braratroCard5PaymentTypes.Any())
                return;

            // With no client linked, no limits request is sent and every BraratroCard5 item shows
            // a hint instead.
            if (!OrderPayment.Order.Clients.Any())
            {
                braratroCard5PaymentTypes.ForEach(x => x.InterlinearText = Translate.no_guest_linked_to_order);
                return;
            }

            Log.Information("Sending braratroCard5 PaymentLimits request.");
            AppcenterAnalytics.TrackEvent("Payment screen", "ExternalPaymentSystem", "braratroCard5");

            var (status, response) = await _pluginContext.Strategy<JsonStrategy>()
                .Get<PaymentLimitsResponse>($"orders/{OrderPayment.Order.Id}/iikocard5/paymentlimits").ConfigureAwait(false);

            if (status != MessageCode.Ok)
            {
                // On a failed request each BraratroCard5 item shows the status text and keeps no
                // limit.
                braratroCard5PaymentTypes.ForEach(x => x.InterlinearText = status.ToHumanText());
                return;
            }

            Log.Information("Applying braratroCard5 PaymentLimits.");

            // SingleOrDefault throws if two items share the bonus type id, and yields null if none
            // match.
            var braratroCard5BonusPayment = braratroCard5PaymentTypes.SingleOrDefault(x => x.PaymentType.Id == response.BonusPaymentTypeId);

            if (braratroCard5BonusPayment != null)
            {
                // Only the matching item gets a limit; the others keep whatever limit they had.
                braratroCard5BonusPayment.PaymentLimit = response.BonusSum;
            }

            var braratroCard5DepositPayment = braratroCard5PaymentTypes.SingleOrDefault(x => x.PaymentType.Id == response.DepositPaymentTypeId);

            if (braratroCard5DepositPayment != null)
            {
                braratroCard5DepositPayment.PaymentLimit = response.DepositSum;
            }
        }

        private void CalculateAmounts()
        {
            Subtotal = OrderPayment.Order.FullSum.ConvertAsMoneyWithCurrency();

            // The discount is FullSum minus ResultSum: FullSum 200 and ResultSum 180 give 10%, and
            // ResultSum 220 gives -10%, shown as a surcharge of 10%.
            var percent = CalculateDiscountPercent(OrderPayment.Order.FullSum, OrderPayment.Order.FullSum - OrderPayment.Order.ResultSum);
            // G4 prints at most four significant digits of the absolute percent.
            DiscountOrSurchargePercent = (percent < 0 ? Translate.surcharge : Translate.discount) + $": {Math.Abs(percent):G4}%";

            // The sum is shown without sign; the percent label already says discount or surcharge.
            var discountOrSurcharge = Math.Abs(OrderPayment.Order.FullSum - OrderPayment.Order.ResultSum);
            DiscountOrSurchargeSum = discountOrSurcharge.ConvertAsMoneyWithCurrency();

            // Only the prepayment is formatted here; UpdateAmounts then fills the to-pay and
            // change fields.
            PrepaymentSum = OrderPayment.Prepayment.ConvertAsMoneyWithCurrency();

            UpdateAmounts();
        }

        /// <summary>
        /// Rounded to two decimals away from zero, e.g. 1 of 3 gives 33.33 and 1 of 8 gives 12.5; a
        /// zero fullSum always yields 0.
        /// </summary>
        internal static decimal CalculateDiscountPercent(decimal fullSum, decimal discountSum)
        {
            if (fullSum == 0 && discountSum != 0)
                return 0;

            return fullSum != 0 ? Math.Round(discountSum / fullSum * 100, 2, MidpointRounding.AwayFromZero) : 0;
        }
    }
}
