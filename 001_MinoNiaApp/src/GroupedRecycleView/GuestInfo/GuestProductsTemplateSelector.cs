/*
 * Maps guest product list items to row layouts in two steps: GetItemViewType gives text items type
 * 0 and menu items type 1, and GetItemLayoutId turns that type into a layout.
 */
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace MinoNia.App.GroupedRecycleView.GuestInfo
{
    public class GuestProductsTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemLayoutId(int ViewType)
        {
            // Any type other than 0 or 1 is returned unchanged, so the -1 that GetItemViewType
            // gives unknown items comes back as the layout id.
            return ViewType switch
            {
                0 => Resource.Layout.row_section,
                1 => Resource.Layout.row_guest_product,
                _ => ViewType
            };
        }

        public int GetItemViewType(object item)
        {
            return item is TextItemVm ? 0 :
                item is MenuItemVm ? 1 : -1;
        }
    }
}
