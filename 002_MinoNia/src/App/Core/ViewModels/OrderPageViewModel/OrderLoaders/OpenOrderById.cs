/*
 * Opens an existing order by its Guid with a GET whose path puts the order id before the waiter
 * token, then passes the status and data to the shared ProcessLoadedOrder step.
 */
using MinoNia.App.Core.ViewModels.OrderLoaders;
using MinoNia.Shared.Dto;
using System;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.OrderPageViewModel.OrderLoaders
{
    public class OpenOrderById : OrderLoaderBase
    {
        private readonly Guid _orderId;

        public OpenOrderById(Guid orderId)
        {
            _orderId = orderId;
        }

        public override async Task<(Domain.MessageCode code, LoadOrderDto data)> Load()
        {
            var (status, data) = await _pluginContext.Get<LoadOrderDto>($"op/orderproto/{_orderId}/{_repository.CurrentUser.Waiter.Token}");
            return await ProcessLoadedOrder(status, data);
        }
    }
}
