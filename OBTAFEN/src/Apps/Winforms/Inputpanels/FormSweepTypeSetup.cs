/*
 * Offers each sweep type as a clickable row. On a click it applies the chosen type to the device
 * configuration, asks the main form to send it to the device, then closes. Row tags hold the
 * string form from SweepTypeMap, so itemActiving and itemNameWhenShown both work in that string
 * form rather than with the translated label text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public class FormSweepTypeSetup : FormListInputer
    {
        int senderWidth;
        FormMain frmMain;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpWork;
        private Panel panel1;
        public FormSweepTypeSetup(int w, FormMain frmMain)
        {
            InitializeComponent();
            this.frmMain = frmMain;
            senderWidth = w;
        }
        protected override TableLayoutPanel itemContainer()
        {
            return this.tlpWork;
        }

        protected override void setup(TableLayoutControlCollection ctrls)
        {
            // Every SweepType value except None becomes a row, each taking an equal percentage of
            // the height; with four types each row gets 25%.
            List<SweepType> sweepTypes = new List<SweepType>((SweepType[])Enum.GetValues(typeof(SweepType)));
            sweepTypes.Remove(SweepType.None);
            float perItemHeight = 100f / sweepTypes.Count;

            this.tlpWork.Controls.Clear();
            this.tlpWork.RowStyles.Clear();
            foreach (SweepType s in sweepTypes)
            {
                this.tlpWork.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, perItemHeight));
                Label lbl = new Label();
                lbl.Font = this.Font;
                lbl.Margin = new Padding(3, 3, 3, 3);
                lbl.Dock = DockStyle.Fill;
                lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                lbl.Tag = SweepTypeMap.tostr[s];
                lbl.Text = ResFromStr(s.ToString());
                lbl.Click += itemClick;
                lbl.MouseEnter += itemEnter;
                lbl.MouseLeave += itemLeave;
                // PIM_NOISE is disabled while devConfig.IsMSweep is set; every other type stays
                // enabled.
                lbl.Enabled = !(devConfig.IsMSweep) || !(s == SweepType.PIM_NOISE) ;
                this.tlpWork.Controls.Add(lbl);
                
            }
            // Takes the caller's width and moves up by its own height, so the bottom edge sits
            // where the top edge was.
            this.Width = senderWidth;
            this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y - this.Height);
        }

        protected override void itemActiving(object sender)
        {
            (sender as Label).BackColor = Color.Gray;
            SweepType sweepType = SweepTypeMap.fromstr[(sender as Label).Tag.ToString()];
            // While F1Band is TD_SCDMA_A no listed type is applied, since None is never offered as
            // a row.
            if (devConfig.F1Band == "TD_SCDMA_A" && sweepType != SweepType.None)
            {
                return;
            }
            // Nothing is sent when the chosen type already matches. PIM_NOISE also forces the IM3
            // order and starts a SetOrder task instead of SetSweepType, then calls UpdateSweepType
            // on the main form.
            if (sweepType!=devConfig.SweepType )
            {
                devConfig.SweepType = sweepType;
                setingDevConfig.SweepType = sweepType;
                if (sweepType == SweepType.PIM_NOISE)
                {
                    setingDevConfig.PIMOrder = PIMOrder.IM3;
                    this.frmMain.StartTask(TaskType.SetOrder, new TaskEventHandler(this.frmMain.OnTaskExecuted), new CommandEventHandler(this.frmMain.OnCommandExecuted), true);
                    this.frmMain.UpdateSweepType();
                }
                else
                {
                    this.frmMain.StartTask(TaskType.SetSweepType, new TaskEventHandler(this.frmMain.OnTaskExecuted), new CommandEventHandler(this.frmMain.OnCommandExecuted), true);
                }
            }
           
            
        }

        protected override string itemNameWhenShown()
        {
            return SweepTypeMap.tostr[devConfig.SweepType];
        }

        /// <summary>
        /// Closes the form after the base click handling, whatever was chosen.
        /// </summary>
        protected override void itemClick(object sender, EventArgs e)
        {
            base.itemClick(sender, e);
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSweepTypeSetup));
            this.panel1 = new Panel();
            this.tlpWork = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Controls.Add(this.tlpWork);
            this.panel1.Name = "panel1";
            resources.ApplyResources(this.tlpWork, "tlpWork");
            this.tlpWork.BackColor = Color.FromArgb(224, 224, 224);
            this.tlpWork.Name = "tlpWork";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(224, 224, 224);
            this.Controls.Add(this.panel1);
            this.Name = "FormSweepTypeSetup";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
