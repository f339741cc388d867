/*
 * Yes closes the question and then calls the main window's Reset; No or losing focus just closes
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Asks before the configuration goes back to the shipped defaults; Yes resets it and
    /// initialises the devices again, No or clicking elsewhere leaves it.
    /// </summary>
    public class FormReset : FormBase
    {
        private FormMain mainForm;
        private Panel pnlWork;
        private Label lblQuestion;
        private Button btnYes;
        private Button btnNo;

        public FormReset(FormMain form)
        {
            this.InitializeComponent();
            this.mainForm = form;
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            this.Close();
            this.mainForm.Reset();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormReset_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Texts of the question and buttons come from this form's own resources through
        /// ApplyResources; AcceptButton and CancelButton are both No, so neither Enter nor Escape
        /// can trigger a reset.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormReset));
            this.pnlWork = new Panel();
            this.lblQuestion = new Label();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.Location = new Point(12, 12);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new Size(336, 56);
            resources.ApplyResources(this.lblQuestion, "lblQuestion");
            this.lblQuestion.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnYes
            // 
            this.btnYes.Location = new Point(84, 80);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(90, 32);
            resources.ApplyResources(this.btnYes, "btnYes");
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.Location = new Point(186, 80);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(90, 32);
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lblQuestion);
            this.pnlWork.Controls.Add(this.btnYes);
            this.pnlWork.Controls.Add(this.btnNo);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormReset
            // 
            this.AcceptButton = this.btnNo;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnNo;
            this.ClientSize = new Size(364, 128);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormReset";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.Deactivate += new EventHandler(this.FormReset_Deactivate);
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
