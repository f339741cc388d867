using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using IPIM;
using OBTAFEN.API;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.TaskEngine;
using Xunit;

namespace Tests
{
    /// <summary>The PIM analyser stand-in (stubs/PimAnalyser) on a free loopback port, readings -120..-100 dBm.</summary>
    public sealed class Analyser : IDisposable
    {
        private readonly Process process;

        public Analyser() : this("") { }

        /// <summary>With more stand-in options, e.g. "--rf-ports 4".</summary>
        internal Analyser(string options)
        {
            Port = FreePort();
            // tests/bin/<Configuration>/net48 -> stubs/PimAnalyser/bin/<Configuration>/net48
            var bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            string exe = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs/PimAnalyser/bin", bin.Parent.Name, "net48/PimAnalyser.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {Port} --imp-delay 0 --imp -120,-100 {options}")
            { UseShellExecute = false, RedirectStandardOutput = true });
            process.BeginOutputReadLine(); // its log of the exchanges is dropped
            for (var until = DateTime.Now.AddSeconds(20); !Answers() && DateTime.Now < until;)
                Thread.Sleep(100);
        }

        public int Port { get; }
        public string Address => "127.0.0.1:" + Port;

        private bool Answers()
        {
            try { new TcpClient("127.0.0.1", Port).Close(); return true; } catch (SocketException) { return false; }
        }

        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }

    /// <summary>Scan and initialisation through the task engine (tasks built and run as FormBase.StartTask does), and
    /// remote instructions through the parser, against the stand-in named in the config's PPLDevices.</summary>
    public class AnalyserTests : IClassFixture<Analyser>, IDisposable
    {
        private readonly Analyser analyser;

        public AnalyserTests(Analyser analyser)
        {
            this.analyser = analyser;
            TestSetup.Start(analyser);
        }

        public void Dispose()
        {
            DevicePool.Clear();
            TestConfig.Defaults();
        }

        [Fact]
        public void Scan_Drops_An_Address_That_Does_Not_Answer()
        {
            string silent = "127.0.0.1:" + Analyser.FreePort();
            TestConfig.Load(dev => dev.Element("PPLDevices").ReplaceAll(new XElement("Device", silent)));
            Assert.Equal("", TestSetup.Run(new ScanDevice()).Result);
            Assert.DoesNotContain(silent, DevicePool.COMs);
            Assert.Null(TestConfig.Sm.DevCfg.GetDeviceInfo(silent));
        }

        /// <summary>Scan, then take the one device found as FormMain.BindActivePIMDev does, and initialise it.</summary>
        [Fact]
        public void Initialize_Reads_The_Identity_And_Settings_Of_The_Analyser()
        {
            TestSetup.Run(new ScanDevice());
            var cfg = TestConfig.Sm.DevCfg;
            cfg.F1ComPortId = cfg.F2ComPortId = cfg.RXComPortId = analyser.Address;
            var commands = new List<Protocol.CmdExecRes>();
            Assert.Equal("Initialize complete.", TestSetup.Run(new Initialize(cfg.ComPortFromUserInit), null, (c, t) => commands.Add(c)).Message);
            Assert.All(commands, c => Assert.True(c.Status, c.CmdText + " -> " + c.CmdRespText));
            var dev = cfg.GetDeviceInfo(analyser.Address);
            Assert.Equal("IM-1822 PPL00000001 6.26 DCS1800 True", $"{dev.DeviceType} {dev.SerialNo} {dev.Firmware} {dev.Band} {dev.IsPPLDevice}");
        }

        [Fact]
        public void Remote_Unknown_Instruction_Is_Denied()
        {
            using (var remote = new RemoteClient())
            {
                Assert.Throws<SetupTaskException>(() => remote.Ask("pim:colour red"));
                Assert.Equal("[NOPORT, \"pim:colour red\", \"unknown instruction\"][NOPORT, \"pim:colour red\", deny]", remote.Read());
            }
        }
    }

    /// <summary>A connected loopback socket pair; the parser answers on the server end, as PIMServer hands it over.</summary>
    internal sealed class RemoteClient : IDisposable
    {
        private readonly IPIMSessionEngine engine = new WELTEZOEngine(null, null, r => { }, (c, t) => { }, null);
        private readonly Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { ReceiveTimeout = 5000 };
        private readonly Socket server;

        public RemoteClient()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            client.Connect(listener.LocalEndpoint);
            server = listener.AcceptSocket();
            listener.Stop();
        }

        /// <summary>Parses the text lower-cased, as PIMServer does, and returns what the client received.</summary>
        public string Ask(string text)
        {
            engine.InstructionParser(server, text.ToLower());
            return Read();
        }

        /// <summary>The parser has sent its replies before it returns: all of them are waiting here.</summary>
        public string Read()
        {
            Thread.Sleep(100);
            var buffer = new byte[4096];
            return Encoding.ASCII.GetString(buffer, 0, client.Receive(buffer));
        }

        public void Dispose()
        {
            server.Close();
            client.Close();
        }
    }
}
