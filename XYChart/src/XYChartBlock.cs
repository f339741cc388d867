/*
 * Holds one chart panel: its layout pieces (title, marker-label strip, axis titles, tick labels,
 * legend, grid), two coordinate areas, the data channels and the markers. The constructor builds
 * the pieces and fixes their layout order in _chatDivs. Layout walks that list, and each piece
 * takes a strip from the remaining client rectangle. The grid comes last and receives what is
 * left, and the edge pieces are then aligned to it. Draw paints the pieces in the same order. The
 * World2Page and Page2World methods map between data values and pixels inside the grid rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace XYChart
{
	/// <summary>
	/// XY Chart 的外框
	/// </summary>
	public class XYChartBlock
	{
		/// <summary>
		/// 最小主刻度数。参见 <see cref="xmajorCount"/> 和 <see cref="ymajorCount"/>
		/// </summary>
		internal const int MINMAJORCOUNT = 2;

		/// <summary>
		/// 最大主刻度数。参见 <see cref="xmajorCount"/> 和 <see cref="ymajorCount"/>
		/// </summary>
		internal const int MAXMAJORCOUNT = 10;

		/// <summary>
		/// 最小辅助刻度数。参见 <see cref="xminorCount"/> 和 <see cref="yminorCount"/>
		/// </summary>
		internal const int MINMINORCOUNT = 2;

		/// <summary>
		/// 最大辅助刻度数。参见 <see cref="xminorCount"/> 和 <see cref="yminorCount"/>
		/// </summary>
		internal const int MAXMINORCOUNT = 5;

		#region 布局块

		/// <summary>
		/// 图框的绝对位置矩形
		/// </summary>
		internal RectangleF rect;

		/// <summary>
		/// 图框位于第几列
		/// </summary>
		internal int col = 0;
		/// <summary>
		/// 图框位于第几行
		/// </summary>
		internal int row = 0;
		/// <summary>
		/// 图框的列占位数
		/// </summary>
		internal int colSpan = 0;
		/// <summary>
		/// 图框的行占位数
		/// </summary>
		internal int rowSpan = 0;

		#endregion 布局块

		#region 过渡布局块
		/// <summary>
		/// Snapshot of the cell placement (col, row and spans). CellToCell0 writes it, and
		/// CellEqCell0 compares it with the current placement.
		/// </summary>
		internal int col0 = 0;
		internal int row0 = 0;
		internal int colSpan0 = 0;
		internal int rowSpan0 = 0;

		internal bool willBeSwapped = false;
		/// <summary>
		/// Set by SetVisible when any recognised key is given. Layout reads it to force the tick
		/// labels to be rebuilt, then clears it.
		/// </summary>
		private bool LayoutChanged = false;

		/// <summary>
		/// NewChnl overwrites this on every call, so it shows only whether the most recently
		/// created channel went to area2.
		/// </summary>
		internal bool axes2Enable = false;
		internal bool x1AutoScroll = false;
		internal DateTime x1BarRise;
		internal bool x2AutoScroll = false;
		internal DateTime x2BarRise;
		#endregion 过渡布局块

		#region 盒子
		/// <summary>
		/// 主坐标系区, 数据图形即在此区绘制
		/// </summary>
		internal AxesArea area1;
		/// <summary>
		/// 次坐标系区, 数据图形也可以在此区绘制
		/// </summary>
		internal AxesArea area2;
		/// <summary>
		/// Marker list with its active marker. Mark, the ActiveMarker helpers, ClearMarkers and
		/// Clear work on it.
		/// </summary>
		internal Markers markers;

		///////////////////////////////////////////////////////
		//! 布局盒子的配置
		private List<IChartDiv> _chatDivs;
		/// <summary>
		/// 标题
		/// </summary>
		internal Title title;
		/// <summary>
		/// Strip for marker text, laid out top-down right after the title. Contains("mrktxt")
		/// treats its empty rectangle as a miss.
		/// </summary>
		internal MarkerLabels mrkLbls;
		// X 轴 第 1 标题
		private Title _xtitle1;
		// Y 轴 第 1 标题
		private Title _ytitle1;
		// X 轴 第 2 标题
		private Title _xtitle2;
		// Y 轴 第 2 标题
		private Title _ytitle2;
		// X 轴 第 1 刻度标签
		private Labels _xlbls1;
		// Y 轴 第 1 刻度标签
		private Labels _ylbls1;
		// X 轴 第 2 刻度标签
		private Labels _xlbls2;
		// Y 轴 第 2 刻度标签
		private Labels _ylbls2;
		/// <summary>
		/// 网格区
		/// </summary>
		internal Grid grid;
		/// <summary>
		/// 图例
		/// </summary>
		internal Lgnd lgnd;
		///////////////////////////////////////////////////////
		#endregion 盒子

		#region 逻辑组件
		internal List<XYChartChnl> chnls;
		/// <summary>
		/// Maps a channel to its coordinate area, keyed by the channel's GetHashCode() value.
		/// NewChnl fills it, and MaxDPoints looks channels up through it.
		/// </summary>
		internal Dictionary<int, AxesArea> chnlAreas;

		internal int hisIdx = 0;

		internal int lgndYmv = 0; // legend Y Move
		internal Point hisLMove0, hisLMove;

		// 上下限
		internal double limitValue;
		/// <summary>
		/// Reset to false by the constructor and exposed read-only through LimitPassed.
		/// </summary>
		internal bool IsLimitPassed = false;

		internal bool visible = true;

		/// <summary>
		/// 能有效避免乱版的的数据集区布局边距（默认 2 个像素）
		/// </summary>
		internal int margin = 2;
		/// <summary>
		/// X 轴辅助刻度数（默认 2 个）参见 <see cref="MINMINORCOUNT"/>
		/// </summary>
		internal int xminorCount = MINMINORCOUNT;
		/// <summary>
		/// X 轴主刻度数（默认 5 个）参见 <see cref="MAXMINORCOUNT"/>
		/// </summary>
		internal int xmajorCount = MAXMINORCOUNT;
		/// <summary>
		/// Y 轴辅助刻度数（默认 2 个）参见 <see cref="MINMINORCOUNT"/>
		/// </summary>
		internal int yminorCount = MINMINORCOUNT;
		/// <summary>
		/// Y 轴主刻度数（默认 5 个）参见 <see cref="MAXMINORCOUNT"/>
		/// </summary>
		internal int ymajorCount = MAXMINORCOUNT;

		/// <summary>
		/// 坐标系1 显示柱状线的指示标记
		/// </summary>
		internal bool x1BarEnable = true;
		/// <summary>
		/// 坐标系1 柱状线保留的时间
		/// </summary>
		internal readonly TimeSpan x1BarKeep = new TimeSpan((int)5E7);
		/// <summary>
		/// 坐标系1 柱状线保持模式
		/// </summary>
		internal XBarOps x1BarOps = XBarOps.None;
		/// <summary>
		/// 坐标系2 显示柱状线的指示标记
		/// </summary>
		internal bool x2BarEnable = true;
		/// <summary>
		/// 坐标系2 柱状线保留的时间
		/// </summary>
		internal readonly TimeSpan x2BarKeep = new TimeSpan((int)5E7);
		/// <summary>
		/// 坐标系2 柱状线保持模式
		/// </summary>
		internal XBarOps x2BarOps = XBarOps.None;

		#endregion 逻辑组件

		#region 构造与初始化

		/// <summary>
		/// The constructor gives each piece the same margin and a tlbr edge: T2B takes from the
		/// top, B2T from the bottom, L2R from the left and R2L from the right. Pieces on the same
		/// edge stack inward in list order, so xtitle1 sits at the very bottom with xlbls1 above
		/// it. Likewise ytitle1 is leftmost with ylbls1 inside it, and ytitle2 is rightmost with
		/// ylbls2 inside it. The grid is added last so that it receives the remainder. The tick
		/// counts are ints passed by value, so changing the count fields later does not reach the
		/// areas built here.
		/// </summary>
		internal XYChartBlock(Control component)
		{
			visible = true;
			axes2Enable = false;
			IsLimitPassed = false;

			margin = 2;
			title = new Title(component, margin, "title");
			title.xy = AxesType.X;
			title.tlbr = LayoutOpts.T2B;
			mrkLbls = new MarkerLabels(component, margin, this);
			mrkLbls.tlbr = LayoutOpts.T2B;
			//--
			_xtitle1 = new Title(component, margin, "x title 1");
			_xtitle1.xy = AxesType.X;
			_xtitle1.tlbr = LayoutOpts.B2T;
			//--
			_ytitle1 = new Title(component, margin, "y title 1");
			_ytitle1.xy = AxesType.Y;
			_ytitle1.tlbr = LayoutOpts.L2R;
			//--
			_xtitle2 = new Title(component, margin, "x title 2");
			_xtitle2.xy = AxesType.X;
			_xtitle2.tlbr = LayoutOpts.T2B;
			//--
			_ytitle2 = new Title(component, margin, "y title 2");
			_ytitle2.xy = AxesType.Y;
			_ytitle2.tlbr = LayoutOpts.R2L;
			//--
			_xlbls1 = new Labels(component, margin, this);
			_xlbls1.xy = AxesType.X;
			_xlbls1.tlbr = LayoutOpts.B2T;
			//--
			_ylbls1 = new Labels(component, margin, this);
			_ylbls1.xy = AxesType.Y;
			_ylbls1.tlbr = LayoutOpts.L2R;
			//--
			_xlbls2 = new Labels(component, margin, this);
			_xlbls2.visible = true;
			_xlbls2.xy = AxesType.X;
			_xlbls2.tlbr = LayoutOpts.T2B;
			//--
			_ylbls2 = new Labels(component, margin, this);
			_ylbls2.visible = true;
			_ylbls2.xy = AxesType.Y;
			_ylbls2.tlbr = LayoutOpts.R2L;
			//--
			grid = new Grid(component, margin, this);
			grid.shortGLEnable = false;

			lgnd = new Lgnd(component, margin);
			//---- 重要的布局顺序（网格放最后）
			_chatDivs = new List<IChartDiv>();
			_chatDivs.Add(title);
			_chatDivs.Add(mrkLbls);
			//--
			_chatDivs.Add(_xtitle2);
			_chatDivs.Add(_xlbls2);
			//--
			_chatDivs.Add(_xtitle1);
			_chatDivs.Add(_xlbls1);
			//--
			_chatDivs.Add(_ytitle1);
			_chatDivs.Add(_ylbls1);
			_chatDivs.Add(lgnd);
			//--
			_chatDivs.Add(_ytitle2);
			_chatDivs.Add(_ylbls2);
			//--
			_chatDivs.Add(grid);

			//
			// 图明细
			//
			rect = component.ClientRectangle;
			// 坐标系
			area1 = new AxesArea(0, 100, 0, 100, xminorCount, xmajorCount, yminorCount, ymajorCount);
			area1.id = AxesAreaType.Area1;
			// 另一个坐标系
			area2 = new AxesArea(0, 100, 0, 100, xminorCount, xmajorCount, yminorCount, ymajorCount);
			area2.id = AxesAreaType.Area2;

			// 绑定坐标系刻度
			_xlbls1.BindAxesArea(area1);
			_ylbls1.BindAxesArea(area1);
			_xlbls2.BindAxesArea(area2);
			_ylbls2.BindAxesArea(area2);
			grid.BindAxesAreas(area1, area2);

			//---- 计算布局矩形
			// 布局占用全部 计算布局矩形
			col = 1;
			row = 1;
			colSpan = 1;
			rowSpan = 1;
			// The snapshot is taken right away, so CellEqCell0 returns true until the cell fields
			// change.
			CellToCell0();

			chnls = new List<XYChartChnl>();
			chnlAreas = new Dictionary<int, AxesArea>();

			markers = new Markers();
		}
		#endregion 构造与初始化

		#region 过渡布局矩形
		/// <summary>
		/// Copies the current cell placement into the snapshot fields.
		/// </summary>
		internal void CellToCell0()
		{
			col0 = col;
			row0 = row;
			colSpan0 = colSpan;
			rowSpan0 = rowSpan;
		}
		/// <summary>
		/// Compares the current placement with the snapshot. Both are packed into Rectangle values
		/// as (col, row, colSpan, rowSpan), so any single difference makes it false.
		/// </summary>
		internal bool CellEqCell0()
		{
			Rectangle r0 = new Rectangle(col0, row0, colSpan0, rowSpan0);
			Rectangle r = new Rectangle(col, row, colSpan, rowSpan);
			return r0.Equals(r);
		}
		#endregion 过渡布局矩形

		#region 样式设置
		/// <summary>
		/// Parses comma-separated "key:value" pairs, for example "Title:TRUE, lgnd:no". The whole
		/// text is lowercased and trimmed, so this shows the title and hides the legend. Only the
		/// exact value "true" means visible; any other value hides the piece. The "grid" key
		/// toggles only the minor grid lines. A pair without a colon makes Substring throw
		/// ArgumentOutOfRangeException. Unknown keys are ignored and do not set LayoutChanged.
		/// </summary>
		public void SetVisible(string styleText)
		{
			string k, l, t;
			int i;
			string[] props = styleText.Split(',');
			// Reset first, so only the keys in this call decide whether the next Layout is forced
			// to rebuild the labels.
			LayoutChanged = false;
			foreach (var prop in props) {
				t = prop.ToLower().Trim();
				i = t.IndexOf(':');
				k = t.Substring(0, i).Trim();
				l = t.Substring(i + 1).Trim();
				bool b = l == "true";
				bool anyprop = true;
				switch (k) {
					case "title":
						this.title.visible = b;
						break;
					case "xtitle1":
						this._xtitle1.visible = b;
						break;
					case "ytitle1":
						this._ytitle1.visible = b;
						break;
					case "xtitle2":
						this._xtitle2.visible = b;
						break;
					case "ytitle2":
						this._ytitle2.visible = b;
						break;
					case "xlbls1":
						this._xlbls1.visible = b;
						break;
					case "ylbls1":
						this._ylbls1.visible = b;
						break;
					case "xlbls2":
						this._xlbls2.visible = b;
						break;
					case "ylbls2":
						this._ylbls2.visible = b;
						break;
					//--
					case "grid":
						this.grid.minorGLVisible = b;
						break;
					//--
					case "lgnd":
						this.lgnd.visible = b;
						break;
					default:
						anyprop = false;
						break;
				}
				LayoutChanged = LayoutChanged || anyprop;
			}
		}
		/// <summary>
		/// Uses the same "key:value" parsing and rules as SetVisible but sets border visibility,
		/// and here "grid" sets the grid's border. It does not mark the layout as changed.
		/// </summary>
		public void SetBorderVisible(string styleText)
		{
			string k, l, t;
			int i;
			string[] props = styleText.Split(',');
			foreach (var prop in props) {
				t = prop.ToLower().Trim();
				i = t.IndexOf(':');
				k = t.Substring(0, i).Trim();
				l = t.Substring(i + 1).Trim();
				bool b = l == "true";
				switch (k) {
					case "title":
						this.title.borderVisible = b;
						break;
					case "xtitle1":
						this._xtitle1.borderVisible = b;
						break;
					case "ytitle1":
						this._ytitle1.borderVisible = b;
						break;
					case "xtitle2":
						this._xtitle2.borderVisible = b;
						break;
					case "ytitle2":
						this._ytitle2.borderVisible = b;
						break;
					case "xlbls1":
						this._xlbls1.borderVisible = b;
						break;
					case "ylbls1":
						this._ylbls1.borderVisible = b;
						break;
					case "xlbls2":
						this._xlbls2.borderVisible = b;
						break;
					case "ylbls2":
						this._ylbls2.borderVisible = b;
						break;
					case "grid":
						this.grid.borderVisible = b;
						break;
					case "lgnd":
						this.lgnd.borderVisible = b;
						break;
					default:
						break;
				}
			}
		}
		/// <summary>
		/// Only the key is lowercased, so title text keeps its case. The split on commas comes
		/// first and text after the first colon is kept, so "title: Temp: C" gives "Temp: C". A
		/// title cannot contain a comma. Keys other than the five title names are ignored.
		/// </summary>
		public void SetTitle(string titleText)
		{
			string k, l;
			int i;
			string[] props = titleText.Split(',');

			foreach (var prop in props) {
				i = prop.IndexOf(':');
				k = prop.Substring(0, i).Trim();
				l = prop.Substring(i + 1).Trim();
				switch (k.ToLower()) {
					case "title":
						this.title.title = l;
						break;
					case "xtitle1":
						this._xtitle1.title = l;
						break;
					case "ytitle1":
						this._ytitle1.title = l;
						break;
					case "xtitle2":
						this._xtitle2.title = l;
						break;
					case "ytitle2":
						this._ytitle2.title = l;
						break;
				}
			}
		}
		#endregion 样式设置

		#region ResetArea & GetAreaInfo
		/// <summary>
		/// Both ResetArea1 and ResetArea2 delegate to ResetArea with their own area.
		/// </summary>
		public void ResetArea1(double xstart, double xspan, double ystart, double yspan)
		{
			this.ResetArea(this.area1, xstart, xspan, ystart, yspan);
		}
		public void ResetArea2(double xstart, double xspan, double ystart, double yspan)
		{
			this.ResetArea(this.area2, xstart, xspan, ystart, yspan);
		}
		/// <summary>
		/// Writes the range both as the current values and as the "0" copies, zeroes the movement
		/// offsets and flags both axes so their labels are recomputed.
		/// </summary>
		private void ResetArea(AxesArea area, double xstart, double xspan, double ystart, double yspan)
		{
			area.xstart = xstart;
			area.xspan = xspan;
			area.ystart = ystart;
			area.yspan = yspan;
			area.xstart0 = xstart;
			area.xspan0 = xspan;
			area.ystart0 = ystart;
			area.yspan0 = yspan;
			area.xmvmnt = 0;
			area.ymvmnt = 0;
			area.xLabelReset = true;
			area.yLabelReset = true;
		}
		/// <summary>
		/// Returns the current range, which PushArea may have changed since the last reset.
		/// </summary>
		public void GetArea1(out double xstart, out double xspan, out double ystart, out double yspan)
		{
			xstart = this.area1.xstart;
			xspan = this.area1.xspan;
			ystart = this.area1.ystart;
			yspan = this.area1.yspan;
		}
		public void GetArea2(out double xstart, out double xspan, out double ystart, out double yspan)
		{
			xstart = this.area2.xstart;
			xspan = this.area2.xspan;
			ystart = this.area2.ystart;
			yspan = this.area2.yspan;
		}
		/// <summary>
		/// PopArea reads, and PushArea restores, the current range and movement offsets. PushArea
		/// does not touch the "0" copies or the label reset flags.
		/// </summary>
		internal void PopArea(AxesArea area
			, out double xstart, out double xspan
			, out double ystart, out double yspan
			, out int xmvmnt, out int ymvmnt)
		{
			xstart = area.xstart;
			xspan = area.xspan;
			ystart = area.ystart;
			yspan = area.yspan;
			xmvmnt = area.xmvmnt;
			ymvmnt = area.ymvmnt;
		}
		internal void PushArea(AxesArea area
			, double xstart, double xspan
			, double ystart, double yspan
			, int xmvmnt, int ymvmnt)
		{
			area.xstart = xstart;
			area.xspan = xspan;
			area.ystart = ystart;
			area.yspan = yspan;
			area.xmvmnt = xmvmnt;
			area.ymvmnt = ymvmnt;
		}
		#endregion ResetArea & GetAreaInfo

		#region property
		/// <summary>
		/// 图块的名称，由属性窗口或程序写入
		/// </summary>
		public string BlockName
		{
			// The block name is the main title's text, so SetTitle with the "title" key renames
			// the block as well.
			get { return this.title.title; }
			set { this.title.title = value; }
		}
		// 坐标系1 - X轴的宽度
		internal float XLbls1Width
		{
			// These widths are only meaningful after Layout has placed the labels.
			get { return this._xlbls1.rect.Width; }
		}
		// 坐标系2 - X轴的宽度
		internal float XLbls2Width
		{
			get { return this._xlbls2.rect.Width; }
		}

		public bool LimitPassed
		{
			get { return this.IsLimitPassed; }
		}

		/// <summary>
		/// The part name is trimmed and compared case-insensitively. An unknown name returns false.
		/// </summary>
		internal bool Contains(string part, Point p)
		{
			bool b = false;
			switch (part.Trim().ToLower()) {
				case "client":
					b = rect.Contains(p);
					break;
				case "title":
					b = title.rect.Contains(p);
					break;
				case "mrktxt":
					if (!mrkLbls.rect.IsEmpty)
						b = mrkLbls.rect.Contains(p);
					break;
				case "xtitle1":
					b = _xtitle1.rect.Contains(p);
					break;
				case "ytitle1":
					b = _ytitle1.rect.Contains(p);
					break;
				case "xtitle2":
					b = _xtitle2.rect.Contains(p);
					break;
				case "ytitle2":
					b = _ytitle2.rect.Contains(p);
					break;
				case "xlbls1":
					b = _xlbls1.rect.Contains(p);
					break;
				case "ylbls1":
					b = _ylbls1.rect.Contains(p);
					break;
				case "xlbls2":
					b = _xlbls2.rect.Contains(p);
					break;
				case "ylbls2":
					b = _ylbls2.rect.Contains(p);
					break;
				case "grid":
					b = grid.rect.Contains(p);
					break;
				case "lgnd":
					b = lgnd.rect.Contains(p);
					break;
			}
			return b;
		}
		#endregion property

		#region public function

		/// <summary>
		/// 通道创建
		/// </summary>
		/// <returns></returns>
		public XYChartChnl NewChnl()
		{
			// The defaults are area1 and a capacity of 5 data items.
			return NewChnl(AxesAreaType.Area1, 5);
		}

		/// <summary>
		/// 通道创建范倒最大数据项数
		/// </summary>
		/// <param name="hc">最大数据项数</param>
		/// <returns></returns>
		public XYChartChnl NewChnl(int hc)
		{
			return NewChnl(AxesAreaType.Area1, hc);
		}

		public XYChartChnl NewChnl(AxesAreaType area)
		{
			return NewChnl(area, 5);
		}
		/// <summary>
		/// 通道创建范倒最大数据项数
		/// </summary>
		/// <param name="hc">最大数据项数</param>
		/// <returns></returns>
		public XYChartChnl NewChnl(AxesAreaType area, int hc)
		{
			XYChartChnl chnl = new XYChartChnl(hc);
			chnls.Add(chnl);
			if (chnls.Count <= 0) {
				chnl.Active = true;
			}
			// The area choice is stored per channel in chnlAreas. The key is GetHashCode(), so
			// Dictionary.Add throws if a channel already registered has the same hash code.
			axes2Enable = (area == AxesAreaType.Area2);
			if (axes2Enable)
				chnlAreas.Add(chnl.GetHashCode(), area2);
			else
				chnlAreas.Add(chnl.GetHashCode(), area1);
			return chnl;
		}

		/// <summary>
		/// 清除当前 X 轴的所有 Marker 项
		/// </summary>
		public void ClearMarkers()
		{
			this.markers.Clear();
		}

		/// <summary>
		/// Removes the active marker by its Id. It does nothing when no marker is active.
		/// </summary>
		public void DelActiveMarker()
		{
			if (this.markers.ActiveMarker != null)
				this.markers.Remove(this.markers.ActiveMarker.Id);
		}

		/// <summary>
		/// Moves the active marker to the point that getYMaxPointOfArea reports for the marker's
		/// channel, and returns true if it moved. A negative data index means no point was found,
		/// and the marker is left as it was. chnls is indexed directly here, so an out-of-range
		/// ChnlIdx throws, unlike the setter of ActiveMarkerXValue, which uses GetChnlBy.
		/// </summary>
		public bool MaxActiveMarker()
		{
			if (this.markers.ActiveMarker != null) {
				XYChartChnl chnl = chnls[this.markers.ActiveMarker.ChnlIdx];
				int dataIdx = 0;
				PointF p = chnl.getYMaxPointOfArea(out dataIdx);
				if (dataIdx >= 0) {
					this.markers.ActiveMarker.DataIdx = dataIdx;
					this.markers.ActiveMarker.Value = p;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same as MaxActiveMarker, but uses getYMinPointOfArea.
		/// </summary>
		public bool MinActiveMarker()
		{
			if (this.markers.ActiveMarker != null) {
				XYChartChnl chnl = chnls[this.markers.ActiveMarker.ChnlIdx];
				int dataIdx = 0;
				PointF p = chnl.getYMinPointOfArea(out dataIdx);
				if (dataIdx >= 0) {
					this.markers.ActiveMarker.DataIdx = dataIdx;
					this.markers.ActiveMarker.Value = p;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The getter returns 0 when no marker is active. The setter snaps the marker to the point
		/// getPointOfAreaAt returns for the given X and stores that index without checking it for
		/// negative values.
		/// </summary>
		public float ActiveMarkerXValue
		{
			get
			{
				if (this.markers.ActiveMarker != null)
					return this.markers.ActiveMarker.Value.X;
				else
					return 0;
			}
			set
			{
				if (this.markers.ActiveMarker != null) {
					XYChartChnl chnl = this.GetChnlBy(this.markers.ActiveMarker.ChnlIdx);
					if (chnl != null) {
						int idx;
						PointF p = chnl.getPointOfAreaAt(value, out idx);
						this.markers.ActiveMarker.Value = p;
						this.markers.ActiveMarker.DataIdx = idx;
					}
				}
			}
		}

		/// <summary>
		/// Copies only the block, channel and data indices. Value and Id are left at the new
		/// Marker's defaults.
		/// </summary>
		public Marker ShallowCopyActiveMarker()
		{
			if (this.markers.ActiveMarker != null) {
				return new Marker() {
					BlocIdx = this.markers.ActiveMarker.BlocIdx,
					ChnlIdx = this.markers.ActiveMarker.ChnlIdx,
					DataIdx = this.markers.ActiveMarker.DataIdx
				};
			} else
				return null;
		}

		/// <summary>
		/// Places a value marker on the point nearest to newXVal in the given channel, as
		/// getPointOfAreaAt reports it. Nothing is marked when the channel index is out of range or
		/// no point is found.
		/// </summary>
		public void Mark(float newXVal, int blocIdx, int chnlIdx)
		{
			XYChartChnl chnl = GetChnlBy(chnlIdx);
			if (chnl != null) {
				int idx = 0;
				var p = chnl.getPointOfAreaAt(newXVal, out idx);
				if (idx >= 0) {
					// As the mouse path: the first marker brings the marker-label strip, so a new layout.
					this.markers.relayout |= this.markers.MarkList.Count == 0;
					this.markers.Mark(MarkerType.Value, Point.Empty, p, blocIdx, chnlIdx, idx);
				}
			}
		}

		/// <summary>
		/// Shifts the marker's data index, then lets IsPointVisible correct it. A returned -1
		/// resets the index to 0, a positive index replaces it, and 0 keeps the shifted value. For
		/// example, DataIdx 10 moved by -3 becomes 7, or 5 if IsPointVisible returns 5. The result
		/// is IsPointVisible's flag.
		/// </summary>
		internal bool MoveActiveMarkerBy(int offsetDatIdx)
		{
			if (this.markers.ActiveMarker != null) {
				XYChartChnl chnl = chnls[this.markers.ActiveMarker.ChnlIdx];
				this.markers.ActiveMarker.DataIdx += offsetDatIdx;
				int idx;
				var f = chnl.IsPointVisible(this.markers.ActiveMarker.DataIdx, out idx);
				if (idx == -1)
					this.markers.ActiveMarker.DataIdx = 0;
				else if (idx > 0)
					this.markers.ActiveMarker.DataIdx = idx;
				return f;
			} else
				return false;
		}

		/// <summary>
		/// Clears only channels that belong to this block's list.
		/// </summary>
		public void ClearChnl(XYChartChnl chnl)
		{
			if (this.chnls.Contains(chnl)) {
				chnl.ClearAll();
			}
		}

		/// <summary>
		/// Clears each channel's data, then forgets all channels, their areas and the markers set
		/// on them.
		/// </summary>
		public void Clear()
		{
			foreach (var chnl in chnls)
				this.ClearChnl(chnl);
			chnlAreas.Clear();
			chnls.Clear();
			this.ClearMarkers();
		}

		public int ChnlCount
		{
			get { return this.chnls.Count; }
		}

		/// <summary>
		/// Returns the first channel marked Active, otherwise the first channel, or null when there
		/// are none.
		/// </summary>
		public XYChartChnl CH
		{
			get
			{
				XYChartChnl chnl = null;
				for (int i = 0; i < chnls.Count; i++) {
					if (chnls[i].Active) {
						chnl = chnls[i];
						break;
					}
				}
				// 没有带有 Activity 标记的 Channel ，求取第一个
				if (chnl == null) {
					if (chnls.Count > 0)
						return chnls[0];
				}
				return chnl;
			}
		}

		/// <summary>
		/// The name must match exactly. Returns null when nothing matches.
		/// </summary>
		public XYChartChnl GetChnlBy(string chName)
		{
			return this.chnls.Find(item => item.ChnlName == chName);
		}

		/// <summary>
		/// Range-checked lookup that returns null for a bad index.
		/// </summary>
		public XYChartChnl GetChnlBy(int chIdx)
		{
			if (chIdx >= 0 && chIdx < this.chnls.Count)
				return this.chnls[chIdx];
			else
				return null;
		}

		/// <summary>
		/// Substring match on channel names; returns the first matching index, or -1.
		/// </summary>
		public int FirstIndexLike(string chName)
		{
			for (int i = 0; i < this.chnls.Count; i++) {
				if (this.chnls[i].ChnlName.Contains(chName))
					return i;
			}
			return -1;
		}

		#endregion public function

		#region others

		internal void ClearDPoints()
		{
			foreach (var chnl in this.chnls)
				chnl.DPoints.Clear();
		}

		/// <summary>
		/// Among visible channels in the given area that have display points, picks the one whose
		/// last point has the largest X. For example, last X values of 3.0 and 4.5 pick the second
		/// channel. Because the test is a strict "&gt;", a tie keeps the earlier channel. Returns
		/// null when no channel qualifies.
		/// </summary>
		internal XYChartChnl MaxDPoints(AxesAreaType id)
		{
			int j = -1;
			float v = float.MinValue;
			for (int i = 0; i < this.chnls.Count; i++) {
				if (this.chnls[i].Visible && this.chnls[i].DPoints.Count > 0
					&& this.chnlAreas[this.chnls[i].GetHashCode()].id == id) {
					int lstIdx = this.chnls[i].DPoints.Count - 1;
					if (lstIdx >= 0) {
						if (this.chnls[i].DPoints[lstIdx].X > v) {
							j = i;
							v = this.chnls[i].DPoints[lstIdx].X;
						}
					}
				}
			}
			if (j >= 0)
				return this.chnls[j];
			else
				return null;
		}

		/// <summary>
		/// Passes the flag to the grid. The constructor starts it as false.
		/// </summary>
		public void SetShortGridLine(bool val)
		{
			this.grid.shortGLEnable = val;
		}

		#region 逻辑数据坐标点的页面坐标转换

		/// <summary>
		/// 逻辑数据坐标点的数组（一个数据通道）的页面坐标转换
		/// </summary>
		/// <param name="locArea">逻辑坐标系所在的轴域</param>
		/// <param name="ps">逻辑数据坐标数组</param>
		/// <param name="minIdx">逻辑坐标数组最小可见的第一个项目序号（0 基数）</param>
		/// <param name="maxIdx">逻辑坐标数组最最后的一个项目序号</param>
		/// <returns>可见的屏幕坐标数据</returns>
		internal PointF[] World2Page(AxesArea locArea, List<PointF> ps, out int minIdx, out int maxIdx)
		{
			// Everything from the first to the last visible index is converted, including any
			// points between them that fall outside the area.
			minIdx = this.MinVisibleIdx(locArea, ps);
			maxIdx = this.MaxVisibleIdx(locArea, ps);
			if (minIdx < 0 || maxIdx < 0)
				return null;
			else {
				// k and g are pixels per data unit. With a grid X of 10, a width of 200, xstart 0
				// and xspan 100, k is 2, so data X 25 maps to 10 + 25 * 2 = 60. Y is flipped
				// because page Y grows downward. With a grid Y of 20, a height of 100, ystart 0
				// and yspan 50, g is 2, so data Y 10 maps to 20 + (50 - 10) * 2 = 100.
				double k = this.grid.rect.Width / locArea.xspan;
				double g = this.grid.rect.Height / locArea.yspan;
				PointF[] pfs = new PointF[maxIdx - minIdx + 1];
				for (int i = 0; i < pfs.Length; i++) {
					pfs[i].X = (float)(this.grid.rect.X + (ps[i + minIdx].X - locArea.xstart) * k);
					pfs[i].Y = (float)(this.grid.rect.Y + (locArea.ystart + locArea.yspan - ps[i + minIdx].Y) * g);
				}
				return pfs;
			}
		}

		/// <summary>
		/// 逻辑数据坐标点的页面坐标转换
		/// </summary>
		/// <param name="locArea">逻辑坐标系所在的轴域</param>
		/// <param name="data">逻辑数据坐标</param>
		/// <returns>可见的屏幕坐标数据</returns>
		internal PointF World2Page(AxesArea locArea, PointF data)
		{
			// A point whose X lies outside the visible range returns (0, 0). Y is not
			// range-checked, so the result can fall outside the grid.
			if (data.X < locArea.xstart || data.X > locArea.xstart + locArea.xspan) {
				return new PointF(0, 0);
			} else {
				double x = this.grid.rect.X + ((data.X - locArea.xstart) * this.grid.rect.Width) / locArea.xspan;
				double y = this.grid.rect.Y + ((locArea.ystart + locArea.yspan - data.Y) * this.grid.rect.Height) / locArea.yspan;
				return new PointF((float)x, (float)y);
			}
		}

		/// <summary>
		/// 屏幕坐标点到逻辑坐标的变换（一般用于鼠标定位）
		/// </summary>
		/// <param name="locArea">逻辑坐标系所在的轴域</param>
		/// <param name="p">屏幕坐标点</param>
		/// <returns>逻辑数据坐标</returns>
		internal PointF Page2World(AxesArea locArea, PointF p)
		{
			// This is the inverse of World2Page. With the same numbers as in World2Page, page X 60
			// maps back to 0 + (60 - 10) * 100 / 200 = 25.
			double x = locArea.xstart + (p.X - this.grid.rect.X) * locArea.xspan / this.grid.rect.Width;
			double y = locArea.ystart + (this.grid.rect.Y + this.grid.rect.Height - p.Y) * locArea.yspan / this.grid.rect.Height;
			return new PointF((float)x, (float)y);
		}

		/// <summary>
		/// Scans forward for the first point that xoutside does not reject and returns -1 if there
		/// is none. The List overload does the same.
		/// </summary>
		internal int MinVisibleIdx(AxesArea locArea, PointF[] ps)
		{
			int i = -1;
			for (int j = 0; j < ps.Length; j++) {
				if (!locArea.xoutside(ps[j])) {
					i = j;
					break;
				}
			}
			if (i >= 0 && i < ps.Length)
				return i;
			else
				return -1;
		}

		/// <summary>
		/// Scans backward for the last point that xoutside does not reject and returns -1 if there
		/// is none. The List overload does the same.
		/// </summary>
		internal int MaxVisibleIdx(AxesArea locArea, PointF[] ps)
		{
			int i = -1;
			for (int j = ps.Length - 1; j >= 0; j--) {
				if (!locArea.xoutside(ps[j])) {
					i = j;
					break;
				}
			}
			if (i >= 0 && i < ps.Length)
				return i;
			else
				return -1;
		}

		internal int MinVisibleIdx(AxesArea locArea, List<PointF> ps)
		{
			int i = -1;
			for (int j = 0; j < ps.Count; j++) {
				if (!locArea.xoutside(ps[j])) {
					i = j;
					break;
				}
			}
			if (i >= 0 && i < ps.Count)
				return i;
			else
				return -1;
		}

		internal int MaxVisibleIdx(AxesArea locArea, List<PointF> ps)
		{
			int i = -1;
			for (int j = ps.Count - 1; j >= 0; j--) {
				if (!locArea.xoutside(ps[j])) {
					i = j;
					break;
				}
			}
			if (i >= 0 && i < ps.Count)
				return i;
			else
				return -1;
		}

		#endregion

		#endregion others

		#region paint and layout

		internal void Layout(Graphics g, bool resize
			, int xmv1, int ymv1, int xmv2, int ymv2)
		{
			// 外层总体区域
			RectangleF rectClient = this.rect;
			// 逐个确定块布局
			// 该数组里，按布局顺序放置
			foreach (var chatDiv in _chatDivs) {
				// Once a piece has returned a negative remainder (the TL2BR case of LayoutRect
				// does this), the pieces after it are not laid out and keep their old rectangles.
				if (rectClient.X < 0 || rectClient.Y < 0 || rectClient.Width < 0 || rectClient.Height < 0)
					break;
				// Tick labels are prepared before they take their strip. Y labels get the vertical
				// movements ymv1 and ymv2. X labels get no movement yet, because their final width
				// is only known once the grid has been placed.
				if (chatDiv is Labels) {
					Labels d = chatDiv as Labels;
					if (d.xy == AxesType.Y) {
						d.SetLabels(rectClient, resize || LayoutChanged, 0, ymv1, 0, ymv2);
					} else if (d.xy == AxesType.X) {
						d.SetLabels(rectClient, resize || LayoutChanged, 0, 0, 0, 0);
					}
				}
				rectClient = chatDiv.Layout(g, rectClient);
			}
			// 后期修正的块顺序由： 图内向网格，图信息向外扩。
			title.rect.X = grid.rect.X;
			title.rect.Width = grid.rect.Width;

			_xtitle2.rect.X = grid.rect.X;
			_xtitle2.rect.Width = grid.rect.Width;

			_xtitle1.rect.X = grid.rect.X;
			_xtitle1.rect.Width = grid.rect.Width;

			_xlbls2.rect.X = grid.rect.X;
			_xlbls2.rect.Width = grid.rect.Width;
			_ylbls2.rect.Height = grid.rect.Height;
			_xlbls1.rect.X = grid.rect.X;
			_xlbls1.rect.Width = grid.rect.Width;
			_ylbls1.rect.Height = grid.rect.Height;

			// X labels are rebuilt on their final rectangles with the horizontal movements: xmv1
			// for the first axis and xmv2 for the second.
			if (_xlbls1.visible)
				_xlbls1.SetLabels(_xlbls1.rect, resize || LayoutChanged, xmv1, 0, 0, 0);
			if (_xlbls2.visible)
				_xlbls2.SetLabels(_xlbls2.rect, resize || LayoutChanged, 0, 0, xmv2, 0);
			// Cleared here so that a later Layout rebuilds labels only on resize or after another
			// SetVisible.
			LayoutChanged = false;
		}

		/// <summary>
		/// Pieces are drawn in layout order. DiseableResetLabels on both areas is called only after
		/// every piece has drawn.
		/// </summary>
		internal void Draw(Graphics g)
		{
			foreach (var rect in _chatDivs) {
				rect.Draw(g);
			}
			this.area1.DiseableResetLabels();
			this.area2.DiseableResetLabels();
		}

		/// <summary>
		/// Places rect against one edge of clientRect, offset by margin, and returns the rest. For
		/// example, with a client of (0, 0, 300, 200), a margin of 2 and a height of 20, T2B gives
		/// rect (0, 2, 300, 20) and a remainder starting at Y 22 with height 178. B2T gives rect Y
		/// 178 and the same height of 178 at Y 0. TL2BR fills the client inset by the margin and
		/// returns a rectangle of -1 values. Any other option leaves rect unchanged and returns the
		/// client.
		/// </summary>
		internal static RectangleF LayoutRect(LayoutOpts tlbr
			, RectangleF clientRect, SizeF sz, int margin
			, ref RectangleF rect)
		{
			RectangleF r2 = clientRect;
			switch (tlbr) {
				case LayoutOpts.T2B:
					rect.X = clientRect.X;
					rect.Y = clientRect.Y + margin;
					rect.Width = clientRect.Width;
					rect.Height = sz.Height;
					r2.Y = clientRect.Y + margin + rect.Height;
					r2.Height = clientRect.Height - (margin + rect.Height);
					break;
				case LayoutOpts.B2T:
					rect.X = clientRect.X;
					rect.Y = clientRect.Y + clientRect.Height - (margin + sz.Height);
					rect.Width = clientRect.Width;
					rect.Height = sz.Height;
					r2.Height = clientRect.Height - (margin + sz.Height);
					break;
				case LayoutOpts.L2R:
					rect.X = clientRect.X + margin;
					rect.Y = clientRect.Y;
					rect.Width = sz.Width;
					rect.Height = clientRect.Height;
					r2.X = clientRect.X + margin + rect.Width;
					r2.Width = clientRect.Width - (margin + rect.Width);
					break;
				case LayoutOpts.R2L:
					rect.X = clientRect.X + clientRect.Width - (margin + sz.Width);
					rect.Y = clientRect.Y;
					rect.Width = sz.Width;
					rect.Height = clientRect.Height;
					r2.Width = clientRect.Width - (margin + rect.Width);
					break;
				case LayoutOpts.TL2BR:
					rect.X = clientRect.X + margin;
					rect.Y = clientRect.Y + margin;
					rect.Width = clientRect.Width - margin * 2;
					rect.Height = clientRect.Height - margin * 2;
					r2.X = -1;
					r2.Y = -1;
					r2.Width = -1;
					r2.Height = -1;
					break;
			}
			return r2;
		}
		#endregion layout

		#region extend

		/// <summary>
		/// Tag 属性的提出，添加一些附加必须的对象
		/// </summary>
		private object tag;
		/// <summary>
		/// An opaque object for callers; this class never reads it.
		/// </summary>
		public object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		#endregion extend
	}
}
