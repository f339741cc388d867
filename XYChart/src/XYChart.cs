/*
 * Runs a Windows Forms chart control that draws into an off-screen chart bitmap and copies it to
 * the screen, together with the axis-label, title and marker-label helpers it uses. A left drag
 * moves a marker or draws a zoom rectangle, with zoom-in on release. A right drag ends with swap
 * and scale calls on release, and a double-click adds or removes a marker or restores the zoom.
 * Each input path updates _chart, has it redraw, then calls Invalidate so that OnPaint copies the
 * result. Public methods create, find, show and clear blocks in a 1-based 10 by 10 grid and set
 * marker, memo and channel styles. AxesArea.NewAxesLabels rebuilds or shifts the tick labels when
 * the view pans.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace XYChart
{
    public partial class XYChart : UserControl
    {
        public string WhoAmI { get { return "XY Chart, Created by VeldaTia."; } }

        public delegate void ChnlActivated(string chnlName);
        /// <summary>
        /// Callback slot filled only through SetChnlActivatedHandler; it stays null until a handler
        /// is set.
        /// </summary>
        internal ChnlActivated ChnlActivatedHandler;

        public delegate void MaxChnlPointTexts(List<BlocChnlPoint> points);
        /// <summary>
        /// Callback slot filled only through SetMaxesFiller.
        /// </summary>
        internal MaxChnlPointTexts MaxesFiller;

        /// <summary>
        /// Set while a right drag is in progress and cleared on right release.
        /// </summary>
        internal bool rmMoving;
        internal bool lmMoving;
        /// <summary>
        /// Last left-drag position. OnMouseMove uses it to compute the per-event movement, and
        /// OnMouseUp resets it to (-1,-1).
        /// </summary>
        internal Point lmMove;
        /// <summary>
        /// Left-press point. It is the fixed corner of the zoom rectangle and the hit point for
        /// double-click handling.
        /// </summary>
        internal Point lmMove0;
        internal Point rmMove;
        internal Point rmMove0;
        bool _lmDown;
        bool _rmDown;
        /// <summary>
        /// True when the last left release inside the grid did not zoom in. A later double-click
        /// away from any point then restores the original zoom.
        /// </summary>
        bool _lmZoom0;

        XYChartBitmap _chart;
        /// <summary>
        /// Added to Y values and the y start only when callers ask for the "dbc" unit. It starts at
        /// zero.
        /// </summary>
        internal double yOffsetOfMarkers;

        private IContainer components = null;

        public XYChart()
        {
            InitializeComponent();
            yOffsetOfMarkers = 0.0;
            // _chart is created after InitializeComponent. The Resize call here builds the first
            // bitmap, which OnResize could not do while _chart was still null.
            _chart = new XYChartBitmap(this);
            _chart.Resize();
        }

        #region override events
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Painting only copies the invalidated part of the prebuilt bitmap. All drawing
            // happens earlier, in _chart.Resize or _chart.RedrawIfMouseOps.
            _chart.CopyImage(e.Graphics, e.ClipRectangle, e.ClipRectangle);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The bitmap is not rebuilt while either side is 200 pixels or less, so a very small
            // control keeps its previous image.
            if (Size.Height <= 200 || Size.Width <= 200) return;
            // InitializeComponent sets Size before _chart is assigned, which raises OnResize with
            // _chart still null.
            if (_chart != null )
            {
                SizeChangedRedrawUI();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Visible) return;
            // The press counts only when Left is the sole button. The XOR leaves no bits only when
            // e.Button equals Left exactly, so Left plus Right sets neither flag.
            _lmDown = ((e.Button & MouseButtons.Left) == MouseButtons.Left) && ((e.Button ^ MouseButtons.Left) == 0);
            _rmDown = ((e.Button & MouseButtons.Right) == MouseButtons.Right) && ((e.Button ^ MouseButtons.Right) == 0);
            if (_lmDown)
            {
                lmMoving = false;
                lmMove = e.Location;
                lmMove0 = e.Location;
                // _chart is given the press point so it can check whether a marker is being
                // grabbed; TryMouseMoveMarker later moves it.
                _chart.BeginMarkerMove(lmMove0);
            }
            else if(_rmDown)
            {
                rmMove0 = e.Location;
                _chart.ResetSwaps();
                // Right drag starts by clearing earlier swap state and recording the press point.
                // The release point is recorded in OnMouseUp.
                _chart.SetSwaps(e.Location);
            }
            // Every press resets the zoom state in _chart, whichever button was used.
            _chart.ResetZoom();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Visible) return;
            if (_lmDown)
            {
                // The movement is the change since the previous move event, not since the press.
                // From (100,50) to (104,47) it gives xmvment 4 and ymvment -3.
                _chart.ymvment = e.Location.Y - lmMove.Y;
                _chart.xmvment = e.Location.X - lmMove.X;
                lmMoving = true;
                lmMove = e.Location;
                // If a marker is being dragged, the move goes to the marker. Otherwise the same
                // drag defines a zoom rectangle from the press point to the current point.
                if (_chart.TryMouseMoveMarker(lmMove))
                {
                    SizeNotChangedRedrawUI();
                }
                else
                {
                    _chart.SetZoomArea(lmMove0, lmMove);
                    SizeNotChangedRedrawUI();
                }
            }
            else if (_rmDown)
            {
                rmMoving = true;
                rmMove = e.Location;
                SizeNotChangedRedrawUI();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!Visible) return;
            // Uses the same sole-button test as OnMouseDown.
            bool lmUp = ((e.Button & MouseButtons.Left) == MouseButtons.Left) && ((e.Button ^ MouseButtons.Left) == 0);
            bool rmUp = ((e.Button & MouseButtons.Right) == MouseButtons.Right) && ((e.Button ^ MouseButtons.Right) == 0);
            if (lmUp)
            {
                _lmDown = false;
                lmMoving = false;
                // Ending a marker drag takes priority. A zoom or span-bar action is tried only
                // when no marker was moved and both the press and the release lie inside the grid.
                if (_chart.EndMarkerMove())
                {
                    SizeNotChangedRedrawUI();
                }
                else if (_chart.GridContains(lmMove0) && _chart.GridContains(lmMove))
                {
                    bool redraw = _chart.TryXSpanBar(lmMove);
                    // _lmZoom0 records a release in the grid that did not zoom in. The view is
                    // redrawn if a zoom happened or the span bar changed.
                    _lmZoom0 = !_chart.TryZoomin();
                    if (!_lmZoom0 || redraw) SizeNotChangedRedrawUI();
                }
                else if (_chart.LegendContains(lmMove0) && _chart.LegendContains(lmMove))
                {
                    SizeNotChangedRedrawUI();
                }
                // Resetting both points to (-1,-1) puts them outside the chart until the next
                // press sets them again.
                lmMove0 = new Point(-1, -1);
                lmMove = new Point(-1, -1);
            }
            else if (rmUp)
            {
                _rmDown = false;
                rmMoving = false;
                Cursor = Cursors.Default;
                // The release point completes the swap pair begun at the press. Swap, Scale and
                // SwapScale2Olds then run in that order.
                _chart.SetSwaps(e.Location);
                _chart.Swap();
                _chart.Scale(e.Location);
                _chart.SwapScale2Olds();
                SizeNotChangedRedrawUI();
                rmMove0 = new Point(-1, -1);
                rmMove = new Point(-1, -1);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // Windows Forms raises DoubleClick after the second MouseDown and before its MouseUp,
            // so lmMove0 still holds that press point here. Clicks on the auto-scroll area or the
            // span bar, or outside the grid, are ignored.
            if (_chart.TryXAutoScroll(lmMove0) > 0) return;
            if (_chart.XSpanBarContains(lmMove0)) return;
            if (!_chart.GridContains(lmMove0)) return;

            PointF pointf;
            int cellidx, chidx, pointidx;
            // Looks for a data point within 10 pixels of the click. Double-clicking an already
            // marked point removes its marker; otherwise a value marker is added and its block
            // becomes the active marker block.
            if(_chart.TryMark(lmMove0, 10, out pointf, out cellidx, out chidx, out pointidx))
            {
                XYChartBlock cell = _chart.GetChartBlock(cellidx);
                int cnt1 = cell.markers.MarkList.Count;

                int markeridx = cell.markers.Find(cellidx, chidx, pointidx);
                if (markeridx >= 0)
                {
                    cell.markers.Remove(markeridx);
                }
                else
                {
                    cell.markers.Mark(MarkerType.Value, lmMove0, pointf, cellidx, chidx, pointidx);
                    _chart.ActiveMarkerBlock = cell;
                }

                int cnt2 = cell.markers.MarkList.Count;
                // The marker-label strip needs a new layout only when the list goes from empty to
                // non-empty or back. 0→1 and 1→0 give true; 1→2 gives false because the product is
                // not zero.
                cell.markers.relayout = ((cnt1 != cnt2) && (cnt1 * cnt2 == 0));
                SizeNotChangedRedrawUI();
            }
            else
            {
                // No point was hit. A double-click after a release that did not zoom in restores
                // the original zoom.
                if (_lmZoom0)
                {
                    _lmZoom0 = false;
                    _chart.SetZoom0();
                    SizeNotChangedRedrawUI();
                }
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            XYChartBlock bloc = _chart.ActiveMarkerBlock;
            // Without an active marker block, arrow keys act on the first visible block.
            if (bloc == null) bloc = GetVisibleBlock1();
            if (bloc != null)
            {
                bool resize = false;
                // KeyValue 37 and 39 are the Windows virtual-key codes for the arrow keys. Other
                // keys do nothing here.
                if (e.KeyValue == 37) //LEFT
                {
                    resize = bloc.MoveActiveMarkerBy(-1);
                }
                else if (e.KeyValue == 39) //RIGHT
                {
                    resize = bloc.MoveActiveMarkerBy(1);
                }
                // The whole chart is redrawn only when the block reports that the move needs it.
                if (resize) UpdateBlocks();
            }

            base.OnPreviewKeyDown(e);
        }
        #endregion override events

        #region save to image, draw to image.
        public bool Save2Image(Image obj, Rectangle objRec)
        {
            bool rslt = false;
            if (obj != null)
            {
                Graphics gc = Graphics.FromImage(obj);
                // Copies the control's whole client area from the bitmap into objRec on the given
                // image. A null image returns false.
                _chart.CopyImage(gc, objRec, ClientRectangle);
                rslt = true;
            }
            return rslt;
        }

        public bool Draw2Image(Image obj, Color backColor, Color ch1Color, Color ch2Color, DashStyle ch2ds,
            bool titleVisible,
            bool lgndVisible)
        {
            bool rslt = false;
            if (obj != null)
            {
                // Renders afresh with the given colors and visibility, rather than copying the
                // on-screen bitmap.
                _chart.DrawToImage(obj, backColor, ch1Color, ch2Color, ch2ds, titleVisible, lgndVisible, 1, 1);
                rslt = true;
            }
            return rslt;
        }
        #endregion save to image, draw to image.

        #region private redrawUI...
        void SizeChangedRedrawUI()
        {
            // Rebuilds the bitmap for the new size, then invalidates so OnPaint copies it.
            _chart.Resize();
            Invalidate();
        }

        void SizeNotChangedRedrawUI()
        {
            // Redraws without a new size after mouse or keyboard actions.
            _chart.RedrawIfMouseOps();
            Invalidate();
        }
        #endregion private redrawUI...

        #region component layout
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.DoubleBuffered = true;
            this.Margin = new Padding(1);
            this.Name = "XYChart";
            this.Size = new Size(816, 531);
            this.ResumeLayout(false);
        }
        #endregion component layout
    }

    public partial class XYChart : UserControl
    {
        #region interface.
        /// <summary>
        /// Number of blocks created with NewBlock and not yet removed by Clear.
        /// </summary>
        public int BlockCount { get { return _chart.Blocs.Count; } }

        /// <summary>
        /// Backing field for ActiveBlock. NewBlock sets it, and it selects the block used by
        /// PointInArea, MaxYPointInArea and GetAreaWithYOffset.
        /// </summary>
        XYChartBlock m;

        public XYChartBlock ActiveBlock
        {
            get { return m; }
            set { m = value; }
        }
        public XYChartBlock ActiveMarkerBlock { get { return _chart.ActiveMarkerBlock; } }

        public XYChartBlock NewBlock(int col, int row, int colSpan, int rowSpan)
        {
            // The default name joins column and row, so col 2, row 3 gives "block23".
            string b = string.Format("block{0}{1}", col, row);
            XYChartBlock rs = NewBlock(b, col, row, colSpan, rowSpan);
            ActiveBlock = rs;
            return rs;
        }
        public XYChartBlock NewBlock(string blocName,int col,int row,int colSpan,int rowSpan)
        {
            // The grid is 1-based with at most 10 columns and 10 rows. Out-of-range input returns
            // null and adds nothing.
            if (col < 1 || col > 10 || row < 1 || row > 10) return null;
            int maxCol = col + colSpan - 1;
            int maxRow = row + rowSpan - 1;
            // The span must keep the block inside the grid. Col 9 with colSpan 2 ends at column 10
            // and is accepted; colSpan 3 ends at 11 and is rejected. A span of 0 or less gives
            // maxCol < col and is rejected.
            if (maxCol < col || maxCol > 10 || maxRow < row || maxRow > 10) return null;

            XYChartBlock bloc = new XYChartBlock(this);
            bloc.col = col;
            bloc.row = row;
            bloc.colSpan = colSpan;
            bloc.rowSpan = rowSpan;
            bloc.title.title = blocName;
            bloc.BlockName = blocName;
            bloc.CellToCell0();
            // Blocks are kept in creation order. That order decides GetBlockBy(index) and which
            // block GetVisibleBlock1 returns.
            _chart.Blocs.Add(bloc);
            ActiveBlock = bloc;
            return bloc;
        }
        public void Clear()
        {
            // Each block is cleared before the list is emptied. The active marker block and
            // ActiveBlock are reset too, so neither points at a removed block.
            foreach (XYChartBlock b in _chart.Blocs)
                ClearBlock(b);
            _chart.Blocs.Clear();
            _chart.ActiveMarkerBlock = null;
            ActiveBlock = null;
        }
        public void ClearBlock(XYChartBlock bloc)
        {
            // A block not in the list is ignored. A cleared block stays in the list, and only the
            // active marker block link is dropped.
            if (_chart.Blocs.Contains(bloc))
            {
                bloc.Clear();
                if (_chart.ActiveMarkerBlock == bloc)
                    _chart.ActiveMarkerBlock = null;
            }
        }
        public XYChartBlock GetBlockBy(string blocName)
        {
            // List.Find returns the first block with that name, or null when none matches.
            XYChartBlock rsl = _chart.Blocs.Find(item => item.BlockName == blocName);
            return rsl;
        }
        public XYChartBlock GetBlockBy(int blocIdx)
        {
            // Indexes outside 0..Count-1 return null instead of throwing.
            if (blocIdx >= 0 && blocIdx < _chart.Blocs.Count)
                return _chart.Blocs[blocIdx];
            else
                return null;
        }
        public XYChartBlock GetBlockByTag(int tagValue)
        {
            // Each block's Tag is converted to a string and parsed as an integer. int.Parse throws
            // on a non-numeric string, and a null Tag fails at ToString.
            XYChartBlock rsl = _chart.Blocs.Find(item => int.Parse(item.Tag.ToString()) == tagValue);
            return rsl;
        }
        public void HideAll()
        {
            XYChartBlock it;
            for (int i = 0; i < _chart.Blocs.Count; ++i)
            {
                it = _chart.Blocs[i];
                // Hides every block but removes none. SetVisible shows blocks again one by one.
                it.visible = false;
            }
        }
        public XYChartBlock GetVisibleBlock1()
        {
            for (int i = 0; i < _chart.Blocs.Count; ++i)
            {
                // Returns the first visible block in creation order, or null when all are hidden.
                if (_chart.Blocs[i].visible) return _chart.Blocs[i];
            }
            return null;
        }
        public void SetVisible(XYChartBlock bloc)
        {
            bloc.visible = true;
        }
        public void LayoutBlocks()
        {
            // Writes the resulting column and row counts straight into fields on _chart.
            _chart.LayoutBlocks(out _chart.colCount, out _chart.rowCount);
        }
        public void UpdateBlocks()
        {
            _chart.Redraw();
            Invalidate();
        }
        public void UpdateBlocks(List<XYChartBlock> oldBlocs)
        {
            // Passes the given block list to _chart.Redraws with true, then invalidates so OnPaint
            // copies the result.
            _chart.Redraws(oldBlocs, true);
            Invalidate();
        }

        //for return points in chart area.
        public List<PointF> PointInArea(int chIdx, string unit)
        {
            if (ActiveBlock == null) return new List<PointF>();
            List<PointF> rslt = ActiveBlock.GetChnlBy(chIdx).AreaPoints;
            // The unit check ignores case, so "dBc" and "DBC" both add yOffsetOfMarkers to every
            // Y. Any other unit leaves Y as the block returned it.
            if (unit.ToLower() == "dbc")
            {
                for (int i = 0; i < rslt.Count; ++i)
                    rslt[i] = new PointF(rslt[i].X, (float)(rslt[i].Y + yOffsetOfMarkers));
            }
            return rslt;
        }

        //for return max-y-point in chart area.
        public PointF MaxYPointInArea(int chIdx, string unit)
        {
            // Returns PointF.Empty when no block is active.
            if (ActiveBlock == null) return PointF.Empty;
            PointF rslt = ActiveBlock.GetChnlBy(chIdx).getYMaxPointOfArea();
            if (unit.ToLower() == "dbc")
            {
                rslt.Y = (float)(rslt.Y + yOffsetOfMarkers);
            }
            return rslt;
        }

        //for return x/y min/span in chart area.
        public void GetAreaWithYOffset(out double xstart, out double xspan, out double ystart, out double yspan)
        {
            // These 0/100 spans are returned when no block is active. Only ystart gets the marker
            // offset; xstart and both spans are unchanged.
            xstart = 0.0;
            xspan = 100.0;
            ystart = 0.0;
            yspan = 100.0;
            if (ActiveBlock != null)
            {
                ActiveBlock.GetArea1(out xstart, out xspan, out ystart, out yspan);
                ystart = ystart + yOffsetOfMarkers;
            }
        }
        public void SetYOffsetToMarkers(double offset)
        {
            yOffsetOfMarkers = offset;
        }

        #endregion interface.

        #region modify chart.
        public void SetChnlColor(int chIdx, Color chColor)
        {
            _chart.SetChnlColor(chIdx, chColor);
        }
        public void SetChnlDashStyle(int chIdx, DashStyle val)
        {
            _chart.SetChnlDashStyle(chIdx, val);
        }
        //selector=0: marker background, else: marker border.
        public void SetMarkColor(int selector, Color colorValue)
        {
            // Selector 0 sets the marker background color; any other value sets the border color.
            if (selector == 0)
                _chart.mrkBk = colorValue;
            else
                _chart.mrkLn = colorValue;
        }
        //selector=0: marker-id font, else: marker-text font.
        public void SetMarkFontSize(int selector, int fontSize)
        {
            // Selector 0 resizes the marker-id font; any other value resizes the marker-text font.
            // Family and style are kept and only the size changes.
            if (selector == 0)
                _chart.mrkIdFont = new Font(_chart.mrkIdFont.FontFamily, fontSize, _chart.mrkIdFont.Style);
            else
                _chart.mrkTxtFont = new Font(_chart.mrkTxtFont.FontFamily, fontSize, _chart.mrkTxtFont.Style);
        }
        public void SetMarkIdChar(bool visible)
        {
            // When visible, marker ids get the prefix "m"; otherwise they have no prefix.
            _chart.prefixOfMrkId = (visible ? "m" : "");
        }

        internal Font MarkTextFont { get { return _chart.mrkTxtFont; } }

        public void SetMrkBkCpy2ClpBd(bool visible)
        {
            _chart.mrkBkCpy2ClpBd = visible;
        }
        public void SetMemos(List<string> lines,Font afont,Color color,bool visible=true)
        {
            _chart.memosColor = color;
            _chart.memosVisible = visible;
            if (afont != null)
            {
                // A copy of the given font forced to regular style is stored. A null font keeps
                // the current memo font.
                _chart.memosFont = new Font(afont, FontStyle.Regular);
            }
            // Old memos are always dropped, so a null lines argument clears them.
            _chart.memos.Clear();
            if (lines != null)
            {
                _chart.memos.AddRange(lines);
            }
        }
        public List<string> GetMemos()
        {
            // Returns the chart's own memo list, not a copy, or null when there are no memos.
            if (_chart.memos.Count > 0) return _chart.memos;
            else return null;
        }
        public void SetPassFail(bool visible)
        {
            _chart.PassFailVisible = visible;
        }

        public void SetLimitValue(XYChartBlock bloc, double value)
        {
            bloc.limitValue = value;
        }
        public void SetZoominEnable(bool enable)
        {
            _chart.ZoominEnable = enable;
        }
        public string GetChnlColorName(int chIdx)
        {
            return _chart.GetChnlColorName(chIdx);
        }
        public void SetChnlActivatedHandler(ChnlActivated handler)
        {
            ChnlActivatedHandler = handler;
        }

        public void SetMaxesFiller(MaxChnlPointTexts filler)
        {
            MaxesFiller = filler;
        }
        #endregion modify chart.
    }

    #region Format output strings.
    internal class StrFmt
    {
        //for display of x/y axes.
        internal static string AxesLabel(double v)
        {
            // Shows at least one and at most three decimals. 3 gives "3.0", 12.5 gives "12.5", and
            // 1234.5678 gives "1234.568". A fresh NumberFormatInfo uses "." whatever the current
            // culture is.
            string fmt = "#######0.0##";
            return v.ToString(fmt, new System.Globalization.NumberFormatInfo());
        }

        //format string of horiz-chnls in grid.
        internal static string HChLabel(int v)
        {
            // Plain integer text, so -7 gives "-7".
            return string.Format("{0:d}", v);
        }
    }
    #endregion Format output strings.

    #region Supporting classes(AxesLabel,AxesArea,Title...)
    //for Labels of X/Y Axes.
    internal class AxesLabel
    {
        /// <summary>
        /// Pixel offset of the label from the start of the axis, computed as (value - start) *
        /// pixelSpan / span.
        /// </summary>
        internal float position;
        internal double value;
        /// <summary>
        /// Major or Minor. Major labels fall on every minor-th step.
        /// </summary>
        internal AxesLabelType ltype;

        internal AxesLabel(AxesLabelType ltype, float pos, double val)
        {
            this.position = pos;
            this.value = val;
            this.ltype = ltype;
        }

        internal AxesLabel Clone()
        {
            return new AxesLabel(this.ltype, this.position, this.value);
        }
    }
    //for chart positions and zoomin params.
    internal class AxesArea
    {
        /// <summary>
        /// Distinguishes one AxesArea from another; this type only stores it.
        /// </summary>
        internal AxesAreaType id;

        internal int xminor;
        internal int xmajor;
        internal int yminor;
        internal int ymajor;

        internal double xstart;
        internal double xspan;
        internal double ystart;
        internal double yspan;

        //movement increase in pixels. xmvmnt+/-, right/up+. 
        internal int xmvmnt;
        internal int ymvmnt;

        /// <summary>
        /// Copies of the constructor values. Restore returns to them after zooming or panning.
        /// </summary>
        internal double xstart0;
        internal double xspan0;
        internal double ystart0;
        internal double yspan0;

        /// <summary>
        /// NaN means unset. When set, NewAxesLabels uses it as the axis start instead of applying
        /// the pixel movement.
        /// </summary>
        internal double xstart2;

        internal bool xmajorAlign;
        internal bool ymajorAlign;

        //if xsapn is shorter than xminor, set this FALSE.
        internal bool showXMinor;
        //if yspan is shorter than yminor, set this FALSE.
        internal bool showYMinor;

        /// <summary>
        /// When true, NewAxesLabels rebuilds the labels from scratch instead of reusing the current
        /// ones.
        /// </summary>
        internal bool xLabelReset;
        internal bool yLabelReset;

        //x lables, len=xmajor*xminor
        internal List<AxesLabel> xitems;
        //y lables, len=ymajor*yminor
        internal List<AxesLabel> yitems;

        /// <summary>
        /// Starts with no movement, major alignment on, both minor grids shown, label reset
        /// requested, and the current range saved as the restore point.
        /// </summary>
        internal AxesArea(double xstart, double xspan, double ystart, double yspan, int xminor, int xmajor, int yminor, int ymajor)
        {
            xmvmnt = ymvmnt = 0;
            xmajorAlign = ymajorAlign = true;
            this.xstart = xstart;
            this.xspan = xspan;
            this.ystart = ystart;
            this.yspan = yspan;
            xstart2 = double.NaN;
            xstart0 = xstart;
            xspan0 = xspan;
            ystart0 = ystart;
            yspan0 = yspan;
            this.xminor = xminor;
            this.xmajor = xmajor;
            this.yminor = yminor;
            this.ymajor = ymajor;
            showXMinor = showYMinor = true;
            xLabelReset = yLabelReset = true;
            xitems = new List<AxesLabel>();
            yitems = new List<AxesLabel>();
        }

        internal static double NewAxesLabels(List<AxesLabel> labels, double startValue, double startValue2, double span, int rectSpan, int mvmt,
            int minor, int major, bool reset, bool resize, out bool majorDivStart)
        {
            //note: labels.Count=minor*major+1.
            double majorValue = span / major;
            // Example: span 100, major 4, minor 5 give majorValue 25 and minorValue 5.
            double minorValue = span / (major * minor);

            double svalue;
            double evalue;
            if (double.IsNaN(startValue2))
            {
                // Pan converts pixels to axis units. With start 0, span 100, rectSpan 400 and mvmt
                // 40, svalue is 10 and evalue is 110.
                svalue = startValue + mvmt * span / rectSpan;
                evalue = svalue + span;
            }
            else
            {
                svalue = startValue2;
                evalue = svalue + span;
            }
            majorDivStart = false;
            AxesLabelType ltype = AxesLabelType.None;
            if (reset)
            {
                // Reset rebuilds the labels from startValue even though svalue, which may include
                // the pan, is what is returned.
                NewAxesLabels2(labels, startValue, span, rectSpan, minor, major, minorValue, majorValue);
            }
            else
            {
                AxesLabel lbl;
                if (mvmt == 0)
                {
                    // Without movement, an empty list is built fresh. With resize, existing labels
                    // keep their values and only get new pixel positions.
                    if (!(labels.Count > 0))
                        NewAxesLabels2(labels, startValue, span, rectSpan, minor, major, minorValue, majorValue);
                    else if (resize)
                    {
                        foreach (AxesLabel item in labels)
                        {
                            lbl = item;
                            lbl.position = (float)(((lbl.value - svalue) * rectSpan) / span);
                        }
                    }
                }
                else
                {
                    // Clones of the labels that are still in the panned window [svalue, evalue],
                    // bounds included.
                    List<AxesLabel> lbls = new List<AxesLabel>();
                    foreach (AxesLabel item in labels)
                    {
                        lbl = item;
                        if ((svalue <= lbl.value) && (lbl.value <= evalue))
                            lbls.Add(lbl.Clone());
                    }

                    int idx1 = -1;
                    for (int i = 0; i < lbls.Count; ++i)
                    {
                        if (lbls[i].ltype == AxesLabelType.Major) { idx1 = i; break; }
                    }

                    int idx2 = -1;
                    for (int i = lbls.Count - 1; i >= 0; --i)
                    {
                        if (lbls[i].ltype == AxesLabelType.Major) { idx2 = i; break; }
                    }

                    // If no Major label remains in the window, the labels are rebuilt from the new
                    // start svalue.
                    if (idx1 < 0 || idx2 < 0)
                    {
                        NewAxesLabels2(labels, svalue, span, rectSpan, minor, major, minorValue, majorValue);
                    }
                    else
                    {
                        labels.Clear();
                        double v = lbls[idx1].value;
                        double v2 = v - minorValue;
                        int cnt = 1;
                        // Fills backwards from the first kept Major in minor steps, and each
                        // minor-th step is Major again. With minorValue 5, svalue 10 and the first
                        // Major at 25, it inserts 20, 15 and 10, then stops because 5 < 10.
                        while (v2 >= svalue)
                        {
                            if (cnt % minor == 0) ltype = AxesLabelType.Major;
                            else ltype = AxesLabelType.Minor;
                            labels.Insert(0, new AxesLabel(ltype, 0, v2));
                            v2 -= minorValue;
                            cnt++;
                        }

                        for (int i = idx1; i <= idx2; ++i)
                        {
                            labels.Add(lbls[i].Clone());
                        }

                        v = lbls[idx2].value;
                        v2 = v + minorValue;
                        cnt = 1;
                        // Fills forwards past the last kept Major the same way. With the last
                        // Major at 100 and evalue 110, it appends 105 and 110.
                        while (v2 <= evalue)
                        {
                            if (cnt % minor == 0) ltype = AxesLabelType.Major;
                            else ltype = AxesLabelType.Minor;
                            labels.Add(new AxesLabel(ltype, 0, v2));
                            v2 += minorValue;
                            cnt++;
                        }
                        // After the shift, every label is repositioned relative to the new start
                        // svalue.
                        foreach (AxesLabel item in labels)
                        {
                            lbl = item;
                            lbl.position = (float)(((lbl.value - svalue) * rectSpan) / span);
                        }
                    }

                }
            }
            // True only when the first label is a Major lying on the axis start within 1e-6.
            majorDivStart = ((labels[0].ltype == AxesLabelType.Major) && (Math.Abs(labels[0].value - svalue) < 0.000001d));
            return svalue;
        }

        //reset
        static void NewAxesLabels2(List<AxesLabel> labels, double startValue, double span, int pixelSpan,
            int minor, int major, double minorValue, double majorValue)
        {
            float pixelPos;
            double v;
            AxesLabelType ltype; int mvalue = 0;
            // One label per minor division plus the closing label. Minor 5 and major 4 give 21.
            int cnt = minor * major + 1;
            labels.Clear();
            for (int i = 1; i <= cnt; ++i)
            {
                // Positions 1, 1+minor, 1+2*minor… are Major. With minor 5, i=6 gives mvalue 1 and
                // the value start+25, which matches start+5*minorValue from the minor branch.
                if (i % minor == 1)
                {
                    ltype = AxesLabelType.Major;
                    mvalue = i / minor;
                    v = startValue + mvalue * majorValue;
                }
                else
                {
                    ltype = AxesLabelType.Minor;
                    mvalue = i - 1;
                    v = startValue + mvalue * minorValue;
                }
                // With start 0, span 100 and pixelSpan 400, i=3 gives the value 10 at pixel 40.
                pixelPos = (float)(((v - startValue) * pixelSpan) / span);
                labels.Add(new AxesLabel(ltype, pixelPos, v));
            }
        }

        internal bool outside(PointF pf)
        {
            return xoutside(pf) || youtside(pf);
        }

        internal bool xoutside(PointF pf)
        {
            // Bounds are inclusive, so a point exactly on xstart or xstart+xspan counts as inside.
            return pf.X < xstart || pf.X > (xstart + xspan);
        }

        internal bool xoutsideMax(PointF pf)
        {
            // Checks only the right edge. Points left of xstart are not reported.
            return pf.X > (xstart + xspan);
        }

        internal bool youtside(PointF pf)
        {
            // Same inclusive bounds on Y.
            return pf.Y < ystart || pf.Y > (ystart + yspan);
        }

        /// <summary>
        /// Undoes zoom and pan by returning to the saved range, clearing movement and requesting
        /// rebuilt labels on both axes.
        /// </summary>
        internal void Restore()
        {
            xstart = xstart0;
            xspan = xspan0;
            ystart = ystart0;
            yspan = yspan0;
            xmvmnt = 0;
            ymvmnt = 0;
            xLabelReset = true;
            yLabelReset = true;
        }

        internal void EableResetLabels()
        {
            xLabelReset = true;
            yLabelReset = true;
        }

        internal void DiseableResetLabels()
        {
            xLabelReset = false;
            yLabelReset = false;
        }
    }

    //layout of title in chart.
    internal class Title : IChartDiv
    {
        /// <summary>
        /// Text measured and drawn with the owning control's font and fore color.
        /// </summary>
        internal String title;
        internal bool visible;
        internal bool borderVisible;

        /// <summary>
        /// X draws horizontal text; any other value draws text rotated to read upward.
        /// </summary>
        internal AxesType xy;
        internal LayoutOpts tlbr;
        internal RectangleF rect;

        /// <summary>
        /// Gap passed to XYChartBlock.LayoutRect around the title rectangle.
        /// </summary>
        int _margin;
        System.Windows.Forms.Control _ctrl;

        internal Title(
            Control component,
            int margin,
            string title)
        {
            _ctrl = component;
            this.title = title;
            visible = true;
            borderVisible = false;
            _margin = margin;
        }

        #region IChartDiv ç·”ĺ®ž
        public System.Drawing.RectangleF Layout(Graphics g, RectangleF clientRect)
        {
            // A hidden title takes no space, and the client rectangle is returned unchanged.
            if (!visible) return clientRect;
            SizeF size = g.MeasureString(title, _ctrl.Font);
            // A vertical title is rotated when drawn, so width and height are swapped before space
            // is reserved for it.
            SizeF size1 = (xy == AxesType.X ? size : new SizeF(size.Height, size.Width));
            // rect is filled by reference with the title's area, and the returned rectangle is the
            // space left for other parts.
            return XYChartBlock.LayoutRect(tlbr, clientRect, size1, _margin, ref rect);
        }

        public void Draw(Graphics g)
        {
            if (!visible) return;
            Pen pen = new Pen(new SolidBrush(_ctrl.ForeColor), 1.0F);
            if (borderVisible)
                g.DrawRectangle(pen,
                    new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height));
            // The brush comes from the pen, so border and text share the control's fore color.
            if (xy == AxesType.X) DrawX(g, rect, _ctrl.Font, pen.Brush);
            else DrawY(g, rect, _ctrl.Font, pen.Brush);
        }

        void DrawX(Graphics g, RectangleF rect, Font font, Brush brush)
        {
            SizeF size = g.MeasureString(title, font);
            // Centers the text horizontally inside rect, aligned to its top.
            RectangleF rectf = new RectangleF(rect.X + (rect.Width - size.Width) / 2,
                rect.Y, size.Width, size.Height);
            g.DrawString(title, font, brush, rectf);
            return;
        }

        void DrawY(Graphics g, RectangleF rect, Font font, Brush brush)
        {
            SizeF size = g.MeasureString(title, font);
            // The origin sits half the text length below the vertical center. Rotating by 270
            // degrees makes the text run upward from there, centered. With rect.Y 0, height 200
            // and text length 60, it starts at y 130 and ends at y 70.
            PointF ptf = new PointF(rect.X,
                rect.Y + ((rect.Height + size.Width) / 2));
            g.TranslateTransform(ptf.X, ptf.Y);
            g.RotateTransform(270);
            g.DrawString(title, font, brush, new PointF(0, 0));
            // Clears the rotation so later drawing on g is not turned.
            g.ResetTransform();
        }

        #endregion IChartDiv ç·”ĺ®ž
    }

    //layout of marker-labels in chart.
    internal class MarkerLabels : IChartDiv
    {
        internal bool visible;
        internal bool borderVisible;

        internal LayoutOpts tlbr;
        internal RectangleF rect;

        int _margin;
        System.Windows.Forms.Control _ctrl;
        /// <summary>
        /// The owning block. Its marker list decides whether the label strip takes space.
        /// </summary>
        XYChartBlock _bloc;

        internal MarkerLabels(
            Control component,
            int margin, 
            XYChartBlock bloc)
        {
            _ctrl = component;
            visible = true;
            borderVisible = false;
            _bloc = bloc;
            _margin = margin;
        }

        #region IChartDiv ç·”ĺ®ž
        public System.Drawing.RectangleF Layout(Graphics g, RectangleF clientRect)
        {
            // Performing the layout satisfies the relayout request that OnDoubleClick raises when
            // markers appear or disappear.
            _bloc.markers.relayout = false;
            // With no markers, or when hidden, the strip is empty and takes no space.
            if (!visible || _bloc.markers.MarkList.Count <= 0)
            {
                rect = Rectangle.Empty;
                return clientRect;
            }
            // A fixed sample text in the marker-text font is measured only for its height; the
            // strip takes two such lines across the full width. _ctrl must be an XYChart, because
            // MarkTextFont is read through that cast.
            SizeF size = g.MeasureString("m0:910.0MHz, -81.2dBm", (_ctrl as XYChart).MarkTextFont);
            SizeF size1 = new SizeF(clientRect.Width, size.Height * 2);
            return XYChartBlock.LayoutRect(tlbr, clientRect, size1, _margin, ref rect);
        }

        public void Draw(Graphics g)
        {
        }

        #endregion IChartDiv ç·”ĺ®ž
    }

    #endregion Supporting classes(AxesLabel,AxesArea,Title...)

}
