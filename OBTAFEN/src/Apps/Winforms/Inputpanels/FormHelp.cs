using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// The Help menu under the head button: about the program and the handbook.
    /// </summary>
    public class FormHelp : FormHeadMenu
    {
        public FormHelp(int w, FormMain frmMain)
            : base(w, frmMain, "About", "Manual")
        {
        }

        protected override void Choose(string tag)
        {
            switch (tag)
            {
                case "About":
                    this.frmMain.AboutSetup(null, true);
                    break;
                case "Manual":
                    this.frmMain.ManualSetup(null, true);
                    break;
            }
        }
    }
}
