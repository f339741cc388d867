/*
 * The constructor builds the controls and then copies the stored values into them through
 * Config2UI; nothing is written back until OK. btnOK_Click checks the seven text entries in order
 * with Check, stopping at the first failure, then checks the multi-sweep choice, and only after
 * that writes devConfig and appConfig, calls back into FormMain, saves through sm and closes. The
 * layout code stacks rows into the two group boxes with AddRow, which keeps the row count in each
 * group's Tag.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// The application settings: measurement timing, chart axis and colours, language, reports,
    /// the external spectrum analyser (its own panel, FormSASetup) and the multi-sweep to run.
    /// OK checks the entries (a bad one turns red and its message shows), stores them, updates the
    /// main window and saves the configuration; a change of the multi-sweep choice scans and
    /// initialises the devices again.
    /// </summary>
    public class FormConfig : FormBase
    {
        /// <summary>
        /// Read for IsPIMBySA when the form fills, and the target of every update the accepted
        /// settings push to the main window.
        /// </summary>
        private FormMain frmMain;

        private GroupBox grpMeasure;
        private TextBox tbxCycles;
        private TextBox tbxSweepTime;
        private TextBox tbxInterval;
        private CheckBox chkHistory;
        private TextBox tbxYRef;
        private TextBox tbxYSpan;
        private TextBox tbxScreenTimeSpan;
        private ComboBox cbxImageFormat;
        private CheckBox chkPassFail;
        private CheckBox chkAlarmSound;
        private ComboBox cbxLanguage;

        private GroupBox grpReport;
        private CheckBox chkAutoSave;
        private CheckBox chkMerge;
        private TextBox tbxNtmsOneRpt;
        private CheckBox chkOnlyPass;
        private TextBox tbxRules;
        private CheckBox chkByPortNo;
        private CheckBox chkDaemon;
        private CheckBox chkExternalSA;
        private Button btnSASetup;
        private CheckBox chkMSweep;
        private ComboBox cbxMSweep;

        private Label lblTips;
        private Button btnOK;
        private Button btnCancel;

        public FormConfig(FormMain frmMain)
        {
            // InitializeComponent must run first: it creates the controls Config2UI fills and
            // wires chkMSweep's CheckedChanged, so checking the box from the stored configuration
            // also enables cbxMSweep.
            this.InitializeComponent();
            this.frmMain = frmMain;
            this.Config2UI();
        }

        /// <summary>
        /// Numbers are written with the invariant culture, the same culture btnOK_Click parses
        /// with, so a decimal point round-trips whatever the system locale; the combo items are
        /// added here, so it must run only once per form.
        /// </summary>
        private void Config2UI()
        {
            MeasureModePara mode = devConfig.MeasureModePara;
            this.tbxCycles.Text = mode.SweepTimes.ToString(CultureInfo.InvariantCulture);
            this.tbxSweepTime.Text = mode.DurationTime.ToString("0.0", CultureInfo.InvariantCulture);
            this.tbxInterval.Text = mode.SweepIntervalTime.ToString("0.0", CultureInfo.InvariantCulture);
            this.chkHistory.Checked = mode.HistoryCurve;
            this.tbxYRef.Text = appConfig.YAxisRangeMax.ToString("0.0", CultureInfo.InvariantCulture);
            // The configuration stores the top and bottom of the axis, the form shows top and
            // span: Max -20 and Min -120 show as -20.0 and 100.0.
            this.tbxYSpan.Text = (appConfig.YAxisRangeMax - appConfig.YAxisRangeMin).ToString("0.0", CultureInfo.InvariantCulture);
            this.tbxScreenTimeSpan.Text = appConfig.ScreenTimeSpan.ToString(CultureInfo.InvariantCulture);
            // The chart's colours: 0 for the screen, 1 for printing.
            this.cbxImageFormat.Items.AddRange(new object[] { ResFromStr("Screen"), ResFromStr("Printer") });
            this.cbxImageFormat.SelectedIndex = appConfig.ColorForPrinter ? 1 : 0;
            this.chkPassFail.Checked = appConfig.AlarmStampStatus == RFSwitch.ON;
            this.chkAlarmSound.Checked = appConfig.IsAlarmSoundEnable;
            this.cbxLanguage.Items.AddRange(Enum.GetNames(typeof(Language)));
            this.cbxLanguage.SelectedItem = appConfig.Language.ToString();

            this.chkAutoSave.Checked = appConfig.IsAutoSaveReport;
            this.chkMerge.Checked = appConfig.IsMergeReports;
            this.tbxNtmsOneRpt.Text = appConfig.NtmsOneRpt.ToString(CultureInfo.InvariantCulture);
            this.chkOnlyPass.Checked = appConfig.IsOnlyPassData;
            this.tbxRules.Text = appConfig.ReportRules;
            this.chkByPortNo.Checked = appConfig.SweepByPortNo;
            this.chkDaemon.Checked = appConfig.IsDaemon;
            this.chkExternalSA.Checked = this.frmMain.IsPIMBySA;
            foreach (MSweep sweep in devConfig.MSweeps)
                this.cbxMSweep.Items.Add(sweep.MSweepName);
            // If ActiveMSweep names no listed sweep, the list keeps no selection, and OK then
            // answers MSweepUnselected while the box is checked.
            this.chkMSweep.Checked = devConfig.IsMSweep;
            this.cbxMSweep.SelectedItem = devConfig.ActiveMSweep;
        }

        /// <summary>
        /// The format of the entry, and for the sweep time and the screen time span its range.
        /// </summary>
        private bool Check(TextBox tbx, CheckItem item)
        {
            CheckMessage msg = ParasCheck.IsGoodFormat(tbx.Text.Trim(), item);
            if (msg.Success && (item == CheckItem.SweepTimeDuration || item == CheckItem.ScreenTimeSpan))
                msg = ParasCheck.InRange(tbx.Text.Trim(), item);
            if (!msg.Success)
            {
                // Focus first: entering a box clears its colour and the tip.
                tbx.Focus();
                tbx.BackColor = Color.Red;
                this.lblTips.Text = msg.Message;
            }
            return msg.Success;
        }

        private void Tips(string key)
        {
            this.lblTips.Text = ResFromStr(key);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The || short-circuits, so boxes are checked top to bottom and only the first bad one
            // is marked and focused; later ones are not checked.
            if (!this.Check(this.tbxCycles, CheckItem.SweepTimes) || !this.Check(this.tbxSweepTime, CheckItem.SweepTimeDuration)
                || !this.Check(this.tbxInterval, CheckItem.IntervalTime) || !this.Check(this.tbxYRef, CheckItem.YRef)
                || !this.Check(this.tbxYSpan, CheckItem.YSpan) || !this.Check(this.tbxScreenTimeSpan, CheckItem.ScreenTimeSpan)
                || !this.Check(this.tbxNtmsOneRpt, CheckItem.IntValue))
                return;
            MSweep sweep = null;
            // Every refusal comes before the first write, so a rejected OK leaves all settings as
            // they were and the form open.
            if (this.chkMSweep.Checked)
            {
                sweep = devConfig.MSweeps.Find(x => x.MSweepName == (string)this.cbxMSweep.SelectedItem);
                if (sweep == null)
                {
                    this.Tips("MSweepUnselected");
                    return;
                }
                if (sweep.MSweepItems.Count == 0)
                {
                    this.Tips("MSweepEmpty");
                    return;
                }
            }

            MeasureModePara mode = devConfig.MeasureModePara;
            // These parses run only on text that has passed Check above.
            mode.SweepTimes = int.Parse(this.tbxCycles.Text.Trim(), CultureInfo.InvariantCulture);
            mode.DurationTime = double.Parse(this.tbxSweepTime.Text.Trim(), CultureInfo.InvariantCulture);
            mode.SweepIntervalTime = double.Parse(this.tbxInterval.Text.Trim(), CultureInfo.InvariantCulture);
            mode.HistoryCurve = this.chkHistory.Checked;
            // With history curves FormMain draws in the persistent mode: each run's trace goes into the chart's history.
            mode.DisplayMode = this.chkHistory.Checked ? DisplayMode.Persistant : DisplayMode.ClearScreen;
            // YRef is the top of the axis and the span is taken down from it: YRef 10 and span 80
            // store Max 10 and Min -70.
            double yRef = double.Parse(this.tbxYRef.Text.Trim(), CultureInfo.InvariantCulture);
            appConfig.YAxisRangeMax = yRef;
            appConfig.YAxisRangeMin = yRef - double.Parse(this.tbxYSpan.Text.Trim(), CultureInfo.InvariantCulture);
            appConfig.ScreenTimeSpan = int.Parse(this.tbxScreenTimeSpan.Text.Trim(), CultureInfo.InvariantCulture);

            // The chart colours are switched only when the choice changed, while the pass/fail
            // visibility below is pushed on every OK.
            if (appConfig.ColorForPrinter != (this.cbxImageFormat.SelectedIndex == 1))
            {
                appConfig.ColorForPrinter = this.cbxImageFormat.SelectedIndex == 1;
                this.frmMain.SwitchChartColor(appConfig.ColorForPrinter);
            }
            appConfig.AlarmStampStatus = this.chkPassFail.Checked ? RFSwitch.ON : RFSwitch.OFF;
            this.frmMain.UpdatePassFailVisible(this.chkPassFail.Checked);
            appConfig.IsAlarmSoundEnable = this.chkAlarmSound.Checked;

            appConfig.IsAutoSaveReport = this.chkAutoSave.Checked;
            appConfig.IsMergeReports = this.chkMerge.Checked;
            appConfig.NtmsOneRpt = int.Parse(this.tbxNtmsOneRpt.Text.Trim(), CultureInfo.InvariantCulture);
            appConfig.IsOnlyPassData = this.chkOnlyPass.Checked;
            appConfig.ReportRules = this.tbxRules.Text.Trim();
            appConfig.SweepByPortNo = this.chkByPortNo.Checked;
            appConfig.IsDaemon = this.chkDaemon.Checked;
            this.frmMain.IsPIMBySA = this.chkExternalSA.Checked;

            // The language last: it also shows the port number as just chosen.
            appConfig.Language = (Language)Enum.Parse(typeof(Language), (string)this.cbxLanguage.SelectedItem);
            this.frmMain.UpdateLanguae(appConfig.Language == Language.Chinese ? "zh-CN" : "en-US");

            // Computed before IsMSweep and ActiveMSweep are overwritten, or it would compare the
            // new values with themselves; it is true when the box was toggled or a different
            // multi-sweep was picked, and false when the same one is picked again.
            bool msweepChanged = devConfig.IsMSweep != this.chkMSweep.Checked || (sweep != null && devConfig.ActiveMSweep != sweep.MSweepName);
            devConfig.IsMSweep = this.chkMSweep.Checked;
            // Runs on every OK with the box checked, even when nothing changed; MSweepItems[0]
            // exists because an empty multi-sweep was refused above.
            if (sweep != null)
            {
                // The multi-sweep starts with its first step, as a run does.
                devConfig.ActiveMSweep = sweep.MSweepName;
                devConfig.BandPairName = sweep.MSweepItems[0].BandPairName;
                devConfig.MPIMOrder = sweep.MSweepItems[0].PIMOrder;
            }
            else if (msweepChanged)
            {
                // Single sweeps again: the bands the analysers are on, not the last line's virtual bands.
                devConfig.F1Band = devConfig.GetDeviceInfo(devConfig.F1ComPortId).Band;
                devConfig.F2Band = devConfig.GetDeviceInfo(devConfig.F2ComPortId).Band;
            }
            if (msweepChanged)
                sm.BandSetup(devConfig.IsMSweep);

            // The main window is updated and the configuration saved before the form closes;
            // DeviceSetup, which scans and initialises again, runs only after Close and only for a
            // changed multi-sweep choice.
            this.frmMain.ChangeConfigUpdateForm();
            sm.Save();
            this.Close();

            if (msweepChanged)
                this.frmMain.DeviceSetup(null, true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing anything; Escape does the same through CancelButton.
            this.Close();
        }

        private void btnSASetup_Click(object sender, EventArgs e)
        {
            // Shown modally over this form; its result is not read here.
            FormSASetup dlg = new FormSASetup();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Wired by AddRow to each TextBox row, it undoes what Check and Tips leave behind: the red
        /// background and the message in lblTips.
        /// </summary>
        private void tbx_Enter(object sender, EventArgs e)
        {
            (sender as TextBox).BackColor = SystemColors.Window;
            this.lblTips.Text = "";
        }

        private void chkMSweep_CheckedChanged(object sender, EventArgs e)
        {
            // Only enables the list; a selection made before unchecking stays, but btnOK ignores
            // the list while the box is unchecked.
            this.cbxMSweep.Enabled = this.chkMSweep.Checked;
        }

        #region layout
        /// <summary>
        /// A row of a group: the label at the left and the control beside it, or the control
        /// across the row when there is no label; rows are 32 pixels apart.
        /// </summary>
        private T AddRow<T>(GroupBox grp, string label, T ctrl) where T : Control
        {
            // The group's Tag counts its rows.
            int top = 24 + 32 * (int)grp.Tag;
            if (label != null)
            {
                Label lbl = new Label();
                lbl.Location = new Point(10, top + 2);
                lbl.Size = new Size(190, 24);
                lbl.Text = label;
                lbl.TextAlign = ContentAlignment.MiddleLeft;
                grp.Controls.Add(lbl);
                ctrl.Location = new Point(204, top);
                if (ctrl is TextBox || ctrl is ComboBox || ctrl is Button)
                    ctrl.Width = 130;
            }
            else
            {
                ctrl.Location = new Point(10, top);
                ctrl.Size = new Size(324, 26);
            }
            if (ctrl is TextBox)
                ctrl.Enter += new EventHandler(this.tbx_Enter);
            grp.Controls.Add(ctrl);
            grp.Tag = (int)grp.Tag + 1;
            return ctrl;
        }

        private CheckBox NewCheckBox(string text)
        {
            CheckBox chk = new CheckBox();
            chk.Text = text;
            return chk;
        }

        /// <summary>
        /// DropDownList allows no typed text, so SelectedItem is always one of the added items or
        /// null.
        /// </summary>
        private ComboBox NewComboBox()
        {
            ComboBox cbx = new ComboBox();
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            return cbx;
        }

        /// <summary>
        /// Each group gets 11 rows: the last starts at 24 + 32 × 10 = 344 and ends at 370, inside
        /// the 396-pixel group height.
        /// </summary>
        private void InitializeComponent()
        {
            Panel pnlWork = new Panel();
            this.grpMeasure = new GroupBox();
            this.grpReport = new GroupBox();
            pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpMeasure
            // 
            this.grpMeasure.Location = new Point(12, 8);
            this.grpMeasure.Size = new Size(344, 396);
            this.grpMeasure.Tag = 0;
            this.grpMeasure.Text = ResFromStr("Measure");
            this.tbxCycles = this.AddRow(this.grpMeasure, ResFromStr("Cycles"), new TextBox());
            this.tbxSweepTime = this.AddRow(this.grpMeasure, ResFromStr("SweepTime"), new TextBox());
            this.tbxInterval = this.AddRow(this.grpMeasure, ResFromStr("TimeBetweenSweep"), new TextBox());
            this.chkHistory = this.AddRow(this.grpMeasure, null, this.NewCheckBox(ResFromStr("History")));
            this.tbxYRef = this.AddRow(this.grpMeasure, ResFromStr("YRef"), new TextBox());
            this.tbxYSpan = this.AddRow(this.grpMeasure, ResFromStr("YSpan"), new TextBox());
            this.tbxScreenTimeSpan = this.AddRow(this.grpMeasure, ResFromStr("ScreenTimeSpan"), new TextBox());
            this.cbxImageFormat = this.AddRow(this.grpMeasure, ResFromStr("ImageFormat"), this.NewComboBox());
            this.chkPassFail = this.AddRow(this.grpMeasure, null, this.NewCheckBox(ResFromStr("PassFail")));
            this.chkAlarmSound = this.AddRow(this.grpMeasure, null, this.NewCheckBox(ResFromStr("AlarmSound")));
            this.cbxLanguage = this.AddRow(this.grpMeasure, ResFromStr("Language"), this.NewComboBox());
            // 
            // grpReport
            // 
            this.grpReport.Location = new Point(368, 8);
            this.grpReport.Size = new Size(344, 396);
            this.grpReport.Tag = 0;
            this.grpReport.Text = ResFromStr("Report");
            this.chkAutoSave = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("AutoSave")));
            this.chkMerge = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("Merge")));
            this.tbxNtmsOneRpt = this.AddRow(this.grpReport, ResFromStr("NtmsOneRpt"), new TextBox());
            this.chkOnlyPass = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("OnlyPass")));
            this.tbxRules = this.AddRow(this.grpReport, ResFromStr("Rules"), new TextBox());
            this.chkByPortNo = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("ByPortNo")));
            this.chkDaemon = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("Daemon")));
            this.chkExternalSA = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("ExternalSA")));
            this.btnSASetup = this.AddRow(this.grpReport, "", new Button());
            this.btnSASetup.Text = ResFromStr("SASetup");
            this.btnSASetup.Height = 28;
            this.btnSASetup.Click += new EventHandler(this.btnSASetup_Click);
            this.chkMSweep = this.AddRow(this.grpReport, null, this.NewCheckBox(ResFromStr("MSweep")));
            this.chkMSweep.CheckedChanged += new EventHandler(this.chkMSweep_CheckedChanged);
            this.cbxMSweep = this.AddRow(this.grpReport, "", this.NewComboBox());
            this.cbxMSweep.Enabled = false;
            // 
            // lblTips
            // 
            this.lblTips = new Label();
            this.lblTips.Font = new Font("Arial", 9F);
            this.lblTips.ForeColor = Color.Red;
            this.lblTips.Location = new Point(12, 412);
            this.lblTips.Size = new Size(480, 32);
            // 
            // btnOK
            // 
            this.btnOK = new Button();
            this.btnOK.Location = new Point(516, 412);
            this.btnOK.Size = new Size(90, 32);
            this.btnOK.Text = ResStr("MsgBox_OK");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel = new Button();
            this.btnCancel.Location = new Point(620, 412);
            this.btnCancel.Size = new Size(90, 32);
            this.btnCancel.Text = ResStr("MsgBox_Cancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // pnlWork
            // 
            pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            pnlWork.Controls.Add(this.grpMeasure);
            pnlWork.Controls.Add(this.grpReport);
            pnlWork.Controls.Add(this.lblTips);
            pnlWork.Controls.Add(this.btnOK);
            pnlWork.Controls.Add(this.btnCancel);
            pnlWork.Dock = DockStyle.Fill;
            // 
            // FormConfig
            // 
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(728, 460);
            this.Controls.Add(pnlWork);
            this.Font = new Font("Arial", 10F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormConfig";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
