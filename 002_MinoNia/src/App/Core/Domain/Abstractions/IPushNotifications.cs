/*
 * Declares asynchronous calls to subscribe a Waiter with a token string and to unsubscribe that
 * Waiter.
 */
using System.Threading.Tasks;
using MinoNia.App.Core.Domain.Models;

namespace MinoNia.App.Core.Domain.Abstractions
{
    public interface IPushNotifications
    {
        Task Subscribe(Waiter user, string token);
        Task Unsubscribe(Waiter user);
    }
}
