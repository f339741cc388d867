/*
 * Shows the device names in a read-only list and closes with OK from btnOK_Click or Cancel through
 * btnCancel's DialogResult, with no other action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Shown after the scan in multi-sweep mode: the devices found ("port:name"), which the
    /// multi-sweep uses together. OK initialises them all (the scan chose no single port),
    /// Cancel none.
    /// </summary>
    public class FormDevList : FormBase
    {
        private Panel pnlWork;
        private Label lblTitle;
        private ListBox lbxDevices;
        private Panel pnlFoot;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Each string in devNames becomes one list row, shown as given and in the same order.
        /// </summary>
        public FormDevList(string[] devNames)
        {
            this.InitializeComponent();
            this.lbxDevices.Items.AddRange(devNames);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// lbxDevices is added to pnlWork before pnlFoot and lblTitle, so it docks last and fills
        /// only the space the bottom and top bars leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.lblTitle = new Label();
            this.lbxDevices = new ListBox();
            this.pnlFoot = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlWork.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Height = 32;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Devices found for the multi-sweep:";
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbxDevices
            // 
            this.lbxDevices.Dock = DockStyle.Fill;
            this.lbxDevices.IntegralHeight = false;
            this.lbxDevices.Name = "lbxDevices";
            this.lbxDevices.SelectionMode = SelectionMode.None;
            // 
            // btnOK
            // 
            this.btnOK.Dock = DockStyle.Right;
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Width = 90;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Dock = DockStyle.Right;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Width = 90;
            // 
            // pnlFoot
            // 
            this.pnlFoot.Controls.Add(this.btnOK);
            this.pnlFoot.Controls.Add(this.btnCancel);
            this.pnlFoot.Dock = DockStyle.Bottom;
            this.pnlFoot.Height = 44;
            this.pnlFoot.Name = "pnlFoot";
            this.pnlFoot.Padding = new Padding(0, 6, 0, 0);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lbxDevices);
            this.pnlWork.Controls.Add(this.pnlFoot);
            this.pnlWork.Controls.Add(this.lblTitle);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            this.pnlWork.Padding = new Padding(10);
            // 
            // FormDevList
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(380, 280);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormDevList";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.pnlWork.ResumeLayout(false);
            this.pnlFoot.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
