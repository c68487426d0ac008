/*
 * Server runs the built RestaurantServer as a separate dotnet process on free loopback ports, with
 * its bills and mail folders in a fresh temp directory, and blocks until the server answers. App
 * points the console host at that server through process-wide environment variables, then drives
 * view models by polling the presenter's top screen. Commands that open further screens are fired
 * with a discard and followed by a screen wait rather than awaited. Screen throws after about 15
 * s, while Until gives up silently. The environment variables and Translate.Culture are shared by
 * every App in the process, so tests must not run in parallel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.ConsoleHost;

namespace MinoNia.Tests
{
    /// <summary>The replacement restaurant server, started on a free loopback port.</summary>
    public sealed class Server : IDisposable
    {
        private readonly Process _process;
        /// <summary>
        /// One HttpClient is shared by all Server instances for the readiness poll and for Step.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient();

        public Server()
        {
            // This folder is the server's working directory and holds its bills and mail folders,
            // which tests read back through Folder.
            Folder = Directory.CreateTempSubdirectory("minonia-server").FullName;
            // The HTTP URL and the SMTP port each get their own free port.
            Url = $"http://127.0.0.1:{FreePort()}";
            MailPort = FreePort();
            // For a base directory such as root/tests/MinoNia.Tests/bin/Debug/net10.0/, build is
            // the Debug folder, and four parents up from it (bin, MinoNia.Tests, tests, root) is
            // the repository root.
            var build = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent!;
            var root = build.Parent!.Parent!.Parent!.Parent!.FullName;
            // The server is run from the same configuration folder as the tests (build.Name, e.g.
            // Debug) under net10.0.
            var start = new ProcessStartInfo("dotnet", $"{Path.Combine(root, "stubs", "RestaurantServer", "bin", build.Name, "net10.0", "RestaurantServer.dll")} --urls {Url}")
            {
                WorkingDirectory = Folder,
                RedirectStandardOutput = true,
                Environment =
                {
                    ["RESTAURANT_BILLS"] = Path.Combine(Folder, "bills"), ["Logging__LogLevel__Default"] = "Warning",
                    ["RESTAURANT_SMTP_PORT"] = MailPort.ToString(), ["RESTAURANT_MAIL"] = Path.Combine(Folder, "mail")
                }
            };
            _process = Process.Start(start)!;
            // Reading the redirected output asynchronously keeps the child from stalling on a full
            // output pipe.
            _process.BeginOutputReadLine();
            // The loop polls every 100 ms; a refused connection surfaces as an AggregateException
            // from Result and is swallowed for the first 300 tries (about 30 s), after which it
            // escapes the constructor.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    if (_http.GetAsync(Url + "/api/op/getTerminalInfo").Result.IsSuccessStatusCode) break;
                }
                catch (AggregateException) when (tries < 300)
                {
                }
                System.Threading.Thread.Sleep(100);
            }
        }

        public string Url { get; }
        public string Folder { get; }
        public int MailPort { get; }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free port, which is read back and released for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>One of the replacement's own steps, such as the kitchen finishing an order.</summary>
        public async Task<string> Step(string path, HttpMethod method = null) =>
            await (await _http.SendAsync(new HttpRequestMessage(method ?? HttpMethod.Post, Url + "/replacement/" + path))).Content.ReadAsStringAsync();

        public void Dispose()
        {
            // Killing the whole tree stops the dotnet host together with any child processes it
            // started.
            _process.Kill(true);
            _process.Dispose();
        }
    }

    /// <summary>The app, joined as the console host joins it, against a server.</summary>
    public class App
    {
        private App(ConsolePresenter presenter, string folder)
        {
            Presenter = presenter;
            Folder = folder;
        }

        public ConsolePresenter Presenter { get; }
        public string Folder { get; }
        /// <summary>
        /// The console host is given this path for printer output, so a test can check whether
        /// anything was printed.
        /// </summary>
        public string PrinterFile => Path.Combine(Folder, "printer.bin");

        public static async Task<App> Start(Server server, Action<string> before = null, string folder = null)
        {
            // Passing an earlier app's folder lets a new app start with that app's saved
            // preferences.
            folder ??= Directory.CreateTempSubdirectory("minonia-app").FullName;
            // These variables must be set before HostSetup.Start below so that the host picks up
            // this server, its push endpoint and its SMTP port.
            Environment.SetEnvironmentVariable("MINONIA_PREFERENCES_DIR", folder);
            Environment.SetEnvironmentVariable("MINONIA_DEMO_URL", server.Url);
            Environment.SetEnvironmentVariable("MINONIA_PUSH_URL", server.Url + "/api/notifications/");
            Environment.SetEnvironmentVariable("MINONIA_SMTP_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("MINONIA_SMTP_PORT", server.MailPort.ToString());
            Environment.SetEnvironmentVariable("MINONIA_LOGS_MAIL_TO", "support@restaurant.example");
            // The culture is static, so it is cleared in case an earlier App in this process left
            // one set.
            Translate.Culture = null;
            // The hook runs after the environment is set but before the host starts, for example
            // to write preferences into the folder.
            before?.Invoke(folder);
            var presenter = new ConsolePresenter("test-push-token");
            var app = new App(presenter, folder);
            await HostSetup.Start(presenter, app.PrinterFile);
            return app;
        }

        /// <summary>Waits until the screen is a T (and meets the condition).</summary>
        public async Task<T> Screen<T>(Func<T, bool> until = null) where T : class
        {
            // The top screen is polled every 50 ms for up to 15 s (300 polls); on timeout the
            // exception lists every stacked screen to show where the flow stopped.
            for (var waited = 0; waited < 15000; waited += 50)
            {
                if (Presenter.Top is T screen && (until == null || until(screen))) return screen;
                await Task.Delay(50);
            }
            throw new TimeoutException($"{typeof(T).Name} not shown; the screens are {string.Join(", ", Presenter.Stack.Select(vm => vm.GetType().Name))}");
        }

        public static async Task Until(Func<bool> condition)
        {
            // Until returns without error on timeout, so callers assert the condition afterwards
            // when it matters.
            for (var waited = 0; waited < 15000 && !condition(); waited += 50) await Task.Delay(50);
        }

        /// <summary>The demo waiter (PIN 0000) logged in, on the loaded orders list.</summary>
        public async Task<OrdersPage> LogInDemo()
        {
            // The command is fired without being awaited; completion is judged by the orders page
            // showing IsRefreshing false.
            _ = (await Screen<BeginDemoPage>()).TryDemoCommand.ExecuteAsync();
            return await Screen<OrdersPage>(page => !page.IsRefreshing);
        }

        /// <summary>
        /// Authorize is fired and LogIn returns at once, so callers wait for whichever screen they
        /// expect next.
        /// </summary>
        public async Task LogIn(string pin) => _ = (await Screen<BeginDemoPage>()).Authorize(pin);

        /// <summary>A new order at the table the tables page lists at that index, for that many guests.</summary>
        public async Task<OrderPage> NewOrder(int tableIndex = 4, string guests = "2")
        {
            _ = (await Screen<OrdersPage>()).NewTableCommand.ExecuteAsync();
            var tables = await Screen<TablesPage>();
            // The default index 4 opens the fifth entry of the tables page's Sections.
            _ = tables.OpenTableCommand.ExecuteAsync(tables.Sections[tableIndex]);
            var count = await Screen<GuestsCountPage>();
            // The prefilled count is cleared first, so "12" is entered as digit 1 then digit 2 and
            // nothing else.
            count.GuestsCount = "";
            foreach (var digit in guests) count.DigitClickCommand.Execute(digit.ToString());
            count.EnterCommand.Execute();
            // The wait includes loaded menu tiles, because Tap searches
            // AllCachedProductsMenuViewModels.
            return await Screen<OrderPage>(page => page.CurrentOrder != null && page.AllCachedProductsMenuViewModels.Count > 0);
        }

        /// <summary>The demo waiter logged in, on a new order holding these dishes.</summary>
        public static async Task<(App app, OrderPage order)> Ordering(Server server, params string[] dishes)
        {
            var app = await Start(server);
            await app.LogInDemo();
            var order = await app.NewOrder();
            foreach (var dish in dishes) await Tap(order, dish);
            return (app, order);
        }

        /// <summary>The business lunch combo chosen from the menu and filled: tomato soup, steak.</summary>
        public async Task<MinoNia.App.Core.ViewModels.Combo.ComboViewModel> FillCombo(OrderPage order)
        {
            // Home returns to the menu root; the first tile opens its group (awaited), and that
            // group's single tile is the combo, fired unawaited because it opens the combo screen.
            await order.FooterHomeCommand.ExecuteAsync();
            await order.MenuItemClickCommand.ExecuteAsync(order.MenuItems[0]);
            _ = order.MenuItemClickCommand.ExecuteAsync(order.MenuItems.Single());
            var combo = await Screen<MinoNia.App.Core.ViewModels.Combo.ComboViewModel>();
            // An unfilled combo must not yet be collectable.
            if (combo.CanCollect) throw new InvalidOperationException("a combo with empty groups is complete");
            foreach (var dish in new[] { "Tomato soup", "Steak" })
            {
                // Only the soup slot is opened by hand; for steak the loop just waits for a group
                // screen that offers it.
                if (dish == "Tomato soup") combo.SelectComboItemCommand.Execute(combo.ComboItems[0]);
                var group = await Screen<MinoNia.App.Core.ViewModels.Combo.ComboOrderItemViewModel>(page => page.Products?.Any(p => p.Name == dish) == true);
                // A slot with no dish picked yet has no comment to show.
                if (group.Comment != null) throw new InvalidOperationException("an empty combo slot has a comment");
                group.ProductsClickCommand.Execute(group.Products.Single(p => p.Name == dish));
                group.CloseAndSaveCommand.Execute();
            }
            // After the last group is saved, the combo screen is on top again and is returned for
            // the caller to close.
            return await Screen<MinoNia.App.Core.ViewModels.Combo.ComboViewModel>();
        }

        /// <summary>Taps the dish of that name on the menu, from the whole menu's tiles.</summary>
        public static Task Tap(OrderPage order, string dish) =>
            order.MenuItemClickCommand.ExecuteAsync(order.AllCachedProductsMenuViewModels.First(item => item.Name == dish));

        /// <summary>Opens the order of that number from the orders list.</summary>
        public async Task<OrderPage> Open(int number)
        {
            var orders = await Screen<OrdersPage>(page => !page.IsRefreshing);
            // Rows other than orders are skipped, and First throws if no order has that number.
            _ = orders.OpenOrderCommand.ExecuteAsync(orders.MainCollection.OfType<MinoNia.App.Core.ViewModels.VmItems.OrderShortItemVm>().First(o => o.Number == number));
            return await Screen<OrderPage>(page => page.CurrentOrder?.Number == number && page.AllCachedProductsMenuViewModels.Count > 0);
        }

        /// <summary>Runs an item of the order's action sheet.</summary>
        public async Task<MinoNia.App.Core.ViewModels.Dialogs.Actions> Actions(OrderPage order)
        {
            // The command is not awaited; the action sheet shows up as its own screen.
            _ = order.ShowActionsCommand.ExecuteAsync();
            return await Screen<MinoNia.App.Core.ViewModels.Dialogs.Actions>();
        }

        /// <summary>Leaves the order (saving it) and waits for the refreshed orders list.</summary>
        public async Task<OrdersPage> Leave(OrderPage order)
        {
            // The wait is first for the orders list to be on top, then for its refresh to finish,
            // so the returned list reflects the saved order.
            _ = order.ExitFromOrderCommand.ExecuteAsync();
            await Until(() => Presenter.Top is OrdersPage);
            return await Screen<OrdersPage>(page => !page.IsRefreshing);
        }
    }
}
