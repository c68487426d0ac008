/*
 * Maps table list items to layouts: section items get view type 0 and the row_section layout, and
 * table items get type 1 and row_orderers_table_new.
 */
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.App.Core.ViewModels.VmItems;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace MinoNia.App.GroupedRecycleView.Tables
{
    public class TablesGroupTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemLayoutId(int viewType)
        {
            return viewType switch
            {
                0 => Resource.Layout.row_section,
                1 => Resource.Layout.row_orderers_table_new,
                _ => viewType
            };
        }

        public int GetItemViewType(object item)
        {
            // Any other item gets -1, and GetItemLayoutId passes that value through unchanged as
            // its layout id.
            return item is SectionItemVm ? 0 :
                item is TableItemVm ? 1 : -1;
        }
    }
}
