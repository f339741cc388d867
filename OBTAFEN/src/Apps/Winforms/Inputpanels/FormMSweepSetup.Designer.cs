namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    partial class FormMSweepSetup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMSweepSetup));
            this.pnlStep2PIMSetting = new System.Windows.Forms.Panel();
            this.btnBack2BandPairs = new System.Windows.Forms.Button();
            this.pnlStep1 = new System.Windows.Forms.Panel();
            this.btnPIMSetup2 = new System.Windows.Forms.Button();
            this.btnRenameMSweep = new System.Windows.Forms.Button();
            this.btnMveMSweepDN = new System.Windows.Forms.Button();
            this.btnMveMSweepUP = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxMsg2 = new System.Windows.Forms.TextBox();
            this.btnAddMSweep = new System.Windows.Forms.Button();
            this.btnDelMSweep = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.tbxMSweepName = new System.Windows.Forms.TextBox();
            this.btnAddMSweepItem = new System.Windows.Forms.Button();
            this.btnDelMSweepItem = new System.Windows.Forms.Button();
            this.cbxPIMSolution = new System.Windows.Forms.ComboBox();
            this.lblTR = new System.Windows.Forms.Label();
            this.cbxPIMOrder = new System.Windows.Forms.ComboBox();
            this.lblIMOrder = new System.Windows.Forms.Label();
            this.tvwMSweeps = new System.Windows.Forms.TreeView();
            this.tvwBandPairs2 = new System.Windows.Forms.TreeView();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnNext2VBandPair = new System.Windows.Forms.Button();
            this.pnlStep2 = new System.Windows.Forms.Panel();
            this.tvwVBands = new System.Windows.Forms.TreeView();
            this.btnRenameVBPair = new System.Windows.Forms.Button();
            this.pnlIMs = new System.Windows.Forms.Panel();
            this.chkIM5L = new System.Windows.Forms.CheckBox();
            this.chkIM3L = new System.Windows.Forms.CheckBox();
            this.chkIM3R = new System.Windows.Forms.CheckBox();
            this.chkH2 = new System.Windows.Forms.CheckBox();
            this.chkIM5R = new System.Windows.Forms.CheckBox();
            this.chkIM2 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnBack2Sweep = new System.Windows.Forms.Button();
            this.btnPIMSetup = new System.Windows.Forms.Button();
            this.btnDelVBandPair = new System.Windows.Forms.Button();
            this.btnAddBandPair = new System.Windows.Forms.Button();
            this.btnDelVBand = new System.Windows.Forms.Button();
            this.tvwBandPairs = new System.Windows.Forms.TreeView();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxVBandName = new System.Windows.Forms.TextBox();
            this.tbxMin = new System.Windows.Forms.TextBox();
            this.tbxMax = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblBandPairName2 = new System.Windows.Forms.Label();
            this.btnAddVBand = new System.Windows.Forms.Button();
            this.tbxBandPairName = new System.Windows.Forms.TextBox();
            this.tbxMsg1 = new System.Windows.Forms.TextBox();
            this.pnlStep2PIMSetting.SuspendLayout();
            this.pnlStep1.SuspendLayout();
            this.pnlStep2.SuspendLayout();
            this.pnlIMs.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlStep2PIMSetting
            // 
            this.pnlStep2PIMSetting.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlStep2PIMSetting.Controls.Add(this.btnBack2BandPairs);
            resources.ApplyResources(this.pnlStep2PIMSetting, "pnlStep2PIMSetting");
            this.pnlStep2PIMSetting.Name = "pnlStep2PIMSetting";
            // 
            // btnBack2BandPairs
            // 
            this.btnBack2BandPairs.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnBack2BandPairs, "btnBack2BandPairs");
            this.btnBack2BandPairs.Name = "btnBack2BandPairs";
            this.btnBack2BandPairs.UseVisualStyleBackColor = true;
            this.btnBack2BandPairs.Click += new System.EventHandler(this.btnBack2BandPairs_Click);
            // 
            // pnlStep1
            // 
            this.pnlStep1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlStep1.Controls.Add(this.btnPIMSetup2);
            this.pnlStep1.Controls.Add(this.btnRenameMSweep);
            this.pnlStep1.Controls.Add(this.btnMveMSweepDN);
            this.pnlStep1.Controls.Add(this.btnMveMSweepUP);
            this.pnlStep1.Controls.Add(this.label2);
            this.pnlStep1.Controls.Add(this.label1);
            this.pnlStep1.Controls.Add(this.tbxMsg2);
            this.pnlStep1.Controls.Add(this.btnAddMSweep);
            this.pnlStep1.Controls.Add(this.btnDelMSweep);
            this.pnlStep1.Controls.Add(this.label6);
            this.pnlStep1.Controls.Add(this.tbxMSweepName);
            this.pnlStep1.Controls.Add(this.btnAddMSweepItem);
            this.pnlStep1.Controls.Add(this.btnDelMSweepItem);
            this.pnlStep1.Controls.Add(this.cbxPIMSolution);
            this.pnlStep1.Controls.Add(this.lblTR);
            this.pnlStep1.Controls.Add(this.cbxPIMOrder);
            this.pnlStep1.Controls.Add(this.lblIMOrder);
            this.pnlStep1.Controls.Add(this.tvwMSweeps);
            this.pnlStep1.Controls.Add(this.tvwBandPairs2);
            this.pnlStep1.Controls.Add(this.btnClose);
            this.pnlStep1.Controls.Add(this.btnNext2VBandPair);
            resources.ApplyResources(this.pnlStep1, "pnlStep1");
            this.pnlStep1.Name = "pnlStep1";
            // 
            // btnPIMSetup2
            // 
            resources.ApplyResources(this.btnPIMSetup2, "btnPIMSetup2");
            this.btnPIMSetup2.Name = "btnPIMSetup2";
            this.btnPIMSetup2.UseVisualStyleBackColor = true;
            this.btnPIMSetup2.Click += new System.EventHandler(this.btnPIMSetup2_Click);
            // 
            // btnRenameMSweep
            // 
            this.btnRenameMSweep.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnRenameMSweep, "btnRenameMSweep");
            this.btnRenameMSweep.Name = "btnRenameMSweep";
            this.btnRenameMSweep.UseVisualStyleBackColor = false;
            this.btnRenameMSweep.Click += new System.EventHandler(this.btnRenameMSweep_Click);
            // 
            // btnMveMSweepDN
            // 
            this.btnMveMSweepDN.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnMveMSweepDN, "btnMveMSweepDN");
            this.btnMveMSweepDN.Name = "btnMveMSweepDN";
            this.btnMveMSweepDN.UseVisualStyleBackColor = false;
            this.btnMveMSweepDN.Click += new System.EventHandler(this.btnMveMSweepDN_Click);
            // 
            // btnMveMSweepUP
            // 
            this.btnMveMSweepUP.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnMveMSweepUP, "btnMveMSweepUP");
            this.btnMveMSweepUP.Name = "btnMveMSweepUP";
            this.btnMveMSweepUP.UseVisualStyleBackColor = false;
            this.btnMveMSweepUP.Click += new System.EventHandler(this.btnMveMSweepUP_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbxMsg2
            // 
            this.tbxMsg2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tbxMsg2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbxMsg2, "tbxMsg2");
            this.tbxMsg2.ForeColor = System.Drawing.Color.Red;
            this.tbxMsg2.Name = "tbxMsg2";
            this.tbxMsg2.ReadOnly = true;
            // 
            // btnAddMSweep
            // 
            this.btnAddMSweep.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnAddMSweep, "btnAddMSweep");
            this.btnAddMSweep.Name = "btnAddMSweep";
            this.btnAddMSweep.UseVisualStyleBackColor = false;
            this.btnAddMSweep.Click += new System.EventHandler(this.btnAddMSweep_Click);
            // 
            // btnDelMSweep
            // 
            this.btnDelMSweep.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnDelMSweep, "btnDelMSweep");
            this.btnDelMSweep.Name = "btnDelMSweep";
            this.btnDelMSweep.UseVisualStyleBackColor = false;
            this.btnDelMSweep.Click += new System.EventHandler(this.btnDelMSweep_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tbxMSweepName
            // 
            resources.ApplyResources(this.tbxMSweepName, "tbxMSweepName");
            this.tbxMSweepName.Name = "tbxMSweepName";
            // 
            // btnAddMSweepItem
            // 
            this.btnAddMSweepItem.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnAddMSweepItem, "btnAddMSweepItem");
            this.btnAddMSweepItem.Name = "btnAddMSweepItem";
            this.btnAddMSweepItem.UseVisualStyleBackColor = false;
            this.btnAddMSweepItem.Click += new System.EventHandler(this.btnAddMSweepItem_Click);
            // 
            // btnDelMSweepItem
            // 
            this.btnDelMSweepItem.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnDelMSweepItem, "btnDelMSweepItem");
            this.btnDelMSweepItem.Name = "btnDelMSweepItem";
            this.btnDelMSweepItem.UseVisualStyleBackColor = false;
            this.btnDelMSweepItem.Click += new System.EventHandler(this.btnDelMSweepItem_Click);
            // 
            // cbxPIMSolution
            // 
            this.cbxPIMSolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPIMSolution.FormattingEnabled = true;
            resources.ApplyResources(this.cbxPIMSolution, "cbxPIMSolution");
            this.cbxPIMSolution.Name = "cbxPIMSolution";
            // 
            // lblTR
            // 
            resources.ApplyResources(this.lblTR, "lblTR");
            this.lblTR.Name = "lblTR";
            // 
            // cbxPIMOrder
            // 
            this.cbxPIMOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPIMOrder.FormattingEnabled = true;
            resources.ApplyResources(this.cbxPIMOrder, "cbxPIMOrder");
            this.cbxPIMOrder.Name = "cbxPIMOrder";
            // 
            // lblIMOrder
            // 
            resources.ApplyResources(this.lblIMOrder, "lblIMOrder");
            this.lblIMOrder.Name = "lblIMOrder";
            // 
            // tvwMSweeps
            // 
            this.tvwMSweeps.AllowDrop = true;
            this.tvwMSweeps.FullRowSelect = true;
            this.tvwMSweeps.HideSelection = false;
            resources.ApplyResources(this.tvwMSweeps, "tvwMSweeps");
            this.tvwMSweeps.Name = "tvwMSweeps";
            this.tvwMSweeps.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwMSweeps_AfterSelect);
            // 
            // tvwBandPairs2
            // 
            this.tvwBandPairs2.FullRowSelect = true;
            this.tvwBandPairs2.HideSelection = false;
            resources.ApplyResources(this.tvwBandPairs2, "tvwBandPairs2");
            this.tvwBandPairs2.Name = "tvwBandPairs2";
            this.tvwBandPairs2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwBandPairs2_AfterSelect);
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnNext2VBandPair
            // 
            this.btnNext2VBandPair.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnNext2VBandPair, "btnNext2VBandPair");
            this.btnNext2VBandPair.Name = "btnNext2VBandPair";
            this.btnNext2VBandPair.UseVisualStyleBackColor = true;
            this.btnNext2VBandPair.Click += new System.EventHandler(this.btnNext2VBandPair_Click);
            // 
            // pnlStep2
            // 
            this.pnlStep2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlStep2.Controls.Add(this.tvwVBands);
            this.pnlStep2.Controls.Add(this.btnRenameVBPair);
            this.pnlStep2.Controls.Add(this.pnlIMs);
            this.pnlStep2.Controls.Add(this.label5);
            this.pnlStep2.Controls.Add(this.label4);
            this.pnlStep2.Controls.Add(this.btnBack2Sweep);
            this.pnlStep2.Controls.Add(this.btnPIMSetup);
            this.pnlStep2.Controls.Add(this.btnDelVBandPair);
            this.pnlStep2.Controls.Add(this.btnAddBandPair);
            this.pnlStep2.Controls.Add(this.btnDelVBand);
            this.pnlStep2.Controls.Add(this.tvwBandPairs);
            this.pnlStep2.Controls.Add(this.label3);
            this.pnlStep2.Controls.Add(this.tbxVBandName);
            this.pnlStep2.Controls.Add(this.tbxMin);
            this.pnlStep2.Controls.Add(this.tbxMax);
            this.pnlStep2.Controls.Add(this.label12);
            this.pnlStep2.Controls.Add(this.label13);
            this.pnlStep2.Controls.Add(this.label7);
            this.pnlStep2.Controls.Add(this.lblBandPairName2);
            this.pnlStep2.Controls.Add(this.btnAddVBand);
            this.pnlStep2.Controls.Add(this.tbxBandPairName);
            this.pnlStep2.Controls.Add(this.tbxMsg1);
            resources.ApplyResources(this.pnlStep2, "pnlStep2");
            this.pnlStep2.Name = "pnlStep2";
            // 
            // tvwVBands
            // 
            this.tvwVBands.FullRowSelect = true;
            this.tvwVBands.HideSelection = false;
            resources.ApplyResources(this.tvwVBands, "tvwVBands");
            this.tvwVBands.Name = "tvwVBands";
            this.tvwVBands.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwVBands_AfterSelect);
            this.tvwVBands.DoubleClick += new System.EventHandler(this.tvwVBands_DoubleClick);
            // 
            // btnRenameVBPair
            // 
            resources.ApplyResources(this.btnRenameVBPair, "btnRenameVBPair");
            this.btnRenameVBPair.Name = "btnRenameVBPair";
            this.btnRenameVBPair.UseVisualStyleBackColor = true;
            this.btnRenameVBPair.Click += new System.EventHandler(this.btnRenameVBPair_Click);
            // 
            // pnlIMs
            // 
            this.pnlIMs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlIMs.Controls.Add(this.chkIM5L);
            this.pnlIMs.Controls.Add(this.chkIM3L);
            this.pnlIMs.Controls.Add(this.chkIM3R);
            this.pnlIMs.Controls.Add(this.chkH2);
            this.pnlIMs.Controls.Add(this.chkIM5R);
            this.pnlIMs.Controls.Add(this.chkIM2);
            resources.ApplyResources(this.pnlIMs, "pnlIMs");
            this.pnlIMs.Name = "pnlIMs";
            // 
            // chkIM5L
            // 
            resources.ApplyResources(this.chkIM5L, "chkIM5L");
            this.chkIM5L.Name = "chkIM5L";
            this.chkIM5L.UseVisualStyleBackColor = true;
            this.chkIM5L.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // chkIM3L
            // 
            resources.ApplyResources(this.chkIM3L, "chkIM3L");
            this.chkIM3L.Name = "chkIM3L";
            this.chkIM3L.UseVisualStyleBackColor = true;
            this.chkIM3L.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // chkIM3R
            // 
            resources.ApplyResources(this.chkIM3R, "chkIM3R");
            this.chkIM3R.Name = "chkIM3R";
            this.chkIM3R.UseVisualStyleBackColor = true;
            this.chkIM3R.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // chkH2
            // 
            resources.ApplyResources(this.chkH2, "chkH2");
            this.chkH2.Name = "chkH2";
            this.chkH2.UseVisualStyleBackColor = true;
            this.chkH2.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // chkIM5R
            // 
            resources.ApplyResources(this.chkIM5R, "chkIM5R");
            this.chkIM5R.Name = "chkIM5R";
            this.chkIM5R.UseVisualStyleBackColor = true;
            this.chkIM5R.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // chkIM2
            // 
            resources.ApplyResources(this.chkIM2, "chkIM2");
            this.chkIM2.Name = "chkIM2";
            this.chkIM2.UseVisualStyleBackColor = true;
            this.chkIM2.Click += new System.EventHandler(this.chkIM_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btnBack2Sweep
            // 
            this.btnBack2Sweep.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnBack2Sweep, "btnBack2Sweep");
            this.btnBack2Sweep.Name = "btnBack2Sweep";
            this.btnBack2Sweep.UseVisualStyleBackColor = true;
            this.btnBack2Sweep.Click += new System.EventHandler(this.btnBack2Sweep_Click);
            // 
            // btnPIMSetup
            // 
            resources.ApplyResources(this.btnPIMSetup, "btnPIMSetup");
            this.btnPIMSetup.Name = "btnPIMSetup";
            this.btnPIMSetup.UseVisualStyleBackColor = true;
            this.btnPIMSetup.Click += new System.EventHandler(this.btnPIMSetup_Click);
            // 
            // btnDelVBandPair
            // 
            resources.ApplyResources(this.btnDelVBandPair, "btnDelVBandPair");
            this.btnDelVBandPair.Name = "btnDelVBandPair";
            this.btnDelVBandPair.UseVisualStyleBackColor = true;
            this.btnDelVBandPair.Click += new System.EventHandler(this.btnDelVBandPair_Click);
            // 
            // btnAddBandPair
            // 
            resources.ApplyResources(this.btnAddBandPair, "btnAddBandPair");
            this.btnAddBandPair.Name = "btnAddBandPair";
            this.btnAddBandPair.UseVisualStyleBackColor = true;
            this.btnAddBandPair.Click += new System.EventHandler(this.btnAddBandPair_Click);
            // 
            // btnDelVBand
            // 
            resources.ApplyResources(this.btnDelVBand, "btnDelVBand");
            this.btnDelVBand.Name = "btnDelVBand";
            this.btnDelVBand.UseVisualStyleBackColor = true;
            this.btnDelVBand.Click += new System.EventHandler(this.btnDelVBand_Click);
            // 
            // tvwBandPairs
            // 
            this.tvwBandPairs.FullRowSelect = true;
            this.tvwBandPairs.HideSelection = false;
            resources.ApplyResources(this.tvwBandPairs, "tvwBandPairs");
            this.tvwBandPairs.Name = "tvwBandPairs";
            this.tvwBandPairs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwBandPairs_AfterSelect);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbxVBandName
            // 
            resources.ApplyResources(this.tbxVBandName, "tbxVBandName");
            this.tbxVBandName.Name = "tbxVBandName";
            // 
            // tbxMin
            // 
            resources.ApplyResources(this.tbxMin, "tbxMin");
            this.tbxMin.Name = "tbxMin";
            this.tbxMin.Validating += new System.ComponentModel.CancelEventHandler(this.VBand_Validating);
            // 
            // tbxMax
            // 
            resources.ApplyResources(this.tbxMax, "tbxMax");
            this.tbxMax.Name = "tbxMax";
            this.tbxMax.Validating += new System.ComponentModel.CancelEventHandler(this.VBand_Validating);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // lblBandPairName2
            // 
            resources.ApplyResources(this.lblBandPairName2, "lblBandPairName2");
            this.lblBandPairName2.Name = "lblBandPairName2";
            // 
            // btnAddVBand
            // 
            resources.ApplyResources(this.btnAddVBand, "btnAddVBand");
            this.btnAddVBand.Name = "btnAddVBand";
            this.btnAddVBand.UseVisualStyleBackColor = true;
            this.btnAddVBand.Click += new System.EventHandler(this.btnAddVBand_Click);
            // 
            // tbxBandPairName
            // 
            resources.ApplyResources(this.tbxBandPairName, "tbxBandPairName");
            this.tbxBandPairName.Name = "tbxBandPairName";
            // 
            // tbxMsg1
            // 
            this.tbxMsg1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.tbxMsg1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbxMsg1, "tbxMsg1");
            this.tbxMsg1.ForeColor = System.Drawing.Color.Red;
            this.tbxMsg1.Name = "tbxMsg1";
            this.tbxMsg1.ReadOnly = true;
            // 
            // FormMSweepSetup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlStep1);
            this.Controls.Add(this.pnlStep2);
            this.Controls.Add(this.pnlStep2PIMSetting);
            this.Name = "FormMSweepSetup";
            this.Load += new System.EventHandler(this.FormMSweepSetup_Load);
            this.pnlStep2PIMSetting.ResumeLayout(false);
            this.pnlStep1.ResumeLayout(false);
            this.pnlStep1.PerformLayout();
            this.pnlStep2.ResumeLayout(false);
            this.pnlStep2.PerformLayout();
            this.pnlIMs.ResumeLayout(false);
            this.pnlIMs.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlStep2PIMSetting;
        private System.Windows.Forms.Panel pnlStep1;
        private System.Windows.Forms.Panel pnlStep2;
        private System.Windows.Forms.TextBox tbxMin;
        private System.Windows.Forms.TextBox tbxMax;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label lblBandPairName2;
        private System.Windows.Forms.Button btnAddVBand;
        private System.Windows.Forms.ComboBox cbxPIMOrder;
        private System.Windows.Forms.Label lblIMOrder;
        private System.Windows.Forms.Button btnDelMSweepItem;
        private System.Windows.Forms.ComboBox cbxPIMSolution;
        private System.Windows.Forms.Label lblTR;
        private System.Windows.Forms.Button btnAddMSweepItem;
        private System.Windows.Forms.Button btnNext2VBandPair;
        private System.Windows.Forms.Button btnBack2Sweep;
        private System.Windows.Forms.TextBox tbxBandPairName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxVBandName;
        private System.Windows.Forms.Button btnAddMSweep;
        private System.Windows.Forms.Button btnDelMSweep;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbxMSweepName;
        private System.Windows.Forms.TreeView tvwMSweeps;
        private System.Windows.Forms.TreeView tvwBandPairs;
        private System.Windows.Forms.Button btnDelVBand;
        private System.Windows.Forms.Button btnDelVBandPair;
        private System.Windows.Forms.Button btnAddBandPair;
        private System.Windows.Forms.TreeView tvwBandPairs2;
        private System.Windows.Forms.Button btnPIMSetup;
        private System.Windows.Forms.Button btnBack2BandPairs;
        private System.Windows.Forms.TextBox tbxMsg1;
        private System.Windows.Forms.TextBox tbxMsg2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnMveMSweepDN;
        private System.Windows.Forms.Button btnMveMSweepUP;
        private System.Windows.Forms.Panel pnlIMs;
        private System.Windows.Forms.CheckBox chkIM5L;
        private System.Windows.Forms.CheckBox chkIM3L;
        private System.Windows.Forms.CheckBox chkIM3R;
        private System.Windows.Forms.CheckBox chkH2;
        private System.Windows.Forms.CheckBox chkIM5R;
        private System.Windows.Forms.CheckBox chkIM2;
        private System.Windows.Forms.Button btnPIMSetup2;
        private System.Windows.Forms.Button btnRenameMSweep;
        private System.Windows.Forms.Button btnRenameVBPair;
        private System.Windows.Forms.TreeView tvwVBands;
        private System.Windows.Forms.Button btnClose;
    }
}
