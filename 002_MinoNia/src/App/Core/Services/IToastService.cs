/*
 * Declares a single member, ShowLong, which takes the text to display.
 */
namespace MinoNia.App.Core.Services
{
    public interface IToastService
    {
        void ShowLong(string text);
    }
}
