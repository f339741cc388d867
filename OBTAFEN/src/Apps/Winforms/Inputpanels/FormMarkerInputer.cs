using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using MChart;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// The value panel beside the marker menu: the marker picked there (or, for Delta, the active
    /// marker), on the up or the down sweep curve, at a position on the x axis (MHz, or seconds
    /// in a time sweep), and its delta marker with the offset from it. getValuesFromInputer
    /// checks the entries against the x range shown and sets the marker on the chart.
    /// </summary>
    public class FormMarkerInputer : FormBase
    {
        private FormMain frmMain;
        private FormMarkerSetup markerSetup;

        private Panel pnlWork;
        private CheckBox chkVisible;
        private RadioButton rbtUp;
        private RadioButton rbtDown;
        private Label lblValue;
        private TextBox tbxValue;
        private CheckBox chkDelta;
        private TextBox tbxDelta;
        private Label lblTips;

        public FormMarkerInputer(FormMain frmMain, FormMarkerSetup markerSetup, Padding padding)
        {
            this.InitializeComponent();
            this.frmMain = frmMain;
            this.markerSetup = markerSetup;
            this.Padding = padding;

            this.chkVisible.Text = ResFromStr("MarkerVisible");
            this.rbtDown.Text = ResFromStr("DownSweep");
        }

        /// <summary>
        /// True after getValuesFromInputer found the entries good and set the marker.
        /// </summary>
        internal bool isVerifyOK { get; private set; }

        private bool IsFreqSweep
        {
            get { return devConfig.SweepType == SweepType.PIM_FREQ; }
        }

        /// <summary>
        /// Shows the marker picked in the menu; showDelta (Delta picked) switches its delta marker
        /// on and puts the cursor on the offset.
        /// </summary>
        internal void setValuesToInputer(bool showDelta)
        {
            MChart.MChart chart = this.frmMain.MeasChart;
            MarkSetupInfos info = chart.getMarkSetupInfos(this.markerSetup.getActiveMarkIndex());

            // A time or noise sweep has one curve only: the up one.
            this.rbtUp.Text = ResFromStr(this.IsFreqSweep ? "UpSweep" : "Up");
            this.rbtDown.Visible = this.IsFreqSweep;
            this.rbtDown.Checked = this.IsFreqSweep && info.chIdx % 2 == 1;
            this.rbtUp.Checked = !this.rbtDown.Checked;

            this.chkVisible.Checked = true;
            this.lblValue.Text = this.IsFreqSweep ? "MHz" : "s";
            float value = info.visible ? info.value : (chart.xmvmentStart() + chart.xmvmentStop()) / 2;
            this.tbxValue.Text = value.ToString("0.0##", CultureInfo.InvariantCulture);

            this.chkDelta.Checked = showDelta || info.deltaVisible;
            this.tbxDelta.Text = info.delta.ToString("0.0##", CultureInfo.InvariantCulture);

            this.lblTips.Text = "";
            this.isVerifyOK = false;
            if (showDelta)
                this.tbxDelta.Select();
            else
                this.tbxValue.Select();
        }

        /// <summary>
        /// Checks the entries and sets the marker and its delta marker: the position, and with the
        /// delta marker on the position plus the offset, must lie within the x range shown.
        /// </summary>
        internal void getValuesFromInputer()
        {
            MChart.MChart chart = this.frmMain.MeasChart;
            float start = chart.xmvmentStart();
            float stop = chart.xmvmentStop();
            float value, delta = 0;

            this.isVerifyOK = float.TryParse(this.tbxValue.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                && value >= start && value <= stop;
            if (this.isVerifyOK && this.chkDelta.Checked)
            {
                this.isVerifyOK = float.TryParse(this.tbxDelta.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out delta)
                    && value + delta >= start && value + delta <= stop;
            }
            if (!this.isVerifyOK)
            {
                this.lblTips.Text = start.ToString("0.0##", CultureInfo.InvariantCulture) + " ~ " + stop.ToString("0.0##", CultureInfo.InvariantCulture);
                return;
            }
            this.lblTips.Text = "";

            // Channels 0 and 1 hold the dBm curves (up, down), 2 and 3 the dBc ones.
            int chIdx = (devConfig.PowerUnit == PowerUnits.dBc ? 2 : 0) + (this.rbtDown.Checked ? 1 : 0);
            int markIdx = this.markerSetup.getActiveMarkIndex();
            chart.setMark(markIdx, chIdx, value, this.chkVisible.Checked);
            chart.setDeltaMark(markIdx, this.chkDelta.Checked, delta);
        }

        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.chkVisible = new CheckBox();
            this.rbtUp = new RadioButton();
            this.rbtDown = new RadioButton();
            this.tbxValue = new TextBox();
            this.lblValue = new Label();
            this.chkDelta = new CheckBox();
            this.tbxDelta = new TextBox();
            this.lblTips = new Label();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkVisible
            // 
            this.chkVisible.Location = new Point(10, 8);
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.Size = new Size(190, 28);
            // 
            // rbtUp
            // 
            this.rbtUp.Location = new Point(10, 40);
            this.rbtUp.Name = "rbtUp";
            this.rbtUp.Size = new Size(190, 28);
            // 
            // rbtDown
            // 
            this.rbtDown.Location = new Point(10, 70);
            this.rbtDown.Name = "rbtDown";
            this.rbtDown.Size = new Size(190, 28);
            // 
            // tbxValue
            // 
            this.tbxValue.Location = new Point(10, 106);
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.Width = 130;
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new Point(146, 109);
            this.lblValue.Name = "lblValue";
            // 
            // chkDelta
            // 
            this.chkDelta.Location = new Point(10, 140);
            this.chkDelta.Name = "chkDelta";
            this.chkDelta.Size = new Size(190, 28);
            this.chkDelta.Text = "Delta";
            // 
            // tbxDelta
            // 
            this.tbxDelta.Location = new Point(10, 172);
            this.tbxDelta.Name = "tbxDelta";
            this.tbxDelta.Width = 130;
            // 
            // lblTips
            // 
            this.lblTips.Font = new Font("Arial", 9F);
            this.lblTips.ForeColor = Color.Red;
            this.lblTips.Location = new Point(10, 206);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new Size(190, 20);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.chkVisible);
            this.pnlWork.Controls.Add(this.rbtUp);
            this.pnlWork.Controls.Add(this.rbtDown);
            this.pnlWork.Controls.Add(this.tbxValue);
            this.pnlWork.Controls.Add(this.lblValue);
            this.pnlWork.Controls.Add(this.chkDelta);
            this.pnlWork.Controls.Add(this.tbxDelta);
            this.pnlWork.Controls.Add(this.lblTips);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormMarkerInputer
            // 
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.ClientSize = new Size(211, 232);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormMarkerInputer";
            this.ShowInTaskbar = false;
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
