/*
 * Keypad dialog for entering a guest count for a table. Digit presses append to the GuestsCount
 * text, and its setter keeps the value between 1 and 999 with no leading zero, setting ErrorText
 * when input is rejected. Enter closes the page and returns the parsed count. Close returns a
 * result flagged as closed without a count.
 */
using System;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Resources;
using MinoNia.Shared.Dto;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class GuestsCountPage : BaseViewModel<GuestsCountPage.Parameter, GuestsCountPage.Result>
    {
        private MvxCommand _clearCommand;
        private MvxCommand _closeCommand;
        private MvxCommand _continueCommand;
        private MvxCommand<string> _digitClickCommand;
        private string _errorText;
        private string _guestsCount;

        public MvxCommand<string> DigitClickCommand =>
            _digitClickCommand ?? (_digitClickCommand = new MvxCommand<string>(ClickOnDigit));

        public MvxCommand ClearCommand => _clearCommand ?? (_clearCommand = new MvxCommand(ClearCount));

        public MvxCommand EnterCommand => _continueCommand ?? (_continueCommand = new MvxCommand(DoEnter));

        public MvxCommand CloseCommand => _closeCommand ?? (_closeCommand = new MvxCommand(DoClose));

        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }

        /// <summary>
        /// True for any non-empty text; a null count compares as null, which yields false.
        /// </summary>
        public bool ContinueButtonActive => GuestsCount?.Length > 0;

        public string GuestsCount
        {
            get => _guestsCount;
            set
            {
                // int.Parse throws on non-numeric text, so values are expected to be digit strings
                // from the keypad.
                if (!string.IsNullOrEmpty(value))
                {
                    var count = int.Parse(value);
                    // E.g. "0" parses to 0, so the text is forced to "1" and the minimum message
                    // is shown; the check below then rejects "0" for its leading zero, so the
                    // message stays.
                    if (count < 1)
                    {
                        _guestsCount = "1";
                        RaisePropertyChanged(() => GuestsCount);
                        ErrorText = Translate.min.ToUpper() + " 1";
                    }

                    // E.g. "1234" sets the maximum message, and the length check below rejects it,
                    // so the previous three-digit value is kept.
                    if (count > 999)
                    {
                        ErrorText = Translate.masx.ToUpper() + " 999";
                    }
                }

                // Accepted values clear the error; an empty string also passes here, which leaves
                // ContinueButtonActive false.
                if (value != null && value.Length < 4 && !value.StartsWith("0"))
                {
                    ErrorText = string.Empty;
                    _guestsCount = value;
                    RaisePropertyChanged(() => GuestsCount);
                }
            }
        }

        public Parameter TableItem { get; private set; }

        private async void DoClose()
        {
            // GuestCount is 0 here, so callers distinguish this case by ClosedWithoutCount.
            await NavigationService.Close(this, new Result {ClosedWithoutCount = true, GuestCount = 0});
        }

        private async void DoEnter()
        {
            await NavigationService.Close(this, new Result {GuestCount = int.Parse(GuestsCount)});
        }

        private void ClearCount()
        {
            // Resets to "1" rather than empty, so the count stays parseable for Enter.
            GuestsCount = "1";
        }

        private void ClickOnDigit(string digit)
        {
            // Appending goes through the setter, so a fourth digit is rejected and the three-digit
            // value remains.
            GuestsCount += digit;
        }

        public override void Prepare(Parameter parameter)
        {
            TableItem = parameter;
        }

        public class Parameter
        {
            public string TableFullName { get; private set; }

            public Parameter(string tableNameToDisplay)
            {
                TableFullName = tableNameToDisplay;
            }
        }

        public class Result
        {
            public int GuestCount { get; set; }

            public bool ClosedWithoutCount { get; set; }
        }
    }
}
