/*
 * Edits the current spectrum analyzer settings held in devConfig through a fixed tool window. When
 * the form is shown, SASetting2UI copies devConfig.CurrentSA into the controls and fills the
 * remote-type list from the SAName enum. The OK button, or the Return key, writes the controls
 * back through SASetting4UI and closes the form with DialogResult.OK. Validating handlers turn bad
 * text boxes red and keep focus in them. The address rule, and the ping used by the Ping button,
 * depend on whether the selected type is HPGBIP (GPIB) or another type (TCP/IP).
 */
namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    using OBTAFEN.Platform.Classes;
    using OBTAFEN.Platform.Comm;
    using OBTAFEN.Platform.ForwardAdapter.SetupFile;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormSASetup : Main.FormBase
    {
        private System.ComponentModel.IContainer components;
        private CheckBox checkPreap;
        private ComboBox cbxRemote;
        private Label label13;
        private Label label14;
        private Label lblRemote;
        private Label lblSAIP;
        private Label lblSAport;
        private Button btnPing;
        private Button btnOK;
        private Panel panel6;
        private Panel panel5;
        private Panel pnlSASetting;
        private ComboBox tbxATT;
        private TextBox tbxcenter;
        private ComboBox tbxRBW;
        private TextBox tbxSAip;
        private TextBox tbxSAPort;
        private TextBox tbxSpan;
        private TextBox tbxRefl;
        private ComboBox tbxVBW;
        private TextBox tbxYcale;
        private Label label11;
        private Label label10;
        private Label label9;
        private Label label8;
        private Label label15;

        public FormSASetup()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the controls from devConfig.CurrentSA. The combo boxes are matched by string
        /// equality against items loaded from resources.
        /// </summary>
        private void SASetting2UI()
        {
            // The box is checked only when the enum's text is exactly "ON".
            checkPreap.Checked = devConfig.CurrentSA.PreamplifyStatus.ToString() == "ON";
            tbxYcale.Text = devConfig.CurrentSA.YScale.ToString();
            tbxRefl.Text = devConfig.CurrentSA.RefLevel.ToString();
            tbxcenter.Text = devConfig.CurrentSA.CenterFreq.ToString();
            tbxSpan.Text = devConfig.CurrentSA.FreqSpan.ToString();
            tbxATT.SelectedItem = devConfig.CurrentSA.InputAttenuation;
            tbxRBW.SelectedItem = devConfig.CurrentSA.ResolutionBandWidth;
            tbxVBW.SelectedItem = devConfig.CurrentSA.VideoBandWidth;
            tbxSAip.Text = devConfig.CurrentSA.SAAddress;
            tbxSAPort.Text = devConfig.CurrentSA.SAPort.ToString();
            // Finds the position of the current SAName in Enum.GetNames order. The list below is
            // filled from the same array, so that position is also the combo index.
            int index = 0;
            string[] names = Enum.GetNames(typeof(SAName));
            for (index = 0; index < names.Length; index++)
            {
                if (devConfig.CurrentSA.SAName == (SAName)Enum.Parse(typeof(SAName), names[index]))
                {
                    break;
                }
            }
            cbxRemote.Items.Clear();
            cbxRemote.Items.AddRange(names);
            // Setting the index raises cbxRemote_SelectedIndexChanged, which reloads tbxSAip from
            // the stored address of the selected analyzer.
            cbxRemote.SelectedIndex = index;
        }

        private void SASetting4UI()
        {
            // CurrentSAName must be set first so that every CurrentSA write below lands on the
            // analyzer chosen in the list.
            devConfig.CurrentSAName = (SAName)Enum.Parse(typeof(SAName), cbxRemote.SelectedItem.ToString());

            devConfig.CurrentSA.PreamplifyStatus = checkPreap.Checked ? RFSwitch.ON : RFSwitch.OFF;
            // double.Parse uses the current culture and throws FormatException on text that is not
            // a number.
            devConfig.CurrentSA.YScale = double.Parse(tbxYcale.Text);
            devConfig.CurrentSA.RefLevel = double.Parse(tbxRefl.Text);
            devConfig.CurrentSA.InputAttenuation = tbxATT.Text;
            devConfig.CurrentSA.CenterFreq = double.Parse(tbxcenter.Text);
            devConfig.CurrentSA.FreqSpan = double.Parse(tbxSpan.Text);
            devConfig.CurrentSA.ResolutionBandWidth = tbxRBW.Text;
            devConfig.CurrentSA.VideoBandWidth = tbxVBW.Text;
            devConfig.CurrentSA.SAAddress = tbxSAip.Text;
            // ushort.Parse throws on text outside 0–65535.
            devConfig.CurrentSA.SAPort = ushort.Parse(tbxSAPort.Text);
        }

        /// <summary>
        /// Clears the green or red ping colour once the user starts editing the address.
        /// </summary>
        private void tbxSAip_Enter(object sender, EventArgs e)
        {
            tbxSAip.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
        }

        private void btnPing_Click(object sender, EventArgs e)
        {
            if ((SAName)Enum.Parse(typeof(SAName), cbxRemote.SelectedItem.ToString()) == SAName.HPGBIP)
                CheckGPIB();
            else
                CheckIPPing();
        }

        /// <summary>
        /// The settings are written before DialogResult is set, so a parse exception stops the
        /// dialog from closing with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SASetting4UI();
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private bool CheckGPIB()
        {
            bool ok = true;
            if (GBIPCommunication.PingInstr(tbxSAip.Text))
            {
                tbxSAip.ForeColor = Color.Green;
            }
            else
            {
                tbxSAip.ForeColor = Color.Red;
                ok = false;
            }
            return ok;
        }

        private bool CheckIPPing()
        {
            bool ok = true;
            if (TCPCommunication.PingInstr(tbxSAip.Text))
            {
                tbxSAip.ForeColor = Color.Green;
            }
            else
            {
                tbxSAip.ForeColor = Color.Red;
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Return clicks OK. Both Return and Escape return false without reaching the base
        /// dialog-key handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData == Keys.Return) || (keyData == Keys.Escape))
            {
                if (keyData == Keys.Return)
                {
                    btnOK.PerformClick();
                }
                return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void tbxSAPort_Validating(object sender, CancelEventArgs e)
        {
            setTextBoxBackColor(tbxSAPort, ParasCheck.IsIPPort(tbxSAPort.Text), e);
        }

        private void ValidatingDoubleJustOneDec(object sender, CancelEventArgs e)
        {
            setTextBoxBackColor((TextBox)sender, ParasCheck.IsGoodFormat(((TextBox)sender).Text, CheckItem.DoubleOneDec).Success, e);
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in an invalid box. SelectAll lets the user type over the
        /// bad text.
        /// </summary>
        private void setTextBoxBackColor(TextBox control, bool status, CancelEventArgs e)
        {
            e.Cancel = !status;
            if (status)
            {
                control.BackColor = SystemColors.Window;
            }
            else
            {
                control.SelectAll();
                control.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// An HPGBIP selection needs a GPIB address; any other type needs an IP address.
        /// </summary>
        private void tbxSAip_Validating(object sender, CancelEventArgs e)
        {
            bool ok;
            if ((SAName)Enum.Parse(typeof(SAName), cbxRemote.SelectedItem.ToString()) == SAName.HPGBIP)
                ok = ParasCheck.IsGPIBAddress(tbxSAip.Text);
            else
                ok = ParasCheck.IsIPAddress(tbxSAip.Text);

            setTextBoxBackColor(tbxSAip, ok, e);
        }
        private void FormDeviceSetup_Shown(object sender, EventArgs e)
        {
            SASetting2UI();
        }

        /// <summary>
        /// Switches CurrentSAName only long enough to read the selected analyzer's stored address,
        /// then restores it, so devConfig's current analyzer changes only in SASetting4UI.
        /// </summary>
        private void cbxRemote_SelectedIndexChanged(object sender, EventArgs e)
        {
            SAName original = devConfig.CurrentSAName;
            devConfig.CurrentSAName = (SAName)Enum.Parse(typeof(SAName), cbxRemote.SelectedItem.ToString());
            tbxSAip.Text = devConfig.CurrentSA.SAAddress;
            devConfig.CurrentSAName = original;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources. KeyPreview lets ProcessDialogKey see Return and
        /// Escape, and checkPreap starts checked until SASetting2UI overwrites it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSASetup));
            this.pnlSASetting = new System.Windows.Forms.Panel();
            this.cbxRemote = new System.Windows.Forms.ComboBox();
            this.lblRemote = new System.Windows.Forms.Label();
            this.tbxVBW = new System.Windows.Forms.ComboBox();
            this.tbxRBW = new System.Windows.Forms.ComboBox();
            this.tbxATT = new System.Windows.Forms.ComboBox();
            this.tbxSpan = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tbxSAPort = new System.Windows.Forms.TextBox();
            this.tbxRefl = new System.Windows.Forms.TextBox();
            this.tbxSAip = new System.Windows.Forms.TextBox();
            this.tbxYcale = new System.Windows.Forms.TextBox();
            this.lblSAIP = new System.Windows.Forms.Label();
            this.tbxcenter = new System.Windows.Forms.TextBox();
            this.lblSAport = new System.Windows.Forms.Label();
            this.btnPing = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.checkPreap = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlSASetting.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSASetting
            // 
            resources.ApplyResources(this.pnlSASetting, "pnlSASetting");
            this.pnlSASetting.Controls.Add(this.cbxRemote);
            this.pnlSASetting.Controls.Add(this.lblRemote);
            this.pnlSASetting.Controls.Add(this.tbxVBW);
            this.pnlSASetting.Controls.Add(this.tbxRBW);
            this.pnlSASetting.Controls.Add(this.tbxATT);
            this.pnlSASetting.Controls.Add(this.tbxSpan);
            this.pnlSASetting.Controls.Add(this.label8);
            this.pnlSASetting.Controls.Add(this.label9);
            this.pnlSASetting.Controls.Add(this.label10);
            this.pnlSASetting.Controls.Add(this.label11);
            this.pnlSASetting.Controls.Add(this.label13);
            this.pnlSASetting.Controls.Add(this.tbxSAPort);
            this.pnlSASetting.Controls.Add(this.tbxRefl);
            this.pnlSASetting.Controls.Add(this.tbxSAip);
            this.pnlSASetting.Controls.Add(this.tbxYcale);
            this.pnlSASetting.Controls.Add(this.lblSAIP);
            this.pnlSASetting.Controls.Add(this.tbxcenter);
            this.pnlSASetting.Controls.Add(this.lblSAport);
            this.pnlSASetting.Controls.Add(this.btnPing);
            this.pnlSASetting.Controls.Add(this.label14);
            this.pnlSASetting.Controls.Add(this.checkPreap);
            this.pnlSASetting.Controls.Add(this.label15);
            this.pnlSASetting.Name = "pnlSASetting";
            // 
            // cbxRemote
            // 
            resources.ApplyResources(this.cbxRemote, "cbxRemote");
            this.cbxRemote.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRemote.FormattingEnabled = true;
            this.cbxRemote.Name = "cbxRemote";
            this.cbxRemote.SelectedIndexChanged += new System.EventHandler(this.cbxRemote_SelectedIndexChanged);
            // 
            // lblRemote
            // 
            resources.ApplyResources(this.lblRemote, "lblRemote");
            this.lblRemote.Name = "lblRemote";
            // 
            // tbxVBW
            // 
            resources.ApplyResources(this.tbxVBW, "tbxVBW");
            this.tbxVBW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tbxVBW.FormattingEnabled = true;
            this.tbxVBW.Items.AddRange(new object[] {
            resources.GetString("tbxVBW.Items"),
            resources.GetString("tbxVBW.Items1"),
            resources.GetString("tbxVBW.Items2"),
            resources.GetString("tbxVBW.Items3"),
            resources.GetString("tbxVBW.Items4"),
            resources.GetString("tbxVBW.Items5"),
            resources.GetString("tbxVBW.Items6"),
            resources.GetString("tbxVBW.Items7"),
            resources.GetString("tbxVBW.Items8"),
            resources.GetString("tbxVBW.Items9")});
            this.tbxVBW.Name = "tbxVBW";
            // 
            // tbxRBW
            // 
            resources.ApplyResources(this.tbxRBW, "tbxRBW");
            this.tbxRBW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tbxRBW.FormattingEnabled = true;
            this.tbxRBW.Items.AddRange(new object[] {
            resources.GetString("tbxRBW.Items"),
            resources.GetString("tbxRBW.Items1"),
            resources.GetString("tbxRBW.Items2"),
            resources.GetString("tbxRBW.Items3"),
            resources.GetString("tbxRBW.Items4"),
            resources.GetString("tbxRBW.Items5"),
            resources.GetString("tbxRBW.Items6"),
            resources.GetString("tbxRBW.Items7"),
            resources.GetString("tbxRBW.Items8"),
            resources.GetString("tbxRBW.Items9")});
            this.tbxRBW.Name = "tbxRBW";
            // 
            // tbxATT
            // 
            resources.ApplyResources(this.tbxATT, "tbxATT");
            this.tbxATT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tbxATT.FormattingEnabled = true;
            this.tbxATT.Items.AddRange(new object[] {
            resources.GetString("tbxATT.Items"),
            resources.GetString("tbxATT.Items1"),
            resources.GetString("tbxATT.Items2"),
            resources.GetString("tbxATT.Items3"),
            resources.GetString("tbxATT.Items4"),
            resources.GetString("tbxATT.Items5"),
            resources.GetString("tbxATT.Items6")});
            this.tbxATT.Name = "tbxATT";
            // 
            // tbxSpan
            // 
            resources.ApplyResources(this.tbxSpan, "tbxSpan");
            this.tbxSpan.Name = "tbxSpan";
            this.tbxSpan.Validating += new System.ComponentModel.CancelEventHandler(this.ValidatingDoubleJustOneDec);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // tbxSAPort
            // 
            resources.ApplyResources(this.tbxSAPort, "tbxSAPort");
            this.tbxSAPort.Name = "tbxSAPort";
            this.tbxSAPort.Validating += new System.ComponentModel.CancelEventHandler(this.tbxSAPort_Validating);
            // 
            // tbxRefl
            // 
            resources.ApplyResources(this.tbxRefl, "tbxRefl");
            this.tbxRefl.Name = "tbxRefl";
            this.tbxRefl.Validating += new System.ComponentModel.CancelEventHandler(this.ValidatingDoubleJustOneDec);
            // 
            // tbxSAip
            // 
            resources.ApplyResources(this.tbxSAip, "tbxSAip");
            this.tbxSAip.Name = "tbxSAip";
            this.tbxSAip.Enter += new System.EventHandler(this.tbxSAip_Enter);
            this.tbxSAip.Validating += new System.ComponentModel.CancelEventHandler(this.tbxSAip_Validating);
            // 
            // tbxYcale
            // 
            resources.ApplyResources(this.tbxYcale, "tbxYcale");
            this.tbxYcale.Name = "tbxYcale";
            this.tbxYcale.Validating += new System.ComponentModel.CancelEventHandler(this.ValidatingDoubleJustOneDec);
            // 
            // lblSAIP
            // 
            resources.ApplyResources(this.lblSAIP, "lblSAIP");
            this.lblSAIP.Name = "lblSAIP";
            // 
            // tbxcenter
            // 
            resources.ApplyResources(this.tbxcenter, "tbxcenter");
            this.tbxcenter.Name = "tbxcenter";
            this.tbxcenter.Validating += new System.ComponentModel.CancelEventHandler(this.ValidatingDoubleJustOneDec);
            // 
            // lblSAport
            // 
            resources.ApplyResources(this.lblSAport, "lblSAport");
            this.lblSAport.Name = "lblSAport";
            // 
            // btnPing
            // 
            resources.ApplyResources(this.btnPing, "btnPing");
            this.btnPing.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnPing.Name = "btnPing";
            this.btnPing.UseVisualStyleBackColor = true;
            this.btnPing.Click += new System.EventHandler(this.btnPing_Click);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // checkPreap
            // 
            resources.ApplyResources(this.checkPreap, "checkPreap");
            this.checkPreap.Checked = true;
            this.checkPreap.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkPreap.Name = "checkPreap";
            this.checkPreap.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel6.Controls.Add(this.panel5);
            this.panel6.Controls.Add(this.btnOK);
            this.panel6.Name = "panel6";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(23)))));
            this.panel5.Name = "panel5";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormSASetup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.pnlSASetting);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "FormSASetup";
            this.Shown += new System.EventHandler(this.FormDeviceSetup_Shown);
            this.pnlSASetting.ResumeLayout(false);
            this.pnlSASetting.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }


}
