/*
 * Loads the stored serial and port into two text boxes and, once shown, selects the serial so
 * typing replaces it. Only the OK handler writes appConfig back, trimming both entries first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Asked before each measurement when sweeping by port number: the serial number of the
    /// device under test and the port it is on. OK stores both (the main window then shows them
    /// and starts); Cancel or Escape starts nothing.
    /// </summary>
    public class FormDUTSN : FormBase
    {
        private Panel pnlWork;
        private Label lblDUT;
        private TextBox tbxDUT;
        private Label lblPort;
        private TextBox tbxPort;
        private Button btnOK;
        private Button btnCancel;

        public FormDUTSN()
        {
            this.InitializeComponent();
            this.tbxDUT.Text = appConfig.DUTSerail;
            this.tbxPort.Text = appConfig.PortNo;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            appConfig.DUTSerail = this.tbxDUT.Text.Trim();
            appConfig.PortNo = this.tbxPort.Text.Trim();
            // Set here because btnOK carries no DialogResult of its own; btnCancel's fixed Cancel
            // result closes the modal form without touching appConfig.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void FormDUTSN_Shown(object sender, EventArgs e)
        {
            // Focus is set on Shown rather than in the constructor, since the box must be visible
            // to take it.
            this.tbxDUT.Focus();
            this.tbxDUT.SelectAll();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormDUTSN));
            this.pnlWork = new Panel();
            this.lblDUT = new Label();
            this.tbxDUT = new TextBox();
            this.lblPort = new Label();
            this.tbxPort = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDUT
            // 
            this.lblDUT.Location = new Point(12, 16);
            this.lblDUT.Name = "lblDUT";
            this.lblDUT.Size = new Size(110, 26);
            resources.ApplyResources(this.lblDUT, "lblDUT");
            this.lblDUT.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tbxDUT
            // 
            this.tbxDUT.Location = new Point(124, 14);
            this.tbxDUT.Name = "tbxDUT";
            this.tbxDUT.Width = 220;
            // 
            // lblPort
            // 
            this.lblPort.Location = new Point(12, 54);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new Size(110, 26);
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tbxPort
            // 
            this.tbxPort.Location = new Point(124, 52);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Width = 220;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(150, 96);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(90, 32);
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(254, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(90, 32);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lblDUT);
            this.pnlWork.Controls.Add(this.tbxDUT);
            this.pnlWork.Controls.Add(this.lblPort);
            this.pnlWork.Controls.Add(this.tbxPort);
            this.pnlWork.Controls.Add(this.btnOK);
            this.pnlWork.Controls.Add(this.btnCancel);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormDUTSN
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 144);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormDUTSN";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Shown += new EventHandler(this.FormDUTSN_Shown);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
