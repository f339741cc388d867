namespace OBTAFEN.Platform.Classes
{
    /// <summary>
    /// Intermodulation products. The odd orders equal their number (CalculateFim relies on it),
    /// and the number is what goes to the analyser as USEID and comes back from it.
    /// </summary>
    public enum PIMOrder
    {
        IM2 = 2,
        IM3 = 3,
        IM4 = 4,
        IM5 = 5,
        IM6 = 6,
        IM8 = 8,
        IM10 = 10,
        HD2 = 12,
        IM3L = 31,
        IM3R = 32,
        IM5L = 51,
        IM5R = 52
    }

    /// <summary>
    /// The number goes to the analyser as SSTYPE; as in its status bit, TIME is 0 and FREQ 1
    /// (FormMain.UpdatePIM shows the capture as fIM for every sweep but the time one, "!= 0").
    /// None means no sweep type set.
    /// </summary>
    public enum SweepType
    {
        PIM_TIME = 0,
        PIM_FREQ = 1,
        PIM_NOISE = 2,
        None = 3
    }

    public enum TaskType
    {
        None,
        Initialize,
        ScanDevice,
        OriginalCmdProcess,
        PIM_FREQ,
        PIM_TIME,
        PIM_NOISE,
        SetBand,
        SetOrder,
        SetSweepType,
        SetMeasureSolution,
        SetRFPort,
        KeepAlive,
        SetUnit,
        SetPASwitch,
        SetPA1Switch,
        SetPA2Switch,
        MSweep
    }

    public enum TaskState
    {
        None,
        Starting,
        Once,
        Wait,
        Finished
    }

    public enum MeasureSolution
    {
        REFLECT,
        TRANS
    }

    public enum PowerUnits
    {
        none,
        dBm,
        dBc,
        dB,
        W,
        VSWR
    }

    /// <summary>
    /// Each value is the factor to Hz; the standard unit is MHz. none is a distinct non-zero value.
    /// </summary>
    public enum FreqUnits
    {
        MHz = 1000000,
        Hz = 1,
        none = -1
    }

    /// <summary>
    /// Each value is the factor from the standard unit (sec).
    /// </summary>
    public enum TimeUnits
    {
        sec = 1,
        msec = 1000,
        none = -1
    }

    /// <summary>
    /// The standard unit (m) has the value 100.
    /// </summary>
    public enum DistUnits
    {
        m = 100,
        none = -1
    }

    public enum VoltUnits
    {
        mV = 1,
        none = -1
    }

    public enum CurrUnits
    {
        mA = 1,
        none = -1
    }

    /// <summary>
    /// The name goes to the analyser as text; the number is the switch bit.
    /// </summary>
    public enum RFSwitch
    {
        OFF = 0,
        ON = 1
    }

    public enum DeviceCategory
    {
        NoDevice,
        SA,
        PPLSocket,
        WELTEZO
    }

    public enum OperationMode
    {
        Remote,
        Local
    }

    public enum FuctionSelector
    {
        PIM,
        VSWR
    }

    public enum ReceiverPortType
    {
        Internal,
        External
    }

    /// <summary>
    /// The external spectrum analyser: HPGBIP is reached over GPIB, RSTCP over TCP (SCPI).
    /// </summary>
    public enum SAName
    {
        HPGBIP,
        RSTCP
    }

    public enum SAConnType
    {
    }

    public enum CombinerType
    {
        Filter,
        Coupler
    }

    public enum DisplayMode
    {
        ClearScreen,
        Persistant
    }

    public enum BandType
    {
        Normal,
        VBand,
        BC
    }

    public enum MessageType
    {
        Error,
        Warning
    }

    /// <summary>
    /// Items checked by ParasCheck. RXLoss and SweepTimeDuration are also the names of Range
    /// entries of the configuration.
    /// </summary>
    public enum CheckItem
    {
        P1,
        P2,
        P1Offset,
        P2Offset,
        RXLoss,
        Freq,
        DoubleOneDec,
        dBm,
        dB,
        YRef,
        YSpan,
        SweepTimeDuration,
        IntervalTime,
        IntValue,
        SweepTimes,
        ScreenTimeSpan
    }

    public enum Language
    {
        English,
        Chinese
    }

    /// <summary>
    /// The worst (highest) PIM point of a sweep: frequency, value and time.
    /// </summary>
    public class PIMWorstPoint
    {
        public float f;
        public float v;
        public float t;
    }
}
