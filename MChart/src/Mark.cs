/*
 * Defines a chart marker and the public records that carry marker data to and from callers. Mark
 * holds a marker's type, position, value, delta and visibility, plus the channel indexes and
 * per-channel intervals it applies to. MarkInfo and MarkSetupInfos report or configure one marker
 * on one channel, and MarkerPopupArgs carries a marker's values into a popup event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MChart
{
   class Mark
   {
      internal MarkType markType;
      internal PointF location;
      internal PointF value;
      internal PointF delta;
      internal bool shapeVisible;
      internal bool deltaVisible, deltaFound;
      internal bool visible;
      internal List<int> chIdxs;
      internal Dictionary<int, Interval> chInts;
      internal RectangleF recf;
      internal RectangleF drecf;
      internal bool isPeakType
      {
         // A mark counts as a peak type when any of the low nine bits (mask 511) of its type value
         // is set.
         get { return (((int)markType & 511) > 0); }
      }
      internal MarkType getNextPeakType
      {
         get {
            if (!isPeakType) return MarkType.Peak;
            else
            {
               // Doubling the value steps to the next single-bit peak type; past 256, for example
               // 256 giving 512, it wraps back to Peak.
               int nextPeakValue = ((int)markType) << 1;
               if (nextPeakValue > 256)
                  return MarkType.Peak;
               else
                  return (MarkType)Enum.Parse(typeof(MarkType), nextPeakValue.ToString());
            }
         }
      }
      internal Mark()
      {
         chIdxs = new List<int>();
         chInts = new Dictionary<int, Interval>();
         // The MinValue/MaxValue pair marks a mark that has not been placed yet; value starts as a
         // copy of the same sentinel.
         location = new PointF(float.MinValue, float.MaxValue);
         value = location;
         visible = false;
         shapeVisible = true;
         markType = MarkType.Normal;
      }
   }
   public class MarkInfo
   {
      // the peak marks of the up and down traces, in the slots above the MARKAVA user marks
      public const int UpMax = MMChart.MARKAVA;
      /// <summary>
      /// The down-trace peak takes the slot right after the up-trace peak.
      /// </summary>
      public const int DnMax = MMChart.MARKAVA + 1;
      int _markIdx;
      int _chnlIdx;
      MarkType _markType;
      PointF _delta;
      bool _deltaVisible;
      Dictionary<int, PointF> _markValues;
      public int markIdx { get { return _markIdx; } }
      public int chIdx { get { return _chnlIdx; } }
      internal MarkType markType { get { return _markType; } }
      public PointF delta { get { return _delta; } }
      public bool deltaVisible { get { return _deltaVisible; } }
      public Dictionary<int, PointF> MarkValues { get { return _markValues; } }
      public MarkInfo(int mkIdx, int chIdx, MarkType typeValue, PointF deltaValue, bool showDelta)
      {
         _markIdx = mkIdx;
         _chnlIdx = chIdx;
         _markType = typeValue;
         _delta = deltaValue;
         _deltaVisible = showDelta;
         _markValues = new Dictionary<int, PointF>();
      }
   }
   public class MarkSetupInfos
   {
      public int markIdx, chIdx;
      public float value;
      public bool visible;
      public float delta;
      public bool deltaVisible;
      public MarkSetupInfos()
      {
      }
   }
   public class MarkerPopupArgs : EventArgs
   {
      public Point location;
      public float xvalue;
      public float xdelta;
      public int mrkIdx;
      public int chIdx;
      public bool deltaVisible;
      public MarkerPopupArgs(MarkerPopupArgs anotherOne)
      {
         // Without a source, the indexes are -1 and the location and value use sentinels, while
         // xdelta and deltaVisible keep their defaults of 0 and false.
         if (anotherOne == null)
         {
            mrkIdx = -1;
            chIdx = -1;
            location = new Point(int.MinValue, int.MaxValue);
            xvalue = float.MinValue;
         }
         else
         {
            mrkIdx = anotherOne.mrkIdx;
            chIdx = anotherOne.chIdx;
            location = anotherOne.location;
            xvalue = anotherOne.xvalue;
            xdelta = anotherOne.xdelta;
            deltaVisible = anotherOne.deltaVisible;
         }
      }
      /// <summary>
      /// The cast selects the copy constructor with a null source, which sets the sentinel
      /// defaults.
      /// </summary>
      public MarkerPopupArgs():this((MarkerPopupArgs)null) {
      }
   }
}
