/*
 * Builds the order action dialog: Prepare stores the order page, then Initialize computes the
 * formatted order total and fills the action item list from the current user's configuration. Each
 * item is given this view model. A tap runs through ActionItemClickCommand, which logs the item
 * and fires its action only when it is clickable. Closing the view raises ViewDestroyed before the
 * base teardown runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs.ActionItems;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Serilog;

namespace MinoNia.App.Core.ViewModels.Dialogs
{
    public class Actions : BaseViewModel<OrderPage>
    {
        private List<BaseActionItem> _actionsItems = new List<BaseActionItem>();
        private string _total;
        private MvxAsyncCommand<BaseActionItem> _actionItemClickCommand;

        public OrderPage OrderPage { get; set; }

        public event ViewDelegate ViewDestroyed;

        public List<BaseActionItem> ActionsItems
        {
            get => _actionsItems;
            set => SetProperty(ref _actionsItems, value);
        }

        public IMvxAsyncCommand<BaseActionItem> ActionItemClickCommand => _actionItemClickCommand ?? (_actionItemClickCommand = new MvxAsyncCommand<BaseActionItem>(CommandAction));
        private async Task CommandAction(BaseActionItem model)
        {
            Log.Information("OrderAction - {action}", model.Title);

            // Items with Clickable false are still logged, but their action is skipped.
            if (model.Clickable) await model.SafeButtonAction().ConfigureAwait(false);
        }

        public IMvxAsyncCommand CloseCommand => new MvxAsyncCommand(() => NavigationService.Close(this));

        public string Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        public override void Prepare(OrderPage parameter)
        {
            OrderPage = parameter;
        }

        public override Task Initialize()
        {
            // Sums Amount * Price over every item of every guest before currency formatting. For
            // example, items 2 × 3.50 and 1 × 4.00 give 11.00. A null Guests collection yields
            // zero.
            Total = (OrderPage.Guests != null ? OrderPage.Guests.Sum(guest => guest.Items.Sum(guestItem => guestItem.Amount * guestItem.Price)) : decimal.Zero).ConvertAsMoneyWithCurrency();
            AddActionItems();

            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            ViewDestroyed?.Invoke();
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Items are added straight into the existing list, so no property change is raised for
        /// them. Card-on-enter mode gets only Print, QSR mode gets Print and Pay, and the full mode
        /// gets Print, GuestBill, Pay plus optional extras. The list is then reversed in place, so
        /// Print ends up last.
        /// </summary>
        private void AddActionItems()
        {
            if (OrderPage.Repository.CurrentUser.Configuration.IsCardOnEnterEnabled)
            {
                ActionsItems.Add(new PrintActionItem(this));
            }
            else
            {
                if (OrderPage.Repository.CurrentUser.Configuration.QsrMode)
                {
                    ActionsItems.Add(new PrintActionItem(this));
                    ActionsItems.Add(new PayActionItem(this));
                }
                else
                {
                    ActionsItems.Add(new PrintActionItem(this));
                    ActionsItems.Add(new GuestBillActionItem(this));
                    ActionsItems.Add(new PayActionItem(this));
                    if (OrderPage.Repository.CurrentUser.Configuration.IsBraratroCardEnabled || OrderPage.Repository.CurrentUser.Configuration.IsExternalLoyaltyEnabled) AddBeautyAction(new CheckinActionItem(this));

                    if (OrderPage.Repository.CurrentUser.Configuration.IsLoyaltyPlantEnabled) AddBeautyAction(new LoyaltyPlantActionItem(this));
                }
            }

            ActionsItems.Reverse();
        }

        /// <summary>
        /// Pads the full-mode list so extras fill a block of three. With three items it adds two
        /// placeholders before the extra, giving six. If a second extra arrives when there are six,
        /// the last placeholder is removed first. With both extras the list is Print, GuestBill,
        /// Pay, placeholder, Checkin, LoyaltyPlant.
        /// </summary>
        private void AddBeautyAction(BaseActionItem itemVM)
        {
            if (ActionsItems.Count == 3)
            {
                ActionsItems.Add(new PlaceHolderActionItem(this));
                ActionsItems.Add(new PlaceHolderActionItem(this));
            }

            if (ActionsItems.Count == 6)
            {
                ActionsItems.Remove(ActionsItems.OfType<PlaceHolderActionItem>().Last());
            }

            ActionsItems.Add(itemVM);
        }

        public delegate void ViewDelegate();
    }
}
