/*
 * Holds one signal point on a channel path as two frequencies, two powers, a capture frequency and
 * an up/down direction string, each behind a get/set property. Clone builds an independent copy
 * field by field.
 */
using System;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.BasicData;

namespace OBTAFEN.Platform.Classes
{
    /// <summary>
    /// 通道路径上信号点
    /// </summary>
    public class PIMNode : ICloneable
    {
        private double _f1;
        private double _f2;
        private double _p1;
        private double _p2;
        private double _fCapture;
        private string _upOrDown;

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

        public double P1
        {
            get { return _p1; }
            set { _p1 = value; }
        }
        public double P2//Port2
        {
            get { return _p2; }
            set { _p2 = value; }
        }
        public double FCapture
        {
            get { return _fCapture; }
            set { _fCapture = value; }
        }
        public string UpOrDown
        {
            get { return _upOrDown; }
            set { _upOrDown = value; }
        }

        #region ICloneable 成员

        /// <summary>
        /// The result is typed as object, so callers cast it back to PIMNode. The string reference
        /// is shared, but strings cannot change in place, so setting properties on either node
        /// never affects the other.
        /// </summary>
        public object Clone()
        {
            // UpOrDown is copied as well, so a clone keeps its direction.
            return new PIMNode { _f1 = _f1, _f2 = _f2, _p1 = _p1, _p2 = _p2, _fCapture = _fCapture, _upOrDown = _upOrDown };
        }

        #endregion
    }
}
