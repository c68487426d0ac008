/*
 * Declares a settable IsProgressVisible flag plus ShowProgress and HideProgress methods.
 */
namespace MinoNia.App.Core.ViewModels
{
    public interface IProgressBarViewModel
    {
        bool IsProgressVisible { get; set; }

        void HideProgress();
        void ShowProgress();
    }
}
