/*
 * Carries one OrderDishItemVm as a navigation parameter.
 */
using MinoNia.App.Core.ViewModels.VmItems;

namespace MinoNia.App.Core.Domain.NavigationParams
{
    public class ComboNavigationParams
    {
        public OrderDishItemVm OrderItemVm { get; set; }
    }
}
