/*
 * Looks up the active multi-sweep by name in devConfig and lets sm.CheckMSweepDevices decide
 * IsAllmacthed. It then lists each step with its F1, F2 and RX devices. Everything happens in the
 * constructor, so IsAllmacthed can be read before the form is shown. Yes and No only set the
 * matching DialogResult and close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Checks, before a multi-sweep, which of its steps have instruments for both carriers
    /// among the devices found (a step without them is left out of the run). IsAllmacthed tells
    /// whether every step has them; when not, the dialog lists the steps with their
    /// instruments, and Yes runs the steps that can be run, No runs nothing.
    /// </summary>
    public class FormMSweepCheck : FormBase
    {
        private Panel pnlWork;
        private Label lblTitle;
        private ListView lvwItems;
        private Panel pnlFoot;
        private Label lblCheck;
        private Button btnYes;
        private Button btnNo;

        public FormMSweepCheck()
        {
            this.InitializeComponent();

            // Find gives null when no sweep has the active name. The check still receives that
            // null, and the list then stays empty.
            MSweep sweep = devConfig.MSweeps.Find(x => x.MSweepName == devConfig.ActiveMSweep);
            this.IsAllmacthed = sm.CheckMSweepDevices(sweep);

            this.lblTitle.Text = devConfig.ActiveMSweep;
            this.lblCheck.Text = ResFromStr("Check");
            if (sweep != null)
            {
                foreach (MSweepItem item in sweep.MSweepItems)
                {
                    // Each row shows the step text, then "comm:type" for F1 and F2 or "-" when no
                    // device matched. RX shows the port only for steps that can run. Rows that
                    // cannot run are red.
                    ListViewItem row = new ListViewItem(item.ToString());
                    row.SubItems.Add(item.F1HaveMatchDev ? item.F1Comm + ":" + item.F1DeviceType : "-");
                    row.SubItems.Add(item.F2HaveMatchDev ? item.F2Comm + ":" + item.F2DeviceType : "-");
                    row.SubItems.Add(item.CanDo ? item.RXComPortId : "-");
                    row.ForeColor = item.CanDo ? Color.FromArgb(32, 32, 32) : Color.Red;
                    this.lvwItems.Items.Add(row);
                }
            }
        }

        /// <summary>
        /// Whether every step of the active multi-sweep has its instruments.
        /// </summary>
        internal bool IsAllmacthed { get; private set; }

        /// <summary>
        /// Neither button is registered as AcceptButton or CancelButton, so Enter and Escape do not
        /// answer the dialog.
        /// </summary>
        private void btnYes_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.lblTitle = new Label();
            this.lvwItems = new ListView();
            this.pnlFoot = new Panel();
            this.lblCheck = new Label();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.pnlWork.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblTitle.Height = 36;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lvwItems
            // 
            this.lvwItems.Columns.Add("Band pair \\ Mode \\ Order", 250);
            this.lvwItems.Columns.Add("F1", 130);
            this.lvwItems.Columns.Add("F2", 130);
            this.lvwItems.Columns.Add("RX", 100);
            this.lvwItems.Dock = DockStyle.Fill;
            this.lvwItems.FullRowSelect = true;
            this.lvwItems.Name = "lvwItems";
            this.lvwItems.View = View.Details;
            // 
            // lblCheck
            // 
            this.lblCheck.Dock = DockStyle.Fill;
            this.lblCheck.Name = "lblCheck";
            this.lblCheck.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnYes
            // 
            this.btnYes.Dock = DockStyle.Right;
            this.btnYes.Name = "btnYes";
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Width = 90;
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Dock = DockStyle.Right;
            this.btnNo.Name = "btnNo";
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Width = 90;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            // 
            // pnlFoot
            // 
            this.pnlFoot.Controls.Add(this.lblCheck);
            this.pnlFoot.Controls.Add(this.btnYes);
            this.pnlFoot.Controls.Add(this.btnNo);
            this.pnlFoot.Dock = DockStyle.Bottom;
            this.pnlFoot.Height = 44;
            this.pnlFoot.Name = "pnlFoot";
            this.pnlFoot.Padding = new Padding(0, 6, 0, 0);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lvwItems);
            this.pnlWork.Controls.Add(this.pnlFoot);
            this.pnlWork.Controls.Add(this.lblTitle);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            this.pnlWork.Padding = new Padding(10);
            // 
            // FormMSweepCheck
            // 
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.ClientSize = new Size(660, 320);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 11F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormMSweepCheck";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.pnlWork.ResumeLayout(false);
            this.pnlFoot.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
