/*
 * Creates a new order on the server and then treats it like an opened order. Load builds a
 * SaveOrderDto with one initial guest, and SaveNewOrder adds the printer address and posts it.
 * ConvertToLoadedOrder reshapes the reply, which then goes through the base class's
 * ProcessLoadedOrder for the menu and stoplist handling.
 */
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.OrderLoaders;
using MinoNia.Shared.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.OrderPageViewModel.OrderLoaders
{
    public class CreateNewOrder : OrderLoaderBase
    {
        private readonly Table _table;
        private readonly int _guestsCount;
        private readonly OrderTypeDto _orderType;
        private readonly IPlatformSpecificSettings _settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();

        public CreateNewOrder(Table table, int guestCount, OrderTypeDto orderType)
        {
            _table = table;
            _guestsCount = guestCount;
            _orderType = orderType;
        }

        public CreateNewOrder(OrderTypeDto orderType)
        {
            // Uses the configured default section and table; First throws
            // InvalidOperationException if either id matches nothing.
            _table = _repository.CurrentUser.Sections.First(section => section.Id == _repository.CurrentUser.Configuration.DefaultSectionId).Tables.First(table => table.Id == _repository.CurrentUser.Configuration.DefaultTableId);
            _guestsCount = 1;
            _orderType = orderType;
        }

        public override async Task<(MessageCode code, LoadOrderDto data)> Load()
        {
            var newGuest = new Guest
            {
                Id = Guid.NewGuid(),
                Name = Translate.guest + " 1"
            };

            // Original and Changed describe the same single guest: the SavedGuest reuses the new
            // Guest's Id and Name, for example a fresh Guid and the translated guest word followed
            // by " 1".
            var saveOrder = new SaveOrderDto
            {
                Original = new Order { Table = _table, Guests = new List<Guest> { newGuest }, GuestCount = _guestsCount, OrderType = _orderType },
                Changed = new SavedOrder { Guests = new List<SavedGuest> { new SavedGuest { Id = newGuest.Id, Name = newGuest.Name } } }
            };

            var (status, data) = await SaveNewOrder(saveOrder).ConfigureAwait(false);
            // ProcessLoadedOrder already returns null data whenever the status is not Ok; this
            // keeps that rule at the Load boundary as well.
            return (status, status == MessageCode.Ok ? data : null);
        }

        private async Task<(MessageCode code, LoadOrderDto data)> SaveNewOrder(SaveOrderDto session)
        {
            session.PrinterIpAddress = _settings.GetPrinterAddress();

            // The path carries the waiter's pin and token. A failed post returns at once, so the
            // menu and stoplist are not touched.
            var (status, sessionResult) = await _pluginContext
                .Post<QuickEditingSessionResult>($"op/saveneworderproto/{_repository.CurrentUser.Waiter.Pin}/{_repository.CurrentUser.Waiter.Token}", session)
                .ConfigureAwait(false);

            if (status != MessageCode.Ok) return (code: status, data: null);

            return await ProcessLoadedOrder(status, ConvertToLoadedOrder(sessionResult));
        }

        internal static LoadOrderDto ConvertToLoadedOrder(QuickEditingSessionResult sessionResult)
        {
            return new LoadOrderDto
            {
                Order = sessionResult.Order,
                ErrorMessage = sessionResult.Messages?.FirstOrDefault(),
                Loyalty = sessionResult.Loyalty,
                Stoplist = sessionResult.Stoplist,
                ServiceInfo = sessionResult.ServiceInfo
            };
        }
    }
}
