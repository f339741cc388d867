/*
 * Draws the plot-area grid for up to two axis areas, plus an optional border around it. Before
 * Draw can run, BindAxesAreas must supply the areas, and Layout must fill rect, since all line
 * coordinates are offsets from rect. Draw picks the line lengths: either short tick marks or the
 * full extent of rect. It then has DrawGridLines walk each area's label items, turning every label
 * position into one horizontal or vertical line. Major and minor items are filtered by the
 * visibility flags, and minor items also by the area's own minor switches.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace XYChart
{
    class Grid : IChartDiv
    {
        internal bool visible;
        internal bool borderVisible;
        internal bool minorGLVisible;
        internal bool majorGLVisible;
        /// <summary>
        /// When true, gridlines shrink to tick marks of MAJORLEN or MINORLEN pixels instead of
        /// spanning the grid.
        /// </summary>
        internal bool shortGLEnable;

        /// <summary>
        /// Grid bounds filled by Layout; every gridline and the border are placed relative to it.
        /// </summary>
        internal RectangleF rect;

        private const int MAJORLEN = 5;
        private const int MINORLEN = 3;
        private int _margin;
        private Control _ctrl;
        private XYChartBlock _bloc;

        /// <summary>
        /// Exposed to other code; nothing in this class reads or writes these bars.
        /// </summary>
        internal RectangleF scaleBar;
        internal RectangleF x1spanBar;
        internal RectangleF x2spanBar;
        private AxesArea _area1;
        private AxesArea _area2;

        internal Grid(Control component, int margin, XYChartBlock bloc)
        {
            visible = true;
            borderVisible = true;
            _bloc = bloc;
            _ctrl = component;
            _margin = margin;
            minorGLVisible = true;
            majorGLVisible = true;
        }

        internal void BindAxesAreas(AxesArea area1, AxesArea area2)
        {
            _area1 = area1;
            _area2 = area2;
        }

        /// <summary>
        /// Hands LayoutRect an empty requested size with TL2BR placement, so the extent written
        /// into rect depends on how LayoutRect treats that option. When hidden, the client area is
        /// returned untouched and rect keeps its last value.
        /// </summary>
        public RectangleF Layout(Graphics g, RectangleF clientRect)
        {
            if (!visible)
            {
                return clientRect;
            }
            else
            {
                SizeF ssize = new SizeF(0, 0);
                return XYChartBlock.LayoutRect(LayoutOpts.TL2BR, clientRect, ssize, _margin, ref rect);
            }
        }

        public void Draw(Graphics g)
        {
            if (visible)
            {
                if (minorGLVisible || majorGLVisible)
                {
                    float xlmajor, xlminor, ylmajor, ylminor;
                    if (shortGLEnable)
                    {
                        xlmajor = MAJORLEN;
                        xlminor = MINORLEN;
                        ylmajor = MAJORLEN;
                        ylminor = MINORLEN;
                    }
                    else
                    {
                        xlmajor = rect.Width;
                        xlminor = rect.Width;
                        ylmajor = rect.Height;
                        ylminor = rect.Height;
                    }
                    // With two axes, both areas draw with the same lengths: width for horizontal
                    // lines and height for vertical ones, always solid.
                    if (_bloc.axes2Enable)
                    {	// 2 axes
                        DrawGridLines(g, _area1, AxesAreaType.Area1, xlmajor, xlminor, ylmajor, ylminor, false);
                        DrawGridLines(g, _area2, AxesAreaType.Area2, xlmajor, xlminor, ylmajor, ylminor, false);
                    }
                    else
                    {
                        // With a single axis the dash flag is the inverse of shortGLEnable:
                        // full-length lines are dashed, while short ticks stay solid.
                        if (shortGLEnable)
                            DrawGridLines(g, _area1, AxesAreaType.Area1, xlmajor, xlminor, ylmajor, ylminor, !shortGLEnable);
                        else
                            DrawGridLines(g, _area1, AxesAreaType.Area1, xlmajor, xlminor, ylmajor, ylminor, !shortGLEnable);
                    }
                }
                if (borderVisible)
                {
                    // Five points, the last repeating the first, so DrawLines closes the
                    // rectangle.
                    PointF[] points = new PointF[5];
                    points[0] = new PointF(rect.X, rect.Y);
                    points[1] = new PointF(rect.X + rect.Width, rect.Y);
                    points[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
                    points[3] = new PointF(rect.X, rect.Y + rect.Height);
                    points[4] = new PointF(rect.X, rect.Y);
                    g.DrawLines(new Pen(new SolidBrush(_ctrl.ForeColor)), points);
                }
            }
        }

        /// <summary>
        /// Horizontal lines come from yitems and vertical lines from xitems; each item's position
        /// is a pixel offset inside rect. Area1 lines grow from the left and bottom edges, and
        /// Area2 lines grow from the right and top edges. At full length the two sets therefore
        /// cover the same span.
        /// </summary>
        private void DrawGridLines(Graphics g, AxesArea area, AxesAreaType areaType,
                            float xlmajor, float xlminor, float ylmajor, float ylminor, bool changeDashType)
        {
            int nfirst, nlast;
            float yy, xx;
            PointF fst, fnd;
            Pen pen;

            // ForeColor at alpha 128, so gridlines are drawn half-transparent over the plot.
            pen = new Pen(new SolidBrush(Color.FromArgb(128, _ctrl.ForeColor)));
            pen.DashStyle = changeDashType ? DashStyle.Dash : DashStyle.Solid;
            //------ y axis0 (lines horizontal)
            nfirst = 0;
            nlast = area.yitems.Count - 1;
            // When the major labels align with the axis ends, the first and last items are
            // skipped, so no line is drawn at those ends.
            if (area.ymajorAlign) { nfirst++; nlast--; }

            for (int n = nfirst; n <= nlast; n++)
            {
                // Y positions count up from the bottom edge; e.g. rect.Y 10, Height 200, position
                // 50 gives yy = 160.
                yy = rect.Y + rect.Height - area.yitems[n].position;

                if (area.yitems[n].ltype == AxesLabelType.Major)
                { xx = xlmajor; }
                else { xx = xlminor; }

                if (areaType == AxesAreaType.Area1)
                {
                    fst = new PointF(rect.X, yy);
                    fnd = new PointF(rect.X + xx, yy);
                }
                else
                {
                    fst = new PointF(rect.X + rect.Width - xx, yy);
                    fnd = new PointF(rect.X + rect.Width, yy);
                }

                if (area.yitems[n].ltype == AxesLabelType.Minor)
                {
                    if (minorGLVisible && area.showYMinor) g.DrawLine(pen, fst, fnd);
                }
                else
                { if (majorGLVisible) g.DrawLine(pen, fst, fnd); }
            }

            //------ x axis0 (lines vertical)
            nfirst = 0;
            nlast = area.xitems.Count - 1;
            if (area.xmajorAlign) { nfirst++; nlast--; }

            for (int n = nfirst; n <= nlast; n++)
            {
                // Truncated to whole pixels, which keeps vertical lines on pixel columns.
                xx = (int)(rect.X + area.xitems[n].position);

                if (area.xitems[n].ltype == AxesLabelType.Major)
                {
                    yy = ylmajor;
                }
                else
                {
                    yy = ylminor;
                }

                if (areaType == AxesAreaType.Area1)
                {
                    fst = new PointF(xx, rect.Y + rect.Height - yy);
                    fnd = new PointF(xx, rect.Y + rect.Height);
                }
                else
                {
                    fst = new PointF(xx, rect.Y);
                    fnd = new PointF(xx, rect.Y + yy);
                }

                if (area.xitems[n].ltype == AxesLabelType.Minor)
                {
                    if (minorGLVisible && area.showXMinor) g.DrawLine(pen, fst, fnd);
                }
                else
                { if (majorGLVisible) g.DrawLine(pen, fst, fnd); }
            }
        }
    }
}
