/*
 * Sends an HttpRequestMessage and returns a MessageCode with the response. The default completion
 * option, ResponseHeadersRead, lets the call finish before the body is read.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;

namespace MinoNia.App.Core.Services
{
    public interface IPlatformSpecificHttpClient
    {
        Task<(MessageCode, HttpResponseMessage)> Send(HttpRequestMessage httpRequest, CancellationToken timeout,
            HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseHeadersRead);
    }
}
