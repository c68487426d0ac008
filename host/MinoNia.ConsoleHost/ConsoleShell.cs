/*
 * Turns the presenter's top view model into text and runs typed lines against it by reflection.
 * Describe prints the top screen's readable properties, lists and command names, plus the commands
 * of MainViewModel when it lies below another screen. Execute tries a line as a call, then an
 * assignment, then a command, and finds each path through Resolve, starting from the top screen or
 * falling back to MainViewModel. Typed values go through Value, which turns them into literals of
 * the wanted type or into the objects their paths name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MinoNia.App.Core.Resources;
using MinoNia.App.Core.ViewModels.Combo;
using MinoNia.App.Core.ViewModels.Dialogs;
using MinoNia.App.Core.ViewModels.Pages;
using MinoNia.App.Core.ViewModels.Settings;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace MinoNia.ConsoleHost
{
    /// <summary>
    /// The screen as text, and what the waiter does as typed lines: a command path runs the
    /// command ("Tables[2].OpenTableCommand", with an optional argument), "Prop = value" sets a
    /// property, "Path(args)" calls a method a view would call, "back" is the phone's back.
    /// </summary>
    public class ConsoleShell
    {
        // The command each view runs on the phone's back, typed as the waiter would type it (null:
        // back does nothing); any other screen is closed.
        private static readonly Dictionary<Type, string> _back = new Dictionary<Type, string>
        {
            [typeof(Amount)] = "CloseCommand", [typeof(GuestsCountPage)] = "CloseCommand",
            [typeof(PaymentItemSumDialogViewModel)] = "CloseCommand", [typeof(OrderTypesPage)] = "CancelCommand",
            [typeof(OrderPage)] = "ExitFromOrderCommand", [typeof(CheckinPage)] = "CancelCommand",
            [typeof(PaymentsPage)] = "ExitFromPaymentCommand", [typeof(GuestInfoPage)] = "CloseCommand",
            [typeof(TablesPage)] = "CloseCommand", [typeof(ConnectedToOrganizationPage)] = null,
            [typeof(ComboOrderItemViewModel)] = "CloseCommand", [typeof(OrderItemPage)] = "CloseCommand",
            [typeof(DiagnosticPage)] = "CloseCommand", [typeof(MobilePrintingSettingsViewModel)] = "CloseCommand",
            [typeof(SettingsPage)] = "SaveSettingsCommand", [typeof(ComboViewModel)] = "CloseCommand",
            [typeof(SelectLanguagePage)] = "CloseThis"
        };
        /// <summary>
        /// Execute tries these in this order. A path holds no spaces, so "X = F(1)" fails the call
        /// pattern and becomes an assignment whose value is the text "F(1)".
        /// </summary>
        private static readonly Regex _call = new Regex(@"^(?<path>[\w\.\[\]]+)\((?<args>.*)\)$");
        private static readonly Regex _assign = new Regex(@"^(?<path>[\w\.\[\]]+)\s*=\s*(?<value>.*)$");
        private static readonly Regex _command = new Regex(@"^(?<path>[\w\.\[\]]+)(\s+(?<arg>.+))?$");
        private readonly ConsolePresenter _presenter;

        public ConsoleShell(ConsolePresenter presenter) => _presenter = presenter;

        public string Describe()
        {
            var top = _presenter.Top;
            if (top == null) return "(no screen)";
            var text = new StringBuilder();
            Describe(top, text);
            // MainViewModel is shown only by its commands, and only when another screen covers it;
            // Resolve's fallback lets those commands still be typed.
            if (_presenter.Main is { } main && main != top)
                text.AppendLine("beside it, " + main.GetType().Name + ": " + string.Join(", ", Commands(main)));
            return text.ToString();
        }

        private static void Describe(object viewModel, StringBuilder text)
        {
            text.AppendLine("== " + viewModel.GetType().Name + " ==");
            foreach (var property in Readable(viewModel))
            {
                var value = Read(property, viewModel);
                // Commands are listed once at the end; delegates, the navigation service and
                // tokens have nothing to show.
                if (value is ICommand || value is Delegate || value is IMvxNavigationService || value is CancellationToken) continue;
                // A string is an IEnumerable of chars, so it is kept out here and printed as one
                // value; each item gets the index a path uses, as in Tables[2].
                if (value is IEnumerable items && !(value is string))
                {
                    var index = 0;
                    text.AppendLine($"{property.Name}:");
                    foreach (var item in items)
                    {
                        text.AppendLine($"  [{index++}] {Line(item)}");
                        // The lists an item holds, such as a guest's dishes, one level down.
                        foreach (var inner in Readable(item).Where(p => p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType)))
                            if (Read(inner, item) is IEnumerable innerItems)
                                text.AppendLine($"      {inner.Name}: " + string.Join("; ", innerItems.Cast<object>().Select((x, i) => $"[{i}] {Line(x)}")));
                    }
                }
                else text.AppendLine($"{property.Name} = {Line(value)}");
            }
            text.AppendLine("commands: " + string.Join(", ", Commands(viewModel)));
        }

        /// <summary>
        /// Properties declared in MvvmCross namespaces are left out, so the view models' base-class
        /// plumbing is neither printed nor offered as a command.
        /// </summary>
        private static PropertyInfo[] Readable(object target) => target.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType?.Namespace?.StartsWith("MvvmCross") != true)
            .ToArray();

        private static object Read(PropertyInfo property, object target)
        {
            try
            {
                return property.GetValue(target);
            }
            catch (TargetInvocationException e)
            {
                // A throwing getter shows as its message in parentheses, so one failing property
                // doesn't stop the whole screen from printing.
                return "(" + e.InnerException?.Message + ")";
            }
        }

        private static string[] Commands(object target) =>
            Readable(target).Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name).ToArray();

        /// <summary>An item in one line: its simple values.</summary>
        private static string Line(object value)
        {
            if (value == null) return "null";
            var type = value.GetType();
            // Anything that is not a simple value prints as "TypeName { Name=value, ... }" from
            // its simple properties only, never descending into nested objects.
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is DateTime || value is Guid) return value.ToString();
            var simple = Readable(value)
                .Where(p => p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof(string) || p.PropertyType == typeof(decimal) || p.PropertyType == typeof(Guid))
                .Select(p => $"{p.Name}={Read(p, value)}");
            return type.Name + " { " + string.Join(", ", simple) + " }";
        }

        /// <summary>Runs one typed line; the task ends when what it started has ended.</summary>
        public Task Execute(string line)
        {
            line = line.Trim();
            // Returns at once; the alert's answer is awaited in the continuation, and only a yes
            // cancels the view model's token and then runs the logoff. The completed task returned
            // here carries none of that work.
            if (line == "back" && _presenter.Top is OrdersPage orders)
            {
                // The orders view asks whether to log off; on yes its token ends, then the logoff runs.
                _ = orders.ShowAlert(orders._repository.CurrentUser.Waiter.Name, Translate.quit, Translate.logout, Translate.cancel)
                    .ContinueWith(async answer =>
                    {
                        if (await answer != true) return;
                        orders.CancelToken();
                        await Execute("LogoffCommand");
                    });
                return Task.CompletedTask;
            }
            if (line == "back")
            {
                // A screen missing from _back is closed through the navigation service. One mapped
                // to null ignores back; otherwise the mapped line runs as if typed, passing the
                // same CanExecute check.
                if (!_back.TryGetValue(_presenter.Top.GetType(), out var back))
                    return Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(_presenter.Top);
                return back == null ? Task.CompletedTask : Execute(back);
            }
            if (_call.Match(line) is { Success: true } call)
            {
                var (target, name) = Resolve(call.Groups["path"].Value, true);
                // Arguments are split at every comma, so no argument can hold one. The method is
                // the first public one with that name and that parameter count, and Value converts
                // each argument to its parameter's type.
                var args = call.Groups["args"].Value.Length == 0 ? Array.Empty<string>() : call.Groups["args"].Value.Split(',');
                var method = target.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length == args.Length);
                var values = method.GetParameters().Select((p, i) => Value(args[i].Trim(), p.ParameterType)).ToArray();
                // A returned Task becomes the line's task; any other result is dropped.
                return method.Invoke(target, values) as Task ?? Task.CompletedTask;
            }
            if (_assign.Match(line) is { Success: true } assign)
            {
                var (target, name) = Resolve(assign.Groups["path"].Value, true);
                var property = target.GetType().GetProperty(name);
                // The value is converted to the property's declared type, so a path on the right
                // sets the object it names.
                property.SetValue(target, Value(assign.Groups["value"].Value.Trim(), property.PropertyType));
                return Task.CompletedTask;
            }
            if (_command.Match(line) is { Success: true } command && Get(command.Groups["path"].Value) is ICommand run)
            {
                // With no type to aim at, the argument is the object of a path that resolves, else
                // the raw text: "OpenCommand 3" finds no property named 3, so the command gets the
                // string "3".
                var arg = command.Groups["arg"].Success ? Value(command.Groups["arg"].Value.Trim(), typeof(object)) : null;
                // A typed command is a tap: on a disabled button it does nothing.
                if (!run.CanExecute(arg)) throw new InvalidOperationException(command.Groups["path"].Value + " can't run now; nothing was done");
                // Tapping comes first so the guest count screen clears its shown count before a
                // digit command appends to it.
                _presenter.Tapping(run);
                // An async command returns its own task so the caller waits for the work; a plain
                // command is done when Execute returns.
                if (run is IMvxAsyncCommand asyncCommand) return asyncCommand.ExecuteAsync(arg);
                run.Execute(arg);
                return Task.CompletedTask;
            }
            throw new ArgumentException("not a command, a property or a method: " + line);
        }

        /// <summary>
        /// The object a path names, from the screen, or from MainViewModel beside it; the last
        /// segment is returned as a name when asked.
        /// </summary>
        private (object target, string name) Resolve(string path, bool lastIsName)
        {
            var segments = path.Split('.');
            var start = _presenter.Top;
            // The fallback to MainViewModel happens only when the top screen's type has no member
            // named like the first segment, with its index stripped; a name both have resolves on
            // the top screen.
            if (start.GetType().GetMember(Regex.Replace(segments[0], @"\[\d+\]$", "")).Length == 0 && _presenter.Main != null)
                start = _presenter.Main;
            object current = start;
            foreach (var segment in lastIsName ? segments[..^1] : segments)
            {
                // "Sections[0].Tables[2]" reads Sections, takes item 0, reads its Tables, then
                // takes item 2. A missing property or a null value ends the walk with an
                // ArgumentException.
                var match = Regex.Match(segment, @"^(?<name>\w+)(\[(?<index>\d+)\])?$");
                current = current.GetType().GetProperty(match.Groups["name"].Value)?.GetValue(current)
                          ?? throw new ArgumentException("nothing at " + segment + " in " + path);
                if (match.Groups["index"].Success)
                    current = ((IEnumerable)current).Cast<object>().ElementAt(int.Parse(match.Groups["index"].Value));
            }
            // With lastIsName the final segment is never read, so a call or an assignment gets the
            // owning object and the member name.
            return (current, lastIsName ? segments[^1] : null);
        }

        private object Get(string path)
        {
            try
            {
                return Resolve(path, false).target;
            }
            catch (ArgumentException)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so an index past a
                // list's end also gives null, and Execute then rejects the line as not a command.
                return null;
            }
        }

        /// <summary>A typed value: null, a quoted or plain literal of the wanted type, or a path.</summary>
        private object Value(string text, Type type)
        {
            if (text == "null") return null;
            // Quoted text stays a string whatever the wanted type, so a quoted "null" is the word
            // and not a null.
            if (text.Length >= 2 && text[0] == '"' && text[^1] == '"') return text[1..^1];
            var target = Nullable.GetUnderlyingType(type) ?? type;
            // Enum.Parse takes a member name or its number, with case counting.
            if (target.IsEnum) return Enum.Parse(target, text);
            if (target == typeof(object))
                return Get(text) ?? text;
            if (target == typeof(string) || target.IsPrimitive || target == typeof(decimal) || target == typeof(Guid))
                return target == typeof(Guid) ? Guid.Parse(text) : Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            // Any other type, such as an object a method takes, must be named by a path; a path
            // that resolves to nothing gives null.
            return Get(text);
        }
    }
}
