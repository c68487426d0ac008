/*
 * Holds the current network availability and raises NetworkStatusChanged with the new value on
 * every set, even when the value has not changed.
 */
using System;
using MinoNia.App.Core.Services;

namespace MinoNia.App.Services
{
	public class NetworkManagerService : INetworkManager
	{
		bool _isNetworkAvailable;
		public bool IsNetworkAvailable
		{
			get => _isNetworkAvailable;
			set
			{
				_isNetworkAvailable = value;
				NetworkStatusChanged?.Invoke(this, _isNetworkAvailable);
			}
		}
		public event EventHandler<bool> NetworkStatusChanged;
	}
}
