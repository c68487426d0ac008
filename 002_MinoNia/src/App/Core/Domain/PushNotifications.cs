/*
 * Registers a waiter's device token with a push server and later unregisters it. Subscribe posts
 * to "register" through a Polly retry loop and keeps the token in a field. Unsubscribe and later
 * Subscribe calls without a token reuse that field. Unsubscribe cancels the loop through _cts,
 * which only Subscribe creates, so Subscribe must have run first. Failures in Subscribe are logged
 * and reported to AppCenter, never rethrown.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain.Abstractions;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Infrastructure;
using Microsoft.AppCenter.Crashes;
using Polly;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.Domain
{
    public sealed class PushNotifications : IPushNotifications
    {
        /// <summary>
        /// The environment variable MINONIA_PUSH_URL wins over the built-in default. "register" and
        /// "unregister" are appended directly, so the base must end with a slash.
        /// </summary>
        private readonly string _basePushServerUrl = Environment.GetEnvironmentVariable("MINONIA_PUSH_URL") ?? "https://push.restaurant-app.example/api/notifications/";

        private readonly IHttpContext _httpContext = new Infrastructure.HttpContext().Strategy<JsonStrategy>();
        private CancellationTokenSource _cts;
        private string _notificationToken;

        public async Task Subscribe(Waiter user, string token)
        {
            try
            {
                _cts = new CancellationTokenSource();
                // Any status other than Ok is retried up to 3 times, 5 seconds apart, so at most
                // four POSTs are made. Exceptions are not handled by this result policy and go
                // straight to the catch.
                var status = await Policy.HandleResult<MessageCode>(x => x != MessageCode.Ok)
                   .WaitAndRetryAsync(3, count => TimeSpan.FromSeconds(5),
                       (result, retryDelay) => Log.Warning(result.Exception, "PushNotifications - Unnable to subscribe: {status}. Retry delay '{delay}'", result.Result, retryDelay))
                   .ExecuteAsync(async (cancellationToken) =>
                   {
                       // A new token passed in, such as a refreshed one, replaces the kept one;
                       // without one the kept token is registered again.
                       _notificationToken = token ?? _notificationToken;
                       var dto = new RegistrationRequestDto(user, _notificationToken);

                       // Each attempt gets its own 15 second timeout and observes the token from
                       // _cts, so Unsubscribe can stop a pending attempt.
                       var (status, _) = await _httpContext.Post<string>(_basePushServerUrl + "register", dto, cancellationToken, TimeSpan.FromSeconds(15));
                       return status;
                   }, _cts.Token).ConfigureAwait(false);

                // If every attempt fails, the last non-Ok status ends here with only the retry
                // warnings logged.
                if (status == MessageCode.Ok)
                {
                    Log.Information("PushNotifications - Server confirmation response received.");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Log.Warning(ex, "PushNotifications - Unable to subscribe.");
            }
        }

        public async Task Unsubscribe(Waiter user)
        {
            _cts.Cancel();
            var dto = new RegistrationRequestDto(user, _notificationToken);

            // No timeout is passed, so the HttpContext default of 10 seconds applies. The status
            // is discarded and the token is cleared either way.
            _ = await _httpContext.Post<string>(_basePushServerUrl + "unregister", dto, default);

            _notificationToken = null;
        }

        /// <summary>
        /// This is the body of both requests. WaiterId joins the waiter id and restaurant id with
        /// '|', so waiter 7 of restaurant 3 gives "7|3". Platform is the lowercased platform name.
        /// </summary>
        private class RegistrationRequestDto
        {
            public string DeviceToken { get; }
            public string WaiterId { get; }
            public string Platform { get; } = DeviceInfo.Platform.ToString().ToLower();

            public RegistrationRequestDto(Waiter waiter, string deviceToken)
            {
                WaiterId = $"{waiter.Id}|{waiter.Restaurant.Id}";
                DeviceToken = deviceToken;
            }
        }
    }
}
