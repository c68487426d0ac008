/*
 * On Android O and later, creates the two channels used by push notifications; on earlier versions
 * it does nothing. The external channel keeps the default sound and vibrates, so posts to it alert
 * the user. The in-app channel has its sound removed and a short vibration pattern.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using MinoNia.App.Core.Resources;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    static class NotificationChannels
    {
        //Create Notification Channels
        internal static void Create(Context context)
        {
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                //Channel created with 'High' importance to create Notification and Pop-Up window
                var channelExter = new NotificationChannel(Constants.EXTERNAL_CHANNEL,
                    Translate.notification_channel_external, NotificationImportance.High)
                { LightColor = Color.Green.ToArgb(), LockscreenVisibility = NotificationVisibility.Public };
                channelExter.ShouldVibrate();
                channelExter.EnableVibration(true);
                if (notificationManager != null)
                {
                    notificationManager.CreateNotificationChannel(channelExter);
                }

                var channelInter = new NotificationChannel(Constants.INAPP_CHANNEL,
                    Translate.notification_channel_inapp, NotificationImportance.High)
                { LightColor = Color.Green.ToArgb(), LockscreenVisibility = NotificationVisibility.Public };
                // Android fixes a channel's sound and vibration once it exists, so later edits
                // here only affect installs where the channel has not been created yet.
                channelInter.SetSound(null, null);
                // The pattern alternates wait and vibrate starting with a wait: 500 ms pause, 500
                // ms buzz, 500 ms pause.
                channelInter.SetVibrationPattern(new long[] { 500, 500, 500 });
                channelInter.ShouldVibrate();
                channelInter.EnableVibration(true);
                if (notificationManager != null)
                {
                    notificationManager.CreateNotificationChannel(channelInter);
                }
            }
        }
    }
}
