namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    partial class FormDevList2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tlpWork;
        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.Panel pnlItems;
        private System.Windows.Forms.Panel pnlBody;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDevList2));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlItems = new System.Windows.Forms.Panel();
            this.tlpWork = new System.Windows.Forms.TableLayoutPanel();
            this.pnlWork.SuspendLayout();
            this.pnlBody.SuspendLayout();
            this.pnlItems.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.pnlWork.Controls.Add(this.pnlBody);
            this.pnlWork.Name = "pnlWork";
            // 
            // pnlBody
            // 
            resources.ApplyResources(this.pnlBody, "pnlBody");
            this.pnlBody.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlBody.Controls.Add(this.pnlItems);
            this.pnlBody.Name = "pnlBody";
            // 
            // pnlItems
            // 
            resources.ApplyResources(this.pnlItems, "pnlItems");
            this.pnlItems.BackColor = System.Drawing.Color.Transparent;
            this.pnlItems.Controls.Add(this.tlpWork);
            this.pnlItems.Name = "pnlItems";
            // 
            // tlpWork
            // 
            resources.ApplyResources(this.tlpWork, "tlpWork");
            this.tlpWork.BackColor = System.Drawing.Color.Transparent;
            this.tlpWork.Name = "tlpWork";
            // 
            // FormDevList2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.pnlWork);
            this.Name = "FormDevList2";
            this.pnlWork.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            this.pnlItems.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
