/*
 * Maps the notificationType value of a push payload to a handler object, after recording the value
 * in AppCenter analytics and in the log. Returns null for a null message, an empty payload or an
 * unknown type; the caller skips null.
 */
using Firebase.Messaging;
using MinoNia.App.Core;
using Serilog;

namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    static class NotificationTypeFactory
    {
        internal static INotification DefineNotificationType(RemoteMessage message)
        {
            // check message contains data or not
            if (message == null || message.Data == null || message.Data.Count < 1)
            {
                return null;
            }

            const string notificationType = "notificationType";

            // A payload that has data but no notificationType key throws here, and
            // MessagingService catches it.
            var notificationTypeValue = message.Data[notificationType];
            AppcenterAnalytics.TrackEvent("Other_", $"NotificationType",
                notificationTypeValue);

            Log.Information("PushNotificationReceived - NotiticationType: '" + notificationTypeValue + "'.");

            // Exact, case-sensitive match: "ItemsAreReady", for example, falls through to default
            // and returns null.
            switch (notificationTypeValue)
            {
                case "itemsAreReady":
                    {
                        return new ItemsAreReadyNotification(message);
                    }
                case "completedproducts":
                    {
                        return new CompletedProductsNotification(message);
                    }
                case "sberfood_orderpaid":
                    {
                        return new SberfoodOrderPaidNotification(message);
                    }
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
