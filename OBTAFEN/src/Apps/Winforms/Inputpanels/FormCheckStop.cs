/*
 * A borderless modal question with no handlers of its own: each button carries its DialogResult,
 * so ShowDialog returns Yes or No directly, and Enter and Escape both answer No because btnNo is
 * both accept and cancel button.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Asks whether the long-term test supervisor may close while its test runs: Yes lets it
    /// close, No keeps it open (the caller then stops the test). It needs no configuration, so
    /// the supervisor (PIMDaemon) shows it as it is.
    /// </summary>
    public class FormCheckStop : Form
    {
        private Panel pnlWork;
        private Label lblQuestion;
        private Button btnYes;
        private Button btnNo;

        public FormCheckStop()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCheckStop));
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
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(84, 80);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(90, 32);
            resources.ApplyResources(this.btnYes, "btnYes");
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(186, 80);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(90, 32);
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.UseVisualStyleBackColor = true;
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
            // FormCheckStop
            // 
            this.AcceptButton = this.btnNo;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnNo;
            this.ClientSize = new Size(364, 128);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormCheckStop";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
