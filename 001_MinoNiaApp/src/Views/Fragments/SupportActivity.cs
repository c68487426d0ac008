/*
 * Portrait activity for the diagnostic page: it sets its layout, fills two titles with translated
 * text, and sends the back key to the view model's CloseCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Platforms.Android.Views;

namespace MinoNia.App.Views.Fragments
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SupportActivity: MvxActivity<DiagnosticPage>
    {
        protected int ResourceLayout => Resource.Layout.activity_support;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(ResourceLayout);
            FindViewById<TextView>(Resource.Id.tv_title).Text = Core.Resources.Translate.send_logs;
            FindViewById<TextView>(Resource.Id.tv_title_diagnostic).Text = Core.Resources.Translate.diagnostic;
        }

        public override void OnBackPressed()
        {
            // The base method is not called, so the back key alone does not finish the activity;
            // closing is left to CloseCommand.
            ViewModel.CloseCommand.Execute();
        }
    }
}
