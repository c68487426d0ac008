/*
 * Tests the start and login journeys against one `Server` fixture, which xUnit shares across the
 * whole class. Each test starts a fresh `App` and waits for screens by their view-model type. It
 * then drives commands and inputs on those screens and asserts on what the app or server returns.
 * Any test that changes server state restores it, so later tests in the class still see the
 * default state.
 */
using System.Linq;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Models;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using Xunit;

namespace MinoNia.Tests
{
    public class StartAndLoginTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public StartAndLoginTests(Server server) => _server = server;

        [Fact]
        public async Task J3_demo_logs_in_with_0000_and_shows_the_waiters_orders()
        {
            var app = await App.Start(_server);
            var orders = await app.LogInDemo();

            // The demo login lands on the user Anna, seen both in the main presenter and in the
            // repository's current waiter, with ten products cached.
            Assert.Equal("Anna", app.Presenter.Main.Username);
            Assert.Equal("Anna", orders._repository.CurrentUser.Waiter.Name);
            Assert.Equal(10, orders._repository.AllCachedProducts.Count);
        }

        [Fact]
        public async Task J1_a_connection_made_through_quick_settings_is_saved_and_the_next_start_asks_for_the_pin()
        {
            var app = await App.Start(_server);
            // The task is discarded so the test can go on to wait for the settings page that the
            // command navigates to.
            _ = (await app.Screen<BeginDemoPage>()).ShowStartCommand.ExecuteAsync();
            var settings = await app.Screen<QuickSettingsPage>();
            // A blank port is refused with an `ArgumentException`.
            await Assert.ThrowsAsync<System.ArgumentException>(() => settings.TryToConnect(new SettingsScanObject { Address = "127.0.0.1", Port = " " }));
            // The JSON lacks its closing brace, so parsing fails, and nothing has been saved yet
            // at this point.
            Assert.False(settings.TryToParseQrAsJson("{\"Address\": \"127.0.0.1\"", out _));
            Assert.False(TerminalConnection.SavedConnection());

            var port = _server.Url.Split(':').Last();
            // The leading space in the address still parses, and the saved URL asserted below has
            // no space.
            Assert.True(settings.TryToParseQrAsJson($"{{\"Address\": \" 127.0.0.1\", \"Port\": \"{port}\"}}", out var scanned));
            _ = settings.TryToConnect(scanned);
            var connected = await app.Screen<ConnectedToOrganizationPage>();
            Assert.Contains("Trattoria Uno", connected.SuccessDataText);
            Assert.Equal("http://127.0.0.1:" + port, TerminalConnection.SavedUrl());

            // The hook copies the first app's `default.json` into the new app's folder, so the
            // saved connection carries over and the start opens `LoginPage`.
            var next = await App.Start(_server, folder => System.IO.File.Copy(System.IO.Path.Combine(app.Folder, "default.json"), System.IO.Path.Combine(folder, "default.json")));
            await next.Screen<LoginPage>();
        }

        [Fact]
        public async Task J4_a_wrong_pin_and_a_closed_shift_are_refused_with_their_alerts()
        {
            var app = await App.Start(_server);
            var login = await app.Screen<BeginDemoPage>();
            _ = login.Authorize("9999");
            var alert = await app.Screen<Alert>();
            Assert.Contains(Translate.pincode_incorrect, alert.Content);
            // The alert must be dismissed before the next login attempt can show its own alert.
            await alert.PrimaryCommand.ExecuteAsync();

            // Closes the shift on the server; `finally` reopens it so other tests in this fixture
            // are not refused.
            await _server.Step("shift/false");
            try
            {
                _ = login.Authorize("1111");
                alert = await app.Screen<Alert>();
                Assert.Contains(Translate.work_shift_is_not_open, alert.Content);
                // Resolves the repository from the MvvmCross container to check that the refused
                // login left no current user.
                Assert.Null(MvvmCross.Mvx.IoCProvider.Resolve<MinoNia.App.Core.Services.Implementation.RepositoryService>().CurrentUser);
            }
            finally
            {
                await _server.Step("shift/true");
            }
        }
    }
}
