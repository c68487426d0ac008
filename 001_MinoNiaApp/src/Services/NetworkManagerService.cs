using System;
using MinoNia.App.Core.Services;

namespace MinoNia.App.Services
{
	/// <summary>
	/// The backing field and the event report the same flag under different names.
	/// </summary>
	public class NetworkManagerService : INetworkManager
	{
		bool _isInternetAvailable;
		public bool IsNetworkAvailable
		{
			get => _isInternetAvailable;
			// Raises the event on every assignment, even when the value is unchanged.
			set
			{
				_isInternetAvailable = value;
				NetworkStatusChanged?.Invoke(this, _isInternetAvailable);
			}
		}
		public event EventHandler<bool> NetworkStatusChanged;
	}
}
