/*
 * Owns the app's file logging. ConfigureLogging installs a global Serilog logger that writes daily
 * files into the temp folder. The other methods all find today's file the same way, by its name
 * prefix plus the local date. SendToMail mails that file, while AddAttachmentToCrashReport and
 * GetAttachmentForAppCenter hand up to its last 3 MB to App Center crash reports. Files are opened
 * with read/write sharing so the logger can keep writing while they are read.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using MinoNia.App.Core.Domain;
using Microsoft.AppCenter.Crashes;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace MinoNia.App.Core
{
    public static class LogsOperations
    {
        /// <summary>
        /// Shared by the configured file path and by the lookup of today's file; changing one
        /// without the other breaks the lookup.
        /// </summary>
        private const string _logFileNameWithoutExtension = "Log-minoNia-";
        
        /// <summary>
        /// Serilog's daily rolling inserts the date before the extension, giving names like
        /// "Log-minoNia-20240105.log"; the lookups below match that pattern.
        /// </summary>
        private static readonly string _logFilePath = Path.Combine(
            Path.GetTempPath(),
            $"{_logFileNameWithoutExtension}.log");
        
        /// <summary>
        /// Millisecond timestamp, three-letter upper-case level, and the ThreadId that
        /// ThreadIdEnricher supplies.
        /// </summary>
        private const string _logLineTemplate =
            "[{Timestamp:yyyy-MM-dd HH:mm:ss,fff}] [{Level:u3}] [{ThreadId}] {Message:lj}{NewLine}{Exception}";
        
        /// <summary>
        /// Replaces the global Log.Logger, so only messages logged after this call reach the file.
        /// </summary>
        public static void ConfigureLogging()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.With(new ThreadIdEnricher())
                .MinimumLevel.Information()
                .WriteTo.File(_logFilePath, rollingInterval: RollingInterval.Day,
                    rollOnFileSizeLimit: false, fileSizeLimitBytes: 1024 * 1024 * 1024 , retainedFileCountLimit: 7, outputTemplate: _logLineTemplate)
                .CreateLogger();

            // Runs after the new logger exists, so any failure here is written to the new log
            // file.
            DeleteOldFormatLogFiles();
        }

        /// <summary>
        /// Mails today's log file, with the restaurant and waiter it comes from, through the mail
        /// server MINONIA_SMTP_HOST and MINONIA_SMTP_PORT name, to MINONIA_LOGS_MAIL_TO. Throws when
        /// none is set or the server refuses.
        /// </summary>
        public static async Task SendToMail(RestoLogData restoInfo = null)
        {
            // Both the host and the recipient come from environment variables; a missing host or
            // recipient throws before any file is read.
            var host = Environment.GetEnvironmentVariable("MINONIA_SMTP_HOST");
            var recipient = Environment.GetEnvironmentVariable("MINONIA_LOGS_MAIL_TO");
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(recipient))
                throw new InvalidOperationException("No mail server or recipient is set for the logs.");

            // When no log file exists for today, the mail is still sent, just without an
            // attachment.
            var fileName = TodaysLogFile();
            // With a null restoInfo every part is empty, so the subject reads "Logs:  (), ".
            var about = $"{restoInfo?.RestoName} ({restoInfo?.RestoId}), {restoInfo?.WaiterName}";
            using var message = new MailMessage("waiter-app@localhost", recipient, "Logs: " + about, "Logs of " + about);
            if (fileName != null)
            {
                // The file is copied into memory so the attachment does not keep the log file
                // open. The MemoryStream is handed to the Attachment, which is disposed along with
                // the message.
                var log = new MemoryStream();
                using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    await fileStream.CopyToAsync(log);
                // Rewinds after the copy; otherwise the attachment would be read from the stream's
                // end and be empty.
                log.Position = 0;
                message.Attachments.Add(new Attachment(log, Path.GetFileName(fileName), "text/plain"));
            }

            // Falls back to port 25 when MINONIA_SMTP_PORT is unset or not an integer.
            var port = int.TryParse(Environment.GetEnvironmentVariable("MINONIA_SMTP_PORT"), out var given) ? given : 25;
            using var client = new SmtpClient(host, port);
            await client.SendMailAsync(message);
            Log.Information("[SendToMail] - Logs sent to {recipient}", recipient);
        }
        
        /// <summary>
        /// Only installs a callback. The log bytes are read later, when App Center calls
        /// GetErrorAttachments, not at this moment.
        /// </summary>
        public static void AddAttachmentToCrashReport()
        {
            try
            {
                var fileName = TodaysLogFile();
                // With no log file for today the hook is left unset.
                if (string.IsNullOrEmpty(fileName)) return;
                
                Crashes.GetErrorAttachments = (report) => { return new []{GetAttachmentForAppCenter()}; };
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[AddAttachmentToCrashReport]");
                Crashes.TrackError(exception);
            }
        }
        
        /// <summary>
        /// Returns null when there is no log file for today.
        /// </summary>
        public static ErrorAttachmentLog GetAttachmentForAppCenter()
        {
            var fileName = TodaysLogFile();
            if (fileName == null) return null;

            using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The file's last 3 MB at most are attached, so the newest lines are kept.
                var bytes = new byte[Math.Min(fileStream.Length, 3 * 1024 * 1024)];
                // A negative offset from the end. For a 5 MB file the buffer is 3,145,728 bytes,
                // so reading starts 3,145,728 bytes before the end; for a 1 MB file the whole file
                // is read.
                fileStream.Seek(-bytes.Length, SeekOrigin.End);
                fileStream.Read(bytes, 0, bytes.Length);
                return ErrorAttachmentLog.AttachmentWithBinary(bytes, fileName, "text/plain");
            }
        }
        
        /// <summary>
        /// Today's log file, or null when there is none yet.
        /// </summary>
        private static string TodaysLogFile() => Directory
            .EnumerateFiles(Path.GetTempPath())
            .FirstOrDefault(x => x.Contains(_logFileNameWithoutExtension + DateTime.Now.ToString("yyyyMMdd")));

        /// <summary>
        /// Removes every file in the app's isolated storage whose name contains "log" in any letter
        /// case. Failures are logged and reported but never thrown.
        /// </summary>
        private static void DeleteOldFormatLogFiles()
        {
            try
            {
                using var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                var oldFormatFiles = isolatedStorage.GetFileNames().Where(x => x.ToLower().Contains("log")); 
                if (!oldFormatFiles.Any()) return;
                    
                foreach (var fileName in oldFormatFiles)
                {
                    isolatedStorage.DeleteFile(fileName);
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[DeleteOldFormatLogFiles]");
                Crashes.TrackError(exception);
            }
        }
        
        /// <summary>
        /// Adds the managed id of the logging thread as ThreadId. AddPropertyIfAbsent leaves an
        /// existing ThreadId untouched.
        /// </summary>
        private class ThreadIdEnricher : ILogEventEnricher
        {
            public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
            {
                logEvent.AddPropertyIfAbsent(propertyFactory
                    .CreateProperty("ThreadId", Thread.CurrentThread.ManagedThreadId));
            }
        }
    }
}
