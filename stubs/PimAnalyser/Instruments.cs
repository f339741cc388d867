// The two instruments of the stand-in: the PIM analyser of the PPL kind, answering the protocol
// that WELTEZO.exe speaks to it (Protocol.Encode/Decode; the serial simulator VDeviceController
// shows the replies), and the external spectrum analyser, answering the SCPI text that
// Protocol.CommandName.ResetSACommand and GetSAIMP build from the config's RSAnalyzerSetup.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace PimAnalyser
{
    /// <summary>
    /// A message is "#" + command, a query ends in "?"; each reply ends in CR LF. Controls are echoed
    /// without the "#" and change the state that the queries report.
    /// </summary>
    class PimDevice
    {
        const string EndMark = "\r\n";
        const string Maker = "TormevelPPL HF-Technik GmbH  Co. KG";

        // Device type and the 3-bit code the status register carries for it (Protocol.EncodeStates).
        static readonly Dictionary<string, string> TypeCodes = new Dictionary<string, string>
        {
            { "IM-0710", "000" }, { "IM-1822", "001" }, { "IM-2127", "010" },
            { "IM-3436", "011" }, { "IM-0722", "100" }, { "IM-0310", "110" }
        };

        // Controls that carry a value after their name; the value is kept and "NAME?" returns it.
        static readonly string[] Settings =
        {
            "SFA", "SFB", "SSA", "SSB", "STA", "STB", "SWA", "SAB", "SPWA", "SPWB", "SPA", "SPB", "M2T",
            "MSWL", "MDNL", "USESA", "USEID", "RBSAL", "SWT", "RECUT", "SFC", "SSCOUNT", "SSSECOND",
            "SSTYPE", "SSINDEX", "PORT"
        };

        // Sweep types by the number SSTYPE carries (SweepType: PIM_TIME, PIM_FREQ, PIM_NOISE, None).
        const int SweepTime = 0, SweepFreq = 1;

        readonly string type, serialNo, firmware;
        readonly int rfPorts, impDelay;
        readonly double impMin, impMax;
        readonly Dictionary<int, int> registers = new Dictionary<int, int>();
        readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        readonly Random random = new Random();
        bool remote, reflect = true, pim = true;
        int sweepType = SweepFreq;

        public PimDevice(string type, string serialNo, string equipmentName, string firmware, List<int> bands,
            int rfPorts, double[] imp, int impDelay)
        {
            if (!TypeCodes.ContainsKey(type))
                throw new ArgumentException("unknown device type " + type);
            if (serialNo.Length > 11 || equipmentName.Length > 11 || firmware.Length > 5)
                throw new ArgumentException("serial number and name take up to 11 characters, firmware up to 5");
            if (rfPorts < 1)
                throw new ArgumentException("--rf-ports is 1 or more");
            this.type = type;
            this.serialNo = serialNo;
            this.firmware = firmware;
            this.rfPorts = rfPorts;
            this.impMin = imp[0];
            this.impMax = imp[1];
            this.impDelay = impDelay;

            // EEPROM registers read with RBSRE: 095 status and device type, 200..210 the serial
            // number and 211..221 the equipment name as character codes (255 past the end),
            // 225 and 224 the active bands 0..7 and 8..15, one bit a band.
            registers[95] = Convert.ToInt32("01111" + TypeCodes[type], 2);
            for (int i = 0; i <= 10; i++)
            {
                registers[200 + i] = i < serialNo.Length ? serialNo[i] : 255;
                registers[211 + i] = i < equipmentName.Length ? equipmentName[i] : 255;
            }
            registers[225] = bands.Where(b => b < 8).Aggregate(0, (mask, b) => mask | 1 << b);
            registers[224] = bands.Where(b => b >= 8).Aggregate(0, (mask, b) => mask | 1 << (b - 8));

            settings["SAB"] = bands[0].ToString();
            settings["USEID"] = "3";
            settings["SPA"] = "0";
            settings["SPB"] = "0";
            settings["RECUT"] = "1";
            settings["PORT"] = "1";
        }

        /// <summary>The reply to one message, or null when the device stays silent.</summary>
        public string Answer(string message)
        {
            if (!message.StartsWith("#"))
                return null;
            string command = message.Substring(1);
            if (!command.EndsWith("?"))
            {
                lock (this)
                    return Control(command) + EndMark;
            }
            string name = command.Substring(0, command.Length - 1);
            if (name == "IMP")
                Thread.Sleep(impDelay);
            string reply;
            lock (this)
                reply = Query(name);
            return reply == null ? null : reply + EndMark;
        }

        string Control(string command)
        {
            switch (command)
            {
                case "SR": remote = true; return command;
                case "SL": remote = false; return command;
                case "SMREF": reflect = true; return command;
                case "SMTRA": reflect = false; return command;
                case "SMIM": pim = true; return command;
                case "SMSWR": pim = false; return command;
                case "MSW": sweepType = SweepFreq; return command;
            }
            string name = Settings.Where(s => command.StartsWith(s, StringComparison.Ordinal)).OrderByDescending(s => s.Length).FirstOrDefault();
            if (name == null)
                return command;
            string value = command.Substring(name.Length);
            int number;
            if (name == "PORT" && !(int.TryParse(value, out number) && number >= 1 && number <= rfPorts))
                return "OUT OF RANGE";
            settings[name] = value;
            if (name == "M2T")
                sweepType = value == "1" ? SweepTime : sweepType == SweepTime ? SweepFreq : sweepType;
            if (name == "SSTYPE" && int.TryParse(value, out number))
                sweepType = number;
            return command;
        }

        string Query(string name)
        {
            switch (name)
            {
                case "IDN":
                    return Maker + "," + type.PadRight(12) + "Serial No. " + serialNo + ",Firmware v" + firmware.PadRight(5);
                case "SST":
                    return "SST" + (char)StatusBits();
                case "IMP":
                    // "IMP" + order + level as sign, three digits, point, two digits + "dBm".
                    double level = Math.Round(impMin + random.NextDouble() * (impMax - impMin), 2);
                    return "IMP" + settings["USEID"] + (level < 0 ? "-" : "+")
                        + Math.Abs(level).ToString("000.00", CultureInfo.InvariantCulture) + "dBm";
            }
            if (name.StartsWith("RBSRE"))
                return ReadRegister(name);
            string value;
            return settings.TryGetValue(name, out value) ? name + value : null;
        }

        /// <summary>
        /// "RBSRE,125,0,200" is answered "RBSWE,125,0,200,080": the address echoed under the write
        /// name, then the register as three digits. An address the device lacks gets an empty line.
        /// </summary>
        string ReadRegister(string name)
        {
            string[] parts = name.Split(',');
            int address, value;
            if (parts.Length == 4 && parts[1] == "125" && parts[2] == "0" && int.TryParse(parts[3], out address)
                && registers.TryGetValue(address, out value))
            {
                return "RBSWE" + name.Substring(5) + "," + value.ToString("000");
            }
            return "";
        }

        /// <summary>Status flags as Protocol.DecodeEquipmentStatusCmd reads them, lowest bit first.</summary>
        int StatusBits()
        {
            int bits = 0;
            if (settings["SPA"] == "1") bits |= 1;
            if (settings["SPB"] == "1") bits |= 2;
            if (remote) bits |= 4;
            if (sweepType == SweepTime) bits |= 8;
            if (sweepType == SweepFreq) bits |= 16;
            if (reflect) bits |= 32;
            if (pim) bits |= 64;
            return bits;
        }
    }

    /// <summary>
    /// SCPI: one line holds commands parted by ";", each "HEADER value" or "HEADER?"; headers are
    /// matched by their short form (FREQuency:CENTer = FREQ:CENT), so long and short forms both work.
    /// Settings are kept and read back; a sweep (INIT) takes the sweep time, the marker level query
    /// gives a fresh reading at the centre frequency last set, the marker X query that frequency.
    /// Only queries are answered, on one line ended by LF, after the line's sweeps.
    /// </summary>
    class SpectrumAnalyser
    {
        static readonly Regex Frequency = new Regex(@"^([-+]?[0-9.]+(?:E[-+]?[0-9]+)?)\s*(GHZ|MHZ|KHZ|HZ)?$",
            RegexOptions.IgnoreCase);

        readonly string identity;
        readonly double levelMin, levelMax;
        readonly int sweepTime;
        readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        readonly Random random = new Random();
        double centreHz;

        public SpectrumAnalyser(string serialNo, string firmware, double[] level, int sweepTime)
        {
            identity = "PimAnalyser,Spectrum Analyser," + serialNo + "," + firmware;
            levelMin = level[0];
            levelMax = level[1];
            this.sweepTime = sweepTime;
        }

        public string Answer(string line)
        {
            var replies = new List<string>();
            lock (this)
            {
                foreach (string command in line.Split(';'))
                {
                    string reply = Command(command.Trim());
                    if (reply != null)
                        replies.Add(reply);
                }
            }
            return replies.Count == 0 ? null : string.Join(";", replies) + "\n";
        }

        string Command(string command)
        {
            if (command.Length == 0)
                return null;
            int space = command.IndexOf(' ');
            string header = space < 0 ? command : command.Substring(0, space);
            string value = space < 0 ? "" : command.Substring(space + 1).Trim();
            bool query = header.EndsWith("?");
            string key = ShortForm(header.TrimEnd('?'));

            if (key == "*RST")
            {
                settings.Clear();
                centreHz = 0;
                return null;
            }
            if (key == "INIT" || key == "INIT:IMM")
            {
                Thread.Sleep(sweepTime);
                return null;
            }
            if (!query)
            {
                double hz;
                if (key == "FREQ:CENT")
                {
                    if (TryParseFrequency(value, out hz))
                        centreHz = hz;
                }
                else
                {
                    settings[key] = value;
                }
                return null;
            }
            if (key == "*IDN")
                return identity;
            if (key == "*OPC")
                return "1";
            if (key == "FREQ:CENT" || key.StartsWith("CALC:MARK") && key.EndsWith(":X"))
                return centreHz.ToString("0.###", CultureInfo.InvariantCulture);
            if (key.StartsWith("CALC:MARK") && key.EndsWith(":Y"))
                return (levelMin + random.NextDouble() * (levelMax - levelMin)).ToString("0.00", CultureInfo.InvariantCulture);
            string setting;
            return settings.TryGetValue(key, out setting) ? setting : null;
        }

        /// <summary>
        /// SCPI short form of each part: a word longer than four letters keeps four, or three when
        /// the fourth is a vowel; a number suffix stays. BWIDth is BANDwidth; the optional root SENSe
        /// is left out.
        /// </summary>
        static string ShortForm(string header)
        {
            var parts = new List<string>();
            foreach (string part in header.TrimStart(':').ToUpperInvariant().Split(':'))
            {
                string word = part.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                string suffix = part.Substring(word.Length);
                if (word.Length > 4 && !word.StartsWith("*"))
                    word = word.Substring(0, "AEIOU".IndexOf(word[3]) >= 0 ? 3 : 4);
                parts.Add((word == "BWID" ? "BAND" : word) + suffix);
            }
            if (parts.Count > 1 && parts[0] == "SENS")
                parts.RemoveAt(0);
            return string.Join(":", parts);
        }

        static bool TryParseFrequency(string text, out double hz)
        {
            hz = 0;
            Match match = Frequency.Match(text);
            if (!match.Success || !double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out hz))
                return false;
            switch (match.Groups[2].Value.ToUpperInvariant())
            {
                case "GHZ": hz *= 1e9; break;
                case "MHZ": hz *= 1e6; break;
                case "KHZ": hz *= 1e3; break;
            }
            return true;
        }
    }
}
