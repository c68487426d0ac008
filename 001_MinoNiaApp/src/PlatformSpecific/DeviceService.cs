/*
 * Answers device questions for shared code through IDeviceService: the Android ID, whether any
 * camera exists, whether camera permission is granted, a request for that permission, and whether
 * the current Wi-Fi SSID contains a given name. Each property calls the system APIs again on every
 * read; nothing is cached.
 */
using System.Dynamic;
using System.Linq;
using Android.Content.PM;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using MinoNia.App.Core.Services;
using MinoNia.App.Views;
using MinoNia.App.Views.Fragments;
using MvvmCross.Platforms.Android.Views;
using MinoNia.Shared.Enums;
using Application = Android.App.Application;
using Build = Android.OS.Build;

namespace MinoNia.App.PlatformSpecific
{
    public class DeviceService : IDeviceService
    {
        public string DeviceId => GetAndroidId();
        public bool HaveCamera => HasCamera();
        /// <summary>
        /// A fixed value, not read from the device.
        /// </summary>
        public int OrderItemModifiersCharCount => 26;
        public bool HaveCameraPermissions => HasCameraPermissions();

        private static string GetAndroidId()
        {
            try
            {
                return Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver,
                    Android.Provider.Settings.Secure.AndroidId);
            }
            catch
            {
                // Any exception becomes the literal "ERROR", so callers may receive it as an id.
                return "ERROR";
            }
        }
        private static bool HasCamera()
        {
            var hasCamera = Application.Context.PackageManager.HasSystemFeature(PackageManager.FeatureCameraAny);
            return hasCamera;
        }

        private static bool HasCameraPermissions()
        {
            // Below API 23, permissions are granted at install time, so no runtime check is
            // needed.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }

            var permission = PermissionChecker.CheckSelfPermission(Application.Context, Android.Manifest.Permission.Camera);

            return permission == (int)Permission.Granted;
        }

        public void RequestCameraPermissions(object context, int requestCode)
        {
            // The context must be an MvxActivity; any other object becomes null through the as
            // cast.
            ActivityCompat.RequestPermissions(context as MvxActivity, new[] { Android.Manifest.Permission.Camera }, requestCode);
        }

        public bool EqualsWiFiSsid(string ssid)
        {
            var wifiManager = (WifiManager)Application.Context.GetSystemService(Android.Content.Context.WifiService);
            // A case-insensitive substring test. Android reports the SSID in quotes, so "\"Cafe\""
            // contains "cafe" and gives true. An empty ssid matches any connection.
            var wifiSsid = wifiManager.ConnectionInfo.SSID.ToLower().Contains(ssid.ToLower());

            return wifiSsid;
        }
    }
}
