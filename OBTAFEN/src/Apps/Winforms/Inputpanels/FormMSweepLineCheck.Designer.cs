using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormMSweepLineCheck
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMSweepLineCheck));
            this.pnlFoot = new System.Windows.Forms.Panel();
            this.btnSkip = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.lblCheck = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.pnlItems = new System.Windows.Forms.Panel();
            this.cbxRX = new System.Windows.Forms.ComboBox();
            this.cbxF2 = new System.Windows.Forms.ComboBox();
            this.cbxF1 = new System.Windows.Forms.ComboBox();
            this.lblRxBand = new System.Windows.Forms.Label();
            this.lblF2Band = new System.Windows.Forms.Label();
            this.lblF1Band = new System.Windows.Forms.Label();
            this.lblSweepTitle = new System.Windows.Forms.Label();
            this.pnlHead = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlWork = new System.Windows.Forms.Panel();
            this.pnlFoot.SuspendLayout();
            this.pnlItems.SuspendLayout();
            this.pnlHead.SuspendLayout();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFoot
            // 
            resources.ApplyResources(this.pnlFoot, "pnlFoot");
            this.pnlFoot.Controls.Add(this.btnSkip);
            this.pnlFoot.Controls.Add(this.btnNo);
            this.pnlFoot.Controls.Add(this.lblCheck);
            this.pnlFoot.Controls.Add(this.btnYes);
            this.pnlFoot.Name = "pnlFoot";
            // 
            // btnSkip
            // 
            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.Name = "btnNo";
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // lblCheck
            // 
            resources.ApplyResources(this.lblCheck, "lblCheck");
            this.lblCheck.ForeColor = System.Drawing.Color.Blue;
            this.lblCheck.Name = "lblCheck";
            // 
            // btnYes
            // 
            resources.ApplyResources(this.btnYes, "btnYes");
            this.btnYes.Name = "btnYes";
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // pnlItems
            // 
            resources.ApplyResources(this.pnlItems, "pnlItems");
            this.pnlItems.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlItems.Controls.Add(this.cbxRX);
            this.pnlItems.Controls.Add(this.cbxF2);
            this.pnlItems.Controls.Add(this.cbxF1);
            this.pnlItems.Controls.Add(this.lblRxBand);
            this.pnlItems.Controls.Add(this.lblF2Band);
            this.pnlItems.Controls.Add(this.lblF1Band);
            this.pnlItems.Controls.Add(this.lblSweepTitle);
            this.pnlItems.Name = "pnlItems";
            // 
            // cbxRX
            // 
            resources.ApplyResources(this.cbxRX, "cbxRX");
            this.cbxRX.BackColor = System.Drawing.SystemColors.Window;
            this.cbxRX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxRX.FormattingEnabled = true;
            this.cbxRX.Name = "cbxRX";
            // 
            // cbxF2
            // 
            resources.ApplyResources(this.cbxF2, "cbxF2");
            this.cbxF2.BackColor = System.Drawing.SystemColors.Window;
            this.cbxF2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxF2.FormattingEnabled = true;
            this.cbxF2.Name = "cbxF2";
            // 
            // cbxF1
            // 
            resources.ApplyResources(this.cbxF1, "cbxF1");
            this.cbxF1.BackColor = System.Drawing.SystemColors.Window;
            this.cbxF1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxF1.FormattingEnabled = true;
            this.cbxF1.Name = "cbxF1";
            // 
            // lblRxBand
            // 
            resources.ApplyResources(this.lblRxBand, "lblRxBand");
            this.lblRxBand.Name = "lblRxBand";
            // 
            // lblF2Band
            // 
            resources.ApplyResources(this.lblF2Band, "lblF2Band");
            this.lblF2Band.Name = "lblF2Band";
            // 
            // lblF1Band
            // 
            resources.ApplyResources(this.lblF1Band, "lblF1Band");
            this.lblF1Band.Name = "lblF1Band";
            // 
            // lblSweepTitle
            // 
            resources.ApplyResources(this.lblSweepTitle, "lblSweepTitle");
            this.lblSweepTitle.Name = "lblSweepTitle";
            // 
            // pnlHead
            // 
            resources.ApplyResources(this.pnlHead, "pnlHead");
            this.pnlHead.Controls.Add(this.lblTitle);
            this.pnlHead.Name = "pnlHead";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlWork.Controls.Add(this.pnlItems);
            this.pnlWork.Controls.Add(this.pnlHead);
            this.pnlWork.Controls.Add(this.pnlFoot);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.Name = "pnlWork";
            // 
            // FormMSweepLineCheck
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "FormMSweepLineCheck";
            this.pnlFoot.ResumeLayout(false);
            this.pnlItems.ResumeLayout(false);
            this.pnlHead.ResumeLayout(false);
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlFoot;
        private System.Windows.Forms.Panel pnlItems;
        private System.Windows.Forms.Panel pnlWork;
        private Button btnYes;
        private Panel pnlHead;
        private Label lblTitle;
        private Label lblRxBand;
        private Label lblF2Band;
        private Label lblF1Band;
        private Label lblSweepTitle;
        private Label lblCheck;
        private Button btnNo;
        private Button btnSkip;
        private ComboBox cbxF2;
        private ComboBox cbxF1;
        private ComboBox cbxRX;
	}
}
