/*
 * Base window for pick-from-a-list panels. A subclass supplies a TableLayoutPanel through
 * itemContainer. On Load, every Label in it gets click, enter and leave handlers, and the label
 * matching itemNameWhenShown is activated. A selected item is marked by a Gray back colour, and
 * getActiveItem finds it by that colour. Enter calls OKMe, while Escape or losing focus runs
 * closeWhenDeactivate.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// 完成ListInputer通用功能的窗口基类
    /// TEST PLAN和TRIGGER主窗口继承于它
    /// </summary>
    public class FormListInputer : Main.FormBase
    {
        private IContainer components;

        /// <summary>
        /// 标志窗口在失去UI焦点窗口时变化,
        /// TEST PLAN和TRIGGER主窗口都会使用该功能
        /// </summary>
        protected bool isCloseWhenDeactivate = true;

        public FormListInputer()
        {
            InitializeComponent();
        }

        #region protected members
        /// <summary>
        /// 得到条目集合窗口
        /// </summary>
        /// <returns></returns>
        protected virtual TableLayoutPanel itemContainer()
        { return null; }

        /// <summary>
        /// 设置条目显示窗口的属性,包括click、mouseenter和mouseleave事件
        /// </summary>
        /// <param name="ctrls"></param>
        protected virtual void setup(
            TableLayoutControlCollection ctrls)
        {
            // Only Label children are wired. Each call attaches the handlers again, so a second
            // call doubles them.
            foreach (Control c in ctrls)
            {
                if (c is System.Windows.Forms.Label)
                {
                    (c as System.Windows.Forms.Label).Click += new EventHandler(itemClick);
                    (c as System.Windows.Forms.Label).MouseEnter += new EventHandler(itemEnter);
                    (c as System.Windows.Forms.Label).MouseLeave += new EventHandler(itemLeave);
                }
            }
        }

        /// <summary>
        /// 条目的属性
        /// </summary>
        protected virtual void itemEnter(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Label).BorderStyle = BorderStyle.Fixed3D;
            (sender as System.Windows.Forms.Label).Focus();
        }

        protected virtual void itemLeave(object sender, EventArgs e)
        {
            // Mono raises MouseLeave and MouseEnter again when the border changes under the
            // pointer, endlessly, and no click gets through; the item keeps its border then.
            Label lbl = sender as System.Windows.Forms.Label;
            // Control.MousePosition is in screen coordinates, so it is converted with
            // PointToClient before testing it against ClientRectangle.
            if (lbl.ClientRectangle.Contains(lbl.PointToClient(Control.MousePosition)))
                return;
            (sender as System.Windows.Forms.Label).BorderStyle = BorderStyle.None;
        }

        protected virtual void itemClick(object sender, EventArgs e)
        {
            if (itemContainer() != null)
            {
                // Every label is reset to light grey with no underline before the clicked one is
                // painted Gray. After a click, only the clicked label carries the Gray marker that
                // getActiveItem looks for.
                unselectItems(itemContainer().Controls);
                if (sender is System.Windows.Forms.Label)
                {
                    (sender as Label).BackColor = Color.Gray;
                    // This is the subclass hook for reacting to the new selection; the base
                    // version is empty.
                    itemActiving(sender);
                }
            }
        }

        protected virtual void itemActiving(object sender)
        { }

        protected Label getActiveItem()
        {
            // Returns the first label whose BackColor is Gray.
            Label l = null;
            TableLayoutPanel tlp = itemContainer();
            if (tlp != null)
            {
                foreach (Control c in tlp.Controls)
                {
                    if (c is System.Windows.Forms.Label)
                    {
                        l = c as System.Windows.Forms.Label;
                        if (l.BackColor == Color.Gray)
                        {
                            return l;
                        }
                    }
                }
            }
            // Reached when no label is Gray. Here l holds the last Label scanned, not null. It is
            // null only without a container or without any Label.
            return l;
        }

        /// <summary>
        /// 取消除(sender)条目外的条目的背景色
        /// </summary>
        protected virtual void unselectItems(TableLayoutControlCollection ctrls)
        {
            Label lbl;
            foreach (Control c in ctrls)
            {
                if (c is Label)
                {
                    lbl = c as Label;
                    // A new Font is built from the old one with only the Underline bit cleared,
                    // keeping the other style bits.
                    lbl.Font = new Font(lbl.Font, lbl.Font.Style & ~FontStyle.Underline);
                    lbl.BackColor = Color.FromArgb(224, 224, 224);
                }
            }
        }

        /// <summary>
        /// 窗口失去焦点时隐藏.但对于FBandSetup和FSweepSetup需要排除,因为这两个头本身不让这个窗口失去焦点
        /// </summary>
        protected virtual void closeWhenDeactivate()
        {
            // Both the Deactivate path and the Escape key come here, so RemoveCausesValidation
            // always runs on this form before Close.
            RemoveCausesValidation(this);
            Close();
        }

        protected virtual string itemNameWhenShown()
        {
            return "";
        }

        /// <summary>
        /// 选中当前活动的条目
        /// </summary>
        protected virtual void selectItemWhenShown()
        {
            string selecteditem = itemNameWhenShown();
            if (itemContainer() == null)
                return;
            TableLayoutControlCollection ctrls = itemContainer().Controls;
            if (ctrls == null || ctrls.Count <= 0)
                return;
            Label lbl;
            foreach (Control c in ctrls)
            {
                if (c is Label)
                {
                    lbl = c as Label;
                    // Matching is by substring on Text or on Tag.ToString(), and the first match
                    // wins. The label goes to itemActiving without being painted Gray, unlike
                    // itemClick.
                    if (lbl.Text.Contains(selecteditem) || lbl.Tag.ToString().Contains(selecteditem))
                    {
                        itemActiving(lbl);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Enter lands here; the base does nothing, and subclasses override it to confirm.
        /// </summary>
        protected virtual void OKMe() { }

        /// <summary>
        /// Closes directly, skipping the RemoveCausesValidation call made by closeWhenDeactivate.
        /// </summary>
        protected virtual void CancelMe()
        {
            Close();
        }

        protected virtual void loading(object sender, EventArgs e)
        {
            // Handlers are wired before the initial selection. Without a container, neither step
            // runs.
            if (itemContainer() != null)
            {
                setup(itemContainer().Controls);
                selectItemWhenShown();
            }
        }
        #endregion

        #region events

        private void FormListInputer_Load(object sender, System.EventArgs e)
        {
            loading(sender, e);
        }

        /// <summary>
        /// 窗口失去焦点时隐藏.但对于FBandSetup和FSweepSetup需要排除,因为这两个头本身不让这个窗口失去焦点
        /// </summary>
        protected void FormListInputer_Deactivate(object sender, System.EventArgs e)
        {
            // The handler is attached to this form, so sender is the form itself. Instances of
            // FormBandSetup or FormMSweepSetup therefore stay open when they lose focus.
            if (sender is FormBandSetup || sender is FormMSweepSetup) return;
            closeWhenDeactivate();
        }

        /// <summary>
        /// 回车键确认,ESC键关闭
        /// </summary>
        private void FormListInputer_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so the form gets KeyUp before the focused child control.
            if (e.KeyCode == Keys.Return)
            {
                OKMe();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                closeWhenDeactivate();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. It turns on KeyPreview and wires Load, Deactivate and KeyUp to the
        /// handlers above. AutoScaleMode None leaves sizes from the resources unscaled.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormListInputer));
            this.SuspendLayout();
            // 
            // FormListInputer
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.KeyPreview = true;
            this.Name = "FormListInputer";
            this.Deactivate += new EventHandler(this.FormListInputer_Deactivate);
            this.Load += new EventHandler(this.FormListInputer_Load);
            this.KeyUp += new KeyEventHandler(this.FormListInputer_KeyUp);
            this.ResumeLayout(false);
        }
    }
}
