/*
 * Fills the list with the file names found in the profiles folder and picks the first; Recall, a
 * double-click or Enter close the form and hand the chosen name to the main window, while Delete
 * asks first, removes the file and reloads the list. Losing focus closes the form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Lists the saved profiles (Configs\Profiles\*.xml). Recall makes the chosen one the
    /// configuration and initialises the devices again; Delete removes its file after asking.
    /// </summary>
    public class FormRecall : FormBase
    {
        private FormMain mainForm;
        private Panel pnlWork;
        private ListBox lbxProfiles;
        private Button btnRecall;
        private Button btnDelete;
        private Label lblTips;

        public FormRecall(FormMain form)
        {
            this.InitializeComponent();
            this.mainForm = form;
            this.lblTips.Text = "";
            this.LoadProfiles();
        }

        private void LoadProfiles()
        {
            this.lbxProfiles.Items.Clear();
            // Only file names are listed; the folder is joined back on when a file is deleted.
            foreach (string file in Directory.GetFiles(SetupManager.sm.PROFILESROOT, "*.xml"))
                this.lbxProfiles.Items.Add(Path.GetFileName(file));
            // Selecting the first entry lets Recall work without a pick; an empty folder leaves
            // nothing selected, and the buttons then only show the tip.
            if (this.lbxProfiles.Items.Count > 0)
                this.lbxProfiles.SelectedIndex = 0;
        }

        private void btnRecall_Click(object sender, EventArgs e)
        {
            if (this.lbxProfiles.SelectedItem == null)
            {
                this.lblTips.Text = ResFromStr("SelectFile");
                return;
            }
            string profileName = this.lbxProfiles.SelectedItem.ToString();
            // The form is closed before the recall runs, so the main window does its work with the
            // pop-up gone.
            this.Close();
            this.mainForm.Recall(profileName);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.lbxProfiles.SelectedItem == null)
            {
                this.lblTips.Text = ResFromStr("SelectFile");
                return;
            }
            string profileName = this.lbxProfiles.SelectedItem.ToString();
            // The question box takes the focus; this form stays open meanwhile.
            this.Deactivate -= new EventHandler(this.FormRecall_Deactivate);
            DialogResult answer = FormMsgBox.Show(string.Format(ResFromStr("DeleteFile"), profileName), ResStr("Msg_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, this);
            this.Deactivate += new EventHandler(this.FormRecall_Deactivate);
            // Deactivate is hooked up again only after the answer, so clicking elsewhere later
            // still closes the form.
            if (answer == DialogResult.Yes)
            {
                try
                {
                    File.Delete(Path.Combine(SetupManager.sm.PROFILESROOT, profileName));
                }
                catch (Exception ex)
                {
                    // A file that cannot be removed is only logged; the list is reloaded either
                    // way and shows what is really in the folder.
                    log.Error(ex);
                }
                this.LoadProfiles();
            }
            // Takes the focus back from the closed question box so this form is the active one
            // again.
            this.Activate();
        }

        private void lbxProfiles_DoubleClick(object sender, EventArgs e)
        {
            this.btnRecall.PerformClick();
        }

        private void lbxProfiles_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
                this.btnRecall.PerformClick();
            else if (e.KeyChar == (char)27)
                this.Close();
        }

        private void FormRecall_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.lbxProfiles = new ListBox();
            this.btnRecall = new Button();
            this.btnDelete = new Button();
            this.lblTips = new Label();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbxProfiles
            // 
            this.lbxProfiles.IntegralHeight = false;
            this.lbxProfiles.Location = new Point(12, 12);
            this.lbxProfiles.Name = "lbxProfiles";
            this.lbxProfiles.Size = new Size(256, 196);
            this.lbxProfiles.DoubleClick += new EventHandler(this.lbxProfiles_DoubleClick);
            this.lbxProfiles.KeyPress += new KeyPressEventHandler(this.lbxProfiles_KeyPress);
            // 
            // btnRecall
            // 
            this.btnRecall.Location = new Point(280, 12);
            this.btnRecall.Name = "btnRecall";
            this.btnRecall.Size = new Size(96, 32);
            this.btnRecall.Text = ResFromStr("Recall");
            this.btnRecall.UseVisualStyleBackColor = true;
            this.btnRecall.Click += new EventHandler(this.btnRecall_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new Point(280, 56);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(96, 32);
            this.btnDelete.Text = ResFromStr("Delete");
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // lblTips
            // 
            this.lblTips.Font = new Font("Arial", 9F);
            this.lblTips.ForeColor = Color.Red;
            this.lblTips.Location = new Point(12, 214);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new Size(364, 20);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lbxProfiles);
            this.pnlWork.Controls.Add(this.btnRecall);
            this.pnlWork.Controls.Add(this.btnDelete);
            this.pnlWork.Controls.Add(this.lblTips);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormRecall
            // 
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.ClientSize = new Size(392, 244);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormRecall";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.Deactivate += new EventHandler(this.FormRecall_Deactivate);
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
