/*
 * Talks to an ELM327 adapter over a serial port. The constructor is private, so OpenDeviceInternal
 * is the only way to get a device, and the device keeps its port until CloseDevice. Commands go
 * out as text ending in a carriage return, and each reply is read up to the adapter's '>' prompt.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using EvraNo.SerialPortLibrary;

namespace EvraNo.VehicleApi
{
    public class DeviceElm
    {
        SerialPort Port;

        DeviceElm(SerialPort port)
        {
            Port = port;
        }

        // Opens the first paired port that answers as an ELM327, with echo and linefeeds off; null when none does.
        public static DeviceElm OpenDeviceInternal()
        {
            foreach (string portId in SerialPort.GetPortIDs())
            {
                SerialPort port = new SerialPort();
                port.PortID = portId;
                port.Open();
                // A port that fails to open is skipped without a Close call.
                if (!port.IsOpen)
                    continue;

                DeviceElm device = new DeviceElm(port);
                device.WriteString("ATZ\r");
                // ATZ resets the adapter, and the banner must arrive within 2000 ms. A port that
                // gives any other reply is closed before the next one is tried.
                if (device.ReadLine(2000).Contains("ELM327"))
                {
                    device.WriteString("ATE0\r");
                    // The replies to ATE0 and ATL0 are read and dropped so they don't appear at
                    // the start of the caller's first ReadLine.
                    device.ReadLine(1000);
                    device.WriteString("ATL0\r");
                    device.ReadLine(1000);
                    return device;
                }
                device.CloseDevice();
            }
            return null;
        }

        public void WriteString(string text)
        {
            Port.Write(text);
        }

        // What the adapter sent up to and with its '>' prompt, or what came before the timeout.
        public string ReadLine(int timeout)
        {
            StringBuilder line = new StringBuilder();
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeout)
            {
                int value = Port.ReadByte();
                // A negative value is taken as "no byte yet", so the loop sleeps 10 ms and polls
                // again until the timeout runs out.
                if (value < 0)
                {
                    Thread.Sleep(10);
                    continue;
                }
                line.Append((char)value);
                if (value == '>')
                    break;
            }
            return line.ToString();
        }

        public void CloseDevice()
        {
            Port.Close();
        }
    }
}
