/*
 * A drop-down list of tool actions built from labels in a table layout. It supplies the
 * FormListInputer hooks: the container, per-label setup, the initially named item, the action on
 * activation and the OK key. setup wires click and hover handlers to each label, disables Logout
 * for the OBTAFEN user, and drops the Simulator row outside the virtual device. itemActiving
 * ignores its first call, closes the list, then dispatches on the label's Tag to methods of the
 * main form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Apps.Winforms.Inputpanels;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormTools : FormListInputer
    {
        /// <summary>
        /// Main form.
        /// </summary>
        /// 
        private FormMain frmMain;
        // Ignore firt mouse click event
        private int FISRT;

        /// <summary>
        /// The item panel is 4 pixels narrower than the form, and the table matches it. For
        /// example, w = 200 gives a panel and table 196 wide.
        /// </summary>
        public FormTools(int w, FormMain frmMain)
            : base()
        {
            this.InitializeComponent();

            this.frmMain = frmMain;

            this.Width = w;
            this.pnlItems.Width = w - 4;
            this.tlpWork.Width = this.pnlItems.Width;
        }

        protected override TableLayoutPanel itemContainer()
        {
            return this.tlpWork;
        }

        protected override void setup(TableLayoutControlCollection ctrls)
        {
            foreach (Control ctrl in ctrls)
            {
                if (ctrl is Label)
                {
                    Label lbl = ctrl as Label;
                    lbl.Margin = new Padding(3, 3, 3, 3);
                    lbl.Click += new EventHandler(this.itemClick);
                    lbl.MouseEnter += new EventHandler(this.itemEnter);
                    lbl.MouseLeave += new EventHandler(this.itemLeave);

                    if (lbl.Name == "lblLogout")
                    {
                        // Logout is disabled while the operator already is the OBTAFEN user, the
                        // account that Logout switches back to.
                        lbl.Enabled = !(appConfig.Users.Oper.UserName == appConfig.Users.OBTAFEN.UserName);
                    }
                }
            }

            // Outside the virtual device the Simulator label is removed and its row dropped. The
            // form shrinks by the label's height, so no empty row is left.
            if (!devConfig.IsRunInVDevice)
            {
                Height -= lblSimulator.Height;
                ctrls.Remove(lblSimulator);
                ctrls.Container.RowCount -= 1;
            }
        }

        /// <summary>
        /// "Recall" is the Tag of lblRecall, the first row.
        /// </summary>
        protected override string itemNameWhenShown()
        {
            return "Recall";
        }

        /// <summary>
        /// FISRT starts at 0 and is only ever increased, so just the first activation in the life
        /// of the form is swallowed.
        /// </summary>
        protected override void itemActiving(object sender)
        {
            // Ignore first mouse click event
            if (FISRT == 0)
            {
                this.FISRT++;
                return;
            }
            string name = (sender as Label).Tag.ToString(); ;

            // The list is closed before the action runs. A Tag that matches no case closes the
            // list and does nothing else.
            Close();

            switch (name)
            {
                case "Recall":
                    frmMain.RecallCustomerConfig(null, true);
                    break;
                case "Reset":
                    frmMain.ResetConfig(null, true);
                    break;
                case "Save As":
                    frmMain.InputCustomerConfig(null, true);
                    break;
                case "Login":
                    frmMain.UserLogin(null, true);
                    break;
                case "Logout":
                    string oldUserName = appConfig.Users.Oper.UserName;

                    FormMsgBox.Show(string.Format(ResStr("Login_Logout"), oldUserName),
                        ResStr("Msg_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information,
                        Program.MainForm);

                    // The operator becomes the OBTAFEN account after the message naming the old
                    // user, and the main form then refreshes its login display.
                    appConfig.Users.Oper = appConfig.Users.OBTAFEN;
                    frmMain.UpdateUserLogin();
                    break;
                case "Simulator":
                    FormSimulator frmSimulator = new FormSimulator();

                    Point pCurScreen = Program.MainForm.Location;

                    // This centres the simulator on the main form. For example, a main form at
                    // (100, 50), 800 by 600, and a simulator 400 by 300 give (300, 200).
                    frmSimulator.Location = new Point(
                        pCurScreen.X + (Program.MainForm.Width - frmSimulator.Width) / 2,
                        pCurScreen.Y + (Program.MainForm.Height - frmSimulator.Height) / 2);
                    
                    frmSimulator.Show();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The OK key goes through the same click handler as a mouse click, with the active item as
        /// sender.
        /// </summary>
        protected override void OKMe()
        {
            itemClick(getActiveItem(), null);
        }
    }
}
