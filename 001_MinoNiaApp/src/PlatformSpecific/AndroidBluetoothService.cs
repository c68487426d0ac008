/*
 * Keeps one Bluetooth RFCOMM connection to a paired printer and writes receipts to it as
 * EscPosCommand byte sequences. CheckAndConnect picks a bonded device by address, opens the socket
 * and keeps its streams in fields that PrintCheque and IsReadyToPrint then read; the chosen
 * address and name are saved to the mobile printer settings. OnReceive, CleanConnection and the
 * reconnect path all tear down the same _socket field, so a connection can vanish between calls,
 * and the next CheckAndConnect builds a new one. Adapter on and off changes are published through
 * the MvvmCross messenger.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Runtime;
using MinoNia.App.Core.Domain;
using MinoNia.App.Core.Domain.Messages;
using MinoNia.App.Core.Domain.NetworkPrinting;
using MinoNia.App.Core.PlatformSpecific;
using MinoNia.App.Core.Services;
using Java.Util;
using Microsoft.AppCenter.Crashes;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BluetoothDevice = Android.Bluetooth.BluetoothDevice;

namespace MinoNia.App.PlatformSpecific
{
    public class AndroidBluetoothService : BroadcastReceiver, IBluetoothService
    {
        private readonly BluetoothAdapter _adapter;
        private readonly IMvxMessenger _messanger;
        private readonly IPlatformSpecificSettings _settings;

        private Stream _inputStream;
        private Stream _outputStream;

        private BluetoothDevice _printer;
        private BluetoothSocket _socket;

        //SSP device Type GUID
        private readonly UUID _sspId = UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// Settings and messenger come from the MvvmCross IoC container, so it must be set up
        /// before this is built. The three intent filters route ACL connect, ACL disconnect and
        /// adapter state broadcasts to OnReceive.
        /// </summary>
        public AndroidBluetoothService()
        {
            _settings = Mvx.IoCProvider.Resolve<IPlatformSpecificSettings>();

            _adapter = BluetoothAdapter.DefaultAdapter;

            Application.Context.RegisterReceiver(this, new IntentFilter(BluetoothDevice.ActionAclConnected));
            Application.Context.RegisterReceiver(this, new IntentFilter(BluetoothDevice.ActionAclDisconnected));
            Application.Context.RegisterReceiver(this, new IntentFilter(BluetoothAdapter.ActionStateChanged));

            _messanger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        /// <summary>
        /// Returns true when a live, writable connection to address already exists or a new one was
        /// opened. It returns false for a null or empty address, for an address not among the
        /// filtered bonded devices, or after any exception, which is logged and sent to AppCenter
        /// Crashes.
        /// </summary>
        public async Task<bool> CheckAndConnect(string address)
        {
            try
            {
                //List BOUND Device
                var pairedDevices = _adapter.BondedDevices.Where(device =>
                    device.GetUuids()?.Any(uuid => uuid.Uuid.Equals(_sspId)) == true);

                if (!string.IsNullOrEmpty(address))
                {
                    // This is the same device that already holds the socket. A connected socket is
                    // reused; otherwise the socket is closed and nulled before retrying.
                    if (_socket?.RemoteDevice.Address == address)
                    {
                        //Если сокет не нал и подключен
                        if (_socket != null && _outputStream != null && _socket.IsConnected)
                        {
                            // IsConnected is already true here, so the result depends only on
                            // CanWrite.
                            return _socket.IsConnected && _outputStream.CanWrite;
                        }

                        _socket.OutputStream.Close();
                        _socket.InputStream.Close();
                        _socket.Close();
                        _socket.Dispose();
                        _socket = null;
                        // With _socket now null, the retry no longer matches the branch above and
                        // takes the new-connection path, so the recursion goes at most one level
                        // deep.
                        return await CheckAndConnect(address);
                    }

                    //WHEN DEVICE NOT SELECTED: the previous socket is closed, connected or not
                    if (_socket != null)
                    {
                        _socket.OutputStream.Close();
                        _socket.InputStream.Close();
                        _socket.Close();
                        _socket.Dispose();
                        _socket = null;
                    }

                    //INITIALIZE AND CONNECT DEVICE
                    _printer = pairedDevices.FirstOrDefault(device => device.Address == address);

                    //CREATE SOCKET AND CONNECT
                    if (_printer != null)
                    {
                        // Uses the first UUID the device reports and falls back to _sspId when the
                        // array is empty. The filter above guarantees the array is not null.
                        Java.Util.UUID serviceUUID = _printer.GetUuids().Length > 0 ? _printer.GetUuids().First().Uuid : _sspId;

                        // The refreshed UUID list arrives later by broadcast; it does not change
                        // the serviceUUID already chosen.
                        _printer.FetchUuidsWithSdp();

                        _socket = _printer.CreateInsecureRfcommSocketToServiceRecord(serviceUUID);

                        // Android advises cancelling discovery before connecting, because an
                        // active discovery slows RFCOMM connections.
                        _adapter.CancelDiscovery();

                        // A failed connect throws into the catch below. In that case _socket stays
                        // assigned but unconnected, and the next call closes it through the
                        // same-address branch.
                        await _socket.ConnectAsync();
                        _outputStream = _socket.OutputStream;
                        _inputStream = _socket.InputStream;

                        // When nothing is stored yet, the settings start with 32 characters per
                        // line. The address and name are then overwritten, so later reads of the
                        // settings return this printer.
                        var printerSettings = _settings.GetMobilePrinterSettings()
                                              ?? new MobilePrinterSettings() { ChartersPerLine = "32" };
                        printerSettings.SelectedAddress = _printer.Address;
                        printerSettings.SelectedName = _printer.Name;
                        _settings.SaveMobilePrinterSettings(printerSettings);

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Information(ex, "[Bluetooth:CheckAndConnect]");
                Crashes.TrackError(ex);
            }

            return false;
        }

        /// <summary>
        /// Writes, in order: initialise, code-page select, line feed, text, line feed, cut. It
        /// returns false without writing when IsReadyToPrint fails. Any write error is logged,
        /// tracked and rethrown as a new Exception carrying the original's ToString, so callers get
        /// an exception, not false.
        /// </summary>
        public bool PrintCheque(string text, int codePage)
        {
            try
            {
                if (IsReadyToPrint())
                {
                    _outputStream.Write(EscPosCommand.InitializePrinter, 0, EscPosCommand.InitializePrinter.Length);
                    _outputStream.Write(EscPosCommand.CP866(codePage), 0, EscPosCommand.CP866(codePage).Length);
                    _outputStream.Write(EscPosCommand.LineFeed, 0, EscPosCommand.LineFeed.Length);

                    // The text is encoded with CP866.GetBytes; the encoding runs once for the
                    // bytes and once more for the length.
                    _outputStream.Write(CP866.GetBytes(text), 0, CP866.GetBytes(text).Length);
                    _outputStream.Write(EscPosCommand.LineFeed, 0, EscPosCommand.LineFeed.Length);

                    _outputStream.Write(EscPosCommand.CutPaper, 0, EscPosCommand.CutPaper.Length);

                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[Bluetooth:PrintCheque] catch error");
                Crashes.TrackError(ex);

                throw new Exception(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// When the adapter is off or disabled but the socket still reports connected, the
        /// connection is cleaned and false is returned. Otherwise the result is true only for a
        /// non-null, connected socket on an enabled adapter with a writable output stream.
        /// </summary>
        public bool IsReadyToPrint()
        {
            if (!_adapter.IsEnabled || _adapter.State == State.Off)
            {
                if (_socket != null && _socket.IsConnected)
                {
                    CleanConnection();
                    return false;
                }
            }

            return _socket != null && _socket.IsConnected && _adapter.IsEnabled && _outputStream.CanWrite;
        }

        /// <summary>
        /// Applies the same UUID filter as CheckAndConnect and maps each device to the domain type.
        /// The list is empty when nothing matches.
        /// </summary>
        public List<Core.Domain.BluetoothDevice> GetBoundedDevices()
        {
            return _adapter.BondedDevices
                .Where(device => device.GetUuids() != null && device.GetUuids().Any(uuid => uuid.Uuid.Equals(_sspId)))
                .Select(device => new Core.Domain.BluetoothDevice
                {
                    Name = device.Name,
                    Address = device.Address,
                    IsPair = device.BondState == Bond.Bonded
                })
                .ToList();
        }

        /// <summary>
        /// Only a socket that reports connected is closed and nulled; a disconnected socket stays
        /// assigned. Errors are swallowed.
        /// </summary>
        public void CleanConnection()
        {
            try
            {
                if (_socket != null && _socket.IsConnected)
                {
                    _socket.OutputStream.Close();
                    _socket.InputStream.Close();
                    _socket.Close();
                    _socket = null;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The outcome of the request shows up later as a state broadcast in OnReceive. Exceptions
        /// are only tracked, not rethrown.
        /// </summary>
        public void EnableBluetooth()
        {
            try
            {
                _adapter.Enable();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public void DisableBluetooth()
        {
            try
            {
                _adapter.Disable();
            }
            catch
            {
                // ignored
            }
        }

        public bool IsBluetoothEnabled()
        {
            return _adapter.IsEnabled;
        }

        /// <summary>
        /// Adapter state changes publish BluetoothStateChangedMessage, and a switch to off also
        /// closes the socket. An ACL disconnect of any device, not only the printer, drops the
        /// socket. Exceptions are only tracked.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (BluetoothAdapter.ActionStateChanged.Equals(intent.Action))
                {
                    //BLE turned on
                    if (_adapter.State == State.On)
                    {
                        _messanger.Publish(new BluetoothStateChangedMessage(this) { Enabled = true });
                    }

                    //BLE Disable
                    if (_adapter.State == State.Off)
                    {
                        _messanger.Publish(new BluetoothStateChangedMessage(this) { Disabled = true });
                        if (_socket != null)
                        {
                            _socket.InputStream?.Close();
                            _socket.OutputStream?.Close();
                            _socket.Close();
                            _socket.Dispose();
                            _socket = null;
                        }
                    }
                }

                if (BluetoothDevice.ActionAclDisconnected.Equals(intent.Action) && _socket != null)
                {
                    _socket.InputStream.Close();
                    _socket.OutputStream.Close();
                    _socket.Close();
                    _socket.Dispose();
                    _socket = null;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
