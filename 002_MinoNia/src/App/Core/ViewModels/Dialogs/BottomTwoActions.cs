/*
 * Drives a two-button bottom dialog whose texts, title and cancelable flag come from the
 * navigation parameter in Prepare. Its result tells the caller how it was closed: false for exit,
 * true for repeat and null for a plain close.
 */
using System;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.Shared.Dto;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class BottomTwoActions : BaseViewModel<BottomTwoActionsDialogNavigationParams, bool?>
    {
        private string _draftAlertMessage;
        private string _exitText;
        private string _repeatText;
        private bool _cancelable;
        private string _title;

        /// <summary>
        /// Each of these command getters builds a new command instance on every read.
        /// </summary>
        public IMvxCommand ExitCommand => new MvxCommand(() => { DoClose(false); });

        public IMvxCommand RepeatCommand => new MvxCommand(() => { DoClose(true); });

        public IMvxCommand CloseCommand => new MvxCommand(() => { DoClose(null); });

        public string DraftAlertMessage
        {
            get => _draftAlertMessage;
            set => SetProperty(ref _draftAlertMessage, value);
        }

        public string ExitText
        {
            get => _exitText;
            set => SetProperty(ref _exitText, value);
        }

        public bool Cancelable
        {
            get => _cancelable;
            set => SetProperty(ref _cancelable, value);
        }

        public string RepeatText
        {
            get => _repeatText;
            set => SetProperty(ref _repeatText, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Closes with the given result, and the command returns before the close completes.
        /// </summary>
        private async void DoClose(bool? toRepeat)
        {
            await NavigationService.Close(this, toRepeat);
        }

        public override void Prepare(BottomTwoActionsDialogNavigationParams parameter)
        {
            DraftAlertMessage = parameter?.DraftAlertMessage;
            ExitText = parameter?.ExitText;
            RepeatText = parameter?.RepeatText;
            Cancelable = parameter.Cancelable;
            Title = parameter.Title;

            // Only the message body is logged, not the title or the button texts.
            Log.Information("[BottomDialogView:WaiterMessage] - " + DraftAlertMessage);
        }
    }
}
