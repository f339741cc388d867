/*
 * Hosts an interactive measurement chart as a WinForms control. An internal MMChart owns the
 * dataset of channels, the per-channel areas, markers, limits and drawing layers. Nearly every
 * public member here forwards to it and then requests a redraw. Redraws go through two helpers:
 * sizeChangedRedrawUI re-lays out through resize, and sizeNotChangedRedrawUI re-renders through
 * update2. Outside the designer both do nothing while drawing is suspended, which is the case from
 * construction until resumeDraw. OnPaint only copies the chart's prepared image and overlays the
 * zoom selection. The mouse handlers share press and drag flags: OnMouseDown records which region
 * was pressed, OnMouseMove pans an axis or grows a selection, and OnMouseUp commits the pan,
 * zooms, picks a marker or raises the popup callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace MChart {
    public partial class MChart: UserControl {
       
        #region Events
        /// <summary>
        /// Raised from OnMouseUp on a right-button release inside the grid. The arguments carry
        /// either the marker under the cursor or only the x delta to the cursor.
        /// </summary>
        public delegate void MarkerPopup(MarkerPopupArgs e);
        /// <summary>
        /// Raised from OnDoubleClick when the double-click started in the x-axis band. It takes no
        /// arguments, so a handler has to query the control for any state it needs.
        /// </summary>
        public delegate void XAxesDoubleClick();
        #endregion

        #region Fields
        /// <summary>
        /// Inclusive bounds checked by the xmajorCount and ymajorCount setters; values outside 1 to
        /// 10 are ignored without error.
        /// </summary>
        private const int MAXMAJORCOUNT = 10;
        private const int MINMAJORCOUNT = 1;
        /// <summary>
        /// Inclusive bounds for the minor-count setters; values outside 1 to 5 are ignored.
        /// </summary>
        private const int MAXMINORCOUNT = 5;
        private const int MINMINORCOUNT = 1;
        /// <summary>
        /// Smallest drag, in pixels, that counts as a grid selection. OnMouseMove needs both width
        /// and height at least this large, and OnMouseUp needs the horizontal distance at least
        /// this large before it zooms.
        /// </summary>
        private const int MINREGIONWIDTH = 10;
        /// <summary>
        /// The single chart model, created in the constructor. OnResize checks it for null because
        /// resize events can arrive before it exists.
        /// </summary>
        private MMChart _chart;
        /// <summary>
        /// Press locations per region. The axis ones are the origin of the pan delta; the grid one
        /// is the fixed corner of the selection and the first corner passed to zoomin.
        /// </summary>
        private Point _mlYaxesDn;
        private Point _mlXaxesDn;
        /// <summary>
        /// Location of the last left release; OnDoubleClick tests it against the x-axis band.
        /// </summary>
        private Point _mlUp;
        private Point _mlGridDn;
        private Point _mlGridUp;
        /// <summary>
        /// Which region the current left press started in. OnMouseDown sets at most one of these
        /// three, and OnMouseUp clears all three on a left release.
        /// </summary>
        private bool _isXaxesLMDn;
        private bool _isYaxesLMDn;
        private bool _isGridLMDn;
        /// <summary>
        /// Set when a left press lands in the legend; OnMouseUp then forwards the release location
        /// to the chart's legend click handling.
        /// </summary>
        private bool _isLegendLMDn;
        /// <summary>
        /// These become true only once the mouse moves inside the pressed region, so OnMouseUp can
        /// tell a drag from a plain click.
        /// </summary>
        private bool _isXaxesMMoving;
        private bool _isYaxesMMoving;
        private bool _isGridMMoving;
        /// <summary>
        /// Whether a grid drag zooms. With it off, a drag still records the selection and saves
        /// prevArea, but nothing is drawn and no zoom is applied.
        /// </summary>
        private bool _isZoominEnable;
        /// <summary>
        /// Read by clearChartMovement on every redraw. When a flag is false, the matching pan
        /// offset is reset to zero, so drags along that axis have no lasting effect.
        /// </summary>
        private bool _isXScrollEnable;
        private bool _isYScrollEnable;
        /// <summary>
        /// The area in force before the first zoom selection. A double-click restores it and clears
        /// it, so a chain of zooms unwinds in one step back to this view.
        /// </summary>
        private Area prevArea;
        private XAxesDoubleClick _xdbclk;
        private MarkerPopup _markerPopup;
        /// <summary>
        /// Backing field for isAutoXScroll. While it is true, OnMouseMove ignores x-axis drags and
        /// incoming data moves the view instead.
        /// </summary>
        private bool _isAutoXScroll;
        /// <summary>
        /// Current selection rectangle in client pixels, drawn by OnPaint during a zoom-enabled
        /// grid drag.
        /// </summary>
        private Rectangle _selection;
        private Color _selectionColor;
        /// <summary>
        /// Starts true, so at run time the redraw helpers ignore every call until resumeDraw; the
        /// constructor lays out once by calling resize directly.
        /// </summary>
        private bool _isSuspended = true;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the control with one default channel at index 0, so the chart has a dataset to
        /// lay out from the start. The chart model must exist before setDataset, which forwards to
        /// it.
        /// </summary>
        public MChart () {
            InitializeComponent();
            _selectionColor = Color.Black;
            var ds = new Dictionary<int, MChannel>();
            ds.Add(0, new MChannel(5));
            _chart = new MMChart(this);
            setDataset(ds);
            // Called directly rather than through sizeChangedRedrawUI, because drawing is still
            // suspended and that helper would skip it.
            _chart.resize();
        }
        #endregion

        #region Methods
        public string WhoAmI { get { return "Measurement Chart, Created by Jane Doe."; } }
        #endregion
        #region Override Methods
        /// <summary>
        /// The chart image is copied for the clip rectangle only, to the same position. The
        /// selection outline is drawn on top on each paint while a zoom drag is in progress; once
        /// OnMouseUp clears the grid drag flag, the next paint leaves it out.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (!Visible)
                return;
            _chart.copyImage(e.Graphics, e.ClipRectangle, e.ClipRectangle);
            if (_isZoominEnable && _isGridMMoving) {
                e.Graphics.DrawRectangle(new Pen(this._selectionColor), _selection);
            }
        }
        /// <summary>
        /// Hidden controls and sizes of zero or less are skipped before any layout. The null test
        /// covers resize events raised inside InitializeComponent, which sets Size before the
        /// constructor creates the chart.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            if (!Visible)
                return;
            if (this.Size.Height <= 0 || this.Size.Width <= 0)
                return;
            if (_chart != null) {
                sizeChangedRedrawUI();
            }
        }
        /// <summary>
        /// Only the left button starts a drag. All axis and grid drag state is reset first. The
        /// press then goes to the first region that contains it, tested in the order x axis, y
        /// axis, grid, legend, so a point in two regions goes to the earlier one. The legend flag
        /// is not part of the reset.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (!Visible)
                return;
            bool l_or_ml = (e.Button == MouseButtons.Left);
            if (l_or_ml) {
                _isXaxesMMoving = false;
                _isYaxesMMoving = false;
                _isGridMMoving = false;

                _isXaxesLMDn = false;
                _isYaxesLMDn = false;
                _isGridLMDn = false;
                if (_chart.isPointInXAxes(e.Location)) {
                    _mlXaxesDn = e.Location;
                    _isXaxesLMDn = true;
                } else if (_chart.isPointInYAxes(e.Location)) {
                    _mlYaxesDn = e.Location;
                    _isYaxesLMDn = true;
                } else if (_chart.isPointInGrid(e.Location)) {
                    _mlGridDn = e.Location;
                    _isGridLMDn = true;
                } else if (_chart.isPointInLegend(e.Location)) {
                    _isLegendLMDn = true;
                }
            }
        }
        /// <summary>
        /// Each branch runs only while the cursor stays inside the pressed region. Leaving the
        /// region stops the updates but keeps the press flags until the release.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (!Visible)
                return;
            if (_isXaxesLMDn && _chart.isPointInXAxes(e.Location)&&(!_isAutoXScroll)) {
                _isXaxesMMoving = true;
                // The pan offset is the offset committed at the last release plus the horizontal
                // distance from the press point. Example: prexmvment 20, a press at x 100 and the
                // cursor at x 130 give xmvment 50.
                _chart.xmvment = _chart.prexmvment + (e.Location.X - _mlXaxesDn.X);
                this.sizeNotChangedRedrawUI();
            } else if (_isYaxesLMDn && _chart.isPointInYAxes(e.Location)) {
                _isYaxesMMoving = true;
                // Same rule vertically: preymvment plus the vertical distance from the press
                // point.
                _chart.ymvment = _chart.preymvment + (e.Location.Y - _mlYaxesDn.Y);
                this.sizeNotChangedRedrawUI();
            } else if (_isGridLMDn && _chart.isPointInGrid(e.Location)) {
                // The rectangle is anchored at the press point and uses absolute sizes, so
                // dragging up or left still yields a rectangle that extends right and down from
                // the press. Example: press at (200,150) and cursor at (170,190) give X 200, Y
                // 150, width 30, height 40.
                var rec = new Rectangle(_mlGridDn.X,
                     _mlGridDn.Y,
                     Math.Abs(e.Location.X - _mlGridDn.X),
                     Math.Abs(e.Location.Y - _mlGridDn.Y));
                // Below 10 pixels in either direction the move does not start a selection, so a
                // slightly shaky click is not taken as a zoom.
                if (rec.Width >= MINREGIONWIDTH && rec.Height >= MINREGIONWIDTH) {
                    // Saved only once, so later zooms keep the view from before the first zoom.
                    if (prevArea == null) {
                        prevArea = _chart.area;
                    }
                    _isGridMMoving = true;
                    _selection = rec;
                    if (_isZoominEnable) {
                        // Only invalidates; OnPaint draws the selection rectangle.
                        updateScaleGridRedrawUI(rec);
                    }
                }
            }
        }
        /// <summary>
        /// On a left release, a finished axis drag is committed into the pre offsets, so the next
        /// drag starts from the panned position. A grid press is either a zoom, when the selection
        /// was dragged at least 10 pixels horizontally, or a click that picks the marker at the
        /// release point. On a right release, the first visible channel with points in view becomes
        /// active. The marker popup is then raised if a handler is set and the release is inside
        /// the grid and outside the delta box.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (!Visible)
                return;
            bool left_up = false;
            bool l_or_ml = (e.Button == MouseButtons.Left);
            bool r_or_mr = (e.Button == MouseButtons.Right);
            if (l_or_ml) {
                _mlUp = e.Location;
                if (_isXaxesLMDn && _isXaxesMMoving) {
                    _chart.prexmvment = _chart.xmvment;
                } else if (_isYaxesLMDn && _isYaxesMMoving) {
                    _chart.preymvment = _chart.ymvment;
                } else if (_isGridLMDn && _isGridMMoving) {
                    _mlGridUp = e.Location;
                    // Only the horizontal distance is tested here; the height was tested while
                    // moving.
                    left_up = (Math.Abs(_mlGridDn.X - _mlGridUp.X) >= MINREGIONWIDTH);
                } else if (_isLegendLMDn) {
                    _chart.clickLgndItem(e.Location);
                    this.sizeNotChangedRedrawUI();
                }
                // Taken before the flags are cleared below. A grid press that was not a zoom drag
                // is handled as a marker click.
                bool topickMark = _isGridLMDn && !left_up;
                _isXaxesMMoving = false;
                _isYaxesMMoving = false;
                _isGridMMoving = false;

                _isXaxesLMDn = false;
                _isYaxesLMDn = false;
                _isGridLMDn = false;
                if (topickMark) {
                    int mrkIdx;
                    // mrkIdx receives the index of the marker whose box contains the point. Both a
                    // non-null mark and a non-negative index are needed before that marker becomes
                    // active.
                    var mrk = _chart.getMarkFromBoxAt(e.Location, out mrkIdx);
                    if (mrk != null && mrkIdx >= 0) {
                        _chart.setMarkerActive(mrkIdx);
                        this.sizeNotChangedRedrawUI();
                    }
                } else {
                    // zoomin reads the stored press and release points, so both must already be
                    // set by this point.
                    if (left_up && _isZoominEnable)
                        zoomin();
                }
            } else if (r_or_mr) {
                int chIdx;
                // If no visible channel shows points, the right-click does nothing. Otherwise the
                // active channel changes even when no popup follows.
                if (getPointsCountInArea(out chIdx) > 0) {
                    _chart.activeChIdx = chIdx;
                } else
                    return;

                // The popup needs a handler, a release inside the grid, and a location outside the
                // delta marker's box.
                if (this._markerPopup == null || !_chart.isPointInGrid(e.Location) || _chart.IsDeltaRecfContains(e.Location))
                    return;

                int mrkIdx;
                var mrk = _chart.getMarkFromBoxAt(e.Location, out mrkIdx);
                var paras = new MarkerPopupArgs();
                paras.location = e.Location;
                if (mrk != null) {
                    paras.mrkIdx = mrkIdx;
                    // A marker may list several channels; the popup reports the first one.
                    paras.chIdx = mrk.chIdxs[0];
                    paras.xvalue = mrk.value.X;
                    paras.deltaVisible = mrk.deltaVisible;
                    _markerPopup(paras);
                } else {
                    // With no marker under the cursor, the popup carries the x delta to the
                    // cursor. It is shown only when the location falls within a visible channel.
                    paras.xdelta = _chart.XDeltaTo(e.Location);
                    if (_chart.IsInVisibleChnl(e.Location))
                        _markerPopup(paras);
                }
            }
        }
        /// <summary>
        /// Windows Forms raises the second press's mouse-down before DoubleClick, so _isXaxesLMDn
        /// reflects that second press while _mlUp still holds the first release. Otherwise, when
        /// zoom is enabled and a zoom was made, the view returns to the saved area with the pan
        /// offsets cleared.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);
            if (_isXaxesLMDn && _chart.isPointInXAxes(_mlUp)) {
                if (_xdbclk != null) {
                    _xdbclk();
                }
            } else if (_isZoominEnable && prevArea != null) {
                // The offsets are zeroed so the restored area is not shown shifted by a pan made
                // while zoomed.
                _chart.xmvment = 0;
                _chart.ymvment = 0;
                _chart.area = prevArea;
                _isGridMMoving = false;
                prevArea = null;
                this.sizeNotChangedRedrawUI();
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Renders the whole client area of the chart into objRec on the given image. It returns
        /// false only when obj is null, and the Graphics is disposed by the using block.
        /// </summary>
        public Boolean save2Image(Image obj, Rectangle objRec) {
            Boolean ret = false;
            if (obj != null) {
                using (Graphics objG = Graphics.FromImage(obj)) {
                    _chart.copyImage(objG, objRec, ClientRectangle);
                    ret = true;
                }
            }
            return ret;
        }
        #region original dataset#add/append/updateWith
        /// <summary>
        /// Out-of-range channel indexes are ignored. A redraw happens only when the channel reports
        /// a positive result; with auto-scroll on, the last point of the list decides whether the
        /// view scrolls.
        /// </summary>
        public void add(Int32 chIdx, List<PointF> ls) {
            if (_chart.dataset != null && chIdx < _chart.dataset.Count && chIdx >= 0) {
                if (_chart.dataset[chIdx].add(ls) > 0) {
                    if (_isAutoXScroll)
                        autoScroll(chIdx, ls[ls.Count - 1]);
                    else
                        sizeNotChangedRedrawUI();
                }
            }
        }

        /**
         * Appends an point to the data series at the own channel.
         * 
         */
        public void append(Int32 chIdx, List<PointF> ls) {
            // Same index check and redraw rule as add, calling the channel's append instead.
            if (_chart.dataset != null && chIdx < _chart.dataset.Count && chIdx >= 0) {
                if (_chart.dataset[chIdx].append(ls) > 0) {
                    if (_isAutoXScroll)
                        autoScroll(chIdx, ls[ls.Count - 1]);
                    else
                        sizeNotChangedRedrawUI();
                }
            }
        }
        /**
         * Update data point that last in MChannel::x.
         * Add to inner if MChannel::y.count is empty.
         * 
         */
        public void updateWith(Int32 chIdx, PointF value) {
            // Same index check and redraw rule as add, with the single value used for auto-scroll.
            if (_chart.dataset != null && chIdx < _chart.dataset.Count && chIdx >= 0) {
                if (_chart.dataset[chIdx].updateWith(value) > 0) {
                    if (_isAutoXScroll)
                        autoScroll(chIdx, value);
                    else
                        sizeNotChangedRedrawUI();
                }
            }
        }
        /**
         * Removes all points from each channel.
         * 
         */
        public void clear() {
            if (_chart.dataset != null) {
                foreach (var item in _chart.dataset) {
                    item.Value.clearAll();
                }
                // Setting isCycling blocks Cycling until StopCycling clears it.
                _chart.isCycling = true;
                sizeNotChangedRedrawUI();
            }
        }
        /// <summary>
        /// Clears isCycling only when isCycleNewer is true; otherwise the call has no effect.
        /// </summary>
        public void StopCycling() {
            if (_chart.isCycleNewer)
                _chart.isCycling = false;
        }
        
        #endregion

        #region Overloaded # adds, appends
        /**
        * Adds several data points to the data serieses after respective channels. 
        * Updates in two channels with same value were disabled.
        * 
        */
        public void adds(Dictionary<int, List<PointF>> pointSet) {
            // isOut is true when any valid channel returned a positive result. Every channel is
            // processed, even after one returns zero.
            bool isOut = false;
            foreach (KeyValuePair<int, List<PointF>> item in pointSet) {
                if (_chart.dataset != null && item.Key < _chart.dataset.Count && item.Key >= 0) {
                    isOut |= _chart.dataset[item.Key].add(item.Value) > 0;
                }
            }
            // The scroll target is the active channel's largest x point, whichever channels
            // received the data.
            if (isOut) {//绘制超出当前区域设置的XY值
                if (_isAutoXScroll)
                    autoScroll(_chart.activeChIdx);
                else
                    sizeNotChangedRedrawUI();
            }
        }

        /**
         * Appends several datas to the data series at the the respective channels. 
         * Updates in two channels with same value were enable.
         * 
         */
        public void appends(Dictionary<int, List<PointF>> pointSet) {
            bool isOut = false;
            foreach (KeyValuePair<int, List<PointF>> item in pointSet) {
                if (_chart.dataset != null && item.Key < _chart.dataset.Count && item.Key >= 0) {
                    // Same as in adds: every channel is processed, and any positive result
                    // requests the redraw.
                    isOut |= _chart.dataset[item.Key].append(item.Value) > 0;
                }
            }
            if (isOut) {//绘制超出当前区域设置的XY值
                if (_isAutoXScroll)
                    autoScroll(_chart.activeChIdx);
                else
                    sizeNotChangedRedrawUI();
            }
        }
        #endregion
        /// <summary>
        /// A negative index selects the active channel, and an index past the dataset leaves c
        /// null, so nothing changes. The flag is toggled, so two calls restore the previous state.
        /// traceMin, traceHold, traceAvg and traceHistory follow the same rule for their own flags.
        /// </summary>
        public void traceMax(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {//当前道迹
                c = _chart.activeChnl;
            } else {//指定道迹
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.isMaxs = !c.isMaxs;
                this.sizeNotChangedRedrawUI();
            }
        }

        public void traceMin(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {//当前道迹
                c = _chart.activeChnl;
            } else {//指定道迹
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.isMins = !c.isMins;
                this.sizeNotChangedRedrawUI();
            }
        }
        public void traceHold(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {//当前道迹
                c = _chart.activeChnl;
            } else {//指定道迹
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.isHolds = !c.isHolds;
                this.sizeNotChangedRedrawUI();
            }
        }
        public void traceAvg(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {
                c = _chart.activeChnl;
            } else {
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.isAvgs = !c.isAvgs;
                this.sizeNotChangedRedrawUI();
            }
        }
        public void traceHistory(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {
                c = _chart.activeChnl;
            } else {
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.isHistory = !c.isHistory;
                this.sizeNotChangedRedrawUI();
            }
        }
        /// <summary>
        /// Only stores the setting; no redraw is requested.
        /// </summary>
        public void enableHistory(Boolean value)
        {
            _chart.enableHistory = value;
        }
        /// <summary>
        /// Same channel selection as traceMax, but it calls hmmaDisable instead of toggling a flag.
        /// </summary>
        public void traceDisable(Int32 chIdx = -1) {
            MChannel c = null;
            if (chIdx < 0) {
                c = _chart.activeChnl;
            } else {
                if (chIdx >= 0 && chIdx < _chart.dataset.Count)
                    c = _chart.dataset[chIdx];
            }
            if (c != null) {
                c.hmmaDisable();
                this.sizeNotChangedRedrawUI();
            }
        }
        /// <summary>
        /// A null dictionary is ignored. No redraw is requested, so the new dataset shows at the
        /// next redraw or resize.
        /// </summary>
        public void setDataset(Dictionary<Int32, MChannel> value, bool isOneArea = true) {
            if (value != null) {
                _chart.setDataset(value, isOneArea);
            }
        }
        /// <summary>
        /// Stored only; the generator and color take effect when the chart next redraws.
        /// </summary>
        public void setGenLimitValueLabel(GenLimitValueLabel gen,Color limitColor) {
            _chart.genLimitLabel = gen;
            _chart.LimitColor = limitColor;
        }
        public void setGenMarkLabel(GenMarkLabel gen) {
            _chart.genMarkLabel = gen;
        }

        /// <summary>
        /// These flags are read later: zoom by the mouse handlers, and the two scroll flags by
        /// clearChartMovement during each redraw.
        /// </summary>
        public void setZoomin(Boolean value) {
            _isZoominEnable = value;
        }
        public void setYScroll(Boolean value) {
            _isYScrollEnable = value;
        }
        public void setXScroll(Boolean value) {
            _isXScrollEnable = value;
        }
        public void setXAxesDoubleClick(XAxesDoubleClick value) {
            _xdbclk = value;
        }
        public void setMarkerPopup(MarkerPopup value) {
            _markerPopup = value;
        }

        /**
         * Sets active channel in chart controler.
         * 
         * @see MChannel
         */
        public void setActiveChnl(Int32 chIdx) {
            // No bounds check here; the index goes to the chart as given.
            _chart.activeChIdx = chIdx;
            sizeNotChangedRedrawUI();
        }

        /**
         * Sets color and width of channel's line segment, as well as the iconSize and icon status.
         * 
         */
        public void setChnlStyle(Int32 chIdx, Color color, Size iconSize, Int32 width = 1,
            Boolean icon = false, Boolean curvefitting = false, CurveIconStyle iconStyle = CurveIconStyle.cisHollowSquare,
            TraceCHMMA chmma = TraceCHMMA.chl) {
                _chart.setChnlStyle(
                    chIdx,
                    color,
                    iconSize,
                    width,
                    icon,
                    curvefitting,
                    iconStyle,
                    chmma);
        }

        /**
         * Sets visible status on the indexed channels.
         * 
         * @see setChnlVisible(Dictionary<Int32, Boolean> values)
         */
        public void setChnlVisible(Int32 chIdx, Boolean value) {
            // Wrapped in a one-entry dictionary, so both overloads share the validation and the
            // single redraw.
            var d = new Dictionary<int, bool >();
            d.Add(chIdx, value);
            setChnlVisible(d);
        }
        /**
         * Sets channel visible status by values of Dictionary.  Because one channel
         * was been default by Dictionary value if one channel visible status not exists 
         * by the Dictionary, any changes at visible of channel should be designated.
         * 
         * @param Dictionary<Int32, Boolean> values
         * @return void
         * @see MChannel::setVisible(Boolean value)
         */
        public void setChnlVisible(Dictionary<Int32, Boolean> values) {
            // Keys outside the dataset are skipped. One redraw follows when at least one key was
            // valid, even if no value actually changed.
            bool changed = false;
            foreach (var item in values) {
                if (_chart.dataset != null && item.Key < _chart.dataset.Count && item.Key >= 0) {
                    changed = true;
                    _chart.dataset[item.Key].visible = item.Value;
                }
            }
            if (changed) {
                sizeNotChangedRedrawUI();
            }
        }

        /**
         * Sets the count of additional points when has a curve segment between two data points of charts.
         * 
         * @param value the count of additional point.  the default count is 1.
         */
        public void setCurveFittingCount(Int32 value) {
            // No redraw; the count applies from the next redraw.
            _chart.curveFittingCount = value;
        }

        public void activeLgndItems() {
            _chart.activeLgndItems();
        }

        public Boolean isCycleNewer {
            get { return _chart.isCycleNewer; }
            set { _chart.isCycleNewer = value; }
        }
        public void SetHistoryCycling(HistroyCycling handler)
        {
            _chart._cyclingHandler = handler;
        }

        public void Cycling(int chIdx,int hisIdx)
        {
            // Invalid channel indexes return before the cycling state is checked.
            if (chIdx < 0 || chIdx >= _chart.dataset.Count)
                return;
            // Cycling only happens while cycling is stopped, and hisIdx is a position in the
            // channel's history.
            if (_chart.isCycling == false && hisIdx >= 0 && hisIdx < _chart.dataset[chIdx].hisCount)
            {
                _chart.dataset[chIdx].cycling(hisIdx);
            }
        }
        /// <summary>
        /// Start of the x range adjusted by the area's horizontal shift, falling back to 0 when the
        /// channel has no area. A negative index means the active channel. Example: min 10 with
        /// xshift 4 gives 6.
        /// </summary>
        public Single xmvmentStart(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.xint.min - a.xshift);
            } else
                return 0;
        }

        /// <summary>
        /// Same shift applied to the x maximum; the fallback is 100.
        /// </summary>
        public Single xmvmentStop(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.xint.max - a.xshift);
            } else
                return 100;
        }

        /// <summary>
        /// The y range adds yshift where the x range subtracts xshift. Example: min 10 with yshift
        /// 4 gives 14. The fallback is 0.
        /// </summary>
        public Single ymvmentStart(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.yint.min + a.yshift);
            } else
                return 0;
        }

        public Single ymvmentStop(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.yint.max + a.yshift);
            } else
                return 100;
        }


        /// <summary>
        /// Grid content rectangle, with each float value truncated to an int.
        /// </summary>
        public Rectangle gridRect {
            get {
                return new Rectangle(
                  (int)(_chart.gridLayer.recContent.X), 
                  (int)(_chart.gridLayer.recContent.Y),
                  (int)(_chart.gridLayer.recContent.Width),
                  (int)(_chart.gridLayer.recContent.Height)
                  );
            }
        }
        /// <summary>
        /// Unshifted area bounds, with fallbacks 0 and 100 when the channel has no area. The axis
        /// setters below use these getters to keep the other axis unchanged.
        /// </summary>
        public Single xStart(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.xint.min;
            } else
                return 0;
        }

        public Single xStop(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.xint.max;
            } else
                return 100;
        }

        public Single yStart(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.yint.min;
            } else
                return 0;
        }

        public Single yStop(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.yint.max;
            } else
                return 100;
        }

        /// <summary>
        /// Span of the area's x interval; 100 when there is no area.
        /// </summary>
        public Single xSpan(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.xint.span;
            } else
                return 100;
        }

        public Single ySpan(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return a.yint.span;
            } else
                return 100;
        }

        /// <summary>
        /// Width of one major division, the span divided by the major count. Example: span 100 with
        /// 10 majors gives 10.
        /// </summary>
        public Single xDiv(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.xint.span / _chart.xmajorCount);
            } else
                return 100 / _chart.xmajorCount;
        }

        public Single yDiv(int chnlIdx = -1) {
            Area a = _chart.getArea(chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx);
            if (a != null) {
                return (a.yint.span / _chart.ymajorCount);
            } else
                return 100 / _chart.ymajorCount;
        }


        /// <summary>
        /// Replaces the channel's area but keeps its current y range, read through yStart and
        /// yStop. Without an existing area, that range is 0 to 100.
        /// </summary>
        public void setXAxes(Single start, Single stop, int chnlIdx = -1) {
            int c = chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx;
            _chart.setArea(c, new Area(
                start, 
                stop, 
                this.yStart(c), 
                this.yStop(c)));
            sizeNotChangedRedrawUI();
        }

        /// <summary>
        /// Stop is derived from the division width. Example: start 0, div 5 and xmajorCount 10 give
        /// 0 to 50.
        /// </summary>
        public void setXAxesDiv(Single start, Single div, int chnlIdx = -1) {
            int c = chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx;
            _chart.setArea(c, new Area(
                start, 
                start + div * _chart.xmajorCount, 
                this.yStart(c), 
                this.yStop(c)));
            sizeNotChangedRedrawUI();
        }

        /// <summary>
        /// Replaces the area and keeps the current x range, read through xStart and xStop.
        /// </summary>
        public void setYAxes(Single start, Single stop, int chnlIdx = -1) {
            int c = chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx;
            _chart.setArea(c, new Area(
                this.xStart(c), 
                this.xStop(c), 
                start, 
                stop));
            sizeNotChangedRedrawUI();
        }

        /// <summary>
        /// Here start is the top of the range, and the bottom is derived downward. Example: start
        /// 0, div 10 and ymajorCount 5 give -50 to 0.
        /// </summary>
        public void setYAxesDiv(Single start, Single div, int chnlIdx = -1) {
            int c = chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx;
            _chart.setArea(c, new Area(
                this.xStart(c),
                this.xStop(c), 
                start - div * _chart.ymajorCount , 
                start));
            sizeNotChangedRedrawUI();
        }

        /// <summary>
        /// Sets all four bounds at once; a negative index targets the active channel.
        /// </summary>
        public void setArea(
            Single xStart,
            Single xStop,
            Single yStart,
            Single yStop, 
            int chnlIdx = -1) {
                int c = chnlIdx >= 0 ? chnlIdx : _chart.activeChIdx;
                _chart.setArea(c, new Area(
                    xStart, 
                    xStop, 
                    yStart, 
                    yStop));
                sizeNotChangedRedrawUI();
        }

        public void autoScale() {

        }


        public Int32 chnlCount {
            get { return _chart.dataset.Count; }
        }
        public Int32 markCount {
            get { return _chart.markCount; }
        }

        public Int32 nextMarkIndex {
            get {
                return _chart.nextMarkIndex;
            }
        }

        public Int32 movedMarkIndex {
            get { return _chart.movedMarkIndex; }
        }

        public Int32 deltaMarkIndex {
            get {
                return _chart.deltaMarkIndex;
            }
        }

        public Int32 activeChIdx {
            get { return _chart.activeChIdx; }
        }

        /// <summary>
        /// The setter changes the active marker without redrawing.
        /// </summary>
        public Int32 activeMarkIndex {
            get { return _chart.activeMarkIdx; }
            set { _chart.activeMarkIdx = value; }
        }

        
        /**
         * Gets the count of visible points included by current view/display area.
         * 
         * @param chnlIndex Index of the channel which has the maximum points by the area. -1 means no channel.
         * @return points count.
         */
        public Int32 getPointsCountInArea(out Int32 chnlIndex) {
            // Returns the count for the lowest-index channel that is visible and has points in
            // view, then stops. It neither adds up channels nor looks for the largest count.
            // Returns 0 with chnlIndex -1 when no channel qualifies. OnMouseUp uses it to pick the
            // active channel on a right-click.
            Int32 cnt = 0;
            chnlIndex = -1;
            for (int i = 0; i < _chart.dataset.Count; i++) {
                cnt = _chart.dataset[i].countOfPointsInArea;
                if (_chart.dataset[i].visible && cnt > 0) {
                    chnlIndex = i;
                    return cnt;
                }
            }
            return 0;
        }
        public Int32 getPointsCountInArea() {
            Int32 chnlIndex;//not used 
            return (getPointsCountInArea(out chnlIndex));
        }
        public MarkSetupInfos getMarkSetupInfos(int markIdx) {
            return _chart.getMarkSetupInfos(markIdx);
        }
        /**
         * MarkIdx:标志索引
         * chIdx：信道索引
         * xValue:标志在x轴上的值
         * visible：标志的可见性
         */
        public void setMark(Int32 markIdx, Int32 chIdx, Single xValue, Boolean visible) {
            // Only the x value is used; yval stays at zero. markIdx is made active first because
            // setActiveMark itself takes no marker index.
            var xval = new PointF();
            var yval = new PointF();
            xval.X = xValue;
            _chart.activeMarkIdx = markIdx;
            _chart.setActiveMark(chIdx, yval, xval);
            _chart.markEnable(markIdx, visible);
            sizeNotChangedRedrawUI();
        }

        public void setMarkerAt(Int32 markIdx, Int32 chIdx, Point location) {
            // location is in client pixels, the same space as mouse event locations.
            _chart.setMarkOnPoint(markIdx, chIdx, location);
            sizeNotChangedRedrawUI();
        }

        public void setMarkerActive(Int32 markIdx) {
            _chart.setMarkerActive(markIdx);
            sizeNotChangedRedrawUI();
        }

        public void moveMarkerTo(Point location) {
            // Moves whichever marker is currently active.
            _chart.setActiveMarkOnClick(location);
            sizeNotChangedRedrawUI();
        }
        /**
         * Sets the delta marker's visible status.
         * 
         * @param Boolean visible
         * @param Float xdelta -- the delta value
         * @return void
         */
        public void setDeltaMark(Boolean visible,Single xdelta) {
            // Applies to the currently active marker.
            setDeltaMark(activeMarkIndex, visible, xdelta);
        }
        /**
         * Sets the delta marker's visible status.
         * 
         * @param Int32 mrkIdx -- which marker
         * @param Boolean visible
         * @param Float xdelta -- the delta value
         * @return void
         */
        public void setDeltaMark(Int32 mrkIdx, Boolean visible, Single xdelta) {
            // Only indexes 0 to 4 are accepted; other values are ignored with no redraw.
            if(mrkIdx >= 0 && mrkIdx < 5) {
                _chart.markDeltaEnable(mrkIdx, visible, xdelta);
                sizeNotChangedRedrawUI();
            }
        }

        /**
         * Sets marker GUI appearance at the x axies
         * 
         * @param shapeVisible if true, show the triangle shap at the x axies; else not show
         * @param Int32 markIdx  the specified marker
         * @return null
         */
        public void setMarkShape(Int32 markIdx, Boolean shapeVisible) {
            _chart.markShapeEnable(markIdx, shapeVisible);
            sizeNotChangedRedrawUI();
        }

        public void markDisable() {
            _chart.markDisable();
            sizeNotChangedRedrawUI();
        }

        public void markToTrough() {
            // This and the next two methods change only the type of the active marker.
            _chart.activeMark.markType = MarkType.Trough;
            sizeNotChangedRedrawUI();
        }

        public void markToPeak() {
            _chart.activeMark.markType = MarkType.Peak;
            sizeNotChangedRedrawUI();
        }

        public void markToNextPeak() {
            _chart.activeMark.markType = _chart.activeMark.getNextPeakType;
            sizeNotChangedRedrawUI();
        }
       

        /**
         * Set limit value and  visible status
         * 2011年8月18日：设置limit 时，默认limitDelta 为 0
         * 
         */
        public void setLimit(Single value, Boolean visible = true) {
            // Each call resets the delta to 0. With visible false no redraw is requested here, so
            // the change shows at the next redraw.
            _chart.limitValue = value;
            _chart.limitVisible = visible;
            _chart.limitDelta = 0;
            if (visible) {
                sizeNotChangedRedrawUI();
            }
        }

        /**
         * Set limit value, delta value and visible status
         * 
         */
        public void setLimit(Single value, Single delta, Boolean visible = true) {
            // Same as the overload above, but the delta is given explicitly.
            _chart.limitValue = value;
            _chart.limitDelta = delta;
            _chart.limitVisible = visible;
            if (visible) {
                sizeNotChangedRedrawUI();
            }
        }

        /**
         * Sets the pass/fail flag limit scope.
         * 
         * @param Boolean Value
         *      True 表示limit 边界作用范围是激活通道；False 表示所有通道
         * @return void
         */
        public void setLimitScope(Boolean activeChnlOnly) {
            _chart.limitActiveChnlOnly = activeChnlOnly;
            // Redraws only while the limit is visible.
            if (_chart.limitVisible) {
                sizeNotChangedRedrawUI();
            }
        }

        /**
         * Show or hide Pass/Fail flag.  There are only two return values for Pass/Fail decision, "Pass" or "Fail".
         * 
         * @param Boolean visible    True: show flag, False: hide flag
         * @return void
         */
        public void setPassFail(Boolean visible) {
            _chart.PassFailVisible = visible;
            // Redraws only when the flag is being shown.
            if (_chart.PassFailVisible) {
                sizeNotChangedRedrawUI();
            }
        }
        /**
         * 获取是否通过的评判结果；
         * 
         * @return Boolean
         */
        public Boolean getPassed() {
            return _chart.isPassed;
        }
        /**
         * Sets memos. visible when exists memo string.
         * 
         * @param List<String> lines Which string that should be displayed in memo area.  If zero items in the list and
         * the visible parameter is false, the memo will invisible and no content.
         * @param Font afont
         * @param Color color
         * @param Boolean visible. when true but no any item in the list, the memo will invisible and no content.  
         * @return Void 
         */
        public void setMemos(List<String> lines, Font afont, Color color, Boolean visible = true) {
            // The font is copied with Regular style, and a null font keeps the previous one. The
            // list is cleared before new lines are added, so a null or empty list leaves no memo
            // text.
            _chart.memosColor = color;
            _chart.memosVisible = visible;
            if (afont != null) {
                _chart.memosFont = new Font(afont, FontStyle.Regular);
            }
            _chart.memos.Clear();
            if (lines != null) {
                _chart.memos.AddRange(lines);
            }
            if (visible)
                sizeNotChangedRedrawUI();
        }

        /**
         * Gets the memo strings that would be visible. 
         * 
         * @return List<string> if any string exist under same conditions of "setMemos"; null with reverse conditions.
         */
        public List<string> getMemos() {
            // Returns the chart's own list object, so changes made by the caller alter the memos
            // drawn next. Returns null when there are none.
            if (_chart.memos.Count > 0) return _chart.memos;
            else return null;
        }
        #endregion
        #region Private Methods
        /**
         * When the scale grid was start by manual controller with left-mouse. 
         * The end convinient situation should as follow:
         *   out-of the scale grid and up the left-mouse button.
         */
        private void zoomin() {
            // Both stored pixel points are converted to values of the active channel, and min/max
            // makes the result independent of drag direction. Example: a press mapping to (100,50)
            // and a release mapping to (10,80) give x 10 to 100 and y 50 to 80.
            PointF d = _chart.p2w(_mlGridDn,_chart.activeChIdx);
            PointF u = _chart.p2w(_mlGridUp,_chart.activeChIdx);
            _chart.setArea(_chart.activeChIdx, new Area(Math.Min(d.X, u.X), Math.Max(d.X, u.X), Math.Min(d.Y, u.Y), Math.Max(d.Y, u.Y)));
            sizeNotChangedRedrawUI();
        }
        public void suspendDraw() {
            _isSuspended = true;
        }
        /// <summary>
        /// Clears suspension. Only with performDraw true is a full re-layout drawn at once.
        /// </summary>
        public void resumeDraw(Boolean performDraw = false) {
            _isSuspended = false;
            if (performDraw)
                sizeChangedRedrawUI();
        }
        /**
         *  Automatic scroll view and display lastest added data in the area of the given channel.
         */
        private void autoScroll(Int32 chnlIdx) {
            // When the channel's largest x lies beyond the right edge of the shared area, the x
            // pan is set to that overshoot in pixels, negated. Example: max x 120, xint.max 100,
            // span 100 and width 500 give -(20/100*500) = -100. The int cast truncates toward
            // zero.
            PointF p = _chart.dataset[chnlIdx].getMaxPoint("X");
            if (_chart.area.xoutsideMax(p)) {
                _chart.xmvment = -(int)((p.X - _chart.area.xint.max) / _chart.area.xint.span * _chart.area.recf.Size.Width);
            }
            sizeNotChangedRedrawUI();
        }

        /**
         *  Automatic scroll view and display the data that it brought in method itself parameters,
         *  in the area of the given channel.
         */
        private void autoScroll(Int32 chnlIdx, PointF data) {
            // Same computation using the supplied point; only its x value matters.
            if (_chart.area.xoutsideMax(data)) {
                _chart.xmvment = -(int)((data.X - _chart.area.xint.max) / _chart.area.xint.span * _chart.area.recf.Size.Width);
            }
            sizeNotChangedRedrawUI();
        }

        /**
         *   Reset XAxis's interval.
         * 
         */
        private void resetXAxisInterval(PointF xAxisMaxPoint) {
            // Keeps the span and places the maximum one unit past the point. Example: x 99 with
            // span 50 gives 50 to 100.
            Single max = xAxisMaxPoint.X + 1;
            Single min = max - _chart.area.xint.span;
            _chart.area.xint = new Interval(min, max);
        }

        /**
         *   Combination method to implements the method XXXRedrawUI.
         */
        private void sizeChangedRedrawUI() {
            // In the designer it draws unconditionally, so the design surface shows the chart; at
            // run time it draws only when not suspended. The pan reset runs before resize.
            Boolean draw = false;
            if (DesignMode) draw = true;
            else draw = !_isSuspended;
            if (draw) {
                this.clearChartMovement();
                _chart.resize();
                Invalidate();
            }
        }
        /// <summary>
        /// Only invalidates. The chart image is not rebuilt, and paint overlays the selection
        /// rectangle.
        /// </summary>
        private void updateScaleGridRedrawUI(Rectangle rec) {
            Boolean draw = false;
            if (DesignMode) draw = true;
            else draw = !_isSuspended;
            if (draw) {
                Invalidate();
            }
        }
        /// <summary>
        /// Same gate as above, but it rebuilds the image with update2 instead of re-laying out.
        /// </summary>
        private void sizeNotChangedRedrawUI() {
            Boolean draw = false;
            if (DesignMode) draw = true;
            else draw = !_isSuspended;
            if (draw) {
                this.clearChartMovement();
                _chart.update2();
                Invalidate();
            }
        }
        /// <summary>
        /// When scrolling is disabled on an axis, both offsets for that axis are zeroed on each
        /// redraw. Because OnMouseMove redraws right after setting xmvment or ymvment, an axis drag
        /// then shows no movement.
        /// </summary>
        private void clearChartMovement() {
            if (!_isXScrollEnable) {
                _chart.xmvment = 0;
                _chart.prexmvment = 0;
            }
            if (!_isYScrollEnable) {
                _chart.ymvment = 0;
                _chart.preymvment = 0;
            }
        }
        public void SetPeakFlag(Boolean value) {
            // Stored only; the flag takes effect at the next redraw.
            _chart.peakShapeFlag = value;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Turning auto-scroll off copies the current x offset into prexmvment, so the next manual
        /// x drag continues from the auto-scrolled position.
        /// </summary>
        [Browsable(true), Category("Chart Options"), Description("查询或设置X轴数据超出设定区域时自动滚动")]
        public Boolean isAutoXScroll {
            get { return _isAutoXScroll; }
            set {
                _isAutoXScroll = value;
                if (!_isAutoXScroll) {
                    _chart.prexmvment = _chart.xmvment;
                }
            }
        }
        
        /**
         * 布局各层
         */ 
		#region XAxes Title
		#region layer title
		[Browsable(true),Category("Title Options"),Description("查询或设置标题文本")]
		public String title{
			get{return _chart.titleLabel;}
			set{
				// Like every styling setter below, it re-renders through sizeNotChangedRedrawUI,
				// which respects suspension.
				_chart.titleLabel = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Title Options"),Description("查询或设置标题文本的字体")]
		public System.Drawing.Font titleFont{
			get{return _chart.titleFont;}
			set{
				_chart.titleFont = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Title Options"),Description("查询或设置标题文本的颜色")]
		public System.Drawing.Color titleForeColor{
			get{return _chart.titleLayer.foreColor;}
			set{_chart.titleLayer.foreColor = value;
				sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Title Options"),Description("查询或设置标题层边框颜色")]
		public System.Drawing.Color titleBorderLineColor{
			get{return _chart.titleLayer.borderColor;}
			set{
				_chart.titleLayer.borderColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Title Options"),Description("查询或设置标题层外边框颜色")]
		public System.Drawing.Color titleMarginColor{
			get{return _chart.titleLayer.marginColor;}
			set{
				_chart.titleLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Title Options"),Description("查询或设置标题层内边框颜色")]
		public System.Drawing.Color titlePaddingColor{
			get{return _chart.titleLayer.paddingColor;}
			set{
				_chart.titleLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Title Options"),Description("查询或设置标题层的背景颜色")]
		public System.Drawing.Color titleBackColor{
			get{return _chart.titleLayer.bkgrndColor;}
			set{
				_chart.titleLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		
		#endregion
		#region x title
		#region x title and  label
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X坐标轴的标题")]
		public String xaxisTitle{
			get{return _chart.xtitleLabel;}
			set{
				_chart.xtitleLabel = value;sizeNotChangedRedrawUI();
			}
		}

		/// <summary>
		/// Out-of-range values are dropped silently. The count also divides the span in xDiv and
		/// scales setXAxesDiv.
		/// </summary>
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴大格数量")]
		public Int32 xmajorCount{
			get{return _chart.xmajorCount;}
			set{
				if(value >= MINMAJORCOUNT && value <= MAXMAJORCOUNT) {
					_chart.xmajorCount = value;
					sizeNotChangedRedrawUI();
				}
			}
		}

		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴小格数量")]
		public Int32 xminorCount{
			get{return _chart.xminorCount;}
			set{
				if(value >= MINMINORCOUNT && value <= MAXMINORCOUNT) {
					_chart.xminorCount = value;
					sizeNotChangedRedrawUI();
				}
			}
		}
        /// <summary>
        /// Toggles drawing of the x minor lines and redraws.
        /// </summary>
        [Browsable(true), Category("X Axis Options"), Description("查询或设置X轴小格数量")]
        public Boolean xminorVisible {
            get { return _chart.xminorVisible; }
            set {
                _chart.xminorVisible = value;
                sizeNotChangedRedrawUI();
            }
        }
		
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴大格分隔线的宽度")]
		public Int32 xMajorLineWidth{
			get{return _chart.xmajorWidth;}
			set{
				_chart.xmajorWidth = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴小格分隔线的宽度")]
		public Int32 xMinorLineWidth{
			get{return _chart.xminorWidth;}
			set{
				_chart.xminorWidth = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴文本的颜色")]
		public System.Drawing.Color xlabelColor{
			get{return _chart.xlblLayer.foreColor;}
			set{
				_chart.xlblLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴坐标文本字体")]
		public System.Drawing.Font xLabelFont{
			get{return _chart.xLabelFont;}
			set{
				_chart.xLabelFont = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴标题字体")]
		public System.Drawing.Font xtitleFont{
			get{return _chart.xtitleFont;}
			set{
				_chart.xtitleFont = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region X Axes Layer
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴层边框颜色")]
		public System.Drawing.Color xBorderLineColor{
			get{return _chart.xaxesLayer.borderColor;}
			set{
				_chart.xaxesLayer.borderColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X坐标轴线的颜色")]
		public System.Drawing.Color xAixsLineColor{
			get{return _chart.xaxesLayer.foreColor;}
			set{
				_chart.xaxesLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴层外边框颜色")]
		public System.Drawing.Color xAixsMarginColor{
			get{return _chart.xaxesLayer.marginColor;}
			set{
				_chart.xaxesLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴层内边框颜色")]
		public System.Drawing.Color xAixsPaddingColor{
			get{return _chart.xaxesLayer.paddingColor;}
			set{
				_chart.xaxesLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴的背景颜色")]
		public System.Drawing.Color xAixsBackColor{
			get{return _chart.xaxesLayer.bkgrndColor;}
			set{
				_chart.xaxesLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region X Axes Label Layer
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴标签层外边框颜色")]
		public System.Drawing.Color xAixsLabelMarginColor{
			get{return _chart.xlblLayer.marginColor;}
			set{
				_chart.xlblLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴标签层内边框颜色")]
		public System.Drawing.Color xAixsLabelPaddingColor{
			get{return _chart.xlblLayer.paddingColor;}
			set{
				_chart.xlblLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴标签层的背景颜色")]
		public System.Drawing.Color xAixsLabelBackColor{
			get{return _chart.xlblLayer.bkgrndColor;}
			set{
				_chart.xlblLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region X Title Layer
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴层外边框颜色")]
		public System.Drawing.Color xTitleLayerMarginColor{
			get{return _chart.xtitleLayer.marginColor;}
			set{
				_chart.xtitleLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴层内边框颜色")]
		public System.Drawing.Color xTitleLayerPaddingColor{
			get{return _chart.xtitleLayer.paddingColor;}
			set{
				_chart.xtitleLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X标题层的背景颜色")]
		public System.Drawing.Color xTitleLayerBackColor{
			get{return _chart.xtitleLayer.bkgrndColor;}
			set{
				_chart.xtitleLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("X Axis Options"),Description("查询或设置X轴标题文本的颜色")]
		public System.Drawing.Color xTitleForeColor{
			get{return _chart.xtitleLayer.foreColor;}
			set{
				_chart.xtitleLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
        #endregion
		#endregion
		#region Y title
		#region Y title and label

		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y坐标轴的标题")]
		public String yaxisTitle{
			get{return _chart.ytitleLabel;}
			set{
				_chart.ytitleLabel = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴标题字体")]
		public System.Drawing.Font yTitleFont{
			get{return _chart.ytitleFont;}
			set{
				_chart.ytitleFont = value;sizeNotChangedRedrawUI();
			}
		}
		/// <summary>
		/// Same range rule as xmajorCount; the value feeds yDiv and setYAxesDiv.
		/// </summary>
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴大格数量")]
		public Int32 ymajorCount{
			get{return _chart.ymajorCount;}
			set{
				if(value >= MINMAJORCOUNT && value <= MAXMAJORCOUNT) {
					_chart.ymajorCount = value;
					sizeNotChangedRedrawUI();
				}
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴小格数量")]
		public Int32 yminorCount{
			get{return _chart.yminorCount;}
			set{
				if(value >= MINMINORCOUNT && value <= MAXMINORCOUNT) {
					_chart.yminorCount = value;
					sizeNotChangedRedrawUI();
				}
			}
		}
        [Browsable(true), Category("Y Axis Options"), Description("查询或设置Y轴小格数量")]
        public Boolean yminorVisible {
            get { return _chart.yminorVisible; }
            set {
                _chart.yminorVisible = value;
                sizeNotChangedRedrawUI();
            }
        }
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴大格分隔线的宽度")]
		public Int32 yMajorLineWidth{
			get{return _chart.ymajorWidth;}
			set{
				_chart.ymajorWidth = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴小格分隔线的宽度")]
		public Int32 yMinorLineWidth{
			get{return _chart.yminorWidth;}
			set{
				_chart.yminorWidth = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴文本的颜色")]
		public System.Drawing.Color ylabelColor{
			get{return _chart.ylblLayer.foreColor;}
			set{
				_chart.ylblLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴标题文本的颜色")]
		public System.Drawing.Color yTitleForeColor{
			get{return _chart.ytitleLayer.foreColor;}
			set{
				_chart.ytitleLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y坐标轴线的颜色")]
		public System.Drawing.Color yAixsLineColor{
			get{return _chart.yaxesLayer.foreColor;}
			set{
				_chart.yaxesLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴坐标文本字体")]
		public System.Drawing.Font yLabelFont{
			get{return _chart.yLabelFont;}
			set{
				_chart.yLabelFont = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region Y Axes Layer
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴层边框颜色")]
		public System.Drawing.Color yBorderLineColor{
			get{return _chart.yaxesLayer.borderColor;}
			set{
				_chart.yaxesLayer.borderColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴层外边框颜色")]
		public System.Drawing.Color yAixsMarginColor{
			get{return _chart.yaxesLayer.marginColor;}
			set{
				_chart.yaxesLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴层内边框颜色")]
		public System.Drawing.Color yAixsPaddingColor{
			get{return _chart.yaxesLayer.paddingColor;}
			set{
				_chart.yaxesLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴的背景颜色")]
		public System.Drawing.Color yAixsBackColor{
			get{return _chart.yaxesLayer.bkgrndColor;}
			set{
				_chart.yaxesLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region Y Axes Label Layer
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴标签层外边框颜色")]
		public System.Drawing.Color yAixsLabelMarginColor{
			get{return _chart.ylblLayer.marginColor;}
			set{
				_chart.ylblLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴标签层内边框颜色")]
		public System.Drawing.Color yAixsLabelPaddingColor{
			get{return _chart.ylblLayer.paddingColor;}
			set{
				_chart.ylblLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴标签层的背景颜色")]
		public System.Drawing.Color yAixsLabelBackColor{
			get{return _chart.ylblLayer.bkgrndColor;}
			set{
				_chart.ylblLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region Y Title Layer
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴层外边框颜色")]
		public System.Drawing.Color yTitleLayerMarginColor{
			get{return _chart.ytitleLayer.marginColor;}
			set{
				_chart.ytitleLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置Y轴层内边框颜色")]
		public System.Drawing.Color yTitleLayerPaddingColor{
			get{return _chart.ytitleLayer.paddingColor;}
			set{
				_chart.ytitleLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Y Axis Options"),Description("查询或设置X标题层的背景颜色")]
		public System.Drawing.Color yTitleLayerBackColor{
			get{return _chart.ytitleLayer.bkgrndColor;}
			set{
				_chart.ytitleLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
		#endregion
        #region Grid
		[Browsable(true),Category("Grid Options"),Description("查询或设置网格线颜色")]
		public System.Drawing.Color gridLineColor{
			get{return _chart.gridLayer.foreColor;}
			set{
				_chart.gridLayer.foreColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Grid Options"),Description("查询或设置网格线的背景颜色")]
		public System.Drawing.Color gridBackColor{
			get{return _chart.gridLayer.bkgrndColor;}
			set{
				_chart.gridLayer.bkgrndColor = value;sizeNotChangedRedrawUI();
			}
		}
        
		[Browsable(true),Category("Grid Options"),Description("查询或设置网格层边框颜色")]
		public System.Drawing.Color gridBorderLineColor{
			get{return _chart.gridLayer.borderColor;}
			set{
				_chart.gridLayer.borderColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Grid Options"),Description("查询或设置表格层外边框颜色")]
		public System.Drawing.Color gridMarginColor{
			get{return _chart.gridLayer.marginColor;}
			set{
				_chart.gridLayer.marginColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Grid Options"),Description("查询或设置表格层内边框颜色")]
		public System.Drawing.Color gridPaddingColor{
			get{return _chart.gridLayer.paddingColor;}
			set{
				_chart.gridLayer.paddingColor = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region Layers Options
        [Browsable(true), Category("Layers Options"), Description("设置各层外边框颜色")]
		public System.Drawing.Color layerMarginColor{
			// The getter reads only the title layer, while the setter passes the property name to
			// setLayersColor to apply the color across layers. If one layer is later changed on
			// its own, the getter may not match the others.
			get{return _chart.titleLayer.marginColor;}
			set{
				_chart.setLayersColor(value,"marginColor");sizeNotChangedRedrawUI();
			}
		}
        [Browsable(true), Category("Layers Options"), Description("设置各层内边框颜色")]
		public System.Drawing.Color layerPaddingColor{
			get{return _chart.titleLayer.paddingColor;}
			set{
				_chart.setLayersColor(value,"paddingColor");sizeNotChangedRedrawUI();
			}
		}
        [Browsable(true), Category("Layers Options"), Description("设置各层边框颜色")]
		public System.Drawing.Color layerBorderColor{
			get{return _chart.titleLayer.borderColor;}
			set{
				_chart.setLayersColor(value,"borderColor");sizeNotChangedRedrawUI();
			}
		}
        
        [Browsable(true), Category("Layers Options"), Description("设置各层前景颜色")]
		public System.Drawing.Color layerForeColor{
			get{return _chart.titleLayer.foreColor;}
			set{
				_chart.setLayersColor(value,"foreColor");sizeNotChangedRedrawUI();
			}
		}
        [Browsable(true), Category("Layers Options"), Description("设置各层背景颜色")]
		public System.Drawing.Color layerBackColor{
			get{return _chart.titleLayer.bkgrndColor;}
			set{
				_chart.setLayersColor(value,"bkgrndColor");sizeNotChangedRedrawUI();
			}
		}
        
		#endregion
        #region Layer Visible
		[Browsable(true),Category("Layer Visible"),Description("Title Layer 可见性")]
		public Boolean titleLayerVisible{
			// Each visibility setter changes one layer's flag and re-renders without a resize.
			get{return _chart.titleLayer.visible;}
			set{
				_chart.titleLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Layer Visible"),Description("Y Title Layer 可见性")]
		public Boolean ytitleLayerVisible{
			get{return _chart.ytitleLayer.visible;}
			set{
				_chart.ytitleLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Layer Visible"),Description("X Title Layer 可见性")]
		public Boolean xtitleLayerVisible{
			get{return _chart.xtitleLayer.visible;}
			set{
				_chart.xtitleLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("Layer Visible"),Description("Y Label Layer 可见性")]
		public Boolean ylblLayerVisible{
			get{return _chart.ylblLayer.visible;}
			set{
				_chart.ylblLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Layer Visible"),Description("X Label Layer 可见性")]
		public Boolean xlblLayerVisible{
			get{return _chart.xlblLayer.visible;}
			set{
				_chart.xlblLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Layer Visible"),Description("Y Axes  Layer 可见性")]
		public Boolean yaxesLayerVisible{
			get{return _chart.yaxesLayer.visible;}
			set{
				_chart.yaxesLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Layer Visible"),Description("X Axes  Layer 可见性")]
		public Boolean xaxesLayerVisible{
			get{return _chart.xaxesLayer.visible;}
			set{
				_chart.xaxesLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}

		[Browsable(true),Category("Layer Visible"),Description("Legend Layer 可见性")]
		public Boolean legendLayerVisible{
			get{return _chart.legendLayer.visible;}
			set{
				_chart.legendLayer.visible = value;sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #region Legend
		[Browsable(true),Category("legend"),Description("查询或设置通道标识栏的文本字体")]
		public Font lgndFont{
			// Font setters store the given object in the chart and re-render; no copy is made
			// here.
			get{return _chart.lgndFont;}
			set{
				_chart.lgndFont = value;sizeNotChangedRedrawUI();}
		}
		#endregion
        #region Marks
		[Browsable(true),Category("marks"),Description("查询或设置mark文本字体")]
		public System.Drawing.Font markFont{
			get{return _chart.markFont;}
			set{
				_chart.markFont = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("marks"),Description("查询或设置mark文本颜色")]
		public System.Drawing.Color markColor{
			get{return _chart.markColor;}
			set{
				_chart.markColor = value;sizeNotChangedRedrawUI();
			}
		}
		[Browsable(true),Category("marks"),Description("查询或设置mark序号文本颜色")]
		public System.Drawing.Color markNOColor {
			get{return _chart.markNOColor;}
			set{
				_chart.markNOColor = value;sizeNotChangedRedrawUI();
			}
		}
		/// <summary>
		/// No redraw; the color is used the next time a selection is painted.
		/// </summary>
		[Browsable(true),Category("marks"),Description("查询或设置selection文颜色")]
		public Color selectionColor {
			get{return _selectionColor;}
			set{_selectionColor = value;
			}
		}
		#endregion
		#region Limit
		[Browsable(true),Category("limit"),Description("查询或设置limit文本字体")]
		public Font limitLabelFont{
			get{return _chart.limitLabelFont;}
			set{
				_chart.limitLabelFont = value;
				sizeNotChangedRedrawUI();
			}
		}
		#endregion
        #endregion
        #endregion
    }
}
