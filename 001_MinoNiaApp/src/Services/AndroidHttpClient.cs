/*
 * Sends HTTP requests through one shared HttpClient and turns three Android network exceptions
 * into message codes. A successful send returns Ok with the response. An unknown host, a refused
 * connection or a missing route is reported to crash tracking and returned as its error code with
 * a null response.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Services;
using Java.Net;
using Microsoft.AppCenter.Crashes;

namespace MinoNia.App.Services
{
	public class AndroidHttpClient : IPlatformSpecificHttpClient
	{
		private readonly HttpClient _httpClient = new HttpClient();
		
		public async Task<(MessageCode, HttpResponseMessage)> Send(
			HttpRequestMessage httpRequest,
			CancellationToken timeout,
			HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseHeadersRead
			)
		{
			try
			{
				// Other exceptions, including cancellation through the timeout token, are not
				// caught here and reach the caller.
				var response = await _httpClient.SendAsync(httpRequest, httpCompletionOption, timeout);
				return (MessageCode.Ok, response);
			}
			catch (UnknownHostException e)
			{
				Crashes.TrackError(e);
				return (MessageCode.DomainNameError, null);
			}
			catch (ConnectException e)
			{
				Crashes.TrackError(e);
				return (MessageCode.ConnectionWasNotEstablished, null);
			}
			catch (NoRouteToHostException e)
			{
				Crashes.TrackError(e);
				return (MessageCode.NoRouteToHost, null);
			}
		}
	}
}
