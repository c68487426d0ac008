/*
 * Connection-settings screen that scans a QR code with the camera and passes its contents to the
 * view model to connect. OnViewCreated builds the barcode detector and camera source, then
 * registers this fragment as both the surface callback and the detector's processor.
 * SurfaceCreated asks for camera permission and starts the preview. Each batch of detections goes
 * to ReceiveDetections, which uses a one-permit semaphore so that only one code at a time is
 * parsed and tried.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content.Res;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Google.Android.Material.TextField;
using MinoNia.App.Core;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Extensions;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using Microsoft.AppCenter.Crashes;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Serilog;
using Xamarin.Essentials;
using Tools = MinoNia.App.Extensions.Tools;

namespace MinoNia.App.Views.QuickSettings
{
    [MvxFragmentPresentation(
        typeof(EmptyViewModel),
        Resource.Id.contentFrame,
        AddToBackStack = true,
        IsCacheableFragment = false)
    ]
    public class QuickSettingsFragment : BaseFragment<QuickSettingsPage>, Detector.IProcessor, ISurfaceHolderCallback
    {
        protected override int LayoutId => Resource.Layout.fragment_quick_settings_qr_scanner;
        private BarcodeDetector _barcodeDetector;
        private CameraSource _cameraSource;
        private MediaPlayer _player;
        private SurfaceView _surfaceView;
        /// <summary>
        /// One permit: a CurrentCount of 0 means a code is still being handled.
        /// </summary>
        private readonly SemaphoreSlim _detectionInProgress = new SemaphoreSlim(1);
        private Toast _toast;

        public async void ReceiveDetections(Detector.Detections detections)
        {
            var barcodes = detections.DetectedItems;
            // Frames with no barcodes return at once.
            if (barcodes.Size() == 0) return;
            // Frames that arrive while a code is being handled are dropped, not queued. The check
            // and WaitAsync are separate steps, so two callbacks that both see 1 are still run one
            // after the other by WaitAsync.
            if (_detectionInProgress.CurrentCount == 0)
            {
                return;
            }
            await _detectionInProgress.WaitAsync();
            // Only the first detected barcode is used.
            if (ViewModel.TryToParseQrAsJson(((Barcode)barcodes.ValueAt(0)).RawValue, out var qrJson))
            {
                // A beep and a 300 ms vibration confirm that the code was readable before the
                // connection is tried.
                _player.Start();
                Vibration.Vibrate(300);
                if (await ViewModel.TryToConnect(qrJson))
                {
                    // The detector is released only after the view model reports a successful
                    // connection.
                    _barcodeDetector.Release();
                }
            }
            else
            {
                Vibration.Vibrate();
                // Toast work is posted to the UI thread, and the previous toast is cancelled
                // first, so repeated failures replace each other instead of stacking up.
                Activity.RunOnUiThread(() => {
                    _toast?.Cancel();
                    _toast = Toast.MakeText(Context, "Invalid QR", ToastLength.Short);
                    _toast.Show(); });
                
            }
            // Reached after both branches, this frees the permit for the next frame.
            _detectionInProgress.Release();
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // Stops the preview when the surface goes away; SurfaceCreated starts it again when a
            // new surface appears.
            _cameraSource.Stop();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            HostSupportActionBar.SetDisplayShowTitleEnabled(true);
            HostSupportActionBar.Title = Core.Resources.Translate.connection_settings;
            
            _surfaceView = InflatedView.FindViewById<SurfaceView>(Resource.Id.cameraView);
            _player = MediaPlayer.Create(Context, Resource.Raw.beep_sound);
            // The detector looks for QR codes only.
            _barcodeDetector = new BarcodeDetector.Builder(Context)
                .SetBarcodeFormats(BarcodeFormat.QrCode)
                .Build();
            // Requests a 200 dp square preview, converted to pixels, with autofocus turned on.
            _cameraSource = new CameraSource
                .Builder(Context, _barcodeDetector)
                .SetRequestedPreviewSize((int)Tools.DpToPx(Context, 200), (int)Tools.DpToPx(Context, 200))
                .SetAutoFocusEnabled(true)
                .Build();
            
            // Fills the hints, the button texts and the QR instruction, then draws the two named
            // phrases in the instruction in bold black.
            void TranslateContent()
            {
                InflatedView.FindViewById<TextInputLayout>(Resource.Id.inputIpOrName).Hint = Translate.server_name_or_address;
                InflatedView.FindViewById<TextInputLayout>(Resource.Id.inputPort).Hint = Translate.port;
                InflatedView.FindViewById<Button>(Resource.Id.buttonNext).Text = Translate.next;
                InflatedView.FindViewById<Button>(Resource.Id.buttonSwitchConnectionType).Text = Translate.enter_settings_manually;
                var qrInfoTextView = InflatedView.FindViewById<TextView>(Resource.Id.textViewQrInfo);
                qrInfoTextView.Text = Translate.scan_qrcode_on_posterminal_settings;

                var boldTexts = new List<string> {Translate.iikowaiter_settings, Translate.plugins};
                qrInfoTextView.SetBlackAndBold(boldTexts, Color.Black);
            }
            
            ViewModel.HideKeyboardAction = HideKeyboard;
            // Showing the keyboard is posted to the main thread and focuses name_or_ip before
            // forcing the keyboard open.
            ViewModel.ShowKeyboardAction = () => {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var editText = InflatedView.FindViewById<EditText>(Resource.Id.name_or_ip);
                    //ReShow keyboard after try scan
                    editText.RequestFocus();
                    InputMethodManager.ShowSoftInput(editText, ShowFlags.Forced);
                });
            };
            // Registering these two callbacks means the camera starts only once the surface
            // exists, and every detection is routed to ReceiveDetections.
            _surfaceView.Holder.AddCallback(this);
            _barcodeDetector.SetProcessor(this);
            TranslateContent();
        }

        /// <summary>
        /// Release callback from Detector.IProcessor; this fragment has nothing to free here.
        /// </summary>
        public void Release() { }

        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height) { }

        /// <summary>
        /// Runs each time a surface is created. It requests camera permission, then starts the
        /// camera on this holder; if permission is denied, only the hint text changes.
        /// </summary>
        public async void SurfaceCreated(ISurfaceHolder holder)
        {
            var cameraHint = InflatedView.FindViewById<TextView>(Resource.Id.textViewCameraHint);
            var permissionResult = await Permissions.RequestAsync<Permissions.Camera>();
            if (permissionResult == PermissionStatus.Granted)
            {
                cameraHint.Text = Translate.scan_qr_code;
                try
                {
                    _cameraSource.Start(holder);
                }
                catch (Exception e)
                {
                    // A start failure is reported to App Center with log attachments and logged,
                    // and its message is shown in the hint.
                    Crashes.TrackError(e, null, LogsOperations.GetAttachmentForAppCenter());
                    Log.Warning(e, "Unable to start QR scanning.");
                    cameraHint.Text = e.Message;
                }
            }
            else
            {
                cameraHint.Text = Translate.denied_access_to_camera;
            }
        }

        public override bool OnBackPressed()
        {
            // Back cancels the view model's pending work and finishes the host activity instead of
            // popping this fragment, and returns true.
            ViewModel.CancelToken();
            Activity.Finish();
            return true;
        }
    }
}
