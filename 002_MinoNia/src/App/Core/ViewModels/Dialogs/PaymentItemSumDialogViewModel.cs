/*
 * Keypad dialog for editing the sum of a single payment item. Prepare stores the item. Initialize
 * shows its current sum and also uses that sum as the maximum, so the sum can only be kept or
 * lowered. Each key builds a candidate text, which is kept only if ValidateSum accepts it. Apply
 * parses the text into the item and Remove sets the item's sum to zero; both then close the dialog
 * with true.
 */
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.VmItems;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using Serilog;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class PaymentItemSumDialogViewModel : BaseViewModel<PaymentItemVm, bool>
    {
        #region Fields
        private string _addedSum;
        /// <summary>
        /// While set, the next key replaces the whole text instead of appending to it.
        /// </summary>
        private bool _firstTime;
        private string _maxError;
        private PaymentItemVm _paymentItemViewModel;
        private string _paymentName;
        private bool _valid;
        /// <summary>
        /// The separator shown for the keypad's separator key, which sends "comma" or this string.
        /// </summary>
        readonly string _dot = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        #endregion
        #region Properties
        public bool FirstTime
        {
            get => _firstTime;
            set => SetProperty(ref _firstTime, value);
        }
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(DoClose);

        public MvxCommand ApplyCommand => new MvxCommand(DoApply);

        public MvxCommand RemoveCommand => new MvxCommand(DoRemove);

        public System.Windows.Input.ICommand DigitClickCommand =>
            new MvxCommand<string>(DoDigitClick);

        public PaymentItemVm Context
        {
            get => _paymentItemViewModel;
            set => SetProperty(ref _paymentItemViewModel, value);
        }

        public string PaymentName
        {
            get => _paymentName;
            set => SetProperty(ref _paymentName, value);
        }

        public string AddedSum
        {
            get => _addedSum;
            set => SetProperty(ref _addedSum, value);
        }

        public string MaxError
        {
            get => _maxError;
            set => SetProperty(ref _maxError, value);
        }

        public decimal MaximumSum { get; set; }

        public bool Valid
        {
            get => _valid;
            set => SetProperty(ref _valid, value);
        }
        #endregion
        #region Private methods
        void DoRemove()
        {
            // Writes zero straight to the item, with no validation.
            Context.Sum = 0;
            CloseCommand.Execute();
        }

        void DoApply()
        {
            try
            {
                // Parses with the current culture. If parsing fails, the error is logged and the
                // dialog stays open.
                Context.Sum = decimal.Parse(AddedSum);
                CloseCommand.Execute();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Log.Error(ex, "[EditPuymentSum:Apply]");
            }
        }

        /// <summary>
        /// On the first key, a separator gives "0" plus the separator, clear gives "0", and any
        /// other key replaces the text. For example, "150.00" followed by 7 becomes "7". After
        /// that, keys append, a separator is added only once, and clear resets the text to "0" and
        /// arms replacement again.
        /// </summary>
        void DoDigitClick(string key)
        {
            var currentSum = AddedSum;

            if (FirstTime)
            {
                if (key == _dot || key == "comma")
                    currentSum = "0" + _dot;
                else if (key == "clear")
                    currentSum = "0";
                else
                    currentSum = key;

                FirstTime = false;
            }
            else if (key == "0")
            {
                currentSum += key;
            }
            else if (key == "comma" || key == _dot)
            {
                // An empty text becomes "0" plus the separator, so a value never starts with the
                // separator.
                if (!string.IsNullOrEmpty(currentSum) && !currentSum.Contains(_dot))
                    currentSum += _dot;
                if (string.IsNullOrEmpty(currentSum))
                    currentSum = "0" + _dot;

            }
            else if (key == "clear")
            {
                FirstTime = true;
                currentSum = "0";
            }
            else
                currentSum += key;

            // Drops one leading zero unless the separator follows it. "0" then 5 gives "05", which
            // becomes "5"; "0.5" is kept as it is; "00" becomes "0". Only the separator's first
            // character is compared.
            if (currentSum.Length > 1 && currentSum[0] == '0' && currentSum[1] != _dot[0])
                currentSum = currentSum.Substring(1, currentSum.Length - 1);

            // A rejected candidate leaves AddedSum unchanged, so the keystroke is lost.
            if (ValidateSum(currentSum))
                AddedSum = currentSum;
        }

        Task DoClose() => NavigationService.Close(this, true);

        /// <summary>
        /// Parses with the current culture and rejects any value above MaximumSum, showing the
        /// warning and clearing Valid. With MaximumSum 150, "160" is rejected and "120" is
        /// accepted. A parse failure leaves Valid as it was.
        /// </summary>
        public bool ValidateSum(string value)
        {
            try
            {
                // An unparsable string is rejected, so the keystroke that made it is ignored.
                if (!decimal.TryParse(value, out var sum))
                    return false;
                if (sum > decimal.MaxValue)
                {
                    ShowMaximumWarning();
                    Valid = false;
                    return false;
                }
                else if (sum > MaximumSum)
                {
                    ShowMaximumWarning();
                    Valid = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Log.Error(ex, "[EditPuymentSum:ValidateSum]");
                return false;
            }

            Valid = true;
            return true;
        }


        /// <summary>
        /// The warning joins the translated prefix, a space and the maximum formatted as money with
        /// currency.
        /// </summary>
        void ShowMaximumWarning() => MaxError = Translate.masx + " ".ToUpper() + MaximumSum.ConvertAsMoneyWithCurrency();
        #endregion
        #region Public methods
        public override void Prepare(PaymentItemVm parameter)
        {
            Context = parameter;
        }

        public override Task Initialize()
        {
            PaymentName = Context.Name;
            // AddedSum gets the formatted text, while MaximumSum keeps the raw decimal that
            // ValidateSum compares against.
            AddedSum = Context.Sum.ConvertAsMoney();
            MaximumSum = Context.Sum;
            // Set last, so the first key press replaces the pre-filled sum.
            FirstTime = true;
            return base.Initialize();
        }
        #endregion
    }
}
