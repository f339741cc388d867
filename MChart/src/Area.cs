/*
 * Maps a chart's value ranges onto on-screen lines, one Interval and one Line per axis. The
 * integer movement fields hold a pixel drag or scroll offset, which xshift and yshift turn into a
 * value offset by the ratio of value span to pixel span. The outside tests compare a point's
 * values against each interval after that offset is applied, and recf builds the pixel rectangle
 * from the two lines. Both lines start empty, so their begin and end points must be set before
 * recf or the shifts give useful results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MChart
{
   internal class Area
   {
      Interval _xint;
      Line _xLine;
      internal int xmvment=0;
      internal int prexmvment = 0;
      internal Interval xint { get { return _xint; } set { _xint = value; } }
      internal Line xLine { get { return _xLine; } set { _xLine = value; } }
      internal float xshift
      {
         get
         {
            try
            {
               // Converts pixels into values, for example xmvment 50 with span 10 over a 500-pixel
               // line gives 1. A NaN result such as 0/0, from zero movement over a zero-length
               // line, is thrown and caught so the property returns 0.
               float rslt = xmvment * _xint.span / _xLine.xspan;
               if(float.IsNaN(rslt)){
                  throw new InvalidCastException();
               }
               return rslt;
            }
            catch (InvalidCastException)
            {
               return 0;
            }
         }
      }
      Interval _yint;
      Line _yLine;
      internal int ymvment;
      internal int preymvment = 0;
      internal Interval yint { get { return _yint; } }
      internal Line yLine { get { return _yLine; } set { _yLine = value; } }
      internal float yshift
      {
         get { 
            try
            {
               float rslt = ymvment * _yint.span / _yLine.yspan;
               if (float.IsNaN(rslt))
               {
                  throw new InvalidCastException();
               }
               return rslt;
            }
            catch (InvalidCastException)
            {
               return 0;
            }
         }
      }
      internal float width { get { return _xint.span; } }
      internal float height { get { return _yint.span; } }
      internal bool outside(PointF pf)
      {
         return xoutside(pf) || youtside(pf);
      }
      internal bool xoutside(PointF pf)
      {
         // X subtracts the shift while y adds it, so panning moves the two axes in opposite
         // directions relative to pixel movement.
         Interval xval = _xint.shift(-1 * xshift);
         return xval.outside(pf.X);
      }
      internal bool xoutsideMax(PointF pf)
      {
         Interval xval = _xint.shift(-1 * xshift);
         // Checks only the upper edge, with the same 0.000125 tolerance that Interval.outside
         // uses.
         return pf.X > xval.max + 0.000125f;
      }
      internal bool youtside(PointF pf)
      {
         Interval yval = _yint.shift(yshift);
         return yval.outside(pf.Y);
      }
      internal RectangleF recf
      {
         get { 
            return new RectangleF(new PointF(_xLine.begin.X, _yLine.begin.Y), new SizeF(_xLine.xspan, _yLine.yspan));
         }
      }
      internal Area(float xminval,float xmaxval,float yminval,float ymaxval):base()
      {
         xmvment = 0;
         prexmvment = 0;
         _xLine = new Line();
         _xint = new Interval(xminval, xmaxval);
         ymvment = 0;
         preymvment = 0;
         _yLine = new Line();
         _yint = new Interval(yminval, ymaxval);
      }
      /// <summary>
      /// Copies only the template's value range; the lines are new and empty and both movements
      /// start at zero.
      /// </summary>
      internal Area(Area template):base()
      {
         xmvment = 0;
         _xLine = new Line();
         _xint = new Interval(template.xint.min, template.xint.max);
         ymvment = 0;
         _yLine = new Line();
         _yint = new Interval(template.yint.min, template.yint.max);
      }
   }
}
