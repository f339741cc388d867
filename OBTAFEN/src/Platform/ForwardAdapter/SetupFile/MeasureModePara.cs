/*
 * Holds the timing and display choices for a measurement run: sweep interval, sweep duration,
 * sweep count, PA wait time, spectrum display mode, history curve and peak-or-average detection.
 * Every property is a plain field wrapper with no checks, so values are kept exactly as assigned.
 */
using OBTAFEN.Platform.Classes;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal class MeasureModePara
    {
        #region Members
        /// <summary>
        /// With no constructor, every field starts at its default: zero times and counts, the
        /// enum's zero value and false flags.
        /// </summary>
        private double _sweepIntervalTime;
        private double _sweepTimeDuration;
        private int _sweepTimes;
        private int _paWaitTime;
        private DisplayMode _displayMode;
        private bool _historyCurve;
        private bool _peakFlag;
        #endregion

        #region Properties
        /// <summary>
        /// Sweep interval time 
        /// </summary>
        public double SweepIntervalTime
        {
            get
            {
                return _sweepIntervalTime;
            }
            set
            {
                _sweepIntervalTime = value;
            }
        }

        /// <summary>
        /// Sweep time duration.
        /// <remarks>The value less than SweepIntervalTime.</remarks>
        /// </summary>
        public double DurationTime
        {
            get
            {
                return _sweepTimeDuration;
            }
            // Any value is stored; the documented rule that it stays below SweepIntervalTime is
            // not checked here.
            set
            {
                _sweepTimeDuration = value;
            }
        }

        /// <summary>
        /// Sweeping times
        /// <example>
        /// (DurationTime/SweepIntervalTime)*SweepTimes=TestTime
        /// </example>
        /// </summary>
        public int SweepTimes
        {
            get
            {
                return _sweepTimes;
            }
            // Stored as an int while the two time settings are doubles; zero or negative counts
            // are accepted.
            set
            {
                _sweepTimes = value;
            }
        }

        /// <summary>
        /// PA wait time after sweeping.
        /// </summary>
        public int PAWaitTime
        {
            get
            {
                return _paWaitTime;
            }
            set
            {
                _paWaitTime = value;
            }
        }

        /// <summary>
        /// Spectrum display mode.
        /// </summary>
        public DisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;
            }
        }

        /// <summary>
        /// Display History curve flag.
        /// </summary>
        public bool HistoryCurve
        {
            get
            {
                return _historyCurve;
            }
            set
            {
                _historyCurve = value;
            }
        }

        /// <summary>
        /// true:Peak;false:Average
        /// </summary>
        public bool PeakFlag
        {
            // Left unset, the flag is false, which by the mapping above selects average.
            get { return _peakFlag; }
            set { _peakFlag = value; }
        }
        #endregion
    }
}
