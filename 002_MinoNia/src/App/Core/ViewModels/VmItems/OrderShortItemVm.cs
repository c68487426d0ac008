/*
 * Holds the bindable summary of one order in a list: a table or order title, open time, total,
 * guest count, two flags, up to four dish names and a subtitle. The constructor fixes the identity
 * and open time, then calls UpdateInfo. UpdateInfo can be called again with a newer OrderShort to
 * refresh the same item in place. It sets Status before building the subtitle, because in
 * "onlymyorders" mode the subtitle is read from Status.
 */
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.CommonRecyclerView;
using MinoNia.Shared.Dto;
using MinoNia.Shared.Enums;
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace MinoNia.App.Core.ViewModels.VmItems
{
    public class OrderShortItemVm : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Holds TextItemVm rows; the collection is created once and refilled by UpdateInfo, never
        /// replaced.
        /// </summary>
        public MvxObservableCollection<MvxNotifyPropertyChanged> Dishes 
        { 
            get => _dishes; private set => SetProperty(ref _dishes, value); 
        }

        public string Subtitle 
        { 
            get => _subtitle; 
            private set => SetProperty(ref _subtitle, value); 
        }

        public string TableName 
        { 
            get => _tableName; 
            private set => SetProperty(ref _tableName, value); 
        }

        public string OpenDateTime { get;  }

        public string OrderSum 
        { 
            get => _orderSum; private set => SetProperty(ref _orderSum, value); 
        }

        public int GuestsCount 
        { 
            get => _guestsCount; private set => SetProperty(ref _guestsCount, value); 
        }

        public bool HaveBraratroCard5Guest
        {
            get => _haveBraratroCard5Guest; private set => SetProperty(ref _haveBraratroCard5Guest, value); }
        public bool SberfoodPayments
        {
            get => _sberfoodPayments; private set => SetProperty(ref _sberfoodPayments, value); }

        public OrderStatusVisual Status
        { 
            get => _status;
            private set => SetProperty(ref _status, value); 
        }

        /// <summary>
        /// The table number the current TableName was built from, which SetTitle uses to skip
        /// rebuilding.
        /// </summary>
        private int _tableNumber;
        private string _subtitle;
        private string _tableName;
        private string _orderSum;
        private int _guestsCount;
        private bool _haveBraratroCard5Guest;
        private bool _sberfoodPayments;
        private OrderStatusVisual _status;
        private MvxObservableCollection<MvxNotifyPropertyChanged> _dishes = new MvxObservableCollection<MvxNotifyPropertyChanged>();

        public Guid SectionId { get; }
        public Guid Id { get; }
        public int Number { get; }

        public OrderShortItemVm(Guid sectionId, OrderShort orderShort, OrderFilterModeItemVm orderFilterMode, bool showOrderNumberInsteadTable)
        {

            SectionId = sectionId;
            Number = orderShort.Number;
            Id = orderShort.Id;

            // Orders opened today show hours and minutes, such as "14:05", and older ones show day
            // and month, such as "03.11". The value is computed once, so an item kept past
            // midnight still shows the time.
            OpenDateTime = orderShort.OpenTime.Date == DateTime.Now.Date ? orderShort.OpenTime.ToString("HH:mm") : orderShort.OpenTime.ToString("dd.MM");

            UpdateInfo(orderShort, orderFilterMode, showOrderNumberInsteadTable);
        }

        public void UpdateInfo(OrderShort newOrder, OrderFilterModeItemVm orderFilterMode, bool showOrderNumberInsteadTable = false) 
        {
            // A null list clears the rows. Up to four names are shown in full, while five or more
            // become the first three plus "...", so at most four rows appear.
            if(newOrder.DishesNames == null)
            {
                Dishes.Clear();
            }
            else if(newOrder.DishesNames.Count() > 4)
            {
                Dishes.ReplaceWith(newOrder.DishesNames.Take(3).Select(s => new TextItemVm(s)).Append(
                    new TextItemVm("...")));
            }
            else
            {
                Dishes.ReplaceWith(
                    newOrder.DishesNames.Select(s => new TextItemVm(s)));
            }

            void SetTitle()
            {
                // The title is set once and then rebuilt only when the table number changes; a
                // later change of showOrderNumberInsteadTable or of the order number alone does
                // not update it.
                if (newOrder.Table.Number == _tableNumber && TableName != null)
                {
                    return;
                }

                _tableNumber = newOrder.Table.Number;
                TableName = showOrderNumberInsteadTable ? $"{Translate.Order} {newOrder.Number}" : $"{Translate.table} {newOrder.Table.Number}";
            }

            // In "onlymyorders" mode the subtitle follows Status, and a status with no case here
            // leaves the previous subtitle in place. In "allorders" mode it is the waiter's name,
            // and any other mode leaves it unchanged.
            void SetSubtitle()
            {
                if (orderFilterMode.Mode == "onlymyorders")
                {
                    switch (Status)
                    {
                        case OrderStatusVisual.AllProductsPrinted:
                            Subtitle = Translate.items_printed;
                            break;
                        case OrderStatusVisual.HasNotPrintedProducts:
                            Subtitle = Translate.new_order;
                            break;
                        case OrderStatusVisual.HasCompletedProducts:
                            Subtitle = Translate.items_are_ready;
                            break;
                        case OrderStatusVisual.AllProductsServed:
                            Subtitle = Translate.items_served;
                            break;
                        case OrderStatusVisual.AwaitPayment:
                            Subtitle = Translate.guest_bill_order;
                            break;
                        case OrderStatusVisual.Prepaid: 
                            Subtitle = Translate.prepaid;
                             break;
                        case OrderStatusVisual.Free:
                            Subtitle = "Free";
                            break;
                    }
                }

                if (orderFilterMode.Mode == "allorders")
                    Subtitle = newOrder.Waiter.Name;
            }

            GuestsCount = newOrder.GuestsCount;
            HaveBraratroCard5Guest = newOrder.HasClient;
            OrderSum = newOrder.ResultSum.ConvertAsMoneyWithCurrency();
            // This is set before SetSubtitle runs below, because that method reads Status to pick
            // the subtitle text.
            Status = newOrder.StatusVisual;
            // True when the Interactive flags include the Sberfood bit, whatever other bits are
            // also set.
            SberfoodPayments = newOrder.Interactive.HasFlag(OrderShortInteractiveEnum.Sberfood);
            SetTitle();
            SetSubtitle();
        }
    }
}
