/*
 * Channel ids shared by channel creation and the notification builders; a changed id makes Android
 * create a separate channel.
 */
namespace MinoNia.App.PlatformSpecific.FirebaseCloudMessaging
{
    class Constants
    {
        internal const string INAPP_CHANNEL = "inappchannel";
        internal const string EXTERNAL_CHANNEL = "externalchannel";
        internal const string SberfoodChannel = "sberfoodchannel";
    }
}
