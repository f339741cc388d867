using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace OBTAFEN.Apps.Winforms.Main
{
    /// <summary>
    /// Base of a module window: a head bar, a work area and a foot bar, the task the module runs,
    /// the parameters of its measurement and the chart colours.
    /// </summary>
    public class FormModule : FormBase
    {
        protected Panel pnlContainer;
        protected Panel pnlHead;
        protected Label lblModuleName;
        protected Panel pnlBodyPad;
        protected Panel pnlBody;
        protected Panel pnlWork;
        protected Panel pnlFoot;
        protected Panel pnlFootPad;

        /// <summary>
        /// Parameters of the measurement: those of the sweep started last; before a sweep the
        /// carrier powers of the current settings.
        /// </summary>
        internal ParamOfPIM pim;

        public FormModule()
        {
            this.InitializeComponent();

            // Before a sweep the carrier powers are those of the current settings: the dBc levels
            // are taken against them.
            this.pim = new ParamOfPIM();
            SweepParameter para = this.sm.GetCurrentSweepPara();
            if (para != null)
            {
                this.pim.P1 = para.P1;
                this.pim.P2 = para.P2;
            }
        }

        /// <summary>
        /// The task started last (from any window); it tells whether the engine is busy.
        /// </summary>
        internal Task task
        {
            get { return runningTask; }
        }

        /// <summary>
        /// Chart colours for the screen: light text and lines on the dark window.
        /// </summary>
        internal void SetOptions(MChart.MChart chart)
        {
            this.SetChartColors(chart, Color.FromArgb(64, 64, 64), Color.Black, Color.DimGray, Color.FromArgb(224, 224, 224));
        }

        /// <summary>
        /// Chart colours for printing: black text and grey lines on white.
        /// </summary>
        internal void SetOptionsForPrinter(MChart.MChart chart)
        {
            this.SetChartColors(chart, Color.White, Color.White, Color.Silver, Color.Black);
        }

        private void SetChartColors(MChart.MChart chart, Color back, Color gridBack, Color gridLine, Color text)
        {
            chart.BackColor = back;
            // Every layer first, then the grid, which differs from the other layers.
            chart.layerBackColor = back;
            chart.layerMarginColor = back;
            chart.layerPaddingColor = back;
            chart.layerBorderColor = back;
            chart.layerForeColor = text;
            chart.gridBackColor = gridBack;
            chart.gridMarginColor = back;
            chart.gridPaddingColor = back;
            chart.gridBorderLineColor = text;
            chart.gridLineColor = gridLine;
            chart.titleForeColor = text;
            chart.xlabelColor = text;
            chart.ylabelColor = text;
            chart.xTitleForeColor = text;
            chart.yTitleForeColor = text;
            chart.xAixsLineColor = text;
            chart.yAixsLineColor = text;
            // A chart starts with drawing suspended; from here on it is drawn with these colours.
            chart.resumeDraw(true);
        }

        /// <summary>
        /// Head (name, pad strip) at the top, foot (pad strip) at the bottom, the work area
        /// filling the rest; the module adds its own controls to pnlHead, pnlWork and pnlFoot.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContainer = new Panel();
            this.pnlHead = new Panel();
            this.lblModuleName = new Label();
            this.pnlBodyPad = new Panel();
            this.pnlBody = new Panel();
            this.pnlWork = new Panel();
            this.pnlFoot = new Panel();
            this.pnlFootPad = new Panel();
            this.pnlContainer.SuspendLayout();
            this.pnlHead.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblModuleName
            // 
            this.lblModuleName.AutoSize = true;
            this.lblModuleName.Dock = DockStyle.Left;
            this.lblModuleName.TextAlign = ContentAlignment.MiddleLeft;
            this.lblModuleName.Name = "lblModuleName";
            // 
            // pnlBodyPad
            // 
            this.pnlBodyPad.Dock = DockStyle.Bottom;
            this.pnlBodyPad.Height = 6;
            this.pnlBodyPad.Name = "pnlBodyPad";
            // 
            // pnlHead
            // 
            this.pnlHead.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlHead.Controls.Add(this.lblModuleName);
            this.pnlHead.Controls.Add(this.pnlBodyPad);
            this.pnlHead.Dock = DockStyle.Top;
            this.pnlHead.Height = 56;
            this.pnlHead.Name = "pnlHead";
            // 
            // pnlWork
            // 
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.pnlWork);
            this.pnlBody.Dock = DockStyle.Fill;
            this.pnlBody.Name = "pnlBody";
            // 
            // pnlFootPad
            // 
            this.pnlFootPad.Dock = DockStyle.Top;
            this.pnlFootPad.Height = 6;
            this.pnlFootPad.Name = "pnlFootPad";
            // 
            // pnlFoot
            // 
            this.pnlFoot.Controls.Add(this.pnlFootPad);
            this.pnlFoot.Dock = DockStyle.Bottom;
            this.pnlFoot.Height = 72;
            this.pnlFoot.Name = "pnlFoot";
            // 
            // pnlContainer
            // 
            // The filled body is added first so it is docked last, between head and foot.
            this.pnlContainer.Controls.Add(this.pnlBody);
            this.pnlContainer.Controls.Add(this.pnlHead);
            this.pnlContainer.Controls.Add(this.pnlFoot);
            this.pnlContainer.Dock = DockStyle.Fill;
            this.pnlContainer.Name = "pnlContainer";
            // 
            // FormModule
            // 
            this.ClientSize = new Size(1024, 728);
            this.Controls.Add(this.pnlContainer);
            this.Name = "FormModule";
            this.pnlContainer.ResumeLayout(false);
            this.pnlHead.ResumeLayout(false);
            this.pnlHead.PerformLayout();
            this.pnlBody.ResumeLayout(false);
            this.pnlFoot.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
