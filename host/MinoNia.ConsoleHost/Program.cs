using System;
using System.IO;
using System.Threading.Tasks;
using MinoNia.ConsoleHost;

// The start here: the Android host's part, then the screens as text and the waiter's input as
// lines ("help" lists the forms). MINONIA_PRINTER_FILE names the virtual Bluetooth printer's file.
var presenter = new ConsolePresenter("console-push-token-" + Environment.MachineName);
var shell = new ConsoleShell(presenter);
var changed = new TaskCompletionSource();
presenter.Changed += () => changed.TrySetResult();

await Settle(() => HostSetup.Start(presenter, Environment.GetEnvironmentVariable("MINONIA_PRINTER_FILE") is { Length: > 0 } file
    ? file : Path.Combine(Path.GetTempPath(), "minonia-bluetooth-printer.bin")));
Console.WriteLine(shell.Describe());

while (Console.ReadLine() is { } line && line.Trim() != "quit")
{
    if (line.Trim().Length == 0) continue;
    if (line.Trim() == "help")
    {
        Console.WriteLine("Path.Command [argument] | Path = value | Path(arg, ...) | back | quit; paths like Sections[0].Tables[2]");
        continue;
    }
    Console.WriteLine("> " + line);
    try
    {
        await Settle(() => shell.Execute(line));
    }
    catch (Exception e)
    {
        Console.WriteLine("! " + (e.InnerException ?? e).Message);
    }
    Console.WriteLine(shell.Describe());
}

// Runs the line's work and waits until it has ended or has shown another screen (watched from
// before it starts), then a little more for what that screen loads when it appears.
async Task Settle(Func<Task> start)
{
    changed = new TaskCompletionSource();
    var work = start();
    await Task.WhenAny(work, changed.Task, Task.Delay(TimeSpan.FromSeconds(15)));
    await Task.Delay(1800);
    if (work.IsFaulted) Console.WriteLine("! " + work.Exception?.InnerException?.Message);
}
