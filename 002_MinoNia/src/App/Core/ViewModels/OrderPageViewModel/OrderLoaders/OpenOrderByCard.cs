/*
 * Opens the existing order tied to a guest card number with a GET whose path carries the waiter
 * token and the card number, then runs the reply through the shared ProcessLoadedOrder step.
 */
using MinoNia.App.Core.ViewModels.OrderLoaders;
using MinoNia.Shared.Dto;
using System.Threading.Tasks;

namespace MinoNia.App.Core.ViewModels.OrderPageViewModel.OrderLoaders
{
    public class OpenOrderByCard : OrderLoaderBase
    {
        private readonly string _cardNumber;

        public OpenOrderByCard(string cardNumber)
        {
            _cardNumber = cardNumber;
        }

        public override async Task<(Domain.MessageCode code, LoadOrderDto data)> Load()
        {
            var (status, data) = await _pluginContext.Get<LoadOrderDto>($"op/orderbycardnumberproto/{_repository.CurrentUser.Waiter.Token}/{_cardNumber}");
            return await ProcessLoadedOrder(status, data);
        }
    }
}
