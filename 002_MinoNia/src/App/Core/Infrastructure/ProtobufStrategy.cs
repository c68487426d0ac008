/*
 * Sends requests whose body is serialized with protobuf-net and reads each response body back as
 * protobuf into the requested type. It follows the same pipeline pattern as the JSON strategy. Its
 * difference is that parse failures are also reported to AppCenter with a log attachment.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using Microsoft.AppCenter.Crashes;
using ProtoBuf;
using Serilog;

namespace MinoNia.App.Core.Infrastructure
{
    public class ProtobufStrategy : IHttpStrategy
    {
        private readonly HttpClientPipeline _httpPipeline;

        public ProtobufStrategy(HttpClientPipeline httpClientPipeline)
        {
            _httpPipeline = httpClientPipeline;
        }

        public async Task<(MessageCode, T)> Execute<T>(HttpRequestMessage requestMessage, object contentToSerialize, CancellationToken cancellationToken)
        {
            // With no content object, the request goes out without a body.
            if (contentToSerialize == null)
            {
                return await SendRequest<T>(requestMessage, cancellationToken);
            }

            // The send is awaited inside the using block, so the stream stays open until the
            // request has been sent.
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, contentToSerialize);
                // Serializing leaves the position at the end. Without rewinding, StreamContent
                // would send an empty body.
                stream.Seek(0, SeekOrigin.Begin);
                var content = new StreamContent(stream);
                // The protobuf media type goes on the content's headers, which is where
                // Content-Type belongs.
                content.Headers.Add("Content-Type", "application/x-protobuf");
                requestMessage.Content = content;
                return await SendRequest<T>(requestMessage, cancellationToken);
            }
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
                using (var stream = await httpResponse.content.ReadAsStreamAsync())
                {
                    var responseObj = Serializer.Deserialize<O>(stream);
                    return (MessageCode.Ok, responseObj);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[Protobuf:SendRequest]");
                // Deserialization failures are logged and reported with log attachments, then
                // returned as UndefinedNetworkError.
                Crashes.TrackError(ex, null, LogsOperations.GetAttachmentForAppCenter());
                return (MessageCode.UndefinedNetworkError, default);
            }
        }
    }
}
