/*
 * Shows the start screen for BeginDemoPage with translated start and demo texts and the app
 * version read from package info. NoHistory keeps this activity out of the back stack once the
 * user moves on from it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MinoNia.App.Views
{
    [Activity(NoHistory = true, Theme = "@style/Theme.braratroWaiter.Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartActivity : BaseActivity<BeginDemoPage>
    {
        protected override int Layout => 2131493042;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            TranslateContent();

            // Local helper that fills the start title, the demo button text and the version line
            // from Translate.
            void TranslateContent()
            {
                FindViewById<TextView>(2131296878).Text = Core.Resources.Translate.start;
                FindViewById<Button>(2131296877).Text = Core.Resources.Translate.try_demo;
                FindViewById<TextView>(2131296879).Text = Core.Resources.Translate.version + " " + PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            }
        }
    }
}
