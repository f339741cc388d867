/*
 * Lets the user view and edit a band's sweep settings for each PIM order, then check and save
 * them. Those settings are two powers, the time-mode fixed frequencies, the frequency-sweep
 * start/stop/step/fixed values and three band-wide cable-loss offsets. On load, the active band
 * comes from the owning form. preparePIMOrderPara builds one radio button per order and loads
 * localBandSweepPara, and prepareBandPara copies the selected order's SweepParameter into the text
 * boxes and previews its sweep nodes. Switching orders writes the boxes back into the previous
 * order's parameter. OK and the combiner radios validate every box, run CheckSweepPara and save
 * through DoSave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Apps.Winforms.Main;
using System.Linq;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormBandSetting : FormBase
    {
        /// <summary>
        /// Shared by both public constructors, so the designer controls exist before either one
        /// touches pnlCombinerType, btnCancel or other controls.
        /// </summary>
        public FormBandSetting(Padding pad)
        {
            InitializeComponent();
            this.pnlSetting.Padding = pad;
            // An empty strip replaces the text box's standard right-click menu on the read-only
            // node listing.
            this.tbxFS.ContextMenuStrip = new ContextMenuStrip();
        }

        /// <summary>
        /// Exactly one of these two owners is set, and IsMBand tests frmMSweepSetup to tell the two
        /// modes apart.
        /// </summary>
        FormMSweepSetup frmMSweepSetup;
        FormBandSetup frmBandSetup;
        Panel pnlBackTo;
        FormMain frmMain;
        string activeBand;
        /// <summary>
        /// Filled by sm.GetF1F2Band. prepareBandPara reads bands[0] and, in multi-band mode for
        /// orders other than HD2, also bands[1].
        /// </summary>
        List<Band> bands;
        PIMOrder selectedPimOrder;
        /// <summary>
        /// The SweepParameter whose values the text boxes currently show;
        /// RadioButton_CheckedChanged and CheckSweepPara write the boxes back into it.
        /// </summary>
        SweepParameter sweepParam;
        /// <summary>
        /// Running result of one validation pass: ValidateAllTextBox sets it to true, and any
        /// failing box in OnPimParaValidating clears it.
        /// </summary>
        bool textBoxVerifyResult = false;
        /// <summary>
        /// defaultBandSweepPara is the reference that checks compare against and "default" restores
        /// from; localBandSweepPara holds the edited values for every order plus the cable losses.
        /// </summary>
        BandSweepPara defaultBandSweepPara;
        BandSweepPara localBandSweepPara;

        /// <summary>
        /// ForFormmSweepSetup
        /// </summary>
        /// <param name="frmMSweepSetup"></param>
        /// <param name="backTo"></param>
        public FormBandSetting(FormMSweepSetup frmMSweepSetup, Panel backTo)
            : this(new Padding(2, 8, 2, 0))
        {
            // Multi-band mode: pnlBackTo is brought to the front when OK succeeds, and the
            // combiner choice and Cancel button are hidden because they act only on the band-setup
            // form.
            this.frmBandSetup = null;
            this.frmMSweepSetup = frmMSweepSetup;
            this.pnlBackTo = backTo;
            this.pnlCombinerType.Visible = false;
            this.btnCancel.Visible = false;
            this.bands = new List<Band>();
        }

        /// <summary>
        /// Band-setup mode: frmMain provides the callbacks for the SetBand task that DoSave starts
        /// when a device is connected.
        /// </summary>
        public FormBandSetting(FormBandSetup frmBandSetup, FormMain frmMain)
            : this(new Padding(2, 8, 2, 0))
        {
            this.frmBandSetup = frmBandSetup;
            this.frmMSweepSetup = null;
            this.pnlBackTo = null;
            this.frmMain = frmMain;
            this.bands = new List<Band>();
        }

        private bool IsMBand
        {
            get
            {
                return this.frmMSweepSetup != null;
            }
        }

        /// <summary>
        /// Set to true just before the warning confirmation is shown; it is reset to false only
        /// when the user answers No, so it stays true after Yes.
        /// </summary>
        public bool HaveMessageBox { get; set; }

        /// <summary>
        /// Returns true when the check passes, or when it returns a warning and the user accepts
        /// it; in both cases DoSave runs and bandSupported gets its result, empty when the band is
        /// supported. A failure that is not a warning is shown in rbxMsg and returns false without
        /// saving.
        /// </summary>
        internal bool CheckThenSave(out string bandSupported)
        {
            bandSupported = "";
            var result = CheckSweepPara();
            if (!result.Success)
            {
                showCheckResult(result);
                if (result.MessageType == MessageType.Warning)
                {
                    HaveMessageBox = true;
                    if (FormMsgBox.Show(ResFromStr("fIMWarning"), ResStr("Msg_Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        // Accepting the warning turns the result into success, so callers such as
                        // btnOK_Click go on as if the check had passed.
                        result.Success = true;
                        bandSupported = DoSave();
                    }
                    else
                    {
                        HaveMessageBox = false;
                    }
                }
            }
            else
            {
                bandSupported = DoSave();
            }
            return result.Success;
        }

        /// <summary>
        /// Saves the edited parameters, then applies the band only if the F1 device supports it.
        /// The returned text is empty on success; otherwise it has three ';'-separated fields that
        /// btnOK_Click splits into strArr[0..2].
        /// </summary>
        private string DoSave()
        {
            string unsupportReason = "";
            sm.UpdateBandParas(localBandSweepPara, activeBand);
            sm.Save();
            if (sm.isBandSupported(devConfig.F1DeviceType, activeBand))
            {
                setingDevConfig.F1Band = activeBand;   // 可能影响到main的双tone PIM ORDER显示，暂也作为影响到main的参数对待，故用setingDevConfig
                // This band forces the PIM_TIME sweep type in both configurations, not only in
                // setingDevConfig.
                if (activeBand == "TD_SCDMA_A")
                {
                    setingDevConfig.SweepType = OBTAFEN.Platform.Classes.SweepType.PIM_TIME;
                    devConfig.SweepType = OBTAFEN.Platform.Classes.SweepType.PIM_TIME;
                }
                // The band is sent to hardware only in band-setup mode with a connected device;
                // otherwise only the saved settings change.
                if (frmBandSetup != null && frmBandSetup.DeviceConnected)
                {
                    StartTask(TaskType.SetBand, frmMain.OnTaskExecuted, frmMain.OnCommandExecuted, true);
                }
            }
            else
            {
                // The port id and device type are joined with ':' rather than ';', so the reason
                // still splits into exactly three fields, for example "desc;band;port:type".
                unsupportReason = devConfig.BandName2Desc(devConfig.F1Band) + ";" + activeBand + ";" + devConfig.F1ComPortId + ":" + devConfig.F1DeviceType;
            }
            return unsupportReason;
        }

        /// <summary>
        /// The combiner type changes only after every box passes format validation and the
        /// parameters pass CheckThenSave; if either fails, nothing changes.
        /// </summary>
        private void UpdateCombinerType(CombinerType value)
        {
            string bandSupported;
            if (ValidateAllTextBox() && CheckThenSave(out bandSupported))
            {
                devConfig.CombinerType = value;
                sm.UpdateCurrentBandSweepParas(value);
                RefleshBandSetting();
            }
        }

        private void RefleshBandSetting()
        {
            RefleshBandSetting(GetActiveBand());
        }

        /// <summary>
        /// The activeBand field is refreshed from the owning form by GetActiveBand, while the
        /// argument is used only for reloadSweepParas. The radio buttons are set from devConfig
        /// first, so they reflect the stored combiner type.
        /// </summary>
        internal void RefleshBandSetting(string activeBand)
        {
            this.rtnCoupler.Checked = (devConfig.CombinerType == CombinerType.Coupler);
            this.rtnFilter.Checked = devConfig.CombinerType == CombinerType.Filter;
            this.GetActiveBand();
            this.ResetCurrentPIMOrder();
            this.reloadSweepParas(activeBand);
            this.prepareBandPara();
            this.preparePIMOrderPara();
        }

        /// <summary>
        /// Fills the boxes for selectedPimOrder, builds the frequency title and refreshes the node
        /// preview. It needs bands to be loaded for the current band before it runs.
        /// </summary>
        internal void prepareBandPara()
        {
            SweepPara2UI(selectedPimOrder);
            if (this.IsMBand)
            {
                this.lblFreq.Text = string.Format(ResFromStr("FreqTitleMBand"), DataPrecision2.Freq2str(bands[0].TxMin, "###0.0"), DataPrecision2.Freq2str(bands[0].TxMax, "###0.0"));
                // HD2 shows only the first band's TX range; every other order in multi-band mode
                // appends the second band's TX range, so bands must then hold at least two
                // entries.
                if (selectedPimOrder != PIMOrder.HD2)
                {
                    this.lblFreq.Text = string.Format(ResFromStr("FreqTitleMBandHD2"), this.lblFreq.Text, DataPrecision2.Freq2str(bands[1].TxMin, "###0.0"), DataPrecision2.Freq2str(bands[1].TxMax, "###0.0"));
                }
            }
            else
            {
                this.lblFreq.Text = string.Format(ResFromStr("FreqTitle"), DataPrecision2.Freq2str(bands[0].TxMin, "###0.0"), DataPrecision2.Freq2str(bands[0].TxMax, "###0.0"), DataPrecision2.Freq2str(bands[0].RxMin, "###0.0"), DataPrecision2.Freq2str(bands[0].RxMax, "###0.0"));
            }
            fillSweepNodes(getSweepPara(selectedPimOrder), GetActiveBand());
        }

        /// <summary>
        /// Assumes the band's IMs list has at least one entry; index 0 fails on an empty list.
        /// </summary>
        internal void ResetCurrentPIMOrder()
        {
            selectedPimOrder = sm.GetBandSweepPara(this.activeBand).IMs[0];
        }

        /// <summary>
        /// Reads the band from whichever owner this form was built with and caches it in
        /// activeBand, which most other methods read directly.
        /// </summary>
        internal string GetActiveBand()
        {
            if (IsMBand)
            {
                this.activeBand = frmMSweepSetup.BandParaSelected.Band;
            }
            else
            {
                this.activeBand = frmBandSetup.getActiveBandName();
            }
            return this.activeBand;
        }

        /// <summary>
        /// Rebuilds the order radio buttons from scratch, so repeated calls don't stack duplicate
        /// buttons in flpPIMOrder.
        /// </summary>
        internal void preparePIMOrderPara()
        {
            flpPIMOrder.Controls.Clear();
            // Resets to the first order before reloadSweepParas, because reloadSweepParas previews
            // selectedPimOrder and that order must exist in the freshly loaded parameters.
            selectedPimOrder = sm.GetBandSweepPara(activeBand).IMs[0];
            reloadSweepParas(this.activeBand);
            SweepPara2UI(selectedPimOrder);

            // 绘画左侧 PIM Order
            int index = 0;
            foreach (PIMOrder order in sm.GetBandSweepPara(this.activeBand).IMs)
            {
                RadioButton order_rtn = new RadioButton();
                order_rtn.Text = order.ToString();
                order_rtn.Tag = index;
                this.flpPIMOrder.Controls.Add(order_rtn);

                // Because selectedPimOrder was just set to the first order, both branches check
                // the button whose text matches that first order.
                if (IsMBand)
                {
                    if (index == 0)
                    {
                        order_rtn.Checked = true;
                        this.selectedPimOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), order_rtn.Text);
                    }
                }
                else
                {
                    if (order_rtn.Text.Trim() == selectedPimOrder.ToString())
                    {
                        order_rtn.Checked = true;
                        this.selectedPimOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), order_rtn.Text);
                    }
                }
                index = index + 1;
                // The handler is attached after Checked is set, so checking the initial button
                // does not fire RadioButton_CheckedChanged and save values from the previous band.
                order_rtn.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            }
        }

        /// <summary>
        /// Replaces defaultBandSweepPara, bands and localBandSweepPara for the given band, which
        /// drops any unsaved edits. It then previews selectedPimOrder, so that order must appear
        /// exactly once in the new parameters or getSweepPara throws.
        /// </summary>
        internal void reloadSweepParas(string band)
        {
            rbxMsg.Clear();
            if (IsMBand)
            {
                // In multi-band mode the default is built from the selected entry's F1 and F2
                // bands and the band's order list, instead of coming from sm.GetDefaultBandPara.
                defaultBandSweepPara = new BandSweepPara(frmMSweepSetup.BandParaSelected.F1Band, frmMSweepSetup.BandParaSelected.F2Band, true, sm.GetBandSweepPara(band).IMsStr);
                defaultBandSweepPara.Band = band;
            }
            else
            {
                defaultBandSweepPara = sm.GetDefaultBandPara(band);
            }
            bands = sm.GetF1F2Band(band);
            localBandSweepPara = sm.GetCurrentBandParas(band, true);

            fillSweepNodes(this.getSweepPara(this.selectedPimOrder), this.GetActiveBand());
        }

        /// <summary>
        /// 从扫描参数到UI
        /// </summary>
        /// <param name="order"></param>
        private void SweepPara2UI(PIMOrder order)
        {
            // Keeps a reference to the shown parameter, so SweepPara4UI can later write the edits
            // back into the same object.
            sweepParam = getSweepPara(order);

            this.btxP1.ContentValue = DataPrecision2.dB2str(sweepParam.P1, "###0.0");
            this.btxP2.ContentValue = DataPrecision2.dB2str(sweepParam.P2, "###0.0");
            this.btxF1.ContentValue = DataPrecision2.dB2str(sweepParam.TimeF1Fixed, "###0.0");
            this.btxF2.ContentValue = DataPrecision2.dB2str(sweepParam.TimeF2Fixed, "###0.0");
            this.btxF1Start.ContentValue = DataPrecision2.dB2str(sweepParam.F1Start, "###0.0");
            this.btxF1Stop.ContentValue = DataPrecision2.dB2str(sweepParam.F1Stop, "###0.0");
            // Both step boxes show the same Step value; there is only one step per order.
            this.btxF1Step.ContentValue = DataPrecision2.dB2str(sweepParam.Step, "###0.0");
            this.btxF2Fix.ContentValue = DataPrecision2.dB2str(sweepParam.FreqF2Fixed, "###0.0");
            this.btxF2Start.ContentValue = DataPrecision2.dB2str(sweepParam.F2Start, "###0.0");
            this.btxF2Stop.ContentValue = DataPrecision2.dB2str(sweepParam.F2Stop, "###0.0");
            this.btxF2Step.ContentValue = DataPrecision2.dB2str(sweepParam.Step, "###0.0");
            this.btxF1Fix.ContentValue = DataPrecision2.dB2str(sweepParam.FreqF1Fixed, "###0.0");
            // The offsets are band-wide values, not per order, so they show the same numbers
            // whichever order is selected.
            this.btxF1Offset.ContentValue = DataPrecision2.dB2str(this.localBandSweepPara.Port1CableLoss, "###0.0");
            this.btxF2Offset.ContentValue = DataPrecision2.dB2str(this.localBandSweepPara.Port2CableLoss, "###0.0");
            this.btxRXOffset.ContentValue = DataPrecision2.dB2str(this.localBandSweepPara.RxCableloss, "###0.0");
        }

        /// <summary>
        /// Reverses SweepPara2UI. double.Parse throws on text it can't read, so callers validate
        /// the boxes first. Step is read only from btxF1Step; OnPimParaValidating copies that value
        /// into btxF2Step.
        /// </summary>
        private void SweepPara4UI(SweepParameter para)
        {
            para.P1 = double.Parse(this.btxP1.ContentValue);
            para.P2 = double.Parse(this.btxP2.ContentValue);
            para.TimeF1Fixed = double.Parse(this.btxF1.ContentValue);
            para.TimeF2Fixed = double.Parse(this.btxF2.ContentValue);
            para.F1Start = double.Parse(this.btxF1Start.ContentValue);
            para.F1Stop = double.Parse(this.btxF1Stop.ContentValue);
            para.FreqF2Fixed = double.Parse(this.btxF2Fix.ContentValue);
            para.Step = double.Parse(this.btxF1Step.ContentValue);
            para.F2Start = double.Parse(this.btxF2Start.ContentValue);
            para.F2Stop = double.Parse(this.btxF2Stop.ContentValue);
            para.Step = double.Parse(this.btxF1Step.ContentValue);
            para.FreqF1Fixed = double.Parse(this.btxF1Fix.ContentValue);
            // Offsets go to the band-level object rather than to para, so they are shared across
            // all orders.
            this.localBandSweepPara.Port1CableLoss = double.Parse(this.btxF1Offset.ContentValue);
            this.localBandSweepPara.Port2CableLoss = double.Parse(this.btxF2Offset.ContentValue);
            this.localBandSweepPara.RxCableloss = double.Parse(this.btxRXOffset.ContentValue);
        }

        /// <summary>
        /// Single throws when the order has no matching SweepParameter or more than one, so every
        /// order passed in must appear exactly once.
        /// </summary>
        private SweepParameter getSweepPara(PIMOrder pimOrder)
        {
            return this.localBandSweepPara.SweepParas.Single(x => x.PimOrder == pimOrder);
        }

        private void saveBandPara(SweepParameter swp)
        {
            SweepPara4UI(swp);
        }

        /// <summary>
        /// reloadSweepParas runs first to reset bands and the preview for the band; then the
        /// defaults replace the working parameters and the boxes are refilled from them.
        /// </summary>
        private void defaultBandPara()
        {
            this.reloadSweepParas(this.activeBand);
            this.localBandSweepPara = this.defaultBandSweepPara;
            this.prepareBandPara();
        }

        /// <summary>
        /// Returns a new list of Clone results, so editing the items in it leaves the source list's
        /// items untouched.
        /// </summary>
        private List<SweepParameter> getSweepParasFrom(List<SweepParameter> paras)
        {
            List<SweepParameter> list = new List<SweepParameter>();
            foreach (SweepParameter swp in paras)
            {
                list.Add((SweepParameter)swp.Clone());
            }
            return list;
        }



        /// <summary>
        /// Prints failures in maroon, one line per message, grouped by the result's keys. A newline
        /// between groups is added only when the previous group had at least one message, because
        /// messages still holds that group when the check runs.
        /// </summary>
        private void showCheckResult(CheckMessage result)
        {
            if (result.Success)
                return;

            this.rbxMsg.Visible = true;
            this.rbxMsg.Clear();
            this.rbxMsg.ForeColor = Color.Maroon;
            var messages = new List<string>();
            foreach (string key in result.Messages.Keys)
            {
                if (messages.Count > 0)
                    this.rbxMsg.AppendText("\n");
                messages.Clear();
                messages.AddRange(result.Messages[key]);
                var index = 0;
                foreach (string str in messages)
                {
                    // RXLoss lines are band-wide, so their token is swapped for the localized
                    // offset name instead of adding an order prefix.
                    if (str.Contains(CheckItem.RXLoss.ToString()))
                    {
                        this.rbxMsg.AppendText(str.Replace(CheckItem.RXLoss.ToString(), ResFromStr("RXOffset")));
                    }
                    else
                    {
                        // Any other line gets its key, parsed as a PIMOrder name, as a prefix, for
                        // example "HD2 " plus the message; a key that is not a PIMOrder name makes
                        // Enum.Parse throw.
                        this.rbxMsg.AppendText(Enum.Parse(typeof(PIMOrder), key.ToString()).ToString() + " " + str);
                    }
                    if (index < messages.Count - 1)
                        this.rbxMsg.AppendText("\n");
                    index++;
                }
            }
        }

        /// <summary>
        /// Lists time, up-sweep and down-sweep nodes in tbxFS, one "F1 F2 FCapture" row per node,
        /// with a blank line between sections. The returned text joins the per-section capture
        /// summaries with spaces.
        /// </summary>
        private string fillSweepNodes(SweepParameter para, string band)
        {
            List<PIMNode> nodes = new List<PIMNode>();
            StringBuilder sb = new StringBuilder();
            List<string> F810 = new List<string>();


            TaskParameter tp = new TaskParameter();
            tbxFS.Clear();
            sb.AppendLine(ResFromStr("2ToneSweep"));
            nodes = tp.CalPimTimeNodes(para, band);
            foreach (var item in nodes)
            {
                sb.AppendLine(PIMNode2fIMStr(item));
            }
            // The time section's summary is the first node's FCapture; the sweep sections below
            // give first~last, for example a range from the first node's FCapture to the last
            // node's FCapture.
            if (nodes.Count > 0)
            {
                F810.Add(ResFromStr("2TonefIM") + nodes[0].FCapture.ToString());
            }
            sb.AppendLine("                ");
            sb.AppendLine(ResFromStr("UpSweep"));
            nodes = tp.CalUpSweepNodes(para, band);
            if (nodes.Count > 0)
            {
                F810.Add(ResFromStr("UpSweepfIM") + nodes[0].FCapture + "~" + nodes[nodes.Count - 1].FCapture);
            }
            foreach (var item in nodes)
            {
                sb.AppendLine(PIMNode2fIMStr(item));
            }

            sb.AppendLine("                ");
            sb.AppendLine(ResFromStr("DownSweep"));
            nodes = tp.CalDownSweepNodes(para, band);
            if (nodes.Count > 0)
            {
                F810.Add(ResFromStr("DownSweepfIM") + nodes[0].FCapture + "~" + nodes[nodes.Count - 1].FCapture);
            }
            foreach (var item in nodes)
            {
                sb.AppendLine(PIMNode2fIMStr(item));
            }
            this.tbxFS.AppendText(sb.ToString());

            // When any section has nodes, the green summary replaces whatever rbxMsg showed
            // before, including earlier error text.
            if (F810.Count > 0)
            {
                rbxMsg.Clear();
                rbxMsg.ForeColor = Color.Green;
                rbxMsg.Visible = true;
                for (int i = 0; i < F810.Count; i++)
                {
                    rbxMsg.AppendText(F810[i] + Environment.NewLine);
                }
            }
            return string.Join(" ", F810);
        }

        // 单位在此文件控制不归formatconvert管
        private string PIMNode2fIMStr(PIMNode node)
        {
            // PadRight(7) lines up the columns: a 6-character frequency gets one pad space plus
            // the separator; text of 7 characters or more is not padded.
            return DataPrecision2.Freq2str(node.F1, "###0.0").PadRight(7, ' ')+ " "+ DataPrecision2.Freq2str(node.F2, "###0.0").PadRight(7, ' ')+ " "+ DataPrecision2.Freq2str(node.FCapture, "###0.0");
        }

        #region 窗体事件
        /// <summary>
        /// Order matters: GetActiveBand sets activeBand, preparePIMOrderPara loads the parameters
        /// and buttons, and bands must be loaded before prepareBandPara indexes bands[0].
        /// </summary>
        private void FormBandSetting_Load(object sender, EventArgs e)
        {
            this.GetActiveBand();
            this.preparePIMOrderPara();
            this.bands = sm.GetF1F2Band(this.activeBand);
            this.prepareBandPara();

            // Only the frequency table is wired here; btxP1 and btxP2 already get
            // OnPimParaValidating from InitializeComponent.
            foreach (Control c in tlpSetup2OfFreq.Controls)
            {
                if (c is BorderTextBox)
                    c.Validating += new CancelEventHandler(OnPimParaValidating);
            }
            rbxMsg.Visible = true;

            #region 设定写死的常量..
            // Each group of boxes is enabled or disabled by the operator's permission flags; the
            // offsets are still validated and saved while disabled.
            bool enableFreq = this.appConfig.Users.Oper.IsFreqEnable;
            btxF1.Enabled = enableFreq;
            btxF1Start.Enabled = enableFreq;
            btxF1Stop.Enabled = enableFreq;
            btxF1Step.Enabled = enableFreq;
            btxF1Fix.Enabled = enableFreq;

            btxF2.Enabled = enableFreq;
            btxF2Start.Enabled = enableFreq;
            btxF2Stop.Enabled = enableFreq;
            btxF2Step.Enabled = enableFreq;
            btxF2Fix.Enabled = enableFreq;

            this.btxP1.Enabled = this.appConfig.Users.Oper.IsTXOutputEnable;
            this.btxP2.Enabled = this.btxP1.Enabled;
            this.btxF1Offset.Enabled = this.appConfig.Users.Oper.IsTXOffsetEnable;
            this.btxF2Offset.Enabled = this.btxF1Offset.Enabled;
            this.btxRXOffset.Enabled = this.appConfig.Users.Oper.IsRXOffsetEnable;
            #endregion
        }

        private void FormBandSetting_Shown(object sender, EventArgs e)
        {
            // Focus goes back to the owner's tlpWork; in multi-band mode frmBandSetup is null and
            // nothing moves.
            if (frmBandSetup != null) frmBandSetup.tlpWork.Focus();
        }

        /// <summary>
        /// The form closes whenever it stops being the active window.
        /// </summary>
        private void FormBandSetting_Deactivate(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Changing orders fires this once for the button being unchecked, which stores the boxes
        /// into sweepParam, the order still shown. It fires again for the button being checked,
        /// which switches selectedPimOrder and reloads the boxes.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // When any box fails validation, both saving and switching are skipped, because
            // SweepPara4UI would throw on text it can't parse.
            if (!ValidateAllTextBox())
                return;
            if (sender is RadioButton)
            {
                if (!(sender as RadioButton).Checked)
                    this.saveBandPara(this.sweepParam);
                if ((sender as RadioButton).Checked)
                {
                    this.selectedPimOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), (sender as RadioButton).Text);
                    this.prepareBandPara();
                }
            }
        }
        #endregion

        #region 按鈕事件
        /// <summary>
        /// Writes the boxes into the shown order before the check, so ParasCheck sees the current
        /// edits. It also refreshes the node preview, whose summary becomes the message of a
        /// passing result.
        /// </summary>
        private CheckMessage CheckSweepPara()
        {
            saveBandPara(sweepParam);
            var result = fillSweepNodes(getSweepPara(selectedPimOrder), GetActiveBand());
            // Compares against defaultBandSweepPara and uses the mode and bands, so the same
            // values can pass in one mode and fail in the other.
            CheckMessage cmg = ParasCheck.IsGoodSweepParas(localBandSweepPara, defaultBandSweepPara, activeBand, IsMBand, bands);
            if (cmg.Success)
            {
                cmg.Message = result;
            }
            return cmg;
        }

        private void btnDefaultBandPara_Click(object sender, EventArgs e)
        {
            this.defaultBandPara();
            // Re-validating clears the red background that earlier bad input left on the boxes now
            // holding defaults.
            this.ValidateAllTextBox();
            fillSweepNodes(this.getSweepPara(this.selectedPimOrder), this.GetActiveBand());
        }

        /// <summary>
        /// Check only: nothing is saved, and on success showCheckResult returns early, leaving the
        /// green node summary visible.
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            if (ValidateAllTextBox())
            {
                var result = CheckSweepPara();
                showCheckResult(result);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string str;
            if (ValidateAllTextBox() && CheckThenSave(out str))
            {
                if (frmBandSetup != null)
                {
                    frmBandSetup.Close();
                    // An empty reason means the band was applied; otherwise the three fields from
                    // DoSave fill the unsupported-band warning.
                    if (!string.IsNullOrEmpty(str))
                    {
                        var strArr = str.Split(';');
                        FormMsgBox.Show(string.Format(ResFromStr("BandUnsupported"), strArr[0], strArr[1], strArr[2]), ResStr("Msg_Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    // In multi-band mode the caller's panel is restored before this form closes.
                    if (this.pnlBackTo != null)
                        this.pnlBackTo.BringToFront();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Closes only the band-setup owner; in multi-band mode this button is hidden.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (frmBandSetup != null)
                frmBandSetup.Close();
        }

        /// <summary>
        /// Click is used instead of CheckedChanged, so only a user click triggers the
        /// validate-and-save path, not the Checked values set in RefleshBandSetting.
        /// </summary>
        private void rtnCoupler_Click(object sender, EventArgs e)
        {
            this.UpdateCombinerType(OBTAFEN.Platform.Classes.CombinerType.Coupler);
        }

        private void rtnFilter_Click(object sender, EventArgs e)
        {
            this.UpdateCombinerType(OBTAFEN.Platform.Classes.CombinerType.Filter);
        }

        #endregion

        #region 文本输入框验证相关
        /// <summary>
        /// Validates every box in the three tables. Because ValidateChildControl returns true in
        /// every case, the outcome comes from textBoxVerifyResult, which any failing box clears.
        /// </summary>
        private bool ValidateAllTextBox()
        {
            this.textBoxVerifyResult = true;

            if (!this.ValidateChildControl(this.tlpSetup2OfFreq))
                return false;

            if (!this.ValidateChildControl(this.tlpSetup2OfTime))
                return false;

            if (!this.ValidateChildControl(this.tableLayoutPanel2))
                return false;

            return this.textBoxVerifyResult;
        }

        /// <summary>
        /// Calls OnPimParaValidating with null event args, so that handler must never use e.
        /// </summary>
        private bool ValidateChildControl( Control container)
        {
            foreach (Control c in container.Controls)
            {
                if (c is BorderTextBox)
                    this.OnPimParaValidating(c, null);
            }
            return true;
        }

        /// <summary>
        /// Checks the box's text as a dB value. A pass clears rbxMsg only while no earlier box in
        /// the same pass has failed, so the first error message stays visible.
        /// </summary>
        private void OnPimParaValidating(object sender, CancelEventArgs e)
        {
            var result = ParasCheck.IsGoodFormat((sender as BorderTextBox).ContentValue, CheckItem.dB);
            if (result.Success)
            {
                if (this.textBoxVerifyResult)
                {
                    rbxMsg.Clear();
                }
                (sender as BorderTextBox).ContentBackColor = System.Drawing.SystemColors.Window;
                // Editing the F1 step also updates the F2 step box, so both step fields always
                // show the value that SweepPara4UI reads from btxF1Step.
                if ((sender as BorderTextBox).Name == "btxF1Step")
                {
                    this.btxF2Step.ContentValue = this.btxF1Step.ContentValue;
                }
            }
            else
            {
                // A failure shows only this box's message, replacing earlier text, and marks the
                // box red until it passes again.
                rbxMsg.Clear();
                this.textBoxVerifyResult = false;
                ((BorderTextBox)sender).ContentBackColor = Color.Red;
                rbxMsg.ForeColor = Color.Maroon;
                rbxMsg.Visible = true;
                rbxMsg.AppendText(result.Message);
            }
        }

        /// <summary>
        /// Attached to the Leave event of the F2-side and P2 boxes and btxF2Offset in
        /// InitializeComponent. While HD2 is selected, leaving one of those boxes overwrites its
        /// value with "0" and shows the HD2ToZero notice.
        /// </summary>
        private void H2ValueSetToZero(object sender, EventArgs e)
        {
            if (selectedPimOrder == PIMOrder.HD2)
            {
                ((BorderTextBox)sender).ContentValue = "0";
                rbxMsg.Clear();
                rbxMsg.ForeColor = Color.Maroon;
                rbxMsg.Visible = true;
                this.textBoxVerifyResult = false;
                rbxMsg.AppendText(ResFromStr("HD2ToZero"));
            }
        }


        #endregion

        /// <summary>
        /// Enter is not passed to base dialog-key handling, so pressing it in a box doesn't trigger
        /// the form's default dialog action.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
                return false;
            return base.ProcessDialogKey(keyData);
        }
    }
}
