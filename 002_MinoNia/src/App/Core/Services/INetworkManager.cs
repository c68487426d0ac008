/*
 * Holds a settable network availability flag and a NetworkStatusChanged event that carries a bool.
 */
using System;

namespace MinoNia.App.Core.Services
{
    public interface INetworkManager
    {
        event EventHandler<bool> NetworkStatusChanged;
        bool IsNetworkAvailable { get; set; }
    }
}
