/*
 * Shows a popup menu of marker actions for an MChart as a column of clickable labels in tlpWork.
 * The menu depends on MarkerPopupArgs: a negative mrkIdx gives the blank-area items (new, move,
 * delta, clean), and any other value gives the marker items (channel up or down, delta off, marker
 * off). setup builds the labels, keeps each item key in Tag and disables items the current chart
 * state does not allow. itemActiving maps a clicked key to a chart call, and itemClick closes the
 * popup after the base click handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MChart;

using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Devices;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class FormMarkerPopup : FormListInputer
    {
        #region fields
        MChart.MChart _chart;
        MarkerPopupArgs _arg;
        Point _location;
        /// <summary>
        /// Marker slot read from the chart when the New item is built; itemActiving uses this
        /// cached value rather than reading the chart again.
        /// </summary>
        int _nextMarkIndex;
        #endregion

        #region ctor
        public FormMarkerPopup(MChart.MChart chart, MarkerPopupArgs arg)
        {
            InitializeComponent();
            _chart = chart;
            _arg = arg;
        }
        #endregion

        #region methods
        /// <summary>
        /// setup assigns this point to Location, so it needs to be set before setup runs.
        /// </summary>
        internal void setLocation(Point value)
        {
            _location = value;
        }
        bool isItemEnableIfBlank(string itemName)
        {
            bool retValue = false;
            switch (itemName)
            {
                case "New":
                    // Stores the index for itemActiving; a negative index disables New.
                    _nextMarkIndex = _chart.nextMarkIndex;
                    retValue = (_nextMarkIndex >= 0) ? true : false;
                    break;
                case "Move":
                    // Move and Delta need a chart index of 0 or more and a horizontal offset
                    // larger than 0.00125 in either direction; for example, an xdelta of -0.002
                    // enables them and 0.001 does not.
                    retValue = (_chart.movedMarkIndex >= 0) ? (Math.Abs(_arg.xdelta) > 0.00125f) : false;
                    break;
                case "Delta":
                    retValue = (_chart.deltaMarkIndex >= 0) ? (Math.Abs(_arg.xdelta) > 0.00125f) : false;
                    break;
                case "Clean":                    
                    retValue = true;
                    break;
            }
            return retValue;
        }
        bool isItemEnableIfMarker(string itemName) 
        {
            bool retValue = false;
            switch (itemName)
            {
                case "ToUp":
                    retValue = (devConfig.SweepType == SweepType.PIM_FREQ) ? ((_arg.chIdx == 1) || (_arg.chIdx == 3)) : false;
                    break;
                case "ToDown":
                    retValue = (devConfig.SweepType == SweepType.PIM_FREQ) ? ((_arg.chIdx == 0) || (_arg.chIdx == 2)) : false;
                    break;
                case "MarkerOff":
                    retValue = true;
                    break;
                case "DeltaOff":
                    // DeltaOff follows whether the delta is currently visible; MarkerOff is always
                    // available.
                    retValue = _arg.deltaVisible; 
                    break;
            }
            return retValue;
        }
        #endregion
        #region override FormListInputer methods
        protected override TableLayoutPanel itemContainer()
        {
            return tlpWork;
        }
        protected override void setup(TableLayoutControlCollection ctrls)
        {
            Label ctrl = null;
            List<string> items = null;
            // A negative marker index selects the blank-area menu and any other index selects the
            // marker menu; both menus have four items.
            if (_arg.mrkIdx < 0)
            {
                items = new List<string>() { "Move", "New", "Delta", "Clean" };
            }
            else
            {
                items = new List<string>() { "ToUp", "ToDown", "DeltaOff", "MarkerOff" };
            }
            // Rows share the height equally, so four items get 25 percent each.
            float height = 100f / items.Count;

            // Clearing the controls and row styles first stops a repeated setup from stacking
            // duplicate rows.
            tlpWork.Controls.Clear();
            tlpWork.RowStyles.Clear();
            foreach (var txt in items)
            {
                tlpWork.RowStyles.Add(new RowStyle(SizeType.Percent, height));
                ctrl = new Label();
                ctrl.Font = this.Font;
                ctrl.Margin = new Padding(3, 3, 3, 3);
                ctrl.Dock = DockStyle.Fill;
                ctrl.TextAlign = ContentAlignment.MiddleCenter;
                // Tag keeps the untranslated key that itemActiving switches on, while Text holds
                // the resource string shown to the user.
                ctrl.Tag = txt;
                ctrl.Text = ResFromStr(txt);
                ctrl.Click += new EventHandler(itemClick);
                ctrl.MouseEnter += new EventHandler(itemEnter);
                ctrl.MouseLeave += new EventHandler(itemLeave);
                // The enabled state reflects the chart and argument state at the moment the menu
                // is built.
                ctrl.Enabled = (_arg.mrkIdx < 0) ? isItemEnableIfBlank(txt) : isItemEnableIfMarker(txt);
                tlpWork.Controls.Add(ctrl);
            }
            Location = _location;
            panel1.Padding = new Padding(2, 2, 2, 2);
        }
        protected override void itemActiving(object sender)
        {
            string itemName = (sender as Label).Tag.ToString();
            switch (itemName)
            {
                case "New":
                    // Places a marker on the active channel at the clicked location, using the
                    // index cached during setup.
                    _chart.setMarkerAt(_nextMarkIndex, _chart.activeChIdx, _arg.location);
                    break;
                case "Move":
                    _chart.moveMarkerTo(_arg.location);
                    break;
                case "Delta":
                    _chart.setDeltaMark(true, _arg.xdelta);
                    break;
                case "Clean":
                    _chart.markDisable();
                    break;
                case "ToUp":
                    // Maps IM5RP to IM7RP and IM5RX to IM7Rx, keeping the marker slot and x value;
                    // any other channel leaves toPhysType at -1, so nothing changes.
                    int toPhysType = -1;
                    if (_arg.chIdx == (int)PhysicalType.IM5RP)
                    {
                        toPhysType = (int)PhysicalType.IM7RP;
                    }
                    else if (_arg.chIdx == (int)PhysicalType.IM5RX)
                    {
                        toPhysType = (int)PhysicalType.IM7Rx;
                    }
                    if (toPhysType >= 0) _chart.setMark(_arg.mrkIdx, toPhysType, _arg.xvalue, true);
                    break;
                case "ToDown":
                    // toPhysType is in scope for the whole switch but is not assigned on this
                    // path, so it is reset here before use.
                    toPhysType = -1;
                    if (_arg.chIdx == (int)PhysicalType.IM7RP)
                    {
                        toPhysType = (int)PhysicalType.IM5RP;
                    }
                    else if (_arg.chIdx == (int)PhysicalType.IM7Rx)
                    {
                        toPhysType = (int)PhysicalType.IM5RX;
                    }
                    if (toPhysType >= 0) _chart.setMark(_arg.mrkIdx, toPhysType, _arg.xvalue, true);
                    break;
                case "MarkerOff":
                    _chart.setMark(_arg.mrkIdx, _arg.chIdx, _arg.xvalue, false);
                    break;
                case "DeltaOff":
                    // Passes this marker's index, unlike the Delta item, which calls the overload
                    // without one.
                    _chart.setDeltaMark(_arg.mrkIdx, false, _arg.xdelta);
                    break;
            }
        }
        protected override string itemNameWhenShown()
        {
            return "item name";
        }
        protected override void closeWhenDeactivate()
        {
            base.closeWhenDeactivate();            
        }
        protected override void itemClick(object sender, EventArgs e)
        {
            base.itemClick(sender, e);
            // The popup closes after every click that reaches this handler, once the base handling
            // has run.
            this.Close();
        }
        #endregion

    }
}
