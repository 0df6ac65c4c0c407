/*
 * Presents an Android Bluetooth RFCOMM link as a serial port. Open drops any earlier socket, looks
 * through the bonded devices for one whose address equals PortID, connects an RFCOMM socket for
 * the UUID and keeps that socket's input and output streams. The read members check whether data
 * is available before reading, and they return 0 or -1 when there is no socket, no data or an I/O
 * error. All writes go through the offset/count overload, which does nothing while disconnected
 * and rethrows Java I/O errors as System.IO.IOException.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android.Bluetooth;
using EvraNo.SerialPortLibrary.Abstractions;

namespace EvraNo.SerialPortLibrary {
    /// <summary>
    /// Android serial bluetooth library
    /// </summary>
    public class SerialPortLibraryImplementation : ISerialPortLibrary {
        #region Properties
        /// <summary>
        /// The default adapter supplies the bonded-device list that both GetPortIDs and Open walk.
        /// </summary>
        BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
        /// <summary>
        /// Null before Open, after Close and after a failed connect; IsOpen, BytesToRead, the reads
        /// and the writes check it before using the streams.
        /// </summary>
        BluetoothSocket _socket;
        System.IO.Stream outStream;
        System.IO.Stream inStream;

        public String PortID { get; set; }
        public String UUID { get; set; }

        public Boolean IsOpen {
            get {
                if (_socket == null)
                    return false;
                return _socket.IsConnected; }
        }

        public Int32 BaudRate { get; set; }
        
        /// <summary>
        /// If the stream can report a length, that length is returned; otherwise 1 means only that
        /// some data is waiting, so this is a lower bound rather than an exact count.
        /// </summary>
        public Int32 BytesToRead {
            get {
                if (_socket != null && inStream.IsDataAvailable()) {
                    if (inStream.CanSeek && inStream.Length > 0) {
                        return (Int32)inStream.Length;
                    } else {
                        return 1;
                    }
                } else {
                    return 0;
                }
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// The IDs are the addresses of the bonded devices, which are the same strings Open
        /// compares PortID against.
        /// </summary>
        public string[] GetPortIDs() {
            List<string> devPorts = new List<string>();
            foreach (BluetoothDevice bondedDevice in adapter.BondedDevices) {
                devPorts.Add(bondedDevice.Address);
            }
            return devPorts.ToArray();
        }

        /// <summary>
        /// Java I/O errors from closing are swallowed, so Open can call this first and also on its
        /// failure path; the socket reference is cleared either way.
        /// </summary>
        public void Close()  {
            try   {
                if (_socket != null)
                    _socket.Close();
            }
            catch (Java.IO.IOException ex) { }
            _socket = null;
        }

        /// <summary>
        /// The address match is an exact string comparison. If no device matches, or the connect
        /// throws an I/O error, the socket stays null and IsOpen reports false without any
        /// exception reaching the caller.
        /// </summary>
        public void Open() {
            Close();
            foreach (BluetoothDevice bondedDevice in adapter.BondedDevices) {
                if (bondedDevice.Address == PortID) {
                    try {
                        // Get an output stream for the RFCOMM socket
                        _socket = bondedDevice.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(UUID));
                        _socket.Connect();
                        outStream = _socket.OutputStream;
                        inStream = _socket.InputStream;
                    }
                    catch (Java.IO.IOException ex) { Close(); }
                }
            }
        }

        /// <summary>
        /// Checks for available data so the call does not wait; 0 covers no socket, no data and an
        /// I/O error alike.
        /// </summary>
        public Int32 Read(Byte[] buffer, Int32 offset, Int32 count) {
            try {
                if (_socket != null) {
                    if (inStream.IsDataAvailable()) {
                        return inStream.Read(buffer, offset, count);
                    }
                }
            } catch (Java.IO.IOException ex) {}
            return 0;
        }

        /// <summary>
        /// Returns -1 for no socket, no data or an I/O error, so callers cannot tell those cases
        /// apart from the result.
        /// </summary>
        public Int32 ReadByte() {
            try {
                if (_socket != null) {
                    if (inStream.IsDataAvailable()) {
                        return inStream.ReadByte();
                    }
                }
            } catch (Java.IO.IOException ex) { }
            return -1;
        }

        /// <summary>
        /// Encodes as UTF-8, so the text "é" is sent as two bytes.
        /// </summary>
        public void Write(String text) {
            Write(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public void Write(byte[] data) {
            Write(data, 0, data.Length);
        }

        /// <summary>
        /// When the socket is null or disconnected the data is dropped silently; only a failure
        /// during the write itself surfaces, as an IOException that wraps the Java exception.
        /// </summary>
        public void Write(Byte[] buffer, Int32 offset, Int32 count) {
            try {
                if ((_socket != null) && (_socket.IsConnected)) {
                    outStream.Write(buffer, offset, count);
                }
            } catch (Java.IO.IOException ex) { throw new IOException(ex.Message, ex); }
        }
        #endregion
    }
}
