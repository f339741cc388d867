/*
 * A WinForms user control that wraps one TextBox, docked to fill it, and forwards its text,
 * colours, alignment and border style to that box. The constructor must call InitializeComponent
 * first, because BorderStyle writes to the inner box, which does not exist before then. A font
 * change is copied to the inner box, and the control's height is then refitted to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class BorderTextBox : UserControl
    {
        private string valueTemp;

        public BorderTextBox()
        {
            InitializeComponent();
            // This uses the hiding BorderStyle property below, so it removes the inner TextBox's
            // border, not the user control's.
            this.BorderStyle = BorderStyle.None;
        }

        [Description("Content Value Settings"), Category("Content Value Settings"), Browsable(true)]
        public string ContentValue
        {
            set
            {
                // Null and empty input are both stored as null. The getter reads the TextBox
                // itself, never valueTemp.
                if (string.IsNullOrEmpty(value))
                {
                    this.valueTemp = null;
                }
                else
                {
                    this.valueTemp = value;
                }
                this.TextValue.Text = valueTemp;
                this.TextValue.Invalidate();
            }
            get
            {
                return this.TextValue.Text;
            }
        }

        [Description("Content BackColor Settings"), Category("Content BackColor Settings"), Browsable(true)]
        public Color ContentBackColor
        {
            set
            {
                this.TextValue.BackColor = value;
            }
            get { return this.TextValue.BackColor; }
        }

        [Description("Content ForeColor Settings"), Category("Content ForeColor Settings"), Browsable(true)]
        public Color ContentForeColor
        {
            set
            {
                this.TextValue.ForeColor = value;
            }
            get { return this.TextValue.ForeColor; }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.TextValue.Font = this.Font;
            // Width is kept and height fits the inner box plus vertical padding, e.g. 21 + 3 + 3 =
            // 27.
            this.Size = new Size(this.Width, this.TextValue.Height + this.Padding.Top + this.Padding.Bottom);
        }

        [Description("Content Text Align"), Category("Content Text Align"), Browsable(true)]
        public HorizontalAlignment TextAlign
        {
            get
            {
                return this.TextValue.TextAlign;
            }
            set
            {
                 this.TextValue.TextAlign=value;
            }
        }

        public new BorderStyle BorderStyle
        {
            get { return this.TextValue.BorderStyle; }
            set { this.TextValue.BorderStyle = value; }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
