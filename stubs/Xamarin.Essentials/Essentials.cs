// Stand-in for Xamarin.Essentials (its served build only throws on net10.0). Preferences are kept
// in one JSON file per share name, in the folder that MINONIA_PREFERENCES_DIR names; the device
// reports Android, the platform the app is made for; main-thread work runs at once on the
// caller's thread, as a console has no UI thread; this machine cannot vibrate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object _lock = new object();

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, null);
        public static string Get(string key, string defaultValue, string sharedName) => Read(key, sharedName) ?? defaultValue;
        public static bool Get(string key, bool defaultValue, string sharedName) =>
            bool.TryParse(Read(key, sharedName), out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Write(key, value, null);
        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture), null);
        public static void Set(string key, bool value, string sharedName) => Write(key, value.ToString(), sharedName);

        public static void Remove(string key) => Write(key, null, null);

        private static string Read(string key, string sharedName)
        {
            lock (_lock) return Load(sharedName).TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>A null value removes the key, as setting null does on the phone.</summary>
        private static void Write(string key, string value, string sharedName)
        {
            lock (_lock)
            {
                var values = Load(sharedName);
                if (value == null) values.Remove(key);
                else values[key] = value;
                Directory.CreateDirectory(Folder);
                File.WriteAllText(PathOf(sharedName), JsonSerializer.Serialize(values));
            }
        }

        private static Dictionary<string, string> Load(string sharedName)
        {
            var path = PathOf(sharedName);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        private static string Folder =>
            Environment.GetEnvironmentVariable("MINONIA_PREFERENCES_DIR") is { Length: > 0 } folder
                ? folder
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MinoNia", "preferences");

        private static string PathOf(string sharedName) => Path.Combine(Folder, (sharedName ?? "default") + ".json");
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;
        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        /// <summary>
        /// The real class reports the phone's model; this stub reports the host machine's name.
        /// </summary>
        public static string Model => Environment.MachineName;
        public static string VersionString => Environment.OSVersion.VersionString;
    }

    public static class VersionTracking
    {
        /// <summary>
        /// The real VersionTracking reads the installed package's version name and build number;
        /// this stub takes both from the entry assembly's version, or 1.0 without one, giving
        /// major.minor and the third part, which is -1 for 1.0.
        /// </summary>
        private static Version AppVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);
        public static string CurrentVersion => AppVersion.ToString(2);
        public static string CurrentBuild => AppVersion.Build.ToString(CultureInfo.InvariantCulture);
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => action();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => Task.FromResult(func());
    }

    public static class Vibration
    {
        public static void Vibrate() { }
    }
}
