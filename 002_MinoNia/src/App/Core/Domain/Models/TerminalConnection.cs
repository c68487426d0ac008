/*
 * Persists the server URL and terminal info in device preferences and restores them. Save writes
 * both values, SavedConnection checks that both are present, SavedTerminalInfo reads the JSON
 * back, and Clear removes both. MigrateOldPreferences copies values from older platform-specific
 * keys into the current keys, but only while no saved connection exists.
 */
using System;
using MinoNia.Shared.Dto;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Serilog;
using Xamarin.Essentials;

namespace MinoNia.App.Core.Domain.Models
{
    public class TerminalConnection
    {
        private const string _terminalInfo = "terminal_info";

        private const string _serverUrl = "server_url";

        public static void Save(string url, TerminalInfo terminalInfo)
        {
            // A null url throws before anything is written; terminal info is stored as a Json.NET
            // string.
            Preferences.Set(_serverUrl, url ?? throw new ArgumentNullException(nameof(url)));
            Preferences.Set(_terminalInfo, JsonConvert.SerializeObject(terminalInfo ?? throw new ArgumentNullException(nameof(terminalInfo))));
        }

        public static string SavedUrl()
        {
            return Preferences.Get(_serverUrl, null);
        }

        public static TerminalInfo SavedTerminalInfo()
        {
            // Because of this guard, the stored JSON is read only when both entries are non-blank.
            if (!SavedConnection())
            {
                throw new InvalidOperationException("No terminal info saved.");
            }

            return JsonConvert.DeserializeObject<TerminalInfo>(Preferences.Get(_terminalInfo, string.Empty));
        }

        public static bool SavedConnection()
        {
            // Both the terminal info and the URL must be non-blank, so one missing entry means
            // there is no saved connection.
            return !string.IsNullOrWhiteSpace(Preferences.Get(_terminalInfo, null)) && !string.IsNullOrWhiteSpace(SavedUrl());
        }

        public static void Clear()
        {
            Preferences.Remove(_serverUrl);
            Preferences.Remove(_terminalInfo);
        }

        public static void MigrateOldPreferences()
        {
            void MigrateOldIosPreferences()
            {
                var oldPortKey = "port_preference";
                // The ":" is always present, so it is trimmed off before the blank check; with
                // both old keys missing there is nothing to migrate.
                var url = Preferences.Get("ip_preference", null) + ":" + Preferences.Get(oldPortKey, null);
                var terminalInfo = Preferences.Get(_terminalInfo, null);

                if (string.IsNullOrWhiteSpace(url.Trim(':')) || string.IsNullOrWhiteSpace(terminalInfo))
                {
                    return;
                }

                var info = JsonConvert.DeserializeObject<TerminalInfo>(terminalInfo);
                // The old keys are left in place, and the SavedConnection check stops later runs
                // instead.
                Save(url, info);
                Log.Information("Old preferences migration completed.");
            }

            void MigrateOldAndroidPreferences()
            {
                var oldPortKey = "server_port";
                // Old Android values live in the shared container named settings. If only the host
                // value exists, url ends with a bare ":" and is still saved.
                var url = Preferences.Get("server_ip", string.Empty, "settings") + ":" + Preferences.Get(oldPortKey, string.Empty, "settings");
                var terminalInfo = Preferences.Get(_terminalInfo, null, "settings");

                if (string.IsNullOrWhiteSpace(url.Trim(':')) || string.IsNullOrWhiteSpace(terminalInfo))
                {
                    return;
                }

                var info = JsonConvert.DeserializeObject<TerminalInfo>(terminalInfo);
                Save(url, info);
                Log.Information("Old preferences migration completed.");
            }

            // Any failure, such as malformed old JSON, is logged and reported to App Center with a
            // log attachment instead of reaching the caller.
            try
            {
                // Once a connection is saved, later calls return here, so repeated calls do
                // nothing after a successful migration.
                if (SavedConnection())
                {
                    return;
                }

                Log.Information("No saved connection found. Checking if a migration is needed.");

                // Any platform other than Android takes the iOS path.
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    MigrateOldAndroidPreferences();
                }
                else
                {
                    MigrateOldIosPreferences();
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to migrate preferences.");
                Crashes.TrackError(e, null, new ErrorAttachmentLog[] { LogsOperations.GetAttachmentForAppCenter() });
            }
        }
    }
}
