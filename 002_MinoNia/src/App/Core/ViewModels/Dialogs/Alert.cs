/*
 * Shows a message dialog that closes with true or false, or, for two message codes, navigates back
 * to the main screen. Prepare copies the parameter's texts and turns the content into readable
 * text when it names a MessageCode or FrontErrors value. The primary button defaults to the
 * translated OK text, and the secondary one may stay null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.Presenters.Hints;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class Alert : BaseViewModel<Alert.Parameter, bool?>
    {
        private string _content;
        private string _header;
        private string _primaryButton;
        private string _secondaryButton;
        private IMvxAsyncCommand _primaryCommand;
        private IMvxAsyncCommand _secondaryCommand;

        public string Content
        {
            get => _content;
            set
            {
                // Every assigned content is written to the log, including translated codes.
                Log.Information("[WaiterMessage:CenterOnAction] - " + value);
                SetProperty(ref _content, value);
            }
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string PrimaryButton
        {
            get => _primaryButton;
            set => SetProperty(ref _primaryButton, value);
        }

        public string SecondaryButton
        {
            get => _secondaryButton;
            set => SetProperty(ref _secondaryButton, value);
        }

        public IMvxAsyncCommand PrimaryCommand => _primaryCommand ?? (_primaryCommand = new MvxAsyncCommand(() => CloseThis(true)));

        public IMvxAsyncCommand SecondaryCommand => _secondaryCommand ?? (_secondaryCommand = new MvxAsyncCommand(() => CloseThis(false)));

        public override void Prepare(Parameter parameter)
        {
            Header = parameter.Header;

            DefineError(parameter.Content);

            PrimaryButton = parameter.PrimaryButton ?? Translate.ok;
            SecondaryButton = parameter.SecondaryButton;
        }

        private void DefineError(string text)
        {
            // MessageCode is tried before FrontErrors, so a name found in both shows the
            // MessageCode text. Enum.TryParse also accepts numeric strings, so digit-only content
            // lands in this branch.
            if (Enum.TryParse(text, out MessageCode messageCode))
            {
                Content = messageCode.ToHumanText();

                if (messageCode == MessageCode.LicenseLimit || messageCode == MessageCode.WaiterAccountInUseOnAnotherDevice)
                {
                    // Replaces the backing field that PrimaryCommand returns. The primary button
                    // then pops back to MainViewModel and does not call Close with a result.
                    _primaryCommand = new MvxAsyncCommand(() => NavigationService.ChangePresentation(new MvxPopPresentationHint(typeof(MainViewModel))));
                }
            }
            else if (Enum.TryParse(text, out FrontErrors frontError))
            {
                Content = frontError.ToHumanText();
            }
            else
            {
                Content = text;
            }
        }

        private async Task CloseThis(bool? button)
        {
            await NavigationService.Close(this, button, new CancellationToken()).ConfigureAwait(false);
        }

        public class Parameter
        {
            public Parameter(string header, string content, string primaryButton = null, string secondaryButton = null)
            {
                (Header, Content, PrimaryButton, SecondaryButton) = (header, content, primaryButton, secondaryButton);
            }

            /// <summary>
            /// Content-only messages get the translated operation-failed header and the default
            /// buttons.
            /// </summary>
            public Parameter(string content) : this(Translate.operation_failed, content)
            {
            }

            /// <summary>
            /// Passes the enum's name, which DefineError parses back into readable text when the
            /// name belongs to MessageCode or FrontErrors.
            /// </summary>
            public Parameter(Enum content) : this(Translate.operation_failed, content.ToString())
            {
            }

            public string Header { get; private set; }
            public string Content { get; private set; }
            public string PrimaryButton { get; private set; }
            public string SecondaryButton { get; private set; }
        }
    }
}
