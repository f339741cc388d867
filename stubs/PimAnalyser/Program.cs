// Stand-in for the instruments WELTEZO.exe measures with, on loopback: a PIM analyser of the PPL
// kind (the program's TCP link, "ip:port" in the config's PPLDevices) and, on a second port, the
// external spectrum analyser (SCPI over TCP, the config's CurrentSA). Each connection is served
// on its own thread; every connection to one port talks to the same instrument state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PimAnalyser
{
    /// <summary>
    /// Parses the options in pairs into a PIM device and, when --sa-port is given, a spectrum
    /// analyser that shares --sn, --firmware and --imp-delay and takes --imp when --sa-imp is
    /// absent. Bad options print the usage and return 2, and a port that cannot be bound returns 1.
    /// Each listener on loopback accepts connections on a background thread and serves each client
    /// on a thread of its own. Serve cuts the ASCII stream at every CR or LF, so CR LF also yields
    /// an empty piece that Reply skips. Reply passes each trimmed line to that instrument's Answer
    /// and writes back any reply that is not null, while the main thread sleeps forever.
    /// </summary>
    static class Program
    {
        const string Usage =
            "usage: mono PimAnalyser.exe --port N [--sa-port N] [--imp MIN,MAX] [--sa-imp MIN,MAX]\n" +
            "         [--type IM-1822] [--sn TEXT] [--name TEXT] [--firmware TEXT] [--bands ID,ID,...]\n" +
            "         [--rf-ports N] [--imp-delay MS]\n" +
            "  --port       PIM analyser port on 127.0.0.1 (the PPLDevices entry \"127.0.0.1:N\")\n" +
            "  --sa-port    spectrum analyser port on 127.0.0.1 (CurrentSA address); none when left out\n" +
            "  --imp        range of each IMP reading in dBm (default -120,-100)\n" +
            "  --sa-imp     range of each marker reading of the spectrum analyser (default: --imp)\n" +
            "  --type       IM-0710, IM-1822, IM-2127, IM-3436, IM-0722 or IM-0310 (default IM-1822)\n" +
            "  --sn, --name serial number and equipment name, up to 11 characters\n" +
            "               (defaults PPL00000001, PIMAnalyser)\n" +
            "  --firmware   up to 5 characters (default 6.26)\n" +
            "  --bands      active band IDs 0..15, the first is the current band (default 0,1,...,15)\n" +
            "  --rf-ports   RF ports that PORT n accepts, 1..N (default 1)\n" +
            "  --imp-delay  milliseconds taken by each IMP reading and each sweep (:INIT) of the\n" +
            "               spectrum analyser (default 100)";

        static int Main(string[] args)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var options = new Dictionary<string, string>
            {
                { "--port", null }, { "--sa-port", null }, { "--imp", "-120,-100" }, { "--sa-imp", null },
                { "--type", "IM-1822" }, { "--sn", "PPL00000001" }, { "--name", "PIMAnalyser" },
                { "--firmware", "6.26" }, { "--bands", "0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15" },
                { "--rf-ports", "1" }, { "--imp-delay", "100" }
            };
            PimDevice pim;
            SpectrumAnalyser sa = null;
            int port, saPort = 0;
            try
            {
                if (args.Length == 0 || args.Length % 2 != 0)
                    throw new ArgumentException("options come as pairs: --name value");
                for (int i = 0; i < args.Length; i += 2)
                {
                    if (!options.ContainsKey(args[i]))
                        throw new ArgumentException("unknown option " + args[i]);
                    options[args[i]] = args[i + 1];
                }
                if (options["--port"] == null)
                    throw new ArgumentException("--port is required");
                port = ParsePort(options["--port"]);
                double[] imp = ParseRange(options["--imp"]);
                int impDelay = int.Parse(options["--imp-delay"]);
                pim = new PimDevice(options["--type"], options["--sn"], options["--name"], options["--firmware"],
                    ParseBands(options["--bands"]), int.Parse(options["--rf-ports"]), imp, impDelay);
                if (options["--sa-port"] != null)
                {
                    saPort = ParsePort(options["--sa-port"]);
                    sa = new SpectrumAnalyser(options["--sn"], options["--firmware"],
                        options["--sa-imp"] == null ? imp : ParseRange(options["--sa-imp"]), impDelay);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine("PimAnalyser: " + e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            try
            {
                Listen(port, pim.Answer, "PIM");
                Console.WriteLine("PimAnalyser: PIM analyser " + options["--type"] + " on 127.0.0.1:" + port);
                if (sa != null)
                {
                    Listen(saPort, sa.Answer, "SA");
                    Console.WriteLine("PimAnalyser: spectrum analyser on 127.0.0.1:" + saPort);
                }
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("PimAnalyser: " + e.Message);
                return 1;
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static int ParsePort(string text)
        {
            int port = int.Parse(text);
            if (port < 1 || port > 65535)
                throw new ArgumentException("port out of range: " + text);
            return port;
        }

        static double[] ParseRange(string text)
        {
            string[] parts = text.Split(',');
            if (parts.Length != 2)
                throw new ArgumentException("a range is MIN,MAX: " + text);
            double min = double.Parse(parts[0], CultureInfo.InvariantCulture);
            double max = double.Parse(parts[1], CultureInfo.InvariantCulture);
            // The IMP reply carries the level in seven characters, sign and three integer digits.
            if (min > max || min <= -1000 || max >= 1000)
                throw new ArgumentException("a range is MIN,MAX with MIN <= MAX, within -999.99..999.99: " + text);
            return new[] { min, max };
        }

        static List<int> ParseBands(string text)
        {
            var bands = new List<int>();
            foreach (string part in text.Split(','))
            {
                int id = int.Parse(part);
                if (id < 0 || id > 15)
                    throw new ArgumentException("band IDs are 0..15: " + text);
                bands.Add(id);
            }
            return bands;
        }

        static void Listen(int port, Func<string, string> answer, string label)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, answer, label)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>
        /// Reads ASCII text, takes each line (ended by CR, LF or CR LF; the rest when the peer stops
        /// sending) as one message and writes the instrument's reply to it in one piece, as the
        /// program's TCP link reads one reply per receive.
        /// </summary>
        static void Serve(TcpClient client, Func<string, string> answer, string label)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[4096];
                    string pending = "";
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        pending += Encoding.ASCII.GetString(buffer, 0, count);
                        int end;
                        while ((end = pending.IndexOfAny(new[] { '\r', '\n' })) >= 0)
                        {
                            Reply(stream, answer, pending.Substring(0, end), label);
                            pending = pending.Substring(end + 1);
                        }
                    }
                    Reply(stream, answer, pending, label);
                }
                catch (IOException)
                {
                    // The peer closed or reset the connection: nothing is left to answer.
                }
            }
        }

        static void Reply(NetworkStream stream, Func<string, string> answer, string message, string label)
        {
            message = message.Trim();
            if (message.Length == 0)
                return;
            string reply = answer(message);
            Console.WriteLine(label + " <- " + message + (reply == null ? "" : "  -> " + reply.TrimEnd('\r', '\n')));
            if (reply != null)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
