using OBTAFEN.Platform.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    /// <summary>
    /// Frequency, power and intermodulation range settings for one PIM order. Clone returns an
    /// independent copy, which works because every field is a value type.
    /// </summary>
    internal class SweepParameter : ICloneable
    {
        private PIMOrder _PIMOrder;
        private double _upFimMin;
        private double _upFimMax;
        private double _downFimMin;
        private double _downFimMax;
        private double _sweepTimeFim;
        /// <summary>
        /// FimMin and FimMax cover every intermodulation frequency the sweep can produce;
        /// ReCalculateFimRang overwrites them from the four up and down bounds.
        /// </summary>
        private double _fimMax;
        private double _fimMin;
        private double _f1Start;
        private double _f1Stop;
        private double _f2Fixed;
        private double _f2Start;
        private double _f2Stop;
        private double _f1Fixed;
        private double _step;
        private double _timef1Fixed;
        private double _timef2Fixed;
        private double _p1;
        private double _p2;

        /// <summary>
        /// PIM Order of the current sweep parameters.
        /// </summary>
        public PIMOrder PimOrder
        {
            get { return _PIMOrder; }
            set { _PIMOrder = value; }
        }

        /// <summary>
        /// F1 sweep.F2 Contant, Refers to PIM range that DUT produced while F1 sweep.
        /// </summary>
        public double UpFimMin
        {
            get { return _upFimMin; }
            set { _upFimMin = value; }
        }

        /// <summary>
        /// F1 sweep.F2 Contant, Refers to PIM range that DUT produced while F1 sweep.
        /// </summary>
        public double UpFimMax
        {
            get { return _upFimMax; }
            set { _upFimMax = value; }
        }

        /// <summary>
        /// F1 Contant.F2 Sweep, Refers to PIM range that DUT produced while F2 sweep.
        /// </summary>
        public double DownFimMin
        {
            get { return _downFimMin; }
            set { _downFimMin = value; }
        }

        /// <summary>
        /// F1 Contant.F2 Sweep, Refers to PIM range that DUT produced while F2 sweep.
        /// </summary>
        public double DownFimMax
        {
            get { return _downFimMax; }
            set { _downFimMax = value; }
        }

        /// <summary>
        /// Sweep time.(ms)
        /// </summary>
        public double SweepTimeFim
        {
            get { return _sweepTimeFim; }
            set { _sweepTimeFim = value; }
        }

        /// <summary>
        /// Start frequency.(MHz)
        /// </summary>
        public double F1Start
        {
            get { return _f1Start; }
            set { _f1Start = value; }
        }

        /// <summary>
        /// Stop frequency.(MHz)
        /// </summary>
        public double F1Stop
        {
            get { return _f1Stop; }
            set { _f1Stop = value; }
        }

        /// <summary>
        /// F2 frequency.(MHz)
        /// </summary>
        public double FreqF2Fixed
        {
            get { return _f2Fixed; }
            set { _f2Fixed = value; }
        }

        /// <summary>
        /// Start frequency.(MHz)
        /// </summary>
        public double F2Start
        {
            get { return _f2Start; }
            set { _f2Start = value; }
        }

        /// <summary>
        /// Stop frequency.(MHz)
        /// </summary>
        public double F2Stop
        {
            get { return _f2Stop; }
            set { _f2Stop = value; }
        }

        /// <summary>
        /// F1 frequency.(MHz)
        /// </summary>
        public double FreqF1Fixed
        {
            get { return _f1Fixed; }
            set { _f1Fixed = value; }
        }

        /// <summary>
        /// Step.(MHz)
        /// </summary>
        public double Step
        {
            get { return _step; }
            set { _step = value; }
        }

        /// <summary>
        /// P1.(for signaling)
        /// </summary>
        public double TimeF1Fixed
        {
            get { return _timef1Fixed; }
            set { _timef1Fixed = value; }
        }

        /// <summary>
        /// P2.(for signaling)
        /// </summary>
        public double TimeF2Fixed
        {
            get { return _timef2Fixed; }
            set { _timef2Fixed = value; }
        }

        /// <summary>
        /// Source output level, F1.(dBm)
        /// </summary>
        public double P1
        {
            get { return _p1; }
            set { _p1 = value; }
        }

        /// <summary>
        /// Source output level, F2.(dBm)
        /// </summary>
        public double P2
        {
            get { return _p2; }
            set { _p2 = value; }
        }

        /// <summary>
        /// Measurement FIM maximum value.
        /// </summary>
        public double FimMax
        {
            get { return _fimMax; }
            set { _fimMax = value; }
        }

        /// <summary>
        /// Calculates the specific frequency range,minimum value and maximum value produced by DUT IMs.
        /// </summary>
        /// <param name="band">If modify Width between F1 \ F2 band, PIM variation situation changes.</param>
        public void ReCalculateFimRang(string band)
        {
            _upFimMin = CalculateFim.Fim(_PIMOrder, _f1Start, _f2Fixed, band);
            _upFimMax = CalculateFim.Fim(_PIMOrder, _f1Stop, _f2Fixed, band);
            _downFimMin = CalculateFim.Fim(_PIMOrder, _f1Fixed, _f2Start, band);
            _downFimMax = CalculateFim.Fim(_PIMOrder, _f1Fixed, _f2Stop, band);
            List<double> fimrangs = new List<double>();
            fimrangs.Add(_upFimMin);
            fimrangs.Add(_upFimMax);
            // HD2 uses only F1, so its F2 values are left out; otherwise the zeroed F2 fields
            // would drag the range toward zero.
            if (_PIMOrder != PIMOrder.HD2)
            {
                fimrangs.Add(_downFimMin);
                fimrangs.Add(this._downFimMax);
            }
            // The list always holds at least two values, so Min and Max never throw on an empty
            // sequence.
            _fimMin = fimrangs.Min();
            _fimMax = fimrangs.Max();
        }

        public double FimMin
        {
            get { return _fimMin; }
            set { _fimMin = value; }
        }

        #region Copy and clone methods
        /// <summary>
        /// Clone a new sweep paramters instance from current sweep parameters instance.
        /// </summary>
        /// <returns>Return a new instance.</returns>
        public object Clone()
        {
            // Clone builds on Copy, so a field added to the class must also be added to Copy or
            // clones will lose it.
            SweepParameter item = new SweepParameter();
            item.Copy(this);
            return item;
        }

        /// <summary>
        /// Copy current Sweep parameters to the target sweep parameters instance.
        /// </summary>
        /// <param name="source">Source sweep paramters instance.</param>
        public void Copy(SweepParameter source)
        {
            this._downFimMax = source.DownFimMax;
            this._downFimMin = source.DownFimMin;
            this._p1 = source.P1;
            this._p2 = source.P2;
            this._PIMOrder = source.PimOrder;
            this._step = source.Step;
            this._f1Fixed = source.FreqF1Fixed;
            this._f1Start = source.F1Start;
            this._f1Stop = source.F1Stop;
            this._f2Fixed = source.FreqF2Fixed;
            this._f2Start = source.F2Start;
            this._f2Stop = source.F2Stop;
            this._timef1Fixed = source.TimeF1Fixed;
            this._timef2Fixed = source.TimeF2Fixed;
            this._upFimMax = source.UpFimMax;
            this._upFimMin = source.UpFimMin;
            this._fimMax = source.FimMax;
            this._fimMin = source.FimMin;
            this._sweepTimeFim = source.SweepTimeFim;
        }
        #endregion
    }
}
