/*
 * Renders a line chart for one WinForms control into an off-screen bitmap, which the control
 * paints from through copyImage. resize() recreates the bitmap and its Graphics. update2() first
 * calls layoutLayer to place nine rectangular layers (title, axis titles, labels, axes, grid,
 * legend) from measured text sizes, then calls update1() to paint them. Inside update1, drawGrid
 * runs first: it refills the shared tick-position and tick-line lists and sets the active Area's
 * xLine and yLine, which the label, axis and channel drawing then read. Channel data and the
 * per-channel or single shared Area list come from setDataset, which must be called before any
 * layout or paint; w2p and p2w convert between world and page coordinates through the chosen Area.
 * Legend toggles, history cycle items, marks, limit lines and memos persist between paints and are
 * changed by the mouse-facing methods such as clickLgndItem and setActiveMarkOnClick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MChart
{
    /// <summary>
    /// Holds all layout, style and interaction state for a single host control. Fonts are copied
    /// from the control's font, and the nine layers are created with the control as their owner.
    /// </summary>
    class MMChart
    {
        /// <summary>
        /// The four extents below are the world bounds, 0 to 100 on both axes, given to every Area
        /// that setDataset creates.
        /// </summary>
        internal const int XSTART = 0;
        internal const int XSTOP = 100;
        internal const int YSTART = 0;
        internal const int YSTOP = 100;
        /// <summary>
        /// Number of mark slots, indices 0 to 4, that nextMarkIndex, setMarkerActive and
        /// setMarkOnPoint will hand out or accept; the remaining slots of the _markCount list are
        /// reached only through activeMarkIdx and the markEnable family.
        /// </summary>
        internal const int MARKAVA = 5;
        /// <summary>
        /// Measured to size the legend when no channel name has a visible width, and to get a line
        /// height for the history block when no channel entry was drawn.
        /// </summary>
        internal const string LEGENDTITLE = "DOWN";
        /// <summary>
        /// Caption of the clickable history toggle in the legend; its measured size becomes
        /// _hisRect.
        /// </summary>
        internal const string HISTORY = "History";

        /// <summary>
        /// layoutLayer sets the location and size of each layer; the draw methods paint inside each
        /// layer's recContent, and the hit tests use recMargin or location.
        /// </summary>
        private MChartLayer _title;
        private MChartLayer _ytitle;
        private MChartLayer _xtitle;
        private MChartLayer _legend;

        private MChartLayer _xaxes;
        private MChartLayer _yaxes;
        private MChartLayer _xlbl;
        private MChartLayer _ylbl;
        private MChartLayer _grid;

        /// <summary>
        /// Holds the same nine layer objects, so setLayersColor can apply one colour to all of
        /// them; the list order has no effect on layout or painting.
        /// </summary>
        private List<MChartLayer> _layers;

        /// <summary>
        /// _chart supplies the size, fonts and colours; _bitmap and _graph form the off-screen
        /// surface that resize recreates and that every draw method targets.
        /// </summary>
        private Control _chart;
        private Image _bitmap;
        private Graphics _graph;

        //Properties for _title
        private Font _titleFont;
        private Font _xtitleFont;
        private Font _ytitleFont;
        private string _titleLabel;
        private string _xtitleLabel;
        private string _ytitleLabel;
        //
        private Font _lgndFont;
        /// <summary>
        /// When false, drawLegend returns after the channel entries, so the history caption and
        /// index grid are not drawn.
        /// </summary>
        private bool _cycleNewer;
        /// <summary>
        /// While true, drawLegend builds _cycItems from the active channel's history indexes;
        /// setting it to true through isCycling empties the list first.
        /// </summary>
        private bool _cycling;
        /// <summary>
        /// When false while cycle-newer is on, drawLegend empties _hisRect and skips the history
        /// block, so clicks cannot toggle history.
        /// </summary>
        internal bool enableHistory;
        /// <summary>
        /// Invoked by clickLgndItem with the position, within activeChnl.hisIndexs, of the history
        /// index that was clicked.
        /// </summary>
        internal HistroyCycling _cyclingHandler;
        /// <summary>
        /// Toggled by a click inside _hisRect and then copied to every channel's isHistory; it also
        /// selects the highlighted look of the History caption.
        /// </summary>
        private bool _showHistory = true;
        /// <summary>
        /// Clickable history-index cells drawn under the History caption, rebuilt during cycling
        /// and re-laid-out on every other legend paint.
        /// </summary>
        private List<CycleNewerItem> _cycItems;
        /// <summary>
        /// Equality and hash use only hisIdx, so IndexOf finds an existing cell for an index
        /// whatever its rectangle.
        /// </summary>
        private class CycleNewerItem
        {
            public int hisIdx;
            public RectangleF recf;
            public CycleNewerItem()
            {
                hisIdx = -1;
                recf = RectangleF.Empty;
            }
            public CycleNewerItem(int hisIdx, RectangleF recf)
            {
                this.hisIdx = hisIdx;
                this.recf = recf;
            }
            public override bool Equals(object obj)
            {
                if (obj is CycleNewerItem)
                {
                    return (obj as CycleNewerItem).hisIdx == hisIdx;
                }
                else
                {
                    return false;
                }
            }
            public override int GetHashCode()
            {
                return hisIdx.GetHashCode();
            }
        }
        /// <summary>
        /// One entry per channel that drawLegend has shown; isBkGdVisible doubles as the channel's
        /// on/off switch read by isChVisibleByLgnd.
        /// </summary>
        private List<LegendItem> _lgndItems;
        /// <summary>
        /// Equality uses only chIdx, so a fresh LegendItem(i) can serve as the key for Remove and
        /// IndexOf.
        /// </summary>
        private class LegendItem
        {
            public int chIdx;
            public bool isBkGdVisible;
            public RectangleF recf;
            public LegendItem(int chIdx)
            {
                this.chIdx = chIdx;
                this.isBkGdVisible = true;
                this.recf = RectangleF.Empty;
            }
            public override bool Equals(object obj)
            {
                if (obj is LegendItem)
                {
                    return (obj as LegendItem).chIdx == chIdx;
                }
                else
                {
                    return false;
                }
            }
            public override int GetHashCode()
            {
                return chIdx.GetHashCode();
            }
        }

        /// <summary>
        /// Hit rectangle of the History caption from the last drawLegend; it is empty until first
        /// drawn and again whenever history is disabled.
        /// </summary>
        private RectangleF _hisRect = RectangleF.Empty;

        /// <summary>
        /// Either one Area per channel or a single shared Area, depending on setDataset's
        /// isOneArea; getArea falls back to index 0 for out-of-range indexes.
        /// </summary>
        private List<Area> _areas;

        private int _xmajorCount;//the count of major interval of X axis
        private int _xmajorWidth;//the width of major interval of X axis
        private int _xminorCount;//the count of minor interval of X axis
        private int _xminorWidth;//the width of minor interval of X axis
        private bool _xminorVisible;//indicate whether the x minor lines is visible
        private List<Line> _xmajorLines = new List<Line>();//major lines of x axis
        private List<Line> _xminorLines = new List<Line>();//minor lines of x axis
        /// <summary>
        /// Minor ticks on both axes use half of this length with integer division, so the default 6
        /// gives minor ticks of 3.
        /// </summary>
        private int _xymajorLength;//the length of major line of x or y axis
        private List<PointF> _xmajorPositions = new List<PointF>();//the position of major lines of x axis,i.e.,point(x,y),the y value is axis start line,so it also has meaning
        private List<PointF> _xminorPositions = new List<PointF>();//the position of minor lines of x axis

        /// <summary>
        /// The fields down to _yminorPositions drive the vertical axis: calculateV_float fills the
        /// positions through their Y coordinates, and generateV turns each position into a
        /// horizontal tick line.
        /// </summary>
        private int _ymajorCount;//the count of major interval of X axis
        private int _ymajorWidth;//the width of major interval of X axis
        private int _yminorCount;//the count of minor interval of X axis
        private int _yminorWidth;//the width of minor interval of X axis
        private bool _yminorVisible;//indicate whether the x minor lines is visible
        private List<Line> _ymajorLines = new List<Line>();//major lines of x axis
        private List<Line> _yminorLines = new List<Line>();//minor lines of x axis
        private List<PointF> _ymajorPositions = new List<PointF>();//the position of major lines of x axis,i.e.,point(x,y),the y value is axis start line,so it also has meaning
        private List<PointF> _yminorPositions = new List<PointF>();//the position of minor lines of x axis

        /// <summary>
        /// Both format strings default to "###0.0", which prints one decimal, so a label value of
        /// 12.345 shows as "12.3".
        /// </summary>
        private Font _xlabelfont;
        private string _xlabelFormat;
        private Font _ylabelfont;
        private string _ylabelFormat;

        /// <summary>
        /// Hit test for the band formed by the y labels and the y axis. It is false when either
        /// layer is missing or both are hidden.
        /// </summary>
        internal bool isPointInYAxes(Point p)
        {
            if (_ylbl == null || _yaxes == null)
                return false;
            // When both are shown, one rectangle covers them both; this works because layoutLayer
            // places _yaxes directly right of _ylbl with the same top and height.
            if (_ylbl.visible && _yaxes.visible)
            {
                RectangleF rec = new RectangleF();
                rec.Location = _ylbl.location;
                rec.Size = new SizeF(_ylbl.size.Width + _yaxes.size.Width, _yaxes.size.Height);
                return rec.Contains(p);
            }
            else if (_ylbl.visible)
                return _ylbl.recMargin.Contains(p);
            else if (_yaxes.visible)
                return _yaxes.recMargin.Contains(p);
            else
                return false;
        }

        /// <summary>
        /// Hit test for the band formed by the x axis and the x labels beneath it. It is false when
        /// either layer is missing or both are hidden.
        /// </summary>
        internal bool isPointInXAxes(Point p)
        {
            if (_xaxes == null || _xlbl == null)
                return false;
            // layoutLayer puts _xaxes directly above _xlbl at the same x and width, so one
            // rectangle from the axes' top spanning both heights covers the band.
            if (_xlbl.visible && _xaxes.visible)
            {
                RectangleF rec = new RectangleF();
                rec.Location = _xaxes.location;
                rec.Size = new SizeF(_xaxes.size.Width, _xlbl.size.Height + _xaxes.size.Height);
                return rec.Contains(p);
            }
            else if (_xlbl.visible)
                return _xlbl.recMargin.Contains(p);
            else if (_xaxes.visible)
                return _xaxes.recMargin.Contains(p);
            else
                return false;
        }

        /// <summary>
        /// Tests the active Area's plot rectangle rather than the grid layer, so the hit test
        /// matches the clip used for curves; it is false before setDataset creates any area.
        /// </summary>
        internal bool isPointInGrid(Point p)
        {
            if (area == null)
                return false;
            else
                return area.recf.Contains(p);
        }

        /// <summary>
        /// Tests only the legend's content rectangle, so clicks in the legend's margin or padding
        /// do not count.
        /// </summary>
        internal bool isPointInLegend(Point p)
        {
            return _legend.recContent.Contains(p);
        }

        /// <summary>
        /// propertyName must exactly match one of the five case-sensitive names below; any other
        /// string changes nothing and raises no error.
        /// </summary>
        internal void setLayersColor(Color color, string propertyName)
        {
            if (_layers.Count > 0)
            {
                foreach (MChartLayer layer in _layers)
                {
                    switch (propertyName)
                    {
                        case "marginColor":
                            layer.marginColor = color;
                            break;
                        case "paddingColor":
                            layer.paddingColor = color;
                            break;
                        case "borderColor":
                            layer.borderColor = color;
                            break;
                        case "foreColor":
                            layer.foreColor = color;
                            break;
                        case "bkgrndColor":
                            layer.bkgrndColor = color;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The layer setters replace only the field. _layers still holds the object made by the
        /// constructor, so setLayersColor does not reach a replacement layer.
        /// </summary>
        internal MChartLayer titleLayer
        {
            get { return _title; }
            set { _title = value; }
        }

        internal MChartLayer ytitleLayer
        {
            get { return _ytitle; }
            set { _ytitle = value; }
        }

        internal MChartLayer xtitleLayer
        {
            get { return _xtitle; }
            set { _xtitle = value; }
        }

        internal MChartLayer legendLayer
        {
            get { return _legend; }
            set { _legend = value; }
        }

        internal MChartLayer xaxesLayer
        {
            get { return _xaxes; }
            set { _xaxes = value; }
        }

        internal MChartLayer yaxesLayer
        {
            get { return _yaxes; }
            set { _yaxes = value; }
        }

        internal MChartLayer xlblLayer
        {
            get { return _xlbl; }
            set { _xlbl = value; }
        }

        internal MChartLayer ylblLayer
        {
            get { return _ylbl; }
            set { _ylbl = value; }
        }

        internal MChartLayer gridLayer
        {
            get { return _grid; }
            set { _grid = value; }
        }

        /// <summary>
        /// Sets defaults only. The control must not be null because its Font seeds every font.
        /// _dataset and _areas stay null, so setDataset must run before resize, layout or any hit
        /// test that reads area.
        /// </summary>
        internal MMChart(Control chart)
        {
            _chart = chart;
            _titleLabel = "demo";
            _ytitleLabel = "y title";
            _xtitleLabel = "x title";
            _xlabelFormat = "###0.0";
            _ylabelFormat = "###0.0";
            _titleFont = new Font(_chart.Font, FontStyle.Regular);
            _ytitleFont = new Font(_chart.Font, FontStyle.Regular);
            _xtitleFont = new Font(_chart.Font, FontStyle.Regular);
            _lgndFont = new Font(_chart.Font, FontStyle.Regular);
            _ylabelfont = new Font(_chart.Font, FontStyle.Regular);
            _xlabelfont = new Font(_chart.Font, FontStyle.Regular);
            _markLabelfont = new Font(_chart.Font, FontStyle.Regular);
            _lgndItems = new List<LegendItem>();
            _cycItems = new List<CycleNewerItem>();

            _title = new MChartLayer(_chart);
            _ytitle = new MChartLayer(_chart);
            _xtitle = new MChartLayer(_chart);
            _xaxes = new MChartLayer(_chart);
            _yaxes = new MChartLayer(_chart);
            _xlbl = new MChartLayer(_chart);
            _ylbl = new MChartLayer(_chart);
            _grid = new MChartLayer(_chart);
            _legend = new MChartLayer(_chart);

            // The insertion order matters only to the order in which setLayersColor visits the
            // layers.
            _layers = new List<MChartLayer>();
            _layers.Add(_title);
            _layers.Add(_ytitle);
            _layers.Add(_xtitle);
            _layers.Add(_legend);
            _layers.Add(_ylbl);
            _layers.Add(_xlbl);
            _layers.Add(_yaxes);
            _layers.Add(_xaxes);
            _layers.Add(_grid);

            // With five major and three minor intervals and no scrolling, each axis gets six major
            // ticks (both ends included) and ten minor ticks, two between each pair of majors.
            _xmajorWidth = 2;
            _xminorWidth = 1;
            _xmajorCount = 5;
            _xminorCount = 3;
            _xminorVisible = true;
            _ymajorWidth = 2;
            _yminorWidth = 1;
            _ymajorCount = 5;
            _yminorCount = 3;
            _yminorVisible = true;
            _xymajorLength = 6;

            _chnlStyles = new List<Dictionary<TraceCHMMA, ChnlStyle>>();

            _markColor = Color.FromName("Green");
            _markLabelfont = new Font(_chart.Font, FontStyle.Regular);
            _markNOColor = Color.FromName("Lime");
            // Eight mark slots are created up front and never added or removed; only the first
            // MARKAVA of them are handed out by nextMarkIndex.
            _markCount = 8;
            _marks = new List<Mark>();
            for (int i = 0; i < _markCount; i++)
            {
                _marks.Add(new Mark());
            }

            limitValue = 0;
            limitColor = Color.Lime;
            limitVisible = false;
            limitLabelFont = new Font(_chart.Font, FontStyle.Regular);
            limitValueFont = new Font(_chart.Font, FontStyle.Regular);

            memosVisible = false;
            memosColor = Color.Blue;
            memosFont = new Font(_chart.Font, FontStyle.Regular);
            _memos = new List<string>();
        }

        /// <summary>
        /// Measures every band, then positions the layers in rec. A band's height or width is its
        /// measured text size plus the layer's outer padding, or 0 when the layer is hidden. For
        /// example, with rec at 400 by 300, a title height of 20 and x bands totalling 50, the y
        /// bands, the grid and the legend all get top 20 and height 230. A hidden layer keeps its
        /// previous location and size.
        /// </summary>
        private void layoutLayer(Rectangle rec, Graphics g)
        {
            //height of _title
            float l_titleHeight, l_xTitleHeight, l_xLblHeight,l_xAxisHeight,l_xLayerHeight;
            // Only the line height of this sample string is used, so its wording does not matter.
            string demoStr = "demo";
            SizeF sf = g.MeasureString(demoStr, _titleFont);
            l_titleHeight = sf.Height + _title.outHeight;
            if (!_title.visible) { l_titleHeight = 0; }

            //height of xTitle
            sf = g.MeasureString(demoStr, _xtitleFont);
            l_xTitleHeight = sf.Height + _xtitle.outHeight;
            if (!_xtitle.visible) { l_xTitleHeight = 0; }

            //height of xLabel
            sf = g.MeasureString(demoStr, _xlabelfont);
            l_xLblHeight = sf.Height + _xlbl.outHeight;
            if (!_xlbl.visible) { l_xLblHeight = 0; }

            //height of xAxes
            l_xAxisHeight = _xymajorLength + _xaxes.outHeight;
            if (!_xaxes.visible) { l_xAxisHeight = 0; }

            //height of xLayer
            l_xLayerHeight = l_xTitleHeight + l_xLblHeight + l_xAxisHeight;


            //width of yTitle
            float l_ytitleWidth, l_yLblWidth, l_yAxisWidth;
            sf = g.MeasureString(demoStr, _ytitleFont);
            // The y title is drawn rotated by 270 degrees, so its line height, not its text width,
            // becomes the horizontal space it needs.
            l_ytitleWidth = sf.Height + _ytitle.outWidth;
            if (!_ytitle.visible) { l_ytitleWidth = 0; }

            //width of yLabel
            List<float> sizes = new List<float>();
            List<string> labels = new List<string>();
            // The top and height passed here approximate the y-axis span before layout is done.
            // This call also overwrites _ymajorPositions and _yminorPositions; drawGrid recomputes
            // them from the real grid rectangle before they are drawn.
            genYMajorLabels(labels, l_titleHeight + _yaxes.outHeight / 2, rec.Height - (l_titleHeight + l_xLayerHeight + _yaxes.outHeight));
            foreach (string lab in labels)
            {
                sf = g.MeasureString(lab, _ylabelfont);
                sizes.Add(sf.Width);
            }
            // Sorting and taking the last entry gives the widest label. There is always at least
            // one label while ymajorCount is at least 1, because an unscrolled axis yields
            // ymajorCount + 1 major positions.
            sizes.Sort();
            l_yLblWidth = sizes[sizes.Count - 1] + _ylbl.outWidth;
            if (!_ylbl.visible) { l_yLblWidth = 0; }

            //width of yAxis
            l_yAxisWidth = _xymajorLength + _yaxes.outWidth;
            if (!_yaxes.visible) { l_yAxisWidth = 0; }

            //width of yLayer
            float l_yLayerWidth = l_ytitleWidth + l_yLblWidth + l_yAxisWidth;

            //width of legend
            float l_lgndWidth = 0;
            sizes.Clear();
            // Names that measure to almost zero width, such as empty ones, are skipped, so they do
            // not shrink the maximum.
            foreach (KeyValuePair<int,MChannel> kp in _dataset)
            {
                sf = g.MeasureString(kp.Value.chnlName, _lgndFont);
                if (sf.Width > 0.001f)
                    sizes.Add(sf.Width);
            }
            if (sizes.Count > 0)
            {
                sizes.Sort();
                // sf still holds the last measured name, and its line height is added to leave
                // room for the pointer at the entry's right end.
                l_lgndWidth = sizes[sizes.Count - 1] + sf.Height + _legend.outWidth;
            }
            else
            {
                sf = g.MeasureString(LEGENDTITLE, _lgndFont);
                l_lgndWidth = sf.Width + sf.Height + _legend.outWidth;
            }
            if (!_legend.visible) { l_lgndWidth = 0; }

            //2)Layout layers        
            if (_title.visible)
            {
                //layout title
                _title.location = new PointF(0, 0);
                _title.size = new SizeF(rec.Width, l_titleHeight);
            }

            if (_ytitle.visible)
            {
                //layout yTitle
                _ytitle.location = new PointF(0, l_titleHeight);
                _ytitle.size = new SizeF(l_ytitleWidth, rec.Height - (l_titleHeight + l_xLayerHeight));
            }

            if (_ylbl.visible)
            {//layout yLabel
                _ylbl.location = new PointF(l_ytitleWidth, l_titleHeight);
                _ylbl.size = new SizeF(l_yLblWidth, rec.Height - (l_titleHeight + l_xLayerHeight));
            }

            if (_yaxes.visible)
            {
                _yaxes.location = new PointF(l_ytitleWidth + l_yLblWidth, l_titleHeight);
                _yaxes.size = new SizeF(l_yAxisWidth, rec.Height - (l_titleHeight + l_xLayerHeight));
            }

            // The x bands and the grid start right after the y bands; hidden y bands contribute 0,
            // so the plot then starts further left.
            float x = l_yLayerWidth;
            if (_xtitle.visible)
            {
                // The x bands stack upward from the bottom. With band heights of 15, 15 and 10 in
                // a 300-high control, the x title sits at y 285, the labels at 270 and the axis at
                // 260.
                _xtitle.location = new PointF(x, rec.Height - l_xTitleHeight);
                _xtitle.size = new SizeF(rec.Width - (x + l_lgndWidth), l_xTitleHeight);
            }

            if (_xlbl.visible)
            {
                _xlbl.location = new PointF(x, rec.Height - (l_xTitleHeight + l_xLblHeight));
                _xlbl.size = new SizeF(rec.Width - (x + l_lgndWidth), l_xLblHeight);
            }

            if (_xaxes.visible)
            {
                _xaxes.location = new PointF(x, rec.Height - (l_xTitleHeight + l_xLblHeight + l_xAxisHeight));
                _xaxes.size = new SizeF(rec.Width - (x + l_lgndWidth), l_xAxisHeight);
            }

            if (_grid.visible)
            {
                // The grid fills the space between the title and the x bands vertically, and
                // between the y bands and the legend horizontally.
                _grid.location = new PointF(x, l_titleHeight);
                _grid.size = new SizeF(rec.Width - (x + l_lgndWidth), rec.Height - (l_xLayerHeight + l_titleHeight));
            }

            if (_legend.visible)
            {
                // The legend column is flush with the right edge and shares the grid's vertical
                // span.
                _legend.location = new PointF(rec.Width - l_lgndWidth, l_titleHeight);
                _legend.size = new SizeF(l_lgndWidth, rec.Height - (l_xLayerHeight + l_titleHeight));
            }
        }

        /// <summary>
        /// Releases the previous bitmap and Graphics before creating ones that match the current
        /// client size, so repeated resizes do not keep old surfaces alive; then lays out and
        /// repaints.
        /// </summary>
        internal void resize()
        {
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
            if (_graph != null)
            {
                _graph.Dispose();
                _graph = null;
            }
            _bitmap = new Bitmap(_chart.ClientSize.Width, _chart.ClientSize.Height);
            _graph = Graphics.FromImage(_bitmap);

            update2();
        }

        /// <summary>
        /// Requires _graph, so resize must have run at least once; otherwise layoutLayer would get
        /// a null Graphics.
        /// </summary>
        internal void update2()
        {
            layoutLayer(_chart.ClientRectangle, _graph);
            update1();
        }

        /// <summary>
        /// Repaints the whole bitmap. The background fill wipes the previous frame, drawGrid must
        /// come first because it rebuilds the tick lists and area lines used below, and channels
        /// come last so curves and marks sit on top.
        /// </summary>
        private void update1()
        {
            _graph.FillRectangle(new SolidBrush(_chart.BackColor), _chart.ClientRectangle);

            drawGrid(_graph);
            if (_title.visible)
                drawTitle(_graph);
            if (_ytitle.visible)
                drawYTitle(_graph);
            if (_xtitle.visible)
                drawXTitle(_graph);
            if (_legend.visible)
                drawLegend(_graph);
            if (_ylbl.visible)
                drawYLabels(_graph, area.yLine.begin.Y, area.yLine.end.Y);
            if (_xlbl.visible)
                drawXLabels(_graph, area.xLine.begin.X, area.xLine.end.X);
            if (_yaxes.visible)
            {
                // generateV built the y ticks at the grid's right edge; here their X is moved so
                // they end at the right edge of the y-axis content, the major ones full length and
                // the minor ones half length. The grid has already been drawn from their Y values
                // only, so this does not disturb it.
                RectangleF b = _yaxes.recContent;
                float xend = b.Left + b.Width;
                int k = 0 ;
                for (; k < _ymajorLines.Count; k++)
                {
                    _ymajorLines[k].begin.X = xend - _xymajorLength;
                    _ymajorLines[k].end.X = xend;
                }
                for (k = 0 ;k < _yminorLines.Count ; k++)
                {
                    _yminorLines[k].begin.X = xend - _xymajorLength / 2;
                    _yminorLines[k].end.X = xend;
                }
                drawYAxes(_graph, area.yLine.begin, area.yLine.end);
            }
            if (_xaxes.visible)
            {
                // The x ticks are moved to hang down from the top of the x-axis content by the
                // full length for majors and half for minors; the grid used only their X values.
                RectangleF b = _xaxes.recContent;
                int k = 0 ;
                for (; k < _xmajorLines.Count; k++)
                {
                    _xmajorLines[k].begin.Y = b.Top;
                    _xmajorLines[k].end.Y = b.Top + _xymajorLength;
                }
                for (k = 0 ;k < _xminorLines.Count ; k++)
                {
                    _xminorLines[k].begin.Y = b.Top;
                    _xminorLines[k].end.Y = b.Top + _xymajorLength / 2;
                }
                drawXAxes(_graph, area.xLine.begin, area.xLine.end);
            }

            //draw marks which are visible
            drawChannels(_graph);
        }

        /// <summary>
        /// Copies the res rectangle of the bitmap into des on g, measured in pixels; this is how
        /// the control gets the finished frame.
        /// </summary>
        internal void copyImage(Graphics g, Rectangle des, Rectangle res)
        {
            g.DrawImage(_bitmap, des, res, GraphicsUnit.Pixel);
        }

        internal Font titleFont
        {
            get { return _titleFont; }
            set { _titleFont = value; }
        }

        internal Font xtitleFont
        {
            get { return _xtitleFont; }
            set { _xtitleFont = value; }
        }

        internal Font ytitleFont
        {
            get { return _ytitleFont; }
            set { _ytitleFont = value; }
        }

        internal string titleLabel
        {
            get { return _titleLabel; }
            set { _titleLabel = value; }
        }

        internal string xtitleLabel
        {
            get { return _xtitleLabel; }
            set { _xtitleLabel = value; }
        }

        internal string ytitleLabel
        {
            get { return _ytitleLabel; }
            set { _ytitleLabel = value; }
        }
        /// <summary>
        /// Centres the title horizontally at the top of its content area; with content at x 0 and
        /// width 400 and a text 60 wide, the text starts at x 170.
        /// </summary>
        protected void drawTitle(Graphics g)
        {
            SizeF size = g.MeasureString(_titleLabel, _titleFont);
            RectangleF r = _title.recContent;
            RectangleF rec = new RectangleF(r.X + (r.Width - size.Width) / 2, r.Y, size.Width, size.Height);
            g.DrawString(_titleLabel, _titleFont, new SolidBrush(_title.foreColor), rec);
        }

        /// <summary>
        /// Moves the origin to the left edge at the vertical centre plus half the text width, then
        /// rotates 270 degrees so the text reads upward and is centred. For r.Y 20, height 230 and
        /// text width 50, the origin is at y 160 and the text ends at y 110. ResetTransform stops
        /// the rotation from affecting later drawing.
        /// </summary>
        protected void drawYTitle(Graphics g)
        {
            RectangleF r = _ytitle.recContent;
            SizeF s = g.MeasureString(_ytitleLabel, _ytitleFont);
            PointF p = new PointF(r.X, r.Y + (r.Height + s.Width) / 2);
            g.TranslateTransform(p.X, p.Y);
            g.RotateTransform(270);
            g.DrawString(_ytitleLabel, _ytitleFont, new SolidBrush(_ytitle.foreColor), new PointF(0, 0));
            g.ResetTransform();
        }

        /// <summary>
        /// Same centring as drawTitle, inside the x-title content area.
        /// </summary>
        protected void drawXTitle(Graphics g)
        {
            SizeF size = g.MeasureString(_xtitleLabel, _xtitleFont);
            RectangleF r = _xtitle.recContent;
            RectangleF rec = new RectangleF(r.X + (r.Width - size.Width) / 2, r.Y, size.Width, size.Height);
            g.DrawString(_xtitleLabel, _xtitleFont, new SolidBrush(_xtitle.foreColor), rec);
        }

        internal Font lgndFont
        {
            get { return _lgndFont; }
            set { _lgndFont = value; }
        }
        internal bool isCycleNewer
        {
            get { return _cycleNewer; }
            set { _cycleNewer = value; }
        }
        /// <summary>
        /// Clearing when cycling starts makes the next drawLegend rebuild the index cells from the
        /// active channel's current history indexes.
        /// </summary>
        internal bool isCycling
        {
            get { return _cycling; }
            set
            {
                _cycling = value;
                if (_cycling)
                {
                    _cycItems.Clear();
                }
            }
        }
        /// <summary>
        /// Toggles the first legend entry whose last drawn rectangle contains p. Outside cycling
        /// mode, a click on the History caption flips history for every channel, and a click on an
        /// index cell reports that cell's position within activeChnl.hisIndexs to the handler and
        /// then returns. _dataset is indexed by position here, so its keys are expected to run from
        /// 0 to Count - 1.
        /// </summary>
        internal void clickLgndItem(Point p)
        {
            int i;
            for (i = 0; i < _lgndItems.Count; i++)
            {
                if (_lgndItems[i].recf.Contains(p))
                {
                    _lgndItems[i].isBkGdVisible = !_lgndItems[i].isBkGdVisible;
                    break;
                }
            }

            // While cycling, only the legend entry toggle above takes effect; history and index
            // cells ignore clicks.
            if (isCycling)
            {
            }
            else
            {
                if (_hisRect.Contains(p))
                {
                    _showHistory = !_showHistory;
                    for (i = 0; i < _dataset.Count; i++)
                    {
                        _dataset[i].isHistory = _showHistory;
                    }
                }


                // activeChnl must exist here, so setDataset must have run.
                int[] idxes = activeChnl.hisIndexs;
                for (i = 0; i < _cycItems.Count; i++)
                {
                    if (!_cycItems[i].recf.Contains(p))
                        continue;
                    // The handler receives the array position j, not the history index itself;
                    // with hisIndexs {3, 7, 9} and a click on the cell for 7, j is 1.
                    for (int j = 0; j < idxes.Length; j++)
                    {
                        if (idxes[j] == _cycItems[i].hisIdx)
                        {
                            if (_cyclingHandler != null)
                            {
                                _cyclingHandler(j);
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns every legend entry back on, which makes every channel drawable and hit-testable
        /// again.
        /// </summary>
        internal void activeLgndItems()
        {
            for (int i = 0; i < _lgndItems.Count; i++)
            {
                _lgndItems[i].isBkGdVisible = true;
            }
        }

        /// <summary>
        /// Linear search by channel index. A channel without an entry (never drawn in the legend,
        /// hidden, or unnamed) counts as visible.
        /// </summary>
        private bool isChVisibleByLgnd(int chIdx)
        {
            int lassIdx = 0;
            bool isTrue = false;
            for (int i = 0; i < _lgndItems.Count; i++)
            {
                lassIdx = i;
                isTrue = (_lgndItems[i].chIdx == chIdx);
                if (isTrue)
                {
                    break;
                }
            }
            if (isTrue)
                return _lgndItems[lassIdx].isBkGdVisible;
            else
                return true;
        }

        /// <summary>
        /// Draws one arrow-shaped box per visible, named channel and stacks each box two line
        /// heights below the previous one, then the optional history block. Boxes for entries that
        /// are switched off get neither fill nor outline, only text. For example, with the content
        /// top at 20 and a line height of 13, the first box starts at y 46 and is 19.5 high, and
        /// the second starts at 72.
        /// </summary>
        protected void drawLegend(Graphics g)
        {
            int Delta_h = 8;//pointer high
            PointF[] poly = new PointF[6];
            RectangleF rec = _legend.recContent;
            SolidBrush sBrush = new SolidBrush(_chart.ForeColor);
            SizeF sf = SizeF.Empty;
            //draw legend of channels
            LegendItem item;
            MChannel ch;
            int i;
            for (i = 0; i < _dataset.Count; i++)
            {
                ch = _dataset[i];
                // A hidden or unnamed channel loses its legend entry, so its on/off state resets
                // to on if it appears again.
                if (!ch.visible || string.IsNullOrEmpty(ch.chnlName))
                { _lgndItems.Remove(new LegendItem(i)); continue; }

                item = new LegendItem(i);
                sf = g.MeasureString(ch.chnlName, _lgndFont);
                rec.Location = new PointF(rec.X, rec.Y + sf.Height * 2);
                rec.Size = new SizeF(rec.Width, sf.Height * 1.5f);
                item.recf = rec;

                // A known entry gets its rectangle refreshed for hit testing, and its stored
                // on/off state is copied into the temporary item that decides the drawing below.
                int lgndIdx = _lgndItems.IndexOf(item);
                if (lgndIdx < 0)
                {
                    _lgndItems.Add(item);
                }
                else
                {
                    _lgndItems[lgndIdx].recf = rec;
                    item.isBkGdVisible = _lgndItems[lgndIdx].isBkGdVisible;
                }

                // The pentagon runs along the box's top edge, to a tip Delta_h pixels to the right
                // at mid-height, and back along the bottom edge.
                poly[0] = rec.Location;
                poly[1].X = rec.X + rec.Width - Delta_h;
                poly[1].Y = poly[0].Y;
                poly[2].X = rec.X + rec.Width;
                poly[2].Y = rec.Y + rec.Height / 2;
                poly[3].X = poly[1].X;
                poly[3].Y = rec.Y + rec.Height;
                poly[4].X = poly[0].X;
                poly[4].Y = poly[3].Y;
                poly[5] = poly[0];

                // For a channel with a style entry, the legend uses its chl colour; beyond the
                // style list, the brush keeps the previous channel's colour or, for the first
                // entry, the control's ForeColor.
                if (i >= 0 && i < _chnlStyles.Count)
                {//through the channel style to get the legend color.
                    sBrush.Color = _chnlStyles[i][TraceCHMMA.chl].color;
                }

                if (item.isBkGdVisible)
                {
                    // A half-transparent fill (alpha 128) keeps the text readable over the channel
                    // colour.
                    g.FillPolygon(new SolidBrush(Color.FromArgb(128, sBrush.Color)), poly);
                    g.DrawPolygon(new Pen(_xaxes.foreColor), poly);
                }
                // The text rectangle stops where the pointer begins, at rec.Width - Delta_h, so
                // names are centred on the body of the box.
                RectangleF recF = new RectangleF(poly[0].X, poly[0].Y, poly[3].X - poly[0].X, poly[3].Y - poly[0].Y);
                g.DrawString(ch.chnlName, _lgndFont,
                    new SolidBrush(_xaxes.foreColor),
                    new RectangleF(
                    recF.X + (recF.Width - sf.Width) / 2,
                    recF.Y + (recF.Height - sf.Height) / 2,
                    recF.Width, recF.Height));
            }
            // Entries are dropped only when there are no channels at all, so visibility toggles
            // survive redraws.
            if (_dataset.Count == 0)
            {
                _lgndItems.Clear();
            }

            if (!isCycleNewer)
                return;
            if (!enableHistory)
            {
                _hisRect = RectangleF.Empty;
                return;
            }

            //drawing the history
            if (sf.IsEmpty)
            {
                sf = g.MeasureString(LEGENDTITLE, _lgndFont);
                rec.Location = new PointF(rec.X, rec.Y + sf.Height * 7);
            }
            else
            {
                rec.Location = new PointF(rec.X, rec.Y + sf.Height * 3);
            }

            // The hit area is only the caption text's measured size, not the full legend width.
            _hisRect = new RectangleF(rec.Location, g.MeasureString(HISTORY, _lgndFont));
            // The highlight colour is channel 0's his0 style, created with defaults by
            // getChnlStyle if it is missing.
            SolidBrush cBrush = new SolidBrush(getChnlStyle(0, TraceCHMMA.his0).color);
            // When history is on, the caption shows inverted: background-coloured text on a filled
            // rectangle.
            if (_showHistory)
            {//draw "History" field
                g.FillRectangle(cBrush, _hisRect);
            }

            rec.Size = new SizeF(rec.Width, sf.Height * 1.5f);
            g.DrawString(HISTORY, _lgndFont, new SolidBrush(
                _showHistory ? _xaxes.bkgrndColor : _xaxes.foreColor), rec);

            string hstr = "";
            // Index cells start 5 pixels in and 1.2 line heights below the caption, and each
            // following cell moves right by its width plus 5.
            float fromX = rec.X + 5;
            float hisX = fromX;
            float hisY = rec.Y + sf.Height * 1.2f;
            CycleNewerItem chi;
            int[] hiss = activeChnl.hisIndexs;
            // While cycling, a cell is made for each history index. New indexes are appended, and
            // when an index already exists every stored cell's hisIdx is reassigned by position
            // from hiss. The last history index is highlighted.
            if (isCycling)
            {
                for (i = 0; i < hiss.Length; i++)
                {
                    // Padding to four characters keeps the cell widths similar for indexes of
                    // differing digit counts.
                    hstr = hiss[i].ToString().PadRight(4);
                    rec.X = hisX;
                    rec.Y = hisY;
                    sf = g.MeasureString(hstr, _lgndFont);
                    rec.Size = sf;
                    chi = new CycleNewerItem(hiss[i], rec);
                    if (_cycItems.IndexOf(chi) < 0)
                    {
                        _cycItems.Add(chi);
                    }
                    else
                    {
                        for (int k = 0; k < _cycItems.Count; k++)
                        {
                            _cycItems[k].hisIdx = hiss[k];
                        }
                    }
                    if (i == hiss.Length - 1)
                    {
                        g.FillRectangle(cBrush, rec);
                    }
                    g.DrawString(hstr, _lgndFont, new SolidBrush(
                        i == hiss.Length - 1 ? _xaxes.bkgrndColor : _xaxes.foreColor), rec);

                    hisX = hisX + sf.Width + 5;
                    // The row wraps once, after the third cell: cells 0 to 2 share the first row,
                    // and every later cell continues on the second row.
                    if (i == 2)
                    {
                        hisX = fromX;
                        hisY = hisY + sf.Height * 1.2f;
                    }
                }
            }
            else
            {
                // Outside cycling, the stored cells are redrawn with fresh rectangles so clicks in
                // clickLgndItem hit their current positions; the cell matching the newest history
                // index is highlighted.
                for (i = 0; i < _cycItems.Count; i++)
                {
                    hstr = _cycItems[i].hisIdx.ToString().PadRight(4);
                    rec.X = hisX;
                    rec.Y = hisY;
                    sf = g.MeasureString(hstr, _lgndFont);
                    rec.Size = sf;
                    _cycItems[i].recf = rec;

                    if (_cycItems[i].hisIdx == hiss[hiss.Length - 1])
                    {
                        g.FillRectangle(cBrush, rec);
                    }
                    g.DrawString(hstr, _lgndFont, new SolidBrush(
                        _cycItems[i].hisIdx == hiss[hiss.Length - 1] ? _xaxes.bkgrndColor : _xaxes.foreColor), rec);

                    hisX = hisX + sf.Width + 5;
                    if (i == 2)
                    {
                        hisX = fromX;
                        hisY = hisY + sf.Height * 1.2f;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there are no areas yet. An out-of-range index, including any index in
        /// single-area mode, falls back to area 0, so all channels then share one frame.
        /// </summary>
        internal Area getArea(int chnlIdx)
        {
            if (_areas == null || _areas.Count <= 0)
            {
                return null;
            }
            else if (chnlIdx >= 0 && chnlIdx < _areas.Count)
                return _areas[chnlIdx];
            else
                return _areas[0];
        }
        /// <summary>
        /// Uses the same fallback as getArea, and does nothing when there are no areas.
        /// </summary>
        internal void setArea(int chnlIdx, Area value)
        {
            if (_areas == null || _areas.Count <= 0)
            {
                return;
            }
            else if (chnlIdx >= 0 && chnlIdx < _areas.Count)
            {
                _areas[chnlIdx] = value;
            }
            else
            {
                _areas[0] = value;
            }
        }
        //instantatiete the properties of class
        internal Area area
        {
            get { return getArea(_activeChnlIdx); }
            set { setArea(_activeChnlIdx, value); }
        }

        /// <summary>
        /// Page-unit scroll offset that calculateH_float uses to shift the x tick pattern; it is
        /// stored per Area, so in per-channel mode each channel keeps its own.
        /// </summary>
        internal int xmvment
        {
            get { return area.xmvment; }
            set { area.xmvment = value; }
        }

        internal int prexmvment
        {
            get { return area.prexmvment; }
            set { area.prexmvment = value; }
        }

        /// <summary>
        /// Vertical counterpart of xmvment, used by calculateV_float and genYMajorLabels.
        /// </summary>
        internal int ymvment
        {
            get { return area.ymvment; }
            set { area.ymvment = value; }
        }

        internal int preymvment
        {
            get { return area.preymvment; }
            set { area.preymvment = value; }
        }

        internal int xmajorCount
        {
            get { return _xmajorCount; }
            set { _xmajorCount = value; }
        }

        internal int xmajorWidth
        {
            get { return _xmajorWidth; }
            set { _xmajorWidth = value; }
        }

        internal int xminorCount
        {
            get { return _xminorCount; }
            set { _xminorCount = value; }
        }

        internal int xminorWidth
        {
            get { return _xminorWidth; }
            set { _xminorWidth = value; }
        }

        internal bool xminorVisible
        {
            get { return _xminorVisible; }
            set { _xminorVisible = value; }
        }

        /// <summary>
        /// Clamped to at least 2, so minor ticks, which use half the length with integer division,
        /// stay at least 1 pixel long.
        /// </summary>
        internal int xymajorLength
        {
            get { return _xymajorLength; }
            set
            {
                if (value < 2)
                    _xymajorLength = 2;
                else
                    _xymajorLength = value;
            }
        }

        /// <summary>
        /// Splits width into xmajorCount × xminorCount equal minor spans and returns the tick
        /// positions shifted by xmvment; the pattern repeats every major span. With width 300 and
        /// counts 5 and 3, a minor span is 20 and a major span is 60.
        /// </summary>
        protected void calculateH_float(
            float left, float width, int xmvment,
            List<PointF> xmajorPostions, List<PointF> xminorPostions,
            out float xStart, out float xStop)
        {
            float xminorspan = width / (_xminorCount * _xmajorCount);
            float majorminorspan = xminorspan * _xminorCount;
            // xrest only absorbs float rounding, so xStart and xStop are left and left + width to
            // within rounding.
            float xrest = width - majorminorspan * _xmajorCount;
            float xspan = width - xrest;
            float xmvstart = left + xrest / 2;
            xStart = xmvstart;
            xStop = xmvstart + xspan;

            // Callers that need only the bounds may pass null lists; the shared lists are then
            // left unchanged.
            if (xmajorPostions == null || xminorPostions == null)
                return;

            xmajorPostions.Clear();
            xminorPostions.Clear();

            float x1, x;
            PointF pmin, pmaj;
            pmin = new PointF();
            pmaj = new PointF();
            int i, j;
            // The offset is reduced to its part within one major span, truncated to whole units.
            // xmvment 130 gives nmajor 2 and a rest of 10, and -10 gives nmajor 0 and a rest of
            // -10.
            int nmajor = (int)(xmvment / majorminorspan);
            int xmvRest = (int)(xmvment - nmajor * majorminorspan);
            float n1;
            int n;
            // A positive rest is split into whole minor spans n1 and a remainder n: rest 10 gives
            // n1 = 0 and n = 10.
            if (xmvRest > 0)
            {
                n1 = (int)(xmvRest / xminorspan);
                n = (int)(xmvRest - n1 * xminorspan);
            }
            else
            {
                // A negative rest is first wrapped into a full major span: rest -10 becomes 50,
                // giving n1 = 2 and n = 10.
                n1 = (int)((majorminorspan + xmvRest) / xminorspan);
                n = (int)(majorminorspan + xmvRest - n1 * xminorspan);
            }

            // With no offset, the ticks are evenly spaced from xStart: xmajorCount + 1 majors,
            // including the end one, with xminorCount - 1 minors between each pair.
            if (xmvRest == 0)
            {
                x = 0 + xmvstart;
                for (i = 0; i < _xmajorCount; i++)
                {
                    pmaj.X = x;
                    xmajorPostions.Add(pmaj);//get the major axis lines and their position
                    x1 = x;
                    for (j = 0; j < _xminorCount - 1; j++)
                    {
                        pmin.X = x1 + xminorspan * (j + 1);
                        xminorPostions.Add(pmin);//get the minor axis lines and their position
                    }
                    x = x + majorminorspan;
                }
                pmaj.X = x;
                xmajorPostions.Add(pmaj);//get the major axis lines and their position is end axis,so it should be here to get it.
            }
            else
            {
                // With an offset, the n1 minor ticks that now precede the first major are placed
                // first, starting n units in. For rest -10, minors go at 10 and 30, and majors
                // follow at 50, 110, 170, 230 and 290.
                x1 = n ;
                //There is not omitting axis lines.
                for (j = 0; j < n1; j++)
                {
                    pmin.X = x1 + xminorspan * j + xmvstart;
                    xminorPostions.Add(pmin);
                }
                // The first major sits one minor span after the last leading minor, or at n when
                // there are none; for rest 10 that is 10, with majors at 10, 70, 130, 190 and 250.
                if (xminorPostions.Count > 0)
                {
                    x = xminorPostions[xminorPostions.Count - 1].X + xminorspan;
                }
                else
                {//there is no minor axis lines omitted.So the major axis line is at the beginning
                    x = x1 + xmvstart;
                }
                // Majors continue one major span apart until they pass the end of the span.
                while (x <= xspan + xmvstart)
                {
                    pmaj.X = x;
                    xmajorPostions.Add(pmaj);//get the major axis lines and their position
                    x = x + majorminorspan;
                }

                // Fills the minors between consecutive majors, then adds trailing minors after the
                // last major up to the end. For rest 10 these trailing ones are 270 and 290.
                for (i = 0; i < xmajorPostions.Count-1; i++)
                {
                    x1 = xmajorPostions[i].X;
                    for (j = 0; j < _xminorCount - 1; j++)
                    {
                        pmin.X = x1 + xminorspan * (j + 1);
                        xminorPostions.Add(pmin);//get the minor axis lines and their position
                    }
                }
                if (xmajorPostions.Count > 0)
                {
                    x1 = xmajorPostions[xmajorPostions.Count-1].X + xminorspan;
                    while (x1 <= xspan + xmvstart)
                    {
                        pmin.X = x1;
                        xminorPostions.Add(pmin);
                        x1 = x1 + xminorspan;
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the shared x position lists, then builds tick lines that hang down from
        /// recf.Y: majors are _xymajorLength long and minors half of that. The bounds found are
        /// passed out to the caller.
        /// </summary>
        protected void generateH(
            int xmvment, RectangleF recf, List<Line> xmajorLines,
            List<Line> xminorLines, out float xStart,out float xStop)
        {
            calculateH_float(
                recf.Left, recf.Width, xmvment, 
                _xmajorPositions, _xminorPositions, 
                out xStart, out xStop);
            float y1 = recf.Y;
            float y2 = recf.Y + _xymajorLength;

            xmajorLines.Clear();
            xminorLines.Clear();

            Line line;
            foreach (PointF p in _xmajorPositions)
            {
                PointF pp = p;
                line = new Line();
                line.begin.X = pp.X;
                line.begin.Y = y1;
                line.end.X = pp.X;
                line.end.Y = y2;
                xmajorLines.Add(line);
            }

            y2 = recf.Y + _xymajorLength / 2;
            foreach (PointF p in _xminorPositions)
            {
                PointF pp = p;
                line = new Line();
                line.begin.X = pp.X;
                line.begin.Y = y1;
                line.end.X = pp.X;
                line.end.Y = y2;
                xminorLines.Add(line);
            }
        }
        /// <summary>
        /// Draws the x baseline across the top of the axis content from xBegin.X to xEnd.X with the
        /// major pen, then the ticks placed by update1; minor ticks follow xminorVisible.
        /// </summary>
        protected void drawXAxes(Graphics g, PointF xBegin, PointF xEnd)
        {
            RectangleF r = _xaxes.recContent;
            float horiPos = _xaxes.recContent.Y;
            Pen penMinor = new Pen(_xaxes.foreColor, _xminorWidth);
            Pen penMajor = new Pen(_xaxes.foreColor, _xmajorWidth);
            g.DrawLine(penMajor, new PointF(xBegin.X, horiPos), new PointF(xEnd.X, horiPos));
            Line l;
            foreach(Line li in _xmajorLines)
            {
                l = li;
                g.DrawLine(penMajor, l.begin, l.end);
            }
            if (_xminorVisible)
            {
                foreach(Line lin in _xminorLines)
                {
                    l = lin;
                    g.DrawLine(penMinor, l.begin, l.end);
                }
            }
        }

        internal int ymajorCount
        {
            get { return _ymajorCount; }
            set { _ymajorCount = value; }
        }

        internal int ymajorWidth
        {
            get { return _ymajorWidth; }
            set { _ymajorWidth = value; }
        }

        internal int yminorCount
        {
            get { return _yminorCount; }
            set { _yminorCount = value; }
        }

        internal int yminorWidth
        {
            get { return _yminorWidth; }
            set { _yminorWidth = value; }
        }

        internal bool yminorVisible
        {
            get { return _yminorVisible; }
            set { _yminorVisible = value; }
        }

        /// <summary>
        /// Mirrors calculateH_float vertically: positions grow downward from the top, so with no
        /// offset the first major tick is at yStart and the last at yStop.
        /// </summary>
        protected void calculateV_float(float top,float height,
            int ymvment, List<PointF> ymajorPostions,
            List<PointF> yminorPostions,out float yStart, out float yStop)
        {
            float yminorspan = height / (_yminorCount * _ymajorCount);
            float majorminorspan = yminorspan * _yminorCount;
            float yrest = height - majorminorspan * _ymajorCount;
            float yspan = height - yrest;
            float ymvstart = top + yrest / 2;
            yStart = ymvstart;
            yStop = ymvstart + yspan;

            if (ymajorPostions == null || yminorPostions == null)
                return;

            ymajorPostions.Clear();
            yminorPostions.Clear();

            float x1, y;
            PointF pmin, pmaj;
            pmin = new PointF();
            pmaj = new PointF();
            int i, j;
            // Same wrapping of the offset into one major span as the x version; a negative rest is
            // shifted by a full major span before it is split.
            int nmajor = (int)(ymvment / majorminorspan);
            int ymvRest = (int)(ymvment - nmajor * majorminorspan);
            float n1;
            int n;
            if (ymvRest > 0)
            {
                n1 = (int)(ymvRest / yminorspan);
                n = (int)(ymvRest - n1 * yminorspan);
            }
            else
            {
                n1 = (int)((majorminorspan + ymvRest) / yminorspan);
                n = (int)(majorminorspan + ymvRest - n1 * yminorspan);
            }

            if (ymvRest == 0)
            {
                y = 0 + ymvstart;
                for (i = 0; i < _ymajorCount; i++)
                {
                    pmaj.Y = y;
                    ymajorPostions.Add(pmaj);//get the major axis lines and their position
                    x1 = y;
                    for (j = 0; j < _yminorCount - 1; j++)
                    {
                        pmin.Y = x1 + yminorspan * (j + 1);
                        yminorPostions.Add(pmin);//get the minor axis lines and their position
                    }
                    y = y + majorminorspan;
                }
                pmaj.Y = y;
                ymajorPostions.Add(pmaj);//get the major axis lines and their position is end axis,so it should be here to get it.
            }
            else
            {
                // Leading minors start n units below the top, then majors follow, with the minors
                // between and after them, exactly as for the x axis.
                x1 = n ;
                //There is not omitting axis lines.
                for (j = 0; j < n1; j++)
                {
                    pmin.Y = x1 + yminorspan * j + ymvstart;
                    yminorPostions.Add(pmin);
                }
                if (yminorPostions.Count > 0)
                {
                    y = yminorPostions[yminorPostions.Count - 1].Y + yminorspan;
                }
                else
                {//there is no minor axis lines omitted.So the major axis line is at the beginning
                    y = x1 + ymvstart;
                }
                while (y <= yspan + ymvstart)
                {
                    pmaj.Y = y;
                    ymajorPostions.Add(pmaj);//get the major axis lines and their position
                    y = y + majorminorspan;
                }

                for (i = 0; i < ymajorPostions.Count-1; i++)
                {
                    x1 = ymajorPostions[i].Y;
                    for (j = 0; j < _yminorCount - 1; j++)
                    {
                        pmin.Y = x1 + yminorspan * (j + 1);
                        yminorPostions.Add(pmin);//get the minor axis lines and their position
                    }
                }
                if (ymajorPostions.Count > 0)
                {
                    x1 = ymajorPostions[ymajorPostions.Count-1].Y + yminorspan;
                    while (x1 <= yspan + ymvstart)
                    {
                        pmin.Y = x1;
                        yminorPostions.Add(pmin);
                        x1 = x1 + yminorspan;
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the shared y position lists and builds horizontal ticks ending at recf's right
        /// edge: majors are _xymajorLength long and minors half of that.
        /// </summary>
        protected void generateV(int ymvment, RectangleF recf, List<Line> ymajorLines,
            List<Line> yminorLines, out float yStart, out float yStop)
        {
            calculateV_float(recf.Top, recf.Height, ymvment, 
                _ymajorPositions, _yminorPositions, out yStart, out yStop);
            float x1 = recf.X + recf.Width - _xymajorLength;
            float x2 = recf.X + recf.Width;

            ymajorLines.Clear();
            yminorLines.Clear();

            Line line;
            foreach (PointF p in _ymajorPositions)
            {
                PointF pp = p;
                line = new Line();
                line.begin.X = x1;
                line.begin.Y = pp.Y;
                line.end.X = x2;
                line.end.Y = pp.Y;
                ymajorLines.Add(line);
            }

            x1 = recf.X + recf.Width - _xymajorLength / 2;
            foreach (PointF p in _yminorPositions)
            {
                PointF pp = p;
                line = new Line();
                line.begin.X = x1;
                line.begin.Y = pp.Y;
                line.end.X = x2;
                line.end.Y = pp.Y;
                yminorLines.Add(line);
            }
        }
        /// <summary>
        /// Draws the y baseline at the right edge of the axis content, from yBegin.Y to yEnd.Y,
        /// then the major ticks and, if enabled, the minor ones.
        /// </summary>
        protected void drawYAxes(Graphics g,PointF yBegin,PointF yEnd)
        {
            RectangleF r = _yaxes.recContent;
            float vertPos = r.Left + r.Width;
            Pen penMinor = new Pen(_yaxes.foreColor, _yminorWidth);
            Pen penMajor = new Pen(_yaxes.foreColor, _ymajorWidth);
            g.DrawLine(penMajor, new PointF(vertPos, yBegin.Y), new PointF(vertPos, yEnd.Y));
            Line l;
            foreach (Line li in _ymajorLines)
            {
                l = li;
                g.DrawLine(penMajor, l.begin, l.end);
            }
            if (_yminorVisible)
            {
                foreach (Line lin in _yminorLines)
                {
                    l = lin;
                    g.DrawLine(penMinor, l.begin, l.end);
                }
            }
        }

        internal Font xLabelFont
        {
            get { return _xlabelfont; }
            set { _xlabelfont = value; }
        }

        internal Font yLabelFont
        {
            get { return _ylabelfont; }
            set { _ylabelfont = value; }
        }

        /// <summary>
        /// Converts each major tick's X to a world value: value = xint.min + (tickX - xmvment -
        /// xStart) × (xint.span / xLine.xspan). With xint 0 to 100 over 300 pixels starting at 50
        /// and no scrolling, the tick at 110 reads 20. Each label is centred on its tick but pushed
        /// inside the range xStart to xStop so that the end labels do not overhang.
        /// </summary>
        protected void drawXLabels(Graphics g, float xStart, float xStop)
        {
            RectangleF r = _xlbl.recContent;
            RectangleF rx = new RectangleF();
            Brush sb = new SolidBrush(_xlbl.foreColor);

            float begin, end, x,xl;
            string labelValue;
            float majorSpan = area.xint.span;
            float xlinespan = area.xLine.xspan;
            float multiple = area.xint.span / area.xLine.xspan;
            // Folding -xStart × multiple into shift makes xStart map to xint.min.
            float shift = 0 - xStart * multiple;
            foreach (Line li in _xmajorLines)
            {
                xl = area.xint.min + shift + (li.begin.X - area.xmvment) * multiple;
                labelValue = xl.ToString(_xlabelFormat);
                rx.Size = g.MeasureString(labelValue, _xlabelfont);
                begin = li.begin.X - rx.Width / 2;
                end = li.begin.X + rx.Width / 2;
                float posR = begin;
                // Clamping keeps the first and last labels flush with the axis ends instead of
                // letting them overhang.
                if (begin <= xStart)
                    posR = xStart;
                else if (end >= xStop)
                    posR = xStop - rx.Width;
                rx.X = posR;
                rx.Y = r.Top + (r.Height - rx.Size.Height) / 2;
                g.DrawString(labelValue, _xlabelfont, sb, rx);
            }
        }

        /// <summary>
        /// Converts each major tick's Y to a world value: value = yint.max + yshift - (tickY -
        /// yStart) × span / pixelSpan. With yint 0 to 100 over 200 pixels starting at 20, the tick
        /// at 70 reads 75. Labels are centred horizontally, and vertically within the range yStart
        /// to yStop.
        /// </summary>
        protected void drawYLabels(Graphics g, float yStart, float yStop)
        {
            Brush sb = new SolidBrush(_ylbl.foreColor);
            RectangleF r = _ylbl.recContent;
            RectangleF rx = new RectangleF();

            float begin, end, x,xl;
            string labelValue;
            float majorSpan = area.yint.span;
            float ylinespan = area.yLine.yspan;
            foreach (Line li in _ymajorLines)
            {
                xl = area.yint.max + area.yshift - (li.begin.Y - yStart) * majorSpan / ylinespan;
                labelValue = xl.ToString(_ylabelFormat);
                rx.Size = g.MeasureString(labelValue, _ylabelfont);
                rx.X = r.Left + (r.Width - rx.Size.Width) / 2;
                begin = li.begin.Y - rx.Height / 2;
                end = li.begin.Y + rx.Height / 2;
                float posR = begin;
                if (begin <= yStart)
                    posR = yStart;
                else if (end >= yStop)
                    posR = yStop - rx.Height;
                rx.Y = posR;
                g.DrawString(labelValue, _ylabelfont, sb, rx);
            }
        }

        /// <summary>
        /// Produces the label strings only so that layoutLayer can measure the widest one; it uses
        /// the same linear mapping as drawYLabels but also subtracts area.ymvment.
        /// </summary>
        protected void genYMajorLabels(List<string> labels, float top, float height)
        {
            float yTop, yBottom;
            calculateV_float(top, height, area.ymvment, _ymajorPositions, _yminorPositions, out yTop, out yBottom);

            float mx;
            float majorSpan = area.yint.span;
            float ylinespan = yBottom - yTop;
            labels.Clear();
            foreach (PointF pf in _ymajorPositions)
            {
                mx = area.yint.max - (pf.Y - yTop - area.ymvment) * majorSpan / ylinespan;
                labels.Add(mx.ToString(_ylabelFormat));
            }
        }
        /// <summary>
        /// Builds both tick sets from the grid content, records the plot frame on the active Area
        /// and copies it to every Area, then draws dashed lines at each tick and a solid border.
        /// Horizontal lines use the y widths and vertical lines use the x widths.
        /// </summary>
        protected void drawGrid(Graphics g)
        {
            float yLeft,yRight,yTop, yBottom;
            RectangleF rec = _grid.recContent;
            generateV(area.ymvment, rec, _ymajorLines, _yminorLines, out yTop, out yBottom);
            generateH(area.xmvment, rec, _xmajorLines, _xminorLines,out yLeft,out yRight);

            // xLine runs along the bottom edge and yLine along the left edge; drawYLabels,
            // drawXLabels and the axis draws take their ends from these.
            area.xLine = new Line(new PointF(yLeft, yBottom), new PointF(yRight, yBottom));
            area.yLine = new Line(new PointF(yLeft, yTop), new PointF(yLeft, yBottom));
            // Giving every Area the same frame keeps per-channel areas aligned with the drawn
            // grid; this loop needs _areas, so setDataset must have run.
            foreach (Area a in _areas)
            {
                a.xLine = new Line(area.xLine.begin, area.xLine.end);
                a.yLine = new Line(area.yLine.begin, area.yLine.end);
            }

            PointF from = area.xLine.begin;
            PointF to = area.xLine.end;

            Pen penMax = new Pen(_grid.foreColor, _yminorWidth);
            Pen penMaj = new Pen(_grid.foreColor, _ymajorWidth);
            penMax.DashStyle = DashStyle.Dash;
            penMaj.DashStyle = DashStyle.Dash;

            //draw horizontal lines of the grid
            Line l;
            if (_yminorVisible)            
            {
                foreach (Line li in _yminorLines)
                {
                    l = li;
                    from.Y = l.end.Y;
                    to.Y = l.end.Y;
                    g.DrawLine(penMax, from, to);
                }
            }
            foreach (Line li in _ymajorLines)
            {
                l = li;
                from.Y = l.end.Y;
                to.Y = l.end.Y;
                g.DrawLine(penMaj, from, to);
            }
            // The same pens are reused for the vertical lines with the x-axis widths.
            penMax.Width = _xminorWidth;
            penMaj.Width = _xmajorWidth;

            //draw vertical lines of the grid
            from = area.yLine.begin;
            to = area.yLine.end;
            if (_xminorVisible)
            {
                foreach (Line li in _xminorLines)
                {
                    l = li;
                    from.X = l.end.X;
                    to.X = l.end.X;
                    g.DrawLine(penMax, from, to);
                }
            }
            foreach (Line li in _xmajorLines)
            {
                l = li;
                from.X = l.end.X;
                to.X = l.end.X;
                g.DrawLine(penMaj, from, to);
            }

            // The dashes are cleared so that the border is drawn solid.
            penMax.DashStyle = DashStyle.Solid;
            penMaj.DashStyle = DashStyle.Solid;

            //the boarder of grid is special
            g.DrawRectangle(penMaj, yLeft, yTop, yRight - yLeft, yBottom - yTop);
        }

        /// <summary>
        /// Indexed by channel position; each dictionary maps a trace key to its drawing style.
        /// </summary>
        private List<Dictionary<TraceCHMMA, ChnlStyle>> _chnlStyles;
        /// <summary>
        /// Creates styles on demand. Inside the list, a missing key is added with a default style.
        /// Any index at or past the end appends a single new dictionary at the end, so with two
        /// entries, index 5 lands at position 2. A negative index returns null.
        /// </summary>
        private ChnlStyle getChnlStyle(int chIdx, TraceCHMMA chmma = TraceCHMMA.chl)
        {
            ChnlStyle cs = null;
            if (chIdx >= 0 && chIdx < _chnlStyles.Count)
            {
                if (!_chnlStyles[chIdx].TryGetValue(chmma, out cs))
                {
                    cs = new ChnlStyle();
                    _chnlStyles[chIdx].Add(chmma, cs);
                }
            }
            else if (chIdx >= _chnlStyles.Count)
            {
                Dictionary<TraceCHMMA, ChnlStyle> d = new Dictionary<TraceCHMMA, ChnlStyle>();
                cs = new ChnlStyle();
                d.Add(chmma, cs);
                _chnlStyles.Add(d);
            }

            return cs;
        }

        /// <summary>
        /// Overwrites every style field at once; chIdx must not be negative, because getChnlStyle
        /// then returns null.
        /// </summary>
        internal void setChnlStyle(int chIdx,
            Color color,
            SizeF iconSize,
            int width,
            bool isDrawIcon,
            bool isCurveFitting,
            CurveIconStyle iconStyle,
            TraceCHMMA chmma)
        {
            ChnlStyle cs = getChnlStyle(chIdx, chmma);
            cs.color = color;
            cs.width = width;
            cs.isDrawIcon = isDrawIcon;
            cs.isCurveFitting = isCurveFitting;
            cs.iconSize = iconSize;
            cs.curveIconStyle = iconStyle;
        }

        /// <summary>
        /// Maps a world point onto the Area's pixel rectangle, with Y flipped. With the rectangle
        /// at x 50 and width 300 and a world width of 100 from 0, x 20 maps to 110; with the
        /// rectangle at y 20 and height 200 and yint.max 100 over a world height of 100, y 75 maps
        /// to 70.
        /// </summary>
        internal PointF w2p(PointF pf, int chIdx)
        {//transformat from the world to display
            PointF p = new PointF();
            Area a = getArea(chIdx);
            RectangleF r = a.recf;
            p.X = r.X + (pf.X - (a.xint.min - a.xshift)) * r.Width / a.width;
            p.Y = r.Y + (a.yint.max + a.yshift - pf.Y) * r.Height / a.height;
            return p;
        }

        /// <summary>
        /// Exact inverse of w2p for the same Area, so p2w(w2p(p)) returns p apart from float
        /// rounding.
        /// </summary>
        internal PointF p2w(PointF pf, int chIdx)
        {//transformat from the display to world
            PointF p = new PointF();
            Area a = getArea(chIdx);
            RectangleF r = a.recf;
            p.X = (a.xint.min - a.xshift) + (pf.X - r.X) * a.width / r.Width;
            p.Y = a.yint.max + a.yshift - (pf.Y - r.Y) * a.height / r.Height;

            return p;
        }

        /// <summary>
        /// Only the X coordinate is tested; a point far above or below the plot still counts as
        /// inside.
        /// </summary>
        internal bool isXinside(PointF pf, int chIdx)
        {//indicate whether the pf is in the area or not
            Area a = getArea(chIdx);
            return !a.xoutside(pf);
        }

        /// <summary>
        /// Index of the first point whose X lies in the Area, or -1 when there is none.
        /// </summary>
        private int minIdxVisible(List<PointF> ps, int chIdx)
        {
            int minIdx;
            Area loArea = getArea(chIdx);
            minIdx = ps.FindIndex((PointF obj) => { return !loArea.xoutside(obj); });
            if (minIdx >= 0 && minIdx < ps.Count)
                return minIdx;
            else
                return -1;
        }

        /// <summary>
        /// Index of the last point whose X lies in the Area, or -1 when there is none.
        /// </summary>
        private int maxIdxVisible(List<PointF> ps, int chIdx)
        {
            int maxIdx;
            Area loArea = getArea(chIdx);
            maxIdx = ps.FindLastIndex((PointF obj) => { return !loArea.xoutside(obj); });
            if (maxIdx >= 0 && maxIdx < ps.Count)
                return maxIdx;
            else
                return -1;
        }
        /// <summary>
        /// Converts the run of points from the first to the last x-inside index, rounded to 0.1
        /// pixels, and returns null when no point is inside. minIdx and maxIdx give the run's
        /// bounds in ps, so callers can relate page points back to data indexes.
        /// </summary>
        private PointF[] world2Page(List<PointF> ps, int chIdx, out int minIdx, out int maxIdx)
        {
            minIdx = -1;
            maxIdx = -1;

            minIdx = minIdxVisible(ps, chIdx);
            if (minIdx < 0)
                return null;

            maxIdx = maxIdxVisible(ps, chIdx);
            if (maxIdx < 0)
                return null;

            PointF p;
            p = new PointF();
            Area a = getArea(chIdx);
            RectangleF r = a.recf;

            PointF[] points = new PointF[maxIdx - minIdx + 1];
            for (int i = 0; i < points.Length; i++)
            {
                p.X = r.X + (ps[i + minIdx].X - (a.xint.min - a.xshift)) * r.Width / a.width;
                p.Y = r.Y + (a.yint.max + a.yshift - ps[i + minIdx].Y) * r.Height / a.height;
                p.X = (float)Math.Round(p.X, 1);
                p.Y = (float)Math.Round(p.Y, 1);
                points[i] = p;//get the point on the page according to world
            }
            return points;
        }

        private List<Mark> _marks;
        private int _markCount;
        internal int markCount
        {
            get { return _markCount; }
        }
        /// <summary>
        /// First of the MARKAVA slots that is hidden and of Normal type, or -1 when all five are in
        /// use.
        /// </summary>
        internal int nextMarkIndex
        {
            get
            {
                int idx = -1;
                for (int i = 0; i < MARKAVA; i++)
                {
                    if (!_marks[i].visible && _marks[i].markType == MarkType.Normal)
                    {
                        idx = i;
                        break;
                    }
                }
                return idx;
            }
        }
        /// <summary>
        /// The active slot, or -1 when that mark is hidden.
        /// </summary>
        internal int movedMarkIndex
        {//get the index of the moved visible mark
            get
            {
                if (_marks[activeMarkIdx].visible)
                {
                    return activeMarkIdx;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// As movedMarkIndex, but it also requires the mark's world value to lie within the active
        /// area's x range.
        /// </summary>
        internal int deltaMarkIndex
        {
            get
            {
                if (_marks[activeMarkIdx].visible 
                    && !area.xoutside(_marks[activeMarkIdx].value))
                {
                    return activeMarkIdx;
                }
                else
                {
                    return -1;
                }
            }
        }

        private Color _markColor;
        internal Color markColor
        {
            get { return _markColor; }
            set { _markColor = value; }
        }

        private Color _markNOColor;
        internal Color markNOColor
        {
            get { return _markNOColor; }
            set { _markNOColor = value; }
        }

        private GenMarkLabel _genMarkLabel;
        internal GenMarkLabel genMarkLabel
        {
            set { _genMarkLabel = value; }
        }

        private int _markIdx;
        /// <summary>
        /// Out-of-range values are ignored, leaving the previous active mark.
        /// </summary>
        internal int activeMarkIdx 
        {
            get { return _markIdx; }
            set { if (0 <= value && value < _marks.Count)_markIdx = value; }
        }

        /// <summary>
        /// markIndex must be a valid slot. The channel reported is the mark's first linked channel,
        /// or the active channel if none is linked; value and delta are reported as 0 while they
        /// are hidden.
        /// </summary>
        internal MarkSetupInfos getMarkSetupInfos(int markIndex)
        {
            Mark mk = _marks[markIndex];
            MarkSetupInfos mi = new MarkSetupInfos();
            mi.markIdx = markIndex;
            mi.chIdx = mk.chIdxs.Count > 0 ? mk.chIdxs[0] : activeChIdx;
            mi.visible = mk.visible;
            mi.value = mi.visible ? mk.value.X : 0;
            mi.deltaVisible = mk.deltaVisible;
            mi.delta = mi.deltaVisible ? mk.delta.X : 0;
            return mi;
        }

        internal Mark activeMark
        {
            get { return _marks[_markIdx]; }
        }
        

        protected Font _markLabelfont;
        internal Font markFont
        {
            get { return _markLabelfont; }
            set { _markLabelfont = value; }
        }

        /// <summary>
        /// Resets the first _markCount - 3 slots, 5 of the 8. The later slots and every markType
        /// are left as they are.
        /// </summary>
        internal void markDisable()
        {
            for (int i = 0; i < _markCount - 3; i++)
            {
                _marks[i].visible = false;
                _marks[i].deltaVisible = false;
                _marks[i].recf = RectangleF.Empty;
                _marks[i].drecf = RectangleF.Empty;
                _marks[i].chIdxs.Clear();
            }
        }
        internal void markShapeEnable(int markIndex, bool enable)
        {
            if (0 <= markIndex && markIndex < _marks.Count)
                _marks[markIndex].shapeVisible = enable;
        }

        /// <summary>
        /// Stores the delta's X offset and clears the old delta box, so IsDeltaRecfContains finds
        /// nothing until drawMarksLabel draws it again.
        /// </summary>
        internal void markDeltaEnable(int markIndex, bool enable, float xdelta)
        {
            if (0 <= markIndex && markIndex < _marks.Count)
            {
                _marks[markIndex].deltaVisible = enable;
                _marks[markIndex].delta.X = xdelta;
                _marks[markIndex].drecf = RectangleF.Empty;
            }
        }

        /// <summary>
        /// Disabling also clears both hit boxes, so the mark can no longer be clicked.
        /// </summary>
        internal void markEnable(int markIndex, bool enable)
        {
            if (0 <= markIndex && markIndex < _marks.Count)
            {
                _marks[markIndex].visible = enable;
                if (!enable)
                {
                    _marks[markIndex].recf = RectangleF.Empty;
                    _marks[markIndex].drecf = RectangleF.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the first Normal mark linked to a legend-visible channel whose label box, set by
        /// drawMarksLabel, contains location; otherwise idx is -1 and the result is null.
        /// </summary>
        internal Mark getMarkFromBoxAt(PointF location, out int idx)
        {
            for (int i = 0; i < _marks.Count; i++)
            {
                if (_marks[i].markType == MarkType.Normal 
                    && _marks[i].chIdxs.Count > 0 
                    && isChVisibleByLgnd(_marks[i].chIdxs[0])
                    && _marks[i].recf.Contains(location))
                {
                    idx = i;
                    return _marks[i];
                }
            }
            idx = -1;
            return null;
        }

        /// <summary>
        /// Same filter as getMarkFromBoxAt, applied to the delta boxes.
        /// </summary>
        internal bool IsDeltaRecfContains(PointF location)
        {
            for (int i = 0; i < _marks.Count; i++)
            {
                if (_marks[i].markType == MarkType.Normal
                    && _marks[i].chIdxs.Count > 0
                    && isChVisibleByLgnd(_marks[i].chIdxs[0])
                    && _marks[i].drecf.Contains(location))
                {
                    return true;
                }
            }
            return false;
        }

        //pf is the location the right mouse button down.return the delta xvalue from the marker to the location pf
        internal float XDeltaTo(Point location)
        {
            int chIdx = -1;
            chIdx = activeMark.chIdxs.Count > 0 ? activeMark.chIdxs[0] : activeChIdx;
            if (!isChVisibleByLgnd(chIdx))
            {
                return 0;
            }

            PointF pf = p2w(location, chIdx);
            int minindex = minIdxVisible(_dataset[chIdx].points, chIdx);
            int maxindex = maxIdxVisible(_dataset[chIdx].points, chIdx);
            PointF p = _dataset[chIdx].getMostNearPoint(pf.X, _dataset[chIdx].points, minindex, maxindex);
            if (p.X > float.MinValue)
            {
                return p.X - activeMark.value.X;
            }
            else
                return 0;
        }

        /// <summary>
        /// True when location's world X lies between the first and last visible points of the
        /// active channel, with 0.0125 world units of slack on each side; the channel needs at
        /// least one visible point.
        /// </summary>
        internal bool IsInVisibleChnl(Point location)
        {
            PointF pf = p2w(location, activeChIdx);
            int min = minIdxVisible(_dataset[activeChIdx].points, activeChIdx);
            int max = maxIdxVisible(_dataset[activeChIdx].points, activeChIdx);
            if (pf.X < _dataset[activeChIdx].points[min].X - 0.0125f
                || pf.X > _dataset[activeChIdx].points[max].X + 0.0125f)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Only the first MARKAVA slots can be activated here, and only when the mark is visible.
        /// </summary>
        public void setMarkerActive(int markIdx)
        {
            if (markIdx >= 0 && markIdx < MARKAVA)
            {
                if (_marks[markIdx].visible)
                {
                    activeMarkIdx = markIdx;
                }
            }
        }
        //set the active marker
        internal void setActiveMark(int chnlIdx, PointF location, PointF value)
        {
            _marks[activeMarkIdx].markType = MarkType.Normal;
            _marks[activeMarkIdx].location = location;
            _marks[activeMarkIdx].value = value;
            _marks[activeMarkIdx].visible = true;
            if (chnlIdx >= 0 && chnlIdx < _dataset.Count)
            {
                _marks[activeMarkIdx].chIdxs.Clear();
                _marks[activeMarkIdx].chIdxs.Add(chnlIdx);
            }
        }
        
        /// <summary>
        /// A click on a mark's box makes that mark active; otherwise the current active mark is
        /// kept. It then makes sure the mark is linked to a channel that is visible and has points,
        /// falling back to the active channel, and moves the mark to the click when the click's
        /// world X lies inside that channel's area. It returns whether the mark moved.
        /// </summary>
        internal bool setActiveMarkOnClick(PointF location)
        {
            bool inside = false;
            for (int i = 0; i < _marks.Count; i++)
            {
                if (_marks[i].markType == MarkType.Normal 
                    && _marks[i].chIdxs.Count > 0 
                    && isChVisibleByLgnd(_marks[i].chIdxs[0])
                    && _marks[i].recf.Contains(location))
                {
                    activeMarkIdx = i;
                    break;
                }
            }
            
            if (!(_marks[activeMarkIdx].chIdxs.Count > 0))
            {
                _marks[activeMarkIdx].chIdxs.Clear();
                _marks[activeMarkIdx].chIdxs.Add(activeChIdx);
            }
            int chIdx = _marks[activeMarkIdx].chIdxs[0];
            if (!_dataset[chIdx].visible || _dataset[chIdx].points.Count <= 0)
            {
                _marks[activeMarkIdx].chIdxs.Clear();
                _marks[activeMarkIdx].chIdxs.Add(activeChIdx);
                chIdx = activeChIdx;
            }

            PointF pf = p2w(location, chIdx);
            if (isXinside(pf, chIdx))
            {//if the mouse is down in the area, then the marker is moved to new position
                _marks[activeMarkIdx].markType = MarkType.Normal;
                _marks[activeMarkIdx].location = location;
                _marks[activeMarkIdx].value = pf;
                _marks[activeMarkIdx].visible = true;
                inside = true;
            }
            return inside;
        }

        // Used in one channel Mode, marker = x
        internal bool setMarkOnPoint(int markIdx, int chnlIdx, PointF location)
        {//pf is the location of the _chart
            if (markIdx < 0 || markIdx >= MARKAVA)
            {
                return false;
            }

            if (chnlIdx < 0 || chnlIdx >= _dataset.Count)
            {
                chnlIdx = activeChIdx;
            }

            PointF pf = p2w(location, chnlIdx);
            //if the mouse is down in the area,the marker is active
            if (isXinside(pf, chnlIdx))
            {
                activeMarkIdx = markIdx;
                        
                _marks[markIdx].markType = MarkType.Normal;
                _marks[markIdx].location = location;
                _marks[markIdx].value = pf;
                _marks[markIdx].visible = true;
                _marks[markIdx].chIdxs.Clear();
                _marks[markIdx].chIdxs.Add(chnlIdx);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs for each mark during each channel's chl trace and skips marks that are hidden or
        /// not linked to this channel. Peak-type and Trough marks jump to the extreme point in the
        /// visible range. Normal marks snap to the nearest visible point, and their delta becomes
        /// the actual offset to the point nearest value + delta. Finally, the visible index range
        /// is recorded once per channel for drawMarksLabel.
        /// </summary>
        private void setupMarkInterval(Mark mk, MChannel chnl, int chIdx, int minIdx, int maxIdx)
        {
            if (!mk.visible || mk.chIdxs.IndexOf(chIdx) < 0)
                return;
            PointF p;
            float firstX = chnl.points[minIdx].X;
            float lastX = chnl.points[maxIdx].X;
            if (mk.isPeakType)
            {
                p = activeChnl.getNextMaxPoint(mk.markType, 
                    "Y", chnl.points, minIdx, maxIdx);
                mk.location = w2p(p, mk.chIdxs[0]);
                mk.value = p;
            }
            else if (mk.markType == MarkType.Trough)
            {
                p = activeChnl.getMinPoint("Y", chnl.points, minIdx, maxIdx);
                mk.location = w2p(p, mk.chIdxs[0]);
                mk.value = p;
            }
            else
            {
                // A Normal mark outside the visible x range keeps its old values and records no
                // interval, so drawMarksLabel shows no value for it on this channel.
                if (mk.value.X < chnl.points[minIdx].X
                    || mk.value.X > chnl.points[maxIdx].X)
                {
                    return;
                }
                p = activeChnl.getMostNearPoint(mk.value.X,
                    chnl.points, minIdx, maxIdx);
                if (p.X > float.MinValue)
                {
                    mk.location = w2p(p, mk.chIdxs[0]);
                    mk.value = p;
                }
                p = activeChnl.getMostNearPoint(mk.value.X + mk.delta.X,
                    chnl.points, minIdx, maxIdx);
                mk.deltaFound = p.X > float.MinValue;
                if (mk.deltaFound)
                {
                    mk.delta = new PointF(p.X - mk.value.X, p.Y - mk.value.Y);
                }
            }
            Interval xinterval;
            Interval tInt = new Interval(firstX, lastX);
            // The interval stores point indexes, not x values, as floats; drawMarksLabel rounds
            // them back to ints.
            if (!tInt.outside(mk.value.X) && !mk.chInts.TryGetValue(chIdx, out xinterval))
            {
                mk.chInts.Add(chIdx, new Interval(minIdx, maxIdx));
            }
        }

        private Color limitColor;
        internal Color LimitColor
        {
            get { return limitColor; }
            set { limitColor = value; }
        }
        internal float limitValue;
        /// <summary>
        /// Above 0.75, limit mode becomes a band: lines are drawn at value ± delta, and a channel
        /// passes only when its visible points stay inside that band. Otherwise a channel passes
        /// when its visible maximum Y is below limitValue.
        /// </summary>
        internal float limitDelta;
        internal bool limitVisible;
        internal Font limitLabelFont;
        internal Font limitValueFont;
        /// <summary>
        /// When true, isPassed reflects only the active channel; otherwise every drawn channel must
        /// pass.
        /// </summary>
        internal bool limitActiveChnlOnly;

        private bool passFailVisible;
        internal bool PassFailVisible 
        {
            get { return passFailVisible; }
            set { passFailVisible = value; }
        }
        /// <summary>
        /// Result from the last drawCurves; while nothing has been drawn, it is true.
        /// </summary>
        internal bool isPassed;
        /// <summary>
        /// Formats a limit value for display; a null or empty result draws the line without text.
        /// </summary>
        private GenLimitValueLabel _genLimitLabel;
        public GenLimitValueLabel genLimitLabel
        {
            set { _genLimitLabel = value; }
        }

        //Memos
        internal Color memosColor;
        internal Font memosFont;
        internal bool memosVisible;
        private List<string> _memos;
        internal List<string> memos { get { return _memos; } }

        /// <summary>
        /// Clips to the active Area so curves and mark boxes cannot spill outside the plot;
        /// ResetClip is needed because _graph persists into the next paint.
        /// </summary>
        protected void drawChannels(Graphics g)
        {
            RectangleF r = area.recf;
            g.SetClip(area.recf);

            drawCurves(g, r);
            drawMarksLabel(g, r);
            g.ResetClip();
        }
        /// <summary>
        /// A trace kept back so it can be drawn after the history traces, on top of them, and so
        /// that its pass results can be combined.
        /// </summary>
        protected class ChnlSnapshot
        {
            public int chIdx;
            public bool passed;
            public bool deltaPassed;
            public ChnlStyle chStyle;
            public PointF[] points;
            public ChnlSnapshot()
            {
            }
        }
        /// <summary>
        /// Clears each mark's intervals so that only this paint's ranges count, draws every
        /// visible, non-empty channel that is switched on in the legend, then draws the deferred
        /// snapshots and combines their pass flags. A channel switched off in the legend records no
        /// mark intervals, so its marks show no values.
        /// </summary>
        protected void drawCurves(Graphics g, RectangleF recf)
        {
            MChannel ch;
            Pen pn = new Pen(_grid.foreColor, 1);
            List<ChnlSnapshot> chss = new List<ChnlSnapshot>();
            foreach (Mark m in _marks)
            {
                m.chInts.Clear();
            }
            for(int i = 0; i < _dataset.Count; i++)
            {
                ch = _dataset[i];
                if (!ch.visible || ch.points.Count <= 0)
                {
                        continue;
                }
                ch.hmmaOnce();
                ch.updateIdxOfArea(-1, -2);
                if (isChVisibleByLgnd(i))
                {
                    drawOneChnlCurve(g, recf, pn, ch, i, ch.visiblePointSet, chss);
                }
            }

            // Every flag starts true, so with no snapshots the result is a pass. With two
            // snapshots, where the active one passes and the other fails, active-only mode yields
            // PASS and all-channel mode yields FAIL.
            bool allchnlPassed = true;
            bool activechnlPassed = true;
            bool deltaActivePassed = true;
            bool deltaAllPassed = true;
            foreach (ChnlSnapshot chs in chss)
            {
                pn.Width = chs.chStyle.width;
                pn.Color = chs.chStyle.color;
                if (chs.points.Length > 1)
                {
                    // A smoothed cardinal curve is drawn only below curveFittingCount points;
                    // longer traces use straight segments.
                    if (chs.chStyle.isCurveFitting && chs.points.Length < curveFittingCount)
                        g.DrawCurve(pn, chs.points);
                    else
                        g.DrawLines(pn, chs.points);
                }
                // Icons are drawn even for a single-point trace, which gets no line.
                drawCurvesIcon(chs.points, chs.chStyle, g, pn);
                allchnlPassed = allchnlPassed && chs.passed;
                deltaAllPassed = deltaAllPassed && chs.deltaPassed;
                if (chs.chIdx == activeChIdx)
                {
                    activechnlPassed = chs.passed;
                    deltaActivePassed = chs.deltaPassed;
                }
            }

            if (limitDelta > 0.75f)
                isPassed = limitActiveChnlOnly ? deltaActivePassed : deltaAllPassed;
            else
                isPassed = limitActiveChnlOnly ? activechnlPassed : allchnlPassed;

            if (limitVisible)
            {
                drawLimit(g, recf);
                if (passFailVisible)
                {
                    drawPASSLabel(g, recf, isPassed);
                }
            }
            if (memosVisible)
            {
                drawMemos(g, recf);
            }
        }

        /// <summary>
        /// For each trace set of one channel, the his0..his11 traces are drawn at once and the rest
        /// are kept as snapshots. Only the chl trace updates the area indices, places the marks and
        /// decides pass/fail.
        /// </summary>
        protected void drawOneChnlCurve(Graphics g, RectangleF recf, Pen pn,
            MChannel ch, int chIdx,
            Dictionary<TraceCHMMA, List<PointF>> pointSet,
            List<ChnlSnapshot> chss)
        {
            // Traces with no point inside the area's x range produce null and are skipped.
            int minIdx, maxIdx;
            PointF[] points;
            ChnlStyle cs;
            //computing the point on the page according to world
            foreach (KeyValuePair<TraceCHMMA, List<PointF>> kp in pointSet)
            {
                if (!(kp.Value.Count > 0))
                    continue;
                points = world2Page(kp.Value, chIdx, out minIdx, out maxIdx);
                if (points == null || points.Length <= 0)
                    continue;

                cs = getChnlStyle(chIdx, kp.Key);
                pn.Width = cs.width;
                pn.Color = cs.color;

                // Keys in chmmas are drawn at once, underneath the snapshots; every other key
                // becomes a snapshot.
                if (!chmmas.Contains(kp.Key))
                {
                    ChnlSnapshot chs = new ChnlSnapshot();
                    chs.chIdx = chIdx;
                    chs.chStyle = cs;
                    chs.points = points;
                    chs.passed = true;
                    chs.deltaPassed = true;
                    if (kp.Key == TraceCHMMA.chl)
                    {
                        // The visible index range must be stored first, because getYMaxPointOfArea
                        // and PointOfAreaInYRange below work on that range.
                        ch.updateIdxOfArea(minIdx, maxIdx);
                        foreach (Mark mk in _marks)
                        {
                            setupMarkInterval(mk, ch, chIdx, minIdx, maxIdx);
                        }

                        // The comparison is strict: a maximum exactly equal to limitValue fails.
                        chs.passed = ch.getYMaxPointOfArea().Y < limitValue;
                        if (limitDelta > 0.75f)
                        {
                            // The band is widened by 0.00125 on each side, so points at the exact
                            // limits still pass.
                            chs.deltaPassed = ch.PointOfAreaInYRange(
                                limitValue - limitDelta - 0.00125f,
                                limitValue + limitDelta + 0.00125f);
                        }
                    }
                    chss.Add(chs);
                }
                else if (points.Length > 1)
                {
                    if (cs.isCurveFitting && points.Length < curveFittingCount)
                        g.DrawCurve(pn, points);
                    else
                        g.DrawLines(pn, points);
                }
            }
        }

        /// <summary>
        /// For each visible mark: draws its box when shapeVisible and stores the box for hit
        /// testing, collects the nearest point per linked channel within that channel's recorded
        /// interval, and asks _genMarkLabel for the text. Marks drawn as boxes split the text into
        /// three lines inside the box; the others print it as a line of text stacked down from the
        /// plot's top-left.
        /// </summary>
        private void drawMarksLabel(Graphics g, RectangleF recf)
        {
            Mark mk;
            Interval xinterval;
            List<PointF> ps;
            string str = "";
            MarkInfo mif = null;
            PointF basePoint = recf.Location;
            PointF rPoint = new PointF(float.MinValue, float.MinValue);
            PointF dPoint = rPoint;
            ChnlStyle cs = new ChnlStyle();
            int i, minIdx, maxIdx, xIdx;
            float xdis, curdis;
            GraphicsPath path = null;
            for (int k = 0; k < _marks.Count; k++)//draw markers on grid
            {
                mk = _marks[k];

                if (!mk.visible)
                { continue; }

                PointF q;
                if (mk.shapeVisible)
                {
                    // A visible mark must be linked to at least one channel, because the first
                    // link picks the Area used for conversion.
                    q = w2p(mk.value, mk.chIdxs[0]);
                    // A NaN from w2p skips the box and leaves the previous recf.
                    if (!float.IsNaN(q.X))
                    {
                        mk.recf = drawMarkShape(g, q, recf, out path);
                    }
                }
                mif = new MarkInfo(k, mk.chIdxs[0], mk.markType, mk.delta, mk.deltaVisible);
                foreach (int idx in mk.chIdxs)
                {
                    if (mk.chInts.TryGetValue(idx, out xinterval))
                    {
                        minIdx = (int)Math.Round(xinterval.min);
                        maxIdx = (int)Math.Round(xinterval.max);
                        xIdx = -1;
                        curdis = float.MaxValue;
                        ps = _dataset[idx].points;
                        // A linear scan over the channel's recorded index range finds the point
                        // whose X is closest to the mark.
                        for (i = minIdx; i <= maxIdx; i++)
                        {
                            xdis = Math.Abs(ps[i].X - mk.value.X);
                            if (xdis < curdis)
                            {
                                curdis = xdis;
                                xIdx = i;
                            }
                        }
                        if (xIdx >= 0)
                        {
                            mif.MarkValues.Add(idx, ps[xIdx]);
                        }
                    }
                }
                // Without values or a label callback, the mark keeps only its box.
                if (mif.MarkValues.Count <= 0 || _genMarkLabel == null)
                { continue; }
                str = _genMarkLabel(mif);
                if (string.IsNullOrEmpty(str))
                { continue; }

                cs = getChnlStyle(mk.chIdxs[0]);
                // A label containing "max" in any letter case is drawn as plain text, with a flag
                // when peakShapeFlag is set, instead of in a box.
                bool isMaxMark = str.ToLower().IndexOf("max") >= 0;
                if (mk.shapeVisible && !isMaxMark)
                {
                    Color bc = Color.FromArgb(80, cs.color);
                    g.FillPath(new SolidBrush(bc), path);
                    Brush br = new SolidBrush(_xlbl.foreColor);
                    g.DrawPath(new Pen(br), path);
                    // The boxed layout expects "title: first, second", optionally followed by
                    // "@title: first, second" for the delta; the text must contain ':' and, after
                    // it, ',' for the Substring calls to succeed.
                    int firstIdx = str.IndexOf(':');
                    string ylabel = str.Substring(0, firstIdx);
                    SizeF labelSize = g.MeasureString(str, _markLabelfont);
                    // The three label lines are centred vertically in the box: (box height - 3
                    // line heights) / 2 from its top.
                    PointF labelLocation = new PointF(mk.recf.X,
                        mk.recf.Y + (mk.recf.Height - labelSize.Height * 3) / 2);
                    // The active mark's title is drawn in markNOColor, which marks it out from the
                    // others.
                    if (k == activeMarkIdx)
                    {
                        g.DrawString(ylabel, _markLabelfont, new SolidBrush(_markNOColor), labelLocation);
                    }
                    else
                    {
                        g.DrawString(ylabel, _markLabelfont, br, labelLocation);
                    }

                    int secondIdx = str.IndexOf(',');
                    int deltaIdx = str.IndexOf('@');
                    // An '@' after position 0 starts the delta part; without one, the second value
                    // runs to the end of the text.
                    bool isHasDelta = deltaIdx > 0;
                    deltaIdx = isHasDelta ? deltaIdx : str.Length;
                    ylabel = str.Substring(firstIdx + 1, secondIdx - firstIdx - 1).Trim();
                    g.DrawString(ylabel, _markLabelfont, br, new PointF(labelLocation.X, labelLocation.Y + labelSize.Height));
                    ylabel = str.Substring(secondIdx + 1, deltaIdx - secondIdx - 1).Trim();
                    g.DrawString(ylabel, _markLabelfont, br, new PointF(labelLocation.X, labelLocation.Y + labelSize.Height * 2));

                    // The delta box is drawn only when setupMarkInterval found a point at value +
                    // delta; it uses a much lighter fill, alpha 15.
                    if (isHasDelta && mk.deltaFound)
                    {
                        PointF mkPoint = new PointF(mk.value.X + mk.delta.X, mk.value.Y + mk.delta.Y);
                        q = w2p(mkPoint, mk.chIdxs[0]);
                        if (!float.IsNaN(q.X))
                        {
                            mk.drecf = drawMarkShape(g, q, recf, out path);
                            bc = Color.FromArgb(15, cs.color);
                            g.FillPath(new SolidBrush(bc), path);
                            g.DrawPath(new Pen(br), path);
                        }

                        // The delta labels are placed by drecf, which keeps its previous value if
                        // this paint's conversion gave NaN.
                        PointF deltaLabelLocation = new PointF(mk.drecf.X,
                            mk.drecf.Y + (mk.drecf.Height - labelSize.Height * 3) / 2); ;
                        ylabel = str.Substring(deltaIdx + 1, str.Length - deltaIdx - 1).Trim();
                        firstIdx = ylabel.IndexOf(':');
                        secondIdx = ylabel.IndexOf(',');
                        g.DrawString(ylabel.Substring(0, firstIdx), _markLabelfont, br, new PointF(deltaLabelLocation.X, deltaLabelLocation.Y));
                        g.DrawString(ylabel.Substring(firstIdx + 1, secondIdx - firstIdx - 1).Trim(), _markLabelfont, br, new PointF(deltaLabelLocation.X, deltaLabelLocation.Y + labelSize.Height));
                        g.DrawString(ylabel.Substring(secondIdx + 1, ylabel.Length - secondIdx - 1).Trim(), _markLabelfont, br, new PointF(deltaLabelLocation.X, deltaLabelLocation.Y + labelSize.Height * 2));
                    }
                }
                else
                {
                    // basePoint advances before each draw, so the first text line sits 1.5 line
                    // heights below the plot's top and each further label goes 1.5 lines lower.
                    basePoint.Y = basePoint.Y + g.MeasureString(str, _markLabelfont).Height * 1.5f;
                    g.DrawString(str, _markLabelfont, new SolidBrush(mk.isPeakType ? cs.color : _markColor), basePoint);
                    if (isMaxMark && peakShapeFlag)
                    {
                        drawPeakShape(g, mk.location, recf, out path);
                        // Anti-aliasing is switched on only for the flag fill and then restored,
                        // so the curves keep the default mode.
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.FillPath(new SolidBrush(cs.color), path);
                        g.SmoothingMode = SmoothingMode.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Draws FAIL in red or PASS in lime at the plot's top edge, right-aligned to the grid
        /// layer's right edge.
        /// </summary>
        private void drawPASSLabel(Graphics g, RectangleF recf, bool pass)
        {
            string str= "FAIL";
            Color clr = Color.Red;
            PointF loc = recf.Location;
            if (pass)
            {
                str = "PASS";
                clr = Color.Lime;
            }

            loc.X = _grid.location.X + _grid.size.Width - g.MeasureString(str, limitLabelFont).Width;
            g.DrawString(str, limitLabelFont, new SolidBrush(clr), loc);
        }

        /// <summary>
        /// Each limit line spans the active area's full world x range, from xint.min - xshift to
        /// xint.max - xshift, converted through the active channel's Area. Its label is
        /// right-aligned just above the line's right end, with a 1-pixel gap. In band mode the
        /// upper line is drawn first.
        /// </summary>
        private void drawLimit(Graphics g, RectangleF recf)
        {
            List<float> vs = new List<float>();
            if (limitDelta > 0.75f)
            {
                vs.Add(limitValue + limitDelta);
                vs.Add(limitValue - limitDelta);
            }
            else
            {
                vs.Add(limitValue);
            }
            float v;
            PointF pb, pe, page;
            foreach (float f in vs)
            {
                v = f;
                pb = new PointF(area.xint.min - area.xshift, v);
                pe = new PointF(area.xint.max - area.xshift, v);
                page = w2p(pe, activeChIdx);
                g.DrawLine(new Pen(new SolidBrush(limitColor)),
                    w2p(pb, activeChIdx), page);
                if (_genLimitLabel != null)
                {
                    string str = _genLimitLabel(v);
                    if (!string.IsNullOrEmpty(str))
                    {
                        SizeF s = g.MeasureString(str, limitValueFont);
                        page.X -= s.Width;
                        page.Y -= s.Height + 1;
                        g.DrawString(str, limitValueFont, new SolidBrush(limitColor), page);
                    }
                }
            }
        }

        /// <summary>
        /// Stacks the non-empty memos upward from the bottom of the grid content: each one is
        /// placed one sample line height plus 4 pixels above the last. Empty strings take no space.
        /// </summary>
        private void drawMemos(Graphics g, RectangleF recf)
        {
            float fromX = _grid.recContent.X;
            float fromY = _grid.recContent.Y + _grid.recContent.Height;
            string str="demo";
            SizeF sz;
            SizeF memoHeight = g.MeasureString(str, memosFont);
            SolidBrush sb = new SolidBrush(memosColor);
            int iMemoDelta = 4;
            foreach (string s in memos)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                fromY -= memoHeight.Height + iMemoDelta;
                sz = g.MeasureString(s, memosFont);
                g.DrawString(s, memosFont, sb, new PointF(fromX, fromY));
            }
        }

        /// <summary>
        /// Builds the rounded label box that hangs base_h pixels below location, 120 wide and 80
        /// tall, and returns its inner text area, inset 10 pixels horizontally. Near the left or
        /// right plot edge, the box extends away from that edge and has no pointer; otherwise it is
        /// centred, with a small pointer at the top. For location (200, 100) in the centred case,
        /// the box spans x 140 to 260 and y 116 to 196, and the result is (150, 116, 100, 80).
        /// </summary>
        private RectangleF drawMarkShape(Graphics g, PointF location,
            RectangleF axesRecf, out GraphicsPath gp)
        {
            int base_h = 16;//positon away from the base
            int base_w = 60;//half width of marker box
            int delta_width = 40;//half height of marker box
            int delta_height = 20;//size of the rounded corner
            int delta_head = 16;//width of the pointer

            RectangleF recf;
            RectangleF arcRecf = new RectangleF(location.X - base_w, location.Y + base_h, base_w * 2, delta_width * 2);
            // The box counts as out when its unclipped left edge, location.X - 60, is at or past
            // the plot's left edge, or its right edge, location.X + 60, passes the right edge.
            bool isLeftOut = arcRecf.X <= axesRecf.X;
            bool isRightOut = arcRecf.X + arcRecf.Width > axesRecf.X + axesRecf.Width;
            // From here, arcRecf is reused as the 20 by 20 square for each rounded corner.
            arcRecf.Width = delta_height;
            arcRecf.Height = delta_height;
            gp = new GraphicsPath();
            PointF[] pPoly;
            if (isLeftOut)
            {//marker beyond the left boundary of grid
                // The 2-pixel inset keeps the box's straight side off the clip edge.
                location.X += 2;
                pPoly = new PointF[3];
                pPoly[0].X = location.X;
                pPoly[0].Y = location.Y + delta_width * 2 - delta_height / 2;
                pPoly[1].X = location.X;
                pPoly[1].Y = location.Y + base_h;
                pPoly[2].X = location.X + base_w * 2 - delta_height;
                pPoly[2].Y = location.Y + base_h;
                gp.AddLines(pPoly);
                arcRecf.X = location.X + base_w * 2 - delta_height;
                arcRecf.Y = location.Y + base_h;
                gp.AddArc(arcRecf, 270, 90);
                pPoly = new PointF[3];
                pPoly[0].X = location.X + base_w * 2;
                pPoly[0].Y = location.Y + base_h + delta_height / 2;
                pPoly[1].X = location.X + base_w * 2;
                pPoly[1].Y = location.Y + base_h + delta_width * 2;
                pPoly[2].X = location.X + delta_height / 2;
                pPoly[2].Y = location.Y + base_h + delta_width * 2;
                gp.AddLines(pPoly);
                arcRecf.X = location.X;
                arcRecf.Y = location.Y + delta_width * 2 + base_h - delta_height;
                gp.AddArc(arcRecf, 90, 90);
                gp.AddLine(arcRecf.X, location.Y + base_h, arcRecf.X, arcRecf.Y - delta_height / 2);
                recf = new RectangleF(location.X + delta_height / 2, location.Y + base_h, base_w * 2 - delta_height, delta_width * 2);
            }
            else if (isRightOut)
            {//marker beyond the right boundary of grid
                location.X -= 2;
                pPoly = new PointF[3];
                pPoly[0].X = location.X - base_w * 2 + delta_height / 2;
                pPoly[0].Y = location.Y + base_h;
                pPoly[1].X = location.X;
                pPoly[1].Y = location.Y + base_h;
                pPoly[2].X = location.X;
                pPoly[2].Y = location.Y + base_h + delta_width * 2 - delta_height / 2;
                gp.AddLines(pPoly);
                arcRecf.X = location.X - delta_height;
                arcRecf.Y = location.Y + delta_width * 2 + base_h - delta_height;
                gp.AddArc(arcRecf, 0, 90);
                pPoly = new PointF[3];
                pPoly[0].X = location.X - delta_height;
                pPoly[0].Y = location.Y + base_h + delta_width * 2;
                pPoly[1].X = location.X - base_w * 2;
                pPoly[1].Y = location.Y + base_h + delta_width * 2;
                pPoly[2].X = location.X - base_w * 2;
                pPoly[2].Y = location.Y + base_h + delta_height;
                gp.AddLines(pPoly);
                arcRecf.X = location.X - base_w * 2;
                arcRecf.Y = location.Y + base_h;
                gp.AddArc(arcRecf, 180, 90);
                recf = new RectangleF(location.X - base_w * 2 + delta_height / 2, location.Y + base_h, base_w * 2 - delta_height, delta_width * 2);
            }
            else
            {
                // The centred case traces the top-left corner, the pointer, then the other three
                // corners; closing the figure is left to the fill and draw calls.
                gp.AddArc(arcRecf, 180, 90);
                pPoly = new PointF[3];
                pPoly[0].X = location.X - delta_head / 2;
                pPoly[0].Y = location.Y + base_h;
                pPoly[1].X = location.X;
                pPoly[1].Y = location.Y + base_h - delta_head / 2;
                pPoly[2].X = location.X + delta_head / 2;
                pPoly[2].Y = location.Y + base_h;
                gp.AddLines(pPoly);
                arcRecf.X = location.X + base_w - delta_height;
                arcRecf.Y = location.Y + base_h;
                gp.AddArc(arcRecf, 270, 90);
                arcRecf.X = location.X + base_w - delta_height;
                arcRecf.Y = location.Y + delta_width * 2 + base_h - delta_height;
                gp.AddArc(arcRecf, 0, 90);
                arcRecf.X = location.X - base_w;
                arcRecf.Y = location.Y + delta_width * 2 + base_h - delta_height;
                gp.AddArc(arcRecf, 90, 90);
                gp.AddLine(arcRecf.X, location.Y + base_h + delta_height / 2, arcRecf.X, arcRecf.Y - delta_height / 2);
                recf = new RectangleF(location.X - base_w + delta_height / 2, location.Y + base_h, base_w * 2 - delta_height, delta_width * 2);
            }
            return recf;
        }

        /// <summary>
        /// Builds a seven-point flag whose staff rises 40 pixels from 8 pixels above location. It
        /// opens to the left when there are 23 pixels of room inside the plot, and otherwise
        /// mirrors to the right. For location (200, 100), the left variant spans x 178 to 201 and y
        /// 52 to 92 and returns (178, 52, 23, 40).
        /// </summary>
        private RectangleF drawPeakShape(Graphics g, PointF location,
            RectangleF axesRecf, out GraphicsPath gp)
        {
            int base_h = 8;//positon away from the base
            int base_w = 23;//width of marker box
            int delta_width = 40;
            int m_delta = 4;

            location.Y -= base_h;
            PointF[] pPoly = new PointF[7];

            RectangleF recf;
            gp = new GraphicsPath();
            if (location.X - base_w >= axesRecf.X)
            {
                pPoly[0].X = location.X + 1;
                pPoly[0].Y = location.Y;
                pPoly[1].X = pPoly[0].X - m_delta;
                pPoly[1].Y = pPoly[0].Y;
                pPoly[2].X = pPoly[1].X;
                // The integer maths gives the notch heights: 40 × 3 / 8 = 15 and 40 × 7 / 8 = 35.
                pPoly[2].Y = pPoly[1].Y - delta_width * 3 / 8;
                pPoly[3].X = pPoly[2].X - base_w + m_delta;
                pPoly[3].Y = pPoly[2].Y;
                pPoly[4].X = pPoly[1].X;
                pPoly[4].Y = pPoly[1].Y - delta_width * 7 / 8;
                pPoly[5].X = pPoly[0].X;
                pPoly[5].Y = pPoly[0].Y - delta_width;
                pPoly[6] = pPoly[0];
                gp.AddLines(pPoly);
                recf = new RectangleF(pPoly[0].X - base_w, pPoly[0].Y - delta_width, base_w, delta_width);
            }
            else
            {
                pPoly[0].X = location.X - 1;
                pPoly[0].Y = location.Y;
                pPoly[1].X = pPoly[0].X;
                pPoly[1].Y = pPoly[0].Y - delta_width;
                pPoly[2].X = pPoly[1].X + m_delta;
                pPoly[2].Y = pPoly[1].Y;
                pPoly[3].X = pPoly[0].X + base_w;
                pPoly[3].Y = pPoly[0].Y - delta_width * 3 / 8;
                pPoly[4].X = pPoly[0].X + m_delta;
                pPoly[4].Y = pPoly[3].Y;
                pPoly[5].X = pPoly[4].X;
                pPoly[5].Y = pPoly[0].Y;
                pPoly[6] = pPoly[0];
                gp.AddLines(pPoly);
                recf = new RectangleF(pPoly[1].X, pPoly[1].Y, base_w, delta_width);
            }
            return recf;
        }

        //path is the area that marker occpy
        private RectangleF makeMarkPolygon(PointF[] p, float x, RectangleF recf)
        {
            bool isForward = false;
            float delta_width = 16.0f;
            float delta_height = 8.0f;
            float delta_ball = 6.0f;
            p[0].X = x; p[0].Y = recf.Y;
            p[1].X = p[0].X;
            p[1].Y = p[0].Y + recf.Height - 22.0f;
            p[2].X = p[1].X - delta_height;
            p[2].Y = p[1].Y + delta_ball;

            // Near the left edge, the square is moved to the right of the stem.
            if (p[2].X <= recf.X)
            {//marker beyond the left boundary of gird
                p[0].X = p[0].X + 0.5f;
                p[1].X = p[0].X;
                p[2].X = p[1].X + delta_width - 1;
                p[2].Y = p[1].Y + delta_ball;
                p[3].X = p[2].X;
                p[3].Y = p[2].Y + delta_width;
                p[4].X = p[3].X - delta_width;
                p[4].Y = p[3].Y;
                p[5].X = p[4].X;
                p[5].Y = p[4].Y - delta_width;
                p[6].X = p[1].X - 1;
                p[6].Y = p[1].Y;
            }
            else if (p[2].X + delta_width >= recf.X + recf.Width)
            {//marker beyond the right boundary of gird
                p[0].X = p[0].X - 0.5f;
                p[1].X = p[0].X;
                p[2].X = p[1].X + 0.5f;
                p[2].Y = p[1].Y + delta_ball;
                p[3].X = p[2].X;
                p[3].Y = p[2].Y + delta_width;
                p[4].X = p[3].X - delta_width;
                p[4].Y = p[3].Y;
                p[5].X = p[4].X;
                p[5].Y = p[4].Y - delta_width;
                p[6].X = p[1].X + 0.5f;
                p[6].Y = p[1].Y;
            }
            else
            {
                p[3].X = p[2].X;
                p[3].Y = p[2].Y + delta_width;
                p[4].X = p[3].X + delta_width;
                p[4].Y = p[3].Y;
                p[5].X = p[4].X;
                p[5].Y = p[4].Y - delta_width;
                p[6].X = p[1].X;
                p[6].Y = p[1].Y;
                isForward = true;
            }
            if (isForward)
                return new RectangleF(p[2].X, p[2].Y, delta_width, delta_width);
            else
                return new RectangleF(p[5].X, p[5].Y, delta_width, delta_width);
        }

        private Dictionary<int, MChannel> _dataset;
        internal Dictionary<int, MChannel> dataset
        {
            get { return _dataset; }
        }
        /// <summary>
        /// Empties the previously held dictionary object, then adopts value and rebuilds the areas
        /// from scratch, which also discards all scroll offsets. With three channels, isOneArea
        /// false creates three Areas, and true creates one Area that getArea shares with every
        /// channel.
        /// </summary>
        internal void setDataset(Dictionary<int, MChannel> value, bool isOneArea)
        {
            if (_dataset != null)
            {
                _dataset.Clear();
            }
            _dataset = value;
            if (_areas == null)
            {
                _areas = new List<Area>();
            }
            _areas.Clear();
            if (isOneArea)
            {
                _areas.Add(new Area(XSTART, XSTOP, YSTART, YSTOP));
            }
            else
            {
                for (int i = 0; i < _dataset.Count; i++)
                {
                    _areas.Add(new Area(XSTART, XSTOP, YSTART, YSTOP));
                }
            }
        }

        private int _activeChnlIdx;
        /// <summary>
        /// Out-of-range values are ignored; the setter needs _dataset, so it must not be used
        /// before setDataset.
        /// </summary>
        internal int activeChIdx
        {
            get { return _activeChnlIdx; }
            set { if (value >= 0 && value < _dataset.Count) _activeChnlIdx = value; }
        }
        /// <summary>
        /// Null before setDataset; afterwards it looks up the dictionary by the active index as a
        /// key.
        /// </summary>
        internal MChannel activeChnl
        {
            get { if (_dataset == null) return null; else return _dataset[_activeChnlIdx]; }
        }

        /// <summary>
        /// Trace keys drawn immediately by drawOneChnlCurve, beneath the other traces, and never
        /// subject to pass/fail.
        /// </summary>
        List<TraceCHMMA> chmmas = new List<TraceCHMMA>{
            TraceCHMMA.his0, TraceCHMMA.his1, TraceCHMMA.his2, TraceCHMMA.his3, TraceCHMMA.his4,
            TraceCHMMA.his5, TraceCHMMA.his6, TraceCHMMA.his7, TraceCHMMA.his8, TraceCHMMA.his9,
            TraceCHMMA.his10, TraceCHMMA.his11
        };
        /// <summary>
        /// Traces with fewer points than this are drawn as smoothed curves when their style asks
        /// for curve fitting.
        /// </summary>
        internal int curveFittingCount = 500;
        /// <summary>
        /// When false, marks whose label contains "max" are drawn as text without the flag.
        /// </summary>
        internal bool peakShapeFlag = true;
        /// <summary>
        /// Draws one icon per page point when the style asks for icons. Hollow variants fill with
        /// the grid's background and outline with the curve pen; solid variants fill with the style
        /// colour. A style not listed draws nothing.
        /// </summary>
        private void drawCurvesIcon(PointF[] points, 
            ChnlStyle chnlStyle, Graphics graphics, Pen pen)
        {
            if (chnlStyle.isDrawIcon)
            {
                switch (chnlStyle.curveIconStyle)
                {
                    case CurveIconStyle.cisHollowCircle:
                        drawHollowCircle(points, graphics, pen, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.cisSolidCircle:
                        drawSolidCircle(points, graphics, chnlStyle.color, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.cisHollowDiamond:
                        drawHollowDiamond(points, graphics, pen, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.cisSolidDiamond:
                        drawSolidDiamond(points, graphics, chnlStyle.color, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.cisHollowSquare:
                        drawHollowSquare(points, graphics, pen, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.cisSolidSquare:
                        drawSolidSquare(points, graphics, chnlStyle.color, chnlStyle.iconSize);
                        break;
                    case CurveIconStyle.FILLEDTRIANGLE:
                        drawSolidTriangle(points, graphics, chnlStyle.color, chnlStyle.iconSize, -1);
                        break;
                    case CurveIconStyle.FILLEDTRIANGLE_INVERTED:
                        drawSolidTriangle(points, graphics, chnlStyle.color, chnlStyle.iconSize, 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Squares of the icon size centred on each point.
        /// </summary>
        private void drawSolidSquare(PointF[] points, Graphics g, Color color, SizeF size)
        {
            RectangleF rf = new RectangleF(0, 0, size.Width, size.Height);
            float x = -size.Width / 2;
            float y = -size.Height / 2;
            Brush b = new SolidBrush(color);
            for (int i = 0; i < points.Length; i++)
            {
                rf.X = points[i].X + x;
                rf.Y = points[i].Y + y;
                g.FillRectangle(b, rf);
            }
        }

        /// <summary>
        /// Background-filled squares with an outline, which hide the curve line under each icon.
        /// </summary>
        private void drawHollowSquare(PointF[] points, Graphics g, Pen pen, SizeF size)
        {
            float x = -size.Width / 2;
            float y = -size.Height / 2;
            Brush b = new SolidBrush(_grid.bkgrndColor);
            for (int i = 0; i < points.Length; i++)
            {
                g.FillRectangle(b, points[i].X + x, points[i].Y + y, size.Width, size.Height);
                g.DrawRectangle(pen, points[i].X + x, points[i].Y + y, size.Width, size.Height);
            }
        }

        // apex: -1 points the triangle up, 1 points it down
        private void drawSolidTriangle(PointF[] points, Graphics g, Color color, SizeF size, int apex)
        {
            // With apex -1, hh is negative, so the tip is above the point: for size 8 by 8 at
            // (100, 100) the tip is (100, 96) and the base runs from (96, 104) to (104, 104).
            PointF[] p = new PointF[3];
            Brush b = new SolidBrush(color);
            float hw = size.Width / 2;
            float hh = size.Height / 2 * apex;
            for (int i = 0; i < points.Length; i++)
            {
                p[0] = new PointF(points[i].X, points[i].Y + hh);
                p[1] = new PointF(points[i].X - hw, points[i].Y - hh);
                p[2] = new PointF(points[i].X + hw, points[i].Y - hh);
                g.FillPolygon(b, p);
            }
        }

        /// <summary>
        /// The half-diagonal is half the hypotenuse of the icon size, so a 6 by 8 size gives a
        /// diamond reaching 5 pixels from the centre, wider than the 6-pixel width.
        /// </summary>
        private void drawSolidDiamond(PointF[] points, Graphics g, Color color, SizeF size)
        {
            PointF[] p = new PointF[5];
            Brush b = new SolidBrush(color);
            float d = (float)Math.Sqrt(size.Width * size.Width + size.Height * size.Height);
            float delta = d * 0.5f;
            for (int i = 0; i < points.Length; i++)
            {
                p[0].X = points[i].X;
                p[0].Y = points[i].Y - delta;
                p[1].X = points[i].X + delta;
                p[1].Y = points[i].Y;
                p[2].X = points[i].X;
                p[2].Y = points[i].Y + delta;
                p[3].X = points[i].X - delta;
                p[3].Y = points[i].Y;
                p[4] = p[0];
                g.FillPolygon(b, p);
            }
        }

        /// <summary>
        /// Same diamond geometry as drawSolidDiamond, but filled with the grid's background and
        /// outlined with the curve pen.
        /// </summary>
        private void drawHollowDiamond(PointF[] points, Graphics g, Pen pen, SizeF size)
        {
            PointF[] p = new PointF[5];
            float d = (float)Math.Sqrt(size.Width * size.Width + size.Height * size.Height);
            float delta = d * 0.5f;
            Brush b = new SolidBrush(_grid.bkgrndColor);
            for (int i = 0; i < points.Length; i++)
            {
                p[0].X = points[i].X;
                p[0].Y = points[i].Y - delta;
                p[1].X = points[i].X + delta;
                p[1].Y = points[i].Y;
                p[2].X = points[i].X;
                p[2].Y = points[i].Y + delta;
                p[3].X = points[i].X - delta;
                p[3].Y = points[i].Y;
                p[4] = p[0];
                g.FillPolygon(b, p);
                g.DrawPolygon(pen, p);
            }
        }

        /// <summary>
        /// Ellipses whose bounding box is the icon size, centred on each point.
        /// </summary>
        private void drawSolidCircle(PointF[] points, Graphics g, Color color, SizeF size)
        {
            float dx = size.Width / 2;
            float dy = size.Height / 2;
            RectangleF rfd = new RectangleF(-dx, -dy, size.Width, size.Height);
            RectangleF rf = new RectangleF(0, 0, size.Width, size.Height);
            Brush b = new SolidBrush(color);
            for (int i = 0; i < points.Length; i++)
            {
                rf.X = rfd.X + points[i].X;
                rf.Y = rfd.Y + points[i].Y;
                g.FillEllipse(b, rf);
            }
        }

        /// <summary>
        /// Background-filled ellipses with a pen outline, centred like the solid ones.
        /// </summary>
        private void drawHollowCircle(PointF[] points, Graphics g, Pen pen, SizeF size)
        {
            float dx = size.Width / 2;
            float dy = size.Height / 2;
            RectangleF rfd = new RectangleF(-dx, -dy, size.Width, size.Height);
            RectangleF rf = new RectangleF(0, 0, size.Width, size.Height);
            Brush b = new SolidBrush(_grid.bkgrndColor);
            for (int i = 0; i < points.Length; i++)
            {
                rf.X = rfd.X + points[i].X;
                rf.Y = rfd.Y + points[i].Y;
                g.FillEllipse(b, rf);
                g.DrawEllipse(pen, rf);
            }
        }
    }
}
