/*
 * Fills three drop-down lists with the device entries, adding "SA" to the receiver list when
 * devConfig's receiver is external. Each list preselects the entry whose port, taken by PortOf,
 * matches the stored port, or the first entry when none matches. On OK, btnOK_Click writes the
 * port part of each selection back to devConfig and sets DialogResult.OK. Cancel leaves devConfig
 * untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// Shown after the scan when the Tx/Rx panel is on: which of the devices found ("port:name")
    /// sends F1, which F2 and which receives (the external analyser, "SA", when the receiver is
    /// external). OK stores the ports and initialises the devices, Cancel none.
    /// </summary>
    public class FormDevSetup : FormBase
    {
        /// <summary>
        /// Receiver entry for the external analyser. It has no colon, so PortOf returns it whole,
        /// both when preselecting and when storing.
        /// </summary>
        private const string SA = "SA";

        private Panel pnlWork;
        private Label lblF1;
        private ComboBox cbxF1;
        private Label lblF2;
        private ComboBox cbxF2;
        private Label lblRX;
        private ComboBox cbxRX;
        private Button btnOK;
        private Button btnCancel;

        public FormDevSetup(string[] devNames)
        {
            this.InitializeComponent();
            this.cbxF1.Items.AddRange(devNames);
            this.cbxF2.Items.AddRange(devNames);
            this.cbxRX.Items.AddRange(devNames);
            // "SA" is appended after the device entries, so an external receiver lists the devices
            // first and "SA" last.
            if (devConfig.ReceiverPortType == ReceiverPortType.External)
                this.cbxRX.Items.Add(SA);
            // Setting SelectedIndex to 0 on an empty list throws, so F1 and F2 need at least one
            // device entry. RX is never empty when external, because "SA" is there.
            this.cbxF1.SelectedIndex = this.IndexOfPort(this.cbxF1, devConfig.F1ComPortId);
            this.cbxF2.SelectedIndex = this.IndexOfPort(this.cbxF2, devConfig.F2ComPortId);
            // When external, RX preselects "SA" whatever RXComPortId holds.
            this.cbxRX.SelectedIndex = this.IndexOfPort(this.cbxRX, devConfig.ReceiverPortType == ReceiverPortType.External ? SA : devConfig.RXComPortId);
        }

        /// <summary>
        /// The entry of the port, the first entry when the port is not in the list.
        /// </summary>
        private int IndexOfPort(ComboBox cbx, string port)
        {
            // This is a linear search, and the first matching entry wins. If two devices share a
            // port, the earlier one is selected.
            for (int i = 0; i < cbx.Items.Count; i++)
            {
                if (PortOf(cbx.Items[i].ToString()) == port)
                    return i;
            }
            // A port of null or an unknown port falls through to index 0, so a stale stored port
            // silently becomes the first device.
            return 0;
        }

        /// <summary>
        /// The port of an entry: the text before its last ':' ("COM3:X" gives "COM3",
        /// "10.0.0.2:5000:X" gives "10.0.0.2:5000"); "SA" stays "SA".
        /// </summary>
        private static string PortOf(string entry)
        {
            // Splitting at the last colon keeps colons inside the port. An entry with no colon
            // comes back unchanged.
            int colon = entry.LastIndexOf(':');
            return colon < 0 ? entry : entry.Substring(0, colon);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The lists are DropDownList style, so Text is always the selected entry. For example,
            // "COM5:Gen" stores "COM5". Choosing "SA" stores "SA" into RXComPortId.
            devConfig.F1ComPortId = PortOf(this.cbxF1.Text);
            devConfig.F2ComPortId = PortOf(this.cbxF2.Text);
            devConfig.RXComPortId = PortOf(this.cbxRX.Text);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Combos sit at x 110, just right of the 96-pixel labels placed at x 12. Each label is
        /// placed 2 pixels lower than its combo so the texts line up.
        /// </summary>
        private ComboBox NewCombo(int top)
        {
            ComboBox cbx = new ComboBox();
            cbx.DropDownStyle = ComboBoxStyle.DropDownList;
            cbx.Location = new Point(110, top);
            cbx.Width = 250;
            return cbx;
        }

        private Label NewLabel(string text, int top)
        {
            Label lbl = new Label();
            lbl.Location = new Point(12, top);
            lbl.Size = new Size(96, 26);
            lbl.Text = text;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            return lbl;
        }

        private void InitializeComponent()
        {
            this.pnlWork = new Panel();
            this.lblF1 = this.NewLabel("F1 (Tx1):", 16);
            this.cbxF1 = this.NewCombo(14);
            this.lblF2 = this.NewLabel("F2 (Tx2):", 56);
            this.cbxF2 = this.NewCombo(54);
            this.lblRX = this.NewLabel("Receiver:", 96);
            this.cbxRX = this.NewCombo(94);
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(166, 140);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(90, 32);
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(270, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(90, 32);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lblF1);
            this.pnlWork.Controls.Add(this.cbxF1);
            this.pnlWork.Controls.Add(this.lblF2);
            this.pnlWork.Controls.Add(this.cbxF2);
            this.pnlWork.Controls.Add(this.lblRX);
            this.pnlWork.Controls.Add(this.cbxRX);
            this.pnlWork.Controls.Add(this.btnOK);
            this.pnlWork.Controls.Add(this.btnCancel);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            // 
            // FormDevSetup
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = Color.FromArgb(32, 32, 32);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(376, 188);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 12F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormDevSetup";
            this.Padding = new Padding(2);
            this.ShowInTaskbar = false;
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
