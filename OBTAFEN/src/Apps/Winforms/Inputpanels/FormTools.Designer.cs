using System.Drawing;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormTools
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTools));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlItems = new System.Windows.Forms.Panel();
            this.tlpWork = new System.Windows.Forms.TableLayoutPanel();
            this.lblSimulator = new System.Windows.Forms.Label();
            this.lblLogout = new System.Windows.Forms.Label();
            this.lblLogin = new System.Windows.Forms.Label();
            this.lblReset = new System.Windows.Forms.Label();
            this.lblRecall = new System.Windows.Forms.Label();
            this.lblSaveAs = new System.Windows.Forms.Label();
            this.pnlWork.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlItems.SuspendLayout();
            this.tlpWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.pnlWork.Controls.Add(this.pnlBody);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.Name = "pnlWork";
            // 
            // pnlBody
            // 
            this.pnlBody.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlBody.Controls.Add(this.pnlItems);
            resources.ApplyResources(this.pnlBody, "pnlBody");
            this.pnlBody.Name = "pnlBody";
            // 
            // pnlItems
            // 
            this.pnlItems.BackColor = System.Drawing.Color.Transparent;
            this.pnlItems.Controls.Add(this.tlpWork);
            resources.ApplyResources(this.pnlItems, "pnlItems");
            this.pnlItems.Name = "pnlItems";
            // 
            // tlpWork
            // 
            this.tlpWork.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tlpWork, "tlpWork");
            this.tlpWork.Controls.Add(this.lblSimulator, 0, 5);
            this.tlpWork.Controls.Add(this.lblLogout, 0, 4);
            this.tlpWork.Controls.Add(this.lblLogin, 0, 3);
            this.tlpWork.Controls.Add(this.lblReset, 0, 1);
            this.tlpWork.Controls.Add(this.lblRecall, 0, 0);
            this.tlpWork.Controls.Add(this.lblSaveAs, 0, 2);
            this.tlpWork.Name = "tlpWork";
            // 
            // lblSimulator
            // 
            resources.ApplyResources(this.lblSimulator, "lblSimulator");
            this.lblSimulator.Name = "lblSimulator";
            this.lblSimulator.Tag = "Simulator";
            // 
            // lblLogout
            // 
            resources.ApplyResources(this.lblLogout, "lblLogout");
            this.lblLogout.Name = "lblLogout";
            this.lblLogout.Tag = "Logout";
            // 
            // lblLogin
            // 
            resources.ApplyResources(this.lblLogin, "lblLogin");
            this.lblLogin.Name = "lblLogin";
            this.lblLogin.Tag = "Login";
            // 
            // lblReset
            // 
            resources.ApplyResources(this.lblReset, "lblReset");
            this.lblReset.BackColor = System.Drawing.Color.Transparent;
            this.tlpWork.SetColumnSpan(this.lblReset, 2);
            this.lblReset.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblReset.Name = "lblReset";
            this.lblReset.Tag = "Reset";
            // 
            // lblRecall
            // 
            resources.ApplyResources(this.lblRecall, "lblRecall");
            this.lblRecall.BackColor = System.Drawing.Color.Transparent;
            this.tlpWork.SetColumnSpan(this.lblRecall, 2);
            this.lblRecall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblRecall.Name = "lblRecall";
            this.lblRecall.Tag = "Recall";
            // 
            // lblSaveAs
            // 
            resources.ApplyResources(this.lblSaveAs, "lblSaveAs");
            this.lblSaveAs.Name = "lblSaveAs";
            this.lblSaveAs.Tag = "Save As";
            // 
            // FormTools
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.pnlWork);
            this.Name = "FormTools";
            this.pnlWork.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.pnlItems.ResumeLayout(false);
            this.tlpWork.ResumeLayout(false);
            this.tlpWork.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpWork;
        private System.Windows.Forms.Label lblRecall;
        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.Panel pnlItems;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.Label lblReset;
        private System.Windows.Forms.Label lblSaveAs;
        private System.Windows.Forms.Label lblLogout;
        private System.Windows.Forms.Label lblLogin;
        private System.Windows.Forms.Label lblSimulator;
	}
}
