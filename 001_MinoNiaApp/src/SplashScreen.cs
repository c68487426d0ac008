/*
 * Launcher activity that shows a portrait splash screen, kept out of the back stack by NoHistory.
 * After base startup, it creates notification channels on a thread-pool task so the UI thread is
 * not held up.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MinoNia.App.PlatformSpecific.FirebaseCloudMessaging;
using MvvmCross.Platforms.Android.Views;
using System.Threading.Tasks;

namespace MinoNia.App
{
	[Activity(
		Label = "braratroWaiter 5",
		MainLauncher = true,
		Icon = "@drawable/icon",
		Theme = "@style/Theme.Splash",
		NoHistory = true,
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			Task.Run(() =>
			{
				NotificationChannels.Create(this);
			});
		}
	}
}
