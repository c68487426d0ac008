/*
 * Shows a serve menu with three translated options: this dish only, the whole course, and time to
 * serve. It is bound to PrintedAndNotServed and hosted inside the Order fragment's order_root
 * container. OnCreateView binding-inflates the layout and sets the labels, and OnResume sizes the
 * window to 80 percent of the screen width. No cancel handler is attached in this class.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MinoNia.App.Core;
using MinoNia.App.Core.Resources;
using System.Linq;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using AndroidX.Fragment.App;


namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(FragmentHostViewType = typeof(Fragments.BasedOnMainActivity.Order), FragmentContentId = Resource.Id.order_root)]
    [Register("PrintedAndNotServedFragment")]
    public class PrintedAndNotServedFragment : MvxDialogFragment<PrintedAndNotServed>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Binding inflation lets any bindings declared in serve_menu connect to the view
            // model.
            var view = this.BindingInflate(Resource.Layout.serve_menu, null);
            var builder = new global::Android.App.AlertDialog.Builder(Activity);
            builder.SetView(view);

            // The labels are read from the translation table once at creation, so no binding
            // updates them.
            view.FindViewById<TextView>(Resource.Id.serve_menu_dish).Text = Translate.only_this_dish;
            view.FindViewById<TextView>(Resource.Id.serve_menu_course).Text = Translate.whole_course;
            view.FindViewById<TextView>(Resource.Id.serve_menu_hall).Text = Translate.time_to_serve;

            return view;
        }
        public override void OnResume()
        {
            // A 900 px screen width gives 720 px.
            var widthPixels = (int)(Resources.DisplayMetrics.WidthPixels / 1.25);
            var windowAttributes = Dialog.Window.Attributes;
            windowAttributes.Width = widthPixels;
            Dialog.Window.Attributes = windowAttributes;

            base.OnResume();
        }
    }
}
