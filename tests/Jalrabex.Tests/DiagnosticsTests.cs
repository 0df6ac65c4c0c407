using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Elm327;
using Xamarin.Forms;
using Xunit;

namespace Jalrabex.Tests
{
    public class DiagnosticsTests
    {
        // Taps Read Codes on the Diagnostics tab and gives the Pending, Stored and Permanent labels once it is done.
        static string[] ReadCodes(ContentPage page)
        {
            ToolbarItem readCodes = page.ToolbarItems.Single();
            readCodes.Command.Execute(null);
            // Polls every 10 ms, for about 30 s at most, until the command can run again, which
            // marks the read as finished.
            TestApp.WaitFor(() => readCodes.Command.CanExecute(null));
            Assert.Equal("Read Codes", readCodes.Text);
            List<string> texts = TestApp.Texts(page);
            return new[] { texts[2], texts[4], texts[6] };
        }

        static ContentPage StartWithAdapter(params string[] arguments)
        {
            Elm327Adapter adapter = Elm327Adapter.Start(arguments);
            // Port 0 lets the system choose a free port, and adapter.Port gives the one actually
            // bound.
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "00:11:22:33:44:55=" + adapter.Port);
            return TestApp.Tab(TestApp.Start(), "Diagnostics");
        }

        [Fact]
        public void ReadsCodesFromCanFramesTwiceInARow()
        {
            // On protocol 6 the stored codes encode to the eight bytes 43 03 01 33 C1 00 92 34,
            // too many for one frame. They are sent as 008, then 0: 43 03 01 33 C1 00, then 1: 92
            // 34 00 00 00 00 00. Without --permanent the reply is NO DATA, shown as No codes.
            ContentPage page = StartWithAdapter("--port", "0", "--protocol", "6", "--stored", "P0133,U0100,B1234", "--pending", "P0300");

            Assert.Equal(new[] { "P0300", "P0133 U0100 B1234", "No codes" }, ReadCodes(page));
            Assert.Equal(new[] { "P0300", "P0133 U0100 B1234", "No codes" }, ReadCodes(page));
        }

        [Fact]
        public void ReadsCodesFromAnOlderProtocol()
        {
            // Protocol 3 is not CAN, so the codes' eight bytes are padded to twelve and sent as
            // two lines, each starting with 43. An empty --permanent list gives 4A and six zero
            // bytes, which still reads as No codes.
            ContentPage page = StartWithAdapter("--port", "0", "--protocol", "3", "--stored", "P0133,U0100,B1234,C0035", "--pending", "P0300", "--permanent", "");

            Assert.Equal(new[] { "P0300", "P0133 U0100 B1234\nC0035", "No codes" }, ReadCodes(page));

            page = StartWithAdapter("--port", "0", "--protocol", "5", "--stored", "P0133,U0100", "--pending", "P0300");
            Assert.Equal(new[] { "P0300", "P0133 U0100", "No codes" }, ReadCodes(page));
        }

        [Fact]
        public void ReadsMoreThanTenFramesOnAProtocolNumberedWithALetter()
        {
            // These are 34 codes, P0101 to P0134. With 43 and the count 22 that makes 70 bytes: a
            // first frame of six bytes and ten frames of seven, the last one labelled A. Protocol
            // B (11) counts as CAN.
            string[] stored = Enumerable.Range(101, 34).Select(number => "P0" + number).ToArray();
            ContentPage page = StartWithAdapter("--port", "0", "--protocol", "B", "--stored", string.Join(",", stored), "--pending", "P0300");

            // The label breaks its list after every third code.
            string expected = string.Join("\n", stored.Chunk(3).Select(line => string.Join(" ", line)));
            Assert.Equal(new[] { "P0300", expected, "No codes" }, ReadCodes(page));
        }

        [Fact]
        public void AnAdapterThatDropsTheConnectionShowsACommunicationError()
        {
            // Answers up to 0100, then drops the connection.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    string command = "";
                    while (command != "0100")
                    {
                        command = "";
                        for (int value = stream.ReadByte(); value != '\r'; value = stream.ReadByte())
                            command += value == '\n' ? "" : (char)value;
                        string answer = command == "ATZ" ? "ELM327 v1.5" : command == "0100" ? "41 00 BE 3F A8 13" : "OK";
                        stream.Write(Encoding.ASCII.GetBytes(answer + "\r\r>"));
                    }
                }
                listener.Stop();
            });
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "00:11:22:33:44:55=" + ((IPEndPoint)listener.LocalEndpoint).Port);
            ContentPage page = TestApp.Tab(TestApp.Start(), "Diagnostics");

            Assert.Equal(new[] { "Communication error", "Communication error", "Communication error" }, ReadCodes(page));
        }

        [Fact]
        public void ShowsACommunicationErrorWithoutAnAdapter()
        {
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "");
            ContentPage page = TestApp.Tab(TestApp.Start(), "Diagnostics");
            Assert.Equal(new[] { "Communication error", "Communication error", "Communication error" }, ReadCodes(page));

            Elm327Adapter adapter = Elm327Adapter.Start(new[] { "--port", "0" });
            adapter.Stop();
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", "00:11:22:33:44:55=" + adapter.Port);
            Assert.Equal(new[] { "Communication error", "Communication error", "Communication error" }, ReadCodes(page));
        }
    }
}
