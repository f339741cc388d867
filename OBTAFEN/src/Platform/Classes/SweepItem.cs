/*
 * Holds one sweep sample as a value type: two double coordinates and a byte.
 */
namespace OBTAFEN.Platform.Classes
{
    public struct SweepItem
    {
        private double _XValue;
        private double _YValue;
        private byte _ZValue;
        public double XValue
        {
            get { return _XValue; }
            set { this._XValue = value; }
        }
        public double YValue
        {
            get { return _YValue; }
            set { this._YValue = value; }
        }
        public byte ZValue
        {
            get { return this._ZValue; }
            set { this._ZValue = value; }
        }

        /// <summary>
        /// Sets all three values at once; the properties can change them individually afterwards.
        /// </summary>
        public SweepItem(double x, double y, byte z)
        {
            this._XValue = x;
            this._YValue = y;
            this._ZValue = z;
        }
    }
}
