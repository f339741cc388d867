/*
 * Tests remote control of the analyser through PIMServer over TCP, after every test has run the
 * scan and the initialisation against the Analyser fixture. Serve writes the port into an ini
 * file, starts the server, connects the requested number of sockets, hands them to the test body
 * and then tears everything down. Ask sends one CRLF-terminated command and reads until an end
 * mark arrives. The RemoteClient tests expect Ask to throw SetupTaskException on a denied command,
 * and Read to return the pending error and deny replies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IPIM;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using OBTAFEN.Platform.TaskEngine;
using WELTEZOServer;
using Xunit;

namespace Tests
{
    /// <summary>Remote control after the scan and the initialisation the program runs at start, against the stand-in named in
    /// the config's PPLDevices: through PIMServer over TCP, and through the parser as PIMServer hands it the text.</summary>
    public class RemoteTests : IClassFixture<Analyser>, IDisposable
    {
        private readonly Analyser analyser;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a fresh scan
        /// followed by Initialize; the Initialize argument is read from the config only after
        /// ScanDevice has finished.
        /// </summary>
        public RemoteTests(Analyser analyser)
        {
            this.analyser = analyser;
            TestSetup.Start(analyser);
            TestSetup.Run(new ScanDevice());
            TestSetup.Run(new Initialize(TestConfig.Sm.DevCfg.ComPortFromUserInit));
        }

        /// <summary>
        /// Empties the device pool and restores the config defaults, so the next test's scan and
        /// any port it chooses start over.
        /// </summary>
        public void Dispose()
        {
            DevicePool.Clear();
            TestConfig.Defaults();
        }

        [Fact]
        public void Frequency_Sweep_Started_Through_The_Server_Sends_Back_Every_Reading()
        {
            Serve(c =>
            {
                string dev = analyser.Address;
                // Each reply has the form [port, "command", result]; because Ask stops at the
                // first "]", this reads exactly the single port reply.
                Assert.Equal("[" + dev + ", \"port " + dev + "\", ok]", Ask(c[0], "port " + dev, "]"));
                // A sweep sends many replies, and the last of them echoes "run", so reading
                // continues until that quoted word appears.
                string replies = Ask(c[0], "sweep:freq", "\"run\"");

                var sm = TestConfig.Sm;
                // The expected capture frequencies come from the same parameter generation the
                // task uses, fed with the current sweep and band settings; only the first
                // parameter set's nodes are used.
                var nodes = new TaskParameter().GenerateParamOfPIM(sm.GetCurrentSweepPara(), TaskType.PIM_FREQ, sm.GetCurrentBandSweepPara())[0].PimNodes;
                // [^\]]* keeps each match inside one bracketed #IMP? reply, and the match also
                // requires Power:43 and Count:0; group 1 is the capture frequency and group 2 the
                // level.
                var readings = Regex.Matches(replies, @"\[" + Regex.Escape(dev) + @", ""#IMP\?"", [^\]]*Capture:([-.0-9]+), Lvl:([-.0-9]+), Power:43, Count:0\]").Cast<Match>().ToList();
                // Sequence equality is checked element by element, so every node must be reported
                // exactly once and in node order.
                Assert.Equal(nodes.Select(n => n.FCapture), readings.Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)));
                // Every reported level must lie in the range -120 to -100, inclusive.
                Assert.All(readings, m => Assert.InRange(double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), -120, -100));
                Assert.EndsWith("[" + dev + ", \"run\", \"Task complete.\"]", replies);
            });
        }

        [Fact]
        public void MultiSweep_Started_Through_The_Server_Runs_Each_Line_The_Window_Lets_Go_On()
        {
            var lines = DeviceTests.TwoLines();
            lines.MSweepItems.Reverse(); // ends in DCS1800, where the other tests find the shared stand-in
            // Receives the band of each line at which the task stops in the Wait state.
            var checkedLines = new List<string>();
            // FormMain's line check answered Yes: the window lets its task go on
            Serve(c =>
            {
                // The echoed command comes back in lower case ("port msweep") even though "port
                // MSweep" was sent.
                Assert.Equal("[MSweep, \"port msweep\", ok]", Ask(c[0], "port MSweep", "]"));
                Assert.Equal("[MSweep, \"pim:msweep ms\", ok]", Ask(c[0], "pim:msweep MS", "]"));
                string replies = Ask(c[0], "sweep:freq", "\"run\"");

                // The expected captures are the nodes of all lines, concatenated in line order.
                var nodes = new TaskParameter().GenerateMSweepParamOfPIM(lines).SelectMany(p => p.PimNodes);
                var readings = Regex.Matches(replies, @"\[MSweep, ""#IMP\?"", [^\]]*Capture:([-.0-9]+), ").Cast<Match>();
                Assert.Equal(nodes.Select(n => n.FCapture), readings.Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)));
                // The lines were reversed above, so the task stops first at P2 and then at P1.
                Assert.Equal(new[] { "P2", "P1" }, checkedLines);
                Assert.EndsWith("[MSweep, \"run\", \"Task complete.\"]", replies);
            }, 1, r => { if (r.TaskState == TaskState.Wait) { checkedLines.Add(r.Para.Band); Program.MainForm.task.Continute(); } });
        }

        [Fact]
        public void Frequency_Sweep_Asked_After_The_Time_Sweep_Was_Set_Sweeps_The_Band()
        {
            Serve(c =>
            {
                string dev = analyser.Address;
                Ask(c[0], "port " + dev, "]");
                // Setting the sweep type to 2tone is accepted, and the following sweep:freq still
                // has to sweep the band.
                Assert.Equal("[" + dev + ", \"sweep:type 2tone\", ok]", Ask(c[0], "sweep:type 2tone", "]"));
                string replies = Ask(c[0], "sweep:freq", "\"run\"");

                // The expected nodes are computed for the band set in F1Band.
                var nodes = new TaskParameter().CalPimFreqNodes(TestConfig.Sm.GetCurrentSweepPara(), TestConfig.Sm.DevCfg.F1Band);
                var readings = Regex.Matches(replies, @"""#IMP\?"", [^\]]*Capture:([-.0-9]+), ").Cast<Match>();
                Assert.Equal(nodes.Select(n => n.FCapture), readings.Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)));
            });
        }

        [Fact]
        public void Clients_Sending_At_The_Same_Moment_Get_Their_Own_Replies()
        {
            Serve(c =>
            {
                // Twenty rounds give the two clients repeated chances to send at the same moment.
                for (int i = 0; i < 20; i++)
                {
                    // The second client asks on a pool thread while the first client asks on this
                    // thread; Result waits for that reply.
                    var other = System.Threading.Tasks.Task.Run(() => Ask(c[1], "port?", "]"));
                    Assert.StartsWith("[NOPORT, \"devs?\", ", Ask(c[0], "devs?", "]"));
                    // Both replies echo their own command, so neither client receives the other
                    // client's answer.
                    Assert.Equal("[NOPORT, \"port?\", \"NOPORT\"]", other.Result);
                }
            }, 2);
        }

        /// <summary>Serves remote control through PIMServer on a free port, as the window starts it, to the given number
        /// of connected clients; the window's part in the tasks is onTask's and onCommand's.</summary>
        internal static void Serve(Action<Socket[]> use, int clients = 1, TaskEventHandler onTask = null, CommandEventHandler onCommand = null)
        {
            // The server is told this port through the ini file written beside the current
            // directory, and the sockets connect to it.
            int port = Analyser.FreePort();
            string ini = Path.Combine(Environment.CurrentDirectory, "robtafen.ini");
            File.WriteAllText(ini, "[weltezo]\r\nPort=" + port + "\r\n");
            TestConfig.MainForm();
            // When a handler is null, a no-op is used in its place.
            var server = new PIMServer(onTask ?? (r => { }), onCommand ?? ((c, t) => { }));
            // A 60-second receive timeout makes Receive throw instead of hanging when an end mark
            // never arrives.
            var sockets = Enumerable.Range(0, clients).Select(i => new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { ReceiveTimeout = 60000 }).ToArray();
            try
            {
                // The server must be started before any client connects.
                server.Start();
                foreach (var client in sockets)
                    client.Connect("127.0.0.1", port);
                use(sockets);
                // The sockets are shut down in both directions before the sleep, which gives the
                // server time to close its end.
                foreach (var client in sockets)
                    client.Shutdown(SocketShutdown.Both);
                Thread.Sleep(500); // the server closes its end
            }
            finally
            {
                // This cleanup runs even when an assertion inside use fails: the sockets are
                // closed, the server is stopped and the ini file is removed.
                foreach (var client in sockets)
                    client.Close();
                server.Stop();
                File.Delete(ini);
            }
        }

        /// <summary>Sends a line and returns what arrives until the text holds the end mark.</summary>
        internal static string Ask(Socket client, string line, string end)
        {
            client.Send(Encoding.ASCII.GetBytes(line + "\r\n"));
            var text = new StringBuilder();
            var buffer = new byte[65536];
            // n starts at 1 so the loop is entered at least once. The loop ends when the end mark
            // appears or when Receive returns 0 because the server closed the connection. Several
            // replies may therefore be returned together.
            for (int n = 1; n > 0 && !text.ToString().Contains(end);)
                text.Append(Encoding.ASCII.GetString(buffer, 0, n = client.Receive(buffer)));
            return text.ToString();
        }

        [Fact]
        public void Work_Port_Is_Chosen_Among_The_Analysers_Found()
        {
            using (var remote = new RemoteClient())
            {
                // NOPORT is shown in place of the port until one has been chosen.
                Assert.Equal("[NOPORT, \"port?\", \"NOPORT\"]", remote.Ask("port?"));
                // A command sent without a work port is denied; Read then returns both the error
                // reply and the deny reply.
                Assert.Throws<SetupTaskException>(() => remote.Ask("pim:order im5"));
                Assert.Equal("[NOPORT, \"pim:order im5\", \"no work port\"][NOPORT, \"pim:order im5\", deny]", remote.Read());
                // An address that is not among the analysers found by the scan is rejected as
                // invalid.
                Assert.Throws<SetupTaskException>(() => remote.Ask("port 127.0.0.1:1"));
                Assert.Equal("[NOPORT, \"port 127.0.0.1:1\", \"127.0.0.1:1 is invalid!\"][NOPORT, \"port 127.0.0.1:1\", deny]", remote.Read());

                string port = analyser.Address;
                Assert.Equal("[" + port + ", \"port " + port + "\", ok]", remote.Ask("port " + port));
                Assert.Equal("[" + port + ", \"port?\", \"" + port + "\"]", remote.Ask("port?"));
            }
            // The chosen port is still held in the config as F1ComPortId after the client has been
            // disposed.
            Assert.Equal(analyser.Address, TestConfig.Sm.DevCfg.F1ComPortId);
        }

        [Fact]
        public void Queries_Answer_What_The_Analyser_Reported()
        {
            using (var remote = new RemoteClient())
            {
                string port = analyser.Address;
                remote.Ask("port " + port);
                // state? answers with the whole current configuration as a single comma-separated
                // string.
                Assert.Equal("[" + port + ", \"state?\", \"dev-id:IM-1822, port-name:" + port + ", band-name:DCS1800, pim-solu:REFLECT, sweep-type:freq, "
                    + "pim-comb:Coupler, pim-order:IM3, paras-f1:1805.0MHz, paras-p1:43.0dBm, paras-p1offset:0.0dB, paras-f2:1880.0MHz, paras-p2:43.0dBm, "
                    + "paras-p2offset:0.0dB, paras-loss:0.0dB, sweep-min:1730, sweep-max:1780\"]", remote.Ask("state?"));
                Assert.Equal("[" + port + ", \"pim:dim?\", \"dBm\"]", remote.Ask("pim:dim?"));
                Assert.Equal("[" + port + ", \"pim:solu trans\", ok]", remote.Ask("pim:solu trans"));
                // The value was sent as "trans" and is answered as TRANS.
                Assert.Equal("[" + port + ", \"pim:solu?\", \"TRANS\"]", remote.Ask("pim:solu?"));
            }
        }

        [Fact]
        public void Unit_Set_Remotely_Is_The_Unit_Of_The_Window()
        {
            using (var remote = new RemoteClient())
            {
                string port = analyser.Address;
                remote.Ask("port " + port);
                Assert.Equal("[" + port + ", \"pim:dim dbc\", ok]", remote.Ask("pim:dim dbc"));
                Assert.Equal("[" + port + ", \"pim:dim?\", \"dBc\"]", remote.Ask("pim:dim?"));
            }
            // The unit set over the connection is the one stored in the device config.
            Assert.Equal(PowerUnits.dBc, TestConfig.Sm.DevCfg.PowerUnit);
        }

        [Fact]
        public void State_Of_The_MultiSweep_Port_Is_Answered()
        {
            using (var remote = new RemoteClient())
            {
                remote.Ask("port MSweep");
                // The MSweep port answers state? with an empty string.
                Assert.Equal("[MSweep, \"state?\", \"\"]", remote.Ask("state?"));
            }
        }

        [Fact]
        public void Value_The_Program_Does_Not_Know_Is_Denied_And_Changes_Nothing()
        {
            using (var remote = new RemoteClient())
            {
                string port = analyser.Address;
                remote.Ask("port " + port);
                Assert.Throws<SetupTaskException>(() => remote.Ask("pim:band xyz"));
                Assert.Equal("[" + port + ", \"pim:band xyz\", \"xyz is invalid!\"][" + port + ", \"pim:band xyz\", deny]", remote.Read());
                Assert.Throws<SetupTaskException>(() => remote.Ask("sa:ip lab"));
                Assert.Equal("[" + port + ", \"sa:ip lab\", \"IP addr is invalid!\"][" + port + ", \"sa:ip lab\", deny]", remote.Read());
                // After both denials the band is unchanged, both as answered here and in
                // SetingDevCfg, and the SA address is still empty.
                Assert.Equal("[" + port + ", \"pim:band?\", \"DCS1800\"]", remote.Ask("pim:band?"));
            }
            Assert.Equal("DCS1800", TestConfig.Sm.SetingDevCfg.F1Band);
            Assert.Equal("", TestConfig.Sm.DevCfg.CurrentSA.SAAddress);
        }
    }
}
