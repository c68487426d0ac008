/*
 * Builds the display item for one section of the table map: each table becomes a TableItemVm
 * sorted by number and gets a status from the current user's orders, while NeedShow starts from
 * whether the section is visible to the current waiter and SelectCommand toggles it.
 */
using System.Collections.Generic;
using System.Linq;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class TablesSectionItemVm : MvxNotifyPropertyChanged
    {
        private bool _needShow;
        public MvxCommand _selectCommand;

        public List<TableItemVm> Tables { get; set; }

        public TablesSectionItemVm(Domain.Models.Section section, RepositoryService repository)
        {
            Section = section;
            Tables = new List<TableItemVm>(Section.Tables.Select(table => new TableItemVm(Section.Id, table)));
            NeedShow = Section.VisibileToUser(repository.CurrentUser.Waiter);

            // Sorted by number right after creation, and statuses are then assigned to this sorted
            // list.
            Tables = Tables.OrderBy(model => model.Number).ToList();

            List<OrderShort> orders = repository.CurrentUser.Orders;
            foreach (TableItemVm table in Tables)
            {
                // An order belongs to a table only when both its table id and number match.
                List<OrderShort> tableOrders = orders.Where(s => s.Table.Id == table.Id && s.Table.Number == table.Number).ToList();
                // Status follows a fixed priority: awaiting payment, completed products, all
                // printed, unprinted products, all served, otherwise Free; a table with one served
                // order and one awaiting payment shows AwaitPayment.
                if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AwaitPayment))
                {
                    table.Status = OrderStatusVisual.AwaitPayment;
                }
                else if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.HasCompletedProducts))
                {
                    table.Status = OrderStatusVisual.HasCompletedProducts;
                }
                else if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AllProductsPrinted))
                {
                    table.Status = OrderStatusVisual.AllProductsPrinted;
                }
                else if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.HasNotPrintedProducts))
                {
                    table.Status = OrderStatusVisual.HasNotPrintedProducts;
                }
                else if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AllProductsServed))
                {
                    table.Status = OrderStatusVisual.AllProductsServed;
                }
                else
                {
                    table.Status = OrderStatusVisual.Free;
                }
            }

            IsFavorites = false;
            // HideFavorites is computed, so its change is raised by hand once Tables is final.
            RaisePropertyChanged(() => HideFavorites);
        }

        public Domain.Models.Section Section { get; }

        public bool IsFavorites { get; set; }

        public bool NeedShow
        {
            get => _needShow;
            private set => SetProperty(ref _needShow, value);
        }

        public bool HideFavorites
        {
            get
            {
                // True only for an empty section whose name equals the favorites label.
                if (Name == Translate.favorites && !Tables.Any())
                    return true;
                return false;
            }
        }

        public string Name => Section == null ? Translate.favorites : Section.Name;

        public MvxCommand SelectCommand => _selectCommand ?? (_selectCommand = new MvxCommand(() =>
        {
                // Flips visibility each time the section is selected.
                NeedShow = !NeedShow;
        }));
    }
}
