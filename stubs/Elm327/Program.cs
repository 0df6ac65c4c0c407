// Stand-in for an ELM327 OBD-II adapter (the real one is a Bluetooth device): serves its text protocol on a localhost TCP port.
// Usage: --port P [--protocol N (1-9, A-C)] [--stored CODES] [--pending CODES] [--permanent CODES], CODES like P0133,U0100 ("" = no codes).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Elm327
{
    public class Elm327Adapter
    {
        private TcpListener listener;
        private TcpClient current;
        private volatile bool stopped;
        private int protocol = 6;
        private readonly Dictionary<string, List<string>> codes = new Dictionary<string, List<string>>();

        public int Port { get; private set; }

        public static Elm327Adapter Start(string[] args)
        {
            Elm327Adapter adapter = new Elm327Adapter();
            int port = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--protocol": adapter.protocol = Convert.ToInt32(value, 16); break;
                    case "--stored": adapter.codes["03"] = ParseCodes(value); break;
                    case "--pending": adapter.codes["07"] = ParseCodes(value); break;
                    case "--permanent": adapter.codes["0A"] = ParseCodes(value); break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            if (args.Length % 2 != 0 || port < 0)
            {
                throw new ArgumentException("Usage: --port P [--protocol N] [--stored CODES] [--pending CODES] [--permanent CODES]");
            }
            adapter.listener = new TcpListener(IPAddress.Loopback, port);
            adapter.listener.Start();
            adapter.Port = ((IPEndPoint)adapter.listener.LocalEndpoint).Port;
            Thread thread = new Thread(adapter.Serve);
            thread.IsBackground = true;
            thread.Start();
            return adapter;
        }

        public void Stop()
        {
            stopped = true;
            listener.Stop();
            current?.Close();
        }

        private static List<string> ParseCodes(string text)
        {
            List<string> list = new List<string>();
            foreach (string code in text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                list.Add(code.ToUpperInvariant());
            }
            return list;
        }

        private void Serve()
        {
            while (!stopped)
            {
                try
                {
                    current = listener.AcceptTcpClient();
                    using (current)
                    {
                        Talk(current.GetStream());
                    }
                }
                catch (Exception)
                {
                    // stopped, or the connection dropped: the loop decides
                }
                current = null;
            }
        }

        private void Talk(NetworkStream stream)
        {
            bool echo = true;
            StringBuilder line = new StringBuilder();
            byte[] buffer = new byte[256];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    char c = (char)buffer[i];
                    if (c == '\n')
                    {
                        continue;
                    }
                    if (c != '\r')
                    {
                        line.Append(c);
                        continue;
                    }
                    string raw = line.ToString();
                    line.Clear();
                    string command = raw.Replace(" ", "").ToUpperInvariant();
                    if (command.Length == 0)
                    {
                        continue;
                    }
                    string reply = (echo ? raw + "\r" : "") + Answer(command, ref echo) + "\r\r>";
                    byte[] bytes = Encoding.ASCII.GetBytes(reply);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private string Answer(string command, ref bool echo)
        {
            switch (command)
            {
                case "ATZ": echo = true; return "ELM327 v1.5";
                case "ATE0": echo = false; return "OK";
                case "ATE1": echo = true; return "OK";
                // The protocol number always gets an A in front here, so after --protocol 6 this
                // answers A6. A real ELM327 adds the A only when it picked the protocol
                // automatically, and would answer 6.
                case "ATDPN": return "A" + protocol.ToString("X");
                // This is a fixed reply whatever codes or protocol are set, whereas a real adapter
                // passes on what the vehicle reports.
                case "0100": return "41 00 BE 3F A8 13";
            }
            // Every other AT command gets OK here. A real ELM327 answers ? to commands it does not
            // know, and returns data for some of them, such as ATRV with the battery voltage.
            if (command.StartsWith("AT"))
            {
                return "OK";
            }
            if (command == "03" || command == "07" || command == "0A")
            {
                return codes.TryGetValue(command, out List<string> list) ? Encode("4" + command[1], list) : "NO DATA";
            }
            return "?";
        }

        private string Encode(string service, List<string> list)
        {
            List<string> bytes = new List<string>();
            foreach (string code in list)
            {
                int first = ("PCBU".IndexOf(code[0]) << 6) | ((code[1] - '0') << 4) | Convert.ToInt32(code.Substring(2, 1), 16);
                bytes.Add(first.ToString("X2"));
                bytes.Add(code.Substring(3, 2));
            }
            List<string> lines = new List<string>();
            if (protocol >= 6)
            {
                bytes.InsertRange(0, new[] { service, list.Count.ToString("X2") });
                if (bytes.Count <= 7)
                {
                    return string.Join(" ", bytes);
                }
                lines.Add(bytes.Count.ToString("X3"));
                lines.Add("0: " + string.Join(" ", bytes.GetRange(0, 6)));
                while ((bytes.Count - 6) % 7 != 0)
                {
                    bytes.Add("00");
                }
                for (int start = 6; start < bytes.Count; start += 7)
                {
                    lines.Add((((start - 6) / 7 + 1) % 16).ToString("X") + ": " + string.Join(" ", bytes.GetRange(start, 7)));
                }
                return string.Join("\r", lines);
            }
            while (bytes.Count == 0 || bytes.Count % 6 != 0)
            {
                bytes.Add("00");
            }
            for (int start = 0; start < bytes.Count; start += 6)
            {
                lines.Add(service + " " + string.Join(" ", bytes.GetRange(start, 6)));
            }
            return string.Join("\r", lines);
        }

        public static void Main(string[] args)
        {
            Elm327Adapter adapter = Start(args);
            Console.WriteLine("ELM327 stand-in listening on 127.0.0.1:" + adapter.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
