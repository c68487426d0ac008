/*
 * Abstracts HTTP calls that each return a (MessageCode, T) pair, so callers receive a result code
 * together with a typed value. Strategy<T> takes a class implementing IHttpStrategy and returns an
 * IHttpContext, which allows chained calls such as Strategy<S>().Post<T>(...). Get, Post and Put
 * each have a string overload and a Uri overload. All of them accept optional content to
 * serialise, a cancellation token, a nullable timeout and a dictionary of extra request headers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;

namespace MinoNia.App.Core.Infrastructure
{
    public interface IHttpContext
    {
        IHttpContext Strategy<T>() where T : class, IHttpStrategy;
        Task<(MessageCode, T)> Get<T>(string urlPath, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);

        Task<(MessageCode, T)> Post<T>(string url, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);

        Task<(MessageCode, T)> Put<T>(string url, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);

        Task<(MessageCode, T)> Get<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);

        Task<(MessageCode, T)> Post<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);

        Task<(MessageCode, T)> Put<T>(Uri uri, object contentToSerialize = null, CancellationToken cancellationToken = default,
            TimeSpan? timeout = default, Dictionary<string, string> requestHeaders = default);
    }
}
