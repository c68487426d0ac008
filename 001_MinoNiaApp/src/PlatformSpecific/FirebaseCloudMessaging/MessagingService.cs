/*
 * Receives Firebase messages, has NotificationTypeFactory pick a handler from the payload and runs
 * it with the system NotificationManager. A null handler is skipped. Any exception is reported to
 * AppCenter with the message data and a log attachment, then logged, and never escapes to
 * Firebase.
 */
using System;
using Android.App;
using Firebase.Messaging;
using MinoNia.App.Core;
using Microsoft.AppCenter.Crashes;
using Serilog;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                var notificationManager = GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

                NotificationTypeFactory.DefineNotificationType(message)?.Execute(notificationManager);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, message.Data, LogsOperations.GetAttachmentForAppCenter());
                Log.Error(ex, "PushNotificationReceived");
            }
        }
    }
}
