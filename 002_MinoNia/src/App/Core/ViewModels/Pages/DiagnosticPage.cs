/*
 * Diagnostic screen that shows the loaded menu's revision and creation time and lets the user
 * email logs tagged with the restaurant and waiter names; a progress flag brackets the send, and
 * both success and failure end with an alert.
 */
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.Domain;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class DiagnosticPage : BaseViewModel
    {
        private readonly RepositoryService _repository;
        private readonly IDeviceService _deviceService;
        private string _menuVersionString;

        private bool _isProgressVisible;

        public DiagnosticPage(RepositoryService repository, IDeviceService deviceService)
        {
            _repository = repository;
            _deviceService = deviceService;
        }
        public override Task Initialize()
        {
            // With no menu both values are empty, leaving only the labels; a menu created at 14:05
            // on 3 March shows "03.03 14:05".
            MenuVersionString = $"{Translate.menu_version}: {_repository.Menu?.Revision} {Translate.by} {_repository.Menu?.Created.ToString("dd.MM HH:mm")}";
            
            return base.Initialize();
        }
        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(DoClose);

        public string MenuVersionString 
        {
            get => _menuVersionString;
            set => SetProperty(ref _menuVersionString, value);
        }

        /// <summary>
        /// SendLogsCommand and CloseCommand build a new command on each read.
        /// </summary>
        public MvxCommand SendLogsCommand => new MvxCommand(DoSendLogs);

        private async Task DoClose()
        {
            await NavigationService.Close(this);
        }

        public bool IsProgressVisible
        {
            get => _isProgressVisible;
            set
            {
                SetProperty(ref _isProgressVisible, value);
            }
        }

        private void HideProgress()
        {
            IsProgressVisible = false;
        }

        private void ShowProgress()
        {
            IsProgressVisible = true;
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it; every failure inside is caught here,
        /// including a missing current user or restaurant.
        /// </summary>
        private async void DoSendLogs()
        {
            try
            {
                ShowProgress();
                var restaurant = _repository.CurrentUser.Waiter.Restaurant;

                RestoLogData restaurantObject = new RestoLogData()
                {
                    RestoId = "",
                    RestoName = restaurant.Name,
                    WaiterName = _repository.CurrentUser.Waiter.Name
                };

                await LogsOperations.SendToMail(restaurantObject).ConfigureAwait(false);

                // The alert quotes the last five characters of the device id, so "ABCDEF123" gives
                // "EF123"; an id shorter than five characters throws and falls into the catch.
                await ShowAlert(Translate.information,
                    string.Format(Translate.logs_send_sucessufully, _deviceService.DeviceId.Substring(_deviceService.DeviceId.Length - 5, 5)))
                    .ConfigureAwait(false);
            }
            catch
            {
                await ShowAlert(Translate.cant_send_logs).ConfigureAwait(false);
            }
            finally
            {
                // Runs on success or failure so the progress indicator is always switched off.
                HideProgress();
            }
        }
    }
}
