/*
 * Holds the drawing settings for one channel's curve: colour, pen width, whether icons are drawn
 * at its points along with their size and shape, and a curve-fitting flag, defaulting to a black
 * one-pixel line without icons.
 */
using System.Drawing;

namespace MChart
{
   class ChnlStyle
   {
      Color _color;
      int _width;
      bool _drawIcon;
      bool _curveFitting;
      SizeF _iconSize;
      CurveIconStyle _iconStyle;
      internal ChnlStyle()
      {
         _color = Color.Black;
         _width = 1;
         _drawIcon = false;
         _curveFitting = false;
         _iconSize = new SizeF(3, 3);
         _iconStyle = CurveIconStyle.cisHollowSquare;

      }
      internal Color color { get { return _color; } set { _color = value; } }
      internal int width { get { return _width; } set { _width = value; } }
      internal bool isDrawIcon { get { return _drawIcon; } set { _drawIcon = value; } }
      internal bool isCurveFitting { get { return _curveFitting; } set { _curveFitting = value; } }
      internal SizeF iconSize { get { return _iconSize; } set { _iconSize = value; } }
      internal CurveIconStyle curveIconStyle { get { return _iconStyle; } set { _iconStyle = value; } }
   }
}
