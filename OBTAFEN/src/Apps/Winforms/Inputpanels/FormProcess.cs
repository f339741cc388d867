/*
 * Shows a topmost form with a grey panel holding a marquee progress bar and a caption label, whose
 * text callers set through SetProcessName; sizes and positions come from the form's resources.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Class OBTAFEN.Apps.Winforms.Inputpanels.FormProcess. 
    /// </summary>
    public class FormProcess : OBTAFEN.Apps.Winforms.Main.FormBase
    {
        private IContainer components;
        private Label labProcessName;
        private ProgressBar waitProgressBar;
        private Panel pnlName;

        public FormProcess()
        {
            InitializeComponent();
        }

        public void SetProcessName(string value)
        {
            this.labProcessName.Text = value;
        }

        protected override void Dispose(bool disposing)
        {
            // Skips the container when Dispose runs from a finalizer, where only unmanaged cleanup
            // applies.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormProcess));
            this.labProcessName = new Label();
            this.waitProgressBar = new ProgressBar();
            this.pnlName = new Panel();
            this.pnlName.SuspendLayout();
            this.SuspendLayout();
            // 
            // labProcessName
            // 
            resources.ApplyResources(this.labProcessName, "labProcessName");
            this.labProcessName.BackColor = Color.Transparent;
            this.labProcessName.Name = "labProcessName";
            this.labProcessName.UseWaitCursor = true;
            // 
            // waitProgressBar
            // 
            resources.ApplyResources(this.waitProgressBar, "waitProgressBar");
            this.waitProgressBar.Name = "waitProgressBar";
            this.waitProgressBar.Style = ProgressBarStyle.Marquee;
            this.waitProgressBar.UseWaitCursor = true;
            // 
            // pnlName
            // 
            this.pnlName.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlName.Controls.Add(this.waitProgressBar);
            this.pnlName.Controls.Add(this.labProcessName);
            resources.ApplyResources(this.pnlName, "pnlName");
            this.pnlName.Name = "pnlName";
            // 
            // FormProcess
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pnlName);
            this.Name = "FormProcess";
            this.TopMost = true;
            this.pnlName.ResumeLayout(false);
            this.pnlName.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
