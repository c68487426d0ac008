/*
 * Extends HttpContext so callers pass paths relative to a BaseUrl instead of full URLs. Every
 * request also carries device and waiter identity headers. BaseUrl is fixed when this class's
 * Strategy<T>() runs. It is the saved terminal URL, or the demo server if none is saved, followed
 * by "/api/". Strategy<T>() hides the base method instead of overriding it. Called through an
 * HttpContext or IHttpContext reference, the base version runs and BaseUrl stays null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MvvmCross;
using Xamarin.Essentials;

namespace MinoNia.App.Core.Infrastructure
{
    public sealed class PluginHttpContext : HttpContext, IPluginHttpContext
    {
        /// <summary>
        /// The environment variable MINONIA_DEMO_URL wins over the built-in demo default.
        /// </summary>
        private readonly string _demoUrl = Environment.GetEnvironmentVariable("MINONIA_DEMO_URL") ?? "https://demo.restaurant-app.example:443";

        public string BaseUrl { get; private set; }

        public PluginHttpContext() { }

        public new IPluginHttpContext Strategy<T>()
           where T : class, IHttpStrategy
        {
            _strategy = Mvx.IoCProvider.IoCConstruct<T>();
            // A saved URL X gives BaseUrl X + "/api/", so the path "orders" later resolves to
            // X/api/orders.
            if (!TerminalConnection.SavedConnection())
            {
                BaseUrl = _demoUrl + "/api/";
                return this;
            }

            BaseUrl = TerminalConnection.SavedUrl() + "/api/";
            return this;
        }

        /// <summary>
        /// Plain concatenation means urlPath should not start with "/", or the result gets a double
        /// slash.
        /// </summary>
        public override Task<(MessageCode, T)> Get<T>(string urlPath, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = null, Dictionary<string, string> requestHeaders = null)
        {
            return Get<T>(new Uri(BaseUrl + urlPath), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }


        public override Task<(MessageCode, T)> Post<T>(string urlPath, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = null, Dictionary<string, string> requestHeaders = null)
        {
            return Post<T>(new Uri(BaseUrl + urlPath), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }

        public override Task<(MessageCode, T)> Put<T>(string urlPath, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = null, Dictionary<string, string> requestHeaders = null)
        {
            return Put<T>(new Uri(BaseUrl + urlPath), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }

        /// <summary>
        /// Every request from this context gets the common headers before the base adds them to the
        /// message.
        /// </summary>
        protected override Task<(MessageCode result, O response)> ExecuteRequest<O>(HttpRequestMessage request, Dictionary<string, string> customHeaders, TimeSpan? timeout, CancellationToken cancellationToken = default, object contentToSerialize = null)
        {
            return base.ExecuteRequest<O>(request, GetCustomHeadersWithCommonModel<O>(customHeaders), timeout, cancellationToken, contentToSerialize);
        }

        /// <summary>
        /// Returns a copy of the caller's dictionary with these keys added, so the same dictionary
        /// can be given to another request. Dictionary.Add throws if the caller already set any of
        /// these keys.
        /// </summary>
        internal static Dictionary<string, string> GetCustomHeadersWithCommonModel<O>(Dictionary<string, string> headers)
        {
            // A missing menu or user leaves MenuRevision, WaiterId and WaiterPin as null values.
            RepositoryService settings = Mvx.IoCProvider.Resolve<RepositoryService>();
            headers = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);

            var device = Mvx.IoCProvider.Resolve<IDeviceService>();
            headers.Add("Platform", DeviceInfo.Platform.ToString());
            // The installed app's version string, as read by Xamarin.Essentials.
            headers.Add("AppVersion", VersionTracking.CurrentVersion);
            headers.Add("DeviceId", device.DeviceId);
            headers.Add("MenuRevision", settings.Menu?.Revision.ToString());
            headers.Add("WaiterId", settings.CurrentUser?.Waiter.IdString);
            headers.Add("WaiterPin", settings.CurrentUser?.Waiter.Pin);
            return headers;
        }
    }
}
