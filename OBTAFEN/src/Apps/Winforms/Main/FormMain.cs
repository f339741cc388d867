/*
 * Drives the main measurement window. Button clicks pass through ButtonClick's permission checks
 * and then Dispatch2Setup, which either opens a setup panel or starts a task through StartTask
 * with OnTaskExecuted and OnCommandExecuted as callbacks. Those callbacks arrive on worker threads
 * and are marshalled to the UI thread. There, UpdateOnCommand plots each PIM reading on the chart,
 * and UpdateOnTask handles device scanning, initialization and the phases of each sweep cycle.
 * Chart channels 0 and 1 hold the up and down curves in dBm, and 2 and 3 hold the same curves in
 * dBc, so a unit switch only changes visibility, marks and axis offsets. Finished cycles are saved
 * as reports on background threads, which record file paths under filePathsLock for later merging,
 * and saved reports or data files can be loaded into an import mode that stashes and later
 * restores the test configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.TaskEngine;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using OBTAFEN.Properties;
using MChart;
using System.Runtime.InteropServices;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.Comm;
using System.Globalization;
using System.Media;
using OBTAFEN.Platform.VDevices;
using System.Security.Cryptography;
using System.Diagnostics;
using WELTEZOServer;
using Protocol = OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;

namespace OBTAFEN.Apps.Winforms.Main
{
    public partial class FormMain : FormModule, IPIM.IActiveModule
    {
        #region  -- Fields

        /// <summary>
        /// Upper-case tags of the menu buttons that stay usable while no device is connected.
        /// ButtonClick upper-cases a button's Tag and matches it here by substring, so the tag
        /// "dBm" matches "DBM" and "marker" matches "MARKER".
        /// </summary>
        private const string offlineVisibleMenu = "BAND,LIMIT,MARKER,DBM,DBC,REPORT";
        /// <summary>
        /// Prefix and suffix written around the hex digest in a report. isMD5FileChanged searches a
        /// loaded file for this prefix and suffix to find the stored hash.
        /// </summary>
        private const string md5CommentsPrefix = "<MD5:";
        private const string md5CommentsSuffix = ">";
        /// <summary>
        /// Appended to the report text before hashing, both in generateMD5Comments and in
        /// isMD5FileChanged. Changing it makes the hashes of every report already written stop
        /// matching.
        /// </summary>
        private const string fixUpString = "WELTEZO Of Tormevel";

        #region  -- bool

        /// <summary>
        /// Sweep parameters of the active band, or of the band pair in multi-sweep. initForm fills
        /// it, UpdateOnCommand refreshes it on every command, and band changes and the multi-sweep
        /// line check replace it. Its cable losses feed the offset labels and the P1/P2 readouts.
        /// </summary>
        private BandSweepPara currentBandSweepPara;
        /// <summary>
        /// Modal progress dialog opened by ShowProcessDialog. CloseProcessDialog closes it when
        /// scan or initialization results come back through UpdateOnTask.
        /// </summary>
        private Apps.Winforms.Inputpanels.FormProcess processForm;
        /// <summary>
        /// The chart channels handed to mchSweep. Keys 0 and 1 are the dBm up and down curves, and
        /// 2 and 3 are their dBc twins. GenReportInfo reads report points from here and
        /// SetChnlVisible toggles their visibility.
        /// </summary>
        public Dictionary<int, MChannel> dataset;
     
        /// <summary>
        /// Set by ScaningDeviceWhenLoad and cleared by initForm. While it is set, task errors are
        /// only logged, receiver-unit responses are ignored, and scan and init results are reported
        /// to the start form instead of opening dialogs.
        /// </summary>
        private bool IsLoading = false;        
        /// <summary>
        /// While this is true, AddPIMValue2Chart leaves automatic x scrolling off for long time
        /// sweeps.
        /// </summary>
        internal bool Is2ToneTimeScroll;

        /// <summary>
        /// Becomes true when an Initialize task finishes successfully. It is cleared on device
        /// time-outs and when a virtual device is missing. ButtonClick blocks most menus while it
        /// is false.
        /// </summary>
        private bool deviceConnected = false;

        public bool DeviceConnected
        {
            get { return this.deviceConnected; }
        }

        /// <summary>
        /// Becomes true after LoadReport has plotted a saved report, and Run clears it. While it is
        /// set, only the limit, marker, dBm and report buttons work, and labels and reports take
        /// the sweep type from the chart memos instead of devConfig.
        /// </summary>
        private bool IsImportMode;
        /// <summary>
        /// Records whether the imported report carried a matching MD5 tag. generateMD5Comments
        /// rehashes imported data only when this is true.
        /// </summary>
        private bool IsMD5HashReport;
        /// <summary>
        /// True only while the first cycle of a sweep is being drawn. It is set by UpdateOnTask
        /// when a task is Starting with ExecutedTimes 1, or after a clear in
        /// UpdateOnTaskOfPIMSweep. In clear-screen mode it makes AddPIMValue2Chart append points
        /// instead of calling updateWith.
        /// </summary>
        private bool isFirstCycle;
        #endregion

        /// <summary>
        /// Device names from the latest ScanDevice result, split on commas. BindActivePIMDev cuts
        /// these names at ':', and the device lookups cut them at the last ':'.
        /// </summary>
        private string[] devNames;
        /// <summary>
        /// Name shown on btnPIMdevs. The Initialize handler picks it from ComPortFromUserInit, or
        /// takes the first scanned name.
        /// </summary>
        private string activeDevName;

        /// <summary>
        /// Chart and limit settings saved by LoadReport when it first enters import mode.
        /// restoreCfg2TestMode or DoQuit put them back, because LoadReport overwrites them to fit
        /// the imported data.
        /// </summary>
        double YAxisRangeMin4Temp;
        double YAxisRangeMax4Temp;
        double AlarmLevel4Temp;
        PowerUnits PowerUnit4Temp;

        /// <summary>
        /// Start form window that receives WM_INITIALIZED when loading ends, or when several
        /// devices are found during load.
        /// </summary>
        IntPtr hwndOfStartForm = IntPtr.Zero;

        IntPtr hwndOfProcessDialog = IntPtr.Zero;

        /// <summary>
        /// Created and started in FormMain_Load. Its LR part holds the local/remote state, which
        /// decides whether the footer buttons are enabled.
        /// </summary>
        private PIMServer svr;
        /// <summary>
        /// One entry per RF port of the active device, rebuilt when initialization finishes.
        /// btnPIMdevs_Paint lays out each rectangle and btnPIMdevs_MouseDown hit-tests them.
        /// </summary>
        private List<PortRect> prs;
        /// <summary>
        /// Paths of report files written during the current run, one list per mergeable format.
        /// report_work threads add to them under filePathsLock, the merge methods drain them, and
        /// Run clears them when a new task starts.
        /// </summary>
        private List<string> filePathOfPDFs;
        private List<string> filePathOfTXTs;
        private List<string> filePathOfXLSs;
        private readonly object filePathsLock = new object();
        /// <summary>
        /// Builds report and merged-file names. The constructor seeds it from appConfig.ReportSeeds
        /// and DoQuit writes its state back there, so numbering continues across sessions.
        /// </summary>
        private RptFNGenerator fnGen;
        /// <summary>
        /// Looping alarm player created by InitSoundPlayer and released in DoQuit.
        /// </summary>
        private SoundPlayer sp;
        /// <summary>
        /// Used by ApplyRes to reload the localized text of controls after the UI language changes.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources;

        /// <summary>
        /// Mean of the two tone powers, used as the dBm-to-dBc offset throughout this form.
        /// Example: with P1 43 and P2 41 it is 42, so a reading of -110 dBm shows as -152 dBc.
        /// </summary>
        private double AveragePower { get { return (this.pim.P1 + this.pim.P2) * 0.5; } }

        /// <summary>
        /// Builds the title of the live value label. The default none means the configured unit,
        /// which gives for example "PIM Level (dBc)".
        /// </summary>
        private string IMTitle(PowerUnits v = PowerUnits.none)
        {
            if (v == PowerUnits.none) 
                v = this.devConfig.PowerUnit;          
            return "PIM Level (" + v + ")";
        }

        /// <summary>
        /// In multi-sweep the two band labels name the F1 and F2 bands instead of a band and a
        /// device.
        /// </summary>
        private string BandPre { get { return devConfig.IsMSweep ? "F1 Band: " : "Band: "; } }
        private string DevicePre { get { return devConfig.IsMSweep ? "F2 Band: " : "Device: "; } }

        #region locl/remote
        /// <summary>
        /// Shows the local or remote icon and enables the footer only in local mode, so the button
        /// bar cannot act while the server holds remote control.
        /// </summary>
        void UpdateLocalRemote()
        {            
            if (this.svr.LR.Local)
                this.pbxLR.BackgroundImage = Resources.local;
            else
                this.pbxLR.BackgroundImage = Resources.remote;
                
            this.pnlFoot.Enabled = this.svr.LR.Local;
        }
        /// <summary>
        /// Clicking the icon takes control back to local and refreshes the icon and the footer.
        /// </summary>
        private void pbxLR_Click(object sender, EventArgs e)
        {
            svr.LR.ToLocal();
            this.UpdateLocalRemote();
        }
        #endregion

        /// <summary>
        /// Gives the input panels access to the chart.
        /// </summary>
        internal MChart.MChart MeasChart { get { return this.mchSweep; } }
        #region -- For PIMx Server

        /// <summary>
        /// Marks the form as loading and starts the device scan. The results arrive in the
        /// ScanDevice branch of UpdateOnTask, and FormMain_Shown and initForm complete the loading
        /// path from there.
        /// </summary>
        internal void ScaningDeviceWhenLoad()
        {
            this.IsLoading = true;
            this.StartTask(TaskType.ScanDevice, OnTaskExecuted, OnCommandExecuted, true);
        }

        /// <summary>
        /// With user interaction, ShowDeviceForm must return true (a device picked or bound
        /// directly) before Initialize starts. Without interaction, as during load, initialization
        /// starts at once.
        /// </summary>
        private void StartInitDevTask(bool interactWithUser)
        {
            if (interactWithUser)
            {
                //Find a PIM device first before initializing system
                if (this.ShowDeviceForm())
                {
                    this.StartTask(TaskType.Initialize, OnTaskExecuted, OnCommandExecuted, true);
                    // The task is started first because ShowProcessDialog is modal and returns
                    // only when the task's result closes the dialog.
                    this.ShowProcessDialog(ResFromStr("InitDev"));
                }
            }
            else
            {
                //Find a PIM device first before initializing system
                this.StartTask(TaskType.Initialize, OnTaskExecuted, OnCommandExecuted, true);
            }
        }
        #endregion

        #region -- Config

        /// <summary>
        /// True when the receiver port type is External. The setter maps true to External and false
        /// to Internal.
        /// </summary>
        internal bool IsPIMBySA
        {
            set
            {
                if (value)
                    this.devConfig.ReceiverPortType = ReceiverPortType.External;
                else
                    this.devConfig.ReceiverPortType = ReceiverPortType.Internal;
            }
            get
            {
                return this.devConfig.ReceiverPortType == ReceiverPortType.External;
            }
        }

        /// <summary>
        /// Read by FormMain_Shown to choose between initializing the scanned device and showing the
        /// form without one.
        /// </summary>
        internal bool AreDevsScanned { get; set; }

        #endregion

        #region -- Data:chart, report

        /// <summary>
        /// Channels of this chart: 0 for dBm up curve, 1 for dBm down curve, 2 for dBc up curve, 3 for dBc down curve
        /// </summary>
        MChart.MChannels chnls = new MChart.MChannels(8, 5);

        /// <summary>
        /// Latest peak points, taken from the chart's peak marks by genml. A Y of float.MinValue
        /// means no peak has been seen yet; ShowPeak checks for it and Run resets to it.
        /// </summary>
        PointF upMax = new PointF(0.0F, float.MinValue); //relative max of up curve
        PointF dnMax = new PointF(0.0F, float.MinValue); //relative max of down curve

        /// <summary>
        /// Keyboard hook that reports scanned bar codes to BarCode_BarCodeEvent. It is started in
        /// FormMain_Load and stopped in DoQuit.
        /// </summary>
        BarCodeHook barCodeScanHook = new BarCodeHook();
        /// <summary>
        /// Header lines of an imported report, filled by LoadReport. GenReportInfo parses them back
        /// into sweep parameters, and exactly three entries mark a multi-sweep report.
        /// </summary>
        readonly List<string> measHeads = new List<string>();//chart memos of sweeping: used to build report if user import data to re_measure

        #endregion

        #region -- Constants
        /// <summary>
        /// Comma lists matched against a button's Tag with string.Contains in ButtonClick, so a tag
        /// passes if its text appears anywhere in the list.
        /// </summary>
        const string IMPORTMODEOK = "limit, marker, dBm, report";
        const string MSWEEPNOTOK = "band, mode, order";
        const string ALWAYSOK = "help";
        const string UNCONNECTEDOK = "quit, tools, setup";
        const string RUNINGOK = "limit, marker, dBm";
        const string MODETAGSTR = "mode";
        const string EQUIPCATLOGNOTOK = "DeskR, DeskExtR, RackR";
        const string RUN = "start";

        /// <summary>
        /// Prefixes of the parameter labels. UpdateTX, ShowPeak and the Update methods prepend them
        /// to formatted values.
        /// </summary>
        const string fIMPre = "fIM: ";
        const string IMOrderPre = "IM Order: ";
        const string MeasModePre = "IM Mode: ";
        const string MeasFunctionPre = "IM Func: ";
        const string CyclesPre = "Cycles: ";
        #endregion

        #endregion

        #region -- Construct/Destruct
        /// <summary>
        /// startFormHandle is the start form's window, which later receives WM_INITIALIZED.
        /// </summary>
        public FormMain(IntPtr startFormHandle)
        {
            this.InitializeComponent();
            this.filePathOfTXTs = new List<string>();
            this.filePathOfXLSs = new List<string>();
            this.filePathOfPDFs = new List<string>();
            this.lblIMTitle.Text = IMTitle(PowerUnits.none);
            // The value label starts at a formatted 0. UpdatedBm2dBc later parses this label's
            // text back as a number.
            this.lblPIMValue.Text = DataPrecision2.PIMLevel2str(0, "###0.0", PowerUnits.none, false);

            this.hwndOfStartForm = startFormHandle;

            this.resources = new System.ComponentModel.ComponentResourceManager(this.GetType());

            // Restores file-name numbering from the seeds that DoQuit saved.
            this.fnGen = new RptFNGenerator();
            this.fnGen.Set(this.appConfig.ReportSeeds);
            // Reading Handle forces the window handle to be created, so Preempt can post to it
            // from another thread even before the form is shown.
            this.fThisHandle = this.Handle;
        }
        #endregion

        #region -- EventHandler

        #region -- Form
        /// <summary>
        /// Paints the pad with a vertical gradient from dark grey to light grey.
        /// </summary>
        private void pnlFootPad_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new LinearGradientBrush(pnlFootPad.ClientRectangle, Color.FromArgb(64, 64, 64), Color.FromArgb(224, 224, 224), 90F), pnlFootPad.ClientRectangle);
        }
        /// <summary>
        /// Same gradient for the pad under the header.
        /// </summary>
        private void pnlBodyPad_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new LinearGradientBrush(pnlBodyPad.ClientRectangle, Color.FromArgb(64, 64, 64), Color.FromArgb(224, 224, 224), 90F), pnlBodyPad.ClientRectangle);
        }
        private void FormMain_Load(object sender, EventArgs e)
        {
            // The chart colour scheme follows the printer-colours setting.
            if (this.appConfig.ColorForPrinter)
                SetOptionsForPrinter(this.mchSweep);
            else
                SetOptions(this.mchSweep);
            InitSoundPlayer();
            // The header buttons plus every control in the footer table share ButtonClick, which
            // routes by Tag. Only Button instances get the handler.
            List<Control> buttons = new List<Control>();
            buttons.Add(btnPIMdevs);
            buttons.Add(btnSetup);
            buttons.Add(btnTools);
            buttons.Add(btnHelp);
            buttons.Add(btnQuit);
            buttons.Add(btnLogo);
            buttons.Add(btnUserLogin);
            foreach (Control row in this.tlpFoot.Controls)
                buttons.Add(row);

            foreach (Control item in buttons)
            {
                if (item is Button) (item as Button).Click += new EventHandler(ButtonClick);
                
            }

            this.btnRun.Text = ResFromStr("StartMeas");
            this.btnRun.BackColor = Color.LimeGreen;
            // The mode button text is a resource key derived from the equipment catalog, the
            // measure solution and the multi-sweep flag.
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));

            this.tbxSN.Text = this.appConfig.DUTSerail;
            // The port label is shown only when sweeping by port number.
            this.UpdatePortNOVisible(this.appConfig.SweepByPortNo);
            UpdateUserLogin();

            // The server is created only if none exists yet and is then started. Its callbacks are
            // the same task and command handlers that the buttons use.
            if (this.svr == null)
                this.svr = new PIMServer(OnTaskExecuted, OnCommandExecuted);
            this.svr.Start();
            // Scanned bar codes overwrite the DUT serial through BarCode_BarCodeEvent.
            this.barCodeScanHook.BarCodeEvent += new BarCodeHook.BarCodeDelegate(this.BarCode_BarCodeEvent);
            this.barCodeScanHook.Start();
        }
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Only the load path through ScaningDeviceWhenLoad sets IsLoading. If the scan found
            // devices, the user may confirm or pick one and initialization starts. Otherwise the
            // form is set up without a device, and the not-found message is skipped when a daemon
            // started this process.
            if (this.IsLoading)
            {
                if (this.AreDevsScanned)
                    this.StartInitDevTask(true);                    
                else
                {
                    initForm();
                    if(!Program.IsStartedByDaemon)
                        Winforms.Inputpanels.FormMsgBox.Show(this.ResStr("Device_NotFound"), this.ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                }
            }
        }
        private void initChart()
        {
            // Rebuilds the dataset, then registers the chart callbacks for x-axis double clicks,
            // marker popups and mark and limit labels.
            this.prepareDataset();
            this.mchSweep.setXAxesDoubleClick(XAxesDoubleClick);
            this.mchSweep.setMarkerPopup(MarkerPopup);
            this.mchSweep.setPassFail(this.appConfig.AlarmStampStatus == RFSwitch.ON);

            this.mchSweep.setGenMarkLabel(genml);
            this.mchSweep.setGenLimitValueLabel(genlmt, Color.LimeGreen);

            this.SetChartColorWhenInit();
            // Each channel is made active before traceHistory(-1), so all four channels start
            // without history traces.
            this.mchSweep.setActiveChnl(0);
            this.mchSweep.traceHistory(-1);

            this.mchSweep.setActiveChnl(1);
            this.mchSweep.traceHistory(-1);

            this.mchSweep.setActiveChnl(2);
            this.mchSweep.traceHistory(-1);

            this.mchSweep.setActiveChnl(3);
            this.mchSweep.traceHistory(-1);

            // Visibility follows the current unit and hides the ordinary mark 0.
            this.SetChnlVisible(true); //Update Chnnels Visible
        }
        private void initForm()
        {
            // Rebuilds the form from the current configuration. It is called at the end of loading
            // and after a recall or reset, and it ends loading mode.
            this.IsLoading = false;
            // The port-selection button is shown only for a connected device outside multi-sweep
            // and without the Rx/Tx panel.
            this.btnPIMdevs.Visible = this.deviceConnected && !this.devConfig.IsMSweep && !this.devConfig.RxTxPanelVisible;

            this.initChart();
         
            this.currentBandSweepPara = null;
            if (this.devConfig.IsMSweep)
            {
                // Single requires ActiveMSweep to match exactly one MSweep entry, and that entry
                // needs at least one item. The first item supplies the order and the band pair.
                MSweepItem item = this.devConfig.MSweeps.Single(x => x.MSweepName == this.devConfig.ActiveMSweep).MSweepItems[0];//only on MSweep item
                this.devConfig.MPIMOrder = item.PIMOrder;
                this.devConfig.BandPairName = item.BandPairName;
                this.currentBandSweepPara = this.sm.GetBandSweepPara(item.BandPairName);
            }
            else
                this.currentBandSweepPara = this.sm.GetBandSweepPara(this.devConfig.F1Band);

            this.btndBm.Text = devConfig.PowerUnit.ToString();

            this.UpdateBand();
            this.UpdateLimit();
            // The offset labels show the cable losses of the chosen band. UpdateCableLoss also
            // clears the chart.
            this.UpdateCableLoss(this.currentBandSweepPara.Port1CableLoss, this.currentBandSweepPara.Port2CableLoss, this.currentBandSweepPara.RxCableloss);
            this.UpdateSweepTimes(0);
            if (this.devConfig.IsMSweep)
            {
                this.UpdateMSweep(false);
            }
            else
            {
                this.UpdateConfig(false, null);
            }
            this.UpdateSweepType();
            this.UpdatedBm2dBc(true);            //update dBm/dBc
            // Registers the handler that moves curves into history when the chart cycles.
            this.mchSweep.SetHistoryCycling(this.CyclingHandler);
        }
        private void prepareDataset()
        {
            // Takes the channels from subDataset(0, 3) into dataset in order. In frequency sweeps
            // their names alternate by position, so 0 is UP, 1 is DOWN, 2 is UP and 3 is DOWN.
            // Time and noise sweeps have no direction and get blank names.
            int i = 0;
            this.dataset = new Dictionary<int, MChannel>();            
            foreach (var item in chnls.subDataset(0, 3)) 
            {
                this.dataset.Add(item.Key, item.Value);
                if (devConfig.SweepType == SweepType.PIM_TIME || devConfig.SweepType == SweepType.PIM_NOISE)
                    item.Value.chnlName = "";
                else
                    item.Value.chnlName = (i % 2 == 0) ? "UP" : "DOWN";
                ++i;
            }
            // The chart is given the same dictionary, so visibility set on dataset entries applies
            // to the chart's channels.
            this.mchSweep.setDataset(dataset, true);
            
        }

        /// <summary>
        /// Styles the channels by parity. Channels 0 and 2 are up curves with filled triangles and
        /// spot history icons, and 1 and 3 are down curves with inverted triangles and diamond
        /// history icons. Each channel gets a 2-pixel main trace and five 1-pixel history traces,
        /// all five in clrHis0.
        /// </summary>
        private void SetChnlStyles(Color clrUP, Color clrDown, Color clrHis0)
        {
            var sz = new Size(6, 6);
            var up = CurveIconStyle.FILLEDTRIANGLE;
            var upSpot = CurveIconStyle.SPOT; 
            var down = CurveIconStyle.FILLEDTRIANGLE_INVERTED;
            var downSpot = CurveIconStyle.DIAMOND;

            var hisColors = new List<Color>() { clrHis0, clrHis0, clrHis0, clrHis0, clrHis0 };
            mchSweep.setChnlStyle(0, clrUP, sz, 2, true, true, up);
            mchSweep.setChnlStyle(0, hisColors[0], sz, 1, true, true, upSpot, TraceCHMMA.CH1_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(0, hisColors[1], sz, 1, true, true, upSpot, TraceCHMMA.CH2_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(0, hisColors[2], sz, 1, true, true, upSpot, TraceCHMMA.CH3_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(0, hisColors[3], sz, 1, true, true, upSpot, TraceCHMMA.CH4_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(0, hisColors[4], sz, 1, true, true, upSpot, TraceCHMMA.CH5_MIN_MAX_AVERAGE);
     
            mchSweep.setChnlStyle(1, clrDown, sz, 2, true, true, down);
            mchSweep.setChnlStyle(1, hisColors[0], sz, 1, true, true, downSpot, TraceCHMMA.CH1_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(1, hisColors[1], sz, 1, true, true, downSpot, TraceCHMMA.CH2_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(1, hisColors[2], sz, 1, true, true, downSpot, TraceCHMMA.CH3_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(1, hisColors[3], sz, 1, true, true, downSpot, TraceCHMMA.CH4_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(1, hisColors[4], sz, 1, true, true, downSpot, TraceCHMMA.CH5_MIN_MAX_AVERAGE);

            mchSweep.setChnlStyle(2, clrUP, sz, 2, true, true, up);
            mchSweep.setChnlStyle(2, hisColors[0], sz, 1, true, true, upSpot, TraceCHMMA.CH1_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(2, hisColors[1], sz, 1, true, true, upSpot, TraceCHMMA.CH2_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(2, hisColors[2], sz, 1, true, true, upSpot, TraceCHMMA.CH3_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(2, hisColors[3], sz, 1, true, true, upSpot, TraceCHMMA.CH4_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(2, hisColors[4], sz, 1, true, true, upSpot, TraceCHMMA.CH5_MIN_MAX_AVERAGE);

            mchSweep.setChnlStyle(3, clrDown, sz, 2, true, true, down);
            mchSweep.setChnlStyle(3, hisColors[0], sz, 1, true, true, downSpot, TraceCHMMA.CH1_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(3, hisColors[1], sz, 1, true, true, downSpot, TraceCHMMA.CH2_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(3, hisColors[2], sz, 1, true, true, downSpot, TraceCHMMA.CH3_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(3, hisColors[3], sz, 1, true, true, downSpot, TraceCHMMA.CH4_MIN_MAX_AVERAGE);
            mchSweep.setChnlStyle(3, hisColors[4], sz, 1, true, true, downSpot, TraceCHMMA.CH5_MIN_MAX_AVERAGE);


        }
        /// <summary>
        /// Screen colours: red up curves, yellow down curves and light-blue history.
        /// </summary>
        private void SetChnlStyles()
        {
            SetChnlStyles(Color.Red, Color.Yellow, Color.LightSkyBlue);
        } 
        /// <summary>
        /// Printer colours: orange-red up curves, sky-blue down curves and grey history.
        /// </summary>
        private void SetChnlStylesForPrinter()
        {
            SetChnlStyles(Color.OrangeRed, Color.SkyBlue, Color.Gray);
        }
        private void SetChnlVisible(bool isInitChart)
        {
            // In dBm the pair 0/1 is shown, otherwise the pair 2/3. The peak marks UpMax and DnMax
            // are put on the shown up and down channels and moved to their peaks. At chart init
            // the ordinary mark 0 is hidden as well.
            if (this.devConfig.PowerUnit == PowerUnits.dBm)
            {
                this.dataset[0].visible = true;
                this.dataset[1].visible = true;
                this.dataset[2].visible = false;
                this.dataset[3].visible = false;
       
                this.mchSweep.setActiveChnl(0);
                this.mchSweep.setMark(MarkInfo.UpMax, 0, 0f, true);
                this.mchSweep.setMarkShape(MarkInfo.UpMax, false);
                this.mchSweep.markToPeak();

                this.mchSweep.setMark(MarkInfo.DnMax, 1, 0f, true);
                this.mchSweep.setMarkShape(MarkInfo.DnMax, false);
                this.mchSweep.markToPeak();
               
            }

            else
            {
                this.dataset[0].visible = false;
                this.dataset[1].visible = false;
                this.dataset[2].visible = true;
                this.dataset[3].visible = true;              

                this.mchSweep.setActiveChnl(2);
                this.mchSweep.setMark(MarkInfo.UpMax, 2, 0f, true);
                this.mchSweep.setMarkShape(MarkInfo.UpMax, false);
                this.mchSweep.markToPeak();

                this.mchSweep.setMark(MarkInfo.DnMax, 3, 0f, true);
                this.mchSweep.setMarkShape(MarkInfo.DnMax, false);
                this.mchSweep.markToPeak();
                      
            }

            if (isInitChart)
                this.mchSweep.setMark(0, 0, 0F, false);
           
        }
        private string genml(MarkInfo mi)
        {
            // Callback that produces each mark label; marks without values get an empty label.
            if (mi.MarkValues.Count > 0)
            {
                // Peak marks (index UpMax or higher) also store their point in upMax or dnMax and
                // in the static ReportInfo fields that reports and ShowPeak read. Even channels
                // are up curves and odd channels are down curves.
                if (mi.markIdx >= MarkInfo.UpMax) //Peak
                {
                    string resultValue = string.Empty;
                    if (mi.chIdx % 2 == 0)
                    {
                        upMax = mi.MarkValues[mi.chIdx];
                        List<string> memos = this.mchSweep.getMemos();
                        // In import mode the sweep type comes from the first chart memo, because
                        // devConfig describes the test setup rather than the loaded data. Missing
                        // memos count as not a frequency sweep.
                        bool isFreqSweep = IsImportMode ? (memos==null? false: memos[0].Contains("Freq Sweep")) : (devConfig.SweepType == SweepType.PIM_FREQ);
                        if (isFreqSweep)
                            resultValue = "up max: " + markPoint2Str(upMax);
                        else
                            resultValue = "max: " + markPoint2Str(upMax);
                        ReportInfo.upMaxX = upMax.X;
                        ReportInfo.upMaxY = upMax.Y;
                        ReportInfo.upMax = resultValue;                      
                    }
                    else
                    {
                        dnMax = mi.MarkValues[mi.chIdx];
                        resultValue = "dn max: " + markPoint2Str(dnMax);
                        ReportInfo.dnMaxX = dnMax.X;
                        ReportInfo.dnMaxY = dnMax.Y;
                        ReportInfo.dnMax = resultValue;
                    }
                    return resultValue;
                }
                else
                {
                    // Ordinary marks read "M<index+1>: level, position". For example, mark index 1
                    // at (800, -110.2) reads "M2: " followed by -110.2 and 800 MHz in the
                    // configured format.
                    string ret = "M" + (mi.markIdx + 1).ToString() + ": " + markPoint2Str(mi.MarkValues[mi.chIdx]);
                    if (mi.deltaVisible)
                        ret += "@D" + (mi.markIdx + 1).ToString() + ": " + deltaMarkPoint2Str(mi.MarkValues[mi.chIdx].X, mi.delta);
                    return ret;
                }
            }
            return "";
        }

        private string genlmt(float value)
        {
            // Formats the limit-line label in the configured unit.
            return DataPrecision2.PIMLevel2str(value, "###0.0", this.devConfig.PowerUnit, false);            
        }
        private string markPoint2Str(PointF value)
        {
            string resultValue = "";
            // X is time in seconds for live time sweeps, or for imported data whose first memo
            // mentions 2Tone. Otherwise X is frequency in MHz.
            if (devConfig.SweepType == SweepType.PIM_TIME && !IsImportMode || (IsImportMode && mchSweep.getMemos()[0].Contains("2Tone") ))
            {
                resultValue = DataPrecision2.PIMLevel2str(value.Y, "###0.0", this.devConfig.PowerUnit, false) + ", " +
            DataPrecision2.time2str(value.X, "###0.0", TimeUnits.sec);
            }
            else
            {
                resultValue = DataPrecision2.PIMLevel2str(value.Y, "###0.0", this.devConfig.PowerUnit, false) + ", " +
            DataPrecision2.Freq2str(value.X, "###0.0", FreqUnits.MHz);
            }
            return resultValue;
            
        }
        private string deltaMarkPoint2Str(float x, PointF value)
        {
            // Delta levels print in dB because they are differences between two readings.
            if (devConfig.SweepType == SweepType.PIM_TIME)
            {
                return DataPrecision2.PIMLevel2str(value.Y, "###0.0", PowerUnits.dB, false) + ", " +
           DataPrecision2.time2str(x + value.X, "###0.0", TimeUnits.sec);
            }
            return DataPrecision2.PIMLevel2str(value.Y, "###0.0", PowerUnits.dB, false) + ", " +
            DataPrecision2.Freq2str(x + value.X, "###0.0", FreqUnits.MHz);
        }
        //Process History Cycling: already push newer current curve to olders at chart
        private void CyclingHandler(int hisIdx)// because of CYCLE making i.e. histoty tracing
        {
            //History chnls for old
            if (devConfig.SweepType == SweepType.PIM_TIME || devConfig.SweepType == SweepType.PIM_NOISE)
            {
                // Time and noise sweeps fill only the up channels 0 and 2, so only those are
                // cycled into history.
                this.mchSweep.Cycling(0, hisIdx);
                this.mchSweep.Cycling(2, hisIdx);
            }
            else
            {
                this.mchSweep.Cycling(0, hisIdx);
                this.mchSweep.Cycling(1, hisIdx);
                this.mchSweep.Cycling(2, hisIdx);
                this.mchSweep.Cycling(3, hisIdx);
            }
        }
        private void XAxesDoubleClick()
        {
            // Double-clicking the x axis does nothing while the visible area has no points.
            if (this.mchSweep.getPointsCountInArea() <= 0) return;
            bool flag = false;
            for (int i = 0; i < measHeads.Count;i++ )
            {
                flag = flag || measHeads[i].Contains("2Tone");
            }
            // The time-scroll panel opens only for single sweeps that are time sweeps, or that
            // show imported 2Tone heads, and only when the duration exceeds the screen span by
            // more than 0.000125. AddPIMValue2Chart, UpdateOnTaskOfPIMSweep and LoadReport use the
            // same margin, so the checks must change together.
            if (!devConfig.IsMSweep && ((devConfig.SweepType == SweepType.PIM_TIME) || flag) && devConfig.MeasureModePara.DurationTime > this.appConfig.ScreenTimeSpan + 0.000125f)
            {
                Point pt = this.PointToScreen(this.mchSweep.Location);
                FormBase dlg = new Inputpanels.Form2ToneTimeScroll(this);
                // Centres the panel horizontally over the chart and aligns its bottom with the
                // bottom of the grid.
                dlg.Location = new Point(pt.X + this.pnlWork.Padding.Left + (this.mchSweep.Width - dlg.Width) / 2, pt.Y + this.pnlHead.Height + this.mchSweep.gridRect.Height - dlg.Height);
                dlg.BringToFront();
                dlg.Show();
            }
        }
        private void MarkerPopup(MarkerPopupArgs arg)
        {
            Point loc = this.PointToScreen(this.mchSweep.Location);
            // Converts the clicked chart point to screen coordinates, offset by the work padding
            // and the header height.
            Point pt = new Point(loc.X + arg.location.X + this.pnlWork.Padding.Left, loc.Y + this.pnlHead.Height + arg.location.Y);
            Inputpanels.FormMarkerPopup dlg = new Inputpanels.FormMarkerPopup(this.mchSweep, arg);
            int Ymax = loc.Y + this.pnlHead.Height + this.mchSweep.gridRect.Height;
            int Xmax = loc.X + this.pnlWork.Padding.Left + this.mchSweep.gridRect.Width;
            // Clamps the popup so its right and bottom edges stay inside the grid area.
            if (pt.X + dlg.Width >= Xmax) pt.X = Xmax - dlg.Width;
            if (pt.Y + dlg.Height >= Ymax) pt.Y = Ymax - dlg.Height;
            dlg.setLocation(pt);
            dlg.BringToFront();
            dlg.Show();
        }
        #endregion

        #region Menu item
        private void ButtonClick(object sender, EventArgs e)
        {
            // Gatekeeper for all menu buttons. The checks run in this order: help is always
            // allowed; quit, tools and setup are allowed when idle; then the connection guard;
            // then the busy guard, where start acts as stop; then the import-mode, multi-sweep and
            // equipment-catalog restrictions.
            Button button = sender as Button;
            string tagstr = button.Tag.ToString();
            // A MouseDown on a port rectangle sets ignoreBtnPIMdevsClick. Click fires after
            // MouseDown, so picking a port does not also open the device list.
            if(button==btnPIMdevs && ignoreBtnPIMdevsClick)
                return;

            if (ALWAYSOK.Contains(tagstr)) { this.Dispatch2Setup(button, true); return; }
            if (UNCONNECTEDOK.Contains(tagstr) && task.IsBusy==false ) { this.Dispatch2Setup(button, true); return; }
            if (this.deviceConnected == false && !this.task.IsBusy && !offlineVisibleMenu.Contains(tagstr.ToUpper()))
            {
                FormMsgBox.Show(ResStr("Device_InitFailed"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }

            // While a task runs, the run button stops it and only limit, marker and dBm remain
            // usable; every other button shows the running message.
            if (task.IsBusy)
            {
                if (RUN.Contains(tagstr))
                {
                    // NotifyTaskContinute is called before Stop, the same pair of calls that
                    // WM_PREPARE_PREEMPT uses.
                    task.NotifyTaskContinute();
                    task.Stop();
                    return;
                }
                if (RUNINGOK.Contains(tagstr)) { this.Dispatch2Setup(button, true); return; }
                FormMsgBox.Show(ResStr("Engine_Running"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }

            if (RUN.Contains(tagstr))//means start to sweep
            {
                this.Dispatch2Setup(button, true);
                return;
            }

            // An imported report allows only the panels that work on data already on the chart.
            if (this.IsImportMode && !IMPORTMODEOK.Contains(tagstr))
            {
                FormMsgBox.Show(ResFromStr("PlaybackMode"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }

            if (this.devConfig.IsMSweep && MSWEEPNOTOK.Contains(tagstr))
            {
                FormMsgBox.Show(ResFromStr("MSweepNotAllowed"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }
            // Mode switching is refused when the equipment catalog's name appears in
            // EQUIPCATLOGNOTOK.
            if (MODETAGSTR.Contains(tagstr) && EQUIPCATLOGNOTOK.Contains(this.devConfig.EquipCatalog.ToString()))
            {
                FormMsgBox.Show(string.Format(ResFromStr("EquipCatalogNotOK"), this.devConfig.EquipCatalog), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }
            this.Dispatch2Setup(button, true);
        }
        private void Dispatch2Setup(Button sender, bool show)
        {
            // Routes by Tag, so a button's Tag must match one of these cases exactly, or the click
            // does nothing. The logo opens help, and both setup-tagged buttons open the setup
            // menu.
            switch (sender.Tag as string)
            {
                #region -- Params
                case "band": this.BandSetup(sender, show); break;
                case "mode": this.ModeSetup(sender, show); break;
                case "sweep": this.SweepTypeSetup(sender, show); break;
                case "order": this.PIMOrderSetup(sender, show); break;
                case "selectdev": this.SelectDev(sender, show); break;
                #endregion
                #region -- Pannels
                case "limit": this.LimitSetup(sender, show); break;
                case "dBm": this.dBmSetup(sender, show); break;
                case "marker": this.MarkSetup(sender, show); break;
                case "report": this.ReportSetup(sender, show); break;
                case "start":
                    {
                        // Before starting, a virtual device must exist. With port-number sweeping,
                        // the DUT serial dialog must also be confirmed, after which the serial and
                        // port labels refresh.
                        if (CheckBusyVDeviceExist())
                        {
                            if (!this.devConfig.IsMSweep && appConfig.SweepByPortNo)
                            {
                                lblPortNo.Text = "PORT : ";
                                FormDUTSN dlg = new FormDUTSN();
                                // Centres the dialog over the main form.
                                Point pt = new Point(Location.X + (this.Width - dlg.Width) / 2, Location.Y + (this.Height - dlg.Height) / 2);
                                dlg.Location = this.PointToScreen(pt);

                                if (dlg.ShowDialog() == DialogResult.OK)
                                {
                                    UpdateDutSN();
                                    this.Run(sender, show);
                                }
                            }
                            else
                                this.Run(sender, show);
                        }
                    }
                    break;
                #endregion
                #region -- Setups
                case "setup": this.SetupSetup(sender, show); break;
                case "tools": this.ToolsSetup(sender, show); break;
                case "quit": this.QuitSetup(sender, show); break;
                case "help": this.HelpSetup(sender, show); break;
                case "logo": this.HelpSetup(sender, show); break;
                #endregion
                default: break;
            }
        }
        /// <summary>
        /// Set by btnPIMdevs_MouseDown when the press lands on a port rectangle, and read by
        /// ButtonClick.
        /// </summary>
        private bool ignoreBtnPIMdevsClick = false;
        /// <summary>
        /// checks that the simulated device bound to the active port exists
        /// </summary>
        /// <returns></returns>
        private bool CheckBusyVDeviceExist()
        {
            // Only in virtual-device mode: the device button text must contain the VPort2 of some
            // VDevice. Otherwise the user is told, the footer is disabled and the device is marked
            // disconnected. Real devices always pass.
            bool exist = false;
            if (this.devConfig.IsRunInVDevice)
            {
                string comId = btnPIMdevs.Text;
                foreach (VDevice vd in VDevice.vDevices)
                {
                    if (comId.Contains(vd.VPort2))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    FormMsgBox.Show(string.Format(ResFromStr("Device_NotExist"), comId), ResStr("Msg_Info"),
                       MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                    this.pnlFoot.Enabled = false;
                    this.deviceConnected = false;
                }
            }
            else
                exist = true;
            return exist;
        }

        private void Run(Button sender, bool show)
        {
            // Starts a sweep. It leaves import mode first, restoring the test configuration, then
            // resets the chart, asks for the multi-sweep line check and the IM2 confirmation, and
            // starts the task for the sweep type. In daemon mode it may also launch the daemon
            // process.
            this.mchSweep.suspendDraw();
            if (this.IsImportMode)
            {
                this.measHeads.Clear();
                this.IsImportMode = false;
                this.UpdateChartRange(true);
                // Null memos remove the import header text from the chart.
                this.mchSweep.setMemos(null, new Font(new FontFamily("Arial"), 10), Color.FromArgb(0, 255, 255), false);
                // Puts back the y range, unit and limit saved when the report was loaded.
                this.restoreCfg2TestMode();
            }

            this.mchSweep.setXScroll(false);
            // History traces follow the measure-mode setting, and the fitting count comes from the
            // application config.
            this.mchSweep.enableHistory(this.devConfig.MeasureModePara.HistoryCurve);
            this.mchSweep.setCurveFittingCount(this.appConfig.CurveFittingCount);
            this.mchSweep.clear();
            // A multi-sweep always restarts from the first item of the active sweep.
            if (this.devConfig.IsMSweep)
            {
                MSweep item = this.devConfig.MSweeps.Single(x => x.MSweepName == this.devConfig.ActiveMSweep);
                this.devConfig.BandPairName = item.MSweepItems[0].BandPairName;
                this.devConfig.MPIMOrder = item.MSweepItems[0].PIMOrder;
                this.UpdateMSweep(false);
            }
            this.mchSweep.resumeDraw(true);

            if (this.devConfig.IsMSweep)
            {
                FormMSweepCheck msCheckDlg = new FormMSweepCheck();
                // The check dialog appears only when not all items match, and answering No cancels
                // the start.
                if (msCheckDlg.IsAllmacthed == false)
                {
                    msCheckDlg.Parent = null;
                    msCheckDlg.StartPosition = FormStartPosition.Manual;
                    msCheckDlg.BringToFront();
                    Point pt = msCheckDlg.PointToScreen(this.Location);
                    pt.X += (this.Width - msCheckDlg.Width) / 2;
                    pt.Y += (this.Height - msCheckDlg.Height) / 2;
                    msCheckDlg.Location = pt;
                    if (msCheckDlg.ShowDialog() == DialogResult.No)
                        return;
                }
            }


            //Advice to use 2HPSA when sweeping IM2H on some conditions
            if (devConfig.PIMOrder == PIMOrder.IM2 && !IsPIMBySA && !devConfig.IsMSweep)
            {
                // IM2 with the internal receiver outside multi-sweep needs the user's confirmation
                // first.
                if (FormMsgBox.Show(this.ResFromStr("IM2Warning"), this.ResStr("Msg_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, this) == DialogResult.No)
                    return;
            }

            // UpdateOnTaskOfPIMSweep saves per-cycle reports only when NtmsOneRpt is above zero. A
            // zero here becomes 1, so every cycle is saved, unless the daemon setup below sets it
            // back to 0.
            if (this.appConfig.NtmsOneRpt == 0)
                this.appConfig.NtmsOneRpt = 1;

            // Before a daemon process exists, daemon mode sets SweepTimes to 0, which UpdateLgnd
            // treats like a multi-cycle sweep.
            if (this.appConfig.IsDaemon && !this.devConfig.IsMSweep && this.daemon == null)
                this.devConfig.MeasureModePara.SweepTimes = 0;

            // Clears the pass flag and the static peak info, so a report of this run does not
            // carry peaks from the last run.
            devConfig.IsTestPassed = false;
            ReportInfo.upMax = string.Empty;
            ReportInfo.dnMax = string.Empty;
            ReportInfo.dnMaxX = 0;
            ReportInfo.dnMaxY = 0;
            ReportInfo.upMaxX = 0;
            ReportInfo.upMaxY = 0;
            // The remaining steps run only when the task really starts. Peaks reset to the
            // float.MinValue sentinel, the file lists empty and the button turns into a red stop
            // button. A refused start leaves the previous state untouched.
            if (this.StartTask(SweepTypeMap.toTaskType[this.devConfig.SweepType], OnTaskExecuted, OnCommandExecuted, true))
            {
                
                upMax.Y = float.MinValue;
                dnMax.Y = float.MinValue;

                lock (this.filePathsLock)
                {
                    filePathOfPDFs.Clear();
                    filePathOfTXTs.Clear();
                    filePathOfXLSs.Clear();
                }

                this.btnRun.Text = ResFromStr("StopMeas");
                this.btnRun.BackColor = Color.Red;
            }

            // a WELTEZO that the daemon (re)started goes on with that daemon: it starts none of its own
            if (this.appConfig.IsDaemon && !this.devConfig.IsMSweep && this.daemon == null && !Program.IsStartedByDaemon)
            {
                // Daemon mode configures automatic per-cycle TXT reports without merging or pass
                // filtering, and saves the configuration before the daemon process starts.
                this.appConfig.NtmsOneRpt = 0;
                this.appConfig.IsMergeReports = false;
                this.appConfig.IsOnlyPassData = false;
                this.appConfig.IsAutoSaveReport = true; //save report automaticially
                this.appConfig.ReportFormat = "TXT,";
                SetupManager.sm.Save();
                //create another process to run the daemon application which controls multiple devices
                ProcessStartInfo daemon_si = new ProcessStartInfo();
                daemon_si.UseShellExecute = true;
                daemon_si.WorkingDirectory = Environment.CurrentDirectory;
                daemon_si.FileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "PIMDaemon.exe");
                // The arguments are the generator's text for this pattern, then "_" and the
                // language.
                daemon_si.Arguments = this.fnGen.Next("Deamon%O%D%6") + "_" + this.appConfig.Language;
                // Resets the handshake state. AddPIMValue2Chart and the WM_DAEMON_DATA branch of
                // WndProc fill it in.
                this.daemonPID = 0;
                this.daemonHandling = false;
                this.daemonHandle = IntPtr.Zero;
                this.daemon = Process.Start(daemon_si);
            }
        }

        private void BandSetup(Button sender, bool show)
        {
            // The band panel is modal. It sits at the button's x position and the top of the
            // footer.
            FormBase dlg = new FormBandSetup(sender.Width, this) { Owner = this };
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlFoot.Location);
            dlg.Location = new Point(pt.X + this.pnlFoot.Padding.Left, pt2.Y);
            dlg.ShowDialog();
        }

        private void ModeSetup(Button sender, bool show)
        {
            // Toggles REFLECT and TRANS in the pending configuration only. The labels change when
            // the SetMeasureSolution task reports back through UpdateOnTask.
            MeasureSolution v = this.devConfig.MeasureSolution == MeasureSolution.REFLECT ? MeasureSolution.TRANS : MeasureSolution.REFLECT;
            this.sm.SetingDevCfg.MeasureSolution = v;
            this.StartTask(TaskType.SetMeasureSolution, OnTaskExecuted, OnCommandExecuted, true);
        }

        private void SweepTypeSetup(Button sender, bool show)
        {
            FormBase dlg = new FormSweepTypeSetup(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlFoot.Location);
            dlg.Location = new Point(pt.X + this.pnlFoot.Padding.Left, pt2.Y);
            dlg.BringToFront();
            dlg.Show();
        }

        private void PIMOrderSetup(Button sender, bool show)
        {
            // Noise sweeps allow only IM3, so the order panel is refused for them.
            if (this.devConfig.SweepType == SweepType.PIM_NOISE)
            {
                Winforms.Inputpanels.FormMsgBox.Show(ResFromStr("IM3Only"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                return;
            }
            FormBase dlg = new FormPIMOrderSetup(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlFoot.Location);
            dlg.Location = new Point(pt.X + this.pnlFoot.Padding.Left, pt2.Y);
            dlg.BringToFront();
            dlg.Show();
        }

        private void SelectDev(Button sender, bool show)
        {
            // The device list drops below the header, under the button.
            FormBase dlg = new Inputpanels.FormDevList2(sender.Width, activeDevName, devNames, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlHead.Location);
            dlg.Location = new Point(pt.X, pt2.Y + this.pnlHead.Height);
            dlg.Show();
        }

        private void LimitSetup(Button sender, bool show)
        {
            FormBase dlg = new FormNumberInputer(sender, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlFoot.Location);
            dlg.Parent = null;
            // The limit keypad opens above the footer, with its bottom on the footer's top edge.
            dlg.Location = new Point(pt.X, pt2.Y - dlg.Height);
            dlg.BringToFront();
            dlg.Show();
        }

        private void MarkSetup(Button sender, bool show)
        {
            FormBase dlg = new Inputpanels.FormMarkerSetup(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlFoot.Location);
            dlg.Location = new Point(pt.X, pt2.Y);
            dlg.Show();
        }

        private void dBmSetup(Button sender, bool show)
        {
            // Toggles between dBm and dBc. Any other unit stays as it is, but UpdatedBm2dBc still
            // runs.
            if (this.devConfig.PowerUnit == PowerUnits.dBc)
                this.devConfig.PowerUnit = PowerUnits.dBm;
            else if (this.devConfig.PowerUnit == PowerUnits.dBm)
                this.devConfig.PowerUnit = PowerUnits.dBc;
            this.UpdatedBm2dBc();
        }

        private void ReportSetup(Button sender, bool show)
        {
            // A report of a failed test must be confirmed before the report panel opens.
            if (!mchSweep.getPassed())
            {
                if (FormMsgBox.Show(this.ResFromStr("PIM_TestFailed"), this.ResStr("Msg_Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, this) == DialogResult.Cancel)
                    return;
            }
            FormBase dlg = new Inputpanels.FormReportSetup(sender.Width,IsImportMode);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(pnlFoot.Location);
            dlg.Location = new Point(pt.X, pt2.Y);
            dlg.Show();
            dlg.BringToFront();
            // The owner is set after Show, so the report panel can activate the main form.
            dlg.Owner = this;//authority to activate
        }

        private void SetupSetup(Button sender, bool show)
        {
            FormBase dlg = new FormSetup(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlHead.Location);
            dlg.Location = new Point(pt.X, pt2.Y + this.pnlHead.Height);
            dlg.Show();
        }

        private void ToolsSetup(Button sender, bool show)
        {
            FormBase dlg = new Inputpanels.FormTools(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlHead.Location);
            dlg.Location = new Point(pt.X, pt2.Y + this.pnlHead.Height);
            dlg.Show();
        }

        #region Actions mapping to sub menu items of Setup menu
        internal void ConfigSetup(Button sender, bool show)
        {
            FormConfig dlg = new FormConfig(this);
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            // The setup dialogs here share one pattern: the dialog is shown, then moved so that it
            // is centred on the main form.
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
            dlg.Focus();
        }

        internal void MSweepSetup(Button sender, bool show)
        {
            FormMSweepSetup dlg = new FormMSweepSetup();
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
            dlg.ShowDialog();
        }

        internal void DeviceSetup(Button sender, bool show)
        {
            // Rescans devices. It forgets the names, hides the port button and starts ScanDevice,
            // then blocks in the progress dialog until UpdateOnTask closes it. The setup menu and
            // WM_PIMDEV_CHANGE call it.
            this.devNames = null;
            this.activeDevName = "";
            this.btnPIMdevs.Visible = false;
            this.StartTask(TaskType.ScanDevice, OnTaskExecuted, OnCommandExecuted, false);
            this.ShowProcessDialog(ResFromStr("ReinitDev"));
        }

        internal void InputDUT(Button sender, bool show, BarCodeHook.BarCodes barCode = default(BarCodeHook.BarCodes))
        {
            // Opens the DUT entry form, prefilled from a bar code when one is passed. Alt+D
            // reaches it through ProcessDialogKey with the default bar code.
            FormDUT dlg = new FormDUT(barCode, this);
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        internal void InputCustomerConfig(Button sender, bool show)
        {
            FormSaveAs dlg = new FormSaveAs(this);
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        internal void RecallCustomerConfig(Button sender, bool show)
        {
            FormRecall dlg = new FormRecall(this);
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        internal void ResetConfig(Button sender, bool show)
        {
            FormReset dlg = new FormReset(this);
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        internal void UserLogin(Button sender, bool show)
        {
            FormLogin dlg = new FormLogin(this);
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        private void ShowProcessDialog(string processInfo)
        {
            // Modal: this call returns only when CloseProcessDialog closes the dialog, so callers
            // start their task before calling it.
            this.processForm = new Inputpanels.FormProcess();
            this.processForm.Owner = this;
            this.processForm.StartPosition = FormStartPosition.Manual;
            this.processForm.BringToFront();
            this.processForm.SetProcessName(processInfo);
            this.hwndOfProcessDialog = this.processForm.Handle;
            Point pt = this.processForm.PointToScreen(this.Location);
            pt.X += (this.Width - this.processForm.Width) / 2;
            pt.Y += (this.Height - this.processForm.Height) / 2;
            this.processForm.Location = pt;
            this.processForm.ShowDialog();
        }

        private void CloseProcessDialog()
        {
            // Reactivates the main form before closing, so focus returns to it when the modal
            // dialog ends.
            if (this.processForm != null)
            {
                this.Activate();
                this.BringToFront();
                this.processForm.Close();
                this.processForm.DialogResult = DialogResult.OK;
                // Not disposed while its ShowDialog runs: Mono's modal loop then waits for ever
                // and leaves the main window disabled.
            }
        }

        private void HelpSetup(Button sender, bool show)
        {
            FormBase dlg = new Inputpanels.FormHelp(sender.Width, this);
            Point pt = this.PointToScreen(sender.Location);
            Point pt2 = this.PointToScreen(this.pnlHead.Location);
            dlg.Location = new Point(pt.X, pt2.Y + this.pnlHead.Height);
            dlg.Show();
        }

        internal void AboutSetup(Button sender, bool show)
        {
            FormAbout dlg = new FormAbout();
            dlg.Owner = this;
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Show();
            dlg.BringToFront();
            Point pt = dlg.PointToScreen(this.Location);
            pt.X += (this.Width - dlg.Width) / 2;
            pt.Y += (this.Height - dlg.Height) / 2;
            dlg.Location = pt;
        }

        internal void ManualSetup(Button sender, bool show)
        {
            // Any earlier handbook process is closed first, then the handbook for the current
            // language is opened through the shell.
            if (this.procManual != null)
            {
                this.procManual.Close();
                Thread.Sleep(100);
            }
            ProcessStartInfo si = new ProcessStartInfo();
            si.UseShellExecute = true;
            if (this.appConfig.Language == Language.English)
                si.FileName = "OBTAFEN_Handbook_en.chm";
            else
                si.FileName = "OBTAFEN_Handbook_ch.chm";
            this.procManual = Process.Start(si);
            Thread.Sleep(100);
            if (this.procManual != null)
            {
                IntPtr hwnd = this.procManual.MainWindowHandle;
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                // (IntPtr)(-1) is HWND_TOPMOST and 64 is SWP_SHOWWINDOW. The window is placed at
                // 10% and 15% of the primary screen with 80% by 70% of its size; on a 1920 by 1080
                // screen that is 192,162 with size 1536 by 756.
                App_Msg.SetWindowPos(hwnd, (IntPtr)(-1), Convert.ToInt32(bounds.Width * 0.1), Convert.ToInt32(bounds.Height * 0.15),
                    Convert.ToInt32(bounds.Width * 0.8), Convert.ToInt32(bounds.Height * 0.7), 64);
            }
        }

        private void QuitSetup(object sender, bool show)
        {
            // Closing goes through FormMain_FormClosing, which can cancel it.
            this.Close();
        }

        private void initBands()
        {
            // Refreshes the band labels, runs the band setup for multi-sweep, then reapplies the
            // unit display.
            this.UpdateBand();
            SetupManager.sm.BandSetup(true);//for multisweep
            this.UpdatedBm2dBc();
        }
        #endregion
        #endregion

        #region -- Window's message
        protected override void WndProc(ref Message m)
        {
            // Handles this form's private messages. Anything else goes to the base procedure.
            switch (m.Msg)
            {
                case WM_PIMDEV_CHANGE:
                    this.DeviceSetup(null, true);
                    break;
                case WM_REPORT_SAVE_FAILED:
                    Winforms.Inputpanels.FormMsgBox.Show(ResStr("Report_SaveFailed"), ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, this);
                    break;
                case WM_SA_CONN_FAILED:
                    Winforms.Inputpanels.FormMsgBox.Show(ResStr("Device_SAConnFailed"), ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, this);
                    break;
                case WM_FOUND_MORE_DEV:
                    // WParam points to a Unicode string that the poster allocated with the HGlobal
                    // allocator. Ownership passes here, and the memory is freed right after
                    // reading.
                    string msg = Marshal.PtrToStringUni(m.WParam);
                    Marshal.FreeHGlobal(m.WParam);
                    Winforms.Inputpanels.FormMsgBox.Show(ResStr("Device_NotFound")+" " + msg, ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, this);
                    break;
                case WM_MS_UPDATE:
                    this.MSweepSetup(null, true);
                    break;
                case WM_PREPARE_PREEMPT:
                    // Posted by Preempt: refreshes the local/remote state, then stops a running
                    // task, or otherwise answers a raised preemption through ReturnFromPreempt.
                    this.UpdateLocalRemote();
                    if (task.IsBusy)
                    {
                        task.NotifyTaskContinute();
                        task.Stop();
                    }
                    else
                    {
                        if (svr.LR.Rised)
                            svr.LR.ReturnFromPreempt();
                    }
                    break;
                #region -- enhancement for daemon for PIMx
                case WM_DAEMON_DATA:
                    // Daemon protocol: wParam names the message and lParam carries the value,
                    // which is a window handle, a process ID or a cycle count.
                    int wParam = m.WParam.ToInt32();
                    int lParam = m.LParam.ToInt32();

                    if (wParam == ANNOUNCE_PROCESS_HANDLE)
                    {
                        // The first announced handle wins, and the reply tells the daemon this
                        // process's ID.
                        if (daemonHandle == IntPtr.Zero)
                        {
                            daemonHandle = new IntPtr(lParam);
                            App_Msg.PostMessage(daemonHandle, WM_DAEMON_DATA, ANNOUNCE_PROCESS_PID, Process.GetCurrentProcess().Id);
                        }

                    }
                    else if (wParam == ANNOUNCE_PROCESS_PID)
                    {
                        // The first announced ID wins and is answered the same way.
                        if (daemonPID == 0)
                        {
                            daemonPID = lParam;
                            App_Msg.PostMessage(daemonHandle, WM_DAEMON_DATA, ANNOUNCE_PROCESS_PID, Process.GetCurrentProcess().Id);
                        }
                    }
                    else if (wParam == NTIMES_OF_DUTs_TO_SWEEP)
                    {
                        // The daemon sets how many cycles go into one report, which
                        // UpdateOnTaskOfPIMSweep uses.
                        appConfig.NtmsOneRpt = lParam;
                    }
                    else if (wParam == DAEMON_EXIT)
                    {
                        if (daemon != null)
                        {
                            daemon.Close();
                            daemon = null;
                        }
                    }
                    else if (wParam == MANUAL_DIRECT_MEASURE)
                    {
                        // Direct start and stop act only when the task state fits. They use
                        // PerformClick, so ButtonClick's rules still apply.
                        if (!task.IsBusy)
                        {
                            appConfig.NtmsOneRpt = lParam;
                            btnRun.PerformClick();
                        }

                    }
                    else if (wParam == MANUAL_DIRECT_STOP_MEASURE)
                    {
                        if (task.IsBusy)
                            btnRun.PerformClick();
                    }
                    break;
                #endregion
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        #endregion

        #endregion

        #region -- Config

        public void Recall(string configPath)
        {
            // Recall and Reset load a new configuration, then rebuild the form and rescan through
            // ReInitialize.
            this.sm.RecallConfig(configPath);
            this.ReInitialize();
        }
        public void Reset()
        {
            this.sm.ResetConfig();
            this.ReInitialize();
        }
        private void ReInitialize()
        {
            //save scanned devices and their RFPorts
            foreach (var item in this.devConfig.DevicesInfo)
                this.sm.DevCfg.DevicesInfo.Add(item.Key, item.Value);
            //----
            this.devConfig = this.sm.DevCfg;
            this.appConfig = this.sm.AppCfg;

            this.DeviceSetup(null, true);

            this.initForm();
        }

        public void SaveAs(string fileName)
        {
            this.sm.SaveAs(fileName);
        }
        #endregion

        #region -- Control Event handler
        private void tbxSN_Enter(object sender, EventArgs e)
        {
            // On focus the underline is removed, the text is selected and the panel behind takes
            // the focus colour.
            if (appConfig.ColorForPrinter)
            {
                this.pnlSN.BackColor = Color.Black;
                this.tbxSN.Font = new Font(this.tbxSN.Font, this.tbxSN.Font.Style & ~FontStyle.Underline);
                this.tbxSN.SelectAll();
            }
            else
            {
                pnlSN.BackColor = Color.FromArgb(224, 224, 224);
                this.tbxSN.Font = new Font(this.tbxSN.Font, this.tbxSN.Font.Style & ~FontStyle.Underline);
                this.tbxSN.SelectAll();
            }
        }

        private void tbxSN_Leave(object sender, EventArgs e)
        {
            // Leaving the box discards unconfirmed edits: the text goes back to the stored serial
            // and is underlined again.
            if (appConfig.ColorForPrinter)
            {
                this.pnlSN.BackColor = Color.White;
                this.tbxSN.Font = new Font(this.tbxSN.Font, this.tbxSN.Font.Style | FontStyle.Underline);
                this.tbxSN.Text = this.appConfig.DUTSerail;
            }
            else
            {
                this.pnlSN.BackColor = Color.FromArgb(64, 64, 64);
                this.tbxSN.Font = new Font(this.tbxSN.Font, this.tbxSN.Font.Style | FontStyle.Underline);
                this.tbxSN.Text = this.appConfig.DUTSerail;
            }
        }

        private void tbxSN_KeyDown(object sender, KeyEventArgs e)
        {
            // Return confirms the entry: the trimmed text is stored, a space is appended in the
            // box and the caret moves to the end.
            if (e.KeyCode == Keys.Return)
            {
                this.appConfig.DUTSerail = this.tbxSN.Text.Trim();
                this.tbxSN.Text = this.appConfig.DUTSerail + " ";
                this.tbxSN.SelectionStart = this.tbxSN.Text.Length;
            }
        }

        private void tbxSN_Click(object sender, EventArgs e)
        {
            // A click selects the whole serial, so the next typed or scanned value replaces it.
            this.tbxSN.SelectAll();
        }

        private void SetChartColorWhenInit()
        {
            // Applies printer or screen colours to the form, the serial box and the labels, with
            // Navy or Gold for every label in the parameter table, and restyles the chart
            // channels. Layout is suspended so all changes show in one pass.
            this.SuspendLayout();
            if (appConfig.ColorForPrinter)
            {
                this.BackColor = Color.White;
                this.tbxSN.ForeColor = Color.Black;
                this.tbxSN.BackColor = Color.White;
                this.lblDUTSN.ForeColor = Color.Black;
                this.lblPortNo.ForeColor = Color.Black;
                this.pnlSN.BackColor = Color.White;
                for (int i = 0; i < tlpParam.Controls.Count; i++)
                {
                    if (tlpParam.Controls[i] is Label)
                    {
                        tlpParam.Controls[i].ForeColor = Color.Navy;
                    }
                }
                mchSweep.markNOColor = Color.Green;
                mchSweep.setGenLimitValueLabel(genlmt, Color.LimeGreen);
                this.SetChnlStylesForPrinter();
            }
            else
            {
                this.BackColor = Color.FromArgb(64, 64, 64);
                this.tbxSN.ForeColor = Color.FromArgb(224, 224, 224);
                this.tbxSN.BackColor = Color.FromArgb(64, 64, 64);

                this.pnlSN.BackColor = Color.FromArgb(64, 64, 64);

                this.lblDUTSN.ForeColor = Color.FromArgb(224, 224, 224);
                this.lblPortNo.ForeColor = Color.FromArgb(224, 224, 224);

                for (int i = 0; i < tlpParam.Controls.Count; i++)
                {
                    if (tlpParam.Controls[i] is Label)
                    {
                        tlpParam.Controls[i].ForeColor = Color.Gold;
                    }
                }
                mchSweep.markNOColor = Color.Lime;
                mchSweep.setGenLimitValueLabel(genlmt, Color.LimeGreen);
                this.SetChnlStyles();
            }
            this.ResumeLayout(true);

        }
        internal void SwitchChartColor(bool ColorForPrinter)
        {
            // Same colour switch as at init, but it also applies the chart's own options, for
            // switching while running.
            this.SuspendLayout();
            if (ColorForPrinter)
            {
                this.BackColor = Color.White;
                this.tbxSN.ForeColor = Color.Black;
                this.tbxSN.BackColor = Color.White;
                this.lblDUTSN.ForeColor = Color.Black;
                this.lblPortNo.ForeColor = Color.Black;
                this.pnlSN.BackColor = Color.White;
                for (int i = 0; i < tlpParam.Controls.Count; i++)
                {
                    if (tlpParam.Controls[i] is Label)
                    {
                        tlpParam.Controls[i].ForeColor = Color.Navy;
                    }
                }
                mchSweep.markNOColor = Color.Green;
                mchSweep.setGenLimitValueLabel(genlmt, Color.LimeGreen);
                this.SetChnlStylesForPrinter();

                SetOptionsForPrinter(this.mchSweep);
            }
            else
            {
                this.BackColor = Color.FromArgb(64, 64, 64);
                this.tbxSN.ForeColor = Color.FromArgb(224, 224, 224);
                this.tbxSN.BackColor = Color.FromArgb(64, 64, 64);
                this.pnlSN.BackColor = Color.FromArgb(64, 64, 64);

                this.lblDUTSN.ForeColor = Color.FromArgb(224, 224, 224);
                this.lblPortNo.ForeColor = Color.FromArgb(224, 224, 224);

                for (int i = 0; i < tlpParam.Controls.Count; i++)
                {
                    if (tlpParam.Controls[i] is Label)
                    {
                        tlpParam.Controls[i].ForeColor = Color.Gold;
                    }
                }
                mchSweep.markNOColor = Color.Lime;
                mchSweep.setGenLimitValueLabel(genlmt, Color.LimeGreen);
                this.SetChnlStyles();

                SetOptions(this.mchSweep);
            }
            this.ResumeLayout(true);
        }
        #endregion

        #region -- Additional Controls
        private void btnPIMdevs_Paint(object sender, PaintEventArgs e)
        {
            // Owner-draws the RF port list under the device name. Nothing is drawn without a
            // connection, a known device or ports.
            if (!this.deviceConnected)
            {
                return;
            }
            // The device key is the button text before the last ':'.
            string key = this.btnPIMdevs.Text.Substring(0, this.btnPIMdevs.Text.LastIndexOf(':')).Trim();
            SetupManager.PIMDevice dev = this.devConfig.GetDeviceInfo(key);
            if (dev == null) 
                return;
            if (dev.RFPorts.Count <= 0) 
                return;
            int XCharN = 10;

            // The height of "COM3" in the button font places the separator line; x, a tenth of
            // that height, is the gap unit for the rows below it.
            SizeF sz = e.Graphics.MeasureString("COM3", this.btnPIMdevs.Font);//COM3 as max
            float x = sz.Height * 0.1f;
            Font font = new Font("Arial", 10.5f);
            Brush b = new SolidBrush(this.btnPIMdevs.ForeColor);
            e.Graphics.DrawLine(new Pen(b), new Point(2, (int)(sz.Height + x)), new Point(this.btnPIMdevs.ClientRectangle.Width - 4, (int)(sz.Height + x)));
            string txt;
            PointF pt;
            int row = 0;
            float startX = 0;
            int recordsToShow = this.prs.Count;
            // At most RFPortN ports are drawn, even when the device reports more.
            if (recordsToShow > this.devConfig.RFPortN)
                recordsToShow = this.devConfig.RFPortN;
            for (int i = 0; i < recordsToShow;i++ )
            {
                // Each port name is padded to 10 characters, so the labels have similar widths.
                txt = this.prs[i].port.PadLeft(XCharN);
                sz = e.Graphics.MeasureString(txt, font);
                // A label that would pass the button's width wraps to a new row starting at the
                // left edge.
                if (startX + sz.Width < this.btnPIMdevs.ClientRectangle.Width)
                    pt = new PointF(startX, x * 12F + sz.Height * row + (row > 0 ? x : 0));
                else
                {
                    row++;
                    startX = 0;
                    pt = new PointF(startX, x * 12F + sz.Height * row + (row > 0 ? x : 0));
                }
                // The rectangle is stored for hit-testing in btnPIMdevs_MouseDown. Only painting
                // sets it, so before the first paint every rectangle is empty and no click hits
                // it.
                this.prs[i].rect = new RectangleF(pt, sz);
                if (this.prs[i].clicked)
                {
                    e.Graphics.FillRectangle(new SolidBrush(Color.LimeGreen),
                        new Rectangle((int)this.prs[i].rect.X, (int)this.prs[i].rect.Y, (int)this.prs[i].rect.Width, (int)this.prs[i].rect.Height));
                }
                e.Graphics.DrawString(txt, font, b, pt);

                startX += sz.Width;
            }

        }

        private void btnPIMdevs_Resize(object sender, EventArgs e)
        {
            this.btnPIMdevs.Invalidate();
        }

        private void btnPIMdevs_MouseDown(object sender, MouseEventArgs e)
        {
            // Picks a port when the press lands on its rectangle: marks it clicked, clears the
            // others, and starts SetRFPort with a 1-based ID, so the third port sends 3. Missing
            // connection or a running task ignore the press.
            int findC = -1;
            this.ignoreBtnPIMdevsClick = false;
            if (!this.deviceConnected || this.task.IsBusy)
                return;
            for (int i = 0; i < this.prs.Count; i++)
            {
                ignoreBtnPIMdevsClick = this.prs[i].rect.Contains(e.Location);
                if (ignoreBtnPIMdevsClick)
                {
                    findC = i;
                    this.prs[i].clicked = ignoreBtnPIMdevsClick;
                    this.sm.SetingDevCfg.RFPortID = i + 1;
                    this.StartTask(TaskType.SetRFPort, this.OnTaskExecuted, this.OnCommandExecuted, true);
                    break;
                }
            }
            if (findC >= 0)
            {
                for (int i = 0; i < this.prs.Count; i++)
                {
                    if (i != findC)
                        this.prs[i].clicked = false;
                }
            }
        }
        private class PortRect
        {
            /// <summary>
            /// Per-port hit area, label text and selection state.
            /// </summary>
            internal RectangleF rect;
            internal string port;
            internal bool clicked;
            internal PortRect(string port)
            {
                this.port = port;
                this.rect = RectangleF.Empty;
            }
        }
        #endregion

        #region -- Page Paint Method

        public void UpdateDutSN()
        {
            // Shows the stored DUT serial and port number.
            tbxSN.Text = appConfig.DUTSerail;
            lblPortNo.Text = "PORT : " + appConfig.PortNo;
        }
        private void UpdateTX(ParamOfPIM para)
        {
            // Writes P1 and P2, F1 and F2 and fIM from the current sweep parameters. Time sweeps
            // use the fixed tone frequencies, and other sweeps use F1 start with F2 fixed.
            var bsp = this.sm.GetCurrentSweepPara();
           
            this.lblP1.Text = "P1: " + DataPrecision2.power2str(bsp.P1, "###0.0", PowerUnits.dBm);
            this.lblP2.Text = "P2: " + DataPrecision2.power2str(bsp.P2, "###0.0", PowerUnits.dBm);
            double fim;
            if (this.devConfig.SweepType == SweepType.PIM_TIME)
            {
                this.lblF1.Text = "F1: " + DataPrecision2.Freq2str(bsp.TimeF1Fixed, "###0.0", FreqUnits.MHz);
                this.lblF2.Text = "F2: " + DataPrecision2.Freq2str(bsp.TimeF2Fixed, "###0.0", FreqUnits.MHz);
                fim = CalculateFim.Fim(bsp.PimOrder, bsp.TimeF1Fixed, bsp.TimeF2Fixed, this.devConfig.F1Band);
            }
            else
            {
                this.lblF1.Text = "F1: " + DataPrecision2.Freq2str(bsp.F1Start, "###0.0", FreqUnits.MHz);
                this.lblF2.Text = "F2: " + DataPrecision2.Freq2str(bsp.F2Start, "###0.0", FreqUnits.MHz);
                fim = CalculateFim.Fim(bsp.PimOrder, bsp.F1Start, bsp.FreqF2Fixed, this.devConfig.F1Band);
            }
            this.lblFIM.Text = fIMPre + DataPrecision2.Freq2str(fim, "###0.0", FreqUnits.MHz);
        }
        internal void UpdatePIM(Protocol.IMPCmdExecRes eventArgs)
        {
            // Live readout per measured point: tone frequencies, fIM from Capture when
            // pim.SweepType is nonzero, and the level.
            this.lblF1.Text = "F1: " + DataPrecision2.Freq2str(eventArgs.F1, "###0.0", FreqUnits.MHz);
            this.lblF2.Text = "F2: " + DataPrecision2.Freq2str(eventArgs.F2, "###0.0", FreqUnits.MHz);
            if (this.pim.SweepType != 0)
            {
                this.lblFIM.Text = fIMPre + DataPrecision2.Freq2str(eventArgs.Capture, "###0.0", FreqUnits.MHz);
            }

            // Invariant parsing makes '.' the decimal separator whatever the UI culture. In dBc
            // the average tone power is subtracted, so -110 with an average of 43 shows -153.
            double v = double.Parse(eventArgs.RespValue, CultureInfo.InvariantCulture);
            if (this.devConfig.PowerUnit == PowerUnits.dBc)
                v -= this.AveragePower;

            this.lblIMTitle.Text = IMTitle(PowerUnits.none);
            this.lblPIMValue.Text = DataPrecision2.PIMLevel2str(v, "###0.0", PowerUnits.none, false);
        }

        private void UpdatePIMOrder()
        {
            // After an order change the TX labels refresh and the chart restarts empty with its
            // ranges reset.
            this.UpdateTX(this.pim);
            this.mchSweep.setXScroll(false);
            this.mchSweep.clear();
            this.UpdateChartRange(true);
            this.lblOrder.Text = IMOrderPre + this.devConfig.PIMOrder.ToString();        
        }

        internal void UpdateCableLoss(double f1Offset, double f2Offset, double rxOffset)
        {
            this.lblRxLoss.Text = "RX Offset: " + DataPrecision2.dB2str(rxOffset, "###0.0", PowerUnits.dB);
            this.lblOffset1.Text = "F1 Offset: " + DataPrecision2.dB2str(f1Offset, "###0.0", PowerUnits.dB);
            this.lblOffset2.Text = "F2 Offset: " + DataPrecision2.dB2str(f2Offset, "###0.0", PowerUnits.dB);

            // Changing offsets invalidates the plotted data, so the chart is cleared.
            this.mchSweep.clear();
        }

        internal void UpdateMSweep(bool isClearChart = false)
        {
            // Refreshes the multi-sweep labels from the active band pair: bands[0] is the F1 band
            // and bands[1] the F2 band, and cable losses come from the band pair's sweep
            // parameters.
            var bandSweepPara = this.sm.GetCurrentSweepPara();
            var item2 = this.sm.GetBandSweepPara(devConfig.BandPairName);

            this.lblOrder.Text = IMOrderPre + this.devConfig.MPIMOrder.ToString();
            this.lblReflect.Text = MeasModePre + EquipCatalogTR.getDescFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep);
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));
            List<string> bands = this.sm.GetF1F2Band(this.devConfig.BandPairName).Select(item => item.Name).ToList();
            this.lblDeviceType.Text = DevicePre + this.devConfig.BandName2Desc(bands[1]);
            this.lblBand.Text = BandPre + this.devConfig.BandName2Desc(bands[0]);
            this.UpdateTX(this.pim);
            this.UpdateCableLoss(item2.Port1CableLoss, item2.Port2CableLoss, item2.RxCableloss);
            if (isClearChart)
                this.mchSweep.clear();
            this.UpdateChartRange(true);
            this.UpdateSweepTimes(0);
        }

        public void ChangeConfigUpdateForm()
        {
            // Resets the axis ranges and the cycle counter after a configuration panel has changed
            // values.
            this.UpdateChartRange(true);
            this.UpdateSweepTimes(0);
        }

        private void UpdateBand()
        {
            // Refreshes every label that depends on the band and clears the chart, because old
            // curves belong to the previous band.
            if (!devConfig.IsMSweep)
            {
                this.lblBand.Text = BandPre + this.devConfig.BandName2Desc(this.devConfig.F1Band);
            }
            this.lblOrder.Text = IMOrderPre + this.devConfig.PIMOrder.ToString();
            this.lblReflect.Text = MeasModePre + EquipCatalogTR.getDescFrom(devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep);
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));
            this.lblSweepType.Text = MeasFunctionPre + SweepTypeMap.tostr[this.devConfig.SweepType];
            this.UpdateTX(this.pim);
            this.mchSweep.setXScroll(false);
            this.mchSweep.clear();
            this.UpdateChartRange(true);
        }
        private void UpdateMode()
        {
            // Refreshes the mode label and button, then clears the chart.
            this.lblReflect.Text = MeasModePre + EquipCatalogTR.getDescFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep);
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));
            mchSweep.setXScroll(false);
            mchSweep.clear();
            UpdateChartRange(true);
        }
        private void UpdateDeviceInfo()
        {
            // In multi-sweep the device label shows the F2 band, so the device name is not written
            // there.
            if (!devConfig.IsMSweep)
                this.lblDeviceType.Text = DevicePre + this.devConfig.F1DeviceName;
        }
        internal void UpdateSweepType()
        {
            // Renames the curves for the new sweep type, as prepareDataset does, and restarts the
            // chart with fresh ranges, TX labels and counter.
            this.lblSweepType.Text = MeasFunctionPre + SweepTypeMap.tostr[this.devConfig.SweepType];
            int i = 0;
            foreach (var item in chnls.subDataset(0, 3))
            {
                if (devConfig.SweepType == SweepType.PIM_TIME || devConfig.SweepType == SweepType.PIM_NOISE)
                    item.Value.chnlName = "";
                else
                    item.Value.chnlName = (i % 2 == 0) ? "UP" : "DOWN";
                ++i;
            }
            this.UpdateLgnd();

            this.mchSweep.activeLgndItems(); //hide curve dBm,dBc
            this.mchSweep.setXScroll(false);
            this.mchSweep.clear();

            this.UpdateChartRange(true);
            this.UpdateTX(this.pim);
            this.UpdateSweepTimes(0);
        }

        internal void UpdateLimit()
        {
            // The limit line shows appConfig.AlarmLevel, which UpdatedBm2dBc keeps in the
            // displayed unit.
            this.mchSweep.setLimit((float)this.appConfig.AlarmLevel, true);
        }

        internal void UpdatePassFailVisible(bool value)
        {
            this.mchSweep.setPassFail(value);
        }
        internal void UpdatePortNOVisible(bool value)
        {
            this.lblPortNo.Visible = value;
        }

        internal void UpdateConfig(bool isClearChart = false, List<string> headLines = null)//update setup,export data,update chart title if manual input something
        {
            // Refreshes all parameter labels. headLines become the chart memos, and the null
            // default removes them.
            this.UpdateSweepTimes(0);
            this.lblOrder.Text =IMOrderPre+ this.devConfig.PIMOrder.ToString();
            this.lblReflect.Text = MeasModePre + EquipCatalogTR.getDescFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep);
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));
            this.lblDeviceType.Text = DevicePre + this.devConfig.F1DeviceName;
            this.lblBand.Text = BandPre + this.devConfig.BandName2Desc(this.devConfig.F1Band);
            this.UpdateTX(this.pim);
            if (isClearChart)
                this.mchSweep.clear();
            this.mchSweep.setMemos(headLines, new Font(new FontFamily("Arial"), 10), Color.FromArgb(0, 255, 255), false);
            this.UpdateChartRange(true);
        }

        internal List<string> getChartMemos()
        { return this.mchSweep.getMemos(); }//call by FormRpt
        internal void UpdatePeakFlag(bool value)//call by FormRpt
        {
            this.mchSweep.SetPeakFlag(value);
        }
        private void UpdateChartRange(bool isChangingXAxes = true)
        {
            // Sets the y title and range. In dBc the configured dBm range moves down by
            // AveragePower, so -150..-50 with an average of 43 becomes -193..-93. When
            // isChangingXAxes is true, the x range from the sweep configuration is reset too.
            double offsetForXDB = 0;
            if (this.devConfig.PowerUnit == PowerUnits.dBc)
            {
                this.MeasChart.yaxisTitle = "PIM Level(dBc)";
                offsetForXDB = 0 - AveragePower;
            }
            else
            {
                this.MeasChart.yaxisTitle = "PIM Level(dBm)";
            }
            var item = this.sm.GetSweepResultXAxisRange();
            if (isChangingXAxes)
                this.mchSweep.setArea((float)item[0], (float)item[1], (float)(this.appConfig.YAxisRangeMin + offsetForXDB), (float)(this.appConfig.YAxisRangeMax + offsetForXDB), -1);
            else
                this.mchSweep.setYAxes((float)(this.appConfig.YAxisRangeMin + offsetForXDB), (float)(this.appConfig.YAxisRangeMax + offsetForXDB), -1);
        }


        private void UpdatedBm2dBc(bool isInit = false)
        {
            // Applies a unit change. Outside init, the alarm level and the shown value move by
            // -AveragePower when going to dBc and by +AveragePower when coming back, so a -110
            // limit becomes -153 and then -110 again. At init the title and value are only
            // reformatted.
            double value;
            PowerUnits v;
            if (this.devConfig.PowerUnit == PowerUnits.dBc)
            {
                value = 0 - AveragePower;
                v = PowerUnits.dBc;
            }
            else
            {
                value = AveragePower;
                v = PowerUnits.dBm;
            }
            this.btndBm.Text = this.devConfig.PowerUnit.ToString();
            if (isInit)
            {
                this.lblIMTitle.Text = IMTitle(v);
                // The value label's own text is parsed back, so it must always hold a plain
                // number.
                this.lblPIMValue.Text = DataPrecision2.PIMLevel2str(double.Parse(this.lblPIMValue.Text), "###0.0", PowerUnits.none, false);
            }
            else
            {
                this.appConfig.AlarmLevel += value;
                this.lblIMTitle.Text = IMTitle(v);
                this.lblPIMValue.Text = DataPrecision2.PIMLevel2str(double.Parse(this.lblPIMValue.Text) + value, "###0.0", PowerUnits.none, false);
            }
            // The shown channel pair, y range, limit line and marks then follow the new unit.
            this.SetChnlVisible(false);
            this.UpdateChartRange(false);
            this.UpdateLimit();
            this.UpdateMark();
        }
        internal void UpdateUserLogin()
        {
            // Greets the logged-in operator using a localized format.
            this.btnUserLogin.Text = string.Format(ResStr("Login_Hello"), appConfig.Users.Oper.UserName);
        }
        private void UpdateLgnd()
        {
            // Newest-over-history cycling applies to noise sweeps and to sweeps with SweepTimes 0
            // or above 1, never to multi-sweep. The legend is hidden only for single time sweeps.
            this.mchSweep.isCycleNewer = this.devConfig.SweepType == SweepType.PIM_NOISE || this.devConfig.MeasureModePara.SweepTimes == 0 || this.devConfig.MeasureModePara.SweepTimes > 1;
            if (this.devConfig.IsMSweep)
                this.mchSweep.isCycleNewer = false;
            this.mchSweep.legendLayerVisible = (this.mchSweep.isCycleNewer || this.devConfig.SweepType != SweepType.PIM_TIME);
        }
        private void UpdateMark()
        {
            // After a unit switch, each visible mark moves to the partner channel of the other
            // unit: 0 and 2 swap, and 1 and 3 swap. With no visible mark, mark 0 is set hidden on
            // the base channel of the current unit.
            int i2 = 0;
            int counter = 0;
            for (int i = 0; i < 5; i++)
            {
                MarkSetupInfos markInfor = this.mchSweep.getMarkSetupInfos(i);
                if (markInfor.visible)
                {
                    ++counter;
                    if (markInfor.chIdx < 2)
                        i2 = markInfor.chIdx + 2;
                    else
                        i2 = markInfor.chIdx - 2;
                    this.mchSweep.setMark(markInfor.markIdx, i2, markInfor.value, markInfor.visible);
                }
            }
            if (counter <= 0)
            {
                if (this.devConfig.PowerUnit == PowerUnits.dBm)
                    this.mchSweep.setMark(0, 0, 0F, false);
                else
                    this.mchSweep.setMark(0, 2, 0F, false);
            }
        }
        private void UpdateSweepTimes(int value)
        {
            // The cycle label shows the planned cycles and the finished ones, for example "Cycles:
            // 5 (2)". It is visible only for two or more cycles, outside noise sweeps and
            // multi-sweep.
            this.lblCount.Visible = this.devConfig.MeasureModePara.SweepTimes >= 2 && this.devConfig.SweepType != SweepType.PIM_NOISE && !this.devConfig.IsMSweep;
            this.lblCount.Text = CyclesPre + this.devConfig.MeasureModePara.SweepTimes + " (" + DataPrecision2.count2str(value, "###0") + ")";
            this.UpdateLgnd();
        }

        #region -- Device
        private bool ShowDeviceForm()
        {
            // Chooses the device to use. Multi-sweep opens the device list, the Rx/Tx panel opens
            // the device setup, and otherwise the first scanned name is bound directly. The result
            // is true when a device was bound or the dialog ended with OK. Exceptions are logged
            // and rethrown.
            bool r = false;
            try
            {
                FormBase dlg = null;
                if (this.devConfig.IsMSweep)
                    dlg = new FormDevList(devNames);
                else if (this.devConfig.RxTxPanelVisible)
                    dlg = new FormDevSetup(devNames);
                else
                {
                    this.BindActivePIMDev(devNames[0]);
                }
                if (dlg != null)
                {
                    dlg.StartPosition = FormStartPosition.Manual;
                    Point pt = dlg.PointToScreen(this.Location);
                    pt.X += (this.Width - dlg.Width) / 2;
                    pt.Y += (this.Height - dlg.Height) / 2;
                    dlg.Location = pt;
                    dlg.ShowDialog();
                    if (dlg.DialogResult == DialogResult.OK)
                        r = true;
                }
                else
                    r = true;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            return r;
        }
        #endregion
        #region -- chart
        internal void ClsSimuData()
        { mchSweep.clear(); }
        #endregion
        #endregion

        #region -- Task & Command
        public void OnCommandExecuted(Protocol.CmdExecRes eventArgs, TaskType taskType)
        {
            // Only successful command results reach the UI. Off the UI thread, this waits until
            // the window handle exists, giving up when the form is being disposed, and then posts
            // UpdateOnCommand asynchronously.
            if (eventArgs.Status)
            {
                if (this.InvokeRequired)
                {
                    while (!this.IsHandleCreated)
                    {
                        if (this.Disposing || this.IsDisposed)
                            return;
                    }
                    this.BeginInvoke(new UpdateUIDelegate(this.UpdateOnCommand), eventArgs);
                }
                else
                {
                    log.Error("Don't call invoke ");
                    this.UpdateOnCommand(eventArgs);
                }
            }
        }

        private void UpdateOnCommand(Protocol.CmdExecRes eventArgs)
        {
            // Applies one command result to the labels and the chart. Exceptions are logged, so
            // one bad reply does not end the stream of results.
            try
            {
                this.currentBandSweepPara = this.sm.GetCurrentBandSweepPara();
                switch (eventArgs.CmdName)
                {
                    // The cable loss is subtracted from the reported power: 43.5 with a loss of
                    // 0.5 shows "P1: 43.0dBm".
                    case Protocol.CommandName.SetPowerF1: this.lblP1.Text ="P1: " + (double.Parse(DataPrecision2.FormatPAValueWithPoint( eventArgs.RespValue, PowerUnits.dBm)) - this.currentBandSweepPara.Port1CableLoss).ToString("#0.0") + PowerUnits.dBm; break;
                    case Protocol.CommandName.SetPowerF2: this.lblP2.Text ="P2: " + (double.Parse(DataPrecision2.FormatPAValueWithPoint(eventArgs.RespValue, PowerUnits.dBm)) - this.currentBandSweepPara.Port2CableLoss).ToString("#0.0") + PowerUnits.dBm; break;
                    case Protocol.CommandName.SetPA1Switch:
                    // A "0" reply to either PA switch turns the state icon green.
                    case Protocol.CommandName.SetPA2Switch: if (eventArgs.RespValue == "0") this.pbxState.BackgroundImage = Resources.green; break;

                    case Protocol.CommandName.GetIMP:
                        Protocol.IMPCmdExecRes imp = (Protocol.IMPCmdExecRes)eventArgs;
                        // In time sweeps, points captured after the duration plus the shared
                        // margin are not plotted.
                        if ((this.devConfig.SweepType == SweepType.PIM_TIME) && imp.Capture + 0.000125f > this.devConfig.MeasureModePara.DurationTime)
                            break;
                        int dBmChIdx = 0;
                        int dBcChIdx = 2;
                        // DOWN readings go to channels 1 and 3, all others to 0 and 2.
                        if (imp.UporDown == "DOWN")
                        {
                            dBmChIdx = 1;
                            dBcChIdx = 3;
                        }
                        AddPIMValue2Chart(imp, dBmChIdx, dBcChIdx);
                        UpdatePIM(imp);
                        break;
                    case Protocol.CommandName.SetIMOrder: UpdatePIMOrder(); break;
                    case Protocol.CommandName.SetBand:
                        {
                            this.UpdateBand();
                            this.currentBandSweepPara = this.sm.GetBandSweepPara(this.devConfig.F1Band);
                            this.UpdateCableLoss(this.currentBandSweepPara.Port1CableLoss, this.currentBandSweepPara.Port2CableLoss, this.currentBandSweepPara.RxCableloss);
                        }
                        break;
                    case Protocol.CommandName.SetSweepMeasuring:
                    case Protocol.CommandName.Set2ToneMeasuring: this.UpdateSweepType(); break;
                    case Protocol.CommandName.SetREF_Measuring:
                    case Protocol.CommandName.SetTRA_Measuring: UpdateMode(); break;
                    case Protocol.CommandName.UnitOfReceiver:
                        log.Debug("Debug Start UnitOfReceiver");
                        // Ignored while loading, because initForm sets up the unit display itself.
                        if (this.IsLoading)
                            break;
                        log.Debug("Debug Start UpdatedBm2dBc");
                        UpdatedBm2dBc();
                        log.Debug("Debug Done UpdatedBm2dBc");
                        break;
                    case Protocol.CommandName.GetEquipStatus:
                        try
                        {
                            UpdateSweepType();
                            UpdateMode();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex.StackTrace);
                        }
                        break;
                    case Protocol.CommandName.ReadFromEEPROM: UpdateDeviceInfo(); break;
                    case Protocol.CommandName.SetUseExtSA:
                        break;
                    default: //some operators checking something
                        // Other commands: receiver marker readings (names containing CALCMARK1 but
                        // not the current SA's reset command) are plotted like GetIMP results.
                        if (eventArgs.CmdName.Contains(Protocol.CommandName.CALCMARK1) && !eventArgs.CmdName.Contains(this.devConfig.CurrentSA.ResetCmd))
                        {
                            Protocol.IMPCmdExecRes result = (Protocol.IMPCmdExecRes)eventArgs;
                            dBmChIdx = 0;
                            dBcChIdx = 2;
                            if (result.UporDown == "DOWN")
                            {
                                dBmChIdx = 1;
                                dBcChIdx = 3;
                            }
                            this.AddPIMValue2Chart(result, dBmChIdx, dBcChIdx);
                            this.UpdatePIM(result);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }

        private void AddPIMValue2Chart(Protocol.IMPCmdExecRes execRes, int dBmChIdx, int dBcChIdx)
        {

            // A long single time sweep turns on scrolling once, with a visible window of
            // ScreenTimeSpan seconds, unless the time-scroll panel is active.
            if (!this.devConfig.IsMSweep && this.devConfig.SweepType == SweepType.PIM_TIME && !this.Is2ToneTimeScroll && !this.mchSweep.isAutoXScroll)
            {
                if (this.devConfig.MeasureModePara.DurationTime > this.appConfig.ScreenTimeSpan + 0.000125f)
                {
                    this.mchSweep.setXScroll(true);
                    this.mchSweep.isAutoXScroll = true;
                    this.mchSweep.setXAxes(0, (float)this.appConfig.ScreenTimeSpan, -1);
                }
            }


            List<PointF> points2dBm = new List<PointF>();
            List<PointF> points2dBc = new List<PointF>();
            // Each reading goes to its dBm channel and to the dBc twin, AveragePower lower.
            PointF newPt = new PointF((float)execRes.Capture, float.Parse(execRes.RespValue, CultureInfo.InvariantCulture));
            points2dBm.Add(newPt);
            points2dBc.Add(new PointF(newPt.X, newPt.Y - (float)AveragePower));

            // In clear-screen mode the first cycle appends points and later cycles pass each point
            // to updateWith. In persistent mode a task's first node starts a new trace.
            if (this.devConfig.MeasureModePara.DisplayMode == DisplayMode.ClearScreen)
            {
                if (isFirstCycle)
                {
                    this.mchSweep.append(dBmChIdx, points2dBm);
                    this.mchSweep.append(dBcChIdx, points2dBc);
                }
                else
                {
                    this.mchSweep.updateWith(dBmChIdx, points2dBm[0]);
                    this.mchSweep.updateWith(dBcChIdx, points2dBc[0]);
                }
            }
            else //Persistant display mode
            {
                if (execRes.IsFirstNode) //clear mchSweep and then add trace 
                {
                    this.mchSweep.add(dBmChIdx, points2dBm);
                    this.mchSweep.add(dBcChIdx, points2dBc);
                }
                else //after clear screen, only append trace
                {
                    this.mchSweep.append(dBmChIdx, points2dBm);
                    this.mchSweep.append(dBcChIdx, points2dBc);
                }
            }

            // The limit is kept in the displayed unit and converted to dBm for comparison, so -153
            // dBc with an average of 43 becomes -110 dBm. Any reading above it sounds the alarm
            // and fails the test.
            double alarmValue = this.devConfig.PowerUnit == PowerUnits.dBm ? this.appConfig.AlarmLevel : this.appConfig.AlarmLevel + AveragePower;
            if (newPt.Y > alarmValue)
            {
                this.PlayAlarmSound();
                devConfig.IsTestPassed = false;
            }

            // When a later point arrives after the daemon has started, this form posts its own
            // handle to the daemon's main window once. WndProc handles the replies.
            if (!this.daemonHandling && this.daemon != null && !execRes.IsFirstNode)
            {
                this.daemonHandling = true;
                this.daemonHandle = this.daemon.MainWindowHandle;
                App_Msg.PostMessage(this.daemonHandle, WM_DAEMON_DATA, ANNOUNCE_PROCESS_HANDLE, this.Handle.ToInt32());
            }
        }

        /// Callback from Task
        public void OnTaskExecuted(TaskExecRes eventArgs)
        {
            // Scan results use the blocking Invoke, so the task thread waits until devNames and
            // the device binding are stored. Every other result is posted asynchronously.
            if (this.InvokeRequired)
            {
                while (!this.IsHandleCreated)
                {
                    if (this.Disposing || this.IsDisposed)
                        return;
                }
                if (eventArgs.TaskType == TaskType.ScanDevice)
                    this.Invoke(new TaskExecutedDelegate(this.UpdateOnTask), eventArgs);
                else
                    this.BeginInvoke(new TaskExecutedDelegate(this.UpdateOnTask), eventArgs);
            }
            else
                this.UpdateOnTask(eventArgs);
        }

        public delegate void TaskExecutedDelegate(TaskExecRes eventArgs);
        private delegate void UpdateUIDelegate(Protocol.CmdExecRes eventArgs);
        private void UpdateOnTask(TaskExecRes eventArgs)
        {
            // Any finished task restores the green start button and ends automatic x scrolling.
            if (eventArgs.TaskState == TaskState.Finished)
            {
                this.btnRun.Text = ResFromStr("StartMeas"); this.btnRun.BackColor = Color.LimeGreen; this.mchSweep.isAutoXScroll = false;
            }

            if (!eventArgs.Status)
            {
                if (eventArgs.TaskState != TaskState.Finished && eventArgs.Message != string.Empty)
                {
                    // Time-outs whose message does not mention SA count as a lost device: the icon
                    // turns grey and the device is marked disconnected. Status is false on this
                    // path, so the footer is disabled.
                    if (eventArgs.Message.Contains("Time out") && !eventArgs.Message.Contains("SA"))
                    {
                        this.pbxState.BackgroundImage = Resources.gray;
                        this.deviceConnected = false;
                        this.pnlFoot.Enabled = eventArgs.Status && this.svr.LR.Local;
                    }
                    if (this.IsLoading)
                    {
                        log.Error(eventArgs.Message); //ignor error information when loading
                    }
                    else
                    {
                        FormMsgBox.Show(eventArgs.Message, ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, this);
                    }
                }
                // A task that finishes with an error still shows its peak and saves its report, so
                // partial runs keep their data.
                if (eventArgs.TaskState == TaskState.Finished)
                {
                    this.ShowPeak();
                    ReportDataAutoSaveAnyway(eventArgs);
                }
                return;
            }
            switch (eventArgs.TaskType)
            {
                #region -- for PIM SearchStandardDevices
                case TaskType.Initialize:
                    if (eventArgs.TaskState == TaskState.Finished)
                    {
                        // On re-initialization the footer is re-enabled according to the
                        // local/remote state. The first initialization leaves the footer as it is,
                        // and the device then counts as connected.
                        if (this.deviceConnected)
                            this.pnlFoot.Enabled = this.svr.LR.Local;
                        this.deviceConnected = true;

                        // A device the user chose is found by substring in the scanned names,
                        // otherwise the first name is used.
                        if (!string.IsNullOrEmpty(this.devConfig.ComPortFromUserInit))
                        {
                            foreach (string v in this.devNames)
                            {
                                if (v.Contains(this.devConfig.ComPortFromUserInit))
                                {
                                    activeDevName = v;
                                    break;
                                }
                            }
                        }
                        else
                            this.activeDevName = this.devNames[0];
                        this.btnPIMdevs.Text = this.activeDevName;
                        if (this.prs == null)
                            this.prs = new List<PortRect>();
                        this.prs.Clear();
                        // The port list comes from the device info found under the name before the
                        // last ':'. The first port starts out selected.
                        var pimDev = this.devConfig.GetDeviceInfo(this.activeDevName.Substring(0, this.activeDevName.LastIndexOf(':')).Trim());
                        if (pimDev != null)
                        {
                            foreach (string port in pimDev.RFPorts)
                                this.prs.Add(new PortRect(port));
                            if (this.prs.Count > 0)
                                this.prs[0].clicked = true;
                        }
                        // Reserves 40 pixels at the bottom of the button for the port row that
                        // btnPIMdevs_Paint draws.
                        if (this.prs.Count > 0)
                            this.btnPIMdevs.Padding = new Padding(0, 0, 0, 40);
                        else
                            this.btnPIMdevs.Padding = Padding.Empty;
                        this.btnPIMdevs.Visible = !this.devConfig.IsMSweep && !this.devConfig.RxTxPanelVisible;
                        this.pbxState.BackgroundImage = Resources.green;
                        // At load, the form is built now and the start form is told that loading
                        // ended.
                        if (this.IsLoading)
                        {
                            this.initForm();
                            App_Msg.PostMessage(this.hwndOfStartForm, WM_INITIALIZED, 1, 300);
                        }

                        this.CloseProcessDialog();//close the Process Dialog
                        // Noise sweeps need IM3, so the order is forced after initialization.
                        if (this.devConfig.SweepType == SweepType.PIM_NOISE && !this.devConfig.IsMSweep)
                        {
                            this.setingDevConfig.PIMOrder = PIMOrder.IM3;
                            this.StartTask(TaskType.SetOrder, this.OnTaskExecuted, this.OnCommandExecuted, true);
                        }

                        if (this.devConfig.IsMSweep)
                        {
                            this.UpdateMSweep(false);
                        }
                        else
                        {
                            // A band name starting with "FR" is replaced by the band that
                            // GetBandName returns for "0" and the current device type.
                            if (this.devConfig.F1Band.Substring(0, 2) == "FR")//each time to apply to bypass user seleceted device and measure MSS step at SASetupPanel
                            {
                                this.setingDevConfig.F1Band = this.sm.GetBandName("0", this.devConfig.F1DeviceType);
                                this.setingDevConfig.F1DeviceType = this.devConfig.F1DeviceType;
                                this.StartTask(TaskType.SetBand, this.OnTaskExecuted, this.OnCommandExecuted, true);
                            }
                        }

                    }
                    break;
                #endregion
                #region -- ScanDevice
                case TaskType.ScanDevice:
                    // Intermediate scan results carry comma-separated device names, and the final
                    // result decides what happens next.
                    if (eventArgs.TaskState != TaskState.Finished && eventArgs.Result != string.Empty)
                    {
                        this.devNames = eventArgs.Result.Split(',');
                        break;
                    }
                    // Finding no names, or an empty name, counts as no device. Outside loading the
                    // dialog closes, the icon turns grey, the footer is disabled and the user is
                    // told.
                    if ((devNames == null || this.devNames.Length == 0 || this.devNames.Contains("")) && eventArgs.TaskState == TaskState.Finished)//empty for single device
                    {
                        if (!this.IsLoading)
                        {
                            this.CloseProcessDialog();
                            this.pbxState.BackgroundImage = Resources.gray;
                            this.pnlFoot.Enabled = false;
                            Winforms.Inputpanels.FormMsgBox.Show(this.ResStr("Device_NotFound"), this.ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                        }
                        break;
                    }
                    // A single device is bound at once. During load it initializes without
                    // dialogs; otherwise it goes through the interactive path.
                    if (this.devNames!=null && this.devNames.Length == 1)
                    {
                        //Bind only comport(PIM) == 1
                        this.BindActivePIMDev(this.devNames[0]);
                        if (this.IsLoading)//only at screen loading phase
                            this.StartInitDevTask(false);
                        else
                        {
                            this.CloseProcessDialog();
                            this.StartInitDevTask(true);
                            this.pnlFoot.Enabled = this.svr.LR.Local;
                        }
                    }
                    else if (this.devNames != null && this.devNames.Length > 1)//Selection from user
                    {
                        this.CloseProcessDialog();
                        // With several devices during load, the start form is told through
                        // WM_INITIALIZED; otherwise the user picks one.
                        if (this.IsLoading)
                        {
                            //here:daemon will intercept window message and tell user has more than one device in list
                            App_Msg.PostMessage(this.hwndOfStartForm, WM_INITIALIZED, 1, 80);
                        }
                        else
                        {
                            this.pnlFoot.Enabled = this.svr.LR.Local;
                            this.StartInitDevTask(true);
                        }
                    }
                    break;
                #endregion
                #region  -- MassTask: perform IMP task.
                /*handle the results of the IMP tasks being performed*/
                case TaskType.PIM_TIME: //Normal PIM Test
                case TaskType.PIM_FREQ:
                case TaskType.PIM_NOISE:
                    // Only the Starting report of execution 1 marks the first cycle.
                    isFirstCycle = eventArgs.TaskState == TaskState.Starting && eventArgs.ExecutedTimes == 1;
                    System.Console.WriteLine("isFirstCycle: " + isFirstCycle);
                    if (!this.devConfig.IsMSweep)
                    {
                        this.UpdateOnTaskOfPIMSweep(eventArgs);
                    }
                    else//MultiSweep Begin
                    {
                        if (eventArgs.Para != null)
                            this.pim = eventArgs.Para;
                        // ReportDataAutoSave acts only on Once states, so calling it for every
                        // state is harmless.
                        ReportDataAutoSave(eventArgs);

                        if (eventArgs.TaskState == TaskState.Finished)
                        {
                            this.ShowPeak();
                            StopAlarmSound();
                            if (this.appConfig.IsAutoSaveReport && this.appConfig.IsMergeReports)
                            {
                                Thread mergeThread = new Thread(new ParameterizedThreadStart(this.report_merge_work));
                                mergeThread.TrySetApartmentState(ApartmentState.STA);
                                mergeThread.CurrentCulture = CultureInfo.InvariantCulture;
                                // For multi-sweep, Result holds the number of reports to merge, as
                                // text.
                                mergeThread.Start(int.Parse(eventArgs.Result));
                            }
                        }
                        else if (eventArgs.TaskState == TaskState.Wait)//found response from PIM devices
                        {
                            // Wait means the task is paused for a line check. Yes applies the new
                            // band pair, its cable losses and the device, Ignore keeps the current
                            // setup, and any other answer stops the task. Continute is called in
                            // every case, so the task resumes or ends.
                            StopAlarmSound();
                            BandSweepPara bsp = this.sm.GetBandSweepPara(eventArgs.Para.Band);
                            FormMSweepLineCheck MSweepLineCheck = new FormMSweepLineCheck(bsp,
                                this.pim.OrderOfPIM, this.pim.SweepSolution, this.devConfig.ActiveMSweep);
                            MSweepLineCheck.StartPosition = FormStartPosition.Manual;
                            Point pt = MSweepLineCheck.PointToScreen(this.Location);
                            pt.X += (this.Width - MSweepLineCheck.Width) / 2;
                            pt.Y += (this.Height - MSweepLineCheck.Height) / 2;
                            MSweepLineCheck.Location = pt;
                            DialogResult result = MSweepLineCheck.ShowDialog();
                            if (result == DialogResult.Yes)
                            {
                                this.devConfig.BandPairName = this.pim.Band;
                                this.devConfig.MPIMOrder = this.pim.OrderOfPIM;
                                this.devConfig.MeasureSolution = this.pim.SweepSolution;
                                this.currentBandSweepPara = bsp;
                                this.UpdateCableLoss(this.currentBandSweepPara.Port1CableLoss, this.currentBandSweepPara.Port2CableLoss, this.currentBandSweepPara.RxCableloss);
                                this.sm.UpdateMSweepDevice(bsp.Band);
                                this.UpdateMSweep(true);
                            }
                            else if (result == DialogResult.Ignore)
                            {
                                ;
                            }
                            else
                            {
                                task.Stop();
                            }
                            task.Continute();
                        }
                    }
                    break;
                #endregion
                #region -- Set IMP values.
                case TaskType.SetOrder:
                    // Completed setting tasks refresh the labels that depend on them.
                    this.UpdatePIMOrder();
                    break;
                case TaskType.SetBand:
                    UpdateBand();
                    break;
                case TaskType.SetSweepType:
                    this.UpdateSweepType();
                    break;
                case TaskType.SetMeasureSolution:
                    this.UpdateMode();
                    break;
                case TaskType.MSweep:
                case TaskType.SetPASwitch:
                case TaskType.SetPA1Switch:
                case TaskType.SetPA2Switch:
                case TaskType.SetUnit:
                    break;
                    #endregion
            }
        }
        /// <summary>
        /// for BtnPIMDevs
        /// </summary>
        /// <param name="devName"></param>
        internal void BindActivePIMDev(string devName)
        {
            // COM names keep the part before the first ':', so "COM3:xyz" binds "COM3". Other
            // names keep the first two ':' parts, so "a:b:c" binds "a:b". F1, F2 and RX all use
            // the same port.
            if (devName.Split(':')[0].Contains("COM"))
            {
                this.devConfig.F1ComPortId = devName.Split(':')[0];
                this.devConfig.F2ComPortId = devName.Split(':')[0];
                this.devConfig.RXComPortId = devName.Split(':')[0];
            }
            else
            {
                this.devConfig.F1ComPortId = devName.Split(':')[0] + ":" + devName.Split(':')[1];
                this.devConfig.F2ComPortId = devName.Split(':')[0] + ":" + devName.Split(':')[1];
                this.devConfig.RXComPortId = devName.Split(':')[0] + ":" + devName.Split(':')[1];
      
            }
        }

        /// <summary>
        /// User input ComPort: User calling        
        /// </summary>
        /// <param name="comPortName">com2:pim   com3:sa</param>
        internal void InitPIMdevUserSelected(string comPortName)
        {
            // Remembers the user's choice, so the Initialize handler picks the matching scanned
            // name for activeDevName.
            devConfig.ComPortFromUserInit = comPortName;
            StartTask(TaskType.Initialize, OnTaskExecuted, OnCommandExecuted, true);
            ShowProcessDialog(ResFromStr("InitDev"));
        }
        private void UpdateOnTaskOfPIMSweep(TaskExecRes eventArgs)
        {
            // Once marks a finished cycle: show the peak, stop the alarm and possibly save a
            // report.
            if (eventArgs.TaskState == TaskState.Once) //handle every cycling
            {
                ShowPeak();
                StopAlarmSound();
                // With NtmsOneRpt 3, reports are saved after cycles 3, 6 and 9. With 0, none are
                // saved here.
                if (this.appConfig.NtmsOneRpt > 0 &&
                    eventArgs.ExecutedTimes >= this.appConfig.NtmsOneRpt &&
                    eventArgs.ExecutedTimes % this.appConfig.NtmsOneRpt == 0)
                {
                    this.ReportDataAutoSave(eventArgs);
                }

                if (this.daemonHandle != IntPtr.Zero)
                {
                    // Sends "cycles,generator state" to the daemon synchronously through
                    // WM_COPYDATA. cbData counts the ANSI characters without a terminator.
                    string v = eventArgs.ExecutedTimes + "," + fnGen.ToString();
                    tagCOPYDATASTRUCT cd;
                    cd = new tagCOPYDATASTRUCT();
                    cd.dwData = IntPtr.Zero;
                    cd.lpData = Marshal.StringToHGlobalAnsi(v);
                    cd.cbData = v.Length;
                    App_Msg.SendMessage(daemonHandle, WM_COPYDATA, 0, ref cd);
                }
            }

            else if (eventArgs.TaskState == TaskState.Finished)
            {

                this.ShowPeak();
                this.StopAlarmSound();
                // At the end the chart stops cycling, and a merge thread combines the per-cycle
                // reports when auto-save and merging are both on.
                this.mchSweep.StopCycling();
                if (this.appConfig.IsAutoSaveReport && this.appConfig.IsMergeReports)
                {
                    Thread mergeThread = new Thread(new ParameterizedThreadStart(this.report_merge_work));
                    mergeThread.TrySetApartmentState(ApartmentState.STA);
                    mergeThread.CurrentCulture = CultureInfo.InvariantCulture;
                    mergeThread.Start(eventArgs.ExecutedTimes);
                }
            }
            else if (eventArgs.TaskState == TaskState.Starting)
            {
                // At the start of each cycle the counter updates, and a long time sweep resets its
                // window to 0..ScreenTimeSpan.
                this.UpdateSweepTimes(eventArgs.ExecutedTimes);
                if (!this.devConfig.IsMSweep && this.devConfig.SweepType == SweepType.PIM_TIME && this.devConfig.MeasureModePara.DurationTime > this.appConfig.ScreenTimeSpan + 0.000125f)
                {
                    this.mchSweep.setXAxes(0, (float)this.appConfig.ScreenTimeSpan, -1);
                }

                if (!this.devConfig.MeasureModePara.HistoryCurve)
                {
                    // Without history, clear-screen mode clears the chart for each cycle within
                    // the repeat count, and always for SweepTimes 0 or noise sweeps, marking the
                    // next points as the first cycle.
                    if (eventArgs.ExecutedTimes <= eventArgs.RepeatTimes && this.devConfig.MeasureModePara.DisplayMode == DisplayMode.ClearScreen)
                    { this.mchSweep.clear(); this.isFirstCycle = true; }

                    if (this.devConfig.MeasureModePara.SweepTimes == 0 || this.devConfig.SweepType == SweepType.PIM_NOISE)
                        if (this.devConfig.MeasureModePara.DisplayMode == DisplayMode.ClearScreen)
                        { this.mchSweep.clear(); this.isFirstCycle = true; }
                }
                this.StopAlarmSound();
            }

        }
        private void ShowPeak()
        {
            // Shows the worst peak. Frequency sweeps take the higher of the up and down peaks and
            // also show its frequency as fIM; a Y still at float.MinValue leaves the labels
            // unchanged.
            this.lblIMTitle.Text = IMTitle(PowerUnits.none);
            var markUp = this.upMax;
            if (this.devConfig.SweepType != SweepType.PIM_TIME)
            {
                markUp = (this.upMax.Y > this.dnMax.Y) ? this.upMax : this.dnMax;
                //Set fIM
                if (markUp.Y > float.MinValue)
                    this.lblFIM.Text = fIMPre + DataPrecision2.Freq2str(markUp.X, "###0.0", FreqUnits.MHz);
            }
            if (markUp.Y > float.MinValue)
                this.lblPIMValue.Text = DataPrecision2.PIMLevel2str(markUp.Y, "###0.0", PowerUnits.none, false);
        }
        
        private void MergeTXTfiles(int count)
        {
            // Waits up to 40 times 500 ms, which is 20 seconds, for count TXT paths, because
            // report threads add them asynchronously. It then merges whatever is present.
            int MAX_TRY = 40;
            int interval = 500;
            // This handle is never signalled, so WaitOne(interval) serves as a timed pause.
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            for (; MAX_TRY > 0 && this.filePathOfTXTs.Count != count; MAX_TRY--)
                waitHandle.WaitOne(interval);
            lock (this.filePathsLock)
            {
                // One file or none needs no merging.
                if (this.filePathOfTXTs.Count <= 1)
                    return;
                string fileName = Path.GetFileNameWithoutExtension(this.filePathOfTXTs[0]);//the current report name
                // splice date_time  begin with following: example: 22353234_1606.TXT
                string dutSerial = string.IsNullOrEmpty(this.appConfig.DUTSerail) ? "" : (this.appConfig.DUTSerail + "_");
                // The merged name is MeasDataPath, then the DUT serial and "_" when a serial is
                // set, then MNext of the first file's name. Sources are deleted only after Merge
                // succeeds, and IO errors are logged and rethrown on the merge thread.
                string fn = this.appConfig.MeasDataPath + @"\" + dutSerial + this.fnGen.MNext(fileName) + ".txt";
                try
                {
                    OBTAFEN.Apps.Report.TXTMerger.Merge(this.filePathOfTXTs, fn);
                    for (int i = 0; i < this.filePathOfTXTs.Count; i++)
                    {
                        File.Delete(this.filePathOfTXTs[i]);
                    }
                }
                catch (IOException ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    throw;
                }
            }
        }
        private void MergeXLSfiles(int count)
        {
            // Same wait, merge and delete steps as MergeTXTfiles, for XLS reports.
            int MAX_TRY = 40;
            int interval = 500;
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            for (; MAX_TRY > 0 && this.filePathOfXLSs.Count != count; MAX_TRY--)
                waitHandle.WaitOne(interval);
            lock (this.filePathsLock)
            {
                if (this.filePathOfXLSs.Count <= 1) return;
                string fileName = Path.GetFileNameWithoutExtension(this.filePathOfXLSs[0]);

                // splice date_time  begin with following: example: 22353234_1606.XLS
                string dutSerial = string.IsNullOrEmpty(this.appConfig.DUTSerail) ? "" : (this.appConfig.DUTSerail + "_");
                string fn = this.appConfig.MeasDataPath + @"\" + dutSerial + this.fnGen.MNext(fileName) + ".xls";
                try
                {
                    OBTAFEN.Apps.Report.XLSMerger.Merge(this.filePathOfXLSs, fn);
                    for (int i = 0; i < this.filePathOfXLSs.Count; i++) { File.Delete(this.filePathOfXLSs[i]); }
                }
                catch (IOException ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    throw;
                }
            }
        }
        private void MergePDFfiles(int count)
        {
            // Same wait, merge and delete steps as MergeTXTfiles, for PDF reports.
            int MAX_TRY = 40;
            int interval = 500;
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            for (; MAX_TRY > 0 && this.filePathOfPDFs.Count != count; MAX_TRY--)
                waitHandle.WaitOne(interval);
            lock (this.filePathsLock)
            {
                if (this.filePathOfPDFs.Count <= 1) return;

                string fileName = Path.GetFileNameWithoutExtension(this.filePathOfPDFs[0]);

                // splice date_time  begin with following: example: 22353234_1606.PDF
                string dutSerial = string.IsNullOrEmpty(this.appConfig.DUTSerail) ? "" : (this.appConfig.DUTSerail + "_");
                string fn = this.appConfig.MeasDataPath + @"\" + dutSerial + this.fnGen.MNext(fileName) + ".pdf";            
                try
                {
                    OBTAFEN.Apps.Report.PDFMerger.Merge(this.filePathOfPDFs, fn);
                    for (int i = 0; i < this.filePathOfPDFs.Count; i++)
                    { File.Delete(this.filePathOfPDFs[i]); }
                }
                catch (IOException ex)
                {
                    log.Error(ex.Message);
                    log.Error(ex.StackTrace);
                    throw;
                }
            }
        }

        private void ReportDataAutoSave(TaskExecRes eventArgs)
        {
            // Saves a report for one finished cycle when auto-save is on. The only-pass setting
            // skips failed cycles.
            if (eventArgs.TaskState == TaskState.Once)//a single test finished: save data as report automatically
            {
                if (this.appConfig.IsAutoSaveReport)
                {
                    if (this.appConfig.IsOnlyPassData && !this.mchSweep.getPassed())
                        return;
                    // File-name parts are the multi-sweep name or the band, measure solution and
                    // order, plus the sweep type.
                    if (this.devConfig.IsMSweep)
                        this.fnGen.Set(this.devConfig.ActiveMSweep, "", "", SweepTypeMap.tostr[this.devConfig.SweepType]);
                    else
                        this.fnGen.Set(this.devConfig.BandName2Desc(this.devConfig.F1Band), this.devConfig.MeasureSolution.ToString(), this.devConfig.PIMOrder.ToString(), SweepTypeMap.tostr[this.devConfig.SweepType]);

                    // splice date_time  begin with following: example: 22353234_1606.XLS
                    string fn = this.appConfig.MeasDataFullPath + @"\" + this.fnGen.NextCP(this.appConfig.ReportRules, this.appConfig.DUTSerail, this.appConfig.PortNo);
                    // No report is made when the chart's visible area holds no points.
                    ReportInfo rf = GenReportInfo(fn, appConfig.ReportFormat, "", appConfig.DUTSerail);
                    if (rf != null)
                    {
                        var comment = this.devConfig.IsRunInVDevice ? Program.ResStr("ReportSetup_Simu") : "";
                        // Reports are built on a separate STA thread with invariant culture, so
                        // the UI stays responsive and numbers format the same on every locale.
                        Thread reportThread = new Thread(new ParameterizedThreadStart(report_work));
                        reportThread.TrySetApartmentState(ApartmentState.STA);
                        reportThread.CurrentCulture = CultureInfo.InvariantCulture;
                        reportThread.Start(new Arg4ReportWork(rf, fn, this.appConfig.ReportFormat, comment, this.appConfig.DUTSerail));
                    }
                }
            }
        }

        private void ReportDataAutoSaveAnyway(TaskExecRes eventArgs)
        {
            // Same as ReportDataAutoSave but without the Once check. UpdateOnTask uses it for
            // tasks that end with an error.
            if (this.appConfig.IsAutoSaveReport)
            {
                if (appConfig.IsOnlyPassData && !mchSweep.getPassed())
                    return;
                if (this.devConfig.IsMSweep)
                    this.fnGen.Set(this.devConfig.ActiveMSweep, "", "", SweepTypeMap.tostr[this.devConfig.SweepType]);
                else
                    this.fnGen.Set(this.devConfig.BandName2Desc(this.devConfig.F1Band), this.devConfig.MeasureSolution.ToString(), 
                        this.devConfig.PIMOrder.ToString(), SweepTypeMap.tostr[this.devConfig.SweepType]);

                // splice date_time  begin with following: example: 22353234_1606.XLS
                string fn = this.appConfig.MeasDataFullPath + @"\" + this.fnGen.NextCP(this.appConfig.ReportRules, this.appConfig.DUTSerail, this.appConfig.PortNo);
                ReportInfo rf = GenReportInfo(fn, appConfig.ReportFormat, "", appConfig.DUTSerail);
                if (rf != null)
                {
                    var comment = this.devConfig.IsRunInVDevice ? Program.ResStr("ReportSetup_Simu") : "";
                    Thread reportThread = new Thread(new ParameterizedThreadStart(report_work));
                    reportThread.TrySetApartmentState(ApartmentState.STA);
                    reportThread.CurrentCulture = CultureInfo.InvariantCulture;
                    reportThread.Start(new Arg4ReportWork(rf, fn, this.appConfig.ReportFormat, comment, this.appConfig.DUTSerail));
                }
            }
        }

        private void report_work(object o)
        {
            // Runs on a report thread: it makes sure the data folder exists, fills the report,
            // saves the formats, and records the paths for merging.
            FormMain.Arg4ReportWork arg4RW = (FormMain.Arg4ReportWork)o;
            ReportInfo rptInfo = arg4RW.rf;
            string filePath = arg4RW.filePath;
            string reportFormat = arg4RW.reportFormat;
            string comment = arg4RW.comment;
            string dutSerialNo = arg4RW.dutSerialNo;
            Directory.CreateDirectory(this.appConfig.MeasDataFullPath);

            ReportInfo rf = this.PresaveReport(rptInfo, filePath, comment, dutSerialNo);
            string msg = "";
            msg = this.SaveReport(rf, filePath, reportFormat);
            if (!string.IsNullOrEmpty(msg))
            {
                // SaveReport returns items such as "txt|C:\d\r.txt;pdf|C:\d\r.pdf". The tag is the
                // first 3 characters and the path starts at index 4.
                string[] strs = msg.Split(';');
                string tag, fileName;
                lock (this.filePathsLock)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        tag = strs[i].Substring(0, 3);
                        fileName = strs[i].Substring(4, strs[i].Length - 4);
                        if (tag == "txt")
                            this.filePathOfTXTs.Add(fileName);
                        else if (tag == "xls")
                            this.filePathOfXLSs.Add(fileName);
                        else if (tag == "pdf")
                            this.filePathOfPDFs.Add(fileName);
                    }
                }

            }
        }
        private void report_merge_work(object o)
        {
            // count is the number of reports each merge waits for. The formats are merged one
            // after another.
            int count = (int)o;
            // each list is cleared once merged (or left single): the next run, also one that a remote client starts, gathers its own
            this.MergeTXTfiles(count);
            lock (this.filePathsLock) this.filePathOfTXTs.Clear();
            this.MergeXLSfiles(count);
            lock (this.filePathsLock) this.filePathOfXLSs.Clear();
            this.MergePDFfiles(count);
            lock (this.filePathsLock) this.filePathOfPDFs.Clear();
        }
        #endregion

        #region -- Report

        internal ReportInfo PresaveReport(ReportInfo rf, string fileNameWithoutExt, string comments, string dutSerial)
        {
            // The chart image is saved through Invoke because the chart is a UI control and this
            // runs on a report thread. The report then references that JPG and the logo by file
            // URL.
            string logoUrl = "file:///" + this.appConfig.LogoUrl;
            this.Invoke(new Action(this.SaveChartImage));
            string sysChartUrl = "file:///" + System.Windows.Forms.Application.StartupPath + "\\PIMChart.JPG";
            rf.Generate(this.mchSweep.xmvmentStart(), this.mchSweep.xmvmentStop(), this.mchSweep.ymvmentStart(), this.mchSweep.ymvmentStop(), logoUrl, sysChartUrl, comments, dutSerial, fileNameWithoutExt);
            return rf;
        }
        /// <summary>
        /// Writes the chart as shown to PIMChart.JPG beside the program, the picture the reports take.
        /// </summary>
        private void SaveChartImage()
        {
            using (Bitmap bmp = new Bitmap(this.mchSweep.ClientSize.Width, this.mchSweep.ClientSize.Height))
            {
                this.mchSweep.save2Image(bmp, new Rectangle(Point.Empty, bmp.Size));
                bmp.Save(Path.Combine(System.Windows.Forms.Application.StartupPath, "PIMChart.JPG"), System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }
        internal string SaveReport(ReportInfo rf, string fileNameWithoutExt, string reportFormats)
        {
            // Saves each requested format. The format string is matched with Contains, so
            // "TXT,PDF," writes txt and pdf. The result lists only the mergeable formats as
            // "tag|path" joined by ';', and it is empty when only GIF or JPG, or nothing, was
            // requested.
            ExportReport er = new ExportReport(rf);
            er.Prepare();
            // The hash is placed in the report before any format is written, so every format
            // carries it.
            generateMD5Comments(rf, er);
            
            List<string> rptNames = new List<string>();
            string rptName = "";

            if (reportFormats.Contains("TXT"))
            {
                er.SaveReportAs(fileNameWithoutExt, "txt");
                rptName = $"txt|{fileNameWithoutExt}.txt";
                rptNames.Add(rptName);
            }

            if (reportFormats.Contains("XLS"))
            {
                er.SaveReportAs(fileNameWithoutExt, "xls");
                rptName = $"xls|{fileNameWithoutExt}.xls";
                rptNames.Add(rptName);
            }

            if (reportFormats.Contains("GIF"))
            {
                er.SaveReportAs(fileNameWithoutExt, "gif");
            }

            if (reportFormats.Contains("JPG"))
            {
                er.SaveReportAs(fileNameWithoutExt, "jpg");
            }

            if (reportFormats.Contains("PDF"))
            {
                er.SaveReportAs(fileNameWithoutExt, "pdf");
                rptName = $"pdf|{fileNameWithoutExt}.pdf";
                rptNames.Add(rptName);
            }            
            er.DisposeRDLC();

            return string.Join(";", rptNames);            
        }
        internal void SaveReport(string fileNameWithoutExt, string reportFormats, string comments, string dutSerial)
        {
            // Synchronous save for reports the user requests. Any failure is logged and
            // WM_REPORT_SAVE_FAILED is posted, so the UI thread shows the error.
            try
            {
                ReportInfo rf = GenReportInfo(fileNameWithoutExt, reportFormats, comments, dutSerial);
                if (rf == null) return;
                string logoUrl = "file:///" + this.appConfig.LogoUrl;
                this.Invoke(new Action(this.SaveChartImage));
                string sysChartUrl = "file:///" + System.Windows.Forms.Application.StartupPath + "\\PIMChart.JPG";
                // Page numbering is cleared for a report saved this way.
                rf.setPageNumber("");
                rf.Generate(this.mchSweep.xmvmentStart(),
                    this.mchSweep.xmvmentStop(),
                    this.mchSweep.ymvmentStart(),
                    this.mchSweep.ymvmentStop(),
                    logoUrl, sysChartUrl, comments, dutSerial, fileNameWithoutExt);
                ExportReport er = new ExportReport(rf);
                er.Prepare();
                generateMD5Comments(rf, er);

                if (reportFormats.Contains("TXT"))
                    er.SaveReportAs(fileNameWithoutExt, "txt");

                if (reportFormats.Contains("XLS"))
                    er.SaveReportAs(fileNameWithoutExt, "xls");

                if (reportFormats.Contains("GIF"))
                {
                    er.SaveReportAs(fileNameWithoutExt, "gif");
                }
                if (reportFormats.Contains("JPG"))
                {
                    er.SaveReportAs(fileNameWithoutExt, "jpg");
                }
                if (reportFormats.Contains("PDF"))
                {
                    er.SaveReportAs(fileNameWithoutExt, "pdf");
                }
                er.DisposeRDLC();

            }
            catch (Exception ex)
            {
                log.Error(ex.StackTrace);
                App_Msg.PostMessage(Program.MainHandle, WM_REPORT_SAVE_FAILED, 0, 0);//only one thread is visiting this code
            }
        }
        internal void generateMD5Comments(ReportInfo rf, ExportReport report)
        {
            // Hashes the report text plus fixUpString with newlines, spaces, tabs and carriage
            // returns removed, so layout changes do not alter the hash. Imported reports without a
            // hash get none.
            if (!this.IsImportMode || (this.IsImportMode && this.IsMD5HashReport)) //generate MD5 hash every time except for imported reports without hash
            {
                string md5Hash = calcMD5HashValue((report.getTxtValue(rf) + fixUpString).Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", ""));
                rf.MD5Hash = md5CommentsPrefix + md5Hash + md5CommentsSuffix;
            }
        }
        internal string calcMD5HashValue(string inputValue)
        {
            // Hashes the ASCII bytes, so characters outside ASCII become '?', and returns 32
            // upper-case hex digits.
            MD5 md5Hash = MD5.Create();
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(inputValue);
            byte[] hash = md5Hash.ComputeHash(bytes);
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < hash.Count(); i++)
            {
                result.Append(hash[i].ToString("X2"));
            }
            return result.ToString();
        }

        internal ReportInfo GenReportInfo(string fileNameWithoutExt, string reportFormats, string comments, string dutSerial)
        {
            // Builds report content from the chart and the configuration, or from the imported
            // heads in import mode. An empty visible area yields null, and callers skip the report
            // then.
            if (this.mchSweep.getPointsCountInArea() <= 0) return null;

            SweepType sweepType;
            PowerUnits powerUnit;
            SweepParameter para;
            PIMOrder pimOrder;
            ReportInfo result;
            result = new ReportInfo();
            result.setRInfoFromAppCnfg(this.appConfig);
            //Write data about reflecttion
            if (this.IsImportMode)
            {
                para = new SweepParameter();
                // The last head has the form "[...] F1: [...] F2: [...]". Splitting it at ':' puts
                // the F1 bracket in element 1 and the F2 bracket in element 2.
                string[] lastHead = this.measHeads[this.measHeads.Count - 1].Split(':');
                SetF1ParaWith(lastHead[1], para);
                SetF2ParaWith(lastHead[2], para);
                result.SweepPara = para;
                ReportInfo.RInfoFromDevConfig ric;
                // Three heads come only from a multi-sweep report, where LoadReport adds the
                // band-pair head.
                SetRInfoFrom(this.measHeads.Count == 3, this.measHeads.ToArray(), out ric);
                result.setRInfoFrom(ric);
                sweepType = ric.SweepType;
                powerUnit = ric.PowerUnit;
                pimOrder = ric.PIMOrder;
            }
            else
            {
                para = this.sm.GetCurrentSweepPara();
                sweepType = this.devConfig.SweepType;
                powerUnit = this.devConfig.PowerUnit;
                pimOrder = para.PimOrder;

                result.SweepPara = para;
                result.setRInfoFromDevCnfg(this.devConfig);
            }
            PointF pt;
            PIMWorstPoint pimWorstPoint = new PIMWorstPoint();
            List<PointF> colChnl0 = null;
            List<PointF> colChnl1 = null;
            // Frequency sweeps report both curves, and the worst point is the higher peak: an up
            // peak of -112 at 800 and a down peak of -108 at 795 give 795 and -108.
            if (sweepType == SweepType.PIM_FREQ)
            {
                PointF ptChnl0;
                PointF ptChnl1;
                if (powerUnit == PowerUnits.dBm)
                {
                    colChnl0 = this.dataset[0].pointsInArea;
                    colChnl1 = this.dataset[1].pointsInArea;
                    ptChnl0 = this.dataset[0].getYMaxPointOfArea();
                    ptChnl1 = this.dataset[1].getYMaxPointOfArea();
                }
                else
                {
                    colChnl0 = this.dataset[2].pointsInArea;
                    colChnl1 = this.dataset[3].pointsInArea;
                    ptChnl0 = this.dataset[2].getYMaxPointOfArea();
                    ptChnl1 = this.dataset[3].getYMaxPointOfArea();
                }

                if (ptChnl0.Y > ptChnl1.Y)
                {
                    pimWorstPoint.f = ptChnl0.X;
                    pimWorstPoint.v = ptChnl0.Y;
                }
                else
                {
                    pimWorstPoint.f = ptChnl1.X;
                    pimWorstPoint.v = ptChnl1.Y;
                }
            }
            else
            {
                // Other sweeps report only the up curve. The worst point keeps its time, and fIM
                // is computed from the fixed tones.
                if (powerUnit == PowerUnits.dBm)
                {
                    colChnl0 = this.dataset[0].pointsInArea;
                    pt = this.dataset[0].getYMaxPointOfArea();
                }
                else
                {
                    colChnl0 = this.dataset[2].pointsInArea;
                    pt = this.dataset[2].getYMaxPointOfArea();
                }
                pimWorstPoint.t = pt.X;
                pimWorstPoint.v = pt.Y;
                pimWorstPoint.f = (float)CalculateFim.Fim(pimOrder, para.TimeF1Fixed, para.TimeF2Fixed,this.devConfig.F1Band);
            }
            result.upPIMPoints = colChnl0;
            result.dnPIMPoints = colChnl1;
            result.setPIMWorstPoint( pimWorstPoint);
            return result;
        }

        private void SetF1ParaWith(string head, SweepParameter para)
        {
            string[] strs;
            bool isFReq;
            // Parses the text between the leading '[' and the first ']'. A '-' after the first
            // character marks a frequency range. In "[800.0MHz 790.0MHz-810.0MHz 43.0dBm]", each
            // token loses its last three unit characters, giving fixed 800.0, start 790.0, stop
            // 810.0 and P1 43.0.
            string s = head.Trim();

            int i = s.IndexOf(']');
            s = s.Substring(1, i - 1);
            isFReq = s.IndexOf('-') > 0;
            strs = s.Replace('-', ' ').Trim().Split(new char[] { ' ' });
            for (int j = 0; j < strs.Length; j++)
                strs[j] = strs[j].Trim();
            if (isFReq)
            {
                //<=0.4.2000 freq dBm
                //>0.4.2000 name(freq dBm)
                if (strs.Length == 4)
                    para.P1 = double.Parse(strs[3].Substring(0, strs[3].Length - 3));
                para.FreqF1Fixed = double.Parse(strs[0].Substring(0, strs[0].Length - 3));
                para.F1Start = double.Parse(strs[1].Substring(0, strs[1].Length - 3));
                para.F1Stop = double.Parse(strs[2].Substring(0, strs[2].Length - 3));
            }
            else
            {
                //<=0.4-2000 time dBm
                //>0.4.2000 (time dBm)
                para.TimeF1Fixed = double.Parse(strs[0].Substring(0, strs[0].Length - 3));
                // Time heads hold two tokens, such as "[800.0MHz 43.0dBm]", which give the fixed
                // frequency and the power.
                para.P1 = double.Parse(strs[1].Substring(0, strs[1].Length - 3));
            }
        }
        private void SetF2ParaWith(string head, SweepParameter para)
        {
            string[] strs;
            bool isFReq;
            // Same format as SetF1ParaWith, filling the F2 fields. Here the fourth token gives P2.
            string s = head.Trim();

            int i = s.IndexOf(']');
            s = s.Substring(1, i - 1);
            isFReq = s.IndexOf('-') > 0;
            strs = s.Replace('-', ' ').Trim().Split(new char[] { ' ' });
            for (int j = 0; j < strs.Length; j++)
                strs[j] = strs[j].Trim();
            if (isFReq)
            {
                para.FreqF2Fixed = double.Parse(strs[0].Substring(0, strs[0].Length - 3));
                para.F2Start = double.Parse(strs[1].Substring(0, strs[1].Length - 3));
                para.F2Stop = double.Parse(strs[2].Substring(0, strs[2].Length - 3));
                if (strs.Length == 4)
                {
                    para.P2 = double.Parse(strs[3].Substring(0, strs[3].Length - 3));
                }
            }
            else
            {
                para.TimeF2Fixed = double.Parse(strs[0].Substring(0, strs[0].Length - 3));
                para.P2 = double.Parse(strs[1].Substring(0, strs[1].Length - 3));
            }
        }
        private void SetRInfoFrom(bool isMSweep, string[] heads, out ReportInfo.RInfoFromDevConfig value)
        {
            // Rebuilds the report's device and measurement info from the imported heads. Page
            // numbering is set to "1/1".
            value = new ReportInfo.RInfoFromDevConfig();
            value.IsMSweep = isMSweep;
            value.PageNumber = "1/1";
            string F1Info, csn, F2Info;
            string[] strs;
            if (value.IsMSweep)
            {
                //device info: [(BandPair) (F1 band device SN) (F2 band device SN)]
                F1Info = heads[1].Trim();
                F1Info = F1Info.Substring(1, F1Info.Length - 2);
                F2Info = heads[2].Trim().Split(':')[0];
                F2Info = F2Info.Trim();
                int r = F2Info.IndexOf(']');
                csn = F2Info.Substring(1, r - 1).Trim();
            }
            else
            {
                // Outside multi-sweep, the bracket of heads[1] holds the band, device and serial
                // followed by the measurement tags.
                F2Info = heads[1].Trim().Split(':')[0];
                F2Info = F2Info.Trim();
                int r = F2Info.IndexOf(']');
                F2Info = F2Info.Substring(1, r - 1).Trim();
                //[<bandName> <deviceName> <SN> <measurement tags>]
                strs = F2Info.Split(' ');
                csn = "";
                int subIdx;
                int lastIdx = strs.Length - 1;
                //note %2Tone%
                if (F2Info.ToLower().Contains("2tone"))
                    subIdx = 3;
                else
                    subIdx = 4;
                for (int i = 0; i <= subIdx; i++)
                    csn = csn + strs[lastIdx - subIdx + i] + " ";
                csn = csn.Trim();
                F1Info = F2Info.Substring(0, F2Info.Length - csn.Length);
            }

            if (value.IsMSweep)
            {
                //F2 info: last parenthesis (Band DevName SN)
                int x1 = F1Info.LastIndexOf('(');
                int x2 = F1Info.LastIndexOf(')');
                strs = F1Info.Substring(x1 + 1, x2 - x1 - 1).Split(' ');
                int idx = strs.Length - 1;
                value.F2SerialNo = strs[idx].Trim();
                value.F2DeviceName = strs[idx - 1].Trim();
                for (int i = 0; i < strs.Length - 2; i++)
                    value.F2Band += strs[i].Trim() + " ";
                value.F2Band = value.F2Band.Trim();
                F1Info = F1Info.Substring(0, x1);

                //F1 info
                x1 = F1Info.LastIndexOf('(');
                x2 = F1Info.LastIndexOf(')');
                strs = F1Info.Substring(x1 + 1, x2 - x1 - 1).Split(' ');
                idx = strs.Length - 1;
                value.F1SerialNo = strs[idx].Trim();
                value.F1DeviceName = strs[idx - 1].Trim();
                for (int i = 0; i < strs.Length - 2; i++)
                    value.F1Band += strs[i].Trim() + " ";
                value.F1Band = value.F1Band.Trim();
                F1Info = F1Info.Substring(0, x1);

                //band pair
                x1 = F1Info.LastIndexOf('(');
                x2 = F1Info.LastIndexOf(')');
                value.BandPair = F1Info.Substring(x1 + 1, x2 - x1 - 1).Trim();
                value.DevInfoValue = value.F1Band + "/" + value.F1DeviceName + "/" + value.F1SerialNo + "\n" + value.F2Band + "/" + value.F2DeviceName + "/" + value.F2SerialNo;
            }
            else
            {
                //[band device csn]
                F1Info = F1Info.Replace("\\s*", " ");
                strs = F1Info.Trim().Split(' ');
                List<string> clns = new List<string>();
                for (int i = 0; i < strs.Length; i++)
                {
                    if (!string.IsNullOrEmpty(strs[i]))
                        if (!strs[i].Contains(' '))
                            clns.Add(strs[i]);
                }
                strs = clns.ToArray();

                int idx = strs.Length - 1;
                // Outside multi-sweep a single device is shown, so F1 and F2 get the same band,
                // name and serial.
                value.F1SerialNo = strs[idx].Trim();
                value.F1DeviceName = strs[idx - 1].Trim();
                for (int i = 0; i < strs.Length - 2; i++)
                    value.F1Band += strs[i].Trim() + " ";
                value.F1Band = value.F1Band.Trim();

                value.F2SerialNo = strs[idx].Trim();
                value.F2DeviceName = strs[idx - 1].Trim();
                for (int i = 0; i < strs.Length - 2; i++)
                    value.F2Band += strs[i].Trim() + " ";
                value.F2Band = value.F2Band.Trim();
            }
            //-----
            value.F1DeviceType = this.sm.DevCfg.F1DeviceType;
            value.F2DeviceType = this.sm.DevCfg.F2DeviceType;
            // The tags read like "REFLECT IM3 dBm Freq Sweep": solution, order, a unit that is
            // skipped in favour of devConfig's unit, and the sweep type of one or two words.
            strs = csn.Trim().Split(' ');
            value.MeasureSolution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), strs[0].Trim());
            value.PIMOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), strs[1].Trim());
            value.PowerUnit = this.devConfig.PowerUnit;
            string swpTag;
            if (strs.Length == 5)
                swpTag = strs[3].Trim() + " " + strs[4].Trim();
            else
                swpTag = strs[3].Trim();
            value.SweepType = SweepTypeMap.fromstr[swpTag]; //SweepType represents each cycling
        }

        internal List<string> DAT2TXT(string fileName, List<string> datStrs = null)
        {
            // Converts a data file, or lines already decoded by BIN2DAT, into the line format that
            // LoadReport reads: time stamp, device, DUT, measurement, tones, limit, axes and point
            // lists.
            StreamReader sr = null;
            List<string> vals = new List<string>();
            try
            {
                string line = "";
                string[] strs = null;
                List<string> allStrs;
                bool isFromMemory = datStrs != null;
                if (isFromMemory)
                    allStrs = datStrs;
                else
                {
                    allStrs = new List<string>();
                    sr = new StreamReader(fileName);
                    while (!sr.EndOfStream)
                    {
                        line = sr.ReadLine().Trim();
                        if (!string.IsNullOrEmpty(line))
                            allStrs.Add(line);
                    }
                    sr.Close();
                }

                Match m = null;
                // The time stamp is the first run of 8 or more digits, then whitespace and
                // digits:digits. It is parsed as "yyyyddMM HH:mm" and rewritten; without a match
                // the current time is used.
                Regex reg = new Regex(@"\d{8,}\s\d{2,}\:\d{2,}");
                for (int i = 0; i < allStrs.Count; i++)
                {
                    m = reg.Match(allStrs[i]);
                    if (m.Success)
                        break;
                }
                if (m.Success)
                    vals.Add("Time Stamp:" + DateTime.ParseExact(m.Value, "yyyyddMM HH:mm", null).ToString("yyyy-MM-dd HH:mm:ss"));
                else
                    vals.Add("Time Stamp:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                line = "";
                for (int i = 0; i < allStrs.Count; i++)
                {
                    if (allStrs[i].ToUpper().Contains("SERIAL"))
                    {
                        line = allStrs[i];
                        break;
                    }
                }
                if (string.IsNullOrEmpty(line))
                    vals.Add("Band:none, Model NO.:none, SERIAL:none");
                else
                {
                    // In the first line containing "SERIAL", the part before the comma is the
                    // model and the text after the first space of the second part is the serial:
                    // "M1, SN 123" gives model M1 and serial 123.
                    strs = line.Split(',');
                    string c = strs[1].Trim();
                    int idx = c.IndexOf(' ');
                    vals.Add("Band:none, Model NO.:" + strs[0].Trim() + ", SERIAL:" + c.Substring(idx).Trim());
                }
                if (isFromMemory)
                {
                    // The DUT serial comes from the last in-memory line, after ':'. File input
                    // leaves it empty.
                    strs = datStrs[datStrs.Count - 1].Split(':');
                    vals.Add("DUT Serial NO.:" + strs[1].Trim());
                }
                else
                    vals.Add("DUT Serial NO.:" );
                line = "";
                for (int i = 0; i < allStrs.Count; i++)
                {
                    if (allStrs[i].ToUpper().Contains("MEAS"))
                    {
                        line = allStrs[i];
                        break;
                    }
                }
                if (string.IsNullOrEmpty(line))
                    vals.Add("SweepSolution:REFLECT, PIMOrder:IM3, UNIT:dBm, Sweep Type:2Tone");
                else
                {
                    // The MEAS line is split on spaces: token 1 is the order, token 3 the unit,
                    // and a token 4 containing "TON" means 2Tone, otherwise a frequency sweep. The
                    // first two lines describe the F1 and F2 tones.
                    strs = line.Split(' ');
                    string pwrUnit = strs[3].Trim();
                    string swpType = strs[4].Trim().Contains("TON") ? "2Tone" : "Freq Sweep";
                    vals.Add("SweepSolution:REFLECT, PIMOrder:" + strs[1].Trim() + ", UNIT:" + pwrUnit + ", Sweep Type:" + swpType);
                    string[] firstLine = allStrs[0].Split(' ');
                    string[] lastLine = allStrs[1].Split(' ');
                    for (int i = 0; i < firstLine.Length; i++)
                        firstLine[i] = firstLine[i].Trim();
                    for (int i = 0; i < lastLine.Length; i++)
                        lastLine[i] = lastLine[i].Trim();

                    if (swpType == "2Tone")
                    {
                        // 2Tone lines take the frequency and its unit from tokens 1 and 2, and the
                        // power and its unit from tokens 10 and 11.
                        vals.Add("F1:" + firstLine[1] + firstLine[2] + ", POWER:" + firstLine[10] + firstLine[11]);
                        vals.Add("F2:" + lastLine[1] + lastLine[2] + ", POWER:" + lastLine[10] + lastLine[11]);
                    }
                    else
                    {
                        int j = 0;
                        string v = "";
                        // Sweep lines are read as triplets of name, value and unit, joined as
                        // "NAME:valueunit" and separated by commas.
                        do
                        {
                            v += firstLine[j].ToUpper() + ":" + firstLine[j + 1] + firstLine[j + 2] + ", ";
                            j+=3;
                        } while ((j + 1) < firstLine.Length);
                        vals.Add(v.Substring(0, v.Length - 2));
                        j = 0;
                        v = "";
                        do
                        {
                            v += lastLine[j].ToUpper() + ":" + lastLine[j + 1] + lastLine[j + 2] + ", ";
                            j += 3;
                        } while ((j + 1) < lastLine.Length);
                        vals.Add(v.Substring(0, v.Length - 2));
                    }
                    if (pwrUnit.ToLower().Contains("dbm"))
                    {
                        // The limit comes from the second-to-last in-memory line. File input
                        // defaults to 0.0 in the unit found.
                        if (isFromMemory)
                        {
                            strs = datStrs[datStrs.Count - 2].Split(':');
                            vals.Add("Limit:" + strs[1].Trim() + "dBm");
                        }
                        else
                            vals.Add("Limit:0.0dBm");
                    }
                    else if (isFromMemory)
                    {
                        strs = datStrs[datStrs.Count - 2].Split(':');
                        vals.Add("Limit:" + strs[1].Trim() + "dBc");
                    }
                    else
                        vals.Add("Limit:0.0dBc");

                    // Point lines look like "800.5;-110.2". The first match is found before the
                    // scan over the remaining lines.
                    reg = new Regex(@"\d{1,}\.\d{1,}\;[-]?\d{1,}\.\d{1,}");
                    int jdx = 0;
                    for (int i = 0; i < allStrs.Count; i++)
                    {
                        m = reg.Match(allStrs[i]);
                        if (m.Success)
                        {
                            jdx = i;
                            break;
                        }
                    }
                    List<string> contents = new List<string>();
                    contents.Add(m.Value.Replace(';', ','));

                    //Read Each Point
                    int freqCnt = 1, idxOfDowning = 0;
                    string[] spliter = m.Value.Split(';');
                    double xBegin = Math.Round(double.Parse(spliter[0]), 3);
                    double xEnd = xBegin;
                    double ymin = Math.Round(double.Parse(spliter[1]), 3);
                    double ymax = ymin;
                    double currentFreq = 0;
                    double preFreq = 0;
                    double prefreq= xBegin;
                    // Counts the points and tracks the x and level ranges. idxOfDowning records
                    // the latest point whose x is lower than the one before it, so x values of 1,
                    // 2, 3, 1 give 3 up points and 1 down point.
                    for (int i = jdx + 1; i < allStrs.Count; i++)
                    {
                        m = reg.Match(allStrs[i]);
                        if (m.Success)
                        {
                            freqCnt++;//first idx = 2
                            spliter = m.Value.Split(';');
                            currentFreq = Math.Round(double.Parse(spliter[0]), 3);
                            preFreq = Math.Round(double.Parse(spliter[1]), 3);
                            if (currentFreq - prefreq < 0)
                            {
                               idxOfDowning = freqCnt - 1;
                            }
                            prefreq = currentFreq;
                            if (currentFreq < xBegin)
                                xBegin = currentFreq;
                            if (currentFreq >= xEnd)
                                xEnd = currentFreq;
                            if (preFreq < ymin)
                                ymin = preFreq;
                            if (preFreq >= ymax)
                                ymax = preFreq;

                            contents.Add(m.Value.Replace(';', ','));
                        }
                    }
                    // The y range is set 40 below the lowest level and 80 wide: a minimum of
                    // -120.3 gives -160 to -80.
                    ymin = (int)Math.Round(ymin - 40);
                    ymax = ymin + 80;

                    vals.Add("XBegin:" + DataPrecision2.Freq2str(xBegin, "###0.0##", FreqUnits.none) +
                        ", XEnd:" + DataPrecision2.Freq2str(xEnd, "###0.0##", FreqUnits.none) +
                        ", YBegin:" + DataPrecision2.PIMLevel2str(ymin, "###0.0", PowerUnits.none, false) +
                        ", YEnd:" + DataPrecision2.PIMLevel2str(ymax, "###0.0", PowerUnits.none, false));

                    if (swpType == "2Tone")
                    {
                        vals.Add("Sweep Points:" + freqCnt.ToString());
                        vals.AddRange(contents);
                    }
                    else
                    {
                        // The first idxOfDowning points form the up sweep and the rest the down
                        // sweep.
                        vals.Add("UP Sweep Points:" + idxOfDowning.ToString());
                        for (int i = 0; i < idxOfDowning; i++)
                        {
                            vals.Add(contents[i]);
                        }

                        vals.Add("Down Sweep Points:" + (freqCnt - idxOfDowning).ToString());
                        for (int i = 0; i < (freqCnt - idxOfDowning); i++)
                        {
                            vals.Add(contents[i + idxOfDowning]);
                        }
                    }

                }
            }
            catch (InvalidCastException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            catch (IOException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
            return vals;
        }

        internal List<string> BIN2DAT(string fileName)
        {
            try
            {
                // Swaps the high and low nibbles of each byte, so 0x4A becomes 0xA4, then decodes
                // ASCII.
                byte[] vals = File.ReadAllBytes(fileName);
                for (int i = 0; i < vals.Length; i++)
                    vals[i] = (byte)(((vals[i] << 4) | (vals[i] >> 4)));
                List<string> strs = new List<string>();
                string line;
                // Splits on CR and LF separately and drops the empty pieces, so both line-ending
                // styles work.
                foreach (var val in Encoding.ASCII.GetString(vals).Split(Environment.NewLine.ToArray()))
                {
                    line = val.Trim();
                    if (!string.IsNullOrEmpty(line))
                        strs.Add(line);
                }
                return strs;
            }
            catch (InvalidCastException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            catch (IOException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
        }
        internal bool isMD5FileChanged(string fileName)
        {
            // Returns true, after warning the user, when the stored hash does not match the text
            // before "Comments:". A file without the MD5 marker counts as unchanged and is flagged
            // as unhashed.
            StreamReader sr = new StreamReader(fileName);
            try
            {
                string containtOfFile = sr.ReadToEnd();
                if (containtOfFile.Contains(md5CommentsPrefix) && containtOfFile.Contains(md5CommentsSuffix))
                {
                    //get the md5Hash to check the if the file has been updated outside PIM
                    string unchangedFileValue = containtOfFile.Substring(0, containtOfFile.IndexOf("Comments:")) + fixUpString;
                    // Uses the same whitespace stripping and fixUpString as generateMD5Comments,
                    // so unedited files hash equally.
                    unchangedFileValue = unchangedFileValue.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
                    string calculatedHash = calcMD5HashValue(unchangedFileValue);

                    int startPosition = containtOfFile.IndexOf(md5CommentsPrefix) + md5CommentsPrefix.Length;
                    int endPosition = containtOfFile.IndexOf(md5CommentsSuffix) + md5CommentsSuffix.Length;
                    // Starts after "<MD5:" and stops before ">", leaving only the hex digest.
                    string md5Value = containtOfFile.Substring(startPosition, endPosition - startPosition - 1);
                    if (calculatedHash != md5Value)
                    {
                        Winforms.Inputpanels.FormMsgBox.Show(this.ResFromStr("Document_Changed"), this.ResStr("Msg_Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning, this);
                        return true;
                    }
                    else
                    {
                        this.IsMD5HashReport = true;
                        return false;
                    }
                }
                else
                {                  
                    this.IsMD5HashReport = false;
                    return false;
                }
            }
            catch (InvalidCastException invalidCast)
            {
                log.Error(invalidCast.Message);
                log.Error(invalidCast.StackTrace);
                throw;
            }
            catch (IOException ioEx)
            {
                log.Error(ioEx.Message);
                log.Error(ioEx.StackTrace);
                throw;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
        }
        internal void LoadReport(string fileName)//Import report
        {
            // Imports a saved report or a data file onto the chart. It parses the header sections
            // into chart memos and measHeads, reads the point lists, fills both unit channel
            // pairs, adjusts the limit and ranges, and ends in import mode.
            if (!File.Exists(fileName)) return;
            StreamReader sr = null;
            StreamReader tsr = null;
            MemoryStream ms = null;
            StreamWriter msw = null;
            try
            {
                this.mchSweep.suspendDraw();
                // The test configuration is saved only when entering import mode, so loading a
                // second report keeps the original values.
                if (!this.IsImportMode)
                {
                    YAxisRangeMin4Temp = this.appConfig.YAxisRangeMin;
                    YAxisRangeMax4Temp = this.appConfig.YAxisRangeMax;
                    AlarmLevel4Temp = this.appConfig.AlarmLevel;
                    PowerUnit4Temp = this.devConfig.PowerUnit;
                }

                string line ="";
#region -- transfom DAT to TXT
                if (fileName.ToLower().Contains(".dat"))
                {
                    tsr = new StreamReader(fileName, Encoding.ASCII);
                    string temp = tsr.ReadLine();
                    //tag
                    List<string> binStrs = null;
                    // ASCII decoding turns bytes outside ASCII into '?', so a first line
                    // containing "???" sends the file through BIN2DAT.
                    if (temp.Contains("???"))
                    {
                        binStrs = BIN2DAT(fileName);
                    }
                    tsr.Close();
                    tsr = null;

                    ms = new MemoryStream();
                    msw = new StreamWriter(ms);
                    // The converted lines are written to a memory stream and read back like a
                    // report file. Converted data carries no hash.
                    List<string> vals = this.DAT2TXT(fileName, binStrs);
                    for (int k = 0; k < vals.Count; k++)
                        msw.WriteLine(vals[k]);

                    msw.Flush();
                    ms.Seek(0, SeekOrigin.Begin);
                    sr = new StreamReader(ms);

                    this.IsMD5HashReport = false; 
                }
                else
                {
                    sr = new StreamReader(fileName);
                    // A report whose hash no longer matches is not imported. The finally block
                    // then restores the test configuration.
                    if (this.isMD5FileChanged(fileName))
                        return;
                }
#endregion
                #region -- section: [Times: Band sweep Power unit] [Device info]
                this.measHeads.Clear();
                StringBuilder sb = new StringBuilder();
                List<string> sweepHead = new List<string>();
                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));
                string nline;
                processReportHead(line, out nline);
                sweepHead.Add(nline);  //=> Time: until X current head
                int j = fileName.LastIndexOf('\\');
                // The file name is appended to the first head, which becomes the first chart memo.
                sweepHead[0] = sweepHead[0] + " " + fileName.Substring(j + 1, fileName.Length - j - 1);
                //section 2
                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));                
                processReportHead(line, out nline);//BandPairName, F1 band(device SN), F2 band(device SN)

                // A band-pair line marks multi-sweep. Its pair and the two device lines become a
                // head of the form "[(pair) (F1 device) (F2 device)]".
                if (line.Contains("BandPair"))
                {
                    sb.Clear();
                    sb.Append("[(" + nline + ") (");
                    do //skip blank line
                    {
                        if (sr.EndOfStream) break;
                        line = sr.ReadLine();
                    }
                    while (string.IsNullOrEmpty(line));
                    processReportHead(line, out nline);//F1 band(device SN)

                    sb.Append(nline + ") (");

                    do //skip blank line
                    {
                        if (sr.EndOfStream) break;
                        line = sr.ReadLine();
                    }
                    while (string.IsNullOrEmpty(line));
                    processReportHead(line, out nline);//F2 band(device SN)
                    sb.Append(nline + ")]");
                    sweepHead.Add(sb.ToString());
                    sb.Clear();
                    sb.Append("[");
                }
                else
                {
                    sb.Clear();
                    sb.Append("[" + nline);
                }

                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));

                // An optional DUT line adds "DUT: [serial]" to the first head.
                if (line.Contains("DUT"))
                {
                    processReportHead(line, out nline);//DUT:<serial>

                    if (!string.IsNullOrEmpty(nline))
                        sweepHead[0] = sweepHead[0] + " DUT: [" + nline + "]"; //=> update from Time: until DUT. (X)

                    do //skip blank line
                    {
                        if (sr.EndOfStream) break;
                        line = sr.ReadLine();
                    }
                    while (string.IsNullOrEmpty(line));
                }

                //F1: [789.0 MHz -P22.0 dBm]
                //F2: [
                int i;
                // The sweep type is the value after ':' in the last comma field, so "..., Sweep
                // Type:2Tone" gives "2Tone".
                i = line.LastIndexOf(',');
                string sweepType = line.Substring(i + 1, line.Length - i - 1).Trim();
                i = sweepType.IndexOf(':');
                sweepType = sweepType.Substring(i + 1, sweepType.Length - i - 1).Trim();

                processReportHead(line, out nline);
                sb.Append(" " + nline + "] ");

                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));

                processReportHead(line, out nline);
                string[] strs = nline.Split(' ');
                string w1 = "";
                // When the F1 line shows dBm, its last token without the unit is kept as w1, the
                // tone power.
                if (line.Contains("dBm"))//W1 is value of the tone power
                {
                    w1 = strs[strs.Length - 1];
                    w1 = w1.Substring(0, w1.Length - 3);
                }
                // Four tokens mean a range and become "F1: [fixed start-stop power]"; two tokens
                // mean a fixed tone. SetF1ParaWith parses this format.
                if (strs.Length >= 4)
                    sb.Append("F1: [" + strs[0] + " " + strs[1] + "-" + strs[2] + " " + strs[3] + "] ");
                else if (strs.Length >= 2)
                    sb.Append("F1: [" + strs[0] + " " + strs[1] + "] ");

                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));

                processReportHead(line, out nline);
                strs = nline.Split(' ');
                if (strs.Length >= 4)
                    sb.Append("F2: [" + strs[0] + " " + strs[1] + "-" + strs[2] + " " + strs[3] + "]");
                else if (strs.Length >= 2)
                    sb.Append("F2: [" + strs[0] + " " + strs[1] + "]");
                sweepHead.Add(sb.ToString());
                #endregion
                //section3

                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));

                processReportHead(line, out nline);
                // The limit line "-110.0dBm" splits into the unit "dBm" and the value -110.0.
                string w2 = nline.Substring(nline.Length - 3, 3), w3 = nline.Substring(0, nline.Length - w2.Length);
                var x = float.Parse(w3);
                PowerUnits powerUnit = (PowerUnits)Enum.Parse(typeof(PowerUnits), w2);
                var sign = powerUnit == PowerUnits.dBm;
                // The offset between units is the tone power from the file, or AveragePower when
                // there is none. It is negated for dBm data, so tones of 43 turn -110 dBm into
                // -153 dBc, and dBc data gets 43 added.
                float offsetForMinDBC = string.IsNullOrEmpty(w1) ? (float)this.AveragePower : float.Parse(w1);
                if (sign)
                  offsetForMinDBC = 0 - offsetForMinDBC;

                //section4
                do //skip blank line
                {
                    if (sr.EndOfStream) break;
                    line = sr.ReadLine();
                }
                while (string.IsNullOrEmpty(line));

                processReportHead(line, out nline);
                strs = nline.Split(' ');//XBegin:991.400000, XEnd:1001.800000,YBegin:-50.000000 YEnd:3.000000
                float XMin = 0;
                float XMax = 100;
                float YMin = 0;
                float YMax = 100;
                // The axis line yields four numbers; fewer keep the default 0..100 ranges.
                if (strs.Length >= 4)
                {
                    XMin = float.Parse(strs[0]);
                    XMax = float.Parse(strs[1]);
                    YMin = float.Parse(strs[2]);
                    YMax = float.Parse(strs[3]);
                }
                #region //section 5 to n - > points

                List<PointF> upGDataPoints = new List<PointF>();
                List<PointF> dnGDataPoints = new List<PointF>();
                List<PointF> upDataPointsByRemoval = new List<PointF>();
                List<PointF> dnDataPointsByRemoval = new List<PointF>();

                // Time sweeps have one point list. Frequency sweeps have up and down lists.
                if ((SweepType)SweepTypeMap.fromstr[sweepType] == SweepType.PIM_TIME)
                {
                    processReportBody(sr, upGDataPoints, "Sweep Points");
                }
                else
                {
                    processReportBody(sr, upGDataPoints, "UP Sweep Points");
                    processReportBody(sr, dnGDataPoints, "Down Sweep Points");
                }
               
                // Builds the other unit's copy of every point by adding the offset.
                foreach (var pt in upGDataPoints)
                    upDataPointsByRemoval.Add(new PointF(pt.X, pt.Y + offsetForMinDBC));
                foreach (var pt in dnGDataPoints)
                    dnDataPointsByRemoval.Add(new PointF(pt.X, pt.Y + offsetForMinDBC));
                
                #endregion

                //iterate to plot chart
                this.appConfig.YAxisRangeMin = sign ? YMin : YMin + offsetForMinDBC;
                // The configuration keeps the y range in dBm, and the chart gets the range
                // converted to the current display unit when the file's unit differs.
                this.appConfig.YAxisRangeMax = sign ? YMax : YMax + offsetForMinDBC;
                if (powerUnit != this.devConfig.PowerUnit)
                {
                    YMin += offsetForMinDBC;
                    YMax += offsetForMinDBC;
                }
                this.mchSweep.clear();
                this.mchSweep.setArea(XMin, XMax, YMin, YMax, -1);
                //PowerUnits.dBm ==> dataset[0]  PowerUnits.dBc ==> dataset[2]
                if (sign)
                {
                    // The file's own points go to the channel pair of their unit, and the
                    // converted copies to the other pair.
                    this.mchSweep.add(0, upGDataPoints);
                    this.mchSweep.add(1, dnGDataPoints);
                    this.mchSweep.add(2, upDataPointsByRemoval);
                    this.mchSweep.add(3, dnDataPointsByRemoval);
                }
                else
                {
                    this.mchSweep.add(0, upDataPointsByRemoval);
                    this.mchSweep.add(1, dnDataPointsByRemoval);
                    this.mchSweep.add(2, upGDataPoints);
                    this.mchSweep.add(3, dnGDataPoints);
                }
                this.measHeads.AddRange(sweepHead);
                sweepHead.Reverse();
                // The heads are reversed for display, while measHeads keeps the file order.
                this.mchSweep.setMemos(sweepHead, new Font(new FontFamily("Arial"), 10), Color.FromArgb(0, 255, 255), true);
                // When the file's unit differs, the limit is converted and the display switched.
                // The following check then sets the limit to the file's value.
                if (powerUnit != this.devConfig.PowerUnit)
                {
                    this.appConfig.AlarmLevel = x + offsetForMinDBC;
                    this.dBmSetup(this.btndBm, true);
                }
                if (x != this.appConfig.AlarmLevel)
                {
                    this.appConfig.AlarmLevel = x;
                    this.UpdateLimit();
                }
                bool flag = false;
                for (j = 0; j < measHeads.Count; j++)
                {
                    flag = flag || measHeads[j].Contains("2Tone");
                }

                // Imported 2Tone data longer than the screen span gets scrolling.
                if (flag && this.devConfig.MeasureModePara.DurationTime > this.appConfig.ScreenTimeSpan + 0.000125f)//PIM Time Sweep
                {
                    mchSweep.setXScroll(true);
                }
                this.IsImportMode = true;
                this.mchSweep.resumeDraw(true);
            }
            catch (InvalidCastException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            catch (IOException ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
                throw;
            }
            finally
            {
                if (tsr != null) tsr.Close();
                if (sr != null) sr.Close();
                if (msw != null) msw.Close();
                if (ms != null) ms.Close();
                // If the import did not complete (an error or a changed file), the test
                // configuration is restored.
                if (!this.IsImportMode)
                    restoreCfg2TestMode();
            }
        }

        private void restoreCfg2TestMode()
        {
            // Restores the y range, unit and limit saved by LoadReport. When the button shows a
            // different unit, the unit is flipped first so that dBmSetup flips it back to the
            // saved unit while refreshing the display.
            this.appConfig.YAxisRangeMin = YAxisRangeMin4Temp;
            this.appConfig.YAxisRangeMax = YAxisRangeMax4Temp;
            this.devConfig.PowerUnit = PowerUnit4Temp;
            var range = this.sm.GetSweepResultXAxisRange();
            this.mchSweep.setArea((float)range[0], (float)range[1], (float)YAxisRangeMin4Temp, (float)YAxisRangeMax4Temp, -1);
            if (this.btndBm.Text != PowerUnit4Temp.ToString())
            {
                if (this.devConfig.PowerUnit == PowerUnits.dBc)
                    this.devConfig.PowerUnit = PowerUnits.dBm;
                else if (this.devConfig.PowerUnit == PowerUnits.dBm)
                    this.devConfig.PowerUnit = PowerUnits.dBc;
                this.dBmSetup(this.btndBm, true);
            }
            if (this.appConfig.AlarmLevel != AlarmLevel4Temp)
            {
                this.appConfig.AlarmLevel = AlarmLevel4Temp;
                this.UpdateLimit();
            }
        }
        private void processReportHead(string line, out string oline)
        {
            // Splits on commas and keeps the text after the first ':' of each field, joined with
            // spliter: "XBegin:991.4, XEnd:1001.8" gives "991.4 1001.8".
            processReportHead(line, " ", out oline);
        }

        private void processReportHead(string line, string spliter, out string oline)
        {
            oline = "";
            StringBuilder sb = new StringBuilder();
            int lenOfBandPair = -1;
            var strs = line.Trim().Split(new char[] { ',' });
            if (strs == null) { strs = new string[1]; strs[0] = line; }
            foreach (string l in strs)
            {
                if (!string.IsNullOrEmpty(l))
                {
                    lenOfBandPair = l.IndexOf(':');
                    if (lenOfBandPair >= 0)
                    {
                        sb.Append(l.Substring(lenOfBandPair + 1, l.Length - lenOfBandPair - 1).Trim() + spliter);
                    }
                }
            }
            string s = sb.ToString();
            oline = s.Substring(0, s.Length - spliter.Length);
        }
        /// <summary>
        /// for Point Line 
        /// </summary>
        /// <param name="sr">IO Stream</param>
        /// <param name="points"> Out is a list of points</param>
        /// <param name="id">Tag:report point header</param>
        private void processReportBody(StreamReader sr, List<PointF> points, string id)
        {
            string line = "";
            // Skips to the line containing id, whose number after ':' is the count of points to
            // read. It then reads "x,y" lines, skipping blank lines, and stops early at the end of
            // the stream.
            while (!sr.EndOfStream)
            {
                line = sr.ReadLine();
                if (line.Contains(id))
                    break;
            }

            int p = 0;
            int frsPoints = 0;
            int idx = line.IndexOf(':');
            if (idx >= 0)
            {
                frsPoints = int.Parse(line.Substring(idx + 1, line.Length - idx - 1).Trim());
            }
            while (p < frsPoints)
            {
                idx = -1; line = "";
                string s2;
                do
                {
                    if (sr.EndOfStream) break;
                    s2 = sr.ReadLine();
                    line = s2;
                }
                while (string.IsNullOrEmpty(s2));
                if (string.IsNullOrEmpty(line))//empty line Jump off String.empty
                    break;

                idx = line.IndexOf(',');
                if (idx >= 0)
                {
                    points.Add(new PointF(float.Parse(line.Substring(0, idx)), float.Parse(line.Substring(idx + 1, line.Length - idx - 1))));
                    p++;
                }
            }
        }
        #endregion

        #region -- Exe daemon
        public void Preempt()
        {
            // Only posts a message, so it can be called from another thread. WndProc does the work
            // as WM_PREPARE_PREEMPT.
            App_Msg.PostMessage(this.fThisHandle, WM_PREPARE_PREEMPT, 0, 0);
        }
        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Alt+D opens the DUT entry and Escape minimizes the window.
            if (keyData == (Keys.D | Keys.Alt))
            {
                this.InputDUT(null, true);
                return true;
            }
            else if (keyData == Keys.Escape)
            {
                this.WindowState = FormWindowState.Minimized;
                return true;
            }
            // Space acts like the run button when the serial box is unfocused and the footer
            // enabled. Otherwise false lets the key reach the focused control.
            if (keyData == Keys.Space)
            {
                if (!this.tbxSN.Focused)
                {
                    if (this.pnlFoot.Enabled == true)
                    {
                        this.ButtonClick(this.btnRun, null);
                        return true;
                    }
                }
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        #region block -- Process Communication
        /// <summary>
        /// Private window messages shared with the start form and the other input panels. Their
        /// values must match what those senders use.
        /// </summary>
        private const int WM_INITIALIZED = 1049;
        private const int WM_PIMDEV_CHANGE = 1059;
        private const int WM_REPORT_SAVE_FAILED = 1069;
        private const int WM_SA_CONN_FAILED = 1079;
        private const int WM_FOUND_MORE_DEV = 1089;
        private const int WM_MS_UPDATE = 1099;
        private const int WM_DAEMON_DATA = 1119;
        private const int WM_PREPARE_PREEMPT = 1157;
        #endregion

        #region -- for PIMDaemon

        /// <summary>
        /// wParam codes of WM_DAEMON_DATA, which the daemon must use with the same values.
        /// </summary>
        private const int ANNOUNCE_PROCESS_HANDLE = 0x5050;
        private const int ANNOUNCE_PROCESS_PID = 0x505;
        private const int NTIMES_OF_DUTs_TO_SWEEP = 0x1717;
        private const int DAEMON_EXIT = 0x707;
        private const int MANUAL_DIRECT_MEASURE = 0xBB;
        private const int MANUAL_DIRECT_STOP_MEASURE = 0xCC;
        private const uint WM_COPYDATA = 0x4a;
        IntPtr fThisHandle;
        System.Diagnostics.Process daemon = null;
        IntPtr daemonHandle = IntPtr.Zero;
        int daemonPID = 0;
        bool daemonHandling = false;

        System.Diagnostics.Process procManual = null;
        #endregion

        #region -- Window Event Handler

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while a task runs, and otherwise needs confirmation.
            if (this.task.IsBusy)
            {
                Winforms.Inputpanels.FormMsgBox.Show(ResStr("Engine_Running"), ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
                e.Cancel = true;
                return;
            }
            if (Winforms.Inputpanels.FormMsgBox.Show(ResFromStr("Quit"), ResStr("Msg_Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, this) == DialogResult.OK)
            {
                this.DoQuit();
            }
            else
                e.Cancel = true;
        }
        private void DoQuit()
        {//about config in memory
            // The test configuration saved before import is put back before the configuration is
            // saved, so imported ranges and limits are not persisted.
            if (this.IsImportMode)
            {
                this.appConfig.YAxisRangeMin = YAxisRangeMin4Temp;
                this.appConfig.YAxisRangeMax = YAxisRangeMax4Temp;
                this.appConfig.AlarmLevel = AlarmLevel4Temp;
                this.devConfig.PowerUnit = PowerUnit4Temp;
            }
            // The generator state is saved for the next session, the hook and server are stopped,
            // and the configuration is saved with the current average tone power.
            this.appConfig.ReportSeeds = fnGen.ToString();
            this.barCodeScanHook.Stop();
            this.svr.Stop();
            this.sm.Save(AveragePower);
            this.DisposeSoundPlayer();

            DevicePool.Clear();
        }
        #endregion

        #region -- Sound play
        private void InitSoundPlayer()
        {
            // Loads the alarm sound once, so later plays start without loading.
            if (sp == null)
            {
                isAlarmSoundLooping = false;
                sp = new SoundPlayer(Resources.dududu);
                sp.Load();
            }
        }
        private void DisposeSoundPlayer()
        {
            if (sp != null)
            {
                sp.Dispose();
                sp = null;
            }
        }
        bool isAlarmSoundLooping;
        private void PlayAlarmSound()
        {
            // Starts the loop only when sounds are enabled and it is not already looping.
            if (sp == null)
                return;
            if (sp.IsLoadCompleted)
            {
                if (this.appConfig.IsAlarmSoundEnable && !isAlarmSoundLooping)
                {
                    sp.PlayLooping();
                    isAlarmSoundLooping = true;
                }
            }
        }
        private void StopAlarmSound()
        {
            // Stopping happens on a pool task that waits one second, so the alarm sounds at least
            // that long after the last call without blocking the UI.
            if (isAlarmSoundLooping)
            {
                System.Threading.Tasks.Task stopTask = new System.Threading.Tasks.Task(StopSoundPlayer);
                stopTask.Start();
            }
        }
        private void StopSoundPlayer()
        {
            if (sp != null)
            {
                System.Threading.Thread.Sleep(1000);
                isAlarmSoundLooping = false;
                sp.Stop();
            }
        }
        #endregion

        #region -- Foot Unlock message op

        internal void UpdateLanguae(string langTag)
        {
            // The unit text and state icon are saved, because reapplying resources would reset
            // them. Resources are reapplied only when the culture really changes.
            string pre = this.btndBm.Text;
            var bgImg = this.pbxState.BackgroundImage;
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag != langTag)
            {
                //about config UI
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langTag);
                this.Text = this.ResFromStr("Title");
                ApplyRes(this);
            }
            this.btndBm.Text = pre;
            this.btnMode.Text = ResFromStr(EquipCatalogTR.getKeyFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution, this.devConfig.IsMSweep));
            this.pbxState.BackgroundImage = bgImg;

            this.UpdateUserLogin();
            this.UpdatePortNOVisible(appConfig.SweepByPortNo);
            this.btnPIMdevs.Invalidate();
        }
        /// <summary>
        /// Iterate and update control's text
        /// </summary>
        /// <param name="ctrl"></param>
        private void ApplyRes(Control ctrl)
        {
            // Recurses into containers and applies resources only to leaf controls. The device
            // button and the parameter labels are skipped because their text is set at run time.
            for (int i = 0; i < ctrl.Controls.Count; i++)
            {
                if (ctrl.Controls[i].Controls.Count > 0)
                    ApplyRes(ctrl.Controls[i]);
                else
                    if (ctrl.Controls[i].Name != "btnPIMdevs"
                        && ctrl.Controls[i].Parent != this.tlpParam
                        )
                    this.resources.ApplyResources(ctrl.Controls[i], ctrl.Controls[i].Name);
            }
        }
        #endregion

        #region -- Barcode Hook
        private void BarCode_BarCodeEvent(BarCodeHook.BarCodes barCode)
        {
            // NUL characters and surrounding spaces are removed from the scanned code, which
            // becomes the DUT serial.
            if (barCode.BarCode != null)
            {
                this.tbxSN.Text = barCode.BarCode.Replace("\0", "").Trim();
                this.appConfig.DUTSerail = this.tbxSN.Text;
            }

        }
        #endregion

        /// <summary>
        /// Bundles the arguments for report_work, which receives a single object.
        /// </summary>
        private class Arg4ReportWork
        {
            public ReportInfo rf;
            public string filePath;
            public string reportFormat;
            public string comment;
            public string dutSerialNo;
            public Arg4ReportWork(ReportInfo rf, string filePath, string reportFormat, string comment, string dutSerialNo)
            {
                this.rf = rf;
                this.filePath = filePath;
                this.reportFormat = reportFormat;
                this.comment = comment;
                this.dutSerialNo = dutSerialNo;
            }
        }
    }
}
