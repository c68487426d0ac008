/*
 * Shows the combo screen in portrait with a slide-in animation and binds the toolbar title to the
 * view model's name. The view model's ChangeCollectStatusAction is pointed at this activity so it
 * can swap the OK button's icon when CanCollect changes, and OnResume re-raises CanCollect and
 * calls that action so the state is refreshed on return. The back button, the toolbar home item
 * and the system back key each run CloseCommand, and Finish plays the reverse slide.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MinoNia.App.Core.ViewModels.Combo;
using Serilog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace MinoNia.App.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ComboActivity : BaseActivity<ComboViewModel>
    {
        private ImageButton _backButton;
        private ImageButton _cancelButton;
        private ImageButton _comboOk;
        private Toolbar _toolbar;

        protected override int Layout => Resource.Layout.comboActivity;

        protected override void OnResume()
        {
            base.OnResume();
            
            // Re-raising makes bindings on CanCollect read it again after the screen comes back.
            ViewModel.RaisePropertyChanged(() => ViewModel.CanCollect);
            ViewModel.ChangeCollectStatusAction();
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The base call inflates Layout, so the views looked up below exist after it.
            base.OnCreate(bundle);

            var bindingSet = this.CreateBindingSet<ComboActivity, ComboViewModel>();
            
            this.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);

            // The base class only installs a view with id toolbar; this screen's toolbar has its
            // own id, so it is found and installed here.
            _toolbar = FindViewById<Toolbar>(Resource.Id.comboactivity_toolbar);
            SetSupportActionBar(_toolbar);
            _backButton = _toolbar.FindViewById<ImageButton>(Resource.Id.back_button);
            _comboOk =  FindViewById<ImageButton>(Resource.Id.comboActivity_buttonOk);
            _backButton.Click += BackButtonOnClick;

            // OnCreate runs before OnResume, so the action is set before OnResume calls it.
            ViewModel.ChangeCollectStatusAction = ChangeCollectStatusAction;
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(false);

            _cancelButton = FindViewById<ImageButton>(Resource.Id.comboActivity_buttonCancel);

            bindingSet.Bind(SupportActionBar).For(t => t.Title).To(vm => vm.Name);
            bindingSet.Apply();
        }
        
        private void ChangeCollectStatusAction()
        {
            // Both branches post to the UI thread, so the view model may call this from any
            // thread.
            if (ViewModel.CanCollect)
            {
                RunOnUiThread(() =>
                {
                    var drawable = ContextCompat.GetDrawable(this, Resource.Drawable.ic_navigation_accept);
                    // Mutate gives this instance its own state, so tints applied to it later do
                    // not reach other users of the same resource.
                    drawable.Mutate();
                    _comboOk.SetImageDrawable(drawable);
                });
            }
            else
            {
                RunOnUiThread(() =>
                {
                    var current = _comboOk.Drawable;
                    if (current != null)
                    {
                        // The current icon is wrapped and tinted grey rather than replaced; if the
                        // button has no drawable, nothing changes.
                        var tinted = DrawableCompat.Wrap(current);
                        DrawableCompat.SetTint(tinted.Mutate(), ContextCompat.GetColor(this, Resource.Color.light_grey_layer));
                        _comboOk.SetImageDrawable(tinted);
                    }
                });
            }
        }

        private void BackButtonOnClick(object sender, EventArgs e)
        {
            ViewModel.CloseCommand.Execute();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // The base call runs first, so the activity is already finishing when the view model
            // closes.
            ViewModel.CloseCommand.Execute();
        }

        public override void Finish()
        {
            base.Finish();
            
            // Called after base.Finish so the reverse slide applies to this exit.
            this.OverridePendingTransition(Resource.Animation.previous_slide_in_right, Resource.Animation.previous_slide_out_left);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewModel.CloseCommand.Execute();
            }

            // Home still falls through to the base handler after the close command runs.
            return base.OnOptionsItemSelected(item);
        }
    }
}
