/*
 * Holds a pixel segment from begin to end, with signed horizontal and vertical lengths.
 */
using System.Drawing;

namespace MChart
{
   internal class Line
   {
      internal PointF begin=new PointF(), end=new PointF();
      internal float xspan
      {
         get { return end.X - begin.X; }
      }
      internal float yspan
      {
         get { return end.Y - begin.Y; }
      }
      internal Line():base()
      {
      }
      internal Line(PointF v1,PointF v2):this()
      {
         begin = v1;
         end = v2;
      }
   }
}
