/*
 * A dialog for entering a DUT serial number, prefilled from a scanned barcode. On confirm, the
 * trimmed text is stored in the inherited appConfig.DUTSerail, then the main form's UpdateDutSN is
 * called and the dialog closes. Escape, or losing focus, closes it without saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static OBTAFEN.Platform.Utils.BarCodeHook;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
	public class FormDUT : Winforms.Main.FormBase
	{
        private BarCodes _barCode;

        private FormMain formMain;

        private IContainer components;
        private Button btnOK;
        private TextBox tbxDUT;
        private Label label5;
        private Panel pnlWork;

		public FormDUT(BarCodes barCode,FormMain formMain)
		{
			InitializeComponent();
            this.formMain = formMain;
            this._barCode = barCode;

            if (barCode.BarCode != null)
            {
                // Null characters are stripped, so a '\0'-padded barcode buffer shows only its
                // other characters.
                this.tbxDUT.Text = barCode.BarCode.Replace("\0", "");    
            }
		}

		#region 按钮事件处理

		/// <summary>
		/// 确认按钮:保存输入值后 关闭此窗体
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{			
			// The value is stored before the main form is notified and before Close.
			appConfig.DUTSerail  = this.tbxDUT.Text.Trim();

            formMain.UpdateDutSN();

            Close();
		}

        private void FormDUT_Deactivate(object sender, EventArgs e)
        {
            Close();
        }

        private void tbxDUT_KeyPress(object sender, KeyPressEventArgs e)
        {
            // While the barcode hook's VirtKey holds 0x0D, this keystroke is ignored and VirtKey
            // is reset to 0. Only a later Enter (char 13) reaches the OK button.
            if (_barCode.VirtKey == 0x0D)
            {
                _barCode.VirtKey = 0;
            }
            else if(e.KeyChar == (char)13)
            {
                btnOK.PerformClick();
            }
            else if (e.KeyChar == (char)27)
            {
                Close();
            }
        }
		#endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resources. Deactivate is wired here, so clicking
        /// away closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormDUT));
            this.btnOK = new Button();
            this.tbxDUT = new TextBox();
            this.label5 = new Label();
            this.pnlWork = new Panel();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // tbxDUT
            // 
            resources.ApplyResources(this.tbxDUT, "tbxDUT");
            this.tbxDUT.Name = "tbxDUT";
            this.tbxDUT.KeyPress += new KeyPressEventHandler(this.tbxDUT_KeyPress);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pnlWork
            // 
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.label5);
            this.pnlWork.Controls.Add(this.tbxDUT);
            this.pnlWork.Controls.Add(this.btnOK);
            this.pnlWork.Name = "pnlWork";
            // 
            // FormDUT
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "FormDUT";
            this.Deactivate += new EventHandler(this.FormDUT_Deactivate);
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
