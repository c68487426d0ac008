/*
 * PIN login screen for a terminal. Keypad commands build up PinCode, and LoginCommand passes it to
 * the inherited Authorize and then clears it. Initialize shows the saved terminal group name, and
 * another command opens the settings page.
 */
using System;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Abstractions;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Commands;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class LoginPage : AbstractAuthorizeFront
    {
        private string _groupName;

        private string _pinCode;

        public LoginPage(
            RepositoryService repository,
            IDeviceService deviceService)
            : base(repository, deviceService)
        {
        }

        public string PinCode
        {
            get => _pinCode;
            set => SetProperty(ref _pinCode, value);
        }

        public string GroupName
        {
            get => _groupName;
            set => SetProperty(ref _groupName, value);
        }
        
        /// <summary>
        /// Each read of these command properties constructs a new command instance, so nothing is
        /// cached between bindings.
        /// </summary>
        public MvxCommand<string> AddCharToPinCommand
            => new MvxCommand<string>(digit =>
            {
                PinCode += digit;
            });
        
        public MvxCommand ClearPinCommand
            => new MvxCommand(() =>
            {
               PinCode = string.Empty; 
            });
        
        /// <summary>
        /// ContinueWith runs whether Authorize completes, faults or is cancelled, so the PIN is
        /// cleared after every attempt.
        /// </summary>
        public IMvxAsyncCommand LoginCommand
            => new MvxAsyncCommand(() => Authorize(PinCode)
                .ContinueWith(_ => PinCode=string.Empty));

        public MvxAsyncCommand OpenSettingsCommand
            => new MvxAsyncCommand(() => NavigationService.Navigate<SettingsPage>());

        public MvxCommand RemoveLastCharCommand
            => new MvxCommand(() =>
            {
                // E.g. "123" becomes "12"; a one-character or null PIN becomes empty.
                PinCode = PinCode?.Length > 1 ? PinCode.Remove(PinCode.Length-1) : string.Empty;
            });
        
        
        
        public override Task Initialize()
        {
            // A failure while reading the saved connection is reported to App Center and logged
            // instead of thrown, leaving GroupName unchanged.
            try
            {
                HideProgress();
                var info = TerminalConnection.SavedTerminalInfo();
                Log.Information("SavedConnection - {name}. {url}",info.TerminalsGroupName,TerminalConnection.SavedUrl());
                GroupName = info.TerminalsGroupName;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, null, LogsOperations.GetAttachmentForAppCenter());
                Log.Error(e, "LoginPage");
            }

            // Reached whether or not reading the saved terminal info failed.
            return base.Initialize();
        }
    }
}
