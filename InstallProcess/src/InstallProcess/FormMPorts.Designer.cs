namespace InstallProcess
{
    partial class FormMPorts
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMPorts));
            this.rtnSignleTxPort = new System.Windows.Forms.RadioButton();
            this.rtnMultipleTxPorts = new System.Windows.Forms.RadioButton();
            this.bntOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtnSignleTxPort
            // 
            resources.ApplyResources(this.rtnSignleTxPort, "rtnSignleTxPort");
            this.rtnSignleTxPort.Checked = true;
            this.rtnSignleTxPort.Name = "rtnSignleTxPort";
            this.rtnSignleTxPort.TabStop = true;
            this.rtnSignleTxPort.UseVisualStyleBackColor = true;
            // 
            // rtnMultipleTxPorts
            // 
            resources.ApplyResources(this.rtnMultipleTxPorts, "rtnMultipleTxPorts");
            this.rtnMultipleTxPorts.Name = "rtnMultipleTxPorts";
            this.rtnMultipleTxPorts.UseVisualStyleBackColor = true;
            // 
            // bntOK
            // 
            this.bntOK.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this.bntOK, "bntOK");
            this.bntOK.Name = "bntOK";
            this.bntOK.UseVisualStyleBackColor = true;
            this.bntOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.rtnMultipleTxPorts);
            this.panel1.Controls.Add(this.rtnSignleTxPort);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.bntOK);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // FormMPorts
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMPorts";
            this.ShowIcon = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button bntOK;
        private System.Windows.Forms.RadioButton rtnSignleTxPort;
        private System.Windows.Forms.RadioButton rtnMultipleTxPorts;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
