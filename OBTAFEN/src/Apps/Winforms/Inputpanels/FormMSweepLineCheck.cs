/*
 * A confirmation dialog for one step of a named multi-sweep: it finds the sweep item for a band,
 * PIM order and measure solution, shows the F1, F2 and fIM frequency ranges, and offers the
 * matching ports in three drop-down lists. The shared MSweepItem is held in a field between
 * FillItem and the button handlers. Yes writes the chosen ports back into that item and returns
 * DialogResult.Yes, No returns No without changes, and Skip clears the item's CanDo flag and
 * returns Ignore. Each list entry has the form "Comm:DeviceType", and the handlers split it again
 * at the last colon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Apps.Winforms.Inputpanels;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormMSweepLineCheck : FormBase
    {
        /// <summary>
        /// The sweep item being confirmed; it stays null when no sweep has the active name, and Yes
        /// and Skip then fall back to No.
        /// </summary>
        private MSweepItem item;

        /// <summary>
        /// The caption of lblCheck is loaded before FillItem fills the rest, so the controls are
        /// complete once the constructor returns.
        /// </summary>
        internal FormMSweepLineCheck(BandSweepPara bsPara, PIMOrder order,
            MeasureSolution measureSolution, string activeSweep)
            : base()
        {
            this.InitializeComponent();

            lblCheck.Text = ResFromStr("Check");

            FillItem(bsPara, order, measureSolution, activeSweep);
        }

        /// <summary>
        /// Looks up the sweep whose name equals activeSweep in devConfig, takes its item for the
        /// band, order and solution, and fills the title, range labels and port lists from it.
        /// </summary>
        private void FillItem(BandSweepPara bsPara, PIMOrder order,
            MeasureSolution solution, string activeSweep)
        {
            // Get item and index ...
            MSweep sweep = devConfig.MSweeps.Find(x => x.MSweepName == activeSweep);

            // With no matching sweep nothing is filled and item stays null.
            if (sweep == null)
                return;

            item = sweep.GetMSweepItem(bsPara.Band, order, solution);
            // The index is zero-based, so the title shows idx + 1; for example, the third item
            // reads "Step3".
            int idx = sweep.MSweepItems.IndexOf(item);

            if (idx < 0)
                return;

            // Fill in controls ...

            lblTitle.Text = ResFromStr("Step") + (idx + 1).ToString() + ": [" + bsPara.Band + "]";

            lblSweepTitle.Text = item.BandPairName + " \\ " + item.MeasureSolution + " \\ " + item.PIMOrder;

            // Tx Branch ...

            List<Band> txBands = sm.GetF1F2Band(bsPara.Band);

            // The first band from GetF1F2Band gives the F1 range and the second gives the F2
            // range.
            lblF1Band.Text = "F1:" + bsPara.F1Band + ", [" +
                DataPrecision2.Freq2str(txBands[0].TxMin, "###0.0", FreqUnits.none) + "~" +
                DataPrecision2.Freq2str(txBands[0].TxMax, "###0.0", FreqUnits.MHz) + "] <==> ";

            cbxF1.Items.Clear();

            // When no matching devices are listed, the item's own port is the only entry, so every
            // list has at least one entry and SelectedIndex = 0 cannot go out of range.
            if (item.F1MatchDevs.Count > 0)
            {
                foreach (var f1Dev in item.F1MatchDevs)
                {
                    cbxF1.Items.Add(f1Dev.F1Comm + ":" + f1Dev.F1DeviceType);
                }
            }
            else
            {
                cbxF1.Items.Add(item.F1Comm + ":" + item.F1DeviceType);
            }

            cbxF1.SelectedIndex = 0;

            lblF2Band.Text = "F2:" + bsPara.F2Band + ", [" +
                DataPrecision2.Freq2str(txBands[1].TxMin, "###0.0", FreqUnits.none) + "~" +
                DataPrecision2.Freq2str(txBands[1].TxMax, "###0.0", FreqUnits.MHz) + "] <==> ";

            cbxF2.Items.Clear();

            if (item.F2MatchDevs.Count > 0)
            {
                foreach (var f2Dev in item.F2MatchDevs)
                {
                    cbxF2.Items.Add(f2Dev.F2Comm + ":" + f2Dev.F2DeviceType);
                }
            }
            else
            {
                cbxF2.Items.Add(item.F2Comm + ":" + item.F2DeviceType);
            }

            cbxF2.SelectedIndex = 0;

            // Rx Branch ...

            SweepParameter sp = bsPara.SweepParas.Find(x => x.PimOrder == item.PIMOrder);

            // The fIM range spans both the up and down products. For example, up 1800 to 1820 and
            // down 1700 to 1710 sort to 1700, 1710, 1800, 1820, which shows as 1700 ~ 1820. For
            // HD2 only the up pair is used.
            List<double> fims = new List<double>();

            fims.Add(sp.UpFimMin);
            fims.Add(sp.UpFimMax);

            if (sp.PimOrder != PIMOrder.HD2)
            {
                fims.Add(sp.DownFimMin);
                fims.Add(sp.DownFimMax);
            }

            fims.Sort();

            double fimMin = fims[0];
            double fimMax = fims[fims.Count - 1];

            string frxBand = "fIM:[" +
                DataPrecision2.Freq2str(fimMin, "###0.0", FreqUnits.none) + " ~ " +
                DataPrecision2.Freq2str(fimMax, "###0.0", FreqUnits.MHz) + "] <===> ";

            // With an external receiver the spectrum analyser takes the signal, so the label ends
            // in "SA" and the RX list is hidden.
            if (SetupManager.sm.DevCfg.ReceiverPortType == ReceiverPortType.External)
            {
                lblRxBand.Text = frxBand + "SA";
                cbxRX.Visible = false;
            }
            else
            {
                lblRxBand.Text = frxBand;
                cbxRX.Visible = true;

                cbxRX.Items.Clear();

                // Rx the same as Tx Branch ...

                string line = "";

                // The RX list takes every F1 entry, then adds each F2 entry not already present.
                // For example, F1 {COM1:A} and F2 {COM1:A, COM2:B} give {COM1:A, COM2:B}.
                if (item.F1MatchDevs.Count > 0)
                {
                    foreach (var f1Dev in item.F1MatchDevs)
                    {
                        cbxRX.Items.Add(f1Dev.F1Comm + ":" + f1Dev.F1DeviceType);
                    }
                }
                else
                {
                    cbxRX.Items.Add(item.F1Comm + ":" + item.F1DeviceType);
                }

                if (item.F2MatchDevs.Count > 0)
                {
                    foreach (var f2Dev in item.F2MatchDevs)
                    {
                        line = f2Dev.F2Comm + ":" + f2Dev.F2DeviceType;

                        if (cbxRX.Items.IndexOf(line) < 0)
                            cbxRX.Items.Add(line);
                    }
                }
                else
                {
                    line = item.F2Comm + ":" + item.F2DeviceType;

                    if (cbxRX.Items.IndexOf(line) < 0)
                        cbxRX.Items.Add(line);
                }

                cbxRX.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The combo box text is split at its last colon, so a port name may itself contain colons.
        /// For example, "COM3:TypeA" gives Comm "COM3" and DeviceType "TypeA".
        /// </summary>
        private void btnYes_Click(object sender, EventArgs e)
        {
            if (item == null)
            {
                btnNo_Click(sender, e);
                return;
            }

            // Update selected port

            string port = cbxF1.Text;

            int pos = port.LastIndexOf(':');

            item.F1Comm = port.Substring(0, pos);
            item.F1DeviceType = port.Substring(pos + 1, port.Length - pos - 1);

            port = cbxF2.Text;

            pos = port.LastIndexOf(':');

            item.F2Comm = port.Substring(0, pos);
            item.F2DeviceType = port.Substring(pos + 1, port.Length - pos - 1);

            // Internal receiver takes the selected port, otherwise the SA.

            if (SetupManager.sm.DevCfg.ReceiverPortType == ReceiverPortType.Internal)
            {
                port = cbxRX.Text;

                pos = port.LastIndexOf(':');

                // Only the port part before the colon is stored for the receiver. The device type
                // is dropped.
                item.RXComPortId = port.Substring(0, pos);
            }
            else
            {
                item.RXComPortId = "SA";
            }

            DialogResult = DialogResult.Yes;

            Close();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;

            Close();
        }

        /// <summary>
        /// Marks the item so it is not carried out and returns Ignore, which lets the caller tell a
        /// skip apart from Yes and No.
        /// </summary>
        private void btnSkip_Click(object sender, EventArgs e)
        {
            if (item == null)
            {
                btnNo_Click(sender, e);
                return;
            }

            item.CanDo = false;

            DialogResult = DialogResult.Ignore;

            Close();
        }
    }
}
