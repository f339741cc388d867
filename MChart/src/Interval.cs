/*
 * Represents a closed float range whose span is max minus min and which can be shifted to a new
 * range.
 */
namespace MChart
{
   internal class Interval
   {
      internal float min=float.MinValue, max=float.MinValue;
      internal float span
      {
         get { return max - min; }
      }

      internal bool outside(float value)
      {
         // Allows 0.000125 of slack on both ends, so values that float rounding puts just past an
         // edge still count as inside.
         return value<min-0.000125f || value>max+0.000125f;
      }

      internal Interval(float v1,float v2)
      {
         min = v1;
         max = v2;
      }
      internal Interval shift(float offset)
      {
         return new Interval(min+offset,max+offset);
      }
   }
}
