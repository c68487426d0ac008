/*
 * Scans a check-in code with the back camera or takes one typed by hand, and passes it to the page
 * view model. OnViewCreated finds the views, builds a barcode detector for five formats with this
 * fragment as its processor, and registers for surface callbacks. When the surface appears and
 * camera permission is granted, a CameraSource feeding that detector starts on it, and it stops
 * when the surface goes away. The first detection releases the detector, beeps, vibrates and hands
 * the first barcode's raw value to ProcessQrCode. Typed input is sent with the Enter key or the OK
 * button, which is shown only while the text is not blank.
 */
using System;
using System.Linq;
using Android.Content.PM;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.Hardware;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using Java.Lang;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace MinoNia.App.Views.Fragments.BasedOnMainActivity
{
    /// <summary>
    /// Shown in the main activity's fragment container and added to the back stack, so leaving it
    /// returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(ActivityHostViewModelType = typeof(Core.ViewModels.Main.MainViewModel), FragmentContentId = Resource.Id.ll_fragment_container, AddToBackStack = true)]
    public class Checkin
        : BaseFragment<CheckinPage>, ISurfaceHolderCallback, Detector.IProcessor, View.IOnKeyListener
    {

        protected override int LayoutId => Resource.Layout.checkin_fragment;

        #region Camera

        private CameraSource _cameraSource;
        private SurfaceView _surfaceView;

        #endregion
        
        private SoftInput _lastSoftInput;
        private Button _okButton;
        private MediaPlayer _beep;
        private BarcodeDetector _barcodeDetector;
        private EditText _manualInputField;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The beep player lives from OnCreate to OnDestroy, longer than the view, so every
            // detection reuses the same instance.
            _beep = MediaPlayer.Create(Context, Resource.Raw.beep);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // MediaPlayer.Create returns null when it cannot create the player, so the release is
            // guarded.
            _beep?.Release();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _okButton = InflatedView.FindViewById<Button>(Resource.Id.okButton);
            _manualInputField = InflatedView.FindViewById<EditText>(Resource.Id.inputText);
            // The key listener lets Enter submit the typed code; see OnKey.
            _manualInputField.SetOnKeyListener(this);

            _surfaceView = InflatedView.FindViewById<SurfaceView>(Resource.Id.surfaceView);
            _barcodeDetector = new BarcodeDetector.Builder(Context)
                .SetBarcodeFormats(BarcodeFormat.Code128 | BarcodeFormat.Ean13 | BarcodeFormat.Ean8 | BarcodeFormat.QrCode | BarcodeFormat.Pdf417)
                .Build();
            // Detections from this detector come back to ReceiveDetections on this fragment.
            _barcodeDetector.SetProcessor(this);
            // Camera startup waits for SurfaceCreated, because CameraSource needs a live surface
            // holder to draw its preview.
            _surfaceView.Holder.AddCallback(this);

            TranslateLayouts();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribed here and removed in OnPause, so the handler is attached once while the
            // fragment is visible and not at all after it pauses.
            _manualInputField.AfterTextChanged += ManualInputText_TextChanged;
            // Recorded on each resume, before AdjustResize is set, so OnPause puts back whatever
            // mode was in effect before. AdjustResize keeps the manual code field above the
            // keyboard.
            _lastSoftInput = Activity.Window.Attributes.SoftInputMode;
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
        public override void OnPause()
        {
            base.OnPause();
            _manualInputField.AfterTextChanged -= ManualInputText_TextChanged;
            // The keyboard is hidden before the soft input mode saved in OnResume is put back.
            HideKeyboard();
            Activity.Window.SetSoftInputMode(_lastSoftInput);
        }

        private void ManualInputText_TextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel.ManualInputText))
            {
                // The button only toggles between Visible and Invisible, not Gone, so it keeps its
                // space in the layout and the field does not move.
                _okButton.Visibility = ViewStates.Visible;
            }
            else
            {
                _okButton.Visibility = ViewStates.Invisible;
            }
        }

        private void TranslateLayouts()
        {
            _manualInputField.Hint = Core.Resources.Translate.code;
            _okButton.Text = Core.Resources.Translate.ok;
            InflatedView.FindViewById<TextView>(Resource.Id.fillCode).Text = Core.Resources.Translate.frame_the_code;
            InflatedView.FindViewById<TextView>(Resource.Id.orTypeInManuallyTextView).Text = Core.Resources.Translate.or_type_in_manuallty;
        }
        public override bool OnBackPressed()
        {
            // Returning true reports the back press as handled, leaving navigation to
            // CancelCommand.
            ViewModel.CancelCommand.Execute();
            return true;
        }

        /// <summary>
        /// Nothing to do here: the preview size is chosen once, when the surface is created.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        { }

        public async void SurfaceCreated(ISurfaceHolder holder)
        {
            // If permission is not granted nothing starts, and _cameraSource stays null for
            // SurfaceDestroyed.
            var request = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            if (request == Xamarin.Essentials.PermissionStatus.Granted)
            {
                // Camera2 is used only to read the SurfaceTexture output sizes of camera id "0" to
                // choose a preview size; the preview itself runs through the Vision CameraSource.
                var resolutions = ((CameraManager)Activity.GetSystemService(Android.Content.Context.CameraService)).GetCameraCharacteristics(0.ToString()).Get(CameraCharacteristics.ScalerStreamConfigurationMap).JavaCast<StreamConfigurationMap>().GetOutputSizes(Class.FromType(typeof(SurfaceTexture)));
                var optimalSize = DetectOptimalSize(resolutions, _surfaceView);

                _cameraSource = new CameraSource.Builder(Context, _barcodeDetector)
                    .SetRequestedPreviewSize(optimalSize.Width, optimalSize.Height)
                    .SetAutoFocusEnabled(true)
                    .SetFacing(global::Android.Gms.Vision.CameraFacing.Back)
                    .Build();
                // Frames from the camera are passed to _barcodeDetector, which calls
                // ReceiveDetections.
                _cameraSource.Start(holder);
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // _cameraSource is null when permission was never granted, hence the null check.
            _cameraSource?.Stop();
        }

        public void ReceiveDetections(Detector.Detections detections)
        {
            SparseArray detectedItems = detections.DetectedItems;
            // Frames with nothing detected are ignored.
            if (detectedItems.Size() != 0)
            {
                // The detector is released on the first hit and is only created again in
                // OnViewCreated.
                _barcodeDetector.Release();
                _beep.Start();
                Xamarin.Essentials.Vibration.Vibrate(400);
                // If one frame holds several codes, only the first item's RawValue is used.
                ViewModel.ProcessQrCode(((Barcode)detectedItems.ValueAt(0)).RawValue);
            }
        }

        /// <summary>
        /// Detector.IProcessor's Release: this processor holds nothing of its own to free.
        /// </summary>
        public void Release() { }

        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Only the key press sends the code, not its release as well.
            if (keyCode == Keycode.Enter && e.Action == KeyEventActions.Down && !string.IsNullOrWhiteSpace(ViewModel.ManualInputText))
            {
                ViewModel.OkButtonCommand.Execute();
            }
            // Returning false lets the EditText go on handling the key itself.
            return false;
        }

        /// <summary>
        /// Picks a preview size at least as large as the surface turned to the camera's landscape
        /// orientation (its width against the surface's height, its height against the surface's
        /// width), with a height/width ratio within 0.1 of the surface's width/height. Among
        /// those, tolerance starts at 0.01 and grows by 0.01 each pass until one matches, so the
        /// loop always ends. If none qualify, the first listed resolution is taken. Example: a
        /// 1080x1920 surface gives a target of 0.5625, and 1920x1080 (h/w = 0.5625) matches on
        /// the first pass.
        /// </summary>
        internal static Size DetectOptimalSize(Size[] resolutions, SurfaceView surfaceView)
        {
            // If the surface has not been measured yet (height 0), this ratio is infinite or NaN,
            // no candidate passes the 0.1 filter, and the first listed resolution is used.
            double targetRatio = (double)surfaceView.MeasuredWidth / surfaceView.MeasuredHeight;

            // Reversed, so at each tolerance the sizes listed last by the camera are tried first.
            // The query is deferred and runs again on every pass of the loop.
            var result = resolutions.
                Where(x => x.Width >= surfaceView.MeasuredHeight && x.Height >= surfaceView.MeasuredWidth).
                Where(x => System.Math.Abs(((double)x.Height / x.Width) - targetRatio) <= 0.1).
                Reverse();

            var tolerance = 0.01;

            // With no candidates the first resolution is taken outright; First throws if the
            // camera lists no sizes at all.
            Size suitableSize = result.Count() == 0 ? resolutions.First() : null;

            while (suitableSize == null)
            {
                foreach (var size in result)
                {
                    if (System.Math.Abs(((double)size.Height / size.Width) - targetRatio) <= tolerance)
                    {
                        suitableSize = size;

                        Serilog.Log.Information($"Checkin:PreviewResolution - H: {size.Height} W: {size.Width} Ratio: {(double)size.Height / size.Width}. Target: {targetRatio}, tolerance: {tolerance}.");

                        break;
                    }
                }
                // Tolerance also grows after a match, but the loop then ends, so that step has no
                // effect.
                tolerance += 0.01;
            }

            return suitableSize;
        }
    }
}
