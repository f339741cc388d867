namespace PIMDaemon
{
    partial class FormLTPS
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLTPS));
            this.btnClear = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tbxHours = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxCycleNumber = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbxDays = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.tbxLog = new System.Windows.Forms.TextBox();
            this.tbxTimeBeforeBreak = new System.Windows.Forms.TextBox();
            this.tbxBrokenTime = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tbxSaveHours = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnClear
            // 
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tbxHours
            // 
            resources.ApplyResources(this.tbxHours, "tbxHours");
            this.tbxHours.Name = "tbxHours";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Tag = " ";
            // 
            // tbxCycleNumber
            // 
            resources.ApplyResources(this.tbxCycleNumber, "tbxCycleNumber");
            this.tbxCycleNumber.Name = "tbxCycleNumber";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tbxDays
            // 
            resources.ApplyResources(this.tbxDays, "tbxDays");
            this.tbxDays.Name = "tbxDays";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnStop
            // 
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnRun
            // 
            resources.ApplyResources(this.btnRun, "btnRun");
            this.btnRun.Name = "btnRun";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // tbxLog
            // 
            this.tbxLog.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tbxLog, "tbxLog");
            this.tbxLog.Name = "tbxLog";
            this.tbxLog.ReadOnly = true;
            // 
            // tbxTimeBeforeBreak
            // 
            resources.ApplyResources(this.tbxTimeBeforeBreak, "tbxTimeBeforeBreak");
            this.tbxTimeBeforeBreak.Name = "tbxTimeBeforeBreak";
            // 
            // tbxBrokenTime
            // 
            resources.ApplyResources(this.tbxBrokenTime, "tbxBrokenTime");
            this.tbxBrokenTime.Name = "tbxBrokenTime";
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
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.label8.Tag = " ";
            // 
            // tbxSaveHours
            // 
            resources.ApplyResources(this.tbxSaveHours, "tbxSaveHours");
            this.tbxSaveHours.Name = "tbxSaveHours";
            // 
            // FormLTPS
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tbxSaveHours);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tbxHours);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbxCycleNumber);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tbxDays);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.tbxLog);
            this.Controls.Add(this.tbxTimeBeforeBreak);
            this.Controls.Add(this.tbxBrokenTime);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "FormLTPS";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormLTPS_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormLTPS_FormClosed);
            this.Shown += new System.EventHandler(this.FormLTPS_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbxHours;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxCycleNumber;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbxDays;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.TextBox tbxLog;
        private System.Windows.Forms.TextBox tbxTimeBeforeBreak;
        private System.Windows.Forms.TextBox tbxBrokenTime;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbxSaveHours;
    }
}
