using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Elm327;
using EvraNo.SerialPortLibrary;
using Xunit;

namespace Jalrabex.Tests
{
    public class SerialPortTests
    {
        [Fact]
        public void TalksToTheAdapterOfTheBondedDevice()
        {
            Elm327Adapter adapter = Elm327Adapter.Start(new[] { "--port", "0", "--stored", "P0133" });
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "00:11:22:33:44:55=" + adapter.Port);
            try
            {
                Assert.Equal(new[] { "00:11:22:33:44:55" }, SerialPort.GetPortIDs());
                SerialPort port = new SerialPort { PortID = "00:11:22:33:44:55" };
                port.Open();
                Assert.True(port.IsOpen);
                // Before anything is sent, no bytes are waiting and ReadByte returns -1 at once
                // rather than blocking.
                Assert.Equal(0, port.BytesToRead);
                Assert.Equal(-1, port.ReadByte());

                port.Write("ATZ\r");
                TestApp.WaitFor(() => port.BytesToRead >= 1);
                StringBuilder answer = new StringBuilder();
                byte[] buffer = new byte[4];
                // Mixes single-byte and four-byte reads until the prompt arrives; a Read that
                // returns 0 appends nothing.
                while (!answer.ToString().EndsWith(">"))
                {
                    int value = port.ReadByte();
                    if (value >= 0)
                        answer.Append((char)value);
                    answer.Append(Encoding.ASCII.GetString(buffer, 0, port.Read(buffer, 0, buffer.Length)));
                }
                Assert.Contains("ELM327 v1.5", answer.ToString());

                port.Close();
                Assert.False(port.IsOpen);
            }
            finally
            {
                adapter.Stop();
            }
        }

        [Fact]
        public void OpenWithNothingListeningLeavesThePortClosed()
        {
            // Binding to port 0 and stopping at once yields a port with no listener.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "00:11:22:33:44:55=" + port);

            SerialPort serialPort = new SerialPort { PortID = "00:11:22:33:44:55" };
            serialPort.Open();

            // Open must not throw when the connection is refused; the failure shows only as a port
            // that stays closed.
            Assert.False(serialPort.IsOpen);
            Assert.Equal(-1, serialPort.ReadByte());
        }
    }
}
