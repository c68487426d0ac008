/*
 * Turns a Firebase push message about a paid order into Android notifications. The message's "msg"
 * entry is split at its first colon into a table number for the title and the remaining text. If
 * the main activity is showing the orders fragment, its list is refreshed. On API 24 and later a
 * group summary with a fixed id is posted first, then the order notification itself under a random
 * id in the same group, on a channel chosen by whether the app window has focus.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Xamarin.Essentials;
using MinoNia.App.Core.Resources;
using MinoNia.App.Views;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using AndroidX.Core.App;
using Firebase.Messaging;
using Serilog;
using System;
using AColor = Android.Graphics.Color;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    /// <summary>
    /// Уведомление об оплаченном заказе
    /// </summary>
    class SberfoodOrderPaidNotification : INotification
    {
        private readonly RemoteMessage _message;
        internal SberfoodOrderPaidNotification(RemoteMessage message)
        {
            _message = message;
        }
        
        /// <summary>
        /// Отображает пуш-уведомление на Android устройстве
        /// </summary>
        public void Execute(NotificationManager notificationManager)
        {
            // A split count of 2 keeps later colons in the text: "12:Order. Sum: 5" gives "12" and
            // "Order. Sum: 5". The message must contain a colon, since with one part data[1]
            // throws.
            var data = _message.Data["msg"].ToString().Split(new[] { ':' }, 2); // 12:Новый заказ от %Customer%. Сумма: %Sum%
            var msg = data[1];
            var title = $"{Translate.table} {data[0]}";
            var mainActivity = Platform.CurrentActivity as MainActivity;
            if (mainActivity != null)
            {
                var fragment = (mainActivity).SupportFragmentManager.FindFragmentById(Resource.Id.mainViewFragment);
                if (fragment is Orders f)
                {
                    // The refresh task is not awaited, so the notification is shown without
                    // waiting for the order list to reload.
                    f.ViewModel.RefreshCommand.ExecuteAsync(); // Обновление заказов
                }
            }

            // A focused window selects the in-app channel; no current activity or an unfocused
            // window selects the external channel, which also gets default sound, vibration and
            // lights below.
            var targetChannel = Platform.CurrentActivity?.HasWindowFocus == true ? "inappchannel" : "externalchannel";

            // Tapping opens the splash screen; request code 0 with UpdateCurrent makes every
            // notification share one pending intent, updated in place.
            PendingIntent pendingIntent = PendingIntent.GetActivity(Platform.AppContext, 0, new Intent(Platform.AppContext, typeof(SplashScreen)),
                PendingIntentFlags.UpdateCurrent);

            NotificationCompat.Builder mBuilder;

            // Отображение в шторке группы уведомления
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                var groupBuilder = new NotificationCompat.Builder(Platform.AppContext, targetChannel)
                  .SetContentIntent(pendingIntent)
                  .SetAutoCancel(true)
                  .SetColor((int) AColor.Red)
                  .SetColorized(true)
                  .SetLights((int) AColor.Red, 1000, 1000)
                  .SetSmallIcon(Resource.Drawable.ic_notification)
                  .SetBadgeIconType((int) NotificationBadgeIconType.Small)
                  .SetGroup("sberfoodchannel")
                  .SetGroupSummary(true);
                groupBuilder.SetSound(global::Android.Media.RingtoneManager.GetDefaultUri(global::Android.Media.RingtoneType.Notification));
                // The fixed id makes each new summary replace the previous one instead of adding
                // another.
                notificationManager.Notify(12384095, groupBuilder.Build());
            }

            mBuilder = new NotificationCompat.Builder(Platform.AppContext, targetChannel)
                .SetContentIntent(pendingIntent)
                .SetAutoCancel(true)
                .SetColor((int) AColor.Red)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetContentTitle(title)
                .SetContentText(msg)
                .SetGroupAlertBehavior(1)
                .SetPriority((int) NotificationPriority.High)
                .SetColorized(true);

            if (targetChannel == "externalchannel")
            {
                mBuilder.SetDefaults((int) NotificationDefaults.All);
            }

            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                mBuilder.SetGroup("sberfoodchannel");
            }

            // A random id keeps each order as a separate notification; only an equal draw would
            // overwrite an earlier one.
            notificationManager.Notify(new Random().Next(), mBuilder.Build());
        }
    }
}
