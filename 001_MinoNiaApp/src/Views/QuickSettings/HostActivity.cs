/*
 * Portrait, single-top activity that inflates activity_host. NoHistory keeps it out of the task's
 * history once the user leaves it, and the action bar's home item acts as back.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MinoNia.App.Core.ViewModels;
using Resource = MinoNia.App.Resource;

namespace MinoNia.App.Views.QuickSettings
{
    [Activity(WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustNothing,
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        NoHistory = true)]
    public class HostActivity : BaseActivity<EmptyViewModel>
    {
        protected override int Layout => Resource.Layout.activity_host;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // ReSharper disable once ConvertIfStatementToSwitchStatement
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Sends the home tap through the same back handling as the back key and reports
                // the item as handled.
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
