/*
 * Contract with a single back-press hook that returns a bool result.
 */
namespace MinoNia.App.Views.Activities
{
    public interface IFragmentNavigation
    {
        bool OnBackPressed();
    }
}
