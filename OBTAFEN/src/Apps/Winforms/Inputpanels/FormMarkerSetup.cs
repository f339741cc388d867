/*
 * Lets the user pick one of five chart markers, Delta or Clear from a column of labels, and edits
 * the chosen marker in a FormMarkerInputer docked beside the list. The class fills in
 * FormListInputer's template methods: the table to list, how each label is wired, which label
 * matches the chart's active marker when the form is shown, what a pick does and what OK does.
 * Each label's Tag holds an integer that picks the action. A marker or Delta pick stores the
 * target marker in _markIndex, which getActiveMarkIndex exposes. The inputer is built on the first
 * such pick and then reused, and OK closes the form only once the inputer's entries pass its
 * check.
 */
namespace OBTAFEN.Apps.Winforms.Inputpanels
{
	using System.Windows.Forms;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using OBTAFEN.Apps.Winforms.Main;


/** <remarks>
	*  1. Marker list: select one of the Markers
	*  2. Marker Setting / Delta show the Marker value inputer
	*  3. Marker Off turn off Marker
	*/
	
	public class FormMarkerSetup : FormListInputer
	{
		#region <<print functions>>
		 
		/// <summary>
		/// Width handed in by the creator. It sets the form's minimum width once the inputer is
		/// added, and the right edge is aligned to it.
		/// </summary>
		private int senderWidth;
		private FormMain frmMain;
		private FormMarkerInputer _inputer; 
		/// <summary>
		/// Target marker index 0-4. itemNameWhenShown sets it from the chart and itemActiving sets
		/// it on a pick.
		/// </summary>
		private int _markIndex;
		private System.ComponentModel.IContainer components;
		TableLayoutPanel tlpWork;
		Label lblMark1;
		Label lblMark2;
		Label lblMark3;
		private Panel panel1;
		Label lblMark4;
		Label lblMark5;
		Label lblClear;
		Label lblDelta;

		public FormMarkerSetup(int w, FormMain frmMain)
		{
			InitializeComponent();

			this.frmMain = frmMain;
			this.senderWidth = w;
		}

		/// <summary>
		/// After a Delta pick this returns the chart's active marker, never 5.
		/// </summary>
		internal int getActiveMarkIndex()
		{
			return this._markIndex;
		}
        
		private void showNumberInputer(Boolean showDelta)
		{
			// The inputer is built only once. Later picks just reload its values, so the sizing
			// and placing below happen a single time.
			if (_inputer != null) {
				_inputer.setValuesToInputer(showDelta);
				return;
			}        
			this._inputer = new FormMarkerInputer(this.frmMain, this, new Padding(1,0,0,0));
			// A Form must stop being top-level before it can take a parent control.
			this._inputer.TopLevel = false;
			this._inputer.Dock = DockStyle.Right;

			this._inputer.BringToFront();
			this._inputer.Parent = panel1;

			// If the panel is taller, the inputer is stretched to fill it; otherwise the whole
			// form grows to the inputer's height.
			if (panel1.ClientSize.Height > this._inputer.Height) {
				_inputer.Height = panel1.ClientSize.Height;
			} else {
				this.Height = _inputer.Height;

			}
			
			// prepare size and location
			if (senderWidth > this.Width)
			{
				// With senderWidth 200, Width 150 and an inputer 150 wide, Width becomes 350.
				this.Width = senderWidth + _inputer.Size.Width;
			} else {
				this.Width = this.Width + _inputer.Size.Width;
			}
			
			// Keeps the right edge at the sender's right edge and lifts the form by its height.
			// With X 500, senderWidth 200 and new Width 350, X becomes 350.
			this.Location = new Point(this.Location.X + senderWidth - this.Width,this.Location.Y  - this.Height);
			
			// keep put beside to right
			this._inputer.Location = new Point(
                panel1.Left + panel1.Width , panel1.Top);

			this._inputer.setValuesToInputer(showDelta);
			this._inputer.Show();
		}

		#endregion

		#region template implemented methods
		override protected TableLayoutPanel itemContainer()
		{
			return this.tlpWork;
		}

		override protected void setup(TableLayoutControlCollection cntrls)
		{
            // Only Label children get the click and hover handlers and the uniform margin.
            foreach (Control c in cntrls)
            {
                if (c is Label)
                {
                    ((Label)c).Click += new EventHandler(itemClick);
                    ((Label)c).Margin = new Padding(3, 3, 3, 3);
                    ((Label)c).MouseEnter += new EventHandler(itemEnter);
                    ((Label)c).MouseLeave += new EventHandler(itemLeave);
                }
            }
        }

		override protected string itemNameWhenShown()
		{
			// Used when no label's Tag equals the chart's active index.
			string cll = "Marker1";
			// Runs each time the form is shown, so _markIndex follows the chart until the user
			// picks a label.
			_markIndex = frmMain.MeasChart.activeMarkIndex;

			foreach(Label ctrl in tlpWork.Controls)
			{
				// Every child must be a Label with an integer Tag, or the cast or the parse
				// throws. Clear's tag of -1 never matches a marker index.
				if (int.Parse(ctrl.Tag.ToString()) == _markIndex)
				{
					cll = ctrl.Text;
					break;
				}
			}
				return cll;
        }

		override protected void itemActiving(Object sender)
		{
			Label lbl = (Label)sender;

			lbl.Focus();
			lbl.BackColor = Color.Gray;
			
			// Designer tags: 0-4 are the markers, 5 is Delta, -1 is Clear. Anything outside 0-5
			// switches markers off.
			int markIdx = int.Parse(lbl.Tag.ToString());
			if (markIdx >= 0 && markIdx<6)
			{
				this._markIndex = markIdx;
				if (_markIndex >= 5)
				{
					// Delta has no marker of its own, so the chart's active marker stays the
					// target.
					_markIndex = frmMain.MeasChart.activeMarkIndex;
				}
				// showDelta is true only for the Delta label, whose tag is 5.
				showNumberInputer(markIdx>=5);
			}
			else 
			{
				// Clear leaves _markIndex and any existing inputer unchanged.
				frmMain.MeasChart.markDisable();
			}
		}

		override protected void OKMe()
		{
			if (_inputer != null) {
				// The entries are read from the inputer before isVerifyOK is tested.
				_inputer.getValuesFromInputer();
			}
			// OK does nothing until a marker or Delta is picked and the entries pass checking.
			if (_inputer != null && _inputer.isVerifyOK) this.Close();
		}

		#endregion

		#region autogen stuff
		protected override void Dispose(bool disposing)
		{
			// Releases the designer's components before the base form disposes itself.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMarkerSetup));
			this.tlpWork = new System.Windows.Forms.TableLayoutPanel();
			this.lblDelta = new System.Windows.Forms.Label();
			this.lblClear = new System.Windows.Forms.Label();
			this.lblMark4 = new System.Windows.Forms.Label();
			this.lblMark5 = new System.Windows.Forms.Label();
			this.lblMark1 = new System.Windows.Forms.Label();
			this.lblMark2 = new System.Windows.Forms.Label();
			this.lblMark3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tlpWork.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpWork
			// 
			this.tlpWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			resources.ApplyResources(this.tlpWork, "tlpWork");
			this.tlpWork.Controls.Add(this.lblDelta, 0, 5);
			this.tlpWork.Controls.Add(this.lblClear, 0, 6);
			this.tlpWork.Controls.Add(this.lblMark4, 0, 3);
			this.tlpWork.Controls.Add(this.lblMark5, 0, 4);
			this.tlpWork.Controls.Add(this.lblMark1, 0, 0);
			this.tlpWork.Controls.Add(this.lblMark2, 0, 1);
			this.tlpWork.Controls.Add(this.lblMark3, 0, 2);
			this.tlpWork.Name = "tlpWork";
			// 
			// lblDelta
			// 
			resources.ApplyResources(this.lblDelta, "lblDelta");
			this.lblDelta.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblDelta, 2);
			this.lblDelta.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblDelta.Name = "lblDelta";
			this.lblDelta.Tag = "5";
			// 
			// lblClear
			// 
			resources.ApplyResources(this.lblClear, "lblClear");
			this.lblClear.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblClear, 2);
			this.lblClear.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblClear.Name = "lblClear";
			this.lblClear.Tag = "-1";
			// 
			// lblMark4
			// 
			resources.ApplyResources(this.lblMark4, "lblMark4");
			this.lblMark4.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblMark4, 2);
			this.lblMark4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblMark4.Name = "lblMark4";
			this.lblMark4.Tag = "3";
			// 
			// lblMark5
			// 
			resources.ApplyResources(this.lblMark5, "lblMark5");
			this.lblMark5.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblMark5, 2);
			this.lblMark5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblMark5.Name = "lblMark5";
			this.lblMark5.Tag = "4";
			// 
			// lblMark1
			// 
			resources.ApplyResources(this.lblMark1, "lblMark1");
			this.lblMark1.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblMark1, 2);
			this.lblMark1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblMark1.Name = "lblMark1";
			this.lblMark1.Tag = "0";
			// 
			// lblMark2
			// 
			resources.ApplyResources(this.lblMark2, "lblMark2");
			this.lblMark2.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblMark2, 2);
			this.lblMark2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblMark2.Name = "lblMark2";
			this.lblMark2.Tag = "1";
			// 
			// lblMark3
			// 
			resources.ApplyResources(this.lblMark3, "lblMark3");
			this.lblMark3.BackColor = System.Drawing.Color.Transparent;
			this.tlpWork.SetColumnSpan(this.lblMark3, 2);
			this.lblMark3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblMark3.Name = "lblMark3";
			this.lblMark3.Tag = "2";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.panel1.Controls.Add(this.tlpWork);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// FormMarkerSetup
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.Controls.Add(this.panel1);
			this.Name = "FormMarkerSetup";
			this.tlpWork.ResumeLayout(false);
			this.tlpWork.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	} // end of class
} // end of namespace
