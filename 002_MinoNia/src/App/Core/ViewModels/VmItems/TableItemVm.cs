/*
 * Represents a table in a section, with a status combined from the current user's orders on that
 * table. Status is computed once, in the constructor, and later order changes reach it only if
 * Status is assigned from outside.
 */
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class TableItemVm : MvxNotifyPropertyChanged
    {
        public int Number => Table.Number;
        public Guid Id => Table.Id;

        public Table Table { get; private set; }

        private OrderStatusVisual _status;
        public OrderStatusVisual Status 
        { 
            get => _status;
            set => SetProperty(ref _status, value); 
        }

        public Guid SectionId { get; }
       
        public TableItemVm(Guid sectionId, Table table)
        {
            SectionId = sectionId;
            Table = table;
            Status = SetTableStatus();
        }

        /// <summary>
        /// Returns the first status in this order that any of the table's orders has: AwaitPayment,
        /// HasCompletedProducts, AllProductsPrinted, HasNotPrintedProducts, AllProductsServed. One
        /// order awaiting payment and another with unprinted items gives AwaitPayment. No orders,
        /// or only orders in other states such as Prepaid, give Free.
        /// </summary>
        private OrderStatusVisual SetTableStatus()
        {
            var tableOrders = Mvx.IoCProvider.Resolve<RepositoryService>().CurrentUser.Orders.Where(s => s.Table.Id == Table.Id);

            if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AwaitPayment))
            {
                return OrderStatusVisual.AwaitPayment;
            }
            if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.HasCompletedProducts))
            {
                return OrderStatusVisual.HasCompletedProducts;
            }
            if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AllProductsPrinted))
            {
                return OrderStatusVisual.AllProductsPrinted;
            }
            if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.HasNotPrintedProducts))
            {
                return OrderStatusVisual.HasNotPrintedProducts;
            }
            if (tableOrders.Any(s => s.StatusVisual == OrderStatusVisual.AllProductsServed))
            {
                return OrderStatusVisual.AllProductsServed;
            }

            return OrderStatusVisual.Free;
        }
    }
}
