using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OBTAFEN.Platform.Utils;

namespace IPIM
{
    /// <summary>
    /// Drives an IPIM device from text instructions. The server hands each received text over
    /// lower-cased; an instruction is a word, then a space and its argument if it has one. A word
    /// ending in '?' is a query and is answered at once with [port, "instruction", "value"]. Any
    /// other word is a control: a setting is answered with [port, "instruction", ok], while a
    /// session word queues a PIMSession on its port's monitor, and the task's own reports answer
    /// it when it runs. A refused instruction is answered with its reason and then
    /// [port, "instruction", deny], and SetupTaskException is thrown to the server.
    /// </summary>
    public class PIMEngine : IPIMSessionEngine
    {
        private const string NOPORT = "NOPORT";
        private const string MSWEEP = "MSweep";
        private const string OK = "ok";

        /// <summary>
        /// The session monitors by port name. "NOPORT" is always there: the scan and init sessions
        /// run on it, and results whose port has no monitor are reported through it.
        /// </summary>
        public static Dictionary<string, PIMSessionMonitor> monitors = new Dictionary<string, PIMSessionMonitor>
        {
            { NOPORT, new PIMSessionMonitor() }
        };

        /// <summary>
        /// The words of the settings and of the device commands, at their APISettings indexes.
        /// </summary>
        private static readonly string[] words = SettingWords();

        protected IPIM pim;
        protected LocalRemote lr;

        private OBTAFENLog log = new OBTAFENLog("PIMEngine");
        private EventHandler initSessionHandler;
        private object parseLocker = new object();
        private Dictionary<string, Func<string, string>> queries;
        private Dictionary<string, Func<string, Socket, string, string>> ctrls;
        private volatile bool parsing = false;
        private volatile string workPort = NOPORT;
        private int sweepCount = 0;
        // The socket of the instruction being parsed; the sessions it queues report to it.
        private Socket client = null;

        /// <summary>
        /// Runs before the derived engine sets pim and lr, so it only keeps the handler.
        /// </summary>
        public PIMEngine(EventHandler initSessionHandler)
        {
            this.initSessionHandler = initSessionHandler;
        }

        private static string[] SettingWords()
        {
            string[] w = new string[APISettings.CMDSWEEPIDX + 1];
            w[APISettings.DBCM] = "pim:dim";
            w[APISettings.BAND] = "pim:band";
            w[APISettings.SOLU] = "pim:solu";
            w[APISettings.COMB] = "pim:comb";
            w[APISettings.ORDER] = "pim:order";
            w[APISettings.POWER] = "pim:power";
            w[APISettings.POWER1] = "pim:power1";
            w[APISettings.POWER2] = "pim:power2";
            w[APISettings.STYPE] = "sweep:type";
            w[APISettings.STIME] = "sweep:time";
            w[APISettings.SCOUNT] = "sweep:count";
            w[APISettings.SAIP] = "sa:ip";
            w[APISettings.SAEN] = "sa:enable";
            w[APISettings.PIMS] = "pim:para";
            w[APISettings.CMDIMP] = "cmd:imp";
            w[APISettings.CMDMDNL] = "cmd:mdnl";
            w[APISettings.CMDSWEEPIDX] = "cmd:sweepidx";
            return w;
        }

        #region Tables
        /// <summary>
        /// The query words and the getters that answer them. The function gets the argument and
        /// returns the reply's value field.
        /// </summary>
        protected void GenQueries()
        {
            queries = new Dictionary<string, Func<string, string>>();
            queries.Add(words[APISettings.DBCM] + "?", a => Quote(pim.GetPIMDim()));
            queries.Add(words[APISettings.BAND] + "?", a => Quote(pim.GetPIMBand()));
            queries.Add(words[APISettings.SOLU] + "?", a => Quote(pim.GetPIMSolution()));
            queries.Add(words[APISettings.COMB] + "?", a => Quote(pim.GetCombiner()));
            queries.Add(words[APISettings.ORDER] + "?", a => Quote(pim.GetPIMOrder()));
            queries.Add(words[APISettings.POWER] + "?", a => Quote(pim.GetPower().ToString(CultureInfo.InvariantCulture)));
            queries.Add(words[APISettings.STYPE] + "?", a => Quote(pim.GetSweepType()));
            queries.Add(words[APISettings.STIME] + "?", a => Quote(pim.GetSweepTime()));
            queries.Add(words[APISettings.SCOUNT] + "?", a => Quote(pim.GetSweepCount()));
            queries.Add(words[APISettings.SAIP] + "?", a => Quote(pim.GetSAIPAddr()));
            queries.Add(words[APISettings.SAEN] + "?", a => Quote(pim.GetSAEnable()));
            queries.Add(words[APISettings.PIMS] + "?", a => Quote(pim.GetParas()));

            queries.Add("devs?", a => Quote(pim.GetDevs()));
            queries.Add("devs:idle?", a => Quote(pim.ArePIMDevsIdle() ? "true" : "false"));
            queries.Add("dev?", a => Quote(pim.GetDev()));
            queries.Add("dev:sn?", a => Quote(pim.GetDevSN()));
            queries.Add("dev:type?", a => Quote(pim.GetDevType()));
            queries.Add("dev:ver?", a => Quote(pim.GetDevFirmware()));
            queries.Add("port?", a => Quote(pim.GetWorkPort()));
            queries.Add("state?", a => { RequirePort(); return Quote(pim.GetStates()); });
            queries.Add("dim?", a => Quote(pim.GetDim()));
            queries.Add("range?", a => { RequirePort(); return Quote(pim.GetRange()); });
            queries.Add("sa?", a => Quote(pim.GetSA()));
            queries.Add("pim?", a => Quote(pim.GetPIMParas()));
            queries.Add("pim:bands?", a => Quote(a == "" ? pim.GetBands() : pim.GetBands(DevicePort(a))));
            queries.Add("pim:orders?", a => Quote(a == "" ? pim.GetOrders() : pim.GetOrders(a.ToUpper())));
            queries.Add("pim:solus?", a => Quote(pim.GetSolutions()));
            queries.Add("pim:combs?", a => Quote(pim.GetCombiners()));
            queries.Add("pim:msweeps?", a => Quote(pim.GetMSweeps()));
            // CheckPIM answers "ok" or its messages, each already quoted.
            queries.Add("pim:check?", a => { RequirePort(); return pim.CheckPIM(); });
            queries.Add("sweep?", a => Quote(pim.GetSweep()));
            queries.Add("sweep:types?", a => Quote(pim.GetSweepTypes()));
            queries.Add("sweep:scale?", a => Quote(a == "" ? pim.GetSweepScale() : pim.GetScale(a)));
        }

        /// <summary>
        /// The control words and the setters or sessions they reach. The function gets the
        /// argument, the client and the instruction, and returns the reply's state, or null when a
        /// queued session answers later.
        /// </summary>
        protected void GenCtrls()
        {
            ctrls = new Dictionary<string, Func<string, Socket, string, string>>();
            ctrls.Add(words[APISettings.DBCM], (a, s, i) => { RequirePort(); pim.SetPIMUnit(a, s, i); return OK; });
            ctrls.Add(words[APISettings.BAND], (a, s, i) => { RequirePort(); pim.SetPIMBand(Listed(pim.GetBands(), a), s, i); return OK; });
            ctrls.Add(words[APISettings.SOLU], (a, s, i) => { RequirePort(); pim.SetPIMSolution(a, s, i); return OK; });
            ctrls.Add(words[APISettings.COMB], (a, s, i) => { pim.SetCombiner(a); return OK; });
            ctrls.Add(words[APISettings.ORDER], (a, s, i) => { RequirePort(); pim.SetPIMOrder(Listed(pim.GetOrders(), a), s, i); return OK; });
            ctrls.Add(words[APISettings.POWER], (a, s, i) => { RequirePort(); pim.SetPowerStatus(a, s, i); return OK; });
            ctrls.Add(words[APISettings.POWER1], (a, s, i) => { RequirePort(); pim.SetPower1Status(a, s, i); return OK; });
            ctrls.Add(words[APISettings.POWER2], (a, s, i) => { RequirePort(); pim.SetPower2Status(a, s, i); return OK; });
            ctrls.Add(words[APISettings.STYPE], (a, s, i) => { RequirePort(); pim.SetSweepType(a, s, i); return OK; });
            ctrls.Add(words[APISettings.STIME], (a, s, i) => { pim.SetSweepTime(Number(a)); return OK; });
            ctrls.Add(words[APISettings.SCOUNT], (a, s, i) => { pim.SetSweepCount(int.Parse(a, CultureInfo.InvariantCulture)); return OK; });
            ctrls.Add(words[APISettings.SAIP], (a, s, i) => { pim.SetSAIPAddr(a); return OK; });
            ctrls.Add(words[APISettings.SAEN], (a, s, i) => { pim.SetSAEnable(OnOff(a)); return OK; });
            ctrls.Add(words[APISettings.PIMS], (a, s, i) =>
            {
                string[] item = a.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (item.Length != 2) throw new ArgumentException("item and value expected");
                pim.SetPIMPara(item[0], Number(item[1]));
                return OK;
            });
            // The device commands run as "name;text;type" through ExecTextSplited on the work port.
            ctrls.Add(words[APISettings.CMDIMP], (a, s, i) => { DeviceCommand("IMP;?;Query"); return null; });
            ctrls.Add(words[APISettings.CMDMDNL], (a, s, i) => { DeviceCommand("MDNL;" + int.Parse(a, CultureInfo.InvariantCulture) + ";Control"); return null; });
            ctrls.Add(words[APISettings.CMDSWEEPIDX], (a, s, i) => { DeviceCommand("SSINDEX;" + int.Parse(a, CultureInfo.InvariantCulture) + ";Control"); return null; });

            ctrls.Add("port", (a, s, i) =>
            {
                string msg;
                if (!pim.SetWorkPort(DevicePort(a), out msg)) throw new ArgumentException(msg);
                return OK;
            });
            ctrls.Add("pim:msweep", (a, s, i) => { pim.SetMSweep(Listed(pim.GetMSweeps(), a)); return OK; });
            ctrls.Add("sweep:2tone", (a, s, i) => { Run2ToneSweep(RequirePort() == MSWEEP); return null; });
            ctrls.Add("sweep:freq", (a, s, i) => { RunFreqSweep(RequirePort() == MSWEEP); return null; });
            ctrls.Add("sweep:noise", (a, s, i) => { RunNoiseSweep(RequirePort() == MSWEEP); return null; });
            ctrls.Add("scan", (a, s, i) => { Queue("ScanDevice", NOPORT, false, null); return null; });
            ctrls.Add("init", (a, s, i) => { Queue("Initialize", NOPORT, false, null); return null; });
            // Raw device text; the device's mnemonics are upper case.
            ctrls.Add("cmd", (a, s, i) =>
            {
                if (a == "") throw new ArgumentException("command text expected");
                Queue("ExecCMD", RequirePort(), false, new List<string> { a.ToUpper() });
                return null;
            });
            ctrls.Add("stop", (a, s, i) => { StopSessions(); return OK; });
        }
        #endregion

        #region IPIMSessionEngine
        public bool IsParsing()
        {
            return parsing;
        }

        public int GetSessionCount()
        {
            lock (monitors)
            {
                return monitors.Values.Sum(x => x.sessions.Count);
            }
        }

        public string GetSessionWorkPort()
        {
            return workPort;
        }

        public void SetSessionWorkPort(string portName)
        {
            workPort = portName;
        }

        public int Run2ToneSweep(bool isMSweep)
        {
            return Queue("Sweep2Tone", ReplyPort(), isMSweep, null);
        }

        public int RunFreqSweep(bool isMSweep)
        {
            return Queue("SweepFreq", ReplyPort(), isMSweep, null);
        }

        public int RunNoiseSweep(bool isMSweep)
        {
            return Queue("SweepNoise", ReplyPort(), isMSweep, null);
        }

        public void SetSweepCount(int count)
        {
            sweepCount = count;
        }

        public int GetSweepCount()
        {
            return sweepCount;
        }

        public LocalRemote LR()
        {
            return lr;
        }

        public IPIM PIM()
        {
            return pim;
        }

        public void Init()
        {
            if (initSessionHandler != null)
            {
                initSessionHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Parses the received text line by line. Instructions from several clients are parsed
        /// one at a time.
        /// </summary>
        public void InstructionParser(Socket s, string instruction)
        {
            lock (parseLocker)
            {
                parsing = true;
                client = s;
                try
                {
                    foreach (string line in instruction.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (line.Trim() != "")
                        {
                            Parse(s, line.Trim());
                        }
                    }
                }
                finally
                {
                    client = null;
                    parsing = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Devices are listed as "address:type"; the port name is the address.
        /// </summary>
        public static string PortNameFromDevID(string devID)
        {
            string id = devID.Trim();
            int i = id.LastIndexOf(':');
            return i < 0 ? id : id.Substring(0, i);
        }

        private void Parse(Socket s, string instruction)
        {
            int sp = instruction.IndexOf(' ');
            string word = (sp < 0 ? instruction : instruction.Substring(0, sp)).ToLower();
            string arg = sp < 0 ? "" : instruction.Substring(sp + 1).Trim();
            Func<string, string> query;
            Func<string, Socket, string, string> ctrl;
            try
            {
                if (queries.TryGetValue(word, out query))
                {
                    string value = query(arg);
                    Send(s, "[" + ReplyPort() + ", \"" + instruction + "\", " + value + "]");
                }
                else if (ctrls.TryGetValue(word, out ctrl))
                {
                    string state = ctrl(arg, s, instruction);
                    if (state != null)
                    {
                        Send(s, "[" + ReplyPort() + ", \"" + instruction + "\", " + state + "]");
                    }
                }
                else
                {
                    throw new ArgumentException("unknown instruction");
                }
            }
            catch (SetupTaskException)
            {
                // The setter has answered the deny already.
                throw;
            }
            catch (Exception e)
            {
                Send(s, "[" + ReplyPort() + ", \"" + instruction + "\", \"" + e.Message.Trim() + "\"]");
                Send(s, "[" + ReplyPort() + ", \"" + instruction + "\", deny]");
                throw new SetupTaskException(e.Message);
            }
        }

        #region Sessions
        /// <summary>
        /// Adds a session to its port's monitor and starts the monitor's worker if it is idle.
        /// Each session is one task that the port still expects.
        /// </summary>
        private int Queue(string name, string port, bool isMSweep, List<string> paras)
        {
            PIMSession session = new PIMSession(name, port, isMSweep, paras);
            PIMSessionMonitor monitor;
            bool start;
            lock (monitors)
            {
                if (!monitors.TryGetValue(port, out monitor))
                {
                    monitor = new PIMSessionMonitor(client);
                    monitors.Add(port, monitor);
                }
                if (client != null)
                {
                    monitor.client = client;
                }
                monitor.isStop = false;
                monitor.sessions.Add(session);
                monitor.taskRemain++;
                start = !monitor.IsBusy;
                monitor.IsBusy = true;
            }
            if (start)
            {
                Thread worker = new Thread(() => Execute(port, monitor));
                worker.IsBackground = true;
                worker.Start();
            }
            return session.ID;
        }

        /// <summary>
        /// Runs the monitor's sessions in order. It ends when they are done, when they are
        /// stopped, or when the monitor has been dropped (a failed command makes TaskRisen remove
        /// it); sessions left then are not run.
        /// </summary>
        private void Execute(string port, PIMSessionMonitor monitor)
        {
            while (true)
            {
                PIMSession session;
                lock (monitors)
                {
                    PIMSessionMonitor current;
                    if (monitor.isStop || monitor.sessions.Count == 0 || !monitors.TryGetValue(port, out current) || current != monitor)
                    {
                        monitor.taskRemain -= monitor.sessions.Count;
                        monitor.sessions.Clear();
                        monitor.isStop = false;
                        monitor.IsBusy = false;
                        return;
                    }
                    session = monitor.sessions[0];
                }
                try
                {
                    pim.PIMSessionExecutor(session, port);
                }
                catch (Exception e)
                {
                    // A SetupTaskException has been answered with deny by the setter.
                    log.Error(e);
                    if (!(e is SetupTaskException))
                    {
                        Send(monitor.client, "[" + port + ", \"" + session.Name + "\", \"" + e.Message.Trim() + "\"]");
                    }
                    lock (monitors)
                    {
                        monitor.isStop = true;
                        if (port != NOPORT && monitors.ContainsKey(port) && monitors[port] == monitor)
                        {
                            monitors.Remove(port);
                        }
                    }
                }
                lock (monitors)
                {
                    monitor.sessions.Remove(session);
                }
            }
        }

        /// <summary>
        /// Stops the running task of every port; the sessions waiting behind it are not run.
        /// </summary>
        private void StopSessions()
        {
            List<IPIMTaskStopper> stoppers = new List<IPIMTaskStopper>();
            lock (monitors)
            {
                foreach (PIMSessionMonitor monitor in monitors.Values)
                {
                    if (monitor.sessions.Count == 0) continue;
                    monitor.isStop = true;
                    monitor.taskRemain -= monitor.sessions.Count - 1;
                    monitor.sessions.RemoveRange(1, monitor.sessions.Count - 1);
                    if (monitor.sessions[0].Stopper != null)
                    {
                        stoppers.Add(monitor.sessions[0].Stopper);
                    }
                }
            }
            stoppers.ForEach(x => x.Stop());
        }

        private void DeviceCommand(string text)
        {
            Queue("ExecTextSplited", RequirePort(), false, new List<string> { text });
        }
        #endregion

        #region Helpers
        private string ReplyPort()
        {
            string port = workPort;
            return String.IsNullOrEmpty(port) ? NOPORT : port;
        }

        private string RequirePort()
        {
            if (String.IsNullOrEmpty(workPort) || workPort == NOPORT)
            {
                throw new InvalidOperationException("no work port");
            }
            return workPort;
        }

        /// <summary>
        /// The device address (or "MSweep") that a lower-cased name stands for.
        /// </summary>
        private string DevicePort(string name)
        {
            foreach (string dev in pim.GetDevs().Split(','))
            {
                string port = PortNameFromDevID(dev);
                if (port != "" && string.Equals(port, name, StringComparison.OrdinalIgnoreCase)) return port;
            }
            return string.Equals(name, MSWEEP, StringComparison.OrdinalIgnoreCase) ? MSWEEP : name;
        }

        /// <summary>
        /// The item of a comma-separated list that a lower-cased name stands for; a name the list
        /// lacks is refused.
        /// </summary>
        private static string Listed(string list, string name)
        {
            string item = list.Split(',').Select(x => x.Trim()).FirstOrDefault(x => x != "" && string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
            if (item == null) throw new ArgumentException(name + " is invalid!");
            return item;
        }

        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        private static double Number(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static bool OnOff(string value)
        {
            if (value == "on" || value == "1") return true;
            if (value == "off" || value == "0") return false;
            throw new ArgumentException(value + " is not on or off");
        }

        private void Send(Socket s, string text)
        {
            try
            {
                if (s != null && s.Connected)
                {
                    s.Send(Encoding.ASCII.GetBytes(text));
                }
            }
            catch (Exception e)
            {
                // The client has gone; the server closes its connection.
                if (!(e is SocketException || e is ObjectDisposedException)) throw;
                log.Error(e);
            }
        }
        #endregion
    }
}
