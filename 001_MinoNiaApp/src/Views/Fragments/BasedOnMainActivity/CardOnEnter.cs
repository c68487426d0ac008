/*
 * Scans barcodes with the camera and passes each decoded text to the view model's open-order
 * command, playing a sound first. OnCreateView sets up the toolbar and sound and starts the camera
 * if the view model already has it enabled; CheckPermissions either asks for the camera
 * permission, whose answer arrives in OnRequestPermissionsResult, or goes straight to
 * StartCameraScanning. While the fragment is resumed it follows IsCameraEnabled to add or remove
 * the camera surface. A one-slot semaphore lets only one scan result be handled at a time, and
 * CameraResolution picks a preview size shaped like the layout.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.NFC;
using AndroidX.AppCompat.App;
using Com.Airbnb.Lottie;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Xamarin.Essentials;
using ZXing;
using ZXing.Mobile;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Main;
using MinoNia.App.Views.Activities;
using Microsoft.AppCenter.Crashes;
using MvvmCross.ViewModels;
using Serilog;
using MinoNia.App.Extensions;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.mainContent, AddToBackStack = false)]
    public class CardOnEnter : BaseFragment<OrderScannerPage>
    {
        /// <summary>
        /// Starts with one free slot; HandleScanResult reads CurrentCount to throw away results
        /// that arrive while an order is still being opened.
        /// </summary>
        private readonly SemaphoreSlim _processingValue = new SemaphoreSlim(1);
        /// <summary>
        /// Request code that OnRequestPermissionsResult matches to recognise the camera answer;
        /// answers with any other code are only forwarded to Xamarin.Essentials.
        /// </summary>
        private const int RequestCameraPermisionId = 1001;

        /// <summary>
        /// Scan sound, created in OnCreateView, started in HandleScanResult and released in
        /// OnDestroy.
        /// </summary>
        private MediaPlayer _player;
        /// <summary>
        /// Camera preview made by StartCameraScanning; null while no preview exists, which
        /// OnRequestPermissionsResult checks before starting another one.
        /// </summary>
        private ZXingSurfaceView _surface;
        /// <summary>
        /// Host activity as MainActivity, or null for any other host, in which case the toolbar
        /// setup in OnCreateView is skipped.
        /// </summary>
        private MainActivity _mainView;
        private LottieAnimationView _animation;
        /// <summary>
        /// Layout whose current size CameraResolution uses as its target; if its width is still 0
        /// the target ratio is infinite, no size matches and the selector returns null.
        /// </summary>
        private RelativeLayout _relative;
        protected override int LayoutId => Resource.Layout.ScannerView;

        /// <summary>
        /// Shared by the surface constructor and StartScanning, so the preview and the scanning run
        /// use the same formats and resolution selector.
        /// </summary>
        private readonly MobileBarcodeScanningOptions ZXingOptions;

        public CardOnEnter()
        {
            // Built in the constructor because the selector refers to the instance method
            // CameraResolution, which a field initializer cannot use.
            ZXingOptions = new MobileBarcodeScanningOptions
            {
                UseNativeScanning = true,
                CameraResolutionSelector = CameraResolution,
                PossibleFormats = new List<BarcodeFormat>
                    {
                        BarcodeFormat.EAN_8,
                        BarcodeFormat.EAN_13,
                        BarcodeFormat.CODE_128,
                        BarcodeFormat.QR_CODE,
                        BarcodeFormat.PDF_417
                    },
                AutoRotate = false
            };
        }

        /// <summary>
        /// Subscribed in OnResume and removed in OnPause. Turning the camera on checks permission
        /// again, and turning it off stops the surface if one exists and takes it off the layout.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IsCameraEnabled))
            {
                if (ViewModel.IsCameraEnabled)
                {
                    CheckPermissions();
                }
                else
                {
                    _surface?.StopScanning();
                    (_surface?.Parent as ViewGroup)?.RemoveView(_surface);
                    // Clearing the field lets a later permission answer start a new surface, since
                    // OnRequestPermissionsResult starts one only when _surface is null.
                    _surface = null;
                }
            }
        }

        public void CheckPermissions()
        {
            // Without a camera the method returns without a request, and HaveCameraPermission
            // keeps whatever value it had.
            if (!ViewModel.Device.HaveCamera)
            {
                return;
            }

            if (!ViewModel.Device.HaveCameraPermissions)
            {
                // The answer comes later in OnRequestPermissionsResult, which starts scanning if
                // permission was granted; until then the flag reads false.
                RequestPermissions(new[] { Android.Manifest.Permission.Camera }, RequestCameraPermisionId);
                ViewModel.HaveCameraPermission = false;
            }
            else
            {
                // Failures are reported to App Center and written to the Serilog log instead of
                // reaching the caller.
                try
                {
                    ViewModel.HaveCameraPermission = true;
                    StartCameraScanning();
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    Log.Error(e, $"[ScannerF:CheckPermission]");
                }
            }
        }

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // NFC is tied to the host activity once per creation; OnResume then resumes it and
            // starts listening each time the page returns.
            CrossNFC.Init(Activity);
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
            CrossNFC.OnResume();
            CrossNFC.Current.StartListening();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.PropertyChanged -= ViewModelPropertyChanged;
        }

        /// <summary>
        /// The camera and the scan sound are released with the fragment; NFC listening stops when
        /// the page disappears.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removing a handler that is not attached does nothing, so this second removal after
            // OnPause does no harm.
            ViewModel.PropertyChanged -= ViewModelPropertyChanged;
            _surface?.StopScanning();
            _player?.Release();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            // Keeps this instance across configuration changes, so fields such as the semaphore
            // and scan options survive a recreated activity.
            RetainInstance = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _mainView = Context as MainActivity;

            var appBar = InflatedView.FindViewById<Toolbar>(Resource.Id.fragment_appbaar);
            appBar.Elevation = Context.DpToPx(4);
            var spinner = appBar.FindViewById<MvxSpinner>(Resource.Id.toolbar_spinner);
            // The toolbar layout carries a spinner that this page does not use, so it is hidden.
            spinner.Visibility = ViewStates.Gone;
            InflatedView.FindViewById<TextView>(Resource.Id.scanner_error_access).Text = Translate.denied_access_to_camera;

            _animation = InflatedView.FindViewById<LottieAnimationView>(Resource.Id.lottieAnimationView);
            _relative = InflatedView.FindViewById<RelativeLayout>(Resource.Id.scanner_start_scanning);

            if (_mainView != null)
            {
                _mainView.SetSupportActionBar(appBar);
                _mainView.SupportActionBar.SetDisplayShowTitleEnabled(true);
                _mainView.SupportActionBar.SetDisplayShowHomeEnabled(true);
                _mainView.SupportActionBar.SetHomeButtonEnabled(true);
                _mainView.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                _mainView.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back_black_24dp);
                _mainView.SupportActionBar.Title = "Карта на входе";
            }

            ViewModel.ErrorBannerText = Translate.mobile_printer_unavailable_for_printing_cheque_will_print_on_main_cashier;
            // The sound is loaded for each created view; HandleScanResult starts it for every
            // accepted code.
            _player = MediaPlayer.Create(Context, Resource.Raw.onEntry);

            // Only the state at creation is handled here; later changes to IsCameraEnabled arrive
            // through ViewModelPropertyChanged.
            if (ViewModel.IsCameraEnabled)
            {
                CheckPermissions();
            }

            return InflatedView;
        }

        /// <summary>
        /// async void because the scanner takes a void-returning callback for its results.
        /// </summary>
        private async void HandleScanResult(Result result)
        {
            // Results without text are ignored and never take the lock.
            if (result != null && !string.IsNullOrEmpty(result.Text))
            {
                // Returns instead of waiting, so results are thrown away rather than queued behind
                // the one in progress.
                if (_processingValue.CurrentCount == 0)
                {
                    return;
                }

                await _processingValue.WaitAsync();
                try
                {
                    // The sound starts before the command, so it is heard even if opening the
                    // order takes a while.
                    _player.Start();

                    // The lock is held until the order is opened, so the same code in the next
                    // frames is dropped.
                    await ((IMvxAsyncCommand<string>)ViewModel.OpenOrderCommand).ExecuteAsync(result.Text);
                }
                finally
                {
                    // Released in finally so a failing command does not leave every later scan
                    // dropped.
                    _processingValue.Release();
                }
            }
        }

        /// <summary>
        /// Preview-size selector set in ZXingOptions; ZXing calls it with the sizes the camera
        /// offers and uses the one returned.
        /// </summary>
        private CameraResolution CameraResolution(List<CameraResolution> availableResolutions)
        {
            CameraResolution ret = null;
            var cameraResolutions = availableResolutions;
            var tolerance = 0.1;
            var aspectTolerance = tolerance;
            // The camera's sizes are landscape while the layout is portrait, so the layout's
            // height over width is compared with a size's width over height. For example,
            // 1600/900 gives 1.78.
            var targetRatio = (double)_relative.Height / _relative.Width;
            // Heights are compared in pixels: a 1600-pixel layout picks 1920x1080 (difference 520)
            // over 1280x720 (difference 880), as both have the ratio 1.78.
            var targetHeight = _relative.Height;
            // Starts at the largest double so the first matching size is always taken.
            double minDiff = Double.MaxValue;


            foreach (var resolution in cameraResolutions)
            {
                // Keeps only resolutions whose width/height ratio is within 0.1 of the target. For
                // example, 1920x1080 gives 1.78, which matches a target of 1.78.
                if (Math.Abs((double)resolution.Width / resolution.Height - targetRatio) > aspectTolerance)
                {
                    continue;
                }

                // The matching resolution closest in height wins. A null return happens when none
                // match.
                if (Math.Abs(resolution.Height - targetHeight) < minDiff)
                {
                    minDiff = Math.Abs(resolution.Height - targetHeight);
                    ret = resolution;
                }
            }

            return ret;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            try
            {
                // Forwarded first so any Xamarin.Essentials permission request waiting on this
                // answer completes.
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                if (requestCode == RequestCameraPermisionId)
                {
                    // Reads the device's permission state again rather than the grantResults
                    // array.
                    if (ViewModel.Device.HaveCameraPermissions)
                    {
                        ViewModel.HaveCameraPermission = true;
                        // Starts only when no surface exists, so a repeated answer does not add a
                        // second preview.
                        if (_surface == null)
                        {
                            StartCameraScanning();
                            ViewModel.HaveCameraPermission = true;
                        }
                    }
                    else
                    {
                        ViewModel.HaveCameraPermission = false;
                    }
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Log.Error(e, $"[ScannerF:RequestPermission]");
            }
        }

        private void StartCameraScanning()
        {
            // The 500 ms delay runs on a pool thread, so all view work, the look-up of the layout
            // included, is posted to the main thread. The three posts run in order, so _surface
            // exists before it is added, raised and started.
            Task.Delay(500).ContinueWith(x =>
            {
                Log.Information($"[CardOnEnterPage:StartCamera] - Starting camera scanning.");

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _surface = new ZXingSurfaceView(Context, ZXingOptions);
                });

                // Layout params need no UI thread, so they are built here on the pool thread.
                var @params = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var main = InflatedView.FindViewById<RelativeLayout>(Resource.Id.cardentry_main);
                    main.AddView(_surface, @params);
                    // Raises the preview above sibling views.
                    ViewCompat.SetTranslationZ(_surface, 0.2f);
                });

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Each decoded frame is reported to HandleScanResult, which applies the
                    // single-slot lock.
                    _surface.StartScanning(HandleScanResult, ZXingOptions);
                });
            });
        }
    }
}
