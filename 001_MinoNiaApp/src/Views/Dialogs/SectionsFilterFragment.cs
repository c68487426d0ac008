/*
 * Dialog fragment for a SectionsFilter view model. It inflates a bound section filter layout and
 * fills its header and its Cancel and OK buttons with translated text.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MinoNia.App.Core.ViewModels.Dialogs;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Resource = MinoNia.App.Resource;
using Translate = MinoNia.App.Core.Resources.Translate;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(SectionsFilterFragment))]
    public class SectionsFilterFragment : MvxDialogFragment<SectionsFilter>
    {
        public SectionsFilterFragment()
        {
            // RetainInstance keeps this fragment object alive when the host activity is recreated,
            // for example on rotation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_sections_filter, null);
            var header = view.FindViewById<TextView>(Resource.Id.header);
            // The texts are set in code after inflation, so the layout must contain header,
            // cancelButton and okButton views.
            header.Text = Translate.select_sections;

            var cancelBtn = view.FindViewById<Button>(Resource.Id.cancelButton);
            var okBtn = view.FindViewById<Button>(Resource.Id.okButton);
            cancelBtn.Text = Translate.cancel;
            okBtn.Text = Translate.ok;

            return view;
        }
    }
}
