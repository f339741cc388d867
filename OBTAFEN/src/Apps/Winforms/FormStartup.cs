using System;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms
{
    /// <summary>
    /// Splash shown at start while the main window scans for devices and initialises the one it
    /// finds. It closes on WM_INITIALIZED from the main window (lParam 300: a device initialised,
    /// 80: several found, the user picks one), which also marks the devices as scanned, or when the
    /// main window's tasks have ended without it (nothing found, or the initialisation failed).
    /// </summary>
    public class FormStartup : FormBase
    {
        private const int WM_INITIALIZED = 1049;

        private Label lblTitle;
        private Label lblInfo;
        private ProgressBar pbrWait;
        private Timer tmrTask;
        private bool isClosing;

        public FormStartup()
        {
            this.InitializeComponent();
            this.lblTitle.Text = ResStr("Main_Title");
        }

        private void FormStartup_Shown(object sender, EventArgs e)
        {
            Program.MainForm.ScaningDeviceWhenLoad();
            this.tmrTask.Start();
        }

        /// <summary>
        /// The worker ends only after its last report has reached the main window, and the main
        /// window starts the initialisation from the scan's report, so an ended worker means the
        /// main window runs nothing more. The close is queued behind any WM_INITIALIZED already
        /// posted, which then wins.
        /// </summary>
        private void tmrTask_Tick(object sender, EventArgs e)
        {
            if (runningWorker != null && !runningWorker.IsAlive)
            {
                this.tmrTask.Stop();
                this.BeginInvoke(new Action(this.CloseStartup));
            }
        }

        private void CloseStartup()
        {
            if (this.isClosing)
                return;
            this.isClosing = true;
            this.tmrTask.Stop();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_INITIALIZED)
            {
                Program.MainForm.AreDevsScanned = true;
                this.CloseStartup();
                return;
            }
            base.WndProc(ref m);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lblInfo = new Label();
            this.pbrWait = new ProgressBar();
            this.tmrTask = new Timer();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Font = new Font("Arial", 20F, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.Gold;
            this.lblTitle.Height = 90;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblInfo
            // 
            this.lblInfo.Dock = DockStyle.Top;
            this.lblInfo.Font = new Font("Arial", 12F);
            this.lblInfo.ForeColor = Color.FromArgb(224, 224, 224);
            this.lblInfo.Height = 40;
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Text = "Searching for PIM analysers ...";
            this.lblInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pbrWait
            // 
            this.pbrWait.Location = new Point(40, 150);
            this.pbrWait.Name = "pbrWait";
            this.pbrWait.Size = new Size(340, 18);
            this.pbrWait.Style = ProgressBarStyle.Marquee;
            // 
            // tmrTask
            // 
            this.tmrTask.Interval = 100;
            this.tmrTask.Tick += new EventHandler(this.tmrTask_Tick);
            // 
            // FormStartup
            // 
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.ClientSize = new Size(420, 200);
            this.Controls.Add(this.pbrWait);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormStartup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "WELTEZO";
            this.Shown += new EventHandler(this.FormStartup_Shown);
            this.ResumeLayout(false);
        }
    }
}
