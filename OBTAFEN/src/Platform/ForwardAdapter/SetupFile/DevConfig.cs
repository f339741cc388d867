/*
 * Holds the instrument side of the configuration as it is read from one XML element and written
 * back into one. The constructor hands the element to Load, which resets the run-time state and
 * then reads every setting, list and table. The coupler and filter tables are both kept in private
 * fields. SelectTables points CurrentBands and CurrentBandSweepParas at one pair of them, and Load
 * calls it last with the CombinerType it read. WriteTo rebuilds the list sections and sets the
 * single values, so edits made through CurrentBands, CurrentBandSweepParas, MSweeps or CurrentSA
 * are what gets saved. DevicesInfo is never written.
 */
using OBTAFEN.Platform.BasicData;
using OBTAFEN.Platform.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal partial class SetupManager
    {
        /// <summary>
        /// The instrument side of the configuration, the DevConfig element of Config.xml: the
        /// devices found by the scan, the F1/F2/receiver ports and what the instruments report,
        /// the measurement settings, the spectrum analysers, the band tables with their sweep
        /// parameters and the multi-sweeps. Band tables and sweep parameters come twice, for the
        /// coupler (Bands, PIM) and the filter combiner (BandsFilterCombiner, PIMFilterCombiner);
        /// CurrentBands and CurrentBandSweepParas are those of one combiner type.
        /// </summary>
        internal class DevConfig
        {
            /// <summary>
            /// Initialisation asks the analyser for ports 1 to 16 (Initialize.cs).
            /// </summary>
            private const int RFPORTS = 16;

            /// <summary>
            /// Read from the RSAnalyzerSetup section. CurrentSA may append to it, and
            /// WriteAnalyzers writes every entry, including those appended.
            /// </summary>
            private List<RSAnalyzerSetup> analyzers;
            /// <summary>
            /// Keyed by the Name attribute of each DeviceSupportOrder child. It is filled only by
            /// Load and never written back.
            /// </summary>
            private Dictionary<string, List<PIMOrder>> supportOrders;
            /// <summary>
            /// The current lists share these objects rather than copying them, so changes made
            /// through CurrentBands land here and are saved by WriteTo.
            /// </summary>
            private List<Band> couplerBands;
            private List<Band> filterBands;
            /// <summary>
            /// The same sharing holds for CurrentBandSweepParas and these two lists.
            /// </summary>
            private List<BandSweepPara> couplerParas;
            private List<BandSweepPara> filterParas;

            /// <summary>
            /// All reading happens in Load, which can also be called again later to reload from a
            /// fresh element.
            /// </summary>
            public DevConfig(XElement xml)
            {
                Load(xml);
            }

            #region Devices
            /// <summary>
            /// The devices by address ("COMn" or "ip:port"); the scan and DevicePool fill it, loading
            /// leaves it empty.
            /// </summary>
            public Dictionary<string, PIMDevice> DevicesInfo { get; private set; }

            /// <summary>
            /// The device at the address, or null.
            /// </summary>
            public PIMDevice GetDeviceInfo(string address)
            {
                PIMDevice device;
                // The null check comes first because Dictionary.TryGetValue throws on a null key.
                // A null address therefore yields null like an unknown one.
                if (address != null && DevicesInfo.TryGetValue(address, out device))
                {
                    return device;
                }
                return null;
            }

            /// <summary>
            /// The port the user chose to initialise; null initialises every device.
            /// </summary>
            public string ComPortFromUserInit { get; set; }

            public string F1Band { get; set; }
            public string F2Band { get; set; }
            public string F1DeviceType { get; set; }
            public string F2DeviceType { get; set; }
            public string F1DeviceName { get; set; }
            public string F2DeviceName { get; set; }
            /// <summary>
            /// Load fills both serial numbers and both firmware strings from one shared element
            /// each; see Load and WriteTo.
            /// </summary>
            public string F1SerialNo { get; set; }
            public string F2SerialNo { get; set; }
            public string F1Firmware { get; set; }
            public string F2Firmware { get; set; }
            public string F1ComPortId { get; set; }
            public string F2ComPortId { get; set; }
            public string RXComPortId { get; set; }

            /// <summary>
            /// The most RF ports shown for a device.
            /// </summary>
            public int RFPortN
            {
                // A fixed count rather than a configuration value.
                get { return RFPORTS; }
            }

            /// <summary>
            /// The RF port (from 1) the SetRFPort task selects.
            /// </summary>
            public int RFPortID { get; set; }

            /// <summary>
            /// The "ip:port" addresses of the configuration's PPLDevices, tried by the device scan.
            /// </summary>
            internal List<string> PPLDevices { get; private set; }
            #endregion

            #region Measurement settings
            public MeasureSolution MeasureSolution { get; set; }
            public SweepType SweepType { get; set; }
            public PIMOrder PIMOrder { get; set; }

            /// <summary>
            /// The order of the multi-sweep item being run.
            /// </summary>
            public PIMOrder MPIMOrder { get; set; }
            public PowerUnits PowerUnit { get; set; }
            public ReceiverPortType ReceiverPortType { get; set; }
            /// <summary>
            /// Spelt as it stands; it is stored under the OperationMode element.
            /// </summary>
            public OperationMode OpeartionMode { get; set; }
            public RFSwitch Pa1Actived { get; set; }
            public RFSwitch Pa2Actived { get; set; }
            /// <summary>
            /// Replaced only by Load. WriteTo writes its fields one by one into the MeasureModePara
            /// child.
            /// </summary>
            public MeasureModePara MeasureModePara { get; private set; }
            /// <summary>
            /// Setting this does not switch the tables. Only SelectTables does, and Load calls it
            /// with this value.
            /// </summary>
            public CombinerType CombinerType { get; set; }
            public EquipCatalog EquipCatalog { get; set; }
            #endregion

            #region Spectrum analyser
            /// <summary>
            /// The setup of the analyser named by CurrentSAName; one is added for a name the
            /// configuration has none for.
            /// </summary>
            public RSAnalyzerSetup CurrentSA
            {
                get
                {
                    // Matches by exact SAName. If the list holds several setups with that name,
                    // the first one wins.
                    RSAnalyzerSetup setup = analyzers.Find(x => x.SAName == CurrentSAName);
                    // A miss appends a fresh setup that has only SAName set. Later reads with the
                    // same name return that same object, and WriteTo saves it.
                    if (setup == null)
                    {
                        setup = new RSAnalyzerSetup();
                        setup.SAName = CurrentSAName;
                        analyzers.Add(setup);
                    }
                    return setup;
                }
            }

            public SAName CurrentSAName { get; set; }
            #endregion

            #region Bands and sweeps
            /// <summary>
            /// The same list object as couplerBands or filterBands, chosen by SelectTables.
            /// </summary>
            public List<Band> CurrentBands { get; private set; }
            public List<EquipmentBands> EquipmentBands { get; private set; }
            public List<BandSweepPara> CurrentBandSweepParas { get; private set; }
            public List<MSweep> MSweeps { get; private set; }
            /// <summary>
            /// Read from and written to the ActiveMSweep element; nothing here checks it against
            /// the names in MSweeps.
            /// </summary>
            public string ActiveMSweep { get; set; }

            /// <summary>
            /// The band pair of the multi-sweep item being run.
            /// </summary>
            public string BandPairName { get; set; }

            /// <summary>
            /// The combiner type whose tables are current.
            /// </summary>
            internal CombinerType Tables { get; private set; }

            /// <summary>
            /// The description of a band of the current table; the name itself for a band it lacks.
            /// </summary>
            public string BandName2Desc(string name)
            {
                // Exact name match; the first band found wins.
                Band band = CurrentBands.Find(x => x.Name == name);
                // Example: a band named B1 with an empty Description gives "B1", and so does a
                // name with no band at all. Because ReadBands fills a missing Description from
                // Name, loaded bands normally carry a description.
                return band == null || string.IsNullOrEmpty(band.Description) ? name : band.Description;
            }

            /// <summary>
            /// The name of the band with that description; the text itself when no band has it.
            /// </summary>
            public string BandDesc2Name(string description)
            {
                // Exact description match; the first band wins. Since a missing Description was
                // filled from Name on load, passing a band's name also finds it when its
                // description is that name.
                Band band = CurrentBands.Find(x => x.Description == description);
                return band == null ? description : band.Name;
            }

            /// <summary>
            /// The orders DeviceSupportOrder gives the band, the default first.
            /// </summary>
            internal List<PIMOrder> SupportedOrders(string band)
            {
                List<PIMOrder> orders;
                // A hit returns the stored list itself, so a caller that changes it changes the
                // stored orders. A null or unknown band gets a new empty list each call.
                return band != null && supportOrders.TryGetValue(band, out orders) ? orders : new List<PIMOrder>();
            }

            internal void SelectTables(CombinerType combinerType)
            {
                // Tables records which pair is current. Every value other than Filter selects the
                // coupler tables.
                Tables = combinerType;
                // Only the references are swapped, so switching back and forth keeps the edits
                // made to each table.
                CurrentBands = combinerType == CombinerType.Filter ? filterBands : couplerBands;
                CurrentBandSweepParas = combinerType == CombinerType.Filter ? filterParas : couplerParas;
            }
            #endregion

            #region Flags and timing
            public bool IsMSweep { get; set; }
            public bool IsTestPassed { get; set; }

            /// <summary>
            /// Stop sweeping once the test has passed.
            /// </summary>
            public bool IsPassBreak { get; set; }
            public bool IsRunInVDevice { get; set; }

            /// <summary>
            /// Choose transmit and receive devices apart (FormDevSetup) after a scan.
            /// </summary>
            public bool RxTxPanelVisible { get; set; }

            /// <summary>
            /// Wait before the first node of a sweep, in ms.
            /// </summary>
            public int FirstNodeWaitTime { get; set; }

            /// <summary>
            /// Wait for a reply, in ms.
            /// </summary>
            public int Timeout { get; set; }

            /// <summary>
            /// Wait for a reply while scanning, in ms.
            /// </summary>
            public int ScanDeviceTimeout { get; set; }
            #endregion

            #region Read and write
            /// <summary>
            /// Fills every value from a DevConfig element; the device list starts empty.
            /// </summary>
            internal void Load(XElement xml)
            {
                // A new dictionary, so a reload discards any devices found by an earlier scan.
                DevicesInfo = new Dictionary<string, PIMDevice>();
                ComPortFromUserInit = null;
                // The fallback to an empty string keeps these strings non-null whenever Value
                // gives null.
                F1ComPortId = Value(xml, "F1COM") ?? string.Empty;
                F2ComPortId = Value(xml, "F2COM") ?? string.Empty;
                RXComPortId = Value(xml, "ReceiveDevice") ?? string.Empty;
                // One SN element fills both serial numbers, and one FirmwareVer element fills both
                // firmware strings.
                F1SerialNo = F2SerialNo = Value(xml, "SN") ?? string.Empty;
                F1Firmware = F2Firmware = Value(xml, "FirmwareVer") ?? string.Empty;
                F1DeviceType = Value(xml, "F1DeviceType") ?? string.Empty;
                F1DeviceName = Value(xml, "F1DeviceName") ?? string.Empty;
                F2DeviceType = Value(xml, "F2DeviceType") ?? string.Empty;
                F2DeviceName = Value(xml, "F2DeviceName") ?? string.Empty;
                // Each enum comes from its element, with the second argument as the default. For
                // example, PIMOrder falls back to IM3 and CombinerType to Coupler.
                OpeartionMode = ParseEnum(Value(xml, "OperationMode"), OperationMode.Remote);
                Pa1Actived = ParseEnum(Value(xml, "PA1Actived"), RFSwitch.OFF);
                Pa2Actived = ParseEnum(Value(xml, "PA2Actived"), RFSwitch.OFF);
                SweepType = ParseEnum(Value(xml, "SweepType"), SweepType.PIM_FREQ);
                MeasureSolution = ParseEnum(Value(xml, "MeasureSolution"), MeasureSolution.REFLECT);
                IsMSweep = ParseBool(Value(xml, "IsMSweep"), false);
                F1Band = Value(xml, "F1Band") ?? string.Empty;
                F2Band = Value(xml, "F2Band") ?? string.Empty;
                PIMOrder = ParseEnum(Value(xml, "PIMOrder"), PIMOrder.IM3);
                // MPIMOrder starts out equal to PIMOrder. It is not written back by WriteTo.
                MPIMOrder = PIMOrder;
                ReceiverPortType = ParseEnum(Value(xml, "ReceivePort"), ReceiverPortType.Internal);
                CombinerType = ParseEnum(Value(xml, "CombinerType"), CombinerType.Coupler);
                PowerUnit = ParseEnum(Value(xml, "Unit"), PowerUnits.dBm);
                CurrentSAName = ParseEnum(Value(xml, "CurrentSA"), SAName.RSTCP);
                // Read before anything can use CurrentSA, which searches this list.
                analyzers = ReadAnalyzers(xml.Element("RSAnalyzerSetup"));
                // Each child's text is trimmed and blank entries are dropped; child element names
                // are not checked.
                PPLDevices = Items(xml.Element("PPLDevices")).Select(x => x.Value.Trim()).Where(x => x.Length > 0).ToList();
                MeasureModePara = ReadMeasureModePara(xml.Element("MeasureModePara"));
                // The defaults are 5000 ms for replies, 1000 ms while scanning and no wait before
                // the first node.
                Timeout = ParseInt(Value(xml, "Timeout"), 5000);
                ScanDeviceTimeout = ParseInt(Value(xml, "ScanDeviceTimeout"), 1000);
                FirstNodeWaitTime = ParseInt(Value(xml, "FirstNodeWaitTime"), 0);
                EquipCatalog = ParseEnum(Value(xml, "EquipmentCatalog"), EquipCatalog.RackT);
                IsRunInVDevice = ParseBool(Value(xml, "RunInVDevice"), false);
                // Orders is split on commas and each piece is trimmed. Only names defined in
                // PIMOrder are kept, and the written order is preserved, so the first one stays
                // the default. Example: Orders="IM3, foo" gives [IM3]. A missing Orders attribute
                // splits into one empty piece, which is dropped, giving an empty list.
                // ToDictionary throws if two children share a Name or if one lacks Name.
                supportOrders = Items(xml.Element("DeviceSupportOrder")).ToDictionary(
                    x => (string)x.Attribute("Name"),
                    x => ((string)x.Attribute("Orders") ?? string.Empty).Split(',').Select(o => o.Trim())
                        .Where(o => Enum.IsDefined(typeof(PIMOrder), o)).Select(o => (PIMOrder)Enum.Parse(typeof(PIMOrder), o)).ToList());
                // Each child of EquipmentBand becomes one entry, and each of its own children
                // becomes a BandID from its ID and Name attributes.
                EquipmentBands = Items(xml.Element("EquipmentBand")).Select(x => new EquipmentBands
                {
                    EquipmentName = (string)x.Attribute("Name"),
                    Bands = x.Elements().Select(b => new BandID { ID = (string)b.Attribute("ID"), Name = (string)b.Attribute("Name") }).ToList()
                }).ToList();
                // Both combiner types are read every time, so SelectTables can switch between them
                // without rereading the XML.
                couplerBands = ReadBands(xml.Element("Bands"));
                filterBands = ReadBands(xml.Element("BandsFilterCombiner"));
                // The section names come from SweepParasSection, the same names WriteTo uses.
                couplerParas = ReadSweepParas(xml.Element(SweepParasSection(CombinerType.Coupler)));
                filterParas = ReadSweepParas(xml.Element(SweepParasSection(CombinerType.Filter)));
                MSweeps = ReadMSweeps(xml.Element("MSweeps"));
                ActiveMSweep = Value(xml, "ActiveMSweep") ?? string.Empty;
                // These values describe the current run, so they are reset here rather than read
                // from the configuration.
                BandPairName = string.Empty;
                RFPortID = 1;
                IsTestPassed = false;
                IsPassBreak = false;
                RxTxPanelVisible = false;
                // This must come after the four tables are read, since it takes references to
                // them; it also sets Tables.
                SelectTables(CombinerType);
            }

            /// <summary>
            /// Writes the values that can change while the program runs into a DevConfig element;
            /// PPLDevices, DeviceSupportOrder, EquipmentBand and the elements no member reads stay as
            /// they are.
            /// </summary>
            internal void WriteTo(XElement xml)
            {
                Set(xml, "F1COM", F1ComPortId);
                Set(xml, "F2COM", F2ComPortId);
                Set(xml, "ReceiveDevice", RXComPortId);
                // Only the F1 serial number and firmware are written, to the shared SN and
                // FirmwareVer elements. F2 values set while the program runs are therefore not
                // kept.
                Set(xml, "SN", F1SerialNo);
                Set(xml, "FirmwareVer", F1Firmware);
                Set(xml, "F1DeviceType", F1DeviceType);
                Set(xml, "F1DeviceName", F1DeviceName);
                Set(xml, "F2DeviceType", F2DeviceType);
                Set(xml, "F2DeviceName", F2DeviceName);
                Set(xml, "OperationMode", OpeartionMode);
                Set(xml, "PA1Actived", Pa1Actived);
                Set(xml, "PA2Actived", Pa2Actived);
                Set(xml, "SweepType", SweepType);
                Set(xml, "MeasureSolution", MeasureSolution);
                Set(xml, "IsMSweep", IsMSweep);
                Set(xml, "F1Band", F1Band);
                Set(xml, "F2Band", F2Band);
                Set(xml, "PIMOrder", PIMOrder);
                Set(xml, "ReceivePort", ReceiverPortType);
                Set(xml, "CombinerType", CombinerType);
                Set(xml, "Unit", PowerUnit);
                Set(xml, "CurrentSA", CurrentSAName);
                // The whole RSAnalyzerSetup section is rebuilt from the list, so any analyser that
                // CurrentSA added is saved in full.
                Replace(xml, WriteAnalyzers());
                // The measurement-mode values are set one by one inside this child rather than by
                // rebuilding the child.
                XElement mode = Child(xml, "MeasureModePara");
                Set(mode, "SweepIntervalTime", MeasureModePara.SweepIntervalTime);
                Set(mode, "DurationTime", MeasureModePara.DurationTime);
                Set(mode, "SweepTimes", MeasureModePara.SweepTimes);
                Set(mode, "PAWaitTime", MeasureModePara.PAWaitTime);
                Set(mode, "DisplayMode", MeasureModePara.DisplayMode);
                Set(mode, "HistoryCurve", MeasureModePara.HistoryCurve);
                Set(mode, "PeakFlag", MeasureModePara.PeakFlag);
                Set(xml, "Timeout", Timeout);
                Set(xml, "ScanDeviceTimeout", ScanDeviceTimeout);
                Set(xml, "FirstNodeWaitTime", FirstNodeWaitTime);
                Set(xml, "EquipmentCatalog", EquipCatalog);
                Set(xml, "RunInVDevice", IsRunInVDevice);
                // Both tables are written whichever one is current, under the same section names
                // Load reads.
                Replace(xml, WriteBands("Bands", couplerBands));
                Replace(xml, WriteBands("BandsFilterCombiner", filterBands));
                Replace(xml, WriteSweepParas(SweepParasSection(CombinerType.Coupler), couplerParas));
                Replace(xml, WriteSweepParas(SweepParasSection(CombinerType.Filter), filterParas));
                // Rebuilt from MSweeps, so the multi-sweeps are saved in their current order and
                // content.
                Replace(xml, WriteMSweeps());
                Set(xml, "ActiveMSweep", ActiveMSweep);
            }

            /// <summary>
            /// The element holding the band sweep parameters of a combiner type.
            /// </summary>
            internal static string SweepParasSection(CombinerType combinerType)
            {
                // Every combiner type other than Filter maps to the PIM section.
                return combinerType == CombinerType.Filter ? "PIMFilterCombiner" : "PIM";
            }

            private static IEnumerable<XElement> Items(XElement section)
            {
                // A missing section reads as no items, so each reader returns an empty list
                // instead of failing on null.
                return section == null ? Enumerable.Empty<XElement>() : section.Elements();
            }

            /// <summary>
            /// Each analyser is an Analyzer element with SAName, SAAddress and SAPort attributes and
            /// one child element per command and setting, named as the RSAnalyzerSetup property.
            /// </summary>
            private static List<RSAnalyzerSetup> ReadAnalyzers(XElement section)
            {
                List<RSAnalyzerSetup> list = new List<RSAnalyzerSetup>();
                foreach (XElement x in Items(section))
                {
                    RSAnalyzerSetup sa = new RSAnalyzerSetup();
                    // An unparsable or missing SAName falls back to RSTCP, so several such entries
                    // all end up under that name.
                    sa.SAName = ParseEnum((string)x.Attribute("SAName"), SAName.RSTCP);
                    // Without the attribute, the address and port keep the values a new
                    // RSAnalyzerSetup already holds.
                    sa.SAAddress = (string)x.Attribute("SAAddress") ?? sa.SAAddress;
                    // The port is parsed as an int and then cast to ushort.
                    sa.SAPort = (ushort)ParseInt((string)x.Attribute("SAPort"), sa.SAPort);
                    sa.ResetCmd = Value(x, "ResetCmd");
                    sa.FIMCmd = Value(x, "FIMCmd");
                    sa.ReflevCmd = Value(x, "ReflevCmd");
                    sa.YScaleCmd = Value(x, "YScaleCmd");
                    sa.CenterFreqCmd = Value(x, "CenterFreqCmd");
                    sa.FreqSpanCmd = Value(x, "FreqSpanCmd");
                    sa.PreampStatusCmd = Value(x, "PreampStatusCmd");
                    sa.InputAttCmd = Value(x, "InputAttCmd");
                    sa.RBWCmd = Value(x, "RBWCmd");
                    sa.VBWCmd = Value(x, "VBWCmd");
                    sa.ReadMarkerCmd = Value(x, "ReadMarkerCmd");
                    sa.WaitCompleteCmd = Value(x, "WaitCompleteCmd");
                    // The numeric settings default to 0 and PreamplifyStatus to OFF when absent.
                    sa.RefLevel = ParseDouble(Value(x, "RefLevel"), 0);
                    sa.YScale = ParseDouble(Value(x, "YScale"), 0);
                    sa.CenterFreq = ParseDouble(Value(x, "CenterFreq"), 0);
                    sa.FreqSpan = ParseDouble(Value(x, "FreqSpan"), 0);
                    sa.PreamplifyStatus = ParseEnum(Value(x, "PreamplifyStatus"), RFSwitch.OFF);
                    sa.InputAttenuation = Value(x, "InputAttenuation");
                    sa.ResolutionBandWidth = Value(x, "ResolutionBandWidth");
                    sa.VideoBandWidth = Value(x, "VideoBandWidth");
                    list.Add(sa);
                }
                return list;
            }

            private XElement WriteAnalyzers()
            {
                // The layout mirrors ReadAnalyzers: the identity goes in attributes and one child
                // element holds each command and setting. The enum SAName is written by its name.
                return new XElement("RSAnalyzerSetup", analyzers.Select(sa => new XElement("Analyzer",
                    new XAttribute("SAName", sa.SAName),
                    new XAttribute("SAAddress", Text(sa.SAAddress)),
                    new XAttribute("SAPort", Text(sa.SAPort)),
                    new XElement("ResetCmd", Text(sa.ResetCmd)),
                    new XElement("FIMCmd", Text(sa.FIMCmd)),
                    new XElement("ReflevCmd", Text(sa.ReflevCmd)),
                    new XElement("YScaleCmd", Text(sa.YScaleCmd)),
                    new XElement("CenterFreqCmd", Text(sa.CenterFreqCmd)),
                    new XElement("FreqSpanCmd", Text(sa.FreqSpanCmd)),
                    new XElement("PreampStatusCmd", Text(sa.PreampStatusCmd)),
                    new XElement("InputAttCmd", Text(sa.InputAttCmd)),
                    new XElement("RBWCmd", Text(sa.RBWCmd)),
                    new XElement("VBWCmd", Text(sa.VBWCmd)),
                    new XElement("ReadMarkerCmd", Text(sa.ReadMarkerCmd)),
                    new XElement("WaitCompleteCmd", Text(sa.WaitCompleteCmd)),
                    new XElement("RefLevel", Text(sa.RefLevel)),
                    new XElement("YScale", Text(sa.YScale)),
                    new XElement("CenterFreq", Text(sa.CenterFreq)),
                    new XElement("FreqSpan", Text(sa.FreqSpan)),
                    new XElement("PreamplifyStatus", Text(sa.PreamplifyStatus)),
                    new XElement("InputAttenuation", Text(sa.InputAttenuation)),
                    new XElement("ResolutionBandWidth", Text(sa.ResolutionBandWidth)),
                    new XElement("VideoBandWidth", Text(sa.VideoBandWidth)))));
            }

            private static MeasureModePara ReadMeasureModePara(XElement x)
            {
                MeasureModePara para = new MeasureModePara();
                para.SweepIntervalTime = ParseDouble(Value(x, "SweepIntervalTime"), 0);
                para.DurationTime = ParseDouble(Value(x, "DurationTime"), 0);
                // SweepTimes defaults to 1 and PeakFlag to true; the other values default to 0,
                // ClearScreen or false.
                para.SweepTimes = ParseInt(Value(x, "SweepTimes"), 1);
                para.PAWaitTime = ParseInt(Value(x, "PAWaitTime"), 0);
                para.DisplayMode = ParseEnum(Value(x, "DisplayMode"), DisplayMode.ClearScreen);
                para.HistoryCurve = ParseBool(Value(x, "HistoryCurve"), false);
                para.PeakFlag = ParseBool(Value(x, "PeakFlag"), true);
                return para;
            }

            /// <summary>
            /// A band is a Band element with Type (Normal, VBand, BC), Name, Description and the
            /// transmit and receive limits in MHz.
            /// </summary>
            private static List<Band> ReadBands(XElement section)
            {
                // Description falls back to Name when absent, and Type falls back to Normal.
                return Items(section).Select(x => new Band
                {
                    Name = (string)x.Attribute("Name"),
                    Description = (string)x.Attribute("Description") ?? (string)x.Attribute("Name"),
                    BandType = ParseEnum((string)x.Attribute("Type"), BandType.Normal),
                    TxMin = ParseDouble((string)x.Attribute("TxMin"), 0),
                    TxMax = ParseDouble((string)x.Attribute("TxMax"), 0),
                    RxMin = ParseDouble((string)x.Attribute("RxMin"), 0),
                    RxMax = ParseDouble((string)x.Attribute("RxMax"), 0)
                }).ToList();
            }

            private static XElement WriteBands(string name, List<Band> bands)
            {
                // Description is always written, so after a save a band whose description came
                // from its name carries it explicitly.
                return new XElement(name, bands.Select(b => new XElement("Band",
                    new XAttribute("Type", b.BandType),
                    new XAttribute("Name", Text(b.Name)),
                    new XAttribute("Description", Text(b.Description)),
                    new XAttribute("TxMin", Text(b.TxMin)),
                    new XAttribute("TxMax", Text(b.TxMax)),
                    new XAttribute("RxMin", Text(b.RxMin)),
                    new XAttribute("RxMax", Text(b.RxMax)))));
            }

            /// <summary>
            /// Each band or band pair is a BandSweepPara element (IsMBand, IMs, and for a pair
            /// F1Band and F2Band) holding one Band element (Name and the F1, F2 and RX cable losses)
            /// with one child per order, named after it, holding its sweep parameters. The fIM
            /// ranges are worked out from them.
            /// </summary>
            internal static List<BandSweepPara> ReadSweepParas(XElement section)
            {
                List<BandSweepPara> list = new List<BandSweepPara>();
                foreach (XElement item in Items(section))
                {
                    // An item without a Band child is skipped. Since WriteSweepParas rebuilds the
                    // section from the list, such an item is gone after the next save.
                    XElement band = item.Element("Band");
                    if (band == null)
                    {
                        continue;
                    }
                    List<SweepParameter> paras = new List<SweepParameter>();
                    // Only children whose element name parses as a PIMOrder become sweep
                    // parameters. Others are ignored and are not written back.
                    foreach (XElement x in band.Elements())
                    {
                        PIMOrder order;
                        if (Enum.TryParse(x.Name.LocalName, out order))
                        {
                            paras.Add(ReadSweepParameter(x, order));
                        }
                    }
                    string name = (string)band.Attribute("Name");
                    bool isMBand = ParseBool((string)item.Attribute("IsMBand"), false);
                    // Without an IMs attribute, the string is built from the orders actually read.
                    // Example: a Band holding only an IM3 child gives "IM3".
                    BandSweepPara para = new BandSweepPara((string)item.Attribute("IMs") ?? string.Join(",", paras.Select(x => x.PimOrder.ToString())));
                    para.Band = name;
                    para.IsMBand = isMBand;
                    // A single band uses its own name for both F1Band and F2Band. A pair takes
                    // them from the item's attributes, which may be absent and so null.
                    para.F1Band = isMBand ? (string)item.Attribute("F1Band") : name;
                    para.F2Band = isMBand ? (string)item.Attribute("F2Band") : name;
                    // The stored attribute names F1Offset, F2Offset and RxLoss map to the
                    // cable-loss properties.
                    para.Port1CableLoss = ParseDouble((string)band.Attribute("F1Offset"), 0);
                    para.Port2CableLoss = ParseDouble((string)band.Attribute("F2Offset"), 0);
                    para.RxCableloss = ParseDouble((string)band.Attribute("RxLoss"), 0);
                    para.SweepParas = paras;
                    // The fIM ranges are recalculated only once SweepParas and F1Band are set. For
                    // a pair, the F1 band from the attribute is the one passed.
                    paras.ForEach(x => x.ReCalculateFimRang(para.F1Band));
                    list.Add(para);
                }
                return list;
            }

            private static SweepParameter ReadSweepParameter(XElement x, PIMOrder order)
            {
                SweepParameter para = new SweepParameter();
                para.PimOrder = order;
                para.F1Start = ParseDouble((string)x.Attribute("F1Start"), 0);
                para.F1Stop = ParseDouble((string)x.Attribute("F1Stop"), 0);
                // The attributes F1Fixed and F2Fixed fill FreqF1Fixed and FreqF2Fixed; every
                // missing number reads as 0.
                para.FreqF1Fixed = ParseDouble((string)x.Attribute("F1Fixed"), 0);
                para.F2Start = ParseDouble((string)x.Attribute("F2Start"), 0);
                para.F2Stop = ParseDouble((string)x.Attribute("F2Stop"), 0);
                para.FreqF2Fixed = ParseDouble((string)x.Attribute("F2Fixed"), 0);
                para.Step = ParseDouble((string)x.Attribute("Step"), 0);
                para.TimeF1Fixed = ParseDouble((string)x.Attribute("TimeF1Fixed"), 0);
                para.TimeF2Fixed = ParseDouble((string)x.Attribute("TimeF2Fixed"), 0);
                para.P1 = ParseDouble((string)x.Attribute("P1"), 0);
                para.P2 = ParseDouble((string)x.Attribute("P2"), 0);
                return para;
            }

            private static XElement WriteSweepParas(string name, List<BandSweepPara> list)
            {
                // Writes the layout ReadSweepParas reads. IMs comes from IMsStr, and each order
                // element is named by PimOrder so that Enum.TryParse can read it back.
                return new XElement(name, list.Select(p =>
                {
                    XElement item = new XElement("BandSweepPara",
                        new XAttribute("IsMBand", Text(p.IsMBand)),
                        new XAttribute("IMs", p.IMsStr));
                    // F1Band and F2Band are written only for pairs, matching Load, which reads
                    // them only when IsMBand is true.
                    if (p.IsMBand)
                    {
                        item.Add(new XAttribute("F1Band", Text(p.F1Band)), new XAttribute("F2Band", Text(p.F2Band)));
                    }
                    item.Add(new XElement("Band",
                        new XAttribute("Name", Text(p.Band)),
                        new XAttribute("F1Offset", Text(p.Port1CableLoss)),
                        new XAttribute("F2Offset", Text(p.Port2CableLoss)),
                        new XAttribute("RxLoss", Text(p.RxCableloss)),
                        p.SweepParas.Select(s => new XElement(s.PimOrder.ToString(),
                            new XAttribute("F1Start", Text(s.F1Start)),
                            new XAttribute("F1Stop", Text(s.F1Stop)),
                            new XAttribute("F1Fixed", Text(s.FreqF1Fixed)),
                            new XAttribute("F2Start", Text(s.F2Start)),
                            new XAttribute("F2Stop", Text(s.F2Stop)),
                            new XAttribute("F2Fixed", Text(s.FreqF2Fixed)),
                            new XAttribute("Step", Text(s.Step)),
                            new XAttribute("TimeF1Fixed", Text(s.TimeF1Fixed)),
                            new XAttribute("TimeF2Fixed", Text(s.TimeF2Fixed)),
                            new XAttribute("P1", Text(s.P1)),
                            new XAttribute("P2", Text(s.P2))))));
                    return item;
                }));
            }

            /// <summary>
            /// A multi-sweep is an MSweep element (Name) with one Item element per step.
            /// </summary>
            private static List<MSweep> ReadMSweeps(XElement section)
            {
                List<MSweep> list = new List<MSweep>();
                foreach (XElement x in Items(section))
                {
                    MSweep ms = new MSweep();
                    ms.MSweepName = (string)x.Attribute("Name");
                    // This marks every multi-sweep built here as one that came from the
                    // configuration. The flag itself is not written back.
                    ms.IsReadFromCnfg = true;
                    // Every child counts as an item whatever its element name, so it is read even
                    // if it is not named Item.
                    foreach (XElement i in x.Elements())
                    {
                        MSweepItem item = new MSweepItem();
                        item.BandPairName = (string)i.Attribute("BandPairName");
                        // A missing or unparsable order falls back to IM3, and a missing or
                        // unparsable solution falls back to REFLECT.
                        item.PIMOrder = ParseEnum((string)i.Attribute("PIMOrder"), PIMOrder.IM3);
                        item.MeasureSolution = ParseEnum((string)i.Attribute("MeasureSolution"), MeasureSolution.REFLECT);
                        item.F1Comm = (string)i.Attribute("F1Comm");
                        item.F1DeviceType = (string)i.Attribute("F1DeviceType");
                        item.F1DeviceName = (string)i.Attribute("F1DeviceName");
                        item.F2Comm = (string)i.Attribute("F2Comm");
                        item.F2DeviceType = (string)i.Attribute("F2DeviceType");
                        item.F2DeviceName = (string)i.Attribute("F2DeviceName");
                        item.RXComPortId = (string)i.Attribute("RXComPortId");
                        ms.MSweepItems.Add(item);
                    }
                    list.Add(ms);
                }
                return list;
            }

            private XElement WriteMSweeps()
            {
                // Each item is written as an Item element. The two enums are written by name, the
                // form ReadMSweeps parses.
                return new XElement("MSweeps", MSweeps.Select(ms => new XElement("MSweep",
                    new XAttribute("Name", Text(ms.MSweepName)),
                    ms.MSweepItems.Select(i => new XElement("Item",
                        new XAttribute("BandPairName", Text(i.BandPairName)),
                        new XAttribute("PIMOrder", i.PIMOrder),
                        new XAttribute("MeasureSolution", i.MeasureSolution),
                        new XAttribute("F1Comm", Text(i.F1Comm)),
                        new XAttribute("F1DeviceType", Text(i.F1DeviceType)),
                        new XAttribute("F1DeviceName", Text(i.F1DeviceName)),
                        new XAttribute("F2Comm", Text(i.F2Comm)),
                        new XAttribute("F2DeviceType", Text(i.F2DeviceType)),
                        new XAttribute("F2DeviceName", Text(i.F2DeviceName)),
                        new XAttribute("RXComPortId", Text(i.RXComPortId)))))));
            }
            #endregion
        }
    }
}
