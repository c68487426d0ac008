/*
 * Contract for an action that runs against a supplied Android NotificationManager.
 */
using Android.App;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    interface INotification
    {
        void Execute(NotificationManager notificationManager);
    }
}
