/*
 * Modal dialog for choosing single or multiple transmit ports; IsMPorts reports the choice only
 * after OK, otherwise it stays false.
 */
using System;
using System.Windows.Forms;

namespace InstallProcess
{
    public partial class FormMPorts : Form
    {
        private bool _IsMPorts = false;

        public FormMPorts()
        {
            InitializeComponent();
        }

        internal bool IsMPorts { get { return _IsMPorts; } }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _IsMPorts = rtnMultipleTxPorts.Checked;
            this.Close();
        }
    }
}
