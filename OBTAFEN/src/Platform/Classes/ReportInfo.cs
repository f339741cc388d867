/*
 * Collects the captions and formatted values that fill a PIM measurement report: localized labels,
 * device and sweep details, worst point, alarm level, pass/fail stamp, save path, and chart and
 * logo locations. Device settings arrive through setRInfoFromDevCnfg or setRInfoFrom into a
 * private snapshot. Application settings arrive through setRInfoFromAppCnfg, and sweep parameters
 * through SweepPara; setPIMWorstPoint and setPageNumber adjust the device snapshot afterwards.
 * Generate then reads both snapshots and the sweep parameters and fills the report fields in one
 * pass, so the device and application setters must run before it. The four Max coordinates and
 * UpMax/DnMax live in static fields shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Apps.Winforms;
using System.Drawing;
using OBTAFEN.Platform.ForwardAdapter;
using System.IO;

namespace OBTAFEN.Platform.Classes
{
    internal class ReportInfo
    {
        #region Properities

        public const int HeadLineCount = 6; 
        
        /// <summary>
        /// Filled by Generate with the name of the configured power unit, for example the enum name
        /// dBm.
        /// </summary>
        public string PaUnit
        {
            get { return paUnit; }
            set { paUnit = value; }
        }
        string paUnit;

        public string FreqUnit
        {
            get { return freqUnit; }
            set { freqUnit = value; }
        }
        /// <summary>
        /// Starts as "MHz" and Generate does not change it, which matches the MHz unit Generate
        /// uses when formatting every frequency.
        /// </summary>
        string freqUnit = "MHz";

        /// <summary>
        /// The getter hands out the instance created in the constructor. The setter calls Copy on
        /// that instance instead of storing the reference it is given, so callers holding the old
        /// reference still see the new values.
        /// </summary>
        internal SweepParameter SweepPara
        {
            get { return _sweepPara; }
            set { this._sweepPara.Copy(value); }
        }
        SweepParameter _sweepPara;

        /// <summary>
        /// Plot points for the up and down sweeps; nothing in this class creates or fills these
        /// lists.
        /// </summary>
        public List<PointF> upPIMPoints
        {
            get { return _upPIMPoints; }
            set { _upPIMPoints = value; }
        }
        private List<PointF> _upPIMPoints;

        public List<PointF> dnPIMPoints
        {
            get { return _dnPIMPoints; }
            set { _dnPIMPoints = value; }
        }
        private List<PointF> _dnPIMPoints;

        public string LogoUrl
        {
            get { return logoUrl; }
            set { logoUrl = value; }
        }
        string logoUrl;

        /// <summary>
        /// Holds the lowercase text "true" or "false", set by Generate after checking whether the
        /// logo file exists on disk.
        /// </summary>
        public string LogoUrlOK { get { return logoUrlOK; } }
        string logoUrlOK;

        public string ChartUrl
        {
            get { return chartUrl; }
            set { chartUrl = value; }
        }
        string chartUrl;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        string title;

        /// <summary>
        /// Localized X-axis caption chosen by Generate from the sweep type; XTitleEN below holds
        /// the English caption from the matching "_en" resource key.
        /// </summary>
        public string XTitle { get { return xTitle; } }
        string xTitle;

        internal string XTitleEN { get { return xTitleEN; } }
        string xTitleEN;

        /// <summary>
        /// Localized Y-axis caption chosen by Generate from the power unit; YTitleEN holds the
        /// English one.
        /// </summary>
        public string YTitle { get { return yTitle; } }
        string yTitle;

        internal string YTitleEN { get { return yTitleEN; } }
        string yTitleEN;

        public string MD5Hash
        {
            get { return md5Hash; }
            set { md5Hash = value; }
        }
        string md5Hash;

        public string ReportDate
        {
            get{return reportDate;}
            set { reportDate = value; }
        }
        string reportDate;

        public string DeviceInfo
        {
            get { return deviceInfo; }
            set { deviceInfo = value; }
        }
        string deviceInfo;

        public string DeviceInfoValue
        {
            get { return deviceInfoValue; }
            set { deviceInfoValue = value; }
        }
        string deviceInfoValue;

        /// <summary>
        /// The backing field is static, so setting UpMaxX on one ReportInfo changes it for every
        /// instance. The same applies to UpMaxY, DnMaxX, DnMaxY, UpMax and DnMax.
        /// </summary>
        internal static float upMaxX;
        public float UpMaxX
        {
            get { return upMaxX; }
            set { upMaxX = value;}
        }

        internal static float upMaxY;
        public float UpMaxY
        {
            get { return upMaxY; }
            set { upMaxY = value; }
        }

        internal static float dnMaxX;
        public float DnMaxX
        {
            get { return dnMaxX; }
            set { dnMaxX = value; }
        }

        internal static float dnMaxY;
        public float DnMaxY
        {
            get { return dnMaxY; }
            set { dnMaxY = value; }
        }

        internal static string upMax;
        public string UpMax
        {
            get { return upMax; }
            set { upMax = value; }

        }

        internal static string dnMax;
        public string DnMax
        {
            get { return dnMax; }
            set { dnMax = value; }
        }

        public string Band
        {
            get { return band; }
            set { band = value; }
        }
        string band;

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }
        string deviceType;

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        string deviceName;

        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
        string serialNumber;

        public string PIMOrder
        {
            get { return _PIMOrder; }
            set { _PIMOrder = value; }
        }
        string _PIMOrder;

        public string PIMOrderValue
        {
            get { return _PIMOrderValue; }
            set { _PIMOrderValue = value; }
        }
        string _PIMOrderValue;

        public string SweepSolution
        {
            get { return sweepSolution; }
            set { sweepSolution = value; }
        }
        string sweepSolution;

        public string SweepSolutionValue
        {
            get { return sweepSolutionValue; }
            set { sweepSolutionValue = value; }
        }
        string sweepSolutionValue;

        public string SweepSolutionDesc
        {
            get { return sweepSolutionDesc; }
            set { sweepSolutionDesc = value; }
        }
        string sweepSolutionDesc;

        public string SweepTypeField
        {
            get { return sweepType; }
            set { sweepType = value; }
        }
        string sweepType;

        public string SweepTypeValue
        {
            get { return sweepTypeValue; }
            set { sweepTypeValue = value; }
        }
        string sweepTypeValue;

        public string SweepTypeDesc
        {
            get { return sweepTypeDesc; }
            set { sweepTypeDesc = value; }
        }
        string sweepTypeDesc;

        public string Signal1Name
        {
            get { return signal1Name; }
            set { signal1Name = value; }
        }
        string signal1Name;

        public string Signal2Name
        {
            get { return signal2Name; }
            set { signal2Name = value; }
        }
        string signal2Name;

        public string OutputPA
        {
            get { return outputPA; }
            set { outputPA = value; }
        }
        string outputPA;

        public string PA1Value
        {
            get { return _PA1Value; }
            set { _PA1Value = value; }
        }
        string _PA1Value;

        public string PA2Value
        {
            get { return _PA2Value; }
            set { _PA2Value = value; }
        }
        string _PA2Value;

        public string FixedFrequency
        {
            get { return fixedFrequency; }
            set { fixedFrequency = value; }
        }
        string fixedFrequency;

        public string StartFrequency
        {
            get { return startFrequency ; }
            set { startFrequency = value; }
        }
        string startFrequency;

        public string StopFrequency
        {
            get { return stopFrequency; }
            set { stopFrequency = value; }
        }
        string stopFrequency;

        public string RXFrequency
        {
            get { return rxFrequency; }
            set { rxFrequency = value; }
        }
        string rxFrequency;

        public string F1Fixed
        {
            get { return f1Fixed; }
            set { f1Fixed = value; }
        }
        string f1Fixed;

        public string F2Fixed
        {
            get { return f2Fixed; }
            set { f2Fixed = value; }
        }
        string f2Fixed;

        public string F1Start
        {
            get { return f1Start; }
            set { f1Start = value; }
        }
        string f1Start;

        public string F2Start
        {
            get { return f2Start; }
            set { f2Start = value; }
        }
        string f2Start;

        public string F1Stop
        {
            get { return f1Stop; }
            set { f1Stop = value; }
        }
        string f1Stop;

        public string F2Stop
        {
            get { return f2Stop; }
            set { f2Stop = value; }
        }
        string f2Stop;

        public string RXRange
        {
            get { return rxRange; }
            set { rxRange = value; }
        }
        string rxRange;

        /// <summary>
        /// Caption and value are set by Generate only for a multi-sweep; otherwise they keep any
        /// earlier value.
        /// </summary>
        public string BandPairName
        {
            get { return bandPairName; }
            set { bandPairName = value; }
        }
        string bandPairName;

        public string BandPairValue
        {
            get { return bandPairValue; }
            set { bandPairValue = value; }
        }
          string bandPairValue;

        public string WorstPointValue
        {
            get { return worstPointValue; }
            set { worstPointValue = value; }
        }
        string worstPointValue;

        public string WorstPointField
        {
            get { return worstPointField; }
            set { worstPointField = value; }
        }
        string worstPointField;

        public string TestTime
        {
            get { return testTime; }
            set { testTime = value; }
        }
        string testTime;

        public string TestTimeValue
        {
            get { return testTimeValue; }
            set { testTimeValue = value; }
        }

        string testTimeValue;

        public string TestComments
        {
            get { return testComments; }
            set { testComments = value; }
        }
        string testComments;

        public string CommentsValue
        {
            get { return commentsValue; }
            set { commentsValue = value; }
        }
        string commentsValue;

        public string DUTSerial
        {
            get { return dutSerial; }
            set { dutSerial = value; }
        }
        string dutSerial;

        public string DUTSerialValue
        {
            get { return dutSerialValue; }
            set { dutSerialValue = value; }
        }
        string dutSerialValue;

        public string AlarmLevel
        {
            get { return alarmLevel; }
            set { alarmLevel = value; }
        }
        string alarmLevel;

        /// <summary>
        /// Numeric alarm limit copied from the application settings by Generate; AlarmLevelValue is
        /// its formatted text.
        /// </summary>
        internal double limitValue;
         
        public string AlarmLevelValue
        {
            get { return alarmLevelValue; }
            set { alarmLevelValue = value; }
        }
        string alarmLevelValue;

        public string ImportFileName
        {
            get { return importFileName; }
            set { importFileName = value; }
        }
        string importFileName;

        public string ReportSavePath
        {
            get { return reportSavePath; }
            set { reportSavePath = value; }
        }
        string reportSavePath;

        /// <summary>
        /// Either "PASS", "FAIL" or empty, depending on whether the application settings enable the
        /// alarm stamp.
        /// </summary>
        public string PassOrFail
        {
            get { return passOrFail; }
            set { passOrFail = value; }
        }
        string passOrFail;

        /// <summary>
        /// Axis range passed into Generate and stored unchanged; XEnd, YBegin and YEnd follow the
        /// same rule.
        /// </summary>
        internal float XBegin
        {
            get { return xBegin; }
            set { xBegin = value; }
        }
        float xBegin;

        internal float XEnd
        {
            get { return xEnd; }
            set { xEnd = value; }
        }
        float xEnd;

        internal float YBegin
        {
            get { return yBegin; }
            set { yBegin = value; }
        }
        float yBegin;

        internal float YEnd
        {
            get { return yEnd; }
            set { yEnd = value; }
        }
        float yEnd;

        /// <summary>
        /// Set from the device snapshot by Generate for a multi-sweep, in the form "item/total".
        /// </summary>
        public string PageNumber { get { return pageNumber; }set { pageNumber = value; } }

        string pageNumber;

        #endregion

        #region from Device Config

        /// <summary>
        /// Has no effect until a device snapshot exists, because it writes into that snapshot
        /// rather than into pageNumber.
        /// </summary>
        internal void setPageNumber(string value)
        {
            if (fromDevCnfg != null)
                fromDevCnfg.PageNumber = value;
        }

        /// <summary>
        /// Also needs an existing device snapshot. The worst point stored here later drives
        /// WorstPointValue and the pass/fail stamp in Generate.
        /// </summary>
        internal void setPIMWorstPoint(PIMWorstPoint value)
        {
            if (fromDevCnfg != null)
                fromDevCnfg.wp = value;
        }

        /// <summary>
        /// Snapshot of the device settings a report needs, kept apart from the live configuration
        /// so a report can be produced from captured values.
        /// </summary>
        internal class RInfoFromDevConfig
        {
            internal string F1Band, F1SerialNo, F1DeviceName, F1DeviceType;
            internal string F2Band, F2SerialNo, F2DeviceName, F2DeviceType;
            internal PIMOrder PIMOrder;
            internal SweepType SweepType;
            internal MeasureSolution MeasureSolution;
            internal PowerUnits PowerUnit;
            internal bool IsMSweep;
            internal string DevInfoValue;
            internal string PageNumber;
            internal string BandPair;

            /// <summary>
            /// Worst measured point; Generate reads its level v, frequency f and, for time sweeps,
            /// time t.
            /// </summary>
            internal PIMWorstPoint wp;

            /// <summary>
            /// Copies every field of v into this snapshot, field by field.
            /// </summary>
            internal void clone(RInfoFromDevConfig v)
            {
                F1Band = v.F1Band;
                F1SerialNo = v.F1SerialNo;
                F1DeviceName = v.F1DeviceName;
                F1DeviceType = v.F1DeviceType;
                F2Band = v.F2Band;
                F2SerialNo = v.F2SerialNo;
                F2DeviceName = v.F2DeviceName;
                F2DeviceType = v.F2DeviceType;
                PIMOrder = v.PIMOrder;
                SweepType = v.SweepType;
                MeasureSolution = v.MeasureSolution;
                PowerUnit = v.PowerUnit;
                IsMSweep = v.IsMSweep;
                DevInfoValue = v.DevInfoValue;
                PageNumber = v.PageNumber;
                BandPair = v.BandPair;
                wp = v.wp;
            }
        }


        /// <summary>
        /// Null until one of the two device setters runs; Generate dereferences it without a check.
        /// </summary>
        RInfoFromDevConfig fromDevCnfg;

        /// <summary>
        /// Creates the snapshot on first use and then copies v into it, so the caller's object is
        /// not kept.
        /// </summary>
        internal void setRInfoFrom(RInfoFromDevConfig value)
        {
            if (fromDevCnfg == null) fromDevCnfg = new RInfoFromDevConfig();
            fromDevCnfg.clone(value);
        }

        /// <summary>
        /// Copies band, device and sweep settings from the live device configuration. Band names
        /// are turned into their descriptions with BandName2Desc. For a multi-sweep it also works
        /// out the page number and a two-line device description.
        /// </summary>
        internal void setRInfoFromDevCnfg(SetupManager.DevConfig devCnfg)
        {
            if (fromDevCnfg == null) fromDevCnfg = new RInfoFromDevConfig();

            fromDevCnfg.F1Band = devCnfg.BandName2Desc(devCnfg.F1Band);
            fromDevCnfg.F1SerialNo = devCnfg.F1SerialNo;
            fromDevCnfg.F1DeviceName = devCnfg.F1DeviceName;
            fromDevCnfg.F1DeviceType = devCnfg.F1DeviceType;
            fromDevCnfg.F2Band = devCnfg.BandName2Desc(devCnfg.F2Band);
            fromDevCnfg.F2SerialNo = devCnfg.F2SerialNo;
            fromDevCnfg.F2DeviceName = devCnfg.F2DeviceName;
            fromDevCnfg.F2DeviceType = devCnfg.F2DeviceType;
            fromDevCnfg.PIMOrder = devCnfg.PIMOrder;
            fromDevCnfg.SweepType = devCnfg.SweepType;
            fromDevCnfg.MeasureSolution = devCnfg.MeasureSolution;
            fromDevCnfg.PowerUnit = devCnfg.PowerUnit;
            fromDevCnfg.IsMSweep = devCnfg.IsMSweep;
            fromDevCnfg.BandPair = devCnfg.BandPairName;
            // The page number and device description are only derived for a multi-sweep; a single
            // sweep leaves them as they were.
            if (devCnfg.IsMSweep)
            {
                // The multi-sweep order replaces the plain PIM order before the search below, so
                // items are matched on the order the multi-sweep uses.
                fromDevCnfg.PIMOrder = devCnfg.MPIMOrder;
                // Picks the multi-sweep whose name equals the active one.
                var tmp = devCnfg.MSweeps.First(x => x.MSweepName == devCnfg.ActiveMSweep);
                if (tmp != null)
                {
                    // Finds the item with the same band pair, the raw measure solution and the PIM
                    // order; FindIndex gives -1 when none matches.
                    int idx = tmp.MSweepItems.FindIndex(x => x.BandPairName == fromDevCnfg.BandPair
                        && x.MeasureSolution == fromDevCnfg.MeasureSolution
                        && x.PIMOrder == fromDevCnfg.PIMOrder);

                    // Turns the zero-based index into a one-based page label. For example, index 2
                    // of 5 items gives "3/5", and an index of -1 gives "0/5".
                    fromDevCnfg.PageNumber = (idx + 1).ToString() + "/" + tmp.MSweepItems.Count.ToString();

                    // Looks up the two bands of the band pair: index 0 is used for the F1 line and
                    // index 1 for the F2 line.
                    var tmpBands = SetupManager.sm.GetF1F2Band(fromDevCnfg.BandPair);
                    // Builds two lines joined by a newline, each made of band description, device
                    // name and serial number.
                    if (tmpBands != null)
                        fromDevCnfg.DevInfoValue = devCnfg.BandName2Desc(tmpBands[0].Name) + "/" + fromDevCnfg.F1DeviceName + "/" + fromDevCnfg.F1SerialNo +
                            "\n" + devCnfg.BandName2Desc(tmpBands[1].Name) + "/" + fromDevCnfg.F2DeviceName + "/" + fromDevCnfg.F2SerialNo;
                }
            }
            // Runs after the search above, because the search must match on the configured measure
            // solution. This line replaces it with the solution derived from the equipment catalog
            // for the report.
            fromDevCnfg.MeasureSolution = EquipCatalogTR.getSolutionForReportFrom(devCnfg.EquipCatalog, devCnfg.MeasureSolution, devCnfg.IsMSweep);
        }

        #endregion

        #region report info from app config

        /// <summary>
        /// Application settings a report needs: the alarm level, the folder for measurement data
        /// and whether to stamp pass/fail.
        /// </summary>
        private class RInfoFromAppConfig
        {
            internal double AlarmLevel;
            internal string MeasDataPath;
            internal bool showPassFail;
        }

        RInfoFromAppConfig fromAppCnfg;

        internal void setRInfoFromAppCnfg(SetupManager.AppConfig appCnfg)
        {
            if (fromAppCnfg == null) fromAppCnfg = new RInfoFromAppConfig();

            fromAppCnfg.AlarmLevel = appCnfg.AlarmLevel;
            fromAppCnfg.MeasDataPath = appCnfg.MeasDataPath;
            // True only when the alarm stamp switch is ON.
            fromAppCnfg.showPassFail = (appCnfg.AlarmStampStatus == RFSwitch.ON);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the sweep parameter instance that the SweepPara setter later copies into.
        /// </summary>
        public ReportInfo()
        {
            this._sweepPara = new SweepParameter();
        }

        /// <summary>
        /// Fills the report fields from the stored snapshots, the sweep parameters and the
        /// arguments. It needs setRInfoFromDevCnfg or setRInfoFrom and setRInfoFromAppCnfg to have
        /// run first. It reads the clock twice, once for the report date and once for the
        /// timestamp.
        /// </summary>
        public void Generate(float xBegin, float xEnd, float yBegin, float yEnd,string logoUrl, string chartUrl, string comments, string dutSerial, string fileName = ""
            )
        {
            this.XBegin = xBegin;
            this.XEnd = xEnd;
            this.YBegin = yBegin;
            this.YEnd = yEnd;

            // Every localized caption is looked up under this prefix, such as "PDFReport_Title".
            string tmp1 = "PDFReport_";
            twoToneDesc = Program.ResStr(tmp1 + "2ToneDesc");
            alarmLineDesc = Program.ResStr(tmp1 + "AlarmLineDesc");
            upSweepDesc = Program.ResStr(tmp1 + "UpSweepDesc");
            downSweepDesc = Program.ResStr(tmp1 + "DownSweepDesc");
            rxSpectrumDesc = Program.ResStr(tmp1 + "RXSpectrumDesc");

            this.title = Program.ResStr(tmp1 + "Title");
            this.deviceInfo = Program.ResStr(tmp1 + "DevInfo");

            // A multi-sweep reuses the page number and two-line device text prepared by
            // setRInfoFromDevCnfg. A single sweep gets a one-line band/name/serial text built
            // here.
            if (fromDevCnfg.IsMSweep)
            {
                this.bandPairName = Program.ResStr(tmp1 + "BandPair");
                this.bandPairValue = fromDevCnfg.BandPair;
                this.pageNumber = fromDevCnfg.PageNumber;
                this.deviceInfoValue = fromDevCnfg.DevInfoValue;
            }
            else
            {
                this.deviceInfoValue = fromDevCnfg.F1Band + "/" + fromDevCnfg.F1DeviceName + "/" + fromDevCnfg.F1SerialNo;
            }

            this.band = fromDevCnfg.F1Band;
            this.deviceType = fromDevCnfg.F1DeviceType;
            this.deviceName = fromDevCnfg.F1DeviceName;
            this.serialNumber = fromDevCnfg.F1SerialNo;
            this.sweepSolution = Program.ResStr(tmp1 + "MeasMode");
            this.sweepSolutionValue = fromDevCnfg.MeasureSolution.ToString();
            this.sweepSolutionDesc = Program.ResStr("Main_" + fromDevCnfg.MeasureSolution.ToString());
            this.reportDate = string.Format("{0} {1}",Program.ResStr(tmp1 + "ReportDate"),
                DateTime.Now.ToString("yyyy-MM-dd"));
            this._PIMOrder = Program.ResStr(tmp1 + "PIMOrder");
            this._PIMOrderValue = fromDevCnfg.PIMOrder.ToString();
            this.signal1Name = Program.ResStr(tmp1 + "Signal1Name");
            this.signal2Name = Program.ResStr(tmp1 + "Signal2Name");
            this.paUnit = fromDevCnfg.PowerUnit.ToString();
            this.outputPA = Program.ResStr(tmp1 + "OutputPower");
            // Output powers are always formatted in dBm with one decimal, whatever power unit the
            // report uses for PIM levels.
            this._PA1Value = DataPrecision2.PALevel2str(this._sweepPara.P1, "###0.0", PowerUnits.dBm);
            this._PA2Value = DataPrecision2.PALevel2str(this._sweepPara.P2, "###0.0", PowerUnits.dBm);
            // A time sweep gets the two-tone caption on the X axis and every other sweep type gets
            // the frequency caption. On the Y axis, dBm gets its own caption and any other unit
            // gets the dBc caption.
            this.xTitle = (fromDevCnfg.SweepType == SweepType.PIM_TIME) ? Program.ResStr(tmp1 + "XTitle2Tone") : Program.ResStr(tmp1 + "XTitleFreq");
            this.yTitle = (fromDevCnfg.PowerUnit == PowerUnits.dBm) ? Program.ResStr(tmp1 + "YTitledBm") : Program.ResStr(tmp1 + "YTitledBc");
            // English captions use the resource manager directly, with the same keys plus "_en".
            this.xTitleEN = (fromDevCnfg.SweepType == SweepType.PIM_TIME) ? Program.res.GetString(tmp1 + "XTitle2Tone_en") : Program.res.GetString(tmp1 + "XTitleFreq_en");
            this.yTitleEN = (fromDevCnfg.PowerUnit == PowerUnits.dBm) ? Program.res.GetString(tmp1 + "YTitledBm_en") : Program.res.GetString(tmp1 + "YTitledBc_en");
            this.fixedFrequency = Program.ResStr(tmp1 + "FixedFreq");
            this.startFrequency = Program.ResStr(tmp1 + "StartFreq");
            this.stopFrequency = Program.ResStr(tmp1 + "StopFreq");
            this.RXFrequency = Program.ResStr(tmp1 + "RXRange");

            this.sweepType = Program.ResStr(tmp1 + "MeasFunc");
            this.sweepTypeValue = SweepTypeMap.tostr[fromDevCnfg.SweepType];
            this.sweepTypeDesc = Program.ResStr("SweepTypeSetup_" + fromDevCnfg.SweepType.ToString());

            // Chooses which sweep frequencies to format, all in MHz with one decimal.
            switch (fromDevCnfg.SweepType)
            {
                case SweepType.PIM_FREQ:
                    f1Fixed = DataPrecision2.Freq2str(this._sweepPara.FreqF1Fixed, "###0.0", FreqUnits.MHz);
                    f2Fixed = DataPrecision2.Freq2str(this._sweepPara.FreqF2Fixed, "###0.0", FreqUnits.MHz);
                    f1Start = DataPrecision2.Freq2str(this._sweepPara.F1Start, "###0.0", FreqUnits.MHz);
                    f2Start = DataPrecision2.Freq2str(this._sweepPara.F2Start, "###0.0", FreqUnits.MHz);
                    f1Stop = DataPrecision2.Freq2str(this._sweepPara.F1Stop, "###0.0", FreqUnits.MHz);
                    f2Stop = DataPrecision2.Freq2str(this._sweepPara.F2Stop, "###0.0", FreqUnits.MHz);
                    break;
                // A time sweep formats only the two fixed tones. The start and stop fields are not
                // assigned, so they keep whatever an earlier call or setter left.
                case SweepType.PIM_TIME:
                    f1Fixed = DataPrecision2.Freq2str(this._sweepPara.TimeF1Fixed, "###0.0", FreqUnits.MHz);
                    f2Fixed = DataPrecision2.Freq2str(this._sweepPara.TimeF2Fixed, "###0.0", FreqUnits.MHz);
                    break;
                // Other sweep types format the same frequencies as a frequency sweep but clear
                // both power values.
                default:
                    _PA1Value = _PA2Value = "";
                    f1Fixed = DataPrecision2.Freq2str(this._sweepPara.FreqF1Fixed, "###0.0", FreqUnits.MHz);
                    f2Fixed = DataPrecision2.Freq2str(this._sweepPara.FreqF2Fixed, "###0.0", FreqUnits.MHz);
                    f1Start = DataPrecision2.Freq2str(this._sweepPara.F1Start, "###0.0", FreqUnits.MHz);
                    f2Start = DataPrecision2.Freq2str(this._sweepPara.F2Start, "###0.0", FreqUnits.MHz);
                    f1Stop = DataPrecision2.Freq2str(this._sweepPara.F1Stop, "###0.0", FreqUnits.MHz);
                    f2Stop = DataPrecision2.Freq2str(this._sweepPara.F2Stop, "###0.0", FreqUnits.MHz);
                    break;
            }

            this.worstPointField = Program.ResStr(tmp1 + "WorstPoint");

            this.WorstPointValue =
                DataPrecision2.PIMLevel2str(fromDevCnfg.wp.v, "###0.0", fromDevCnfg.PowerUnit, false) + "@" +
                        ((fromDevCnfg.SweepType == SweepType.PIM_TIME)
                            ? (DataPrecision2.Freq2str(fromDevCnfg.wp.f, "###0.0", FreqUnits.MHz) + ", " +
                                DataPrecision2.time2str(fromDevCnfg.wp.t, "###0.0#", TimeUnits.sec))
                            : DataPrecision2.Freq2str(fromDevCnfg.wp.f, "###0.0", FreqUnits.MHz));

            // The limit comes from the application settings and is formatted in the report's power
            // unit.
            limitValue = fromAppCnfg.AlarmLevel;
            this.alarmLevel = Program.ResStr(tmp1 + "AlarmLevel");
            this.alarmLevelValue = DataPrecision2.PIMLevel2str(this.limitValue, "###0.0", fromDevCnfg.PowerUnit, false);

            this.testComments = Program.ResStr(tmp1 + "Memo");
            this.commentsValue = comments;
            this.DUTSerial = Program.ResStr(tmp1 + "DUT");
            this.DUTSerialValue = dutSerial;

            // One clock reading supplies both the timestamp text and the default file name.
            DateTime dt = DateTime.Now;
            this.testTime = "Time Stamp:";
            this.testTimeValue = dt.ToString("yyyy-MM-dd HH:mm:ss");

            // Without a file name, the report path is the measurement data folder plus the
            // timestamp in yyyy-MM-dd-HH-mm-ss form. Otherwise the given name is joined to that
            // folder.
            if (string.IsNullOrEmpty(fileName))
            {
                this.reportSavePath = fromAppCnfg.MeasDataPath + "\\" + dt.ToString("yyyy-MM-dd-HH-mm-ss");
            }
            else
            {
                this.reportSavePath = fromAppCnfg.MeasDataPath + "\\" + fileName;
            }

            this.chartUrl = chartUrl;
            this.logoUrl = logoUrl;

            string fileUrl = logoUrl.Substring("file:///".Length, logoUrl.Length - "file:///".Length);
            logoUrlOK = File.Exists(fileUrl).ToString().ToLower();
            // A worst level below the alarm level passes; equal or higher fails. For example,
            // worst -125 against alarm -110 gives "PASS", and -105 gives "FAIL".
            if (fromAppCnfg.showPassFail)
                this.passOrFail = (fromDevCnfg.wp.v < fromAppCnfg.AlarmLevel) ? "PASS" : "FAIL";
            else
                this.passOrFail = "";
        }

        /// <summary>
        /// Reports false while no device snapshot has been set.
        /// </summary>
        public bool IsMSweep { get { return (fromDevCnfg != null) ? fromDevCnfg.IsMSweep : false; } }

        /// <summary>
        /// This and the following description captions are filled by Generate from "PDFReport_"
        /// resource keys.
        /// </summary>
        public string TwoToneDesc
        {
            get { return twoToneDesc; }
            set { twoToneDesc = value; }
        }
        string twoToneDesc;

        public string AlarmLineDesc
        {
            get { return alarmLineDesc; }
            set { alarmLineDesc = value; }
        }
        string alarmLineDesc;

        public string UpSweepDesc
        {
            get { return upSweepDesc; }
            set { upSweepDesc = value; }
        }
        string upSweepDesc;

        public string DownSweepDesc
        {
            get { return downSweepDesc; }
            set { downSweepDesc = value; }
        }
        string downSweepDesc;

        public string RXSpectrumDesc
        {
            get { return rxSpectrumDesc; }
            set { rxSpectrumDesc = value; }
        }
        string rxSpectrumDesc;

        #endregion
    }
}
