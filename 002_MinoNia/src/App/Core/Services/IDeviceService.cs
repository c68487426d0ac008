/*
 * Exposes a device id, camera presence and permission, a modifier character count, camera
 * permission requests and a Wi-Fi SSID comparison.
 */
namespace MinoNia.App.Core.Services
{
    public interface IDeviceService
    {
        string DeviceId { get; }
        bool HaveCamera { get; }
        int OrderItemModifiersCharCount { get; }
        bool HaveCameraPermissions { get; }
        void RequestCameraPermissions(object context, int requestCode);
        bool EqualsWiFiSsid(string ssid);
    }
}
