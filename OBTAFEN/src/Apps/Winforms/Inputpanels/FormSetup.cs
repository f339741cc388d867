using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// The Setup menu under the head button: configuration, multi-sweep setup, a new device scan
    /// and the DUT serial number.
    /// </summary>
    public class FormSetup : FormHeadMenu
    {
        public FormSetup(int w, FormMain frmMain)
            : base(w, frmMain, "Config", "MSweep", "Device", "DUT")
        {
        }

        protected override void Choose(string tag)
        {
            switch (tag)
            {
                case "Config":
                    this.frmMain.ConfigSetup(null, true);
                    break;
                case "MSweep":
                    this.frmMain.MSweepSetup(null, true);
                    break;
                case "Device":
                    this.frmMain.DeviceSetup(null, true);
                    break;
                case "DUT":
                    this.frmMain.InputDUT(null, true);
                    break;
            }
        }
    }
}
