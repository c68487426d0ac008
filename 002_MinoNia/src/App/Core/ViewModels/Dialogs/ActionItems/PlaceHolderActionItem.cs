/*
 * Blank, non-clickable filler item whose title, icon and analytics property name are empty
 * strings, and whose action completes at once without doing anything.
 */
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.Dialogs.ActionItems
{
    public class PlaceHolderActionItem : BaseActionItem
    {
        public PlaceHolderActionItem(Actions context)
            : base(context, string.Empty, string.Empty, false)
        {
        }
        protected override string AppCenterPropertyName => "";

        protected override Task ButtonAction()
        {           
            return Task.CompletedTask;
        }
    }
}
