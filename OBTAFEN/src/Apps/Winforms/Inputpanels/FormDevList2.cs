/*
 * Lists device names as labels in a table, sizing the form to fit one row per device plus one, and
 * marks the active device with angle brackets and blue text. When the base class passes an
 * activated label after its first call, a label matching the active device triggers
 * closeWhenDeactivate; any other binds that device on the main form and starts configuration with
 * the text before its last colon.
 */
using System;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;
using System.Drawing;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormDevList2 : FormListInputer
    {
        private FormMain frmMain;
        string activeDevName, activeDevName2;
        string[] devNames;
        /// <summary>
        /// Counts calls to itemActiving so the first one returns without acting.
        /// </summary>
        int FISRT = 0;

        public FormDevList2(int w, string activeDevName, string[] devNames, FormMain frmMain)
        {
            InitializeComponent();

            this.frmMain = frmMain;
            this.devNames = devNames;
            this.activeDevName = activeDevName;
            // Matches the bracketed text setup gives the active label, so itemActiving can spot it
            // by text.
            activeDevName2 = "<" + activeDevName + ">";
            this.Width = w;
            SizeF size = Graphics.FromHwnd(this.Handle).MeasureString("demo", this.Font);
            // Twice the text line height, rounded; a height of 15.3 gives 31, so three devices
            // make the form 124 pixels tall.
            int h = (int)((size.Height * 2) + 0.5);
            this.Height = h * (devNames.Length + 1);

        }
        protected override TableLayoutPanel itemContainer()
        {
            return tlpWork;
        }
        protected override void setup(TableLayoutControlCollection ctrls)
        {
            // -- Devcies ------------------------------------------
            tlpWork.AutoScroll = true;
            tlpWork.Controls.Clear();
            tlpWork.RowStyles.Clear();
            int iDev = 0;
            Label l;
            foreach (string dev in devNames)
            {
                l = new Label();
                l.Text = dev;
                l.Margin = new Padding(3);
                l.Dock = DockStyle.Fill;
                l.TextAlign = ContentAlignment.MiddleCenter;
                // Tag holds the label's zero-based position in devNames.
                l.Tag = iDev;
                l.Font = this.Font;
                if (dev == activeDevName)
                {
                    l.Text = "<" + dev + ">";
                    l.ForeColor = Color.Blue;
                }
                l.Click += new EventHandler(itemClick);
                l.MouseEnter += new EventHandler(itemEnter);
                l.MouseLeave += new EventHandler(itemLeave);
                iDev++;
                // Gives every row an equal share, 0.25 each for four devices.
                tlpWork.RowStyles.Add(new RowStyle(SizeType.Percent, 1.0F / devNames.Length));
                tlpWork.Controls.Add(l);
                l = null;
            }
        }
        protected override string itemNameWhenShown()
        {
            return devNames[0];
        }

        protected override void itemActiving(object sender)
        {
            if (FISRT == 0)
            {
                FISRT++;
                return;
            }
            Label l = sender as Label;
            string channel = l.Text;

            if (channel == activeDevName2)
            {
                this.closeWhenDeactivate();
                return;
            }

            // device层
            frmMain.BindActivePIMDev(channel);

            // config层
            int colon = channel.LastIndexOf(':');
            frmMain.InitPIMdevUserSelected(channel.Substring(0, colon));
        }
        protected override void OKMe()
        {
              // Sends the active item through the same click handler the labels use.
              itemClick(this.getActiveItem(), null);
        }
    }
}
