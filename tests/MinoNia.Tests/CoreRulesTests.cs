/*
 * Two core rules are tested without a server: RepositoryService flattens the menu tree into cached
 * product and group lists, and HttpClientPipeline turns an HTTP status and the network state into
 * a MessageCode. The pipeline test uses a fake platform client that answers with the given status
 * and an empty body. It also uses a network manager whose availability is fixed and whose change
 * event accepts and drops handlers.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Extensions;
using MinoNia.App.Core.Infrastructure;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.Shared.Dto;
using Xunit;

namespace MinoNia.Tests
{
    public class CoreRulesTests
    {
        [Fact]
        public void Menu_caches_every_product_and_group_at_any_depth()
        {
            // The tree holds four products in all: one at the menu root, one in outer and two in
            // inner.
            var inner = new ProductGroup { Products = new List<Product> { new Product(), new Product() } };
            var outer = new ProductGroup { Products = new List<Product> { new Product() }, ProductGroups = new List<ProductGroup> { inner } };
            var repository = new RepositoryService
            {
                Menu = new Menu { Products = new List<Product> { new Product() }, ProductGroups = new List<ProductGroup> { outer } }
            };

            // All four products are counted, including the two that sit two levels down in inner.
            Assert.Equal(4, repository.AllCachedProducts.Count);
            // Only outer and inner count as groups; the menu itself is not one.
            Assert.Equal(2, repository.AllCachedProductGroups.Count);
        }

        [Theory]
        [InlineData(HttpStatusCode.OK, true, MessageCode.Ok)]
        [InlineData(HttpStatusCode.NoContent, true, MessageCode.NoContent)]
        [InlineData(HttpStatusCode.Forbidden, true, MessageCode.LicenseLimit)]
        [InlineData(HttpStatusCode.Conflict, true, MessageCode.WaiterAccountInUseOnAnotherDevice)]
        [InlineData(HttpStatusCode.Unauthorized, true, MessageCode.UndefinedHttpError)]
        [InlineData(HttpStatusCode.OK, false, MessageCode.NetworkUnavailable)]
        public async Task Pipeline_maps_the_reply_to_a_message_code(HttpStatusCode status, bool network, MessageCode expected)
        {
            // The pipeline sees only the fake client's reply, so each row tests the pipeline's own
            // mapping: Forbidden becomes LicenseLimit, Conflict becomes the in-use code, and
            // Unauthorized falls through to UndefinedHttpError.
            var pipeline = new HttpClientPipeline(new Answering(status), new Network { IsNetworkAvailable = network });
            var request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/");
            request.SetTimeout(System.TimeSpan.FromSeconds(5));

            // When no network is reported, the result is NetworkUnavailable even though the fake
            // would have answered OK.
            var (result, content) = await pipeline.SendRequest(request, CancellationToken.None);

            Assert.Equal(expected, result);
            // Content comes back only with Ok; NoContent yields null content even though the reply
            // carried a body.
            Assert.Equal(expected == MessageCode.Ok, content != null);
        }

        private class Answering : IPlatformSpecificHttpClient
        {
            private readonly HttpStatusCode _status;
            public Answering(HttpStatusCode status) => _status = status;

            /// <summary>
            /// The fake reports Ok as its own transport result every time, so any other code in the
            /// results comes from how the pipeline reads the status.
            /// </summary>
            public Task<(MessageCode, HttpResponseMessage)> Send(HttpRequestMessage httpRequest, CancellationToken timeout,
                HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseHeadersRead) =>
                Task.FromResult((MessageCode.Ok, new HttpResponseMessage(_status) { Content = new StringContent("") }));
        }

        private class Network : INetworkManager
        {
            public bool IsNetworkAvailable { get; set; }
            public event System.EventHandler<bool> NetworkStatusChanged { add { } remove { } }
        }
    }
}
