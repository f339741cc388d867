/*
 * Converts measurement values between units and a standard unit per quantity, converts power among
 * dBm, dBc and watts and between return loss and VSWR, and supplies the unit names shown for each
 * quantity. Each *2def method turns a value in the given unit into the standard unit and the
 * matching *4def method converts back, using the unit enum's integer value as the scale factor.
 * DataUnitsText gives the default unit name and the selectable unit names per quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace OBTAFEN.Platform.Classes
{
    class DataConvertor
    {
        #region[标准单位都是double]
        /// <summary>
        /// 默认报告用单位是:TimeUnits=TimeUnits.sec;
        /// </summary>
        /// <param name="v">标准单位值</param>
        /// <param name="tu">目标值所在的单位</param>
        /// <returns>返回v值按tu计算后的单位值</returns>
        public static double time2def(double v, TimeUnits tu)
        {
            // Multiplies by the unit's enum value, so a unit whose value is 60 turns 2 into 120;
            // time4def divides by the same factor.
            return v * (int)tu;
        }
        /// <summary>
        /// 默认报告用单位是:TimeUnits=TimeUnits.sec;
        /// </summary>
        /// <param name="vOfdef">在标准单位中的值</param>
        /// <param name="destUnit">自己想要转换成的单位，按该单位算</param>
        /// <returns>按该单位算时的值</returns>
        public static double time4def(double vOfdef, TimeUnits destUnit)
        {
            return vOfdef / (int)destUnit;
        }
        public static double dist2def(double v, DistUnits du)
        {
            int pattern = 100;
            int value = (int)du;
            // With pattern 100 as the reference unit, the value is scaled by value / pattern,
            // the inverse of dist4def.
            return v * value / pattern;
        }
        public static double dist4def(double vOfdef, DistUnits destUnit)
        {
            int pattern = 100;
            int value = (int)destUnit;
            return vOfdef * pattern / value;
        }
        /// <summary>
        /// Multiplies by the enum value when it is above 1 and divides by it otherwise, so a value
        /// of 1000 turns 5 into 5000 while a value of 1 leaves it unchanged; volt4def always
        /// divides.
        /// </summary>
        public static double volt2def(double v, VoltUnits vu)
        {
            int pattern = 1;
            int value = (int)vu;
            return value > pattern ? (v * value / pattern) : (v * pattern / value);
        }
        public static double volt4def(double vOfdef, VoltUnits destUnit)
        {
            int pattern = 1;
            int value = (int)destUnit;
            return vOfdef * pattern / value;
        } 
        public static double curr2def(double v, CurrUnits cu)
        {
            int pattern = 1;
            int value = (int)cu;
            return value > pattern ? (v * value / pattern) : (v * pattern / value);
        }
        public static double curr4def(double vOfdef, CurrUnits destUnit)
        {
            int pattern = 1;
            int value = (int)destUnit;
            return vOfdef * pattern / value;
        }
        public static double freq2def(double v, FreqUnits fu)
        {
            int pattern = 1000000;
            int value = (int)fu;
            // The standard frequency unit is the unit whose enum value equals 1000000. An enum
            // value of 0 gives 0.
            return v * value / pattern;
        }
        /// <summary>
        /// Inverse of freq2def: with a destination enum value of 1000, 5 in the standard unit
        /// becomes 5 * 1000000 / 1000 = 5000.
        /// </summary>
        public static double freq4def(double vOfdef, FreqUnits destUnit)
        {
            int pattern = 1000000;
            int value = (int)destUnit;
            return vOfdef * pattern / value;
        }

        /// <summary>
        /// 原始单位
        /// </summary>
        /// <param name="v"></param>
        /// <param name="destUnit"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static double pwr2def(double v, PowerUnits destUnit, double offset=43)//dBc偏移量暂定：43
        {
            // Normalizes a power reading to dBm: dBc adds the offset (43 by default, so -110 dBc
            // gives -67 dBm), watts go through W2dBm, and any other unit is returned unchanged.
            double vOfODestUnit = v;
            if (destUnit == PowerUnits.dBc)
            {
                vOfODestUnit = DataConvertor.dBc2dBm(v, offset);
            }
            else if (destUnit == PowerUnits.W)
            {
                vOfODestUnit = DataConvertor.W2dBm(v);
            }
            return vOfODestUnit;
        }
        /*原始值型是double*/
        public static double dBm2W(double vOfdBm)
        {
            // 10^(dBm/10) milliwatts divided by 1000 gives watts, so 43 dBm is about 19.95 W;
            // anything below 0.1 W, i.e. under 20 dBm, is clamped to 0.1.
            double W = Math.Pow(10, vOfdBm / 10) / 1000;
            return W < 0.1 ? 0.1 : W;
        }
        public static double W2dBm(double vOfW)
        {
            // Mirrors the clamp in dBm2W: 0.1 W or less maps to 20 dBm, otherwise 10*log10(W)+30,
            // so 20 W gives about 43.01 dBm.
            return vOfW <= 0.1 ? 20 : (10 * Math.Log10(vOfW) + 30);
        }
        public static double dBm2dBc(double vOfdBm, double offset = 43)
        {
            return vOfdBm - offset;
        }
        public static double dBc2dBm(double vOfdBc, double offset = 43)
        {
            return vOfdBc + offset;
        }

        public static double VSWR4RL(double outP, double refP)
        {
            // The absolute difference between output and reflected power in dB is taken as the
            // return loss.
            return VSWR4RL(Math.Abs(outP - refP));
        }
        public static double VSWR4RL(double rl)
        {
            double vswr = 1.0;
            try
            {
                // rl*0.05 is rl/20, so ratio is the linear voltage ratio; for 20 dB it is 10 and
                // the VSWR is 11/9, about 1.22. An rl of 0 gives a ratio of 1 and an infinite
                // VSWR.
                double ratio = Math.Pow(10, rl * 0.05); ;
                vswr = (ratio + 1) / (ratio - 1);
            }
            catch (DivideByZeroException e)
            {
                throw e;
            }
            catch (ArithmeticException e)
            {
                throw e;
            }
            return vswr;
        }
        public static double RLFrom(double vswr)
        {
            double rl = 0;
            try
            {
                // Inverse of VSWR4RL: a VSWR of 11/9 gives a ratio of 10 and a return loss of 20
                // dB; a VSWR of exactly 1 makes the ratio infinite.
                double ratio = (vswr + 1) / (vswr - 1); ;
                rl = 20 * Math.Log10(ratio);
            }
            catch (DivideByZeroException e)
            {
                throw e;
            }
            catch (ArithmeticException e)
            {
                throw e;
            }
            return rl;
        }
        #endregion

        public static string CharToBinaryStr(char v)
        {
            // Base-2 digits of the character code without leading zeros, so 'A' (65) gives
            // "1000001".
            return Convert.ToString((int)v, 2);
        }
        public static double ToDoubleInvariantCulture( string value)
        {
            NumberFormatInfo ninfo = CultureInfo.CurrentCulture.NumberFormat;
            ninfo.CurrencyDecimalSeparator = ".";
            // Parsing with the invariant culture makes '.' the decimal separator whatever the
            // current culture is.
            return double.Parse(value, CultureInfo.InvariantCulture);
        }
        public static int ToIntInvariantCulture(string value)
        {
            CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator = ".";
            return int.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// #版本变更需检查调用:形参固定缺省值都要改写
    /// </summary>
    internal class DataUnitsText
    {
        /// <summary>
        ///  注意：单位顺序改变会影响控件文字
        /// </summary>
        public static string time
        {
            get
            {
                // Default unit names come from enum member names, so renaming a member changes the
                // text returned here.
                return TimeUnits.sec.ToString();
            }
        }
        public static string distance
        {
            get
            {
                return DistUnits.m.ToString();
            }
        }
        public static string voltage
        {
            get
            {
                return VoltUnits.mV.ToString();
            }
        }
        public static string current
        {
            get
            {
                return CurrUnits.mA.ToString();
            }
        }
        public static string frequency
        {
            get
            {
                return FreqUnits.MHz.ToString();
            }
        }
        public static string PALevel
        {
            get
            {
                return PowerUnits.dBm.ToString();
            }
        }
        public static string PIMLevel
        {
            get
            {
                return PowerUnits.dBc.ToString();
            }
        }
        public static string VSWRLevel
        {
            get
            {
                return PowerUnits.VSWR.ToString();
            }
        }
        public static string dB
        {
            get
            {
                return PowerUnits.dB.ToString();
            }
        }

        public static string[] times
        {
            get
            {
                // Each list property builds a new array on every call; the first entry of the
                // fixed lists matches the default unit name above.
                return ("sec,min".Split(','));
            }
        }
        public static string[] distances
        {
            get
            {
                return (new string[] { DistUnits.m.ToString() });
            }
        }
        public static string[] voltages
        {
            get
            {
                List<string> l = new List<string>();
                // All enum names except "none" are offered; Remove drops only the first match and
                // does nothing when the enum has no such member.
                l.AddRange(Enum.GetNames(typeof(VoltUnits)));
                l.Remove("none");
                return (l.ToArray());
            }
        }
        public static string[] currents
        {
            get
            {
                List<string> l = new List<string>();
                l.AddRange(Enum.GetNames(typeof(CurrUnits)));
                l.Remove("none");
                return (l.ToArray());
            }
        }
        public static string[] frequencies
        {
            get
            {
                List<string> l = new List<string>();
                l.AddRange(Enum.GetNames(typeof(FreqUnits)));
                l.Remove("none");
                return (l.ToArray());
            }
        }
        public static string[] PALevels
        {
            get
            {
                return ("dBm,W".Split(','));
            }
        }
        public static string[] PIMLevels
        {
            get
            {
                return ("dBc,dBm".Split(','));
            }
        }
        public static string[] VSWRLevels
        {
            get
            {
                return ("VSWR,dB".Split(','));
            }
        }
        public static string[] dBs
        {
            get
            {
                return (new string[] { PowerUnits.dB.ToString() });
            }
        }
    }
}
