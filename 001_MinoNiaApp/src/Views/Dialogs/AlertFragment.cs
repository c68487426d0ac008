/*
 * Shows the Alert view model as a bound dialog with a medium Roboto title and widens its window to
 * most of the screen once it starts.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Dialogs;
using MinoNia.App.Extensions;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(AddToBackStack = true)]
    public class AlertFragment : MvxDialogFragment<Alert>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view the base returns is discarded; the bound layout inflated below is what the
            // dialog shows.
            base.OnCreateView(inflater, container, savedInstanceState);
            
            var view = this.BindingInflate(Resource.Layout.dialog_alert, null);
            view.FindViewById<TextView>(Resource.Id.dialog_alert_title).SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Medium], TypefaceStyle.Normal);
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // On a 1080-pixel-wide screen the width becomes 1026 pixels, and the height the window
            // already has is kept.
            double width = Resources.DisplayMetrics.WidthPixels * 0.95;
            Dialog.Window.SetLayout((int)width, Dialog.Window.Attributes.Height);
        }
    }
}
