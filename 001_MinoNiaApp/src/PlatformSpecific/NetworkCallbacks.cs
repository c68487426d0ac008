/*
 * Tracks network availability for shared code. NetworkSetup registers a NetworkCallbacks instance
 * for a default NetworkRequest, and the callbacks keep a list of available networks whose count
 * sets INetworkManager.IsNetworkAvailable. Only OnAvailable and OnLost change the list; losing and
 * unavailable events are just logged.
 */
using System.Collections.Generic;
using Android.Net;
using MinoNia.App.Core.Services;
using MvvmCross;
using Serilog;

namespace MinoNia.App.PlatformSpecific
{
    public class NetworkCallbacks : ConnectivityManager.NetworkCallback
    {
        readonly INetworkManager _networkManager;

        /// <summary>
        /// Networks are keyed by their ToString text; 3 is only the starting capacity. Remove drops
        /// a single matching entry, so a network reported available twice needs two losses.
        /// </summary>
        private readonly List<string> AvailableNetworkAdapters = new List<string>(3);

        public NetworkCallbacks()
        {
            _networkManager = Mvx.IoCProvider.Resolve<INetworkManager>();
        }

        public override void OnAvailable(Network network)
        {
            base.OnAvailable(network);

            AvailableNetworkAdapters.Add(network.ToString());
            CheckNetworkAdapters();

            Log.Information("[NetworkManager:NetworkStatus] - Available");
        }

        public override void OnLosing(Network network, int maxMsToLive)
        {
            base.OnLosing(network, maxMsToLive);

            Log.Information("[NetworkManager:NetworkStatus] Losing");
        }

        public override void OnLost(Network network)
        {
            base.OnLost(network);

            AvailableNetworkAdapters.Remove(network.ToString());

            CheckNetworkAdapters();

            Log.Information("[NetworkManager:NetworkStatus] Lost");
        }

        public override void OnUnavailable()
        {
            base.OnUnavailable();

            Log.Information("[NetworkManager:NetworkStatus] Unavailable");
        }

        private void CheckNetworkAdapters()
        {
            // For example, with Wi-Fi and cellular both available the count is 2, giving true;
            // losing Wi-Fi leaves 1, still true.
            _networkManager.IsNetworkAvailable = AvailableNetworkAdapters.Count > 0;
        }
    }

    public class NetworkSetup
    {
        public void RegisterNetworkCallBacks()
        {
            var cm = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            var builder = new NetworkRequest.Builder();

            // Each call registers a new instance with its own list, and every instance writes the
            // same IsNetworkAvailable property.
            var callback = new NetworkCallbacks();

            cm.RegisterNetworkCallback(builder.Build(), callback);
        }
    }
}
