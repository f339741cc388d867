namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    partial class Form2ToneTimeScroll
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2ToneTimeScroll));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCurrTotal = new System.Windows.Forms.Button();
            this.btnTail = new System.Windows.Forms.Button();
            this.btnHead = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnGo = new System.Windows.Forms.Button();
            this.tbxSectionEnd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxSectionBegin = new System.Windows.Forms.TextBox();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlWork.Controls.Add(this.label2);
            this.pnlWork.Controls.Add(this.btnCurrTotal);
            this.pnlWork.Controls.Add(this.btnTail);
            this.pnlWork.Controls.Add(this.btnHead);
            this.pnlWork.Controls.Add(this.btnNext);
            this.pnlWork.Controls.Add(this.btnPrev);
            this.pnlWork.Controls.Add(this.btnGo);
            this.pnlWork.Controls.Add(this.tbxSectionEnd);
            this.pnlWork.Controls.Add(this.label3);
            this.pnlWork.Controls.Add(this.tbxSectionBegin);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.Name = "pnlWork";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnCurrTotal
            // 
            resources.ApplyResources(this.btnCurrTotal, "btnCurrTotal");
            this.btnCurrTotal.Name = "btnCurrTotal";
            this.btnCurrTotal.UseVisualStyleBackColor = true;
            this.btnCurrTotal.Click += new System.EventHandler(this.btnCurrTotal_Click);
            // 
            // btnTail
            // 
            resources.ApplyResources(this.btnTail, "btnTail");
            this.btnTail.Name = "btnTail";
            this.btnTail.UseVisualStyleBackColor = true;
            this.btnTail.Click += new System.EventHandler(this.btnTail_Click);
            // 
            // btnHead
            // 
            resources.ApplyResources(this.btnHead, "btnHead");
            this.btnHead.Name = "btnHead";
            this.btnHead.UseVisualStyleBackColor = true;
            this.btnHead.Click += new System.EventHandler(this.btnHead_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrev
            // 
            resources.ApplyResources(this.btnPrev, "btnPrev");
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnGo
            // 
            resources.ApplyResources(this.btnGo, "btnGo");
            this.btnGo.Name = "btnGo";
            this.btnGo.UseVisualStyleBackColor = true;
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // tbxSectionEnd
            // 
            resources.ApplyResources(this.tbxSectionEnd, "tbxSectionEnd");
            this.tbxSectionEnd.Name = "tbxSectionEnd";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbxSectionBegin
            // 
            resources.ApplyResources(this.tbxSectionBegin, "tbxSectionBegin");
            this.tbxSectionBegin.Name = "tbxSectionBegin";
            // 
            // Form2ToneTimeScroll
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "Form2ToneTimeScroll";
            this.Deactivate += new System.EventHandler(this.Form2ToneTimeScroll_Deactivate);
            this.Shown += new System.EventHandler(this.Form2ToneTimeScroll_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form2ToneTimeScroll_KeyUp);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.TextBox tbxSectionEnd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxSectionBegin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCurrTotal;
        private System.Windows.Forms.Button btnTail;
        private System.Windows.Forms.Button btnHead;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnGo;
    }
}
