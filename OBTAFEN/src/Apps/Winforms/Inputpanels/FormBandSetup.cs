/*
 * Shows a scrollable list of selectable bands beside a docked FormBandSetting panel for editing
 * the highlighted band. setup builds one label per band from devConfig.CurrentBands, highlights
 * the one matching devConfig.F1Band, then calls showNumberInputer. On its first call
 * showNumberInputer creates and attaches the setting panel, resizes and raises the form, and
 * scrolls the highlighted row into view; later calls only refresh that panel. A gray background is
 * the only record of which band is active: itemActiving sets it, and getActiveBandName reads it
 * back to tell the setting panel which band to refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.ForwardAdapter;
using System.Drawing;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public class FormBandSetup : FormListInputer
    {
        #region variable
        int senderWidth;
        /// <summary>
        /// Band names left out of the list even when the current band set contains them; setup also
        /// leaves out BC-type bands.
        /// </summary>
        private List<string> specialBandName = new List<string> { "Unknown", "FR0310", "FR0710", "FR1822", "FR2327", "FR0722" };
        FormMain _pims;
        FormBandSetting _inputer;
        /// <summary>
        /// Rows visible per page: each row's height is the work panel's client height divided by
        /// this, so 8 rows fill one screen and any more scroll.
        /// </summary>
        int ITEMNUMONEPAGE = 8 ;
        /// <summary>
        /// Reused by every label paint; the fourth point repeats the first so the polygon closes as
        /// a triangle in the label's top-right corner.
        /// </summary>
        Point[] triangle = new Point[4];
        /// <summary>
        /// Shared brush whose colour is switched before each fill or text draw in lbl_Paint.
        /// </summary>
        SolidBrush lblBrush = new SolidBrush(Color.Gray);
        /// <summary>
        /// Row index of the band matching devConfig.F1Band, set in setup and used by
        /// showNumberInputer to scroll that row into view; it stays 0 if no band matches.
        /// </summary>
        int IDXFIRSTACTITEM;
        private System.ComponentModel.IContainer components;
        public TableLayoutPanel tlpWork;
        private Panel panel1;
        #endregion

        #region construct
        public FormBandSetup()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// The caller's width is kept only when it is wider than this form; otherwise senderWidth
        /// stays 0 and showNumberInputer widens the form from its own width.
        /// </summary>
        public FormBandSetup(int w,FormMain pims) : this()
        {
            _pims = pims;

            if (w > this.Width)
            {
                senderWidth = w;
            }
        }
        #endregion

        #region property
        /// <summary>
        /// Reports the main form's connection state.
        /// </summary>
        public bool DeviceConnected
        {
            get
            {
                return _pims.DeviceConnected;
            }
        }
        #endregion

        #region methods

        #region private methods
        /// <summary>
        /// On the first call builds the setting panel and lays the form out around it; afterwards
        /// only tells the panel which band is now active.
        /// </summary>
        private void showNumberInputer()
        {
            if (_inputer != null)
            {
                _inputer.RefleshBandSetting(getActiveBandName());
                this.tlpWork.Focus();
                return;
            }

            // The panel is hosted as a child control of panel1 rather than as a separate window,
            // so TopLevel must be off before Parent is set.
            _inputer = new FormBandSetting(this, _pims);
            _inputer.TopLevel = false;
            _inputer.Dock = DockStyle.Right;
            _inputer.Parent = panel1;
            // Stretches the panel to the container height when the container is taller, otherwise
            // grows the form to fit the panel.
            if (panel1.ClientSize.Height > _inputer.Height)
            {
                _inputer.Height = panel1.ClientSize.Height;
            }
            else
            {
                this.Height = _inputer.Height;
            }
            if (senderWidth>0)
            {
                this.Width = senderWidth + _inputer.Size.Width;
            }
            else
            {
                this.Width = this.Width + _inputer.Size.Width;
            }

            // Moves the form up by its full new height, so its bottom edge sits where its top edge
            // was.
            this.Location = new Point(this.Location.X, this.Location.Y - this.Height);

            // Row heights are recomputed after the resize and reapplied to every row style built
            // in setup.
            int perItemHeight = this.tlpWork.ClientRectangle.Height/ ITEMNUMONEPAGE;
            List<Band> bands = devConfig.CurrentBands;
            foreach (RowStyle style in this.tlpWork.RowStyles)
            {
                style.Height = perItemHeight;
            }
            _inputer.Show();

            // How far the active row's bottom lies below the visible area. With 50-pixel rows,
            // active index 9 and a 400-pixel panel: 500 - 400 = 100, plus half a page (200) gives
            // 300, which scrolls the active row toward the middle; the result is capped at Maximum
            // - 1.
            int topdesprate = perItemHeight * (IDXFIRSTACTITEM + 1) - tlpWork.Height;
            if (topdesprate > 0)
            {
                topdesprate += (perItemHeight* ITEMNUMONEPAGE) / 2;
                topdesprate = topdesprate < tlpWork.VerticalScroll.Maximum ? topdesprate : tlpWork.VerticalScroll.Maximum - 1;
                tlpWork.VerticalScroll.Value = topdesprate;
            }
            // Band selection is disabled unless the operator user's IsBandEnable is set.
            tlpWork.Enabled = appConfig.Users.Oper.IsBandEnable;


          
        }

        #endregion

        #region protect methods
        /// <summary>
        /// Rebuilds the list from scratch each time, one label and one absolute-height row per
        /// remaining band, then attaches or refreshes the setting panel.
        /// </summary>
        protected override void setup(TableLayoutControlCollection ctrls)
        {
            List<Band> bands = devConfig.CurrentBands;
            List<string> bandNames = new List<string>();

            this.tlpWork.AutoScroll = true;
            this.tlpWork.Controls.Clear();
            this.tlpWork.RowStyles.Clear();
            int perItemHeight = this.tlpWork.ClientRectangle.Height / ITEMNUMONEPAGE;
            foreach (Band b in bands)
            {
                if (b.BandType != BandType.BC && specialBandName.IndexOf(b.Name)<0)
                {
                    bandNames.Add(b.Name);
                }
            }
            int i = 0;
            Label lbl;
            foreach (string s in bandNames)
            {
                lbl = new Label();
                lbl.Text = sm.DevCfg.BandName2Desc(s);
                lbl.Margin = new Padding(3, 3, 3, 3);
                lbl.Dock = DockStyle.Fill;
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                // Tag holds the row index among the listed bands, not the index in
                // devConfig.CurrentBands.
                lbl.Tag = i;
                lbl.Font = this.Font;
                lbl.Paint += lbl_Paint;
                // Gray is the active marker that getActiveBandName looks for.
                if (s == devConfig.F1Band)
                {
                    lbl.BackColor = Color.Gray;
                    IDXFIRSTACTITEM = i;
                }

                lbl.Click += itemClick;
                lbl.MouseEnter += itemEnter;
                lbl.MouseLeave += itemLeave;
                ++i;
                this.tlpWork.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, perItemHeight));
                this.tlpWork.Controls.Add(lbl);
                lbl = null;
            }
            showNumberInputer();
        }

        /// <summary>
        /// Paints the label by hand: background in its BackColor, a dark green 24-pixel corner
        /// triangle when the band is supported by the F1 device type, then the text centred.
        /// </summary>
        void lbl_Paint(object sender, PaintEventArgs e)
        {
            
            Label l = (Label)sender;
            triangle[0].X = l.ClientRectangle.Width - 24;
            triangle[0].Y = 0;
            triangle[1].X = l.ClientRectangle.Width;
            triangle[1].Y = triangle[0].Y;
            triangle[2].X = triangle[1].X;
            triangle[2].Y = 24;
            triangle[3].X = triangle[0].X;
            triangle[3].Y = triangle[0].Y;
            lblBrush.Color = l.BackColor;
            e.Graphics.FillRectangle(lblBrush, l.ClientRectangle);
            // Support is checked by turning the displayed description back into a band name.
            if (sm.isBandSupported(devConfig.F1DeviceType,sm.DevCfg.BandDesc2Name(l.Text.Trim())))
            {
                lblBrush.Color = Color.DarkGreen;
                e.Graphics.FillPolygon(lblBrush, triangle);
            }

            SizeF s = e.Graphics.MeasureString(l.Text, l.Font);
            lblBrush.Color = l.ForeColor;
            e.Graphics.DrawString(l.Text, l.Font, lblBrush, new PointF((l.ClientRectangle.Width - s.Width) / 2, (l.ClientRectangle.Height-s.Height)/2));
        }
        #endregion

        #region override methods
        protected override TableLayoutPanel itemContainer()
        {
            return this.tlpWork;
        }

        /// <summary>
        /// Other highlights are cleared before the sender is grayed, because getActiveBandName
        /// returns the first gray label it finds.
        /// </summary>
        protected override void itemActiving(object sender)
        {
            unselectItems(this.tlpWork.Controls);
            (sender as Label).BackColor = Color.Gray;
            (sender as Label).Text = sm.DevCfg.BandName2Desc(getActiveBandName());
            showNumberInputer();
        }

        protected override string itemNameWhenShown()
        {
            return sm.DevCfg.BandName2Desc(sm.GetBandName(sm.GetCurrentBandID(), devConfig.F1DeviceType));
        }

        protected override void OKMe()
        {

        }
        #endregion

        #endregion
        /// <summary>
        /// Returns the band name of the first gray label, converted back from its description; if
        /// no label is gray, falls back to the device's current band name for the F1 device type.
        /// </summary>
        internal string getActiveBandName()
        {
            Label x_lbl = null;
            bool actived = false;
            foreach (Control c in tlpWork.Controls)
            {
                if (c is Label)
                {
                    x_lbl = c as Label;
                    actived = x_lbl.BackColor == Color.Gray ;
                    if (actived)
                    {
                        break;
                    }
                }
            }
            if (actived)
            {
                return sm.DevCfg.BandDesc2Name(x_lbl.Text);
            }
            else
            {
                return sm.GetBandName(sm.GetCurrentBandID(), devConfig.F1DeviceType);
            }
        }

        /// <summary>
        /// Deactivation closes the form only when the setting panel has no message box open, so
        /// showing one does not close this form.
        /// </summary>
        protected override void closeWhenDeactivate()
        {
            if (!_inputer.HaveMessageBox)
            {
                base.closeWhenDeactivate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 holds tlpWork and later the docked FormBandSetting; sizes and positions come from
        /// the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBandSetup));
            this.panel1 = new Panel();
            this.tlpWork = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Controls.Add(this.tlpWork);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.tlpWork.BackColor = Color.FromArgb(224, 224, 224);
            resources.ApplyResources(this.tlpWork, "tlpWork");
            this.tlpWork.Name = "tlpWork";
            this.tlpWork.Tag = "10";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(224, 224, 224);
            this.Controls.Add(this.panel1);
            this.Name = "FormBandSetup";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
