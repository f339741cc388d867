/*
 * Serves account tasks over the shared configuration. Each button looks up the account again from
 * the trimmed user name via FindUser before acting. Login checks the password, makes the account
 * the operator, notifies the main form and closes. Password change, add, remove and update edit
 * appConfig.Users and call sm.Save immediately, reporting the outcome in the red tip line. Rights
 * and the add, remove and update buttons depend on the operator being admin when the form opens.
 * Escape and loss of focus also close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Log in as one of the configured accounts, or change an account's password with its old
    /// one. Logged in as the administrator ("Admin") one also adds and removes accounts and sets
    /// which panels an account may use; the program's own account and the operator logged in
    /// cannot be removed. Account changes are saved with the configuration at once.
    /// </summary>
    public class FormLogin : FormBase
    {
        /// <summary>
        /// Receives UpdateUserLogin after a successful login.
        /// </summary>
        private FormMain mainForm;
        private Panel pnlWork;
        private Label lblUser;
        private TextBox tbxUser;
        private Label lblPassword;
        private TextBox tbxPassword;
        private Label lblNewPassword;
        private TextBox tbxNewPassword;
        private GroupBox grpRights;
        private CheckBox chkIMOrder;
        private CheckBox chkFreq;
        private CheckBox chkBand;
        private CheckBox chkTXOutput;
        private CheckBox chkTXOffset;
        private CheckBox chkRXOffset;
        private CheckBox chkLoadReport;
        private CheckBox chkSaveReport;
        private Button btnLogin;
        private Button btnChangePasswd;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnUpdate;
        private Label lblTips;

        public FormLogin(FormMain form)
        {
            this.InitializeComponent();
            this.mainForm = form;

            // Evaluated once in the constructor. A login closes the form, so a new operator's
            // admin status only applies the next time the form opens.
            bool isAdmin = appConfig.Users.Oper.IsAdmin;
            this.grpRights.Enabled = isAdmin;
            this.btnAdd.Enabled = isAdmin;
            this.btnRemove.Enabled = isAdmin;
            this.btnUpdate.Enabled = isAdmin;
            this.lblTips.Text = "";
        }

        /// <summary>
        /// The name is trimmed and the first account whose IsSameUserName accepts it is returned.
        /// The result is null when none does, since List.Find returns the default.
        /// </summary>
        private User FindUser()
        {
            string name = this.tbxUser.Text.Trim();
            return appConfig.Users.All.Find(x => x.IsSameUserName(name));
        }

        private void ShowTips(string key)
        {
            // The resource text is a format string. {0} becomes the trimmed user name, so the tip
            // names the account it refers to.
            this.lblTips.Text = string.Format(ResFromStr(key), this.tbxUser.Text.Trim());
        }

        /// <summary>
        /// Eight checkboxes map one-to-one onto the eight rights flags, and RightsFromUI mirrors
        /// this mapping in the other direction.
        /// </summary>
        private void RightsToUI(User user)
        {
            this.chkIMOrder.Checked = user.IsIMOrderEnable;
            this.chkFreq.Checked = user.IsFreqEnable;
            this.chkBand.Checked = user.IsBandEnable;
            this.chkTXOutput.Checked = user.IsTXOutputEnable;
            this.chkTXOffset.Checked = user.IsTXOffsetEnable;
            this.chkRXOffset.Checked = user.IsRXOffsetEnable;
            this.chkLoadReport.Checked = user.IsLoadReportEnable;
            this.chkSaveReport.Checked = user.IsSaveReportEnable;
        }

        private void RightsFromUI(User user)
        {
            user.IsIMOrderEnable = this.chkIMOrder.Checked;
            user.IsFreqEnable = this.chkFreq.Checked;
            user.IsBandEnable = this.chkBand.Checked;
            user.IsTXOutputEnable = this.chkTXOutput.Checked;
            user.IsTXOffsetEnable = this.chkTXOffset.Checked;
            user.IsRXOffsetEnable = this.chkRXOffset.Checked;
            user.IsLoadReportEnable = this.chkLoadReport.Checked;
            user.IsSaveReportEnable = this.chkSaveReport.Checked;
        }

        private void tbxUser_TextChanged(object sender, EventArgs e)
        {
            // A known name loads its rights into the checkboxes. An unknown name leaves them as
            // they were, so Add may take rights left over from the last matched account.
            User user = this.FindUser();
            if (user != null)
                this.RightsToUI(user);
            this.lblTips.Text = "";
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            User user = this.FindUser();
            if (user == null)
            {
                this.ShowTips("UserNotExist");
                return;
            }
            // The password is compared exactly and untrimmed, while the name is trimmed.
            if (user.Password != this.tbxPassword.Text)
            {
                this.ShowTips("LoginFailed");
                return;
            }
            // Login only switches the operator in memory and saves nothing.
            appConfig.Users.Oper = user;
            this.mainForm.UpdateUserLogin();
            this.Close();
        }

        private void btnChangePasswd_Click(object sender, EventArgs e)
        {
            User user = this.FindUser();
            if (user == null)
            {
                this.ShowTips("UserNotExist");
                return;
            }
            // Fails on a wrong old password or an empty new one. The new password is stored as
            // typed, spaces included.
            if (user.Password != this.tbxPassword.Text || this.tbxNewPassword.Text.Length == 0)
            {
                this.ShowTips("ChangePasswdFailed");
                return;
            }
            user.Password = this.tbxNewPassword.Text;
            // sm.Save persists the whole configuration, not just this account.
            sm.Save();
            this.ShowTips("ChangePasswdSucceed");
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = this.tbxUser.Text.Trim();
            // Rejects an empty trimmed name or one FindUser already matches. The password is taken
            // as typed and may be empty.
            if (name.Length == 0 || this.FindUser() != null)
            {
                this.ShowTips("AddUserFailed");
                return;
            }
            User user = new User();
            user.UserName = name;
            user.Password = this.tbxPassword.Text;
            this.RightsFromUI(user);
            appConfig.Users.All.Add(user);
            sm.Save();
            this.ShowTips("AddUserSucceed");
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            User user = this.FindUser();
            if (user == null)
            {
                this.ShowTips("UserNotExist");
                return;
            }
            // Comparison is by reference, against the program's own account and the current
            // operator.
            if (user == appConfig.Users.OBTAFEN || user == appConfig.Users.Oper)
            {
                this.ShowTips("RmvUserFailed");
                return;
            }
            appConfig.Users.All.Remove(user);
            sm.Save();
            this.ShowTips("RmvUserSucceed");
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            User user = this.FindUser();
            if (user == null)
            {
                this.ShowTips("UserNotExist");
                return;
            }
            // Update checks no password; its availability rests on btnUpdate.Enabled set in the
            // constructor.
            this.RightsFromUI(user);
            sm.Save();
            this.ShowTips("UpdateUserSucceed");
        }

        private void FormLogin_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches the form even while a text box has focus.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void FormLogin_Deactivate(object sender, EventArgs e)
        {
            // Closing on Deactivate makes the form behave like a popup: clicking elsewhere
            // discards it along with any tip shown.
            this.Close();
        }

        private Label NewLabel(string text, int top)
        {
            Label lbl = new Label();
            lbl.Location = new Point(12, top);
            lbl.Size = new Size(130, 26);
            lbl.Text = text;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            return lbl;
        }

        private TextBox NewTextBox(int top, bool isPassword)
        {
            TextBox tbx = new TextBox();
            tbx.Location = new Point(146, top);
            tbx.UseSystemPasswordChar = isPassword;
            tbx.Width = 230;
            return tbx;
        }

        /// <summary>
        /// Rights lie in two columns 180 pixels apart and rows 28 pixels apart. For example, column
        /// 1, row 3 lands at (190, 108). The checkbox is added to grpRights here, so grpRights must
        /// exist before any call.
        /// </summary>
        private CheckBox NewRight(string text, int column, int row)
        {
            CheckBox chk = new CheckBox();
            chk.Location = new Point(10 + column * 180, 24 + row * 28);
            chk.Size = new Size(176, 26);
            chk.Text = text;
            this.grpRights.Controls.Add(chk);
            return chk;
        }

        private Button NewButton(string text, int left, int top, EventHandler click)
        {
            Button btn = new Button();
            btn.Location = new Point(left, top);
            btn.Size = new Size(176, 32);
            btn.Text = text;
            btn.UseVisualStyleBackColor = true;
            btn.Click += click;
            return btn;
        }

        /// <summary>
        /// AcceptButton is btnLogin, so Enter attempts a login from any field.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.grpRights = new GroupBox();
            this.pnlWork.SuspendLayout();
            this.grpRights.SuspendLayout();
            this.SuspendLayout();

            this.lblUser = this.NewLabel(ResFromStr("User"), 14);
            this.tbxUser = this.NewTextBox(12, false);
            this.tbxUser.TextChanged += new EventHandler(this.tbxUser_TextChanged);
            this.lblPassword = this.NewLabel(ResFromStr("Password"), 48);
            this.tbxPassword = this.NewTextBox(46, true);
            this.lblNewPassword = this.NewLabel(ResFromStr("NewPassword"), 82);
            this.tbxNewPassword = this.NewTextBox(80, true);
            // 
            // grpRights
            // 
            this.grpRights.Location = new Point(12, 116);
            this.grpRights.Size = new Size(370, 144);
            this.grpRights.Text = ResFromStr("Rights");
            this.chkIMOrder = this.NewRight(ResFromStr("IMOrder"), 0, 0);
            this.chkFreq = this.NewRight(ResFromStr("Freq"), 1, 0);
            this.chkBand = this.NewRight(ResFromStr("Band"), 0, 1);
            this.chkTXOutput = this.NewRight(ResFromStr("TXOutput"), 1, 1);
            this.chkTXOffset = this.NewRight(ResFromStr("TXOffset"), 0, 2);
            this.chkRXOffset = this.NewRight(ResFromStr("RXOffset"), 1, 2);
            this.chkLoadReport = this.NewRight(ResFromStr("LoadReport"), 0, 3);
            this.chkSaveReport = this.NewRight(ResFromStr("SaveReport"), 1, 3);

            this.btnLogin = this.NewButton(ResFromStr("Login"), 12, 270, new EventHandler(this.btnLogin_Click));
            this.btnChangePasswd = this.NewButton(ResFromStr("ChangePasswd"), 206, 270, new EventHandler(this.btnChangePasswd_Click));
            this.btnAdd = this.NewButton(ResFromStr("AddUser"), 12, 308, new EventHandler(this.btnAdd_Click));
            this.btnRemove = this.NewButton(ResFromStr("RmvUser"), 206, 308, new EventHandler(this.btnRemove_Click));
            this.btnUpdate = this.NewButton(ResFromStr("UpdateUser"), 12, 346, new EventHandler(this.btnUpdate_Click));
            // 
            // lblTips
            // 
            this.lblTips = new Label();
            this.lblTips.Font = new Font("Arial", 9F);
            this.lblTips.ForeColor = Color.Red;
            this.lblTips.Location = new Point(12, 386);
            this.lblTips.Size = new Size(370, 20);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.AddRange(new Control[] {
                this.lblUser, this.tbxUser, this.lblPassword, this.tbxPassword, this.lblNewPassword, this.tbxNewPassword,
                this.grpRights, this.btnLogin, this.btnChangePasswd, this.btnAdd, this.btnRemove, this.btnUpdate, this.lblTips });
            this.pnlWork.Dock = DockStyle.Fill;
            // 
            // FormLogin
            // 
            this.AcceptButton = this.btnLogin;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.ClientSize = new Size(398, 416);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 11F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormLogin";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.Deactivate += new EventHandler(this.FormLogin_Deactivate);
            this.KeyDown += new KeyEventHandler(this.FormLogin_KeyDown);
            this.grpRights.ResumeLayout(false);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
