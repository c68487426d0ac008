/*
 * Shows the language selection screen for SelectLanguagePage. The layout's toolbar serves as the
 * action bar with its home icon hidden, and a back button inside the toolbar runs CloseThis. The
 * system back key runs the base back handling first and then CloseThis as well.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using MinoNia.App.Core.ViewModels.Pages;
using MvvmCross.Binding.BindingContext;
using System;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelectLanguageActivity : BaseActivity<SelectLanguagePage>
    {
        private AppCompatImageButton _backButton;

        protected override int Layout => 2131492895;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var toolbar = FindViewById<Toolbar>(2131296934);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(false);

            // The button is looked up inside the toolbar, not in the whole layout.
            _backButton = toolbar.FindViewById<AppCompatImageButton>(2131296598);
            _backButton.Click += BackButton_Click;
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            ViewModel.CloseThis.Execute();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            ViewModel.CloseThis.Execute();
        }
    }
}
