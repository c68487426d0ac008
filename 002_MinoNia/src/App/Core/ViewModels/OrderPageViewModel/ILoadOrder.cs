/*
 * Loads an order asynchronously and returns a named tuple of a MessageCode and a LoadOrderDto.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.Shared.Dto;

namespace MinoNia.App.Core.ViewModels.OrderPageViewModel
{
    public interface ILoadOrder
    {
        Task<(MessageCode code, LoadOrderDto data)> Load();
    }
}
