/*
 * Holds the settings for one PIM measurement: the F1, F2 and receive comm strings, the two powers
 * and their offsets, the Rx loss, F1 and F2, timing and sweep count, band identifiers, the PIM
 * order, measure solution and sweep type, two RFSwitch states, a PIMNode list and an internal
 * MSweepItem. It has no logic of its own: every property reads or writes its backing field
 * directly, with no checks, so values are only as valid as what callers assign and nothing ties
 * one field to another.
 */
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using System.Collections.Generic;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    /// <summary>
    /// Instances are plain mutable holders; every value type field starts at its zero default and
    /// every reference field, the lists and strings included, at null until a caller sets it.
    /// </summary>
    public class ParamOfPIM
    {
        //input:		    
        private string f1Comm;
        private string f2Comm;
        private string receiveComm;

        private double _p1Offset;
        private double _p2Offset;
        private double _rxLoss;
        private double _p1;
        private double _p2;
        private double _f1;
        /// <summary>
        /// This field is public as well as backing F2, so code may change it either way and both
        /// see the same value.
        /// </summary>
        public double _f2;
        private double _seconds;
        private int _sweepCount;
        private double _intervalTime;
        private bool _isMSweep; 
        private string _band;
        /// <summary>
        /// Like _f2, reachable both directly and through BandID, which share this one value.
        /// </summary>
        public string _bandID;
        private string _device1BandID;
        private string _device2BandID;

        private PIMOrder _orderOfPIM;
        private MeasureSolution _measureSolution;
        private SweepType _sweepType;
        private RFSwitch _pa1Active;
        private RFSwitch _pa2Active;
        private List<PIMNode> _pimNodes;//参数扫描时的点，仪器类的SetPIMNodes方法用到

        private MSweepItem _currentMSweepItem;

        public string F1Comm
        {
            get { return f1Comm; }
            set { f1Comm = value; }
        }
        public string F2Comm
        {
            get { return f2Comm; }
            set { f2Comm = value; }
        }
        public string ReceiveComm
        {
            get { return receiveComm; }
            set { receiveComm = value; }
        }
        public double P1Offset
        {
            get { return _p1Offset; }
            set { _p1Offset = value; }
        }
        public double P2Offset
        {
            get { return _p2Offset; }
            set { _p2Offset = value; }
        }
        public double RxLoss
        {
            get { return _rxLoss; }
            set { _rxLoss = value; }
        }
        public double P1
        {
            get { return _p1; }
            set { _p1 = value; }
        }
        public double P2
        {
            get { return _p2; }
            set { _p2 = value; }
        }
        public double F1
        {
            get { return _f1; }
            set { _f1 = value; }
        }
        public double F2
        {
            get { return _f2; }
            set { _f2 = value; }
        }
        public double Seconds
        {
            get { return _seconds; }
            set { _seconds = value; }
        }
        public int SweepCount
        {
            get { return _sweepCount; }
            set { _sweepCount = value; }
        }
        public double IntervalTime
        {
            get { return _intervalTime; }
            set { _intervalTime = value; }
        }
        public bool IsMSweep
        {
            get { return _isMSweep; }
            set { _isMSweep = value; }
        }
        public string Band
        {
            get { return _band; }
            set { _band = value; }
        }
        public string BandID
        {
            get { return _bandID; }
            set { _bandID = value; }
        }
        public string Device1BandID
        {
            get { return _device1BandID; }
            set { _device1BandID = value; }
        }
        public string Device2BandID
        {
            get { return _device2BandID; }
            set { _device2BandID = value; }
        }
        public PIMOrder OrderOfPIM
        {
            get { return _orderOfPIM; }
            set { _orderOfPIM = value; }
        }
        /// <summary>
        /// Exposed under the name SweepSolution while it stores the MeasureSolution field.
        /// </summary>
        public MeasureSolution SweepSolution
        {
            get { return _measureSolution; }
            set { _measureSolution = value; }
        }
        public SweepType SweepType
        {
            get { return _sweepType; }
            set { _sweepType = value; }
        }
        public RFSwitch PA1Active
        {
            get { return _pa1Active; }
            set { _pa1Active = value; }
        }
        public RFSwitch PA2Active
        {
            get { return _pa2Active; }
            set { _pa2Active = value; }
        }
        /// <summary>
        /// Get hands out the stored list itself and set stores the caller's list, so later changes
        /// to that list through either side show here.
        /// </summary>
        public List<PIMNode> PimNodes
        {
            get { return _pimNodes; }
            set { _pimNodes = value; }
        }       
        //每次参数计算添加MSweep的一项
        internal MSweepItem CurrentMSweepItem
        {
            get { return _currentMSweepItem; }
            set { _currentMSweepItem= value; }
        }
    }
}
