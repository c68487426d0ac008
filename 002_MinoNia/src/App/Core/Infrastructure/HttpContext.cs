/*
 * Builds GET, POST and PUT requests and sends each through a pluggable IHttpStrategy. The strategy
 * serializes any body and returns a (MessageCode, value) pair. The string-URL overloads are
 * virtual so a subclass can rewrite URLs; they forward to the Uri overloads, and all of these end
 * in ExecuteRequest. A strategy must be set through the constructor or Strategy<T>() before any
 * request. Strategy<T>() returns this, so setup chains, as in new
 * HttpContext().Strategy<JsonStrategy>().
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MvvmCross;
using Serilog;
using Microsoft.AppCenter.Crashes;

namespace MinoNia.App.Core.Infrastructure
{
    public class HttpContext : IHttpContext
    {
        /// <summary>
        /// Applies whenever a caller passes no timeout.
        /// </summary>
        private static readonly TimeSpan _defaultTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Protected so a subclass can set it from its own Strategy&lt;T&gt;().
        /// </summary>
        protected IHttpStrategy _strategy;

        public HttpContext(IHttpStrategy strategy)
        {
            _strategy = strategy;
        }

        public HttpContext() { }

        public IHttpContext Strategy<T>()
            where T : class, IHttpStrategy
        {
            // IoCConstruct builds a new T and fills its constructor dependencies, such as an
            // HttpClientPipeline, from the container.
            _strategy = Mvx.IoCProvider.IoCConstruct<T>();
            return this;
        }

        /// <summary>
        /// Stamps the timeout and custom headers onto the request, then returns the strategy's task
        /// without awaiting it. Exceptions thrown before that task is returned become
        /// UndefinedHttpError: a header Add rejecting a name, or a null strategy. Failures inside
        /// the running task are not caught here.
        /// </summary>
        protected virtual Task<(MessageCode result, O response)> ExecuteRequest<O>(
            HttpRequestMessage request,
            Dictionary<string, string> customHeaders,
            TimeSpan? timeout,
            CancellationToken cancellationToken = default,
            object contentToSerialize = null)
        {
            try
            {
                // The value is kept on the request itself, so it travels with the message to
                // whatever reads GetTimeout.
                request.SetTimeout(timeout ?? _defaultTimeout);
                if (customHeaders != null)
                {
                    foreach (var header in customHeaders)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }

                return _strategy.Execute<O>(request, contentToSerialize, cancellationToken);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[HttpContext]");
                Crashes.TrackError(ex);
                return Task.FromResult<(MessageCode result, O response)>((MessageCode.UndefinedHttpError, default(O)));
            }
        }

        public virtual Task<(MessageCode, T)> Get<T>(string url, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            // new Uri throws here for a relative or malformed string, before ExecuteRequest's
            // catch can turn it into a MessageCode.
            return Get<T>(new Uri(url), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }

        public virtual Task<(MessageCode, T)> Post<T>(string url, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            return Post<T>(new Uri(url), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }

        public virtual Task<(MessageCode, T)> Put<T>(string url, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            return Put<T>(new Uri(url), contentToSerialize, cancellationToken, timeout, requestHeaders);
        }

        public Task<(MessageCode, T)> Get<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
            return ExecuteRequest<T>(request, requestHeaders, timeout, cancellationToken, contentToSerialize);
        }

        public Task<(MessageCode, T)> Post<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri);
            return ExecuteRequest<T>(request, requestHeaders, timeout, cancellationToken, contentToSerialize);
        }

        public Task<(MessageCode, T)> Put<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default, TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, uri);
            return ExecuteRequest<T>(request, requestHeaders, timeout, cancellationToken, contentToSerialize);
        }
    }
}
