/*
 * Declares the callback signatures for limit labels, mark labels and history cycling, and the
 * enums shared by the chart code. MarkType uses one bit per value, TraceCHMMA keys the traces that
 * visiblePointSet returns, and CurveIconStyle has two alias names.
 */
using System;
using System.Drawing.Drawing2D;

namespace MChart
{
    public delegate string GenLimitValueLabel(float value);
    public delegate string GenMarkLabel(MarkInfo mrkInfo);
    public delegate void HistroyCycling(int hisIdx);

    /// <summary>
    /// Peak to NextPeak6 are the powers of two from 1 to 128, which the MChannel searches turn into
    /// a pass count; Trough and Normal lie above that limit and are refused there.
    /// </summary>
    [Flags]
    public enum MarkType
    {
        Peak = 0x01,
        NextPeak = 0x02,
        NextPeak1 = 0x04,
        NextPeak2 = 0x08,
        NextPeak3 = 0x10,
        NextPeak4 = 0x20,
        NextPeak5 = 0x40,
        NextPeak6 = 0x80,
        Trough = 0x100,
        Normal = 0x200
    }

    /// <summary>
    /// The his names must match "his"+slot as parsed in MChannel.visiblePointSet, one for each of
    /// the up to 12 history slots.
    /// </summary>
    public enum TraceCHMMA
    {
        none = 0,
        chl = 1,
        hold = 2,
        max = 3,
        min = 4,
        avg = 5,
        his0 = 6,
        his1 = 7,
        his2 = 8,
        his3 = 9,
        his4 = 10,
        his5 = 11,
        his6 = 12,
        his7 = 13,
        his8 = 14,
        his9 = 15,
        his10 = 16,
        his11 = 17,
        /// <summary>
        /// These aliases share values with his0 to his4, so a key written with either name is the
        /// same dictionary key.
        /// </summary>
        CH1_MIN_MAX_AVERAGE = his0,
        CH2_MIN_MAX_AVERAGE = his1,
        CH3_MIN_MAX_AVERAGE = his2,
        CH4_MIN_MAX_AVERAGE = his3,
        CH5_MIN_MAX_AVERAGE = his4
    }

    public enum CurveIconStyle
    {
        cisSolidSquare = 0,
        cisSolidDiamond = 1,
        cisSolidCircle = 2,
        cisHollowSquare = 3,
        cisHollowDiamond = 4,
        cisHollowCircle = 5,
        FILLEDTRIANGLE = 6,
        FILLEDTRIANGLE_INVERTED = 7,
        SPOT = cisSolidCircle,
        DIAMOND = cisSolidDiamond
    }
}
