using OBTAFEN.Platform.Classes;
using System;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    /// <summary>
    /// Holds the spectrum analyzer command strings together with the levels and bandwidths they
    /// apply; the commands are kept as text so each analyzer model can supply its own syntax.
    /// </summary>
    public class RSAnalyzerSetup
    {
        #region Setting string
        /// <summary>
        /// Setting SA mainboard type,connect to spectrum analyzer.
        /// </summary>
        public SAName SAName { get; set; }

        /// <summary>
        /// Spectrum analyzer communication type
        /// </summary>
        public SAConnType ConnType { get; set; }

        /// <summary>
        /// Reset spectrum analyzer command
        /// </summary>
        public string ResetCmd { get; set; }

        /// <summary>
        /// Setting full initial measurement command, get the reference value of measurement
        /// </summary>
        public string FIMCmd { get; set; }

        /// <summary>
        /// Setting reference level AmPlitude 
        /// </summary>
        public string ReflevCmd { get; set; }

        /// <summary>
        /// Setting Y-Axis Scale/Division
        /// </summary>
        public string YScaleCmd { get; set; }

        /// <summary>
        /// Setting center frequency AmPlitude
        /// </summary>
        public string CenterFreqCmd { get; set; }

        /// <summary>
        /// Setting Freq Span per Division
        /// </summary>
        public string FreqSpanCmd { get; set; }

        /// <summary>
        /// Setting Amplitude control preamplifier status
        /// </summary>
        public string PreampStatusCmd { get; set; }

        /// <summary>
        /// Setting Input Amplitude for Mixer
        /// </summary>
        public string InputAttCmd { get; set; }

        /// <summary>
        /// Setting resolution bandwidth
        /// </summary>
        public string RBWCmd { get; set; }

        /// <summary>
        /// Setting Video BandWidth
        /// </summary>
        public string VBWCmd { get; set; }

        /// <summary>
        /// Read marker Amplitude
        /// </summary>
        public string ReadMarkerCmd { get; set; }

        /// <summary>
        /// Check if Spectrum ready status.
        /// </summary>
        public string WaitCompleteCmd { get; set; }
        #endregion Setting string

        /// <summary>
        /// The port defaults to 5025 and the address to the loopback host, so a setup loaded
        /// without these values points at the local machine.
        /// </summary>
        private ushort _saPort = 5025;
        private string _saAddress = "127.0.0.1";
        /// <summary>
        /// SAPort is a ushort, so any port outside 0 to 65535 cannot be stored here.
        /// </summary>
        public ushort SAPort { get { return _saPort; } set { _saPort = value; } }
        public string SAAddress { get { return _saAddress; } set { _saAddress = value; } }

        /// <summary>
        /// These fields hold the values that the matching command strings above are paired with.
        /// </summary>
        private double _refLevel;
        private double _yScale;
        private double _centerFreq;
        private double _freqSpan;
        private RFSwitch _preamplifyStatus;
        /// <summary>
        /// Input attenuation and both bandwidths are strings, not numbers, so their values reach
        /// the analyzer as written, units included if the setup gives them.
        /// </summary>
        private string _inputAttenuation;
        private string _resolutionBandWidth;
        private string _videoBandWidth;

        /// <summary>
        /// Reference level,unit:dBm
        /// </summary>
        public double RefLevel
        {
            get { return _refLevel; }
            set { _refLevel = value; }
        }

        /// <summary>
        /// Y-Axis scale
        /// </summary>
        public double YScale
        {
            get { return _yScale; }
            set { _yScale = value; }
        }

        /// <summary>
        /// The center frequency of the SA,unit:MHz
        /// </summary>
        public double CenterFreq
        {
            get { return _centerFreq; }
            set { _centerFreq = value; }
        }

        /// <summary>
        /// SA frequency span for measuring IM Power.
        /// </summary>
        public double FreqSpan
        {
            get { return _freqSpan; }
            set { _freqSpan = value; }
        }

        /// <summary>
        /// Preamplifier switch status.
        /// </summary>
        public RFSwitch PreamplifyStatus
        {
            get { return _preamplifyStatus; }
            set { _preamplifyStatus = value; }
        }

        /// <summary>
        /// SA Input Attenuation.
        /// </summary>
        public string InputAttenuation
        {
            get { return _inputAttenuation; }
            set { _inputAttenuation = value; }
        }

        /// <summary>
        /// Resolution bandWidth,unit kHz.
        /// </summary>
        public string ResolutionBandWidth
        {
            get { return _resolutionBandWidth; }
            set { _resolutionBandWidth = value; }
        }

        /// <summary>
        /// Video bandWidth,unit kHz.
        /// </summary>
        public string VideoBandWidth
        {
            get { return _videoBandWidth; }
            set { _videoBandWidth = value; }
        }
    }
}
