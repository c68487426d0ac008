/*
 * Pairs a parsed plugin Version with the Braratro version string; the constructor throws when the
 * plugin version string is null or malformed, for example "abc".
 */
using System;

namespace MinoNia.App.Core.Domain.Models
{
    public class Plugin
    {
        public Version PluginVersion { get; }

        public string BraratroVersion { get; }

        public Plugin(string pluginVersion, string braratroVersion)
        {
            PluginVersion = new Version(pluginVersion);
            BraratroVersion = braratroVersion;
        }
    }
}
