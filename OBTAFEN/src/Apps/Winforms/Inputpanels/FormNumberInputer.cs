/*
 * Pop-up editor for the alarm limit: the constructor fills it from appConfig.AlarmLevel, and Enter
 * runs OKMe, which checks the text, stores the new level, asks the main window to redraw the limit
 * and closes. Escape, a successful Enter or losing focus all close the form.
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
    /// Pop-up above the Limit button to enter the alarm limit, in the power unit shown. Enter
    /// takes a value with at most one decimal and draws the new limit line; Escape or clicking
    /// elsewhere closes it unchanged.
    /// </summary>
    public class FormNumberInputer : FormBase
    {
        private FormMain frmMain;
        private Panel pnlWork;
        private Label lblName;
        private TextBox tbxValue;
        private Label lblUnit;
        private Label lblTips;

        public FormNumberInputer(Button sender, FormMain frmMain)
        {
            this.InitializeComponent();
            this.frmMain = frmMain;
            // Matches the width of the button it pops up from; the position is left to the caller,
            // as StartPosition is Manual.
            this.Width = sender.Width;

            this.lblName.Text = ResFromStr("Limit");
            this.lblUnit.Text = devConfig.PowerUnit.ToString();
            this.tbxValue.Text = appConfig.AlarmLevel.ToString("0.0", CultureInfo.InvariantCulture);
            this.lblTips.Text = "";
        }

        private void OKMe()
        {
            string text = this.tbxValue.Text.Trim();
            CheckMessage check = ParasCheck.IsGoodFormat(text, CheckItem.dBm);
            // On a bad entry the message stays in red and the whole text is selected, so the next
            // keystroke replaces it.
            if (!check.Success)
            {
                this.lblTips.Text = check.Message;
                this.tbxValue.SelectAll();
                return;
            }
            // The invariant culture keeps the decimal point a dot, as in the text the constructor
            // wrote; the level is stored before UpdateLimit is called.
            appConfig.AlarmLevel = double.Parse(text, CultureInfo.InvariantCulture);
            this.frmMain.UpdateLimit();
            this.Close();
        }

        private void tbxValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 13 is Enter and 27 Escape; marking them handled keeps the text box from taking them
            // as input. Any other key clears an earlier error tip.
            if (e.KeyChar == (char)13)
            {
                e.Handled = true;
                this.OKMe();
            }
            else if (e.KeyChar == (char)27)
            {
                e.Handled = true;
                this.Close();
            }
            else
            {
                this.lblTips.Text = "";
            }
        }

        private void FormNumberInputer_Shown(object sender, EventArgs e)
        {
            this.tbxValue.Focus();
            // Selecting all on showing lets the user type over the old limit at once.
            this.tbxValue.SelectAll();
        }

        private void FormNumberInputer_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.lblName = new Label();
            this.tbxValue = new TextBox();
            this.lblUnit = new Label();
            this.lblTips = new Label();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Dock = DockStyle.Top;
            this.lblName.Height = 28;
            this.lblName.Name = "lblName";
            this.lblName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tbxValue
            // 
            this.tbxValue.Location = new Point(6, 34);
            this.tbxValue.Name = "tbxValue";
            this.tbxValue.Width = 58;
            this.tbxValue.KeyPress += new KeyPressEventHandler(this.tbxValue_KeyPress);
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            this.lblUnit.Font = new Font("Arial", 10F);
            this.lblUnit.Location = new Point(66, 37);
            this.lblUnit.Name = "lblUnit";
            // 
            // lblTips
            // 
            this.lblTips.Dock = DockStyle.Bottom;
            this.lblTips.Font = new Font("Arial", 9F);
            this.lblTips.ForeColor = Color.Red;
            this.lblTips.Height = 48;
            this.lblTips.Name = "lblTips";
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.tbxValue);
            this.pnlWork.Controls.Add(this.lblUnit);
            this.pnlWork.Controls.Add(this.lblTips);
            this.pnlWork.Controls.Add(this.lblName);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormNumberInputer
            // 
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.ClientSize = new Size(140, 116);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormNumberInputer";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Deactivate += new EventHandler(this.FormNumberInputer_Deactivate);
            this.Shown += new EventHandler(this.FormNumberInputer_Shown);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
