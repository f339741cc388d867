namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    partial class FormBandSetting
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.Button btnDefaultBandPara;
        private System.Windows.Forms.Button btnCheck;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel pnlSetting;
        private System.Windows.Forms.Panel pnlFoot;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label lblFreq;
        private System.Windows.Forms.TableLayoutPanel tlpSetup2OfTime;
        private System.Windows.Forms.Label lblP1;
        private System.Windows.Forms.Label lblP2;
        private System.Windows.Forms.TableLayoutPanel tlpSetup2OfFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblF1Start;
        private System.Windows.Forms.Label lblF1Stop;
        private System.Windows.Forms.Label lblF2Fixed;
        private System.Windows.Forms.Label lblF1Step;
        private System.Windows.Forms.Label lblF2Start;
        private System.Windows.Forms.Label lblF2Stop;
        private System.Windows.Forms.Label lblF2Step;
        private System.Windows.Forms.Label lblF1Fixed;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Label lblPIMOrder;
        private System.Windows.Forms.RichTextBox rbxMsg;
        private BorderTextBox btxP2;
        private BorderTextBox btxP1;
        private BorderTextBox btxF2Step;
        private BorderTextBox btxF1Fix;
        private BorderTextBox btxF2Fix;
        private BorderTextBox btxF1Step;
        private BorderTextBox btxF1Stop;
        private BorderTextBox btxF2Stop;
        private BorderTextBox btxF1Start;
        private BorderTextBox btxF2Start;
        private BorderTextBox btxF1;
        private BorderTextBox btxF2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private BorderTextBox btxF2Offset;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private BorderTextBox btxF1Offset;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label5;
        private BorderTextBox btxRXOffset;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbxFS;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel pnlCombinerType;
        private System.Windows.Forms.RadioButton rtnFilter;
        private System.Windows.Forms.RadioButton rtnCoupler;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.FlowLayoutPanel flpPIMOrder;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBandSetting));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.pnlSetting = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btxRXOffset = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btxF2Offset = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btxF1Offset = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panel10 = new System.Windows.Forms.Panel();
            this.lblPIMOrder = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblFreq = new System.Windows.Forms.Label();
            this.tlpSetup2OfTime = new System.Windows.Forms.TableLayoutPanel();
            this.btxP2 = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.lblP1 = new System.Windows.Forms.Label();
            this.lblP2 = new System.Windows.Forms.Label();
            this.btxP1 = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.tlpSetup2OfFreq = new System.Windows.Forms.TableLayoutPanel();
            this.btxF2Step = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF1Fix = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF2Fix = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF1Step = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF1Stop = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF2Stop = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF1Start = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF2Start = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF1 = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.btxF2 = new OBTAFEN.Apps.Winforms.Inputpanels.BorderTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblF1Start = new System.Windows.Forms.Label();
            this.lblF1Stop = new System.Windows.Forms.Label();
            this.lblF2Fixed = new System.Windows.Forms.Label();
            this.lblF1Step = new System.Windows.Forms.Label();
            this.lblF2Start = new System.Windows.Forms.Label();
            this.lblF2Stop = new System.Windows.Forms.Label();
            this.lblF2Step = new System.Windows.Forms.Label();
            this.lblF1Fixed = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.flpPIMOrder = new System.Windows.Forms.FlowLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.tbxFS = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.pnlCombinerType = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.rtnFilter = new System.Windows.Forms.RadioButton();
            this.rtnCoupler = new System.Windows.Forms.RadioButton();
            this.pnlFoot = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCheck = new System.Windows.Forms.Button();
            this.btnDefaultBandPara = new System.Windows.Forms.Button();
            this.rbxMsg = new System.Windows.Forms.RichTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlWork.SuspendLayout();
            this.pnlSetting.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel6.SuspendLayout();
            this.tlpSetup2OfTime.SuspendLayout();
            this.tlpSetup2OfFreq.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel8.SuspendLayout();
            this.pnlCombinerType.SuspendLayout();
            this.pnlFoot.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlWork.Controls.Add(this.pnlSetting);
            this.pnlWork.Controls.Add(this.pnlFoot);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.Name = "pnlWork";
            // 
            // pnlSetting
            // 
            this.pnlSetting.BackColor = System.Drawing.Color.Transparent;
            this.pnlSetting.Controls.Add(this.tableLayoutPanel1);
            this.pnlSetting.Controls.Add(this.panel3);
            resources.ApplyResources(this.pnlSetting, "pnlSetting");
            this.pnlSetting.Name = "pnlSetting";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panel10, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel6, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.tlpSetup2OfTime, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tlpSetup2OfFreq, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.panel5, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flpPIMOrder, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.TabStop = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btxRXOffset, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.label8, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.btxF2Offset, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.label6, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label7, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btxF1Offset, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.TabStop = true;
            // 
            // btxRXOffset
            // 
            this.btxRXOffset.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btxRXOffset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxRXOffset.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxRXOffset.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxRXOffset.ContentValue = "0.0";
            resources.ApplyResources(this.btxRXOffset, "btxRXOffset");
            this.btxRXOffset.Name = "btxRXOffset";
            this.btxRXOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label8.Name = "label8";
            // 
            // btxF2Offset
            // 
            this.btxF2Offset.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btxF2Offset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2Offset.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2Offset.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2Offset.ContentValue = "0.0";
            resources.ApplyResources(this.btxF2Offset, "btxF2Offset");
            this.btxF2Offset.Name = "btxF2Offset";
            this.btxF2Offset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF2Offset.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label7.Name = "label7";
            // 
            // btxF1Offset
            // 
            this.btxF1Offset.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btxF1Offset.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1Offset.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1Offset.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1Offset.ContentValue = "0.0";
            resources.ApplyResources(this.btxF1Offset, "btxF1Offset");
            this.btxF1Offset.Name = "btxF1Offset";
            this.btxF1Offset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.panel2.Controls.Add(this.label5);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label5.Name = "label5";
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.panel10.Controls.Add(this.lblPIMOrder);
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            // 
            // lblPIMOrder
            // 
            this.lblPIMOrder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.lblPIMOrder, "lblPIMOrder");
            this.lblPIMOrder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblPIMOrder.Name = "lblPIMOrder";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.panel6.Controls.Add(this.lblFreq);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // lblFreq
            // 
            this.lblFreq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.lblFreq, "lblFreq");
            this.lblFreq.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblFreq.Name = "lblFreq";
            // 
            // tlpSetup2OfTime
            // 
            resources.ApplyResources(this.tlpSetup2OfTime, "tlpSetup2OfTime");
            this.tlpSetup2OfTime.Controls.Add(this.btxP2, 3, 0);
            this.tlpSetup2OfTime.Controls.Add(this.lblP1, 0, 0);
            this.tlpSetup2OfTime.Controls.Add(this.lblP2, 2, 0);
            this.tlpSetup2OfTime.Controls.Add(this.btxP1, 1, 0);
            this.tlpSetup2OfTime.Name = "tlpSetup2OfTime";
            this.tlpSetup2OfTime.TabStop = true;
            // 
            // btxP2
            // 
            this.btxP2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btxP2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxP2.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxP2.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxP2.ContentValue = "43";
            resources.ApplyResources(this.btxP2, "btxP2");
            this.btxP2.Name = "btxP2";
            this.btxP2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxP2.Leave += new System.EventHandler(this.H2ValueSetToZero);
            this.btxP2.Validating += new System.ComponentModel.CancelEventHandler(this.OnPimParaValidating);
            // 
            // lblP1
            // 
            resources.ApplyResources(this.lblP1, "lblP1");
            this.lblP1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblP1.Name = "lblP1";
            // 
            // lblP2
            // 
            resources.ApplyResources(this.lblP2, "lblP2");
            this.lblP2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblP2.Name = "lblP2";
            // 
            // btxP1
            // 
            this.btxP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.btxP1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxP1.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxP1.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxP1.ContentValue = "43";
            resources.ApplyResources(this.btxP1, "btxP1");
            this.btxP1.Name = "btxP1";
            this.btxP1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxP1.Validating += new System.ComponentModel.CancelEventHandler(this.OnPimParaValidating);
            // 
            // tlpSetup2OfFreq
            // 
            this.tlpSetup2OfFreq.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tlpSetup2OfFreq, "tlpSetup2OfFreq");
            this.tlpSetup2OfFreq.Controls.Add(this.btxF2Step, 3, 4);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF1Fix, 3, 3);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF2Fix, 1, 3);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF1Step, 1, 4);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF1Stop, 1, 2);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF2Stop, 3, 2);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF1Start, 1, 1);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF2Start, 3, 1);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF1, 1, 0);
            this.tlpSetup2OfFreq.Controls.Add(this.btxF2, 3, 0);
            this.tlpSetup2OfFreq.Controls.Add(this.label1, 0, 0);
            this.tlpSetup2OfFreq.Controls.Add(this.label2, 2, 0);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF1Start, 0, 1);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF1Stop, 0, 2);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF2Fixed, 0, 3);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF1Step, 0, 4);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF2Start, 2, 1);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF2Stop, 2, 2);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF2Step, 2, 4);
            this.tlpSetup2OfFreq.Controls.Add(this.lblF1Fixed, 2, 3);
            this.tlpSetup2OfFreq.Name = "tlpSetup2OfFreq";
            this.tlpSetup2OfFreq.TabStop = true;
            // 
            // btxF2Step
            // 
            this.btxF2Step.BackColor = System.Drawing.Color.Transparent;
            this.btxF2Step.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2Step.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2Step.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2Step.ContentValue = "43";
            resources.ApplyResources(this.btxF2Step, "btxF2Step");
            this.btxF2Step.Name = "btxF2Step";
            this.btxF2Step.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btxF1Fix
            // 
            this.btxF1Fix.BackColor = System.Drawing.Color.Transparent;
            this.btxF1Fix.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1Fix.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1Fix.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1Fix.ContentValue = "43";
            resources.ApplyResources(this.btxF1Fix, "btxF1Fix");
            this.btxF1Fix.Name = "btxF1Fix";
            this.btxF1Fix.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF1Fix.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // btxF2Fix
            // 
            this.btxF2Fix.BackColor = System.Drawing.Color.Transparent;
            this.btxF2Fix.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2Fix.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2Fix.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2Fix.ContentValue = "43";
            resources.ApplyResources(this.btxF2Fix, "btxF2Fix");
            this.btxF2Fix.Name = "btxF2Fix";
            this.btxF2Fix.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF2Fix.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // btxF1Step
            // 
            this.btxF1Step.BackColor = System.Drawing.Color.Transparent;
            this.btxF1Step.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1Step.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1Step.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1Step.ContentValue = "43";
            resources.ApplyResources(this.btxF1Step, "btxF1Step");
            this.btxF1Step.Name = "btxF1Step";
            this.btxF1Step.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btxF1Stop
            // 
            this.btxF1Stop.BackColor = System.Drawing.Color.Transparent;
            this.btxF1Stop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1Stop.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1Stop.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1Stop.ContentValue = "43";
            resources.ApplyResources(this.btxF1Stop, "btxF1Stop");
            this.btxF1Stop.Name = "btxF1Stop";
            this.btxF1Stop.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btxF2Stop
            // 
            this.btxF2Stop.BackColor = System.Drawing.Color.Transparent;
            this.btxF2Stop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2Stop.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2Stop.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2Stop.ContentValue = "43";
            resources.ApplyResources(this.btxF2Stop, "btxF2Stop");
            this.btxF2Stop.Name = "btxF2Stop";
            this.btxF2Stop.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF2Stop.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // btxF1Start
            // 
            this.btxF1Start.BackColor = System.Drawing.Color.Transparent;
            this.btxF1Start.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1Start.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1Start.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1Start.ContentValue = "43";
            resources.ApplyResources(this.btxF1Start, "btxF1Start");
            this.btxF1Start.Name = "btxF1Start";
            this.btxF1Start.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btxF2Start
            // 
            this.btxF2Start.BackColor = System.Drawing.Color.Transparent;
            this.btxF2Start.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2Start.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2Start.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2Start.ContentValue = "43";
            resources.ApplyResources(this.btxF2Start, "btxF2Start");
            this.btxF2Start.Name = "btxF2Start";
            this.btxF2Start.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF2Start.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // btxF1
            // 
            this.btxF1.BackColor = System.Drawing.Color.Transparent;
            this.btxF1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF1.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF1.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF1.ContentValue = "43";
            resources.ApplyResources(this.btxF1, "btxF1");
            this.btxF1.Name = "btxF1";
            this.btxF1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btxF2
            // 
            this.btxF2.BackColor = System.Drawing.Color.Transparent;
            this.btxF2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.btxF2.ContentBackColor = System.Drawing.SystemColors.Window;
            this.btxF2.ContentForeColor = System.Drawing.SystemColors.WindowText;
            this.btxF2.ContentValue = "43";
            resources.ApplyResources(this.btxF2, "btxF2");
            this.btxF2.Name = "btxF2";
            this.btxF2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.btxF2.Leave += new System.EventHandler(this.H2ValueSetToZero);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label2.Name = "label2";
            // 
            // lblF1Start
            // 
            this.lblF1Start.AutoEllipsis = true;
            resources.ApplyResources(this.lblF1Start, "lblF1Start");
            this.lblF1Start.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF1Start.Name = "lblF1Start";
            // 
            // lblF1Stop
            // 
            resources.ApplyResources(this.lblF1Stop, "lblF1Stop");
            this.lblF1Stop.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF1Stop.Name = "lblF1Stop";
            // 
            // lblF2Fixed
            // 
            resources.ApplyResources(this.lblF2Fixed, "lblF2Fixed");
            this.lblF2Fixed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF2Fixed.Name = "lblF2Fixed";
            // 
            // lblF1Step
            // 
            resources.ApplyResources(this.lblF1Step, "lblF1Step");
            this.lblF1Step.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF1Step.Name = "lblF1Step";
            // 
            // lblF2Start
            // 
            resources.ApplyResources(this.lblF2Start, "lblF2Start");
            this.lblF2Start.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF2Start.Name = "lblF2Start";
            // 
            // lblF2Stop
            // 
            resources.ApplyResources(this.lblF2Stop, "lblF2Stop");
            this.lblF2Stop.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF2Stop.Name = "lblF2Stop";
            // 
            // lblF2Step
            // 
            resources.ApplyResources(this.lblF2Step, "lblF2Step");
            this.lblF2Step.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF2Step.Name = "lblF2Step";
            // 
            // lblF1Fixed
            // 
            resources.ApplyResources(this.lblF1Fixed, "lblF1Fixed");
            this.lblF1Fixed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblF1Fixed.Name = "lblF1Fixed";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.panel5.Controls.Add(this.label3);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.label3.Name = "label3";
            // 
            // flpPIMOrder
            // 
            resources.ApplyResources(this.flpPIMOrder, "flpPIMOrder");
            this.flpPIMOrder.Name = "flpPIMOrder";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Controls.Add(this.panel11);
            this.panel3.Controls.Add(this.panel4);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel4.Controls.Add(this.panel8);
            this.panel4.Controls.Add(this.pnlCombinerType);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.tbxFS);
            this.panel8.Controls.Add(this.label4);
            this.panel8.Controls.Add(this.label10);
            this.panel8.Controls.Add(this.label9);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // tbxFS
            // 
            resources.ApplyResources(this.tbxFS, "tbxFS");
            this.tbxFS.BackColor = System.Drawing.SystemColors.Window;
            this.tbxFS.Name = "tbxFS";
            this.tbxFS.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // pnlCombinerType
            // 
            this.pnlCombinerType.Controls.Add(this.panel9);
            this.pnlCombinerType.Controls.Add(this.rtnFilter);
            this.pnlCombinerType.Controls.Add(this.rtnCoupler);
            resources.ApplyResources(this.pnlCombinerType, "pnlCombinerType");
            this.pnlCombinerType.Name = "pnlCombinerType";
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // rtnFilter
            // 
            resources.ApplyResources(this.rtnFilter, "rtnFilter");
            this.rtnFilter.Name = "rtnFilter";
            this.rtnFilter.TabStop = true;
            this.rtnFilter.UseVisualStyleBackColor = true;
            this.rtnFilter.Click += new System.EventHandler(this.rtnFilter_Click);
            // 
            // rtnCoupler
            // 
            resources.ApplyResources(this.rtnCoupler, "rtnCoupler");
            this.rtnCoupler.Name = "rtnCoupler";
            this.rtnCoupler.TabStop = true;
            this.rtnCoupler.UseVisualStyleBackColor = true;
            this.rtnCoupler.Click += new System.EventHandler(this.rtnCoupler_Click);
            // 
            // pnlFoot
            // 
            this.pnlFoot.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.pnlFoot.Controls.Add(this.panel1);
            resources.ApplyResources(this.pnlFoot, "pnlFoot");
            this.pnlFoot.Name = "pnlFoot";
            this.pnlFoot.TabStop = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnCheck);
            this.panel1.Controls.Add(this.btnDefaultBandPara);
            this.panel1.Controls.Add(this.rbxMsg);
            this.panel1.Controls.Add(this.btnOK);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCheck
            // 
            resources.ApplyResources(this.btnCheck, "btnCheck");
            this.btnCheck.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
            // 
            // btnDefaultBandPara
            // 
            resources.ApplyResources(this.btnDefaultBandPara, "btnDefaultBandPara");
            this.btnDefaultBandPara.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnDefaultBandPara.Name = "btnDefaultBandPara";
            this.btnDefaultBandPara.UseVisualStyleBackColor = true;
            this.btnDefaultBandPara.Click += new System.EventHandler(this.btnDefaultBandPara_Click);
            // 
            // rbxMsg
            // 
            this.rbxMsg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.rbxMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rbxMsg, "rbxMsg");
            this.rbxMsg.Name = "rbxMsg";
            this.rbxMsg.ReadOnly = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormBandSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlWork);
            this.HelpButton = true;
            this.Name = "FormBandSetting";
            this.Deactivate += new System.EventHandler(this.FormBandSetting_Deactivate);
            this.Load += new System.EventHandler(this.FormBandSetting_Load);
            this.Shown += new System.EventHandler(this.FormBandSetting_Shown);
            this.pnlWork.ResumeLayout(false);
            this.pnlSetting.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.tlpSetup2OfTime.ResumeLayout(false);
            this.tlpSetup2OfFreq.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.pnlCombinerType.ResumeLayout(false);
            this.pnlCombinerType.PerformLayout();
            this.pnlFoot.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
