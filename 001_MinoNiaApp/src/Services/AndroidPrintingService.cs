/*
 * Prints receipt text in one of two ways: to a network printer at a given IP and port, and only
 * when it answers a ping, or through the Bluetooth service, which is resolved from the container
 * on each call.
 */
using System.Net;
using MinoNia.App.Core.Services;
using MvvmCross;

namespace MinoNia.App.Services
{
	public class AndroidPrintingService : IPrintingService
	{
		IBluetoothService _bluetoothService;
		EscPosPrinter _networkPrinter;

		public void PrintByIp(string ip, int port, string text, int codePage)
		{
			_networkPrinter = new EscPosPrinter(IPAddress.Parse(ip), port);
			if (_networkPrinter.IsOn())
			{
				_networkPrinter.PrintCheque(text, codePage);
			}
			
		}
		public void PrintOnBluetoothPrinter(string text, int codePage)
		{
			_bluetoothService = Mvx.IoCProvider.Resolve<IBluetoothService>();
			_bluetoothService.PrintCheque(text, codePage);
		}
	}
}
