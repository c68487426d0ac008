/*
 * Logs the message first, then shows it as a long toast on the main thread, so the service can be
 * called from any thread.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using MinoNia.App.Core.Services;
using Xamarin.Essentials;
using Serilog;

namespace MinoNia.App.Services
{
	public class ToastService : IToastService
	{
		public void ShowLong(string text)
		{
			Log.Information($"[WaiterMessage:Toast] - {text}");
			MainThread.BeginInvokeOnMainThread(() =>
			{
				var toast = Toast.MakeText(Application.Context, text, ToastLength.Long);
				// The toast is anchored to the bottom and stretched across the screen width, with
				// a vertical offset read from a dimension resource.
				toast.SetGravity(GravityFlags.Bottom | GravityFlags.FillHorizontal, 0,
					Application.Context.Resources.GetDimensionPixelSize(Resource.Dimension.abc_control_corner_material));
				toast.Show();
			});
		}
	}
}
