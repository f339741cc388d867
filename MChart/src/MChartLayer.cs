/*
 * Models a rectangular chart layer with a box model: margin, border, padding and content
 * rectangles are nested inside the area given by location and size. Each rectangle is computed on
 * demand from the current paddings, so changing a Padding or the size moves every inner rectangle.
 * fillLayer paints from the outermost rectangle inward, so each fill covers the centre of the one
 * before it and leaves margin, border and padding as coloured bands around the content. The
 * redraw, visible, opacity and foreColor values are stored here, but the fill methods do not read
 * them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MChart
{
   class MChartLayer
   {
      PointF _location;     //start position
      SizeF _size;        // controls size including margin

      Padding _margin;
      Padding _padding;
      Padding _border;
      Color _marginColor;
      Color _paddingColor;
      Color _borderColor;     //box color
      Color _foreColor;     //Line or predefined drawing color
      Color _bkgrndColor;   //fill color
      bool _redraw;         //need to redraw current view
      bool _visible;        //display
      int _opacity;           //transparent
      Control _container;   //Container
      internal MChartLayer(Control container)
      {
         _container = container;
         // Colours come from the container: back colour for the margin, padding and fill, and fore
         // colour for the border and foreground.
         _marginColor = _container.BackColor;
         _borderColor= _container.ForeColor;
         _paddingColor = _container.BackColor;
         _foreColor = _container.ForeColor;
         _bkgrndColor = _container.BackColor;
         _margin = _container.Margin;
         _border = _container.Margin;
         _padding = _container.Padding;
         // These fixed paddings replace the values just copied from the container's Margin and
         // Padding, so every layer starts with a 2-pixel margin, a 2-pixel border and no padding.
         _margin = new Padding(2, 2, 2, 2);
         _border = new Padding(2, 2, 2, 2);
         _padding = new Padding(0, 0, 0, 0);
         _redraw = true;
         _visible = true;
         _opacity = 0;
         _location = new PointF(0, 0);
         // Size converts implicitly to SizeF; a zero size makes every inner rectangle's width and
         // height negative until a size is assigned.
         _size = new Size(0, 0);
      }
      internal MChartLayer(Control container,PointF loc, SizeF szf):this(container)
      {
         _location = loc;
         _size = szf;
      }
      internal PointF location { get { return _location; } set { _location = value; } }
      internal SizeF size { get { return _size; } set { _size = value; } }
      internal Padding margin { get { return _margin; } set { _margin = value; } }
      internal Padding padding { get { return _padding; } set { _padding = value; } }
      internal Padding border { get { return _border; } set { _border = value; } }
      internal Color marginColor { get { return _marginColor; } set { _marginColor = value; } }
      internal Color paddingColor { get { return _paddingColor; } set { _paddingColor = value; } }
      internal Color borderColor { get { return _borderColor; } set { _borderColor = value; } }
      internal Color foreColor { get { return _foreColor; } set { _foreColor = value; } }
      internal Color bkgrndColor { get { return _bkgrndColor; } set { _bkgrndColor = value; } }
      internal bool redraw { get { return _redraw; } set { _redraw = value; } }
      internal bool visible { get { return _visible; } set { _visible = value; } }
      internal int opacity { get { return _opacity; } set { _opacity = value; } }
      /// <summary>
      /// Total vertical space taken by margin, border and padding on both sides; outWidth does the
      /// same horizontally.
      /// </summary>
      internal float outHeight { get { 
         return margin.Top + margin.Bottom + border.Top + border.Bottom + padding.Top + padding.Bottom ; 
      } }
      internal float outWidth { get { return margin.Left + margin.Right + border.Left + border.Right + padding.Left + padding.Right; } }
      internal RectangleF recMargin { get { return new RectangleF(_location, _size); } }
      internal RectangleF recBorder { get { 
         // Insets the margin rectangle by the margin on each side; with location (0,0), size
         // 100x50 and a 2-pixel margin this gives (2,2,96,46).
         return new RectangleF(_location.X + _margin.Left ,_location.Y + _margin.Top, _size.Width - (_margin.Left+_margin.Right), _size.Height - (_margin.Top + _margin.Bottom)); } }
      internal RectangleF recPadding { get {
         return new RectangleF(_location.X + _margin.Left +_border.Left, _location.Y + _margin.Top+_border.Top, 
            _size.Width - (_margin.Left+_border.Left+_border.Right + _margin.Right), 
            _size.Height - (_margin.Top+_border.Top + _border.Bottom + _margin.Bottom)); } }
      internal RectangleF recContent {
         get {
            // With the defaults above and size 100x50, the 2-pixel margin and 2-pixel border give
            // content (4,4,92,42).
            return new RectangleF(_location.X + _margin.Left + _border.Left + _padding.Left, 
                                 _location.Y + _margin.Top + _border.Top + _padding.Top,
            _size.Width - (_margin.Left + _border.Left+_padding.Left+_padding.Right+ _border.Right + _margin.Right),
            _size.Height - (_margin.Top + _border.Top+_padding.Top+_padding.Bottom + _border.Bottom + _margin.Bottom)); 
         } 
      }
      internal void fillMargin(Graphics g)
      {
         RectangleF rect = recMargin;
         Brush bkbrush = new SolidBrush(_marginColor);
         g.FillRectangle(bkbrush, rect);
      }
      internal void fillBorder(Graphics g)
      {
         RectangleF rect = recBorder;
         Brush bkbrush = new SolidBrush(_borderColor);
         g.FillRectangle(bkbrush, rect);
      }
      internal void fillPadding(Graphics g)
      {
         RectangleF rect = recPadding;
         Brush bkbrush = new SolidBrush(_paddingColor);
         g.FillRectangle(bkbrush, rect);
      }
      internal void fillContent(Graphics g)
      {
         RectangleF rect = recContent;
         Brush bkbrush = new SolidBrush(_bkgrndColor);
         g.FillRectangle(bkbrush, rect);
      }
      internal void fillLayer(Graphics g)
      {
         // The order matters: each later fill draws over the centre of the earlier one, so
         // reversing it would hide the inner rectangles.
         fillMargin(g);
         fillBorder(g);
         fillPadding(g);
         fillContent(g);
      }
      /// <summary>
      /// Repaints only the content area and leaves the margin, border and padding bands as they
      /// are.
      /// </summary>
      internal void fillContentLayer(Graphics g)
      {
         fillContent(g);
      }
   }
}
