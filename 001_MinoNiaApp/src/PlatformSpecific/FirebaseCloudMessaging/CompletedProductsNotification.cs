/*
 * Shows one fixed-text local notification for a completed-products push. Its title and text come
 * from Translate resources, not from the message, and tapping it opens MainActivity. On Android O
 * and later the in-app channel is created first; on older versions NotificationCompat ignores the
 * channel id.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Messaging;
using MinoNia.App.Core.Resources;
using MinoNia.App.Views;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    class CompletedProductsNotification : INotification
    {
        readonly RemoteMessage _message;

        internal CompletedProductsNotification(RemoteMessage message)
        {
            _message = message;
        }

        public void Execute(NotificationManager notificationManager)
        {
            var title = Translate.notification_text;
            var message = Translate.notification_click_text;

            Intent intent = new Intent(Platform.AppContext, typeof(MainActivity));
            // Request code 0 with UpdateCurrent means every such notification shares one
            // PendingIntent, updated in place.
            var pendingIntent = PendingIntent.GetActivity(Platform.AppContext, 0, intent,
                PendingIntentFlags.UpdateCurrent);

            NotificationCompat.Builder builder;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // If NotificationChannels.Create already made this channel id, Android only
                // updates its name; the channel's removed sound and vibration pattern stay.
                var androidOChanel = new NotificationChannel(Constants.INAPP_CHANNEL, "braratroWaiter 5",
                    NotificationImportance.High)
                {
                    LightColor = Color.Green.ToArgb(),
                    LockscreenVisibility = NotificationVisibility.Public
                };

                androidOChanel.ShouldVibrate();
                androidOChanel.EnableVibration(true);

                if (notificationManager != null)
                {
                    notificationManager.CreateNotificationChannel(androidOChanel);
                }

                builder = new NotificationCompat.Builder(Platform.AppContext, Constants.INAPP_CHANNEL);
            }
            else
            {
                builder = new NotificationCompat.Builder(Platform.AppContext, Constants.INAPP_CHANNEL);
            }

            // On Android O and later the channel decides sound, vibration and lights; these
            // builder settings take effect on older versions.
            builder.SetContentIntent(pendingIntent)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetGroupSummary(false)
                .SetVibrate(new long[] { 1000, 1000, 1000 })
                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Ringtone))
                .SetLights(ContextCompat.GetColor(Platform.AppContext, Resource.Color.colorPrimary), 600, 600)
                .SetSmallIcon(Resource.Drawable.iconiintra);

            // A random id makes each push add a new notification instead of replacing the last. A
            // null manager means nothing is shown.
            notificationManager?.Notify(new Random().Next(), builder.Build());
        }
    }
}
