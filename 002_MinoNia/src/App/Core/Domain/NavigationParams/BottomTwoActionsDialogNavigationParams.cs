/*
 * Mutable set of texts and a cancel flag passed when navigating to a bottom dialog with two
 * actions.
 */
namespace MinoNia.App.Core.Domain.NavigationParams
{
    public class BottomTwoActionsDialogNavigationParams
    {
        public string Title { get; set; }
        public string DraftAlertMessage { get; set; }
        public string RepeatText { get; set; }
        public string ExitText { get; set; }
        public bool Cancelable { get; set; }
    }
}
