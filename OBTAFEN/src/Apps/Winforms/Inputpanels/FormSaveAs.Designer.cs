using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormSaveAs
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSaveAs));
            this.btnOK = new System.Windows.Forms.Button();
            this.tbxCustomerConfig = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlWork = new System.Windows.Forms.Panel();
            this.lblTips = new System.Windows.Forms.Label();
            this.btnOverwrite = new System.Windows.Forms.Button();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tbxCustomerConfig
            // 
            resources.ApplyResources(this.tbxCustomerConfig, "tbxCustomerConfig");
            this.tbxCustomerConfig.Name = "tbxCustomerConfig";
            this.tbxCustomerConfig.Enter += new System.EventHandler(this.tbxCustomerConfig_Enter);
            this.tbxCustomerConfig.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbxCustomerConfig_KeyPress);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pnlWork
            // 
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlWork.Controls.Add(this.lblTips);
            this.pnlWork.Controls.Add(this.label5);
            this.pnlWork.Controls.Add(this.tbxCustomerConfig);
            this.pnlWork.Controls.Add(this.btnOK);
            this.pnlWork.Controls.Add(this.btnOverwrite);
            this.pnlWork.Name = "pnlWork";
            // 
            // lblTips
            // 
            resources.ApplyResources(this.lblTips, "lblTips");
            this.lblTips.ForeColor = System.Drawing.Color.Red;
            this.lblTips.Name = "lblTips";
            // 
            // btnOverwrite
            // 
            resources.ApplyResources(this.btnOverwrite, "btnOverwrite");
            this.btnOverwrite.Name = "btnOverwrite";
            this.btnOverwrite.UseVisualStyleBackColor = true;
            this.btnOverwrite.Click += new System.EventHandler(this.btnOverwrite_Click);
            // 
            // FormSaveAs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "FormSaveAs";
            this.Deactivate += new System.EventHandler(this.FormSaveAs_Deactivate);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox tbxCustomerConfig;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.Label lblTips;
        private System.Windows.Forms.Button btnOverwrite;
    }
}
