/*
 * Runs end-to-end checks of settings and device services: menu reloading, push registration, the
 * network and Bluetooth printers, the interface language, and mailing logs. Each test starts an
 * App on the shared Server fixture and logs in with the demo login. App state is inspected through
 * services resolved from the MvvmCross IoC container. Server and file state are read through
 * Server.Step and files under Server.Folder or App.Folder. J49 changes the translation culture and
 * sets it back to English at its end.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.Services;
using MinoNia.App.Core.Services.Implementation;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Dialogs.ActionItems;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Settings;
using MvvmCross;
using Xunit;

namespace MinoNia.Tests
{
    public class SettingsTests : IClassFixture<Server>
    {
        private readonly Server _server;
        public SettingsTests(Server server) => _server = server;

        /// <summary>
        /// Resolved from the container on each use.
        /// </summary>
        private static RepositoryService Repository => Mvx.IoCProvider.Resolve<RepositoryService>();

        [Fact]
        public async Task J5_the_menu_loads_at_login_and_again_when_an_order_load_asks_for_it()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            var revision = Repository.Menu.Revision;
            var order = await app.NewOrder();
            await App.Tap(order, "Bread");
            await app.Leave(order);

            // The server's menu revision must be one past the revision the app read at login, so
            // the app is now behind the server.
            Assert.Equal((revision + 1).ToString(), await _server.Step("menu/revision"));
            await app.Open(order.CurrentOrder.Number);
            // Opening the order makes the app load the menu again and catch up to the new
            // revision.
            Assert.Equal(revision + 1, Repository.Menu.Revision);
        }

        [Fact]
        public async Task J6_J7_the_device_registers_for_pushes_on_the_main_screen_and_unregisters_on_logoff()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            var waiter = Repository.CurrentUser.Waiter;
            // Push registrations are keyed by waiter id and restaurant id joined with a bar.
            var key = $"{waiter.Id}|{waiter.Restaurant.Id}";
            // Registration happens after the main screen shows, so the test polls the server's
            // push list until the key appears. Result blocks on each poll.
            await App.Until(() => _server.Step("push", System.Net.Http.HttpMethod.Get).Result.Contains(key));
            Assert.Contains($"\"{key}\":\"test-push-token\"", await _server.Step("push", System.Net.Http.HttpMethod.Get));
            // A refreshed token replaces the registered one.
            await app.Presenter.Main.PushNotifications.Subscribe(waiter, "refreshed-push-token");
            Assert.Contains($"\"{key}\":\"refreshed-push-token\"", await _server.Step("push", System.Net.Http.HttpMethod.Get));

            // Logging off returns to the demo start page, clears the current user and removes the
            // key from the server's list.
            await app.Presenter.Main.LogoffCommand.ExecuteAsync();
            await app.Screen<BeginDemoPage>();
            Assert.Null(Repository.CurrentUser);
            await App.Until(() => !_server.Step("push", System.Net.Http.HttpMethod.Get).Result.Contains(key));
            Assert.DoesNotContain(key, await _server.Step("push", System.Net.Http.HttpMethod.Get));
        }

        [Fact]
        public async Task J45_the_network_printer_is_saved_sent_with_the_order_and_cleared()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            app.Presenter.Main.ShowSettingsCommand.Execute();
            var settings = await app.Screen<SettingsPage>();
            settings.PrinterIp = "127.0.0.1";
            settings.PrinterPort = "9100";
            settings.ChartersPerLine = "40";
            settings.SaveSettingsCommand.Execute();
            await app.Screen<OrdersPage>();

            var order = await app.NewOrder();
            await App.Tap(order, "Bread");
            var number = order.CurrentOrder.Number;
            // Printing the guest bill writes it to a file named after the order number. Every line
            // after the first two must be exactly 40 characters wide.
            await (await app.Actions(order)).ActionsItems.OfType<GuestBillActionItem>().Single().SafeButtonAction();
            Assert.All(File.ReadAllLines(Path.Combine(_server.Folder, "bills", $"bill-{number}.txt")).Skip(2), line => Assert.Equal(40, line.Length));

            app.Presenter.Main.ShowSettingsCommand.Execute();
            // A new settings page, opened again, shows the saved values.
            settings = await app.Screen<SettingsPage>(page => page != settings);
            Assert.Equal(("127.0.0.1", "9100", "40"), (settings.PrinterIp, settings.PrinterPort, settings.ChartersPerLine));
            // Clearing and then saving leaves the stored printer address empty.
            settings.ClearPrinterSetingsCommand.Execute();
            settings.SaveSettingsCommand.Execute();
            await app.Screen<OrdersPage>();
            Assert.Equal("", Mvx.IoCProvider.Resolve<MinoNia.App.Core.PlatformSpecific.IPlatformSpecificSettings>().GetPrinterAddress());
        }

        [Fact]
        public async Task J47_J48_the_bluetooth_printer_is_chosen_test_printed_kept_and_reconnected_at_the_next_login()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            app.Presenter.Main.ShowMobilePrinterSettingsCommand.Execute();
            // Waits until discovery lists the single virtual device.
            var printing = await app.Screen<MobilePrintingSettingsViewModel>(page => page.Devices?.Count == 1);
            await printing.TestPrintCommand.ExecuteAsync();
            // A test print with no device chosen writes no printer file.
            Assert.False(File.Exists(app.PrinterFile));

            // Selecting the device connects to it and shows an alert naming it.
            printing.SelectDeviceCommand.Execute(printing.Devices[0]);
            var connected = await app.Screen<Alert>();
            Assert.Contains("Virtual printer", connected.Content);
            await connected.PrimaryCommand.ExecuteAsync();
            Assert.Equal(Translate.selected_and_connected, printing.Devices[0].SelectedText);
            printing.IsModeEnabled = true;
            printing.ChartersPerLine = "48";
            await printing.TestPrintCommand.ExecuteAsync();
            // The file bytes are read as Latin-1 text. The test print must contain the device's
            // name and address.
            Assert.Contains("Virtual printer(00:11:22:33:44:55),CP:7", Encoding.Latin1.GetString(File.ReadAllBytes(app.PrinterFile)));
            printing.CloseCommand.Execute();
            await app.Screen<OrdersPage>();

            // A second App on the same folder stands for the next start. It must be ready to print
            // right after login, with the mode and the 48 characters per line restored.
            var next = await App.Start(_server, folder: app.Folder);
            await next.LogInDemo();
            Assert.True(Mvx.IoCProvider.Resolve<IBluetoothService>().IsReadyToPrint());
            next.Presenter.Main.ShowMobilePrinterSettingsCommand.Execute();
            printing = await next.Screen<MobilePrintingSettingsViewModel>(page => page.Devices?.Count == 1);
            Assert.True(printing.IsModeEnabled);
            Assert.Equal("48", printing.ChartersPerLine);
        }

        [Fact]
        public async Task J49_screens_opened_after_choosing_a_language_are_in_it()
        {
            var app = await App.Start(_server);
            var orders = await app.LogInDemo();
            app.Presenter.Main.ShowSettingsCommand.Execute();
            await (await app.Screen<SettingsPage>()).ShowLanguageSettingsCommand.ExecuteAsync();
            var languages = await app.Screen<SelectLanguagePage>();
            // Choosing Russian retitles the language page at once.
            languages.SelectLanguageCommand.Execute(languages.Items.Single(l => l.Culture.TwoLetterISOLanguageName == "ru"));
            Assert.Equal("Язык", languages.Title);
            await languages.CloseThis.ExecuteAsync();

            (await app.Screen<SettingsPage>()).SaveSettingsCommand.Execute();
            _ = (await app.Screen<OrdersPage>()).NewTableCommand.ExecuteAsync();
            // A tables page opened after saving is titled in Russian too.
            Assert.Equal("Выберите стол", (await app.Screen<TablesPage>()).Name);
            // Puts the translation culture back to English so later tests see English texts.
            Translate.Culture = CultureInfo.GetCultureInfo("en");
        }

        [Fact]
        public async Task J50_logs_are_mailed_with_the_restaurant_and_waiter_or_the_failure_is_said()
        {
            var app = await App.Start(_server);
            await app.LogInDemo();
            app.Presenter.Main.ShowDiagnosticCommand.Execute();
            var diagnostic = await app.Screen<DiagnosticPage>();
            diagnostic.SendLogsCommand.Execute();
            var sent = await app.Screen<Alert>();
            var deviceId = Mvx.IoCProvider.Resolve<IDeviceService>().DeviceId;
            // The success text ends with the last five characters of the device id.
            Assert.Equal(string.Format(Translate.logs_send_sucessufully, deviceId[^5..]), sent.Content);
            // The mail is stored as the only file in the server's mail folder. It must name the
            // restaurant, the waiter and a Log-minoNia- file.
            var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(_server.Folder, "mail")).Single());
            Assert.Contains("Trattoria Uno", mail);
            Assert.Contains("Anna", mail);
            Assert.Contains("Log-minoNia-", mail);
            await sent.PrimaryCommand.ExecuteAsync();

            // Clearing the recipient variable makes the next send fail with the cant_send_logs
            // alert.
            System.Environment.SetEnvironmentVariable("MINONIA_LOGS_MAIL_TO", null);
            diagnostic.SendLogsCommand.Execute();
            Assert.Equal(Translate.cant_send_logs, (await app.Screen<Alert>()).Content);
        }
    }
}
