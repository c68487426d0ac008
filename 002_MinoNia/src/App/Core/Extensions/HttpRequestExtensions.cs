/*
 * Stores a per-request timeout in the request's Properties bag under one fixed key and reads it
 * back.
 */
using System;
using System.Net.Http;

namespace MinoNia.App.Core.Extensions
{
    public static class HttpRequestExtensions
    {
        private const string _timeoutProperyKey = "Timeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan timeout)
        {
            request.Properties[_timeoutProperyKey] = timeout;
        }

        public static TimeSpan GetTimeout(this HttpRequestMessage request)
        {
            // The cast is unchecked, so SetTimeout must have run on this request first.
            return (TimeSpan)request.Properties[_timeoutProperyKey];
        }
    }
}
