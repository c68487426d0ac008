/*
 * Sends an HTTP request through the platform-specific client and turns the outcome into a
 * MessageCode, with content only on success. It first checks network availability, then sends
 * under a token linked to the caller's token and capped by the request's timeout. Status codes are
 * mapped to codes, and caught exceptions are mapped too. Unexpected failures are logged and
 * reported to App Center with the request URI.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Services;
using Microsoft.AppCenter.Crashes;
using Serilog;

namespace MinoNia.App.Core.Infrastructure
{
    public class HttpClientPipeline
    {
        private readonly IPlatformSpecificHttpClient _httpClient;
        private readonly INetworkManager _networkManager;

        public HttpClientPipeline(IPlatformSpecificHttpClient httpClient, INetworkManager networkManager)
        {
            _httpClient = httpClient;
            _networkManager = networkManager;
        }

        public async Task<(MessageCode result, HttpContent content)> SendRequest(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            if (!_networkManager.IsNetworkAvailable)
            {
                return (MessageCode.NetworkUnavailable, null);
            }

            // Linking lets either the caller's cancellation or the timeout below stop the send,
            // and the catch block can later tell which one fired.
            using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);


            try
            {
                linkedTokenSource.CancelAfter(request.GetTimeout());

                // ResponseHeadersRead returns once headers arrive, so on a 200 the body is still
                // unread in Content for the caller to consume.
                var (code, responseMessage) =
                    await _httpClient.Send(request, linkedTokenSource.Token, HttpCompletionOption.ResponseHeadersRead);

                if (code != MessageCode.Ok)
                {
                    return (code, null);
                }

                // A 204 yields NoContent with null content, so callers must treat it apart from
                // Ok.
                if (responseMessage.StatusCode == HttpStatusCode.NoContent)
                {
                    return (MessageCode.NoContent, null);
                }

                if (responseMessage.StatusCode == HttpStatusCode.OK)
                {
                    return (MessageCode.Ok, responseMessage.Content);
                }

                // For any other status the body is read as text only so the warning log can
                // include it.
                var responseContent = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);

                Log.Warning(
                    "Network {method} - Response StatusCode: '{httpStatusCode}'. URL: {url}. Content: {resposeContent}",
                    request.Method,
                    responseMessage.StatusCode, request.RequestUri, responseContent);

                return (ToMessageCode(responseMessage.StatusCode), null);
            }
            catch (WebException e)
            {
                Log.Error(e, "Network");

                AppCenterTrackError(e, request);

                return (MessageCode.NoRouteToHost, null);
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "Network");

                AppCenterTrackError(e, request);

                return (MessageCode.UndefinedNetworkError, null);
            }
            catch (Exception e)
            {
                // Order matters: the caller's token is checked first, so a user cancel is not
                // reported as a timeout. If only the linked source fired, the CancelAfter timer
                // expired. Neither case is sent to App Center.
                if (cancellationToken.IsCancellationRequested)
                {
                    Log.Warning("Network - Request was cancelled.");
                    return (MessageCode.OperationCancelled, null);
                }

                if (linkedTokenSource.IsCancellationRequested)
                {
                    return (MessageCode.HttpTimeout, null);
                }

                AppCenterTrackError(e, request);

                Log.Error(e, "Network");

                return (MessageCode.UndefinedNetworkError, null);
            }
        }

        /// <summary>
        /// Unlisted statuses fall to UndefinedHttpError. For example, 409 maps to
        /// WaiterAccountInUseOnAnotherDevice, while 401 maps to UndefinedHttpError.
        /// </summary>
        private static MessageCode ToMessageCode(HttpStatusCode statusCode) =>
            statusCode switch
            {
                HttpStatusCode.InternalServerError => MessageCode.InternalServerError,
                HttpStatusCode.Forbidden => MessageCode.LicenseLimit,
                HttpStatusCode.NotFound => MessageCode.NotFound,
                HttpStatusCode.GatewayTimeout => MessageCode.GatewayTimeout,
                HttpStatusCode.BadGateway => MessageCode.BadGateway,
                HttpStatusCode.Conflict => MessageCode.WaiterAccountInUseOnAnotherDevice,
                _ => MessageCode.UndefinedHttpError
            };

        private static void AppCenterTrackError(Exception e, HttpRequestMessage request)
        {
            Crashes.TrackError(e, new Dictionary<string, string> { { "Uri", request.RequestUri!.ToString() } });
        }
    }
}
