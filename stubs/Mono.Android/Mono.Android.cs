// Stand-in for Xamarin.Android's Mono.Android, which can't be had here: only what Jalrabex calls.
// Bluetooth: the bonded devices come from the setting BLUETOOTH_BONDED, "ADDRESS=PORT[,ADDRESS=PORT...]";
// a device's RFCOMM socket is a TCP connection to that port on localhost, whose stream, as Android's, can't seek.
// Activities: their assets are the files in the Assets folder beside the activity's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

namespace Java.Util
{
    public class UUID
    {
        public Guid Value { get; private set; }

        public static UUID FromString(string uuid)
        {
            return new UUID { Value = Guid.Parse(uuid) };
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        /// <summary>
        /// This stub always gives an adapter, whereas Android's DefaultAdapter is null on a device
        /// without Bluetooth.
        /// </summary>
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                List<BluetoothDevice> devices = new List<BluetoothDevice>();
                string bonded = Environment.GetEnvironmentVariable("BLUETOOTH_BONDED") ?? "";
                foreach (string entry in bonded.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    string[] parts = entry.Split('=');
                    devices.Add(new BluetoothDevice(parts[0], int.Parse(parts[1])));
                }
                return devices;
            }
        }
    }

    public class BluetoothDevice
    {
        readonly int port;

        public BluetoothDevice(string address, int port)
        {
            Address = address;
            this.port = port;
        }

        public string Address { get; private set; }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid)
        {
            // The uuid is ignored, and the port from BLUETOOTH_BONDED alone decides where the
            // socket connects. Android uses the uuid to find the service on the remote device.
            return new BluetoothSocket(port);
        }
    }

    public class BluetoothSocket
    {
        readonly int port;
        Socket socket;
        NetworkStream stream;

        public BluetoothSocket(int port)
        {
            this.port = port;
        }

        public bool IsConnected
        {
            get { return socket != null && socket.Connected; }
        }

        public Stream InputStream
        {
            get { return stream; }
        }

        public Stream OutputStream
        {
            get { return stream; }
        }

        public void Connect()
        {
            Socket connecting = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                connecting.Connect("127.0.0.1", port);
            }
            catch (SocketException ex)
            {
                connecting.Dispose();
                throw new Java.IO.IOException("read failed, socket might closed or timeout", ex);
            }
            socket = connecting;
            stream = new NetworkStream(socket, true);
        }

        public void Close()
        {
            if (socket != null)
            {
                socket.Close();
            }
        }
    }

    public static class StreamExtensions
    {
        public static bool IsDataAvailable(this Stream stream)
        {
            return ((NetworkStream)stream).DataAvailable;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Android.Content.Res.AssetManager Assets { get; protected set; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        readonly string folder;

        public AssetManager(string folder)
        {
            this.folder = folder;
        }

        public Stream Open(string fileName)
        {
            // A missing asset throws System.IO.FileNotFoundException here, where Android throws
            // Java.IO.FileNotFoundException.
            return File.OpenRead(Path.Combine(folder, fileName));
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Android.Content.Context
    {
        public Activity()
        {
            Assets = new Android.Content.Res.AssetManager(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Assets"));
            // Each new activity becomes Application.Context here, whereas Android's is the one
            // application context, not an activity.
            Application.Context = this;
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }

    public class Application : Android.Content.Context
    {
        public static Android.Content.Context Context { get; internal set; }
    }
}

// Namespaces that the project's using lines name and nothing here uses.
namespace Android.Runtime
{
    class Unused
    {
    }
}

namespace Android.Views
{
    class Unused
    {
    }
}

namespace Android.Widget
{
    class Unused
    {
    }
}
