/*
 * Turns measured doubles into display strings. Most of the *2str methods format v with a .NET
 * custom numeric pattern in the current culture and then append the unit enum's name with no
 * space, unless the unit is none. The string constants are the patterns callers pass in.
 * DataFormat and DataPrecision2 carry nearly the same methods, but several DataPrecision2 unit
 * defaults are none where DataFormat names a unit. Only DataPrecision2 has FormatPAValueWithPoint,
 * which turns a ToStrNoPoint string back into one with a separator. No state is shared: each
 * result depends only on the arguments and the current culture.
 */
using System;
using System.Globalization;

namespace OBTAFEN.Platform.Classes
{
    /// <summary>
    /// 数据设精度
    /// v.Frequency为10位小数，小数点前6位（精确到Hz），后4位为精度扩充位
    /// <para>1、提供原始单位串+原始值</para>
    /// <para>2、原始格式串也是统一的，不统一的在对方调用时自动调整</para>
    /// <para>3、如果预期结果是bool/int型不用转换，如果是double/string型则要用String方法转换(Platform无法提供通用转换，这要由V提供转换接口)</para>
    /// <para>4、提供TextBox要求的串('.'替换为系统分隔符)</para>
    /// </summary>
    internal class DataFormat
    {
        /// <summary>
        /// Patterns with '0' pad to a fixed width, e.g. 12.5 with D43 gives "0012.500". Patterns
        /// with '#' do not pad.
        /// </summary>
        public const string D43 = "0000.000";
        /// <summary>
        /// Pads to three integer digits and rounds to two decimals, e.g. 5.256 gives "005.26".
        /// </summary>
        public const string D32 = "000.00";
        /// <summary>
        /// Always shows six decimals, e.g. 1.5 gives "0001.500000".
        /// </summary>
        public const string D46 = "0000.000000";//6
        public const string D41 = "0000.0";//报告里用
        /// <summary>
        /// Pads to five integer digits, e.g. 3.2 gives "00003.2".
        /// </summary>
        public const string D51 = "00000.0";

        /// <summary>
        /// Rounds to a whole number with at least one digit, e.g. 1234.6 gives "1235" and 0.4 gives
        /// "0".
        /// </summary>
        public const string DC40 = "###0";
        /// <summary>
        /// The point disappears when the single optional decimal rounds away, e.g. 12.0 gives "12"
        /// and 12.34 gives "12.3".
        /// </summary>
        public const string DCC40 = "###0.#";
        public const string DC41 = "###0.0";
        /// <summary>
        /// The trailing space is a literal that is copied into the output, e.g. 12.5 gives "12.5 ".
        /// </summary>
        public const string DC41SPACE = "###0.0 ";
        /// <summary>
        /// Shows one to two decimals, e.g. 12 gives "12.0" and 12.347 gives "12.35".
        /// </summary>
        public const string DC42 = "###0.0#";
        public const string DC43 = "###0.0##"; 
        /// <summary>
        /// Shows one to six decimals and drops trailing zeros past the first decimal.
        /// </summary>
        public const string DC46 = "###0.0#####";//6
        /// <summary>
        /// This is the same pattern string as DC41.
        /// </summary>
        public const string DC51 = "###0.0";
        /// <summary>
        /// Leading '#' placeholders neither pad nor limit the integer width, so for any value this
        /// gives the same text as DC41.
        /// </summary>
        public const string DC81 = "#######0.0";

        /// <summary>
        /// Uses the invariant culture so the separator is always '.' before it is stripped. For
        /// example, 12.5 gives "00125".
        /// </summary>
        public static string ToStrNoPoint(double v, string precision="0000.0")
        {
            // Only '.' is removed, so a sign stays in place, e.g. -3.5 gives "-0003.5" and then
            // "-00035".
            return v.ToString(precision, CultureInfo.InvariantCulture).Replace(".","");
        }
        public static string ToStrWithPoint(double v, string precision="0000.0")
        {
            // Uses the current culture. The app sets it to invariant at startup.
            return v.ToString(precision);
        }
        #region[1.Power Level & PA Values:.0]
        /// <summary>
        /// Rounds with the pattern and then appends the unit name, e.g. 43 with the defaults gives
        /// "43.0dBm".
        /// </summary>
        public static string power2str(double v,string precision="###0.0", PowerUnits u=PowerUnits.dBm)
        {
            // Testing for none first keeps the text "none" out of the result. The same guard opens
            // every unit-taking method below.
            if (u == PowerUnits.none)
                return v.ToString(precision);
            // The unit's enum name is appended directly with no space, e.g. "-110.5dBc".
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// Has the same body and defaults as power2str.
        /// </summary>
        public static string PALevel2str(double v, string precision = "###0.0", PowerUnits u = PowerUnits.dBm)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// With newLine the unit goes on its own line, e.g. -120.3 gives "-120.3", a line break,
        /// then "dBc". The none check comes first, so none never gets a line break. Calls with one
        /// or two positional arguments bind to the overloads below, so the dBc default is only
        /// reached when newLine is passed without u.
        /// </summary>
        public static string PIMLevel2str(double v, string precision = "###0.0", PowerUnits u=PowerUnits.dBc, bool newLine = false)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            if (newLine)
            {
                return v.ToString(precision) + Environment.NewLine + u.ToString();
            }
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// A call such as PIMLevel2str(v, DC41) binds here rather than to the optional-parameter
        /// version, because C# prefers the candidate that needs no default values.
        /// </summary>
        public static string PIMLevel2str(double v, string precision)
        {
            // This overload uses dBm, while the optional-parameter version defaults to dBc.
            return DataFormat.PIMLevel2str(v, precision, PowerUnits.dBm);
        }
        /// <summary>
        /// Formats with one decimal and no unit text.
        /// </summary>
        public static string PIMLevel2str(double v)
        {
            // A one-argument call binds here, e.g. -110.46 gives "-110.5".
            return DataFormat.PIMLevel2str(v, DataFormat.DC41, PowerUnits.none);
        }
        /// <summary>
        /// Shows one to three decimals with no unit, e.g. 1.2 gives "1.2" and 1.23456 gives
        /// "1.235".
        /// </summary>
        public static string VSWRLevel2str(double v, string precision = "###0.0##")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[2.Frequency & BW: .0]
        /// <summary>
        /// 从Hz->MHz等
        /// </summary>
        /// <param name="v"></param>
        /// <param name="precision"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string Freq2str(double v, string precision = "###0.0", FreqUnits u = FreqUnits.MHz)
        {
            // Nothing is scaled: v must already be in unit u. For example, 1805.2 with the
            // defaults gives "1805.2MHz".
            if (u == FreqUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// 从Hz->KHz等
        /// </summary>
        /// <param name="v"></param>
        /// <param name="precision"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string bw2str(double v, string precision = "###0.0", FreqUnits u = FreqUnits.Hz)
        {
            // As with Freq2str, v is printed as given, so a value in Hz with the default unit
            // gives, e.g., "200.0Hz".
            if (u == FreqUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[3.DB:.0]
        /// <summary>
        /// With the defaults, 3 gives "3.0dB".
        /// </summary>
        public static string dB2str(double v, string precision = "###0.0", PowerUnits u = PowerUnits.dB)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[4.Voltage:0]
        /// <summary>
        /// The default pattern rounds to whole units, e.g. 12.6 gives "13mV".
        /// </summary>
        public static string volt2str(double v, string precision = "###0", VoltUnits u = VoltUnits.mV)
        {
            if (u == VoltUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[5.Current:0]
        /// <summary>
        /// With the defaults, 99.7 gives "100mA".
        /// </summary>
        public static string curr2str(double v, string precision = "###0", CurrUnits u = CurrUnits.mA)
        {
            if (u == CurrUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[6.Distance:.0]
        /// <summary>
        /// With the defaults, 2.25 gives "2.3m" only if the binary value is above the tie, so use
        /// non-tie values in tests, e.g. 2.26 gives "2.3m".
        /// </summary>
        public static string dist2str(double v, string precision = "###0.0", DistUnits u = DistUnits.m)
        {
            if (u == DistUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[7.Time:.0]
        /// <summary>
        /// With the defaults, 2.5 gives "2.5sec".
        /// </summary>
        public static string time2str(double v, string precision = "###0.0", TimeUnits u=TimeUnits.sec)
        {
            if (u == TimeUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[8.Percent%:.0]
        /// <summary>
        /// No '%' is appended. Putting '%' in the pattern would make .NET multiply the value by
        /// 100.
        /// </summary>
        public static string percent2str(double v, string precision = "###0.0")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[9.Number:0]
        /// <summary>
        /// Rounds to a whole number, e.g. 7.8 gives "8".
        /// </summary>
        public static string num2str(double v, string precision = "###0")
        {
            return v.ToString(precision);
        }
        /// <summary>
        /// An int has no fraction, so the default pattern only removes nothing but shows the
        /// digits, e.g. 42 gives "42".
        /// </summary>
        public static string count2str(int v, string precision = "###0")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[0.Watt/W:.0]
        /// <summary>
        /// There is no unit parameter: "W" is always appended, e.g. 12.34 gives "12.3W".
        /// </summary>
        public static string watt2str(double v, string precision = "###0.0")
        {
            return v.ToString(precision) + PowerUnits.W.ToString();
        }
        #endregion
    }
    /// <summary>
    /// 数据设精度
    /// v.Frequency为10位小数，小数点前6位（精确到Hz），后4位为精度扩充位
    /// <para>1、提供原始单位串+原始值</para>
    /// <para>2、原始格式串也是统一的，不统一的在对方调用时自动调整</para>
    /// <para>3、如果预期结果是bool/int型不用转换，如果是double/string型则要用String方法转换(Platform无法提供通用转换，这要由V提供转换接口)</para>
    /// <para>4、提供TextBox要求的串('.'替换为系统分隔符)</para>
    /// </summary>
    internal class DataPrecision2
    {
        public const string D43 = "0000.000";
        public const string D32 = "000.00";
        public const string D46 = "0000.000000";//6
        public const string D41 = "0000.0";//报告里用
        /// <summary>
        /// This pattern differs from DataFormat.D51, which has five integer digits.
        /// </summary>
        public const string D51 = "0000.0";

        public const string DC40 = "###0";
        public const string DCC40 = "###0.#";
        public const string DC41 = "###0.0";
        public const string DC41SPACE = "###0.0 ";
        public const string DC42 = "###0.0#";
        public const string DC43 = "###0.0##"; 
        public const string DC46 = "###0.0#####";//6
        public const string DC51 = "###0.0";
        public const string DC81 = "#######0.0";

        /// <summary>
        /// Same behaviour as DataFormat.ToStrNoPoint. FormatPAValueWithPoint expects the output of
        /// the default "0000.0" pattern.
        /// </summary>
        public static string ToStrNoPoint(double v, string precision="0000.0")
        {
            return v.ToString(precision, CultureInfo.InvariantCulture).Replace(".","");
        }
        /// <summary>
        /// The separator comes from the current culture, not the invariant one.
        /// </summary>
        public static string ToStrWithPoint(double v, string precision="0000.0")
        {
            return v.ToString(precision);
        }
        #region[]
        /// <summary>
        /// For non-negative values below 10000, this reverses ToStrNoPoint with "0000.0": the first
        /// four characters are the integer digits and the rest becomes the fraction. The separator
        /// inserted is the current culture's currency decimal separator.
        /// </summary>
        public static string FormatPAValueWithPoint(string v, PowerUnits u = PowerUnits.dBm)
        {
            // The first four characters are taken as the integer part, which loses leading zeros,
            // e.g. "00431" gives "43" + separator + "1". Input shorter than four characters
            // throws.
            return double.Parse(v.Substring(0, 4)).ToString() + CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator + v.Substring(4);
        }
        #endregion
        #region[1.Power Level & PA Values:.0]
        public static string power2str(double v,string precision="###0.0", PowerUnits u=PowerUnits.dBm)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        public static string PALevel2str(double v, string precision = "###0.0", PowerUnits u = PowerUnits.dBm)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// Unlike DataFormat, there are no shorter overloads here, so any call that omits u gets
        /// dBc.
        /// </summary>
        public static string PIMLevel2str(double v, string precision = "###0.0", PowerUnits u=PowerUnits.dBc, bool isNewline=false)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            if (isNewline)
            {
                return v.ToString(precision) + Environment.NewLine + u.ToString();
            }
            return v.ToString(precision) + u.ToString();
        }
        public static string VSWRLevel2str(double v, string precision = "###0.0##")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[2.Frequency & BW: .0]
        /// <summary>
        /// 从Hz->MHz等
        /// </summary>
        /// <param name="v"></param>
        /// <param name="precision"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string Freq2str(double v, string precision = "###0.0", FreqUnits u = FreqUnits.none)
        {
            if (u == FreqUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        /// <summary>
        /// 从Hz->KHz等
        /// </summary>
        /// <param name="v"></param>
        /// <param name="precision"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        public static string bw2str(double v, string precision = "###0.0", FreqUnits u = FreqUnits.Hz)
        {
            if (u == FreqUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[3.DB:.0]
        /// <summary>
        /// The unit defaults to none here, so a call without u gives a bare number such as "3.0".
        /// </summary>
        public static string dB2str(double v, string precision = "###0.0", PowerUnits u = PowerUnits.none)
        {
            if (u == PowerUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[4.Voltage:.0]
        public static string volt2str(double v, string precision = "###0", VoltUnits u = VoltUnits.mV)
        {
            if (u == VoltUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[5.Current:.0]
        public static string curr2str(double v, string precision = "###0", CurrUnits u = CurrUnits.mA)
        {
            if (u == CurrUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[6.Distance:.0]
        public static string dist2str(double v, string precision = "###0.0", DistUnits u = DistUnits.m)
        {
            if (u == DistUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[7.Time:.0]
        /// <summary>
        /// The unit defaults to none here, so a call without u gives a bare number such as "2.5".
        /// </summary>
        public static string time2str(double v, string precision = "###0.0", TimeUnits u=TimeUnits.none)
        {
            if (u == TimeUnits.none)
                return v.ToString(precision);
            return v.ToString(precision) + u.ToString();
        }
        #endregion
        #region[8.Percent%:.0]
        public static string percent2str(double v, string precision = "###0.0")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[9.Number:0]
        public static string num2str(double v, string precision = "###0")
        {
            return v.ToString(precision);
        }
        public static string count2str(int v, string precision = "###0")
        {
            return v.ToString(precision);
        }
        #endregion
        #region[0.Watt/W:.0]
        /// <summary>
        /// Same as DataFormat.watt2str: "W" is always appended.
        /// </summary>
        public static string watt2str(double v, string precision = "###0.0")
        {
            return v.ToString(precision) + PowerUnits.W.ToString();
        }
        #endregion
    }
}
