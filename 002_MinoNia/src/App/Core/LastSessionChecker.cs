/*
 * On startup, inspects App Center's record of the previous session on a background task that the
 * caller does not wait for. It logs a low-memory warning if there was one. After a crash it
 * registers today's log file as a crash attachment, logs the crash details, and mails the logs
 * when a stack trace exists. Any exception is reported through Crashes.TrackError instead of
 * escaping the task.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Serilog;

namespace MinoNia.App.Core
{
    public static class LastSessionChecker
    {
        public static void CheckLastSession()
        {
            Task.Run(async () =>
            {
                try
                {
                    if (await Crashes.HasReceivedMemoryWarningInLastSessionAsync())
                    {
                        Log.Warning("The app have had a low memory warning in the previous session");
                    }

                    if (await Crashes.HasCrashedInLastSessionAsync())
                    {
                        // Sets the hook that attaches today's log file to crash reports, before
                        // the crash details below are logged.
                        LogsOperations.AddAttachmentToCrashReport();
                            
                        Log.Fatal($"The app crashed in the previous session");
                        var crashReport = await Crashes.GetLastSessionCrashReportAsync().ConfigureAwait(false);
                        Log.Fatal($"[LastSession:CheckLastSession] CrashId: {crashReport.Id}. AppStartTime: {crashReport.AppStartTime}. AppErrorTime: {crashReport.AppErrorTime}\n" +
                            $"{crashReport.StackTrace}");
                        
                        // Logs are mailed only when the crash report carries a non-blank stack
                        // trace.
                        if (!string.IsNullOrWhiteSpace(crashReport.StackTrace))
                        {
                            await LogsOperations.SendToMail().ConfigureAwait(false);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Also catches a throw from SendToMail, such as a missing mail server or
                    // recipient, so a failed mailing is reported rather than lost.
                    Crashes.TrackError(exception);
                }
            });
        }
    }
}
