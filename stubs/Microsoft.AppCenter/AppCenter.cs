// Stand-in for the App Center crash and analytics service: it writes what it is given to the
// app's log and sends nothing anywhere. There is never a crash or memory warning from a last
// session, so no crash report exists.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Serilog;

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public string Id { get; set; }
        public DateTimeOffset AppStartTime { get; set; }
        public DateTimeOffset AppErrorTime { get; set; }
        public string StackTrace { get; set; }
    }

    /// <summary>An attachment to a crash report; nothing is sent, so nothing reads it.</summary>
    public class ErrorAttachmentLog
    {
        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType) =>
            new ErrorAttachmentLog();
    }

    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public static class Crashes
    {
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            Log.Error(exception, "[Crashes:TrackError] {@Properties}", properties);

        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);

        public static Task<bool> HasReceivedMemoryWarningInLastSessionAsync() => Task.FromResult(false);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult<ErrorReport>(null);
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Log.Information("[Analytics:TrackEvent] {Name} {@Properties}", name, properties);
    }
}
