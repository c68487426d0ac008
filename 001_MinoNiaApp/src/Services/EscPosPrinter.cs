/*
 * Drives an ESC/POS receipt printer over a raw TCP socket. IsOn checks whether the printer can be
 * reached with a 500 ms ping. PrintCheque opens a connection and sends, in order, an initialize
 * command, a code page selection, a line feed, the text encoded by CP866, another line feed and a
 * paper cut, then closes the socket.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MinoNia.App.Core.Domain.NetworkPrinting;
using System.Net;

namespace MinoNia.App.Services
{
	public class EscPosPrinter : IDisposable
	{
		public IPAddress Address;
		public int Port;

		public EscPosPrinter(IPAddress address, int port)
		{
			Address = address;
			Port = port;
		}

		/// <summary>
		/// Holds no resources, because each socket exists only inside PrintCheque.
		/// </summary>
		public void Dispose()
		{
		}

		public bool IsOn()
		{
			bool isOn = false;

			using Ping ping = new Ping();
			PingReply pingReply;
			try
			{
				// Any status other than Success, such as TimedOut, leaves isOn false, and a
				// PingException gives the same result.
				pingReply = ping.Send(Address, 500);
				if (pingReply.Status == IPStatus.Success)
					isOn = true;
			}
			catch (PingException)
			{
			}

			return isOn;
		}

		public void PrintCheque(string cheque, int codePage)
		{
			using Socket printerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			
			printerSocket.NoDelay = true;
			// The 2000 ms limits apply to each Send and Receive call; a synchronous send that runs
			// past the limit throws a SocketException.
			printerSocket.SendTimeout = 2000;
			printerSocket.ReceiveTimeout = 2000;
			
			var ipep = new IPEndPoint(Address, Port);
			printerSocket.Connect(ipep);

			printerSocket.Send(EscPosCommand.InitializePrinter);
			printerSocket.Send(EscPosCommand.CP866(codePage));
			
			printerSocket.Send(EscPosCommand.LineFeed); //line feed at the beginning for CP866
			
			printerSocket.Send(CP866.GetBytes(cheque));
			
			printerSocket.Send(EscPosCommand.LineFeed);
			printerSocket.Send(EscPosCommand.CutPaper);
			
			// If an earlier step throws, these calls are skipped and the socket is disposed on the
			// way out.
			printerSocket.Shutdown(SocketShutdown.Both);
			printerSocket.Close();
		}
	}

}
