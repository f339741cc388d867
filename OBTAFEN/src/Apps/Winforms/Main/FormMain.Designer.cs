namespace OBTAFEN.Apps.Winforms.Main
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.pnlChart = new System.Windows.Forms.Panel();
            this.mchSweep = new MChart.MChart();
            this.pnlDUTSN = new System.Windows.Forms.Panel();
            this.lblPortNo = new System.Windows.Forms.Label();
            this.pnlSN = new System.Windows.Forms.Panel();
            this.tbxSN = new System.Windows.Forms.TextBox();
            this.lblDUTSN = new System.Windows.Forms.Label();
            this.pnlParam = new System.Windows.Forms.Panel();
            this.tlpParam = new System.Windows.Forms.TableLayoutPanel();
            this.lblP1 = new System.Windows.Forms.Label();
            this.lblP2 = new System.Windows.Forms.Label();
            this.lblOrder = new System.Windows.Forms.Label();
            this.lblReflect = new System.Windows.Forms.Label();
            this.lblSweepType = new System.Windows.Forms.Label();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblBand = new System.Windows.Forms.Label();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.lblF1 = new System.Windows.Forms.Label();
            this.lblOffset1 = new System.Windows.Forms.Label();
            this.lblF2 = new System.Windows.Forms.Label();
            this.lblOffset2 = new System.Windows.Forms.Label();
            this.lblFIM = new System.Windows.Forms.Label();
            this.lblRxLoss = new System.Windows.Forms.Label();
            this.lblPIMValue = new System.Windows.Forms.Label();
            this.lblIMTitle = new System.Windows.Forms.Label();
            this.tlpFoot = new System.Windows.Forms.TableLayoutPanel();
            this.btnReport = new System.Windows.Forms.Button();
            this.btndBm = new System.Windows.Forms.Button();
            this.btnMark = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.btnBand = new System.Windows.Forms.Button();
            this.btnMode = new System.Windows.Forms.Button();
            this.btnSweepType = new System.Windows.Forms.Button();
            this.btnLimit = new System.Windows.Forms.Button();
            this.btnPIMOrder = new System.Windows.Forms.Button();
            this.tlpHead = new System.Windows.Forms.TableLayoutPanel();
            this.pbxLR = new System.Windows.Forms.PictureBox();
            this.btnPIMdevs = new System.Windows.Forms.Button();
            this.pbxState = new System.Windows.Forms.PictureBox();
            this.btnUserLogin = new System.Windows.Forms.Button();
            this.btnTools = new System.Windows.Forms.Button();
            this.btnQuit = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnLogo = new System.Windows.Forms.Button();
            this.pnlContainer.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.pnlHead.SuspendLayout();
            this.pnlWork.SuspendLayout();
            this.pnlChart.SuspendLayout();
            this.pnlDUTSN.SuspendLayout();
            this.pnlSN.SuspendLayout();
            this.pnlParam.SuspendLayout();
            this.tlpParam.SuspendLayout();
            this.tlpFoot.SuspendLayout();
            this.tlpHead.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxLR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxState)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pnlContainer, "pnlContainer");
            // 
            // pnlBody
            // 
            resources.ApplyResources(this.pnlBody, "pnlBody");
            // 
            // pnlFoot
            // 
            this.pnlFoot.Controls.Add(this.tlpFoot);
            resources.ApplyResources(this.pnlFoot, "pnlFoot");
            this.pnlFoot.Controls.SetChildIndex(this.pnlFootPad, 0);
            this.pnlFoot.Controls.SetChildIndex(this.tlpFoot, 0);
            // 
            // pnlHead
            // 
            this.pnlHead.Controls.Add(this.tlpHead);
            resources.ApplyResources(this.pnlHead, "pnlHead");
            this.pnlHead.Controls.SetChildIndex(this.lblModuleName, 0);
            this.pnlHead.Controls.SetChildIndex(this.pnlBodyPad, 0);
            this.pnlHead.Controls.SetChildIndex(this.tlpHead, 0);
            // 
            // lblModuleName
            // 
            this.lblModuleName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this.lblModuleName, "lblModuleName");
            // 
            // pnlBodyPad
            // 
            resources.ApplyResources(this.pnlBodyPad, "pnlBodyPad");
            this.pnlBodyPad.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlBodyPad_Paint);
            // 
            // pnlFootPad
            // 
            resources.ApplyResources(this.pnlFootPad, "pnlFootPad");
            this.pnlFootPad.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlFootPad_Paint);
            // 
            // pnlWork
            // 
            this.pnlWork.Controls.Add(this.pnlChart);
            this.pnlWork.Controls.Add(this.pnlParam);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            // 
            // pnlChart
            // 
            this.pnlChart.BackColor = System.Drawing.Color.Transparent;
            this.pnlChart.Controls.Add(this.mchSweep);
            this.pnlChart.Controls.Add(this.pnlDUTSN);
            resources.ApplyResources(this.pnlChart, "pnlChart");
            this.pnlChart.Name = "pnlChart";
            // 
            // mchSweep
            // 
            this.mchSweep.activeMarkIndex = 0;
            this.mchSweep.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.mchSweep, "mchSweep");
            this.mchSweep.gridBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.gridBorderLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.gridLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.gridMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.gridPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.isAutoXScroll = false;
            this.mchSweep.isCycleNewer = false;
            this.mchSweep.layerBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.layerBorderColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.layerForeColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.layerMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.layerPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.legendLayerVisible = true;
            this.mchSweep.lgndFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mchSweep.limitLabelFont = new System.Drawing.Font("Arial", 42F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mchSweep.markColor = System.Drawing.Color.Green;
            this.mchSweep.markFont = new System.Drawing.Font("Arial", 9F);
            this.mchSweep.markNOColor = System.Drawing.Color.White;
            this.mchSweep.Name = "mchSweep";
            this.mchSweep.selectionColor = System.Drawing.Color.Black;
            this.mchSweep.title = "          ";
            this.mchSweep.titleBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.titleBorderLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.titleFont = new System.Drawing.Font("Arial", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mchSweep.titleForeColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.titleLayerVisible = false;
            this.mchSweep.titleMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.titlePaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsLabelBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsLabelMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsLabelPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.xAixsMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xAixsPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xaxesLayerVisible = false;
            this.mchSweep.xaxisTitle = "sdfgsdf";
            this.mchSweep.xBorderLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.xlabelColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.xLabelFont = new System.Drawing.Font("Arial", 9F);
            this.mchSweep.xlblLayerVisible = true;
            this.mchSweep.xmajorCount = 5;
            this.mchSweep.xMajorLineWidth = 1;
            this.mchSweep.xminorCount = 2;
            this.mchSweep.xMinorLineWidth = 1;
            this.mchSweep.xminorVisible = true;
            this.mchSweep.xtitleFont = new System.Drawing.Font("Arial", 9F);
            this.mchSweep.xTitleForeColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.xTitleLayerBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xTitleLayerMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xTitleLayerPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.xtitleLayerVisible = false;
            this.mchSweep.yAixsBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yAixsLabelBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yAixsLabelMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yAixsLabelPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yAixsLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.yAixsMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yAixsPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yaxesLayerVisible = false;
            this.mchSweep.yaxisTitle = "PIM Level(dBm)";
            this.mchSweep.yBorderLineColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.ylabelColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.yLabelFont = new System.Drawing.Font("Arial", 9F);
            this.mchSweep.ylblLayerVisible = true;
            this.mchSweep.ymajorCount = 5;
            this.mchSweep.yMajorLineWidth = 1;
            this.mchSweep.yminorCount = 2;
            this.mchSweep.yMinorLineWidth = 1;
            this.mchSweep.yminorVisible = true;
            this.mchSweep.yTitleFont = new System.Drawing.Font("Arial", 9F);
            this.mchSweep.yTitleForeColor = System.Drawing.SystemColors.ControlText;
            this.mchSweep.yTitleLayerBackColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yTitleLayerMarginColor = System.Drawing.SystemColors.Control;
            this.mchSweep.yTitleLayerPaddingColor = System.Drawing.SystemColors.Control;
            this.mchSweep.ytitleLayerVisible = true;
            // 
            // pnlDUTSN
            // 
            this.pnlDUTSN.Controls.Add(this.lblPortNo);
            this.pnlDUTSN.Controls.Add(this.pnlSN);
            this.pnlDUTSN.Controls.Add(this.lblDUTSN);
            resources.ApplyResources(this.pnlDUTSN, "pnlDUTSN");
            this.pnlDUTSN.Name = "pnlDUTSN";
            // 
            // lblPortNo
            // 
            resources.ApplyResources(this.lblPortNo, "lblPortNo");
            this.lblPortNo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lblPortNo.Name = "lblPortNo";
            // 
            // pnlSN
            // 
            this.pnlSN.BackColor = System.Drawing.Color.Transparent;
            this.pnlSN.Controls.Add(this.tbxSN);
            resources.ApplyResources(this.pnlSN, "pnlSN");
            this.pnlSN.Name = "pnlSN";
            // 
            // tbxSN
            // 
            this.tbxSN.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.tbxSN.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbxSN, "tbxSN");
            this.tbxSN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tbxSN.Name = "tbxSN";
            this.tbxSN.Click += new System.EventHandler(this.tbxSN_Click);
            this.tbxSN.Enter += new System.EventHandler(this.tbxSN_Enter);
            this.tbxSN.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxSN_KeyDown);
            this.tbxSN.Leave += new System.EventHandler(this.tbxSN_Leave);
            // 
            // lblDUTSN
            // 
            resources.ApplyResources(this.lblDUTSN, "lblDUTSN");
            this.lblDUTSN.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lblDUTSN.Name = "lblDUTSN";
            // 
            // pnlParam
            // 
            this.pnlParam.BackColor = System.Drawing.Color.Transparent;
            this.pnlParam.Controls.Add(this.tlpParam);
            resources.ApplyResources(this.pnlParam, "pnlParam");
            this.pnlParam.Name = "pnlParam";
            // 
            // tlpParam
            // 
            this.tlpParam.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tlpParam, "tlpParam");
            this.tlpParam.Controls.Add(this.lblP1, 4, 0);
            this.tlpParam.Controls.Add(this.lblP2, 5, 0);
            this.tlpParam.Controls.Add(this.lblOrder, 1, 0);
            this.tlpParam.Controls.Add(this.lblReflect, 1, 1);
            this.tlpParam.Controls.Add(this.lblSweepType, 1, 2);
            this.tlpParam.Controls.Add(this.lblCount, 0, 0);
            this.tlpParam.Controls.Add(this.lblBand, 0, 1);
            this.tlpParam.Controls.Add(this.lblDeviceType, 0, 2);
            this.tlpParam.Controls.Add(this.lblF1, 4, 1);
            this.tlpParam.Controls.Add(this.lblOffset1, 4, 2);
            this.tlpParam.Controls.Add(this.lblF2, 5, 1);
            this.tlpParam.Controls.Add(this.lblOffset2, 5, 2);
            this.tlpParam.Controls.Add(this.lblFIM, 3, 1);
            this.tlpParam.Controls.Add(this.lblRxLoss, 3, 2);
            this.tlpParam.Controls.Add(this.lblPIMValue, 2, 1);
            this.tlpParam.Controls.Add(this.lblIMTitle, 2, 0);
            this.tlpParam.Name = "tlpParam";
            // 
            // lblP1
            // 
            resources.ApplyResources(this.lblP1, "lblP1");
            this.lblP1.ForeColor = System.Drawing.Color.Gold;
            this.lblP1.Name = "lblP1";
            // 
            // lblP2
            // 
            resources.ApplyResources(this.lblP2, "lblP2");
            this.lblP2.ForeColor = System.Drawing.Color.Gold;
            this.lblP2.Name = "lblP2";
            // 
            // lblOrder
            // 
            resources.ApplyResources(this.lblOrder, "lblOrder");
            this.lblOrder.ForeColor = System.Drawing.Color.Gold;
            this.lblOrder.Name = "lblOrder";
            // 
            // lblReflect
            // 
            resources.ApplyResources(this.lblReflect, "lblReflect");
            this.lblReflect.ForeColor = System.Drawing.Color.Gold;
            this.lblReflect.Name = "lblReflect";
            // 
            // lblSweepType
            // 
            resources.ApplyResources(this.lblSweepType, "lblSweepType");
            this.lblSweepType.ForeColor = System.Drawing.Color.Gold;
            this.lblSweepType.Name = "lblSweepType";
            // 
            // lblCount
            // 
            resources.ApplyResources(this.lblCount, "lblCount");
            this.lblCount.ForeColor = System.Drawing.Color.Gold;
            this.lblCount.Name = "lblCount";
            // 
            // lblBand
            // 
            this.lblBand.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblBand, "lblBand");
            this.lblBand.ForeColor = System.Drawing.Color.Gold;
            this.lblBand.Name = "lblBand";
            // 
            // lblDeviceType
            // 
            resources.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.ForeColor = System.Drawing.Color.Gold;
            this.lblDeviceType.Name = "lblDeviceType";
            // 
            // lblF1
            // 
            resources.ApplyResources(this.lblF1, "lblF1");
            this.lblF1.ForeColor = System.Drawing.Color.Gold;
            this.lblF1.Name = "lblF1";
            // 
            // lblOffset1
            // 
            resources.ApplyResources(this.lblOffset1, "lblOffset1");
            this.lblOffset1.ForeColor = System.Drawing.Color.Gold;
            this.lblOffset1.Name = "lblOffset1";
            // 
            // lblF2
            // 
            resources.ApplyResources(this.lblF2, "lblF2");
            this.lblF2.ForeColor = System.Drawing.Color.Gold;
            this.lblF2.Name = "lblF2";
            // 
            // lblOffset2
            // 
            resources.ApplyResources(this.lblOffset2, "lblOffset2");
            this.lblOffset2.ForeColor = System.Drawing.Color.Gold;
            this.lblOffset2.Name = "lblOffset2";
            // 
            // lblFIM
            // 
            resources.ApplyResources(this.lblFIM, "lblFIM");
            this.lblFIM.ForeColor = System.Drawing.Color.Gold;
            this.lblFIM.Name = "lblFIM";
            // 
            // lblRxLoss
            // 
            this.lblRxLoss.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblRxLoss, "lblRxLoss");
            this.lblRxLoss.ForeColor = System.Drawing.Color.Gold;
            this.lblRxLoss.Name = "lblRxLoss";
            // 
            // lblPIMValue
            // 
            resources.ApplyResources(this.lblPIMValue, "lblPIMValue");
            this.lblPIMValue.BackColor = System.Drawing.Color.Transparent;
            this.lblPIMValue.ForeColor = System.Drawing.Color.Gold;
            this.lblPIMValue.Name = "lblPIMValue";
            this.tlpParam.SetRowSpan(this.lblPIMValue, 2);
            // 
            // lblIMTitle
            // 
            resources.ApplyResources(this.lblIMTitle, "lblIMTitle");
            this.lblIMTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblIMTitle.ForeColor = System.Drawing.Color.Gold;
            this.lblIMTitle.Name = "lblIMTitle";
            // 
            // tlpFoot
            // 
            this.tlpFoot.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.tlpFoot, "tlpFoot");
            this.tlpFoot.Controls.Add(this.btnReport, 17, 0);
            this.tlpFoot.Controls.Add(this.btndBm, 15, 0);
            this.tlpFoot.Controls.Add(this.btnMark, 13, 0);
            this.tlpFoot.Controls.Add(this.btnRun, 1, 0);
            this.tlpFoot.Controls.Add(this.btnBand, 3, 0);
            this.tlpFoot.Controls.Add(this.btnMode, 7, 0);
            this.tlpFoot.Controls.Add(this.btnSweepType, 9, 0);
            this.tlpFoot.Controls.Add(this.btnLimit, 11, 0);
            this.tlpFoot.Controls.Add(this.btnPIMOrder, 5, 0);
            this.tlpFoot.Name = "tlpFoot";
            // 
            // btnReport
            // 
            this.btnReport.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnReport, 2);
            resources.ApplyResources(this.btnReport, "btnReport");
            this.btnReport.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnReport.FlatAppearance.BorderSize = 0;
            this.btnReport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnReport.Name = "btnReport";
            this.btnReport.Tag = "report";
            this.btnReport.UseVisualStyleBackColor = false;
            // 
            // btndBm
            // 
            this.btndBm.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btndBm, 2);
            resources.ApplyResources(this.btndBm, "btndBm");
            this.btndBm.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btndBm.FlatAppearance.BorderSize = 0;
            this.btndBm.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btndBm.Name = "btndBm";
            this.btndBm.Tag = "dBm";
            this.btndBm.UseVisualStyleBackColor = false;
            // 
            // btnMark
            // 
            this.btnMark.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnMark, 2);
            resources.ApplyResources(this.btnMark, "btnMark");
            this.btnMark.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnMark.FlatAppearance.BorderSize = 0;
            this.btnMark.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnMark.Name = "btnMark";
            this.btnMark.Tag = "marker";
            this.btnMark.UseVisualStyleBackColor = false;
            // 
            // btnRun
            // 
            this.btnRun.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnRun, 2);
            resources.ApplyResources(this.btnRun, "btnRun");
            this.btnRun.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnRun.FlatAppearance.BorderSize = 0;
            this.btnRun.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnRun.Name = "btnRun";
            this.btnRun.Tag = "start";
            this.btnRun.UseVisualStyleBackColor = false;
            // 
            // btnBand
            // 
            this.btnBand.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnBand, 2);
            resources.ApplyResources(this.btnBand, "btnBand");
            this.btnBand.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnBand.FlatAppearance.BorderSize = 0;
            this.btnBand.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnBand.Name = "btnBand";
            this.btnBand.Tag = "band";
            this.btnBand.UseVisualStyleBackColor = false;
            // 
            // btnMode
            // 
            this.btnMode.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnMode, 2);
            resources.ApplyResources(this.btnMode, "btnMode");
            this.btnMode.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnMode.FlatAppearance.BorderSize = 0;
            this.btnMode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnMode.Name = "btnMode";
            this.btnMode.Tag = "mode";
            this.btnMode.UseVisualStyleBackColor = false;
            // 
            // btnSweepType
            // 
            this.btnSweepType.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnSweepType, 2);
            resources.ApplyResources(this.btnSweepType, "btnSweepType");
            this.btnSweepType.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnSweepType.FlatAppearance.BorderSize = 0;
            this.btnSweepType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnSweepType.Name = "btnSweepType";
            this.btnSweepType.Tag = "sweep";
            this.btnSweepType.UseVisualStyleBackColor = false;
            // 
            // btnLimit
            // 
            this.btnLimit.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnLimit, 2);
            resources.ApplyResources(this.btnLimit, "btnLimit");
            this.btnLimit.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnLimit.FlatAppearance.BorderSize = 0;
            this.btnLimit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnLimit.Name = "btnLimit";
            this.btnLimit.Tag = "limit";
            this.btnLimit.UseVisualStyleBackColor = false;
            // 
            // btnPIMOrder
            // 
            this.btnPIMOrder.BackColor = System.Drawing.Color.Transparent;
            this.tlpFoot.SetColumnSpan(this.btnPIMOrder, 2);
            resources.ApplyResources(this.btnPIMOrder, "btnPIMOrder");
            this.btnPIMOrder.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnPIMOrder.FlatAppearance.BorderSize = 0;
            this.btnPIMOrder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnPIMOrder.Name = "btnPIMOrder";
            this.btnPIMOrder.Tag = "order";
            this.btnPIMOrder.UseVisualStyleBackColor = false;
            // 
            // tlpHead
            // 
            this.tlpHead.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.tlpHead, "tlpHead");
            this.tlpHead.Controls.Add(this.pbxLR, 8, 0);
            this.tlpHead.Controls.Add(this.btnPIMdevs, 3, 0);
            this.tlpHead.Controls.Add(this.pbxState, 1, 0);
            this.tlpHead.Controls.Add(this.btnUserLogin, 2, 0);
            this.tlpHead.Controls.Add(this.btnTools, 5, 0);
            this.tlpHead.Controls.Add(this.btnQuit, 7, 0);
            this.tlpHead.Controls.Add(this.btnHelp, 6, 0);
            this.tlpHead.Controls.Add(this.btnSetup, 4, 0);
            this.tlpHead.Controls.Add(this.btnLogo, 0, 0);
            this.tlpHead.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tlpHead.Name = "tlpHead";
            // 
            // pbxLR
            // 
            this.pbxLR.BackgroundImage = global::OBTAFEN.Properties.Resources.local;
            resources.ApplyResources(this.pbxLR, "pbxLR");
            this.pbxLR.Name = "pbxLR";
            this.pbxLR.TabStop = false;
            this.pbxLR.Click += new System.EventHandler(this.pbxLR_Click);
            // 
            // btnPIMdevs
            // 
            this.btnPIMdevs.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnPIMdevs, "btnPIMdevs");
            this.btnPIMdevs.FlatAppearance.BorderSize = 0;
            this.btnPIMdevs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnPIMdevs.Name = "btnPIMdevs";
            this.btnPIMdevs.Tag = "selectdev";
            this.btnPIMdevs.UseVisualStyleBackColor = false;
            this.btnPIMdevs.Paint += new System.Windows.Forms.PaintEventHandler(this.btnPIMdevs_Paint);
            this.btnPIMdevs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPIMdevs_MouseDown);
            this.btnPIMdevs.Resize += new System.EventHandler(this.btnPIMdevs_Resize);
            // 
            // pbxState
            // 
            resources.ApplyResources(this.pbxState, "pbxState");
            this.pbxState.Name = "pbxState";
            this.pbxState.TabStop = false;
            // 
            // btnUserLogin
            // 
            this.btnUserLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.btnUserLogin, "btnUserLogin");
            this.btnUserLogin.FlatAppearance.BorderSize = 0;
            this.btnUserLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnUserLogin.Name = "btnUserLogin";
            this.btnUserLogin.Tag = "setup";
            this.btnUserLogin.UseVisualStyleBackColor = false;
            // 
            // btnTools
            // 
            this.btnTools.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnTools, "btnTools");
            this.btnTools.FlatAppearance.BorderSize = 0;
            this.btnTools.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnTools.Name = "btnTools";
            this.btnTools.Tag = "tools";
            this.btnTools.UseVisualStyleBackColor = false;
            // 
            // btnQuit
            // 
            this.btnQuit.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnQuit, "btnQuit");
            this.btnQuit.FlatAppearance.BorderSize = 0;
            this.btnQuit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Tag = "quit";
            this.btnQuit.UseVisualStyleBackColor = false;
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Tag = "help";
            this.btnHelp.UseVisualStyleBackColor = false;
            // 
            // btnSetup
            // 
            this.btnSetup.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnSetup, "btnSetup");
            this.btnSetup.FlatAppearance.BorderSize = 0;
            this.btnSetup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Tag = "setup";
            this.btnSetup.UseVisualStyleBackColor = false;
            // 
            // btnLogo
            // 
            resources.ApplyResources(this.btnLogo, "btnLogo");
            this.btnLogo.FlatAppearance.BorderSize = 0;
            this.btnLogo.ForeColor = System.Drawing.Color.Red;
            this.btnLogo.Name = "btnLogo";
            this.btnLogo.TabStop = false;
            this.btnLogo.Tag = "logo";
            this.btnLogo.UseVisualStyleBackColor = true;
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.KeyPreview = true;
            this.Name = "FormMain";
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.pnlContainer.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.pnlFoot.ResumeLayout(false);
            this.pnlHead.ResumeLayout(false);
            this.pnlHead.PerformLayout();
            this.pnlWork.ResumeLayout(false);
            this.pnlChart.ResumeLayout(false);
            this.pnlDUTSN.ResumeLayout(false);
            this.pnlDUTSN.PerformLayout();
            this.pnlSN.ResumeLayout(false);
            this.pnlSN.PerformLayout();
            this.pnlParam.ResumeLayout(false);
            this.tlpParam.ResumeLayout(false);
            this.tlpParam.PerformLayout();
            this.tlpFoot.ResumeLayout(false);
            this.tlpHead.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxLR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxState)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlParam;
        private System.Windows.Forms.Panel pnlChart;
        private System.Windows.Forms.TableLayoutPanel tlpFoot;
        private System.Windows.Forms.Button btnBand;
        private System.Windows.Forms.Button btnMark;
        private System.Windows.Forms.Button btnSweepType;
        private System.Windows.Forms.Button btnPIMOrder;
        private System.Windows.Forms.Button btnLimit;
        private System.Windows.Forms.Button btndBm;
        private System.Windows.Forms.Button btnMode;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.TableLayoutPanel tlpParam;
        private System.Windows.Forms.Label lblBand;
        private System.Windows.Forms.Label lblSweepType;
        private System.Windows.Forms.Label lblOrder;
        private System.Windows.Forms.Label lblReflect;
        private System.Windows.Forms.Label lblCount;
        private MChart.MChart mchSweep;
        private System.Windows.Forms.Label lblDeviceType;
        private System.Windows.Forms.TableLayoutPanel tlpHead;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnSetup;
        private System.Windows.Forms.Button btnLogo;
        private System.Windows.Forms.Label lblP1;
        private System.Windows.Forms.Label lblP2;
        private System.Windows.Forms.Label lblPIMValue;
        private System.Windows.Forms.Label lblF1;
        private System.Windows.Forms.Label lblOffset1;
        private System.Windows.Forms.Label lblF2;
        private System.Windows.Forms.Label lblRxLoss;
        private System.Windows.Forms.Label lblOffset2;
        private System.Windows.Forms.Label lblFIM;
        private System.Windows.Forms.Label lblIMTitle;
        private System.Windows.Forms.Button btnTools;
        private System.Windows.Forms.Button btnUserLogin;
        private System.Windows.Forms.Panel pnlDUTSN;
        private System.Windows.Forms.TextBox tbxSN;
        private System.Windows.Forms.Label lblDUTSN;
        private System.Windows.Forms.Panel pnlSN;
        private System.Windows.Forms.PictureBox pbxState;
        private System.Windows.Forms.Button btnPIMdevs;
        private System.Windows.Forms.PictureBox pbxLR;
        private System.Windows.Forms.Label lblPortNo;
    }
}
