/*
 * Shows a modal message box that replaces the standard one, with a drawn icon, message text split
 * on '|' into lines, and up to three localized buttons. Show builds the form, attaches a Paint
 * handler to the message panel, measures the text to size the form's width, places the buttons and
 * then positions and runs the dialog. The clicked button's DialogResult becomes the return value.
 * While the dialog is open, FormMsgBox_KeyDown maps Alt-letter keys to buttons through each
 * button's Tag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// A modal message box with a drawn icon, multi-line text and up to three localized buttons.
    /// </summary>
    public class FormMsgBox : FormBase
    {
        /// <summary>
        /// Holds the ImageList created in InitializeComponent so that Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Has no child controls; its whole content comes from the Paint handler that Show
        /// attaches.
        /// </summary>
        Panel pnlMsg;
        /// <summary>
        /// Holds the visible buttons; FormMsgBox_KeyDown searches its Controls for a shortcut
        /// target.
        /// </summary>
        Panel pnlButton;

        /// <summary>
        /// Instances are created only through the static Show overloads.
        /// </summary>
        private FormMsgBox()
        {
            InitializeComponent();
        }


        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form gets Alt-letter keys before the
        /// focused button does. Only Yes, No, Abort, Ignore and Retry have shortcuts; OK and Cancel
        /// have none.
        /// </summary>
        private void FormMsgBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Stays empty unless Alt is held with one of the listed letters, in which case nothing
            // below runs.
            string tag = "";
            if (e.Alt)
            {
                switch (e.KeyCode)
                {
                    case Keys.Y: tag = "Yes"; break;
                    case Keys.N: tag = "No"; break;
                    case Keys.A: tag = "Abort"; break;
                    case Keys.I: tag = "Ignore"; break;
                    case Keys.R: tag = "Retry"; break;
                }
            }
            // Stays null when no shown button carries the tag, such as Alt+Y on an OK-only box, so
            // the key is ignored.
            Button btn = null;
            if (!string.IsNullOrEmpty(tag))
            {
                foreach (object obj in pnlButton.Controls)
                {
                    Button candidate = obj as Button;
                    // Matches on Tag, not Text, because Text is localized while Tag always holds
                    // the untranslated key set in Show.
                    if (candidate != null && candidate.Tag != null && candidate.Tag.ToString() == tag) { btn = candidate; break; }
                }
            }
            if (btn != null)
            {
                // PerformClick closes the dialog with that button's DialogResult, as a mouse click
                // would.
                btn.PerformClick();
            }
        }


        /// <summary>
        /// Passes no owner, so the dialog centres on the screen.
        /// </summary>
        public static DialogResult Show(string msg, string title, MessageBoxButtons bbtns,
            MessageBoxIcon bicn)
        {
            return FormMsgBox.Show(msg, title, bbtns, bicn, null, Point.Empty);
        }
        /// <summary>
        /// Centres the dialog over ownner unless ownner is null.
        /// </summary>
        public static DialogResult Show(string msg, string title, MessageBoxButtons bbtns,
            MessageBoxIcon bicn, Form ownner)
        {
            return FormMsgBox.Show(msg, title, bbtns, bicn, ownner, Point.Empty);
        }
        /// <summary>
        /// MessageBoxIcon.Information, Warning, Error and Stop share values with Asterisk,
        /// Exclamation, Hand and Hand, so they also match these cases. Any other icon leaves icn
        /// null, and then no icon is drawn and the text moves left.
        /// </summary>
        public static DialogResult Show(string msg, string title, MessageBoxButtons bbtns,
            MessageBoxIcon bicn, Form ownner, Point location)
        {
            Icon icn = null;
            switch (bicn)
            {
                case MessageBoxIcon.Asterisk: icn = Properties.Resources.info; break;
                case MessageBoxIcon.Exclamation: icn = Properties.Resources.warning; break;
                case MessageBoxIcon.Question: icn = Properties.Resources.question; break;
                case MessageBoxIcon.Hand: icn = Properties.Resources.error; break;
            }

            FormMsgBox form;
            form = new FormMsgBox();
            form.Text = title;
            // The handler captures msg, icn and form and runs on every repaint, so it redraws the
            // content from scratch each time.
            form.pnlMsg.Paint += delegate(object sender, PaintEventArgs e)
            {
                Panel pnl = sender as Panel;

                if (icn != null)
                {
                    // The icon sits 20 pixels from the left edge and is centred vertically. For
                    // example, a 32-pixel icon in the 132-pixel panel is drawn at y = 50.
                    e.Graphics.DrawIcon(icn, new Rectangle(20, (pnl.Height - icn.Height) / 2, icn.Width, icn.Height));
                }
                
                SizeF size;
                // A '|' in msg separates lines. Without one, the text is drawn as a single centred
                // line.
                if (msg.IndexOf('|') < 0)
                {
                    // form.Font and pnlMsg.Font are both Arial 15 in InitializeComponent, so
                    // measuring with one matches drawing with the other.
                    size = e.Graphics.MeasureString(msg, form.Font);
                    // The text starts 10 pixels after the icon's right edge: at 62 with a 32-pixel
                    // icon, or at 30 with none.
                    e.Graphics.DrawString(msg, pnl.Font, new SolidBrush(pnl.ForeColor),
                        new PointF(30 + (icn != null ? icn.Width : 0), (pnl.Height - size.Height) / 2));
                }
                else
                {
                    string[] ar = msg.Split('|');

                    for (int i = 0; i < ar.Length; i++)
                    {
                        size = e.Graphics.MeasureString(ar[i], form.Font);
                        e.Graphics.DrawString(ar[i], pnl.Font, new SolidBrush(pnl.ForeColor),
                        new PointF(30 + (icn != null ? icn.Width : 0), size.Height * i + (pnl.Height - size.Height * ar.Length) / 2));
                    }
                }
                
            };

            // Reading Handle creates the window, which lets the text be measured before the form
            // is shown.
            Graphics g = Graphics.FromHwnd(form.Handle);
            // Only the width is used later; the form keeps the height set in InitializeComponent
            // whatever the number of lines.
            SizeF msgSize = new SizeF(0, 0);
            if (msg.IndexOf('|') < 0)
            {
                msgSize = g.MeasureString(msg, form.Font);
            }
            else
            {
                string[] ar = msg.Split('|');

                for (int i = 0; i < ar.Length; i++)
                {
                    // Keeps the widest line, because that line alone decides the form width.
                    SizeF size = g.MeasureString(ar[i], form.Font);
                    if (size.Width > msgSize.Width)
                    {
                        msgSize = size;
                    }
                }
            }
            // Width is the widest line plus the icon plus 60 pixels of margin. For example, 300 +
            // 32 + 60 = 392, which line 131 raises to the minimum of 400.
            msgSize.Width += icn != null ? icn.Width : 0;
            msgSize.Width += 60;
            int width = (int)msgSize.Width;
            // A form is never narrower than 400 pixels.
            form.Width = width > 400 ? width : 400;

            List<Button> btnLs = new List<Button>();
            btnLs.Add(new Button());
            btnLs.Add(new Button());
            btnLs.Add(new Button());
            for (int i = 0; i < btnLs.Count; i++) {
                btnLs[i].Text = "";
                btnLs[i].Size = new System.Drawing.Size(100, 35);
                // Buttons are 35 pixels high in a 60-pixel strip, so y = (60 - 35) / 2 = 12.
                btnLs[i].Location = new System.Drawing.Point(0, (form.pnlButton.Height - btnLs[i].Height) / 2);
            }

            // Each case fills the slots from index 0 upward. A value with no case leaves every
            // Text empty, so no button is added and count ends at 0.
            switch (bbtns)
            {
                case MessageBoxButtons.OK:
                    btnLs[0].Text = form.GetRes("OK");
                    btnLs[0].Tag = "OK";
                    btnLs[0].DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    btnLs[0].Text = form.GetRes("OK");
                    btnLs[0].Tag = "OK";
                    btnLs[0].DialogResult = DialogResult.OK;
                    btnLs[1].Text = form.GetRes("Cancel");
                    btnLs[1].Tag = "Cancel";
                    btnLs[1].DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    btnLs[0].Text = form.GetRes("Yes");
                    btnLs[0].Tag = "Yes";
                    btnLs[0].DialogResult = DialogResult.Yes;
                    btnLs[1].Text = form.GetRes("No");
                    btnLs[1].Tag = "No";
                    btnLs[1].DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    btnLs[0].Text = form.GetRes("Yes");
                    btnLs[0].Tag = "Yes";
                    btnLs[0].DialogResult = DialogResult.Yes;
                    btnLs[1].Text = form.GetRes("No");
                    btnLs[1].Tag = "No";
                    btnLs[1].DialogResult = DialogResult.No;
                    btnLs[2].Text = form.GetRes("Cancel");
                    btnLs[2].Tag = "Cancel";
                    btnLs[2].DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    btnLs[0].Text = form.GetRes("Retry");
                    btnLs[0].Tag = "Retry";
                    btnLs[0].DialogResult = DialogResult.Retry;
                    btnLs[1].Text = form.GetRes("Cancel");
                    btnLs[1].Tag = "Cancel";
                    btnLs[1].DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    btnLs[0].Text = form.GetRes("Abort");
                    btnLs[0].Tag = "Abort";
                    btnLs[0].DialogResult = DialogResult.Abort;
                    btnLs[1].Text = form.GetRes("Retry");
                    btnLs[1].Tag = "Retry";
                    btnLs[1].DialogResult = DialogResult.Retry;
                    btnLs[2].Text = form.GetRes("Ignore");
                    btnLs[2].Tag = "Ignore";
                    btnLs[2].DialogResult = DialogResult.Ignore;
                    break;
            }

            // The buttons are filled from index 0 upward, so the ones shown always form a prefix
            // of btnLs. Buttons with empty Text are never added to the panel.
            int count = btnLs.Count;
            for (int i = 0; i < btnLs.Count; i++)
            {
                // Empty Text marks an unused slot; such a button is neither added nor placed.
                if (string.IsNullOrEmpty(btnLs[i].Text))
                {
                    count--;
                }
                else
                {
                    form.pnlButton.Controls.Add(btnLs[i]);
                }
            }

            if (count == 1)
            {
                // pnlButton is docked to the bottom, so its width here follows the form width set
                // above, and the single button is centred in it.
                btnLs[0].Location = new Point((form.pnlButton.Width - btnLs[0].Width) / 2, btnLs[0].Location.Y);
            }
            else if (count == 2)
            {
                // With 100-pixel buttons, the pair sits symmetrically about the centre, 50 pixels
                // apart: one runs from centre-125 to centre-25, the other from centre+25 to
                // centre+125.
                btnLs[0].Location = new Point(form.pnlButton.Width / 2 - btnLs[0].Width * 5 / 4, btnLs[0].Location.Y);
                btnLs[1].Location = new Point(form.pnlButton.Width / 2 + btnLs[1].Width / 4, btnLs[1].Location.Y);
            }
            else if (count == 3)
            {
                // The middle button is placed first because the outer two are offset from it by
                // 1.5 button widths each.
                btnLs[1].Location = new Point((form.pnlButton.Width - btnLs[0].Width) / 2, btnLs[0].Location.Y);
                // The outer buttons sit 150 pixels from the middle one, which leaves a 50-pixel
                // gap on each side of the middle button.
                btnLs[0].Location = new Point(btnLs[1].Location.X - btnLs[0].Width * 3 / 2, btnLs[0].Location.Y);
                btnLs[2].Location = new Point(btnLs[1].Location.X + btnLs[1].Width * 3 / 2, btnLs[2].Location.Y);
            }

            // An explicit location takes precedence over the owner. Point.Empty means no location
            // was given.
            if (location != Point.Empty)
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = location;
            }
            else if (ownner != null)
            {
                Point pt = ownner.Location;
                form.StartPosition = FormStartPosition.Manual;
                // Centres the dialog over the owner's bounds. For example, an 800x600 owner at
                // (100, 100) and a 400x230 dialog give (300, 285).
                form.Location = new Point(pt.X + (ownner.Width / 2) - (form.Width / 2), pt.Y + (ownner.Height / 2) - (form.Height / 2));
            }
            else
            {
                form.StartPosition = FormStartPosition.CenterScreen;
            }

            // Each button's DialogResult closes the dialog and becomes the return value. ownner
            // may be null.
            return form.ShowDialog(ownner);
        }

        /// <summary>
        /// Passes the untranslated key to the inherited ResFromStr lookup; the same key is also
        /// stored in the button's Tag.
        /// </summary>
        private string GetRes(string itemName)
        {
            return ResFromStr(itemName);
        }

        /// <summary>
        /// Disposes components, and with it the ImageList, before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout that Show depends on: a 60-pixel button strip docked to the
        /// bottom and a message panel that fills the rest. It also sets KeyPreview and hooks up
        /// KeyDown, which the Alt shortcuts need.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMsgBox));
            this.pnlMsg = new System.Windows.Forms.Panel();
            this.pnlButton = new System.Windows.Forms.Panel();
            System.Windows.Forms.ImageList ilstMsgBox;
            ilstMsgBox = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // ilstMsgBox
            // 
            ilstMsgBox.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilstMsgBox.ImageStream")));
            ilstMsgBox.TransparentColor = System.Drawing.Color.Transparent;
            ilstMsgBox.Images.SetKeyName(0, "info.ico");
            ilstMsgBox.Images.SetKeyName(1, "warning.ico");
            ilstMsgBox.Images.SetKeyName(2, "error.ico");
            ilstMsgBox.Images.SetKeyName(3, "question.ico");
            // 
            // pnlMsg
            // 
            this.pnlMsg.BackColor = System.Drawing.SystemColors.Window;
            this.pnlMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMsg.Font = new System.Drawing.Font("Arial", 15F);
            this.pnlMsg.Location = new System.Drawing.Point(0, 0);
            this.pnlMsg.Name = "pnlMsg";
            this.pnlMsg.Size = new System.Drawing.Size(394, 132);
            this.pnlMsg.TabIndex = 4;
            // 
            // pnlButton
            // 
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButton.Location = new System.Drawing.Point(0, 132);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(394, 60);
            this.pnlButton.TabIndex = 5;
            // 
            // FormMsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(394, 192);
            this.Controls.Add(this.pnlMsg);
            this.Controls.Add(this.pnlButton);
            this.Font = new System.Drawing.Font("Arial", 15F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMsgBox";
            this.ShowInTaskbar = true;
            this.Text = "Info";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMsgBox_KeyDown);
            this.ResumeLayout(false);

        }
    }
}
