/*
 * A view model for a scan screen that turns an NFC tag read or a submitted string into navigation
 * to the order page. While the view is visible, tag reads reach NfcOnMessageReceived. They are
 * reduced to one string and passed to OpenOrderCommand, which checks the format and then either
 * navigates or shows an alert. NFC listening starts through StartNFCListening or when the camera
 * is switched off, and it stops when the view disappears. Prepare sets the bound display state:
 * the camera title, the permission flag and the current waiter's name.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.NavigationParams;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.Services;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Serilog;
using Xamarin.Essentials;
using Plugin.NFC;

namespace MinoNia.App.Core.ViewModels.Pages
{
    public class OrderScannerPage : BaseViewModel
    {
        private readonly RepositoryService _repository;

        public IDeviceService Device { get; private set; }

        private string _errorBannerText;
        private bool _showErrorBanner;
        private MvxAsyncCommand<string> _openOrderCommand;
        private MvxCommand _startNfcListening;
        private string _switchCameraTitle;


        private bool _isCameraEnabled;
        private bool _haveCameraPermission;
        private bool _viewReverse;
        private string _username;
        
        public OrderScannerPage(RepositoryService repository, IDeviceService deviceService)
        {
            _repository = repository;
            Device = deviceService;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Subscribed only while visible and removed in ViewDisappeared, so tag reads are not
            // handled by this screen once another page is showing. Listening stops there too; the
            // view starts it again when it resumes.
            CrossNFC.Current.OnMessageReceived += NfcOnMessageReceived;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            CrossNFC.Current.OnMessageReceived -= NfcOnMessageReceived;
            CrossNFC.Current.StopListening();
        }

        /// <summary>
        /// Uses the text of the first tag record. If there are no records, the list is empty or the
        /// message is null, it falls back to the tag identifier with its bytes reversed, each
        /// written as two uppercase hex digits: bytes 04 A1 3F give "3FA104".
        /// </summary>
        private void NfcOnMessageReceived(ITagInfo tagInfo)
        {
            OpenOrderCommand.Execute(tagInfo.Records?.FirstOrDefault()?.Message ?? string.Concat(tagInfo.Identifier.Reverse().Select(x => x.ToString("X2"))));
        }

        /// <summary>
        /// The command is created on first access and reused after that, so bindings and the NFC
        /// handler share one instance.
        /// </summary>
        public IMvxCommand<string> OpenOrderCommand =>
            _openOrderCommand ?? (_openOrderCommand = new MvxAsyncCommand<string>(DoOpenOrderCommand));

        public IMvxCommand StartNFCListening =>
            _startNfcListening ?? (_startNfcListening = new MvxCommand(StartNfcListening));

        /// <summary>
        /// Vibrates on every call before validating, so a rejected scan still gives feedback. Only
        /// non-blank strings of ASCII letters, digits and spaces pass. A non-empty hex fallback
        /// always qualifies, while "12-34" gets the unknown-format alert.
        /// </summary>
        private Task DoOpenOrderCommand(string parameter)
        {
            Vibration.Vibrate();
            var regex = new Regex("^[a-zA-Z0-9 ]+$");
            if (!string.IsNullOrWhiteSpace(parameter) && regex.IsMatch(parameter))
            {
                Log.Information($"[CardOnEnterText:OpenOrder] - Opening order page with parameter cardNumber '{parameter}'");

                return NavigationService
                    .Navigate<OrderPage, OrderNavigationParams>(new OrderNavigationParams(
                        OpenOrderSource.GuestCardNumber,
                        parameter));
            }else{
                return ShowAlert(Translate.unknown_id_format);
            }
        }

        /// <summary>
        /// Listens only when the device has NFC and it is switched on; otherwise the user sees an
        /// alert.
        /// </summary>
        private void StartNfcListening()
        {
            if (CrossNFC.Current.IsAvailable && CrossNFC.Current.IsEnabled)
            {
                CrossNFC.Current.StartListening();
            }else{
                ShowAlert("NFC reader could not start.");
            }
        }

        public string SwitchCameraTitle
        {
            get => _switchCameraTitle;
            set => SetProperty(ref _switchCameraTitle, value);
        }

        public bool IsCameraEnabled
        {
            get => _isCameraEnabled;
            set
            {
                SetProperty(ref _isCameraEnabled, value);

                // Switching the camera off hands scanning over to NFC. This starts listening
                // directly, without the availability check that StartNfcListening makes.
                if(!value)
                {
                    CrossNFC.Current.StartListening();
                }
            }
        }

        public bool HaveCameraPermission
        {
            get => _haveCameraPermission;
            set => SetProperty(ref _haveCameraPermission, value);
        }

        public bool ViewReverse
        {
            get => _viewReverse;
            set => SetProperty(ref _viewReverse, value);
        }

        public bool ShowErrorBanner
        {
            get => _showErrorBanner;
            set => SetProperty(ref _showErrorBanner, value);
        }

        public string ErrorBannerText
        {
            get => _errorBannerText;
            set => SetProperty(ref _errorBannerText, value);
        }
        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }

        public override void Prepare()
        {
            base.Prepare();

            ViewReverse = true;
            SwitchCameraTitle = "Включите камеру для считывания карт с QR и штрих кодом";
            
            // The flag is read once here, so a permission granted later shows only if this
            // property is set again.
            HaveCameraPermission = Device.HaveCameraPermissions;

            // With no repository or no signed-in user, Username is left unchanged.
            if (_repository?.CurrentUser == null)
                return;

            Username = _repository?.CurrentUser?.Waiter.Name;
        }
    }
}
