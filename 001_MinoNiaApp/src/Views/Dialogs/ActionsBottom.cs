/*
 * Shows the order's actions as a bottom sheet over the Order view and sizes the grid by how many
 * actions the view model offers.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Views.Fragments.BasedOnMainActivity;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.Material;

namespace MinoNia.App.Views.Dialogs
{
    [MvxDialogFragmentPresentation(FragmentHostViewType = typeof(Order), AddToBackStack = true)]
    [Register(nameof(ActionsBottom))]
    public sealed class ActionsBottom : MvxBottomSheetDialogFragment<Actions>
    {
        public override bool AllowEnterTransitionOverlap => false;
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            
            var mvxGridView = (MvxGridView)view.FindViewById(Resource.Id.gridview);
            // Exactly two actions get two columns so they fill one row; any other count, such as 1
            // or 5, uses three columns.
            mvxGridView.SetNumColumns((ViewModel.ActionsItems.Count == 2) ? 2 : 3);
        }
    }
}
