/*
 * Relays a checkin value to a callback supplied by the navigating caller, either typed manually
 * and confirmed with OK or passed in directly through ProcessQrCode.
 */
using System;
using MvvmCross.Commands;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class CheckinPage : BaseViewModel<Action<string>>
    {
        private string _manualInputText;

        private MvxCommand _okButtonCommand;

        public Action<bool> InputTextChangedToEmpty { get; set; }

        private Action<string> OnValueScanned { get; set; }

        public string ManualInputText
        {
            get => _manualInputText;
            private set
            {
                SetProperty(ref _manualInputText, value);
                // Reports true when the new text is null, empty or whitespace, so the view can
                // react to an emptied field.
                InputTextChangedToEmpty?.Invoke(string.IsNullOrWhiteSpace(value));
            }
        }

        public IMvxCommand OkButtonCommand
        {
            get { return _okButtonCommand ?? (_okButtonCommand = new MvxCommand(() => { ProcessQrCode(ManualInputText); })); }
        }

        public void ProcessQrCode(string value)
        {
            Log.Information("Checkin - Value: {value}", value);
            // Invoked without a null check, so Prepare must have stored the callback first.
            OnValueScanned.Invoke(value);
        }

        public override void Prepare(Action<string> parameter)
        {
            OnValueScanned = parameter;
        }

        public IMvxAsyncCommand CancelCommand
        {
            get
            {
                // Returns a new command on each read.
                return new MvxAsyncCommand(() => NavigationService.Close(this));
            }
        }
    }
}
