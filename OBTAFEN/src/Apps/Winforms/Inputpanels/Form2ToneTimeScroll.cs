/*
 * Lets the user page through or jump to a time (X) window of the main measurement chart while this
 * panel is open. The constructor works out the time limits once: _start and _stop sit a small
 * margin inside the measurement duration, and _sstop rounds the duration up to whole screen spans.
 * Shown turns off the chart's automatic X scrolling and copies the current window into the text
 * boxes. Each button, or Return, computes a new window, clamps it against those limits and passes
 * it to setChart, which updates the navigation buttons, the text boxes and the chart axes.
 * Deactivate turns automatic scrolling back on and closes, while Return closes and leaves it off.
 */
using System;
using System.Windows.Forms;

using MChart;

using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Devices;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    public partial class Form2ToneTimeScroll : OBTAFEN.Apps.Winforms.Main.FormBase
    {
        #region fields
        /// <summary>
        /// Lower limit of the window; a begin at or below it is treated as the very start (0) and
        /// disables Head and Prev.
        /// </summary>
        float _start = 0;
        float _stop = 0;
        /// <summary>
        /// End of the last full screen, which is the duration rounded up to a whole number of
        /// ScreenTimeSpan steps; Next, Tail and the clamping in btnGo end the window here.
        /// </summary>
        float _sstop = 0;
        MChart.MChart _chart;
        OBTAFEN.Apps.Winforms.Main.FormMain _mainForm;
        #endregion
        #region ctor
        public Form2ToneTimeScroll(OBTAFEN.Apps.Winforms.Main.FormMain mainForm) 
        {
            InitializeComponent();

            #region
            const float SAFE_VALUE = 0.000125f;
            _start = SAFE_VALUE;
            _stop = (float)devConfig.MeasureModePara.DurationTime - SAFE_VALUE;
            _mainForm = mainForm;
            _chart = mainForm.MeasChart;
            int section = 0;
            float span = (float)devConfig.MeasureModePara.DurationTime;
            // Counts the whole spans that come before the remainder fits in one screen. Example: a
            // duration of 10 with a screen span of 4 goes 10→6→2, so section is 2 and _sstop is
            // 12; a duration of 8 stops at 4, so _sstop is 8. The SAFE_VALUE margin keeps an exact
            // multiple from adding an empty page.
            while (span > appConfig.ScreenTimeSpan + SAFE_VALUE)
            {
                span -= appConfig.ScreenTimeSpan;
                section++;
            }
            _sstop = (float)((section + 1) * appConfig.ScreenTimeSpan);
            #endregion
        }
        #endregion

        #region
        private void Form2ToneTimeScroll_Shown(object sender, EventArgs e)
        {
            try
            {
                // Automatic scrolling is switched off so the chart holds whatever window this
                // panel sets; Deactivate turns it back on.
                _chart.isAutoXScroll = false;
                float v1 = _chart.xmvmentStart();
                float v2 = _chart.xmvmentStop();
                tbxSectionBegin.Text = DataPrecision2.time2str(v1, "###0.#");
                tbxSectionEnd.Text = DataPrecision2.time2str(v2, "###0.#");
                // updateChart is false because the chart already shows this window, so only the
                // buttons and text boxes need syncing.
                setChart(v1, v2, false);
                _mainForm.Is2ToneTimeScroll = true;
            }
            catch(Exception)
            { 
            }
        }
        private void Form2ToneTimeScroll_Deactivate(object sender, EventArgs e)
        {
            _chart.isAutoXScroll = true;
            _mainForm.Is2ToneTimeScroll = false;
            Close();
        }
        private void Form2ToneTimeScroll_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Applies the typed window and leaves automatic scrolling off, so the chosen
                // window stays after the panel closes, unlike the Deactivate path.
                btnGo_Click(null, null);
                _chart.isAutoXScroll = false;
                _mainForm.Is2ToneTimeScroll = false;
                Close();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape closes without applying the text boxes.
                _mainForm.Is2ToneTimeScroll = false;
                Close();
            }
        }
        private void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                float v1 = float.Parse(tbxSectionBegin.Text);
                float v2 = float.Parse(tbxSectionEnd.Text);
                // Values near the edges of the duration snap to 0 and to _sstop, the end of the
                // last full screen.
                if (v1 <= _start) v1 = 0f;
                if (v2 >= _stop) v2 = _sstop;
                // A window no wider than 0.9375 is ignored, and a parse failure ends in the empty
                // catch; in both cases the chart is left unchanged.
                if ((v2 - v1) > 0.9375f)
                {
                    setChart(v1, v2, true);                    
                }                
            }
            catch(Exception)
            {
            }
        }
        private void btnHead_Click(object sender, EventArgs e)
        {
            float v1 = 0f;
            float v2 = appConfig.ScreenTimeSpan;
            setChart(v1, v2, true);
        }
        private void btnPrev_Click(object sender, EventArgs e)
        {
            float v1 = _chart.xmvmentStart() - (float)appConfig.ScreenTimeSpan;
            float v2 = _chart.xmvmentStop() - (float)appConfig.ScreenTimeSpan;
            // Stepping back past the start snaps to the first screen [0, ScreenTimeSpan] instead
            // of giving a negative begin.
            if (v1 <= _start) 
            {
                v1 = 0f;
                v2 = appConfig.ScreenTimeSpan;
            }

            setChart(v1, v2, true);
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            float v1 = _chart.xmvmentStart() + (float)appConfig.ScreenTimeSpan;
            float v2 = _chart.xmvmentStop() + (float)appConfig.ScreenTimeSpan;
            // Stepping forward to or past the end snaps to the last screen; with a duration of 10
            // and a span of 4 that is [8, 12].
            if (v2 >= _stop) 
            {
                v1 = _sstop - (float)appConfig.ScreenTimeSpan;
                v2 = _sstop;
            }
            setChart(v1, v2, true);
        }
        private void btnTail_Click(object sender, EventArgs e)
        {
            float v1 = _sstop - (float)appConfig.ScreenTimeSpan;
            float v2 = _sstop;

            setChart(v1, v2, true);
        }

        /// <summary>
        /// Toggles between the whole duration and the window typed in the text boxes.
        /// </summary>
        private void btnCurrTotal_Click(object sender, EventArgs e)
        {
            try
            {
                float v1 = 0;
                float v2 = (float)devConfig.MeasureModePara.DurationTime;
                float cur1 = _chart.xmvmentStart();
                float cur2 = _chart.xmvmentStop();
                float txt1 = float.Parse(tbxSectionBegin.Text);
                float txt2 = float.Parse(tbxSectionEnd.Text);
                if (txt1 <= _start) txt1 = 0f;
                if (txt2 >= _stop) txt2 = _sstop;

                // If the chart already shows [0, duration] within 0.000125, the typed window is
                // restored with the same clamping and width check as btnGo; otherwise the whole
                // duration is shown. updateText is false so the typed window stays in the boxes
                // and the next click can return to it.
                if ((Math.Abs(v1 - cur1) < 0.000125f) && (Math.Abs(v2 - cur2) < 0.000125f))
                {                    
                    if ((txt2 - txt1) > 0.9375f)
                    {
                        setChart(txt1, txt2, true, false);
                    }
                }
                else
                {
                    setChart(v1, v2, true, false);
                }                
            }
            catch(Exception)
            {
            }            
        }
        #endregion

        #region
        void setChart(float v1, float v2, bool updateChart = true, bool updateText = true)
        {
            // Head and Prev are enabled only while the window begins after _start, and Tail and
            // Next only while it ends before _stop.
            btnHead.Enabled = v1 > _start;
            btnPrev.Enabled = btnHead.Enabled;
            btnTail.Enabled = v2 < _stop;
            btnNext.Enabled = btnTail.Enabled;
            if (updateText) 
            {
                tbxSectionBegin.Text = DataPrecision2.time2str(v1, "###0.#");
                tbxSectionEnd.Text = DataPrecision2.time2str(v2, "###0.#");
            }
            if (updateChart) _chart.setXAxes(v1, v2);
        }
        #endregion
    }
}
