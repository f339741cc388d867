/*
 * Builds a borderless one-column menu whose rows are labels made from the given tags, each label's
 * text applied from the concrete subclass's resources. Activations reported by the base list
 * machinery reach itemActiving. The first is ignored, and later ones close the menu and pass the
 * label's tag to the subclass's Choose. The caller sets the width, and the height follows from the
 * tag count.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// A drop-down menu under a head button: one item per tag, its text from the resources of
    /// the menu's class ("lbl" and the tag); choosing an item closes the menu and hands its tag
    /// to Choose.
    /// </summary>
    public abstract class FormHeadMenu : FormListInputer
    {
        /// <summary>
        /// Each row gets this many pixels. With 2 tags the client height is 36 × 2 + 4 = 76, the 4
        /// covering pnlWork's 2-pixel padding above and below.
        /// </summary>
        private const int ItemHeight = 36;

        protected FormMain frmMain;
        // The item chosen when the menu is shown is not a user's choice.
        private int FISRT;
        private Panel pnlWork;
        private TableLayoutPanel tlpWork;

        protected FormHeadMenu(int w, FormMain frmMain, params string[] tags)
        {
            this.InitializeComponent(tags);
            this.frmMain = frmMain;
            // Width is set after InitializeComponent, so it replaces the 160-pixel width set
            // there.
            this.Width = w;
        }

        protected abstract void Choose(string tag);

        protected override TableLayoutPanel itemContainer()
        {
            return this.tlpWork;
        }

        protected override void itemActiving(object sender)
        {
            // FISRT is only raised once, from 0 to 1, so only the first activation in the form's
            // life is dropped. Close runs before Choose, so the menu is closed before the chosen
            // action starts.
            if (this.FISRT == 0)
            {
                this.FISRT++;
                return;
            }
            string name = (sender as Label).Tag.ToString();

            this.Close();
            this.Choose(name);
        }

        protected override void OKMe()
        {
            // Hands the base's active item to itemClick with no event args.
            this.itemClick(this.getActiveItem(), null);
        }

        private Label NewItem(string tag, ComponentResourceManager resources)
        {
            Label lbl = new Label();
            lbl.Name = "lbl" + tag;
            lbl.Dock = DockStyle.Fill;
            lbl.ForeColor = Color.FromArgb(32, 32, 32);
            lbl.Margin = new Padding(3);
            lbl.Tag = tag;
            resources.ApplyResources(lbl, lbl.Name);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            return lbl;
        }

        private void InitializeComponent(string[] tags)
        {
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            this.pnlWork = new Panel();
            this.tlpWork = new TableLayoutPanel();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpWork
            // 
            this.tlpWork.BackColor = Color.FromArgb(224, 224, 224);
            this.tlpWork.ColumnCount = 1;
            this.tlpWork.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpWork.RowCount = tags.Length;
            for (int i = 0; i < this.tlpWork.RowCount; i++)
            {
                this.tlpWork.Controls.Add(this.NewItem(tags[i], resources), 0, i);
                this.tlpWork.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / this.tlpWork.RowCount));
            }
            this.tlpWork.Dock = DockStyle.Fill;
            this.tlpWork.Name = "tlpWork";
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = Color.FromArgb(32, 32, 32);
            this.pnlWork.Controls.Add(this.tlpWork);
            this.pnlWork.Dock = DockStyle.Fill;
            this.pnlWork.Name = "pnlWork";
            this.pnlWork.Padding = new Padding(2);
            // 
            // FormHeadMenu
            // 
            this.BackColor = Color.FromArgb(224, 224, 224);
            this.ClientSize = new Size(160, ItemHeight * this.tlpWork.RowCount + 4);
            this.Controls.Add(this.pnlWork);
            this.Font = new Font("Arial", 10F);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = this.GetType().Name;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.pnlWork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
