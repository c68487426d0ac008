/*
 * Bottom sheet dialog for a BottomTwoActions view model. It inflates the bill error layout with
 * bindings and applies Roboto typefaces to its title and its two buttons.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Extensions;
using MvvmCross.DroidX.Material;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Resource = MinoNia.App.Resource;
using Translate = MinoNia.App.Core.Resources.Translate;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation]
    [Android.Runtime.Register(nameof(ErrorSaveBottomFragment))]
    public class ErrorSaveBottomFragment : MvxBottomSheetDialogFragment<BottomTwoActions>
    {
        private Button _buttonDoNotSave;
        private BottomSheetBehavior _errorBottomSheetBehavior;
        private Button _buttonRepeat { get; set; }

        private View _view;

        public override bool AllowEnterTransitionOverlap => false;

        /// <summary>
        /// The base method is never called, so the base fragment writes nothing to the bundle.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view this method returns is the binding-inflated
            // layout.
            base.OnCreateView(inflater, container, savedInstanceState);

            // With a null parent, the inflated root is not attached to a container. The layout
            // must contain buttonCancel, textViewTitle and buttonAccept, because the lookups below
            // are used without null checks.
            _view = this.BindingInflate(Resource.Layout.bottom_sheet_bill_error, null);

            _buttonDoNotSave = _view.FindViewById<Button>(Resource.Id.buttonCancel);
            _buttonDoNotSave.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);

            var tvTitle = _view.FindViewById<TextView>(Resource.Id.textViewTitle);
            tvTitle.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Medium], TypefaceStyle.Normal);

            _buttonRepeat = _view.FindViewById<Button>(Resource.Id.buttonAccept);
            _buttonRepeat.SetTypeface(Tools.Typefaces[Tools.RobotoTypeFace.Regular], TypefaceStyle.Normal);

            return _view;
        }
    }
}
