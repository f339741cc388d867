/*
 * Builds its rows from the orders the analyser supports in the F1 band, sizes itself to them and
 * sits just above the button it came from. The overrides feed the FormListInputer base: setup
 * fills tlpWork, itemNameWhenShown names the order in use, itemActiving acts on a chosen label,
 * and itemClick closes the panel after the base handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Pop-up list of the intermodulation orders the analyser supports in the current band.
    /// Choosing another one sends it to the analyser and closes the panel.
    /// </summary>
    public class FormPIMOrderSetup : FormListInputer
    {
        /// <summary>
        /// Height in pixels given to each order row when the form is sized.
        /// </summary>
        private const int ItemHeight = 40;

        private int senderWidth;
        private FormMain frmMain;
        private Panel panel1;
        private TableLayoutPanel tlpWork;

        public FormPIMOrderSetup(int w, FormMain frmMain)
        {
            this.InitializeComponent();
            this.frmMain = frmMain;
            this.senderWidth = w;
        }

        protected override TableLayoutPanel itemContainer()
        {
            return this.tlpWork;
        }

        protected override void setup(TableLayoutControlCollection ctrls)
        {
            List<PIMOrder> orders = new List<PIMOrder>();
            foreach (PIMOrder order in Enum.GetValues(typeof(PIMOrder)))
            {
                if (sm.CheckBandSupportOrder(devConfig.F1Band, order))
                    orders.Add(order);
            }

            // Rows are rebuilt from scratch, so calling setup again leaves no stale labels or row
            // styles.
            this.tlpWork.Controls.Clear();
            this.tlpWork.RowStyles.Clear();
            this.tlpWork.RowCount = orders.Count;
            foreach (PIMOrder order in orders)
            {
                // Rows share the height equally: with three orders each takes 33.3 %. The label
                // Tag holds the enum name that itemActiving parses back.
                this.tlpWork.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / orders.Count));
                Label lbl = new Label();
                lbl.Font = this.Font;
                lbl.Margin = new Padding(3, 3, 3, 3);
                lbl.Dock = DockStyle.Fill;
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                lbl.Tag = order.ToString();
                lbl.Text = order.ToString();
                lbl.Click += itemClick;
                lbl.MouseEnter += itemEnter;
                lbl.MouseLeave += itemLeave;
                this.tlpWork.Controls.Add(lbl);
            }
            this.Width = this.senderWidth;
            // Three orders give 40 × 3 + 4 (the 2-pixel padding top and bottom) = 124 pixels; with
            // no supported order the form is only the 4-pixel frame.
            this.Height = ItemHeight * orders.Count + this.panel1.Padding.Vertical;
            // Moving up by the new height puts the bottom edge where the top was, so the list
            // opens above the caller's position.
            this.Location = new Point(this.Location.X, this.Location.Y - this.Height);
        }

        protected override void itemActiving(object sender)
        {
            (sender as Label).BackColor = Color.Gray;
            PIMOrder order = (PIMOrder)Enum.Parse(typeof(PIMOrder), (sender as Label).Tag.ToString());
            // Choosing the order already in use only greys the label; otherwise the edited
            // settings take the new order and a SetOrder task is started on a background thread,
            // with the main window's handlers receiving its reports.
            if (order != devConfig.PIMOrder)
            {
                setingDevConfig.PIMOrder = order;
                this.frmMain.StartTask(TaskType.SetOrder, new TaskEventHandler(this.frmMain.OnTaskExecuted), new CommandEventHandler(this.frmMain.OnCommandExecuted), true);
            }
        }

        protected override string itemNameWhenShown()
        {
            return devConfig.PIMOrder.ToString();
        }

        protected override void itemClick(object sender, EventArgs e)
        {
            base.itemClick(sender, e);
            this.Close();
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.tlpWork = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpWork
            // 
            this.tlpWork.BackColor = Color.FromArgb(224, 224, 224);
            this.tlpWork.ColumnCount = 1;
            this.tlpWork.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpWork.Dock = DockStyle.Fill;
            this.tlpWork.Name = "tlpWork";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Controls.Add(this.tlpWork);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(2);
            // 
            // FormPIMOrderSetup
            // 
            this.BackColor = Color.FromArgb(224, 224, 224);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormPIMOrderSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
