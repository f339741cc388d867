using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    /// <summary>
    /// The program's configuration. Configs\Config.xml beside the exe is read into DevConfig (the
    /// instruments, bands and sweeps), a second DevConfig holding the settings being edited before
    /// an instrument confirms them, and AppConfig (the program's own options). Saving writes the
    /// values back into the document that was read, so parts no class models (Email,
    /// MeasureTaskType, MSweepVisible, ...) keep what the file holds. Profiles are whole
    /// configuration files under Configs\Profiles. The shipped defaults are the Config.xml built
    /// into the exe as the resource OBTAFEN.Configs.Config.xml: ResetConfig returns to them and
    /// GetDefaultBandPara reads them.
    /// </summary>
    internal partial class SetupManager
    {
        public static readonly SetupManager sm = new SetupManager();

        private const string DEFAULTCONFIG = "OBTAFEN.Configs.Config.xml";

        private readonly OBTAFENLog log = new OBTAFENLog("SetupManager");
        private readonly string configFile;
        private XDocument document;
        private XDocument defaults;

        private SetupManager()
        {
            string configsRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs");
            configFile = Path.Combine(configsRoot, "Config.xml");
            PROFILESROOT = Path.Combine(configsRoot, "Profiles");
        }

        #region Configuration objects
        /// <summary>
        /// Folder of the saved profiles, Configs\Profiles beside the exe.
        /// </summary>
        public string PROFILESROOT { get; private set; }

        /// <summary>
        /// The working instrument configuration. Recall and reset replace it with a new object.
        /// </summary>
        public DevConfig DevCfg { get; private set; }

        /// <summary>
        /// The instrument settings being edited (band, order, sweep type, solution, RF port); the
        /// setup tasks send them and the instrument's replies update DevCfg. It is one object for the
        /// program's lifetime: recall and reset reload it in place.
        /// </summary>
        public DevConfig SetingDevCfg { get; private set; }

        /// <summary>
        /// The program options. Recall and reset replace it with a new object.
        /// </summary>
        public AppConfig AppCfg { get; private set; }
        #endregion

        #region Load, save, profiles
        /// <summary>
        /// Reads Configs\Config.xml and makes sure the profile folder exists. Run it before Protocol
        /// is first used: Protocol reads the analyser's marker command and both timeouts from DevCfg
        /// once.
        /// </summary>
        public void LoadCfg()
        {
            Directory.CreateDirectory(PROFILESROOT);
            Apply(Read(configFile));
        }

        /// <summary>
        /// Enters each "ip:port" of the configuration's PPLDevices into DevicesInfo as a PPL socket
        /// device, so that the device scan tries it; addresses already known are left as they are.
        /// </summary>
        public void LoadPPLDeviceConfig()
        {
            foreach (string address in DevCfg.PPLDevices)
            {
                if (!DevCfg.DevicesInfo.ContainsKey(address))
                {
                    DevCfg.DevicesInfo.Add(address, new PIMDevice(address, DeviceCategory.PPLSocket));
                }
            }
        }

        /// <summary>
        /// Writes the working configuration to Configs\Config.xml.
        /// </summary>
        public void Save()
        {
            Write(configFile, null);
        }

        /// <summary>
        /// Writes the working configuration as Save does, with the alarm level in dBm: the
        /// initialisation sets the receiver unit to dBm, so the next start begins in dBm, and a
        /// level shown in dBc is turned back into dBm with the average carrier power.
        /// </summary>
        public void Save(double averagePower)
        {
            Write(configFile, averagePower);
        }

        /// <summary>
        /// Writes the working configuration as a profile. A bare file name ("name.xml", as
        /// FormSaveAs passes it) goes into PROFILESROOT; a rooted path is used as it is.
        /// </summary>
        public void SaveAs(string fileName)
        {
            Directory.CreateDirectory(PROFILESROOT);
            Write(Path.Combine(PROFILESROOT, fileName), null);
        }

        /// <summary>
        /// Makes a profile the working configuration and saves it as Configs\Config.xml. A bare
        /// file name is looked for in PROFILESROOT, a rooted path is used as it is. DevCfg and AppCfg
        /// become new objects (FormMain moves the scanned devices into the new DevCfg), SetingDevCfg
        /// is reloaded in place. When the file cannot be read the working configuration stays.
        /// </summary>
        public void RecallConfig(string configPath)
        {
            Apply(Read(Path.Combine(PROFILESROOT, configPath)));
            Save();
        }

        /// <summary>
        /// Returns to the shipped defaults, the Config.xml built into the exe, and saves them as
        /// Configs\Config.xml. The objects are replaced as by RecallConfig.
        /// </summary>
        public void ResetConfig()
        {
            Apply(new XDocument(DefaultDocument()));
            Save();
        }

        private XDocument Read(string path)
        {
            try
            {
                return XDocument.Load(path);
            }
            catch (Exception e)
            {
                log.Error("Load config file " + path + " failed: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Parses the whole document before anything is replaced, so a document that fails leaves
        /// the working configuration as it was. The installer's "mports" choice is not part of a
        /// profile and is carried over.
        /// </summary>
        private void Apply(XDocument doc)
        {
            XElement dev = doc.Root.Element("DevConfig");
            DevConfig devCfg = new DevConfig(dev);
            AppConfig appCfg = new AppConfig(doc.Root.Element("AppConfig"));
            if (SetingDevCfg == null)
            {
                SetingDevCfg = new DevConfig(dev);
            }
            else
            {
                SetingDevCfg.Load(dev);
            }
            if (AppCfg != null)
            {
                appCfg.IsMultiplePorts = AppCfg.IsMultiplePorts;
            }
            document = doc;
            DevCfg = devCfg;
            AppCfg = appCfg;
            BandSetup(DevCfg.IsMSweep);
            SetingDevCfg.SelectTables(DevCfg.Tables);
        }

        private void Write(string path, double? averagePower)
        {
            XElement dev = Child(document.Root, "DevConfig");
            XElement app = Child(document.Root, "AppConfig");
            DevCfg.WriteTo(dev);
            AppCfg.WriteTo(app);
            if (averagePower.HasValue && DevCfg.PowerUnit == PowerUnits.dBc)
            {
                dev.SetElementValue("Unit", PowerUnits.dBm.ToString());
                Child(app, "Alarm").Value = Format(AppCfg.AlarmLevel + averagePower.Value);
            }
            try
            {
                document.Save(path);
            }
            catch (Exception e)
            {
                log.Error("Save config file " + path + " failed: " + e.Message);
                throw;
            }
        }

        private XDocument DefaultDocument()
        {
            if (defaults == null)
            {
                using (Stream stream = typeof(SetupManager).Assembly.GetManifestResourceStream(DEFAULTCONFIG))
                {
                    if (stream == null)
                    {
                        throw new FileNotFoundException("The built-in default configuration is missing.", DEFAULTCONFIG);
                    }
                    defaults = XDocument.Load(stream);
                }
            }
            return defaults;
        }
        #endregion

        #region Bands
        /// <summary>
        /// Chooses the band table and band sweep parameters in use: a multi-sweep works on the
        /// coupler tables (its band pairs are made there), a single sweep on those of the
        /// configured combiner type.
        /// </summary>
        public void BandSetup(bool isMSweep)
        {
            UpdateCurrentBandSweepParas(isMSweep ? CombinerType.Coupler : DevCfg.CombinerType);
        }

        /// <summary>
        /// The ID a device of the given type has for the band, or null when it has none.
        /// </summary>
        public string GetBandID(string band, string devType)
        {
            BandID id = FindBandID(devType, x => x.Name == band);
            return id == null ? null : id.ID;
        }

        /// <summary>
        /// The band a device of the given type has under the ID, or null. IDs compare as numbers,
        /// so a reply "01" finds ID "1".
        /// </summary>
        public string GetBandName(string id, string devType)
        {
            BandID bandID = FindBandID(devType, x => SameID(x.ID, id));
            return bandID == null ? null : bandID.Name;
        }

        /// <summary>
        /// The ID of the F1 band on the F1 device type.
        /// </summary>
        public string GetCurrentBandID()
        {
            return GetBandID(DevCfg.F1Band, DevCfg.F1DeviceType);
        }

        /// <summary>
        /// The first order DeviceSupportOrder lists for the band; IM3 for a band it lists none for.
        /// </summary>
        public PIMOrder GetDefaultOrder(string band)
        {
            List<PIMOrder> orders = DevCfg.SupportedOrders(band);
            return orders.Count > 0 ? orders[0] : PIMOrder.IM3;
        }

        public bool CheckBandSupportOrder(string band, PIMOrder order)
        {
            return DevCfg.SupportedOrders(band).Contains(order);
        }

        /// <summary>
        /// Whether the configuration's EquipmentBand gives the device type this band.
        /// </summary>
        public bool isBandSupported(string devType, string band)
        {
            return FindBandID(devType, x => x.Name == band) != null;
        }

        /// <summary>
        /// The F1 band at [0] and the F2 band at [1] of a band pair, or the band twice for a single
        /// band; null when a band is not in the current band table.
        /// </summary>
        public List<Band> GetF1F2Band(string pair)
        {
            BandSweepPara para = GetBandSweepPara(pair);
            string f1 = para == null ? pair : para.F1Band;
            string f2 = para == null ? pair : para.F2Band;
            Band f1Band = DevCfg.CurrentBands.Find(x => x.Name == f1);
            Band f2Band = DevCfg.CurrentBands.Find(x => x.Name == f2);
            if (f1Band == null || f2Band == null)
            {
                return null;
            }
            return new List<Band> { f1Band, f2Band };
        }

        /// <summary>
        /// The band of a device type that carries a band of a multi-sweep: the band itself when the
        /// type has it, otherwise for a virtual band the first band of the type whose transmit range
        /// holds it and which the device on the port has active (every band counts while the active
        /// bands of the port are unknown). Null when none fits.
        /// </summary>
        public BandID FindBandByVBand(string band, string devType, string port)
        {
            EquipmentBands equipment = DevCfg.EquipmentBands.Find(x => x.EquipmentName == devType);
            if (equipment == null)
            {
                return null;
            }
            BandID own = equipment.Bands.Find(x => x.Name == band);
            if (own != null)
            {
                return own;
            }
            Band vband = DevCfg.CurrentBands.Find(x => x.Name == band);
            if (vband == null)
            {
                return null;
            }
            PIMDevice device = DevCfg.GetDeviceInfo(port);
            foreach (BandID id in equipment.Bands)
            {
                Band real = DevCfg.CurrentBands.Find(x => x.Name == id.Name && x.BandType != BandType.VBand);
                if (real != null && vband.TxMin >= real.TxMin && vband.TxMax <= real.TxMax && IsActive(device, id))
                {
                    return id;
                }
            }
            return null;
        }

        private static bool IsActive(PIMDevice device, BandID id)
        {
            int index;
            if (device == null || device.ActiveBands.Count == 0 || !int.TryParse(id.ID, out index))
            {
                return true;
            }
            return index < device.ActiveBands.Count && device.ActiveBands[index] == '1';
        }

        private BandID FindBandID(string devType, Predicate<BandID> match)
        {
            EquipmentBands equipment = DevCfg.EquipmentBands.Find(x => x.EquipmentName == devType);
            return equipment == null ? null : equipment.Bands.Find(match);
        }

        private static bool SameID(string a, string b)
        {
            int x, y;
            if (int.TryParse(a, out x) && int.TryParse(b, out y))
            {
                return x == y;
            }
            return a == b;
        }
        #endregion

        #region Sweep parameters
        /// <summary>
        /// The stored sweep parameters of a band or band pair in the current table (changes to it
        /// are the configuration's), or null.
        /// </summary>
        public BandSweepPara GetBandSweepPara(string band)
        {
            return DevCfg.CurrentBandSweepParas.Find(x => x.Band == band);
        }

        /// <summary>
        /// The shipped sweep parameters of a band, from the built-in defaults' table of the same
        /// combiner type, as a new object; a band the defaults lack gets a copy of its current ones.
        /// </summary>
        public BandSweepPara GetDefaultBandPara(string band)
        {
            XElement dev = DefaultDocument().Root.Element("DevConfig");
            BandSweepPara para = DevConfig.ReadSweepParas(dev.Element(DevConfig.SweepParasSection(DevCfg.Tables))).Find(x => x.Band == band);
            return para ?? GetCurrentBandParas(band, true);
        }

        /// <summary>
        /// The sweep parameters of the band pair in a multi-sweep, of the F1 band otherwise.
        /// </summary>
        public BandSweepPara GetCurrentBandSweepPara()
        {
            return GetBandSweepPara(DevCfg.IsMSweep ? DevCfg.BandPairName : DevCfg.F1Band);
        }

        /// <summary>
        /// The sweep parameters of a band; with isClone a copy to edit, which UpdateBandParas
        /// stores.
        /// </summary>
        public BandSweepPara GetCurrentBandParas(string band, bool isClone)
        {
            BandSweepPara para = GetBandSweepPara(band);
            if (para == null || !isClone)
            {
                return para;
            }
            return (BandSweepPara)para.Clone();
        }

        /// <summary>
        /// The parameters of the current order (MPIMOrder in a multi-sweep, PIMOrder otherwise) in
        /// the current band; those of the band's first order when it has none for it.
        /// </summary>
        public SweepParameter GetCurrentSweepPara()
        {
            BandSweepPara para = GetCurrentBandSweepPara();
            if (para == null)
            {
                return null;
            }
            PIMOrder order = DevCfg.IsMSweep ? DevCfg.MPIMOrder : DevCfg.PIMOrder;
            return para.SweepParas.Find(x => x.PimOrder == order) ?? para.SweepParas.FirstOrDefault();
        }

        /// <summary>
        /// Stores edited sweep parameters as those of the band (a band not in the table is added)
        /// and works out their fIM ranges again.
        /// </summary>
        public void UpdateBandParas(BandSweepPara para, string band)
        {
            BandSweepPara stored = GetBandSweepPara(band);
            if (stored == null)
            {
                stored = (BandSweepPara)para.Clone();
                DevCfg.CurrentBandSweepParas.Add(stored);
            }
            else
            {
                stored.Copy(para);
                stored.IMsStr = para.IMsStr;
            }
            stored.Band = band;
            stored.SweepParas.ForEach(x => x.ReCalculateFimRang(stored.F1Band ?? band));
        }

        /// <summary>
        /// Switches the current band table and band sweep parameters to those of the combiner
        /// type.
        /// </summary>
        public void UpdateCurrentBandSweepParas(CombinerType combinerType)
        {
            DevCfg.SelectTables(combinerType);
        }

        /// <summary>
        /// The chart's X range [min, max]: 0 to the duration for a time sweep, the fIM range of the
        /// current parameters for a frequency sweep, the IM3 range of the F1 sweep for a noise
        /// sweep.
        /// </summary>
        public List<double> GetSweepResultXAxisRange()
        {
            if (DevCfg.SweepType == SweepType.PIM_TIME)
            {
                return new List<double> { 0, DevCfg.MeasureModePara.DurationTime };
            }
            SweepParameter para = GetCurrentSweepPara();
            string band = GetCurrentBandSweepPara().F1Band;
            List<double> range;
            if (DevCfg.SweepType == SweepType.PIM_NOISE)
            {
                range = new List<double>
                {
                    CalculateFim.Fim(PIMOrder.IM3, para.F1Start, para.FreqF2Fixed, band),
                    CalculateFim.Fim(PIMOrder.IM3, para.F1Stop, para.FreqF2Fixed, band)
                };
            }
            else
            {
                SweepParameter fim = (SweepParameter)para.Clone();
                fim.ReCalculateFimRang(band);
                range = new List<double> { fim.FimMin, fim.FimMax };
            }
            range.Sort();
            return range;
        }
        #endregion

        #region Multi-sweep
        /// <summary>
        /// Matches the scanned devices to each item of a multi-sweep: a device whose type carries the
        /// pair's F1 (F2) band is a choice for F1 (F2). An item keeps its devices while they are
        /// choices and otherwise takes the first; its receiver is the SA for an external receiver,
        /// else it stays on one of the choices or takes the F1 device. An item with choices for
        /// both is run (CanDo). Returns whether every item can be run.
        /// </summary>
        public bool CheckMSweepDevices(MSweep ms)
        {
            if (ms == null)
            {
                return false;
            }
            List<PIMDevice> devices = DevCfg.DevicesInfo.Values.Where(x => x.DeviceCategory != DeviceCategory.SA && x.DeviceType != null).ToList();
            foreach (MSweepItem item in ms.MSweepItems)
            {
                item.F1MatchDevs.Clear();
                item.F2MatchDevs.Clear();
                BandSweepPara para = GetBandSweepPara(item.BandPairName);
                if (para != null)
                {
                    foreach (PIMDevice device in devices)
                    {
                        if (FindBandByVBand(para.F1Band, device.DeviceType, device.Address) != null)
                        {
                            item.F1MatchDevs.Add(new F1MatchDevice { F1Comm = device.Address, F1DeviceType = device.DeviceType, F1DeviceName = device.DeviceName });
                        }
                        if (FindBandByVBand(para.F2Band, device.DeviceType, device.Address) != null)
                        {
                            item.F2MatchDevs.Add(new F2MatchDevice { F2Comm = device.Address, F2DeviceType = device.DeviceType, F2DeviceName = device.DeviceName });
                        }
                    }
                }
                item.F1HaveMatchDev = item.F1MatchDevs.Count > 0;
                item.F2HaveMatchDev = item.F2MatchDevs.Count > 0;
                if (item.F1HaveMatchDev && !item.F1MatchDevs.Exists(x => x.F1Comm == item.F1Comm))
                {
                    item.F1Comm = item.F1MatchDevs[0].F1Comm;
                    item.F1DeviceType = item.F1MatchDevs[0].F1DeviceType;
                    item.F1DeviceName = item.F1MatchDevs[0].F1DeviceName;
                }
                if (item.F2HaveMatchDev && !item.F2MatchDevs.Exists(x => x.F2Comm == item.F2Comm))
                {
                    item.F2Comm = item.F2MatchDevs[0].F2Comm;
                    item.F2DeviceType = item.F2MatchDevs[0].F2DeviceType;
                    item.F2DeviceName = item.F2MatchDevs[0].F2DeviceName;
                }
                if (DevCfg.ReceiverPortType == ReceiverPortType.External)
                {
                    item.RXComPortId = "SA";
                }
                else if (!item.F1MatchDevs.Exists(x => x.F1Comm == item.RXComPortId) && !item.F2MatchDevs.Exists(x => x.F2Comm == item.RXComPortId))
                {
                    item.RXComPortId = item.F1Comm;
                }
                item.CanDo = item.F1HaveMatchDev && item.F2HaveMatchDev;
            }
            return ms.MSweepItems.All(x => x.CanDo);
        }

        /// <summary>
        /// Takes the devices of the active multi-sweep's item for the band pair, the current
        /// MPIMOrder and MeasureSolution (as FormMSweepLineCheck confirmed them) into DevCfg, with
        /// the pair's F1 and F2 bands.
        /// </summary>
        public void UpdateMSweepDevice(string band)
        {
            MSweep ms = DevCfg.MSweeps.Find(x => x.MSweepName == DevCfg.ActiveMSweep);
            MSweepItem item = ms == null ? null : ms.GetMSweepItem(band, DevCfg.MPIMOrder, DevCfg.MeasureSolution);
            if (item == null)
            {
                return;
            }
            DevCfg.F1ComPortId = item.F1Comm;
            DevCfg.F1DeviceType = item.F1DeviceType;
            DevCfg.F1DeviceName = item.F1DeviceName;
            DevCfg.F2ComPortId = item.F2Comm;
            DevCfg.F2DeviceType = item.F2DeviceType;
            DevCfg.F2DeviceName = item.F2DeviceName;
            DevCfg.RXComPortId = item.RXComPortId;
            BandSweepPara para = GetBandSweepPara(band);
            if (para != null)
            {
                DevCfg.F1Band = para.F1Band;
                DevCfg.F2Band = para.F2Band;
            }
        }
        #endregion

        #region XML helpers
        /// <summary>
        /// The child element of that name, added when the document lacks it.
        /// </summary>
        private static XElement Child(XElement parent, string name)
        {
            XElement child = parent.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                parent.Add(child);
            }
            return child;
        }

        /// <summary>
        /// Puts a new element in place of the one of the same name, or adds it.
        /// </summary>
        private static void Replace(XElement parent, XElement element)
        {
            XElement old = parent.Element(element.Name);
            if (old == null)
            {
                parent.Add(element);
            }
            else
            {
                old.ReplaceWith(element);
            }
        }

        private static void Set(XElement parent, string name, object value)
        {
            Child(parent, name).Value = Text(value);
        }

        /// <summary>
        /// Values as the file holds them: numbers in the invariant culture, booleans as True/False
        /// (the installer's upgrade compares IsMBand with "True" and "False").
        /// </summary>
        private static string Text(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is double)
            {
                return Format((double)value);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Value(XElement parent, string name)
        {
            XElement element = parent == null ? null : parent.Element(name);
            return element == null ? null : element.Value.Trim();
        }

        private static T ParseEnum<T>(string text, T otherwise) where T : struct
        {
            T value;
            return text != null && Enum.TryParse(text.Trim(), true, out value) ? value : otherwise;
        }

        private static double ParseDouble(string text, double otherwise)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : otherwise;
        }

        private static int ParseInt(string text, int otherwise)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : otherwise;
        }

        private static bool ParseBool(string text, bool otherwise)
        {
            bool value;
            return bool.TryParse(text == null ? null : text.Trim(), out value) ? value : otherwise;
        }
        #endregion
    }
}
