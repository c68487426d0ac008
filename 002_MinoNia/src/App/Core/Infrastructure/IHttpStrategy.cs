/*
 * Declares a strategy that executes a prepared HttpRequestMessage with optional content and a
 * cancellation token. It returns a MessageCode plus a typed result.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;

namespace MinoNia.App.Core.Infrastructure
{
    public interface IHttpStrategy
    {
        Task<(MessageCode, T)> Execute<T>(HttpRequestMessage requestMessage, object contentToSerialize,
            CancellationToken cancellationToken);
    }
}
