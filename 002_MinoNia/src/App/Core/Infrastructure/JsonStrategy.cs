/*
 * Serializes a request body as UTF-8 JSON, sends the request through the shared
 * HttpClientPipeline, and reads the response body back into the requested type. A string type gets
 * the raw response text instead of parsed JSON.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using Newtonsoft.Json;
using Serilog;
using Microsoft.AppCenter.Crashes;

namespace MinoNia.App.Core.Infrastructure
{
    public class JsonStrategy : IHttpStrategy
    {
        private readonly HttpClientPipeline _httpPipeline;

        public JsonStrategy(HttpClientPipeline httpClientPipeline)
        {
            _httpPipeline = httpClientPipeline;
        }

        public Task<(MessageCode, T)> Execute<T>(HttpRequestMessage requestMessage, object contentToSerialize, CancellationToken cancellationToken)
        {
            // With no content object, the request goes out without a body, as for a plain GET.
            if (contentToSerialize != null)
            {
                requestMessage.Content = new StringContent(JsonConvert.SerializeObject(contentToSerialize), Encoding.UTF8, "application/json");
            }

            return SendRequest<T>(requestMessage, cancellationToken);
        }

        private async Task<(MessageCode result, O response)> SendRequest<O>(HttpRequestMessage httpRequest, CancellationToken cancellationToken)
        {
            var httpResponse = await _httpPipeline.SendRequest(httpRequest, cancellationToken).ConfigureAwait(false);
            // A failed pipeline result is passed on with a default value, and the response body is
            // not read.
            if (httpResponse.result != MessageCode.Ok)
                return (httpResponse.result, default);

            try
            {
                string json = await httpResponse.content.ReadAsStringAsync().ConfigureAwait(false);
                // Raw text is returned as is, since deserializing it as JSON would require a
                // quoted JSON string.
                if (typeof(O) == typeof(string))
                {
                    return (MessageCode.Ok, (O)Convert.ChangeType(json, typeof(O)));
                }

                return (MessageCode.Ok, JsonConvert.DeserializeObject<O>(json));
            }
            catch (Exception ex)
            {
                // A body that cannot be read or parsed becomes UndefinedNetworkError. It is logged
                // but not reported to AppCenter.
                Log.Error(ex, "[Json:SendRequest]");
                return (MessageCode.UndefinedNetworkError, default);
            }
        }
    }
}
