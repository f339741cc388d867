/*
 * Manages the virtual devices in the static devs list through a grid and a detail panel. Load
 * fills the port combos, the equipment combo, the grid and the detail fields, in that order. Grid
 * clicks select a device, toggle its auto-start flag or start and stop it. btnAdd checks the
 * detail fields, then creates a VDevice and appends it to devs; btnDelete removes a stopped one.
 * The grid and btnDelete find a device by the text before the first comma in its row text.
 * StopAllSimu and AutoStartSimu work on the same list without an open form.
 */
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.VDevices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    // Raw PIM Analysis(WELTEZO) simulator is developed for device simulator purpose.
    public class FormSimulator : Main.FormBase
    {
        /// <summary>
        /// Set once, when the type is initialised, to the list VDevice.vDevices returns then; every
        /// form instance and both static helpers share it, and Add and Remove below change that
        /// list object.
        /// </summary>
        private static List<VDevice> devs = VDevice.vDevices;
        /// <summary>
        /// Candidate port names COM1 to COM255, built once in the constructor; their order is the
        /// order the combos show.
        /// </summary>
        private System.Collections.Generic.List<string> ports;
        /// <summary>
        /// Port names that are left out of the combos and rejected by btnAdd; its content is
        /// whatever the last refill put there.
        /// </summary>
        private System.Collections.Generic.List<string> portsUsing;

        // Simu device selected
        private int selected;

        private IContainer components;

        public FormSimulator()
        {
            this.InitializeComponent();

            this.ports = new List<string>();
            // Runs for i = 1 through 255, so 255 names are added.
            for (int i = 1; i < 256; i++)
            {
                this.ports.Add("COM" + i);
            }

            this.portsUsing = new List<string>();
            // Snapshot of the serial port names the system reports now; ShowPorts and
            // On_Port_Enter replace it again later.
            this.portsUsing.AddRange(System.IO.Ports.SerialPort.GetPortNames());
        }

        /// <summary>
        /// Calls Stop on each device whose IsOpen is set; the result of Stop is not checked here.
        /// </summary>
        internal static void StopAllSimu()
        {
            foreach (VDevice d in devs)
            {
                if (d.IsOpen)
                {
                    d.Stop();
                }
            }
        }

        /// <summary>
        /// Starts each device flagged IsAutoStart that is not already open; unlike the grid button,
        /// this does not set IsOpen itself and does not check the result of Start.
        /// </summary>
        internal static void AutoStartSimu()
        {
            foreach (VDevice d in devs)
            {
                if (d.IsAutoStart)
                {
                    if (!d.IsOpen)
                    {
                        d.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Range values are kept in tenths, so each end is divided by 10 and shown with at least
        /// two integer digits and one decimal: Min -1125 and Max -1075 give "-112.5, -107.5", the
        /// form btnAdd parses back.
        /// </summary>
        private string PIMValue2Str(Range r)
        {
            return (r.Min / 10d).ToString("####00.0") + ", " + (r.Max / 10d).ToString("####00.0");
        }

        /// <summary>
        /// Refills portsUsing with the two virtual ports of each device instead of the system port
        /// names.
        /// </summary>
        private void UpdatePortsUsing()
        {
            portsUsing.Clear();
            foreach (VDevice d in devs)
            {
                portsUsing.Add(d.VPort1);
                portsUsing.Add(d.VPort2);
            }
        }

        /// <summary>
        /// Offers every COM name the system does not report now, in both combos. Port 1 gets the
        /// first free name and port 2 the second, so the defaults differ; with only one free name
        /// both show it, and btnAdd then stops with Port_Same.
        /// </summary>
        private void ShowPorts()
        {
            portsUsing.Clear();
            portsUsing.AddRange(System.IO.Ports.SerialPort.GetPortNames());

            cbxPort1.Items.Clear();
            cbxPort2.Items.Clear();
            foreach (string port in ports)
            {
                if (portsUsing.IndexOf(port) < 0)
                {
                    cbxPort1.Items.Add(port);
                    cbxPort2.Items.Add(port);
                }
            }

            if (cbxPort1.Items.Count >= 1)
            {
                cbxPort1.SelectedIndex = 0;
                if (cbxPort2.Items.Count >= 2)
                {
                    cbxPort2.SelectedIndex = 1;
                }
                else
                {
                    cbxPort2.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Selecting index 0 here can raise SelectedIndexChanged, which redraws the band boxes for
        /// the first equipment; with no equipment the combo stays empty.
        /// </summary>
        private void ShowEquip()
        {
            cbxPIMDev.Items.Clear();
            foreach (EquipmentBands eq in sm.DevCfg.EquipmentBands)
            {
                cbxPIMDev.Items.Add(eq.EquipmentName);
            }

            if (cbxPIMDev.Items.Count > 0)
            {
                cbxPIMDev.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds every row from devs. Column 0 holds the device text parsed by CellClick and
        /// btnDelete, column 1 the auto-start flag, and column 2 turns red while the device is
        /// open.
        /// </summary>
        private void ShowDevs()
        {
            gvwSimu.Rows.Clear();
            foreach (VDevice d in devs)
            {
                gvwSimu.Rows.Add();

                // The grid keeps its empty new-row placeholder last, so the row Rows.Add just
                // inserted is the second from the end.
                DataGridViewRow row = gvwSimu.Rows[gvwSimu.RowCount - 2];
                row.Cells[0].Value = d.ToString();
                row.Cells[1].Value = d.IsAutoStart;

                DataGridViewButtonCell cell = row.Cells[2] as DataGridViewButtonCell;
                if (d.IsOpen)
                {
                    cell.Style.Padding = new Padding(2, 2, 2, 2);
                    cell.Style.BackColor = System.Drawing.Color.Red;
                    cell.Style.SelectionBackColor = System.Drawing.Color.Red;

                    System.Console.WriteLine("v device is open");
                }
            }
        }

        /// <summary>
        /// Draws one checkbox per band of the equipment named by dev.PIMDevice. If no equipment
        /// matches, or dev is null, the panel keeps the boxes it had before.
        /// </summary>
        private void ShowBands(VDevice dev)
        {
            if (dev == null)
            {
                return;
            }

            EquipmentBands bnds = sm.DevCfg.EquipmentBands.Find(item => item.EquipmentName == dev.PIMDevice);
            if (bnds != null)
            {
                CheckBox box = null;

                // Layout is suspended while boxes are removed and added, so the panel is laid out
                // once, at ResumeLayout.
                tlpBands.SuspendLayout();

                tlpBands.Controls.Clear();
                for (int i = 0; i < bnds.Bands.Count; i++)
                {
                    box = new CheckBox();
                    box.Text = bnds.Bands[i].Name;
                    box.Checked = true;
                    box.Dock = DockStyle.Fill;
                    // Fills column by column: with RowCount 4, band i = 5 lands in column 5 / 4 =
                    // 1, row 5 % 4 = 1.
                    tlpBands.Controls.Add(box, i / tlpBands.RowCount, i % tlpBands.RowCount);
                }

                // For underconfigured profile.
                if (dev.ActiveBands.Count > 0)
                {
                    // The panel holds only the checkboxes added above, so each control casts to
                    // CheckBox. An empty ActiveBands list leaves every box checked.
                    foreach (var c in tlpBands.Controls)
                    {
                        box = c as CheckBox;
                        box.Checked = dev.ActiveBands.IndexOf(box.Text) >= 0;
                    }
                }

                tlpBands.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Copies a device into the detail fields. With null, only name, description, PIM value and
        /// equipment are reset, and serial number, equipment name, ports and band boxes keep what
        /// they showed.
        /// </summary>
        private void ShowDevice(VDevice dev)
        {
            if (dev == null)
            {
                tbxName.Text = "PIM-Dev-1";
                tbxDesc.Text = "a virtual PIM device";
                cbxPIMValue.Text = "-112.5, -107.5";
                cbxPIMDev.Text = "IM-0710";
                ShowBands(null);
                return;
            }

            tbxName.Text = dev.Name;
            tbxDesc.Text = dev.Description;
            tbxSerialNo.Text = dev.SerialNo;
            tbxEquipmentName.Text = dev.EquipmentName;
            cbxPIMValue.Text = PIMValue2Str(dev.FIM);
            cbxPort1.Text = dev.VPort1;
            cbxPort2.Text = dev.VPort2;
            // Setting this text can raise SelectedIndexChanged, which redraws every box checked;
            // the ShowBands call after it then applies the device's ActiveBands.
            cbxPIMDev.Text = dev.PIMDevice;

            ShowBands(dev);
        }

        /// <summary>
        /// Returns the text of each checked band box, in the order the panel holds its controls; no
        /// box checked gives an empty list.
        /// </summary>
        private List<string> ActiveBands4UI()
        {
            CheckBox box;
            List<string> bands = new List<string>();
            foreach (var c in tlpBands.Controls)
            {
                box = c as CheckBox;
                if (box.Checked)
                {
                    bands.Add(box.Text);
                }
            }

            return bands;
        }

        private void FormSimulator_Load(object sender, EventArgs e)
        {
            ShowPorts();
            ShowEquip();
            ShowDevs();

            // Row 0 of the grid shows devs[0], so selected and the detail fields start on the same
            // device.
            if (devs.Count > 0)
            {
                selected = 0;
                ShowDevice(devs[0]);
            }
            else
            {
                selected = -1;
                ShowBands(null);
            }
        }

        /// <summary>
        /// The form closes whenever it loses activation, and anything typed but not added is
        /// dropped.
        /// </summary>
        private void FormSimulator_Deactivate(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles all three grid columns. Header clicks have row index -1 and are ignored, and the
        /// placeholder row has no value, which clears the selection. The device is found by the
        /// name before the first comma of the row text.
        /// </summary>
        private void gvwSimu_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            lblMsg.Visible = false;

            if (e.RowIndex < 0)
            {
                return;
            }

            DataGridViewRow row = gvwSimu.Rows[e.RowIndex];
            if (row.Cells[0].Value == null)
            {
                this.selected = -1;
                return;
            }

            string id = row.Cells[0].Value.ToString();
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            int i = id.IndexOf(',');
            string name = id.Substring(0, i).Trim();
            VDevice dev = devs.Find(item => item.Name == name);
            if (dev == null)
            {
                return;
            }

            if (e.ColumnIndex == 0)
            {
                // Clicking the row already shown does not reload the detail fields, so edits typed
                // there are kept.
                if (selected == e.RowIndex)
                {
                    return;
                }
                selected = e.RowIndex;
                ShowDevice(dev);
            }
            else if (e.ColumnIndex == 1)
            {
                // The grid is read-only, so the check is flipped here: a null value counts as
                // false and becomes true, otherwise it is inverted, and the new value is saved
                // through Update.
                DataGridViewCheckBoxCell cell = row.Cells[e.ColumnIndex] as DataGridViewCheckBoxCell;
                if (cell.Value == null)
                {
                    cell.Value = true;
                }
                else
                {
                    bool b = (bool)cell.Value;
                    cell.Value = !b;
                }

                dev.IsAutoStart = (bool)cell.Value;
                dev.Update();
            }
            else if (e.ColumnIndex == 2)
            {
                DataGridViewButtonCell cell = row.Cells[e.ColumnIndex] as DataGridViewButtonCell;
                // IsOpen is flipped before Start or Stop runs, and is cleared again if Start fails.
                // The button colour follows IsOpen. A failed call is reported only through lblMsg.
                dev.IsOpen = !dev.IsOpen;
                bool b;
                if (dev.IsOpen)
                {
                    b = dev.Start();
                    if (!b)
                    {
                        dev.IsOpen = false;
                    }
                }
                else
                {
                    b = dev.Stop();
                }

                if (dev.IsOpen)
                {
                    cell.Style.Padding = new Padding(2, 2, 2, 2);
                    cell.Style.BackColor = System.Drawing.Color.Red;
                    cell.Style.SelectionBackColor = System.Drawing.Color.Red;
                }
                else
                {
                    // Returns the cell to its column's default look, undoing the red style set
                    // while open.
                    cell.Style.Padding = gvwSimu.Columns[e.ColumnIndex].DefaultCellStyle.Padding;
                    cell.Style.BackColor = gvwSimu.Columns[e.ColumnIndex].DefaultCellStyle.BackColor;
                    cell.Style.SelectionBackColor = gvwSimu.Columns[e.ColumnIndex].DefaultCellStyle.SelectionBackColor;
                }

                // The IsOpen state is passed to Update whether Start or Stop succeeded or not.
                dev.Update();
                if (!b)
                {
                    lblMsg.Visible = true;
                    lblMsg.Text = ResFromStr("PortFailed");
                }
            }
        }

        private void cbxPIMDev_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A fresh VDevice is used only to carry the chosen equipment name into ShowBands, and
            // nothing is added to devs.
            VDevice dev = new VDevice();
            dev.PIMDevice = cbxPIMDev.Text;
            ShowBands(dev);
        }

        /// <summary>
        /// Checks fields in order: name, serial number, equipment name, ports, then PIM value. The
        /// first failure puts a message in lblMsg and returns with devs unchanged, and Create runs
        /// only after all checks pass.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            VDevice dev = new VDevice();

            lblMsg.Text = "";
            lblMsg.Visible = true;

            #region Name

            // Commas are refused because the grid row text is cut at the first comma to find the
            // device by name.
            if (string.IsNullOrWhiteSpace(tbxName.Text) || tbxName.Text.Contains(","))
            {
                lblMsg.Text = ResFromStr("Name_Fmt");
                return;
            }

            dev.Name = tbxName.Text.Trim();
            if (devs.Find(item => item.Name == dev.Name) != null)
            {
                lblMsg.Text = ResFromStr("Name_Exist");
                return;
            }

            #endregion Name

            dev.Description = tbxDesc.Text;
            if (dev.Description != null)
            {
                dev.Description = dev.Description.Trim();
            }

            #region Serial No.

            dev.SerialNo = tbxSerialNo.Text.Trim();
            // Serial numbers must be 1 to 11 characters after trimming and unique among devs;
            // equipment names below share the length rule but may repeat.
            if (string.IsNullOrWhiteSpace(dev.SerialNo) || dev.SerialNo.Length > 11)
            {
                lblMsg.Text = ResFromStr("SerialNo_Length");
                return;
            }

            if (devs.Find(item => item.SerialNo == dev.SerialNo) != null)
            {
                lblMsg.Text = ResFromStr("SerialNo_Exist");
                return;
            }

            #endregion Serial No.

            #region Equipment Name
            dev.EquipmentName = tbxEquipmentName.Text.Trim();
            if (string.IsNullOrWhiteSpace(dev.EquipmentName) || dev.EquipmentName.Length > 11)
            {
                lblMsg.Text = ResFromStr("EquipName_Length");
                return;
            }

            #endregion Equipment Name

            dev.PIMDevice = cbxPIMDev.Text.Trim();

            #region Ports

            if (string.IsNullOrWhiteSpace(cbxPort1.Text) || string.IsNullOrWhiteSpace(cbxPort2.Text))
            {
                lblMsg.Text = ResFromStr("Port_Fmt");
                return;
            }

            // Upper-casing makes "com3" and "COM3" compare equal, both against each other and
            // against portsUsing.
            dev.VPort1 = cbxPort1.Text.Trim().ToUpper();
            dev.VPort2 = cbxPort2.Text.Trim().ToUpper();
            if (dev.VPort1 == dev.VPort2)
            {
                lblMsg.Text = ResFromStr("Port_Same");
                return;
            }

            // portsUsing holds what ShowPorts, On_Port_Enter or UpdatePortsUsing last put there.
            if (portsUsing.IndexOf(dev.VPort1) >= 0 || portsUsing.IndexOf(dev.VPort2) >= 0)
            {
                lblMsg.Text = ResFromStr("Port_Exist");
                return;
            }

            #endregion Ports

            #region FIM

            string p = cbxPIMValue.Text.Trim();
            int i = p.IndexOf(',');
            // A missing comma gives -1 and a leading comma gives 0; both are refused before any
            // parsing.
            if (i <= 0)
            {
                lblMsg.Text = ResFromStr("PIMValue_Fmt");
                return;
            }

            try
            {
                // Both ends are scaled to tenths and cut toward zero by the int cast: "-112.5,
                // -107.55" gives Range(-1125, -1075). A part that does not parse lands in the
                // FormatException handler.
                dev.FIM = new Range((int)(double.Parse(p.Substring(0, i).Trim()) * 10), (int)(double.Parse(p.Substring(i + 1, p.Length - i - 1).Trim()) * 10));
                dev.ActiveBands.AddRange(ActiveBands4UI());

                if (dev.Create())
                {
                    devs.Add(dev);
                    ShowDevs();
                    // After ShowDevs the new device is the last real row, just above the
                    // placeholder.
                    gvwSimu.Rows[gvwSimu.Rows.Count - 2].Selected = true;
                }
                else
                {
                    lblMsg.Text = ResFromStr("Port_Fmt");
                }
            }
            catch (FormatException)
            {
                lblMsg.Text = ResFromStr("PIMValue_Fmt");
            }

            #endregion FIM
        }

        /// <summary>
        /// Refuses to delete a device that is open. After Remove succeeds the device is dropped
        /// from DevicePool by its second port and from devs, then the grid and detail fields are
        /// redrawn.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            lblMsg.Text = "";
            lblMsg.Visible = true;

            if (gvwSimu.SelectedRows == null || gvwSimu.SelectedRows.Count <= 0)
            {
                return;
            }

            DataGridViewRow row = gvwSimu.SelectedRows[0];
            if (row.Cells[0].Value == null)
            {
                return;
            }

            string id = row.Cells[0].Value.ToString();
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            int i = id.IndexOf(',');
            string name = id.Substring(0, i).Trim();
            VDevice dev = devs.Find(item => item.Name == name);
            if (dev.IsOpen)
            {
                lblMsg.Text = ResFromStr("Running");
                return;
            }

            if (dev.Remove())
            {
                DevicePool.Remove(dev.VPort2);
                devs.Remove(dev);
                ShowDevs();

                if (devs.Count > 0)
                {
                    ShowDevice(devs[0]);
                }
                else
                {
                    ShowDevice(null);
                }
            }
        }

        #region Port A combo

        private void On_MeasureItem(object sender, MeasureItemEventArgs e)
        {
        }

        /// <summary>
        /// Port A combo selection drawing for background.
        /// </summary>
        private void On_DrawItem(object sender, DrawItemEventArgs e)
        {
            // When the combo is drawn by the owner, each item is painted in the item's fore
            // colour; index -1 is the edit area, which paints the combo's current text.
            ComboBox cbx = sender as ComboBox;
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(e.ForeColor);
            string s;
            if (e.Index < 0)
            {
                s = cbx.Text;
            }
            else
            {
                s = cbx.Items[e.Index].ToString();
            }

            e.DrawBackground();
            e.DrawFocusRectangle();
            e.Graphics.DrawString(s, cbx.Font, brush, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
        }

        private void On_DropDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On focus, the system port list is read again and this combo's items are rebuilt without
        /// the ports now present. The typed text is saved first and put back afterwards, because
        /// clearing the items can clear it.
        /// </summary>
        private void On_Port_Enter(object sender, EventArgs e)
        {
            portsUsing.Clear();
            portsUsing.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            ComboBox cbx = sender as ComboBox;
            string strPort = cbx.Text;

            cbx.Items.Clear();
            foreach (string port in ports)
            {
                if (portsUsing.IndexOf(port) < 0)
                {
                    cbx.Items.Add(port);
                }
            }

            cbx.Text = strPort;
        }

        #endregion Port A combo

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was created and the form is being disposed, not
            // finalised.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSimulator));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.lblMsg = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gvwSimu = new System.Windows.Forms.DataGridView();
            this.colSimu = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAutoStart = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colOpen = new System.Windows.Forms.DataGridViewButtonColumn();
            this.pnlDevView = new System.Windows.Forms.Panel();
            this.tbxEquipmentName = new System.Windows.Forms.TextBox();
            this.tbxSerialNo = new System.Windows.Forms.TextBox();
            this.lblSerialNo = new System.Windows.Forms.Label();
            this.lblEquipmentName = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tbxDesc = new System.Windows.Forms.TextBox();
            this.tbxName = new System.Windows.Forms.TextBox();
            this.cbxPIMDev = new System.Windows.Forms.ComboBox();
            this.lblPIMValue = new System.Windows.Forms.Label();
            this.cbxPIMValue = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxPort1 = new System.Windows.Forms.ComboBox();
            this.cbxPort2 = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlpBands = new System.Windows.Forms.TableLayoutPanel();
            this.lblPIMDev = new System.Windows.Forms.Label();
            this.lblSimuName = new System.Windows.Forms.Label();
            this.lblPort2 = new System.Windows.Forms.Label();
            this.lblPort1 = new System.Windows.Forms.Label();
            this.pnlWork.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvwSimu)).BeginInit();
            this.pnlDevView.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlWork.Controls.Add(this.lblMsg);
            this.pnlWork.Controls.Add(this.btnDelete);
            this.pnlWork.Controls.Add(this.btnAdd);
            this.pnlWork.Controls.Add(this.panel2);
            this.pnlWork.Controls.Add(this.pnlDevView);
            this.pnlWork.Name = "pnlWork";
            // 
            // lblMsg
            // 
            resources.ApplyResources(this.lblMsg, "lblMsg");
            this.lblMsg.ForeColor = System.Drawing.Color.Red;
            this.lblMsg.Name = "lblMsg";
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.gvwSimu);
            this.panel2.Name = "panel2";
            // 
            // gvwSimu
            // 
            resources.ApplyResources(this.gvwSimu, "gvwSimu");
            this.gvwSimu.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gvwSimu.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gvwSimu.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvwSimu.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSimu,
            this.colAutoStart,
            this.colOpen});
            this.gvwSimu.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.gvwSimu.MultiSelect = false;
            this.gvwSimu.Name = "gvwSimu";
            this.gvwSimu.ReadOnly = true;
            this.gvwSimu.RowHeadersVisible = false;
            this.gvwSimu.RowTemplate.Height = 23;
            this.gvwSimu.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvwSimu.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvwSimu_CellClick);
            // 
            // colSimu
            // 
            resources.ApplyResources(this.colSimu, "colSimu");
            this.colSimu.Name = "colSimu";
            this.colSimu.ReadOnly = true;
            // 
            // colAutoStart
            // 
            this.colAutoStart.FalseValue = "false";
            resources.ApplyResources(this.colAutoStart, "colAutoStart");
            this.colAutoStart.Name = "colAutoStart";
            this.colAutoStart.ReadOnly = true;
            this.colAutoStart.TrueValue = "true";
            // 
            // colOpen
            // 
            resources.ApplyResources(this.colOpen, "colOpen");
            this.colOpen.Name = "colOpen";
            this.colOpen.ReadOnly = true;
            this.colOpen.Text = "";
            // 
            // pnlDevView
            // 
            resources.ApplyResources(this.pnlDevView, "pnlDevView");
            this.pnlDevView.Controls.Add(this.tbxEquipmentName);
            this.pnlDevView.Controls.Add(this.tbxSerialNo);
            this.pnlDevView.Controls.Add(this.lblSerialNo);
            this.pnlDevView.Controls.Add(this.lblEquipmentName);
            this.pnlDevView.Controls.Add(this.panel5);
            this.pnlDevView.Controls.Add(this.tbxDesc);
            this.pnlDevView.Controls.Add(this.tbxName);
            this.pnlDevView.Controls.Add(this.cbxPIMDev);
            this.pnlDevView.Controls.Add(this.lblPIMValue);
            this.pnlDevView.Controls.Add(this.cbxPIMValue);
            this.pnlDevView.Controls.Add(this.label1);
            this.pnlDevView.Controls.Add(this.cbxPort1);
            this.pnlDevView.Controls.Add(this.cbxPort2);
            this.pnlDevView.Controls.Add(this.panel1);
            this.pnlDevView.Controls.Add(this.lblPIMDev);
            this.pnlDevView.Controls.Add(this.lblSimuName);
            this.pnlDevView.Controls.Add(this.lblPort2);
            this.pnlDevView.Controls.Add(this.lblPort1);
            this.pnlDevView.Name = "pnlDevView";
            // 
            // tbxEquipmentName
            // 
            resources.ApplyResources(this.tbxEquipmentName, "tbxEquipmentName");
            this.tbxEquipmentName.Name = "tbxEquipmentName";
            // 
            // tbxSerialNo
            // 
            resources.ApplyResources(this.tbxSerialNo, "tbxSerialNo");
            this.tbxSerialNo.Name = "tbxSerialNo";
            // 
            // lblSerialNo
            // 
            resources.ApplyResources(this.lblSerialNo, "lblSerialNo");
            this.lblSerialNo.Name = "lblSerialNo";
            // 
            // lblEquipmentName
            // 
            resources.ApplyResources(this.lblEquipmentName, "lblEquipmentName");
            this.lblEquipmentName.Name = "lblEquipmentName";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.BackColor = System.Drawing.Color.Black;
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Name = "panel5";
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel6.Name = "panel6";
            // 
            // tbxDesc
            // 
            resources.ApplyResources(this.tbxDesc, "tbxDesc");
            this.tbxDesc.Name = "tbxDesc";
            // 
            // tbxName
            // 
            resources.ApplyResources(this.tbxName, "tbxName");
            this.tbxName.Name = "tbxName";
            // 
            // cbxPIMDev
            // 
            resources.ApplyResources(this.cbxPIMDev, "cbxPIMDev");
            this.cbxPIMDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPIMDev.FormattingEnabled = true;
            this.cbxPIMDev.Name = "cbxPIMDev";
            this.cbxPIMDev.SelectedIndexChanged += new System.EventHandler(this.cbxPIMDev_SelectedIndexChanged);
            // 
            // lblPIMValue
            // 
            resources.ApplyResources(this.lblPIMValue, "lblPIMValue");
            this.lblPIMValue.Name = "lblPIMValue";
            // 
            // cbxPIMValue
            // 
            resources.ApplyResources(this.cbxPIMValue, "cbxPIMValue");
            this.cbxPIMValue.FormattingEnabled = true;
            this.cbxPIMValue.Items.AddRange(new object[] {
            resources.GetString("cbxPIMValue.Items"),
            resources.GetString("cbxPIMValue.Items1"),
            resources.GetString("cbxPIMValue.Items2"),
            resources.GetString("cbxPIMValue.Items3"),
            resources.GetString("cbxPIMValue.Items4"),
            resources.GetString("cbxPIMValue.Items5")});
            this.cbxPIMValue.Name = "cbxPIMValue";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbxPort1
            // 
            resources.ApplyResources(this.cbxPort1, "cbxPort1");
            this.cbxPort1.FormattingEnabled = true;
            this.cbxPort1.Name = "cbxPort1";
            this.cbxPort1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.On_DrawItem);
            this.cbxPort1.DropDown += new System.EventHandler(this.On_DropDown);
            this.cbxPort1.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.On_MeasureItem);
            this.cbxPort1.Enter += new System.EventHandler(this.On_Port_Enter);
            // 
            // cbxPort2
            // 
            resources.ApplyResources(this.cbxPort2, "cbxPort2");
            this.cbxPort2.FormattingEnabled = true;
            this.cbxPort2.Name = "cbxPort2";
            this.cbxPort2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.On_DrawItem);
            this.cbxPort2.DropDown += new System.EventHandler(this.On_DropDown);
            this.cbxPort2.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.On_MeasureItem);
            this.cbxPort2.Enter += new System.EventHandler(this.On_Port_Enter);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.tlpBands);
            this.panel1.Name = "panel1";
            // 
            // tlpBands
            // 
            resources.ApplyResources(this.tlpBands, "tlpBands");
            this.tlpBands.Name = "tlpBands";
            this.tlpBands.TabStop = true;
            // 
            // lblPIMDev
            // 
            resources.ApplyResources(this.lblPIMDev, "lblPIMDev");
            this.lblPIMDev.Name = "lblPIMDev";
            // 
            // lblSimuName
            // 
            resources.ApplyResources(this.lblSimuName, "lblSimuName");
            this.lblSimuName.Name = "lblSimuName";
            // 
            // lblPort2
            // 
            resources.ApplyResources(this.lblPort2, "lblPort2");
            this.lblPort2.Name = "lblPort2";
            // 
            // lblPort1
            // 
            resources.ApplyResources(this.lblPort1, "lblPort1");
            this.lblPort1.Name = "lblPort1";
            // 
            // FormSimulator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "FormSimulator";
            this.Deactivate += new System.EventHandler(this.FormSimulator_Deactivate);
            this.Load += new System.EventHandler(this.FormSimulator_Load);
            this.pnlWork.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvwSimu)).EndInit();
            this.pnlDevView.ResumeLayout(false);
            this.pnlDevView.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code

        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.Label lblPIMDev;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSimuName;
        private System.Windows.Forms.Label lblPort2;
        private System.Windows.Forms.Label lblPort1;
        private System.Windows.Forms.ComboBox cbxPort2;
        private System.Windows.Forms.ComboBox cbxPIMValue;
        /// <summary>
        /// Holds only the band checkboxes ShowBands adds; ActiveBands4UI and ShowBands cast each
        /// child to CheckBox.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlpBands;
        private System.Windows.Forms.ComboBox cbxPIMDev;
        private System.Windows.Forms.TextBox tbxDesc;
        private System.Windows.Forms.TextBox tbxName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label lblPIMValue;
        /// <summary>
        /// Its three columns are addressed by position 0, 1 and 2 in ShowDevs and CellClick, so
        /// their order matters.
        /// </summary>
        private System.Windows.Forms.DataGridView gvwSimu;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnAdd;
        /// <summary>
        /// Shows validation and port errors; CellClick hides it and the add and delete buttons
        /// clear and show it.
        /// </summary>
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Panel pnlDevView;
        private System.Windows.Forms.ComboBox cbxPort1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSimu;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAutoStart;
        private System.Windows.Forms.DataGridViewButtonColumn colOpen;

        private System.Windows.Forms.TextBox tbxEquipmentName;
        private System.Windows.Forms.TextBox tbxSerialNo;
        private System.Windows.Forms.Label lblSerialNo;
        private System.Windows.Forms.Label lblEquipmentName;
    }
}
