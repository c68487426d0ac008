/*
 * Sets up the default expandable selector with row_modifiers as the group layout and
 * item_modifier_checkbox as the child layout.
 */
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;

namespace MinoNia.App.GroupedRecycleView.Modifiers
{
    public class ModifiersGroupTemplateSelector : MvxDefaultExpandableTemplateSelector
    {
        public ModifiersGroupTemplateSelector() : base(Resource.Layout.row_modifiers,
            Resource.Layout.item_modifier_checkbox)
        {
        }
    }
}
