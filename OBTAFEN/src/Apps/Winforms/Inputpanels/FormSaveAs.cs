/*
 * A save-as dialog that takes a profile name, appends ".xml" and asks the main form to save under
 * PROFILESROOT. A name that already exists shows a message and reveals an Overwrite button.
 * Overwrite copies the old file to a temp file, deletes it, saves, and copies it back if anything
 * fails. Enter triggers OK, Esc closes, and any other key hides Overwrite again, so Overwrite only
 * applies to a name that OK has just checked. The form also closes when it loses activation.
 */
using System;
using System.IO;
using System.Windows.Forms;

using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormSaveAs : FormBase
    {
        private FormMain mainForm;

        public FormSaveAs(FormMain form)
        {
            this.InitializeComponent();

            this.lblTips.Text = "";

            this.mainForm = form;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in order: empty name, then existing file, then invalid name. A name
            // that exists is reported as existing before its validity is checked.
            if (tbxCustomerConfig.Text.Trim() == string.Empty)
            {
                lblTips.Text = ResFromStr("FileNameIsNull");

                return;
            }

            string profileName = tbxCustomerConfig.Text.Trim() + ".xml";

            // This file already exsisted.

            if (File.Exists(SetupManager.sm.PROFILESROOT + @"\" + profileName))
            {
                lblTips.Text = ResFromStr("FileNameIsExist");

                this.btnOverwrite.Visible = true;

                return;
            }

            // The form closes only after a valid name is handed to a non-null main form. With no
            // main form the click does nothing.
            if (ParasCheck.IsFileName(profileName))
            {
                if (mainForm != null)
                {
                    mainForm.SaveAs(profileName);

                    this.Close();
                }
            }
            else
            {
                lblTips.Text = ResFromStr("FileNameIsInvalid");
            }
        }

        private void btnOverwrite_Click(object sender, EventArgs e)
        {
            if (mainForm != null)
            {
                string profileName = tbxCustomerConfig.Text.Trim() + ".xml";

                string fileName = SetupManager.sm.PROFILESROOT + @"\" + profileName;
                // The deleted flag separates a failure before the delete, when the original is
                // still in place, from one after it, when it must be copied back.
                string backupName = null;
                bool deleted = false;
                try
                {
                    // The old file is copied aside and deleted before saving. Any failure is logged,
                    // the old file is put back, and the form stays open.
                    backupName = Path.GetTempFileName();
                    // GetTempFileName already creates an empty file, so the copy has to overwrite
                    // it.
                    File.Copy(fileName, backupName, true);

                    File.Delete(fileName);
                    deleted = true;

                    mainForm.SaveAs(profileName);

                    File.Delete(backupName);

                    this.Close();
                }
                catch (Exception ex)
                {
                    log.Error(ex);

                    if (deleted)
                    {
                        try
                        {
                            File.Copy(backupName, fileName, true);
                            File.Delete(backupName);
                        }
                        catch (Exception restoreEx)
                        {
                            log.Error(restoreEx);
                        }
                    }
                }
            }
        }

        private void tbxCustomerConfig_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar) == '\r')
            {
                btnOK.PerformClick();
            }
            else if ((e.KeyChar) == (char)27)
            {
                this.Close();
            }
            else
            {
                // Any edit to the name hides Overwrite, so OK must check the new name first.
                this.btnOverwrite.Visible = false;
            }
        }

        private void FormSaveAs_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Focusing the name box clears the last message and the Overwrite button.
        /// </summary>
        private void tbxCustomerConfig_Enter(object sender, EventArgs e)
        {
            this.lblTips.Text = "";
            this.btnOverwrite.Visible = false;
        }

    }
}
