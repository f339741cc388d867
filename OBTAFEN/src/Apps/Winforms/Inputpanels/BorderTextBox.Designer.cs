namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    partial class BorderTextBox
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.TextValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // TextValue
            // 
            this.TextValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextValue.Location = new System.Drawing.Point(0, 0);
            this.TextValue.Name = "TextValue";
            this.TextValue.Size = new System.Drawing.Size(389, 21);
            this.TextValue.TabIndex = 0;
            // 
            // BorderTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextValue);
            this.Name = "BorderTextBox";
            this.Size = new System.Drawing.Size(389, 51);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox TextValue;
    }
}
