/*
 * Stores one chart channel's point series in a ring of history slots, and keeps four
 * index-by-index statistic series beside them: average, minimum, maximum and hold. Add writes a
 * whole series into the next free or oldest slot, and History then queues that slot, so the
 * queue's tail is always the current series that Points reads. Append and UpdateAt change only
 * that current slot. After every data change HMMA refreshes each statistic whose flag is on and
 * empties those whose flag is off, while _dpoints keeps just the latest submitted batch. PointSet
 * gathers the visible series into a ChnlType-keyed dictionary, and SetAreaIdx sets an inclusive
 * index window that the area queries, the visibility test and the ranked searches read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace XYChart
{
    /// <summary>
    /// 图表通道。
    /// <para>二维坐标系的图表区一个图表通道对象。</para>
    /// <para>自动实现HMMA——Holds状态值（通道数据中一个连续相同的值序列）、Maximum数据集、Minimum数据集、Average数据集、历史数据（HISs，History）。</para>
    /// </summary>
    public class XYChartChnl
    {
        /// <summary>
        /// Cap for the running-average weight _avgCount. Avgs advances it modulo this value and
        /// turns 0 back into 1, so the weight runs 1..127 and then restarts at 1.
        /// </summary>
        private const int AVGCOUNT = 128;
        private const int HISTORYIES = 10;//历史数据最大条数上限。
        /// <summary>
        /// In the code, lists 0 to 3 of _pointset are the average, minimum, maximum and hold series
        /// (see AvgPoints..HoldPoints), so history slot k lives at _pointset[HISTORYSTART + k].
        /// </summary>
        private const int HISTORYSTART = 4;   //历史数据的实际存储在点集合中的起始比较偏移。4个HLDS、MAX、MIN、AVG。

        /// <summary>
        /// Weight n used by Avgs in (old*(n-1)+new)/n. A value of 1 means the next average simply
        /// takes the new value.
        /// </summary>
        private int _avgCount;
        private int _hisCount;  //当前可设置的历史数据最大条数。其值不会超过HISTORYIES。
        /// <summary>
        /// This is a slot number, not a list index: Add writes into _pointset[HISTORYSTART +
        /// _hisIdxOffset]. Once the ring is full it equals the queue head, the oldest slot, which
        /// the next Add overwrites.
        /// </summary>
        private int _hisIdxOffset; //共享的可用历史存储点集合的下一个空位置索引，由HISTORYSTART起。（共用HOLDS、MAX、MIN、AVG和HISs的点集空间）。
        /// <summary>
        /// While the ring is filling, the queue holds slot numbers 0..Count-1. Once it is full,
        /// each of the _hisCount slots appears exactly once, so values in it never repeat.
        /// </summary>
        private Queue<int> _hisIdxs;   //历史数据的点序列队列。队列长度不超过_hisCount。
        private List<List<PointF>> _pointset;  //点序列数组中的：1、[0,3]为当前的平均、最小、最大、持续态的点序列统计状态；2、[4,4+_hisCount)为历史曲线数据序列的独立点序列数组（有_hisIdxOffset队头、队尾映射）。
        /// <summary>
        /// Add, both Append overloads and UpdateAt replace this list rather than adding to it, so
        /// it only ever holds the latest submitted batch.
        /// </summary>
        private List<PointF> _dpoints;  //当前的操作点集数据，用于支持绘图中的ONLYOP操作，不进行HMMA操作。

        #region 显示项开关
        /**************************************************************************/
        private bool _isHistory;    //是否显示历史数据。
        /// <summary>
        /// These statistic flags only choose which series HMMA maintains and PointSet returns.
        /// Setting them through the properties leaves the lists alone until the next HMMA or
        /// HMMAIfEmpty call.
        /// </summary>
        private bool _isAvgs;       //是否显示平均统计数据。
        private bool _isMins;       //是否显示极小统计数据。
        private bool _isMaxs;       //是否显示极大统计数据。
        private bool _isHolds;      //是否显示保持统计数据。

        private bool _visible;      //通道是否可见。
        private bool _active;       //是否启用（生效）。

        private string _chnlName;   //通道名称。
        #endregion

        /// <summary>
        /// With the defaults -1 and -2 the window is empty: AreaPointsCount gives -2-(-1)+1 = 0,
        /// and IsPointVisible reports every index of 0 or above as out to the right.
        /// </summary>
        private int _minAreaIdx = -1;   //有效区间的下界（含边界值）。
        private int _maxAreaIdx = -2;   //有效区间的上界（含边界值）。

        /// <summary>
        /// 创建一个图表通道。
        /// </summary>
        /// <param name="historyCount">历史数据条数（1~HISTORYIES，超出范围时取5）。</param>
        public XYChartChnl(int historyCount = 5)
        {
            _chnlName = "noname";
            _avgCount = 1;
            _visible = true;
            // A historyCount outside 1..HISTORYIES, such as 0 or 11, falls back to 5 rather than
            // being clamped to the nearest limit.
            if (historyCount > 0 && historyCount <= HISTORYIES)
                _hisCount = historyCount;
            else
                _hisCount = 5;
            _pointset = new List<List<PointF>>();
            // Creates one list per statistic plus one per history slot. For example, _hisCount 5
            // gives 9 lists, with indices 4..8 being slots 0..4. The count never changes
            // afterwards.
            for (int i = 0; i < _hisCount + HISTORYSTART; i++)
                _pointset.Add(new List<PointF>());
            _hisIdxOffset = 0;
            // The capacity is only an initial size; History briefly lets the queue reach _hisCount
            // + 1 entries before it dequeues.
            _hisIdxs = new Queue<int>(_hisCount);
            _dpoints = new List<PointF>();
        }

        /// <summary>
        /// 是否显示历史数据。
        /// </summary>
        public bool IsHistory
        {
            get { return _isHistory; }
            set
            {
                // Only PointSet and CyclingHisIdx read this flag; Add keeps filling the history
                // ring whether it is on or off.
                _isHistory = value;
            }
        }
        /// <summary>
        /// 是否显示平均统计数据。
        /// </summary>
        public bool IsAvgs
        {
            get { return _isAvgs; }
            set
            {
                // PointSet follows a flag change at once, but the statistic list itself is rebuilt
                // or emptied only by the next Add, Append, UpdateAt, DisableHMMA or HMMAIfEmpty
                // call.
                _isAvgs = value;
            }
        }
        /// <summary>
        /// 是否显示极小统计数据。
        /// </summary>
        public bool IsMins
        {
            get { return _isMins; }
            set
            {
                _isMins = value;
            }
        }
        /// <summary>
        /// 是否显示极大统计数据。
        /// </summary>
        public bool IsMaxs
        {
            get { return _isMaxs; }
            set
            {
                _isMaxs = value;
            }
        }
        /// <summary>
        /// 是否显示保持统计数据。
        /// </summary>
        public bool IsHolds
        {
            get { return _isHolds; }
            set
            {
                _isHolds = value;
            }
        }
        /// <summary>
        /// 通道是否可见。
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        /// <summary>
        /// 是否启用（生效）。
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }
        /// <summary>
        /// 通道名称。
        /// </summary>
        public string ChnlName
        {
            get { return _chnlName; }
            set { _chnlName = value; }
        }
        /**************************************************************************/


        /// <summary>
        /// 当前历史记录数量。
        /// </summary>
        public int HisCount
        {
            // Number of slots currently in the history queue, from 0 up to _hisCount; this is not
            // the configured ring size.
            get { return _hisIdxs.Count; }
        }
        /// <summary>
        /// 历史数据的点序列索引。
        /// </summary>
        public int[] HisIndexs
        {
            // A snapshot in queue order, oldest first and current last; changing the array does
            // not change the queue.
            get { return _hisIdxs.ToArray(); }
        }
        /// <summary>
        /// 平均数据点序列。
        /// </summary>
        public List<PointF> AvgPoints
        {
            // These getters return the live lists, so a caller who edits them changes the values
            // that later HMMA runs build on.
            get { return _pointset[0]; }
        }
        /// <summary>
        /// 极小数据点序列。
        /// </summary>
        public List<PointF> MinPoints
        {
            get { return _pointset[1]; }
        }
        /// <summary>
        /// 极大数据点序列。
        /// </summary>
        public List<PointF> MaxPoints
        {
            get { return _pointset[2]; }
        }
        /// <summary>
        /// 持续态数据点序列。
        /// </summary>
        public List<PointF> HoldPoints
        {
            get { return _pointset[3]; }
        }
        /// <summary>
        /// 通道当前的点序列。
        /// </summary>
        public List<PointF> Points
        {
            get
            {
                // Always the tail slot of the history queue, or slot 0 when the queue is empty. An
                // Append before the first Add therefore writes into slot 0, and that first Add
                // then clears it.
                return _pointset[CurrHisIdx];
            }
        }
        /// <summary>
        /// 针对HMMA操作的专用点序列。
        /// </summary>
        internal List<PointF> DPoints
        {
            get
            {
                // Returns the live list, not a copy; each data call empties it before refilling
                // it.
                return _dpoints;
            }
        }
        /// <summary>
        /// 按序号获取一条历史点序列。
        /// 当所有历史记录被索引的开闭区间时有效。
        /// </summary>
        /// <param name="offsetIdx">当期历史的顺序号（0：最老的历史点序列．队头均可能变化）。</param>
        /// <returns>返回一个历史点序列。当offsetIdx非法或超出索引区间时返回null。</returns>
        public List<PointF> HisPoints(int offsetIdx)
        {
            // offsetIdx is a raw slot number mapped straight to _pointset[HISTORYSTART +
            // offsetIdx], not a position in queue order. Any slot 0.._hisCount-1 is returned,
            // including one not yet written, which is then an empty list.
            if (offsetIdx >= 0 && offsetIdx < _hisCount)
                return _pointset[HISTORYSTART + offsetIdx];
            else
                return null;
        }
        /// <summary>
        /// 按序号获取一条历史点序列的长度。
        /// </summary>
        /// <param name="offsetIdx">当期历史的顺序号（0：最老的历史点序列．队头均可能变化）。</param>
        /// <returns>返回一条历史点序列的长度。没有该数据返回0。</returns>
        public int HisPointsCount(int offsetIdx)
        {
            // Uses the same slot mapping as HisPoints, but an out-of-range offset gives 0 instead
            // of null.
            if (offsetIdx >= 0 && offsetIdx < _hisCount)
                return _pointset[HISTORYSTART + offsetIdx].Count;
            else
                return 0;
        }
        /// <summary>
        /// 获取当前已有点集中位于最右侧的点横坐标。
        /// </summary>
        /// <returns></returns>
        public double LastX()
        {
            int i, cnt;
            double x;
            double xMax = double.MinValue;

            // Only the length of this snapshot is used. The queue always holds slot numbers
            // 0..Count-1 in some order, so looping over positions i visits the same slots.
            int[] hs = HisIndexs;

            for (i = 0; i < hs.Length; i++)
            {
                cnt = _pointset[HISTORYSTART + i].Count;
                // Empty slots, for example after Clear, are skipped. If every slot is empty, or
                // the queue is empty, the result stays double.MinValue.
                if (cnt > 0)
                {
                    // Treats the last point of each slot as that slot's rightmost, so slots ending
                    // at X 9 and X 12 give 12.
                    x = _pointset[HISTORYSTART + i][cnt - 1].X;
                    if (x > xMax)
                        xMax = x;
                }
            }

            return xMax;
        }
        /// <summary>
        /// 所有可見點序列。
        /// </summary>
        public Dictionary<ChnlType, List<PointF>> PointSet
        {
            get
            {
                // A new dictionary is built on every get, but its values are the live lists, so
                // later changes to those lists show through it.
                Dictionary<ChnlType, List<PointF>> pset = new Dictionary<ChnlType, List<PointF>>();

                //先填充历史序列，或当前序列。
                if (_visible && _isHistory)
                {
                    int idx = 0;
                    ChnlType ct = ChnlType.none;
                    // Each slot is keyed by its slot number (slot 3 becomes his3), not by its age.
                    // Slot numbers are distinct and at most 9, so Add never meets a duplicate key
                    // and Enum.Parse always finds a member.
                    foreach (int v in _hisIdxs) //顺序遍历历史点序列队列。（队头->队尾）。
                    {
                        idx = v;
                        ct = (ChnlType)Enum.Parse(typeof(ChnlType), "his" + idx.ToString());
                        pset.Add(ct, _pointset[HISTORYSTART + idx]);
                    }
                    // The tail slot is the current series; it is taken out of the his keys so it
                    // can be added again under chnl.
                    pset.Remove(ct); //去除“当前”历史的索引项。
                    // ct stays none only when the queue is empty, and then pset is empty too, so
                    // both cases add chnl. For an empty queue idx is 0, meaning slot 0, which
                    // matches Points.
                    if (pset.Count <= 0 || ct != ChnlType.none)
                    {
                        //如果当前历史出队列，则按有效Chnl曲线输出。
                        pset.Add(ChnlType.chnl, _pointset[HISTORYSTART + idx]);
                    }
                }
                else if (_visible)
                {
                    pset.Add(ChnlType.chnl, Points);
                }

                //再追加其它统计序列。
                if (_visible && _isMaxs) pset.Add(ChnlType.max, MaxPoints);
                // Statistics are added after the series, each only when both the channel and its
                // own flag are on. A hidden channel yields an empty dictionary.
                if (_visible && _isMins) pset.Add(ChnlType.min, MinPoints);
                if (_visible && _isHolds) pset.Add(ChnlType.hold, HoldPoints);
                if (_visible && _isAvgs) pset.Add(ChnlType.avg, AvgPoints);

                return pset;
            }
        }
        /// <summary>
        /// 向图表通道添加一个点序列，并压入历史点序列队列。
        /// </summary>
        /// <param name="ps">添加点轨迹。</param>
        /// <returns>返回实际添加的点数。当p为空或为空数组时，返回0。</returns>
        public int Add(List<PointF> ps)
        {
            // A null or empty list changes nothing: no slot is written, the history ring does not
            // move and _dpoints keeps its old contents.
            if (ps != null && ps.Count > 0)
            {
                _dpoints.Clear();
                _dpoints.AddRange(ps);
                // Writes into the next free slot, or, once the ring is full, into the oldest slot
                // at the queue head, whose data is lost.
                int lastRowIdx = HISTORYSTART + _hisIdxOffset;
                _pointset[lastRowIdx].Clear();
                _pointset[lastRowIdx].AddRange(ps);
                // History must run after the write and before HMMA. It queues the written slot, so
                // that Points (the queue tail) refers to the new series when HMMA reads it.
                History();
                // The statistics are not reset here. Mins, Maxs and Avgs merge the new series
                // index by index into the values left from earlier series.
                HMMA();
                return Points.Count;
            }
            else
                return 0;
        }
        /// <summary>
        /// 向图表通道队尾追加一个点序列。
        /// </summary>
        /// <param name="ps">追加的点轨迹（其起始点x轴坐标应至少大于当前尾点x值）。</param>
        /// <returns>返回实际通道的点数。当p为空或为空数组时，返回0。</returns>
        public int Append(List<PointF> ps)
        {
            if (ps != null && ps.Count > 0)
            {
                _dpoints.Clear();
                _dpoints.AddRange(ps);
                // Extends the current slot in place without advancing the history ring, so the
                // return value is the new length of that one slot.
                Points.AddRange(ps);
                HMMA();
                return Points.Count;
            }
            else
                return 0;
        }
        /// <summary>
        /// 向图表通道队尾追加一个点。
        /// </summary>
        /// <param name="p">追加的点（其x轴坐标位置应至少大于当前尾点的x值）。</param>
        /// <returns>返回实际通道的点数。</returns>
        public int Append(PointF p)
        {
            _dpoints.Clear();
            _dpoints.Add(p);
            // Each single-point Append runs a full HMMA pass over every index, which also advances
            // the average weight once.
            Points.Add(p);
            HMMA();
            return Points.Count;
        }
        /// <summary>
        /// 以指定点更新通道的点集，并返回通道的点数目。
        /// </summary>
        /// <param name="value">需要更新的点值（其x轴坐标点为搜索依据）。</param>
        /// <returns>返回最近点集中成功更新的数目。当通道点集为空时，返回0。</returns>
        public int UpdateAt(PointF value)
        {
            // An empty current series returns 0 and leaves _dpoints and the statistics untouched.
            if (Points.Count <= 0)
                return 0;
            float curOffset;
            int idx = 0;
            float lastOffset = float.MaxValue;
            for (int i = 0; i < Points.Count; i++)
            {
                // A linear scan for the nearest X. The strict < keeps the first of equal
                // distances; for example, X 1 and X 2 with a value at X 1.5 pick index 1.
                curOffset = Math.Abs(Points[i].X - value.X);
                if (curOffset < lastOffset)
                {
                    idx = i;
                    lastOffset = curOffset;
                }
            }
            _dpoints.Clear();
            _dpoints.Add(value);
            // The whole point, X included, replaces the old one, so the series' X values can
            // change here.
            Points[idx] = value;
            HMMA();
            // Returns 1 whenever the series is non-empty, because exactly one point is replaced.
            return 1;
        }
        /// <summary>
        /// 清除上一操作提交的数据点集。
        /// <para>（向通道添加和更新数据时会产生该点集）。</para>
        /// </summary>
        internal void ClearDPoints()
        {
            _dpoints.Clear();
        }
        /// <summary>
        /// 清除通道当前的点序列。
        /// </summary>
        public void Clear()
        {
            // Empties only the current slot; the queue still lists that slot, and the statistics
            // keep their values.
            Points.Clear();
        }
        /// <summary>
        /// 清除所有通道。
        /// <para>要重新启用，应先关闭启用开关！</para>
        /// </summary>
        public void ClearAll()
        {
            // Also empties the four statistic series, because they share _pointset; _dpoints is
            // left as it is.
            for (int i = 0; i < _pointset.Count; i++)
            {
                _pointset[i].Clear();
            }
            _hisIdxOffset = 0;  //复位队头映射位置。
            _hisIdxs.Clear(); //历史点的索引映射队列。
        }
        /// <summary>
        /// 维护历史点序列队列中当前的历史数据点序列。
        /// </summary>
        private void History()
        {
            // Example with _hisCount 3: three Adds queue 0, 1 and 2, and the offset moves to 1,
            // then 2, then becomes the head 0 once the ring is full. The fourth Add wrote slot 0;
            // queuing it gives [0,1,2,0], the head 0 is dropped to leave [1,2,0], and the offset
            // becomes 1.
            _hisIdxs.Enqueue(_hisIdxOffset);
            if (_hisIdxs.Count == _hisCount)
            {
                // The ring has just become full, so the next write goes to the oldest slot, which
                // stays queued until the following History call.
                _hisIdxOffset = _hisIdxs.Peek();
            }
            else if (_hisIdxs.Count > _hisCount)
            {
                // The re-queued oldest slot is dropped from the head; its new copy at the tail is
                // now the current series.
                _hisIdxs.Dequeue();
                _hisIdxOffset++;
            }
            else
            {
                _hisIdxOffset++;
            }
            // Keeps the offset a valid slot number in 0.._hisCount-1; with _hisCount 1 it always
            // stays 0.
            _hisIdxOffset %= _hisCount;
        }
        /// <summary>
        /// 循环历史点序列的点集映射。
        /// </summary>
        /// <param name="hisPosIdx">指定的当前历史点序列数据映射位置（只能循环若干位置距离）。</param>
        internal void CyclingHisIdx(int hisPosIdx)
        {
            // Does nothing unless history display is on and at least one slot is queued.
            if (_isHistory && _hisIdxs.Count > 0)
            {
                int i;
                // Rotates the queue by (hisPosIdx + 1) modulo its length, moving head entries to
                // the tail. For example, [1,2,0] with hisPosIdx 0 becomes [2,0,1], making the
                // oldest series current, while hisPosIdx 2 is a full turn and changes nothing.
                int cnt = (hisPosIdx + 1) % _hisIdxs.Count; //循环距离=指定参数序号+1。
                int idx = 0;
                for (i = 0; i < cnt; i++)
                {
                    idx = _hisIdxs.Dequeue();
                    _hisIdxs.Enqueue(idx);
                    // A full ring writes next into the oldest slot, at the head; otherwise the
                    // next free slot stays the write target.
                    if (_hisIdxs.Count == _hisCount)
                        _hisIdxOffset = _hisIdxs.Peek();
                }
            }
        }
        /// <summary>
        /// 根据当前的历史数据记录的映射计算出一个当前位置的点序列点集在外部存储中的序号。
        /// </summary>
        private int CurrHisIdx
        {
            get
            {
                // Walks the whole queue to reach its tail. An empty queue leaves idx at 0, so
                // Points then means slot 0.
                int idx = 0;
                foreach (int v in _hisIdxs)
                {
                    idx = v;
                }

                return HISTORYSTART + idx;
            }
        }
        /// <summary>
        /// 维护持续点集（_holdPoints集合）。
        /// <para>更新前应已处于计算状态。</para>
        /// </summary>
        private void Holds()
        {
            // Only indices beyond the end of the hold list are appended, and held values are never
            // overwritten. Each index therefore keeps the first value seen there: hold [5] and
            // points [7,8] give [5,8].
            int cnt = Points.Count;
            int hcnt = HoldPoints.Count;

            // An empty series, or one no longer than the hold list, leaves the hold list
            // unchanged.
            if (cnt <= 0)
                return;
            else if (hcnt < cnt)
            {
                for (int i = 0; i < cnt - hcnt; i++)
                {
                    HoldPoints.Add(Points[i + hcnt]);
                }
            }
        }
        /// <summary>
        /// 维护最小点集（_minPoints集合）。
        /// <para>更新前应已处于计算状态。</para>
        /// </summary>
        private void Mins()
        {
            int i;
            int cnt = Points.Count;
            // An index-by-index minimum: at shared indices the point with the smaller Y is kept, X
            // included, and extra series indices are appended. For example, min Y [3,6] and series
            // Y [4,2,9] give [3,2,9].
            int mcnt = MinPoints.Count;
            if (cnt <= 0)
                return;
            else if (mcnt >= cnt)
            {
                // When the minimum list is longer than the series, only its first cnt entries are
                // compared and its tail is kept as it is.
                for (i = 0; i < cnt; i++)
                {
                    if (Points[i].Y < MinPoints[i].Y)
                        MinPoints[i] = Points[i];
                }
            }
            else
            {
                for (i = 0; i < mcnt; i++)
                {
                    if (Points[i].Y < MinPoints[i].Y)
                        MinPoints[i] = Points[i];
                }
                for (i = 0; i < cnt - mcnt; i++)
                {
                    MinPoints.Add(Points[i + mcnt]);
                }
            }
        }
        /// <summary>
        /// 维护最大点集（_maxPoints集合）。
        /// <para>更新前应已处于计算状态。</para>
        /// </summary>
        private void Maxs()
        {
            int i;
            int cnt = Points.Count;
            // Mirrors Mins with the larger Y winning: max Y [3,6] and series Y [4,2,9] give
            // [4,6,9].
            int mcnt = MaxPoints.Count;
            if (cnt <= 0)
                return;
            else if (mcnt >= cnt)
            {
                for (i = 0; i < cnt; i++)
                {
                    if (Points[i].Y > MaxPoints[i].Y)
                        MaxPoints[i] = Points[i];
                }
            }
            else
            {
                for (i = 0; i < mcnt; i++)
                {
                    if (Points[i].Y > MaxPoints[i].Y)
                        MaxPoints[i] = Points[i];
                }
                for (i = 0; i < cnt - mcnt; i++)
                {
                    MaxPoints.Add(Points[i + mcnt]);
                }
            }
        }
        /// <summary>
        /// 维护平均点集（_avgPoints集合）。
        /// <para>更新前应已处于计算状态。</para>
        /// </summary>
        private void Avgs()
        {
            int i;
            float v;
            int cnt = Points.Count;
            // At shared indices this keeps a running average weighted by _avgCount. With old 10,
            // new 20 and _avgCount 2, the result is (10*1+20)/2 = 15. Averaged points keep their
            // old X.
            int acnt = AvgPoints.Count;
            if (cnt <= 0)
                return;
            else if (acnt >= cnt)
            {
                for (i = 0; i < cnt; i++)
                {
                    v = (AvgPoints[i].Y * (_avgCount - 1) + Points[i].Y) / _avgCount;
                    AvgPoints[i] = new PointF(AvgPoints[i].X, v);
                }
            }
            else
            {
                for (i = 0; i < acnt; i++)
                {
                    v = (AvgPoints[i].Y * (_avgCount - 1) + Points[i].Y) / _avgCount;
                    AvgPoints[i] = new PointF(AvgPoints[i].X, v);
                }
                for (i = 0; i < cnt - acnt; i++)
                {
                    // New indices start at the raw series value and are averaged from the next
                    // call on, using the weight at that time.
                    AvgPoints.Add(Points[i + acnt]);
                }
            }

            // The weight advances once per call and is shared by all indices. After 127 the modulo
            // gives 0, which becomes 1, so the next call replaces every shared average with the
            // current value.
            _avgCount = (_avgCount + 1) % AVGCOUNT; //最大值控制为AVGCOUNT。
            _avgCount = _avgCount == 0 ? 1 : _avgCount;
        }
        /// <summary>
        /// 常规HMMA统计处理。
        /// <para>统计处理必须要在数据变化之后及时计算刷新。</para>
        /// </summary>
        private void HMMA()
        {
            // Each disabled statistic is emptied on every pass, so turning it on again later
            // starts fresh from the next data call.
            if (_isHolds)
                Holds();
            else
                HoldPoints.Clear(); //非激活

            if (_isMaxs)
                Maxs();
            else
                MaxPoints.Clear(); //非激活

            if (_isMins)
                Mins();
            else
                MinPoints.Clear(); //非激活

            if (_isAvgs)
                Avgs();
            else
            {
                AvgPoints.Clear();
                // After a reset the first enabled call only copies the series (acnt is 0) and
                // raises the weight to 2, so the call after that averages old and new 1:1.
                _avgCount = 1; //非激活
            }
        }
        /// <summary>
        /// 通道停用后快速启用时，用前一次已统计点集清理点集实现快速启用。
        /// </summary>
        internal void HMMAIfEmpty()
        {
            // Unlike HMMA, this only fills enabled statistics whose lists are empty and never
            // clears anything; a non-empty list is left as it is.
            if (Points.Count <= 0)
                return;
            if (_isHolds && HoldPoints.Count <= 0)
                Holds();
            if (_isMaxs && MaxPoints.Count <= 0)
                Maxs();
            if (_isMins && MinPoints.Count <= 0)
                Mins();
            if (_isAvgs && AvgPoints.Count <= 0)
                Avgs();
        }
        /// <summary>
        /// 临时关闭所有统计计算项（系统渲染用）。
        /// </summary>
        internal void DisableHMMA()
        {
            // The flags are cleared before HMMA so that every branch takes its clearing path; the
            // flags set by users are not restored afterwards.
            _isHolds = false;
            _isMaxs = false;
            _isMins = false;
            _isAvgs = false;
            HMMA(); //以统计项完成后续收尾工作。
        }
        /// <summary>
        /// 判断点序列的指定序号的数据点是否在通道区域可见范围内。
        /// </summary>
        /// <param name="dataIdx">待判断点序列的下标。</param>
        /// <returns>true=指定点在通道区域可见范围内。</returns>
        internal bool IsPointVisible(int dataIdx)
        {
            int dirOfOutRange;
            return IsPointVisible(dataIdx, out dirOfOutRange);
        }
        /// <summary>
        /// 判断点序列的指定序号的数据点是否在通道区域可见范围内。
        /// </summary>
        /// <param name="dataIdx">待判断点序列的下标。</param>
        /// <param name="dirOfOutRange">返回超出方向（-1：向左，0：在区域内，1：向右）。</param>
        /// <returns>true=指定点在通道区域可见范围内。</returns>
        internal bool IsPointVisible(int dataIdx, out int dirOfOutRange)
        {
            // Example with window 2..5: index 1 gives -1, index 6 gives 1, and index 3 gives 0 and
            // returns true.
            bool isMin = dataIdx < _minAreaIdx;
            bool isMax = dataIdx > _maxAreaIdx;
            if (isMin)
                dirOfOutRange = -1;
            else if (isMax)
                dirOfOutRange = 1;
            else
                dirOfOutRange = 0;

            return !isMin && !isMax;
        }
        /// <summary>
        /// 设定当前通道有效点下标区间参数（内部应用）。
        /// </summary>
        /// <param name="minIdx">有效区间的下界（含边界值）。</param>
        /// <param name="maxIdx">有效区间的上界（含边界值）。</param>
        internal void SetAreaIdx(int minIdx, int maxIdx)
        {
            // Stored without checks. Readers treat a reversed window as empty: AreaPointsCount
            // gives 0, and the searches return their sentinel points.
            _minAreaIdx = minIdx;
            _maxAreaIdx = maxIdx;
        }
        /// <summary>
        /// 返回通道区域内点集的域内点个数。
        /// </summary>
        public int AreaPointsCount
        {
            get
            {
                // The count is 0 when the bounds are unset, reversed, or reach past the end of the
                // series. Example: bounds 2..5 give 4.
                int cnt = _maxAreaIdx - _minAreaIdx + 1;
                if (cnt > 0 && _maxAreaIdx < Points.Count)
                    return cnt;
                else
                    return 0;
            }
        }
        /// <summary>
        /// 返回通道区域内点集的点集。
        /// <para>注意修改返回值不会影响到通道内部。</para>
        /// </summary>
        public List<PointF> AreaPoints
        {
            get
            {
                int cnt = AreaPointsCount;
                // The result is also empty when the current series is shorter than the window's
                // point count.
                if (cnt <= 0 || _pointset[CurrHisIdx].Count < cnt)
                {
                    return new List<PointF>();
                }
                else
                {
                    // Copies out of the current slot starting at _minAreaIdx, so the returned list
                    // is separate from the channel's own storage.
                    PointF[] ary = new PointF[cnt];
                    _pointset[CurrHisIdx].CopyTo(_minAreaIdx, ary, 0, cnt);
                    return new List<PointF>(ary);
                }
            }
        }
        /// <summary>
        /// 从当前的通道有效点集中获取最大的Y轴坐标点。
        /// <para>在指定了有效点区域时也有效。</para>
        /// </summary>
        /// <returns>返回通道区域内点集的最大点。</returns>
        public PointF getYMaxPointOfArea()
        {
            // Both bounds must lie inside the current series, or (MinValue, MinValue) is returned.
            // A reversed window passes this test, but prepareSearch rejects it and the same
            // sentinel comes back.
            if (_minAreaIdx < 0 || _minAreaIdx >= Points.Count ||
                _maxAreaIdx < 0 || _maxAreaIdx >= Points.Count)
            {
                return new PointF(float.MinValue, float.MinValue);
            }
            else
            {
                return getMaxPoint("Y", Points, _minAreaIdx, _maxAreaIdx);
            }
        }
        /// <summary>
        /// Runs the same search as the overload above and also reports the index of the maximum
        /// found, or -1 when nothing is found.
        /// </summary>
        public PointF getYMaxPointOfArea(out int pkIdx)
        {
            pkIdx = -1;
            if (_minAreaIdx < 0 || _minAreaIdx >= Points.Count ||
                _maxAreaIdx < 0 || _maxAreaIdx >= Points.Count)
            {
                return new PointF(float.MinValue, float.MinValue);
            }
            else
            {
                return getNextMaxPointOfYAxis(MarkerType.Peak0, Points, _minAreaIdx, _maxAreaIdx, out pkIdx);
            }
        }
        /// <summary>
        /// 从当前的通道有效点集中获取最大的坐标点。
        /// </summary>
        /// <param name="axis">目标坐标轴方向，"X"|"x"、"Y"|"y"，其它返回ZERO点。</param>
        /// <returns>返回通道点集中的最大轴点。当通道点集为空时，返回float.MinValue坐标。</returns>
        internal PointF getMaxPoint(string axis)
        {
            // An empty series gives a stopIdx of -1, which prepareSearch rejects, so the result is
            // (MinValue, MinValue).
            return getMaxPoint(axis, Points, 0, Points.Count - 1);
        }
        /// <summary>
        /// 获取指定点序列的入参极大值点。
        /// </summary>
        /// <param name="axis">待求极大值的轴（X|Y,其它参数导致返回ZERO点）。</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的极大点（不涉及浮点数序列最大值）。</returns>
        private PointF getMaxPoint(string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            int pkIdx;
            // Any axis other than Y or y, including X, searches X; a null axis throws at ToUpper.
            if (axis.ToUpper() == "Y")
                return getNextMaxPointOfYAxis(MarkerType.Peak0, ps, startIdx, stopIdx, out pkIdx);
            else
                return getNextMaxPointOfXAxis(MarkerType.Peak0, ps, startIdx, stopIdx, out pkIdx);
        }
        /// <summary>
        /// 获取指定点序列的入参极大值点。
        /// </summary>
        /// <param name="axis">待求极大值的轴（X|Y,其它参数导致返回ZERO点）。</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的级别对应的极大点（不涉及浮点数序列最大值）。</returns>
        internal PointF getNextMaxPoint(MarkerType mtype, string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            int pkIdx;
            // mtype sets how many ranked passes are made: Peak0 returns the largest value, Peak1
            // the second largest, and so on up to Peak6.
            if (axis.ToUpper() == "Y")
                return getNextMaxPointOfYAxis(mtype, ps, startIdx, stopIdx, out pkIdx);
            else
                return getNextMaxPointOfXAxis(mtype, ps, startIdx, stopIdx, out pkIdx);
        }
        /// <summary>
        /// 获取指定目标点序列的入参极大值点（纵轴）。
        /// </summary>
        /// <param name="nextPeak">上一级的峰值对应的序号索引。（为了不跨级返回数据时借用，原本应该在其它接口层实现）</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的级别对应的极大点（不涉及浮点数序列最大值）。</returns>
        private PointF getNextMaxPointOfYAxis(MarkerType nextPeak, List<PointF> ps, int startIdx, int stopIdx, out int pkIdx)
        {
            List<int> pkIdxes;
            PointF maxPoint = new PointF(float.MinValue, float.MinValue);
            pkIdx = -1;
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes))
                return maxPoint;

            // Each pass finds the largest Y among indices not taken by earlier passes and records
            // it, so the last pass yields the requested rank. For example, Y [5,9,7] with Peak1
            // takes index 1, then index 2, and returns Y 7 with pkIdx 2.
            for (int i = 0; i < pkIdxes.Count; i++)
            {
                maxPoint = new PointF(float.MinValue, float.MinValue);
                for (int j = startIdx; j <= stopIdx; j++)
                {
                    // The strict > keeps the earliest of several equal Y values.
                    if (!pkIdxes.Contains(j) && ps[j].Y > maxPoint.Y)
                    {
                        maxPoint = ps[j];
                        pkIdxes[i] = j;
                    }
                }
            }
            // If the window has fewer points than there are passes, the last pass finds nothing:
            // its entry stays -1, and the sentinel (MinValue, MinValue) is returned with pkIdx -1.
            pkIdx = pkIdxes[pkIdxes.Count - 1];

            return maxPoint;
        }
        /// <summary>
        /// 获取指定目标点序列的入参极大值点（横轴）。
        /// </summary>
        /// <param name="nextPeak">上一级的峰值对应的序号索引。（为了不跨级返回数据时借用，原本应该在其它接口层实现）</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的级别对应的极大点（不涉及浮点数序列最大值）。</returns>
        private PointF getNextMaxPointOfXAxis(MarkerType nextPeak, List<PointF> ps, int startIdx, int stopIdx, out int pkIdx)
        {
            List<int> pkIdxes;
            PointF maxPoint = new PointF(float.MinValue, float.MinValue);
            pkIdx = -1;
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes))
                return maxPoint;

            // Makes the same ranked passes as the Y version, comparing X instead.
            for (int i = 0; i < pkIdxes.Count; i++)
            {
                maxPoint = new PointF(float.MinValue, float.MinValue);
                for (int j = startIdx; j <= stopIdx; j++)
                {
                    if (!pkIdxes.Contains(j) && ps[j].X > maxPoint.X)
                    {
                        maxPoint = ps[j];
                        pkIdxes[i] = j;
                    }
                }
            }
            pkIdx = pkIdxes[pkIdxes.Count - 1];

            return maxPoint;
        }
        /// <summary>
        /// 从当前的通道有效点集中获取最小的Y轴坐标点。
        /// <para>在指定了有效点区域时也有效。</para>
        /// <para>返回通道区域内点集的最小点。</para>
        /// </summary>
        public PointF getYMinPointOfArea(out int pkIdx)
        {
            pkIdx = -1;
            // Uses the same window check as getYMaxPointOfArea. A failed check returns (MinValue,
            // MinValue), whereas a minimum search that finds nothing returns (MaxValue, MaxValue).
            if (_minAreaIdx < 0 || _minAreaIdx >= Points.Count ||
                _maxAreaIdx < 0 || _maxAreaIdx >= Points.Count)
            {
                return new PointF(float.MinValue, float.MinValue);
            }
            else
            {
                return getNextMinPointOfYAxis(MarkerType.Peak0, Points, _minAreaIdx, _maxAreaIdx, out pkIdx);
            }
        }
        /// <summary>
        /// Finds the nearest point by X inside the area window. newIdx is -1 when the window is
        /// invalid or the value lies beyond the window's last X.
        /// </summary>
        public PointF getPointOfAreaAt(float newVal, out int newIdx)
        {
            newIdx = -1;
            if (_minAreaIdx < 0 || _minAreaIdx >= Points.Count ||
                _maxAreaIdx < 0 || _maxAreaIdx >= Points.Count)
            {
                return new PointF(float.MinValue, float.MinValue);
            }
            else
            {
                return getMostNearPoint(newVal, Points, _minAreaIdx, _maxAreaIdx, out newIdx);
            }
        }
        /// <summary>
        /// 从当前的通道有效点集中获取最小的坐标点。
        /// </summary>
        /// <param name="axis">目标坐标轴方向，"X"|"x"、"Y"|"y"，其它返回ZERO点。</param>
        /// <returns>返回通道点集中的最小轴点。当通道点集为空时，返回float.MaxValue坐标。</returns>
        public PointF getMinPoint(string axis)
        {
            // On an empty series prepareSearch fails, and the result is (MaxValue, MaxValue).
            return getMinPoint(axis, Points, 0, Points.Count - 1);
        }
        /// <summary>
        /// 获取指定点序列的入参极小值点。
        /// </summary>
        /// <param name="axis">待求极小值的轴（X|Y,其它参数导致返回ZERO点）。</param>
        /// <param name="ps">目标点序列（不包含float.MaxValue坐标的非空集合，否则返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的极小点（不涉及浮点数序列最小值）。</returns>
        internal PointF getMinPoint(string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            int pkIdx;
            if (axis.ToUpper() == "Y")
                return getNextMinPointOfYAxis(MarkerType.Peak0, ps, startIdx, stopIdx, out pkIdx);
            else
                return getNextMinPointOfXAxis(MarkerType.Peak0, ps, startIdx, stopIdx, out pkIdx);
        }
        /// <summary>
        /// 获取指定目标点序列的入参极小值点（纵轴）。
        /// </summary>
        /// <param name="nextPeak">上一级的峰值对应的序号索引。（为了不跨级返回数据时借用，原本应该在其它接口层实现）</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的指定轴的级别对应的极小点（不涉及浮点数序列最小值）。</returns>
        private PointF getNextMinPointOfYAxis(MarkerType nextPeak, List<PointF> ps, int startIdx, int stopIdx, out int pkIdx)
        {
            List<int> pkIdxes;
            PointF minPoint = new PointF(float.MaxValue, float.MaxValue);
            pkIdx = -1;

            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes))
                return minPoint;

            // Ranked passes for the smallest Y. The result is (MaxValue, MaxValue) when nothing
            // qualifies, for example with Peak1 over a one-point window.
            for (int i = 0; i < pkIdxes.Count; i++)
            {
                minPoint = new PointF(float.MaxValue, float.MaxValue);
                for (int j = startIdx; j <= stopIdx; j++)
                {
                    if (!pkIdxes.Contains(j) && ps[j].Y < minPoint.Y)
                    {
                        minPoint = ps[j];
                        pkIdxes[i] = j;
                    }
                }
            }
            pkIdx = pkIdxes[pkIdxes.Count - 1];

            return minPoint;
        }
        /// <summary>
        /// 获取指定目标点序列的入参极小值点（横轴）。
        /// </summary>
        /// <param name="ps">目标点序列（为NULL或为空集合返回ZERO点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）</param>
        /// <returns>返回指定目标点序列中的对应级别的极小点（不涉及浮点数序列最小值）。</returns>
        private PointF getNextMinPointOfXAxis(MarkerType nextPeak, List<PointF> ps, int startIdx, int stopIdx, out int pkIdx)
        {
            List<int> pkIdxes;
            PointF minPoint = new PointF(float.MaxValue, float.MaxValue);
            pkIdx = -1;

            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes))
                return minPoint;

            for (int i = 0; i < pkIdxes.Count; i++)
            {
                minPoint = new PointF(float.MaxValue, float.MaxValue);
                for (int j = startIdx; j <= stopIdx; j++)
                {
                    if (!pkIdxes.Contains(j) && ps[j].X < minPoint.X)
                    {
                        minPoint = ps[j];
                        pkIdxes[i] = j;
                    }
                }
            }
            pkIdx = pkIdxes[pkIdxes.Count - 1];

            return minPoint;
        }
        /// <summary>
        /// 通道搜索数据点前置条件约束。
        /// </summary>
        /// <param name="peakLevel">峰值搜索深度（轮询业务级别，疏略点设置）。</param>
        /// <param name="ps">搜索点集。</param>
        /// <param name="startIdx">搜索的起始点下标（范围必须在点集有效下标内）。</param>
        /// <param name="stopIdx">搜索的终止点下标（范围必须在点集有效下标内）。</param>
        /// <param name="pkIdxes">返回一个峰值计数=log(peakLevel,2)-1的下标数组（-1的默认值）。</param>
        /// <returns>true=开始搜索。</returns>
        private bool prepareSearch(MarkerType peakLevel, List<PointF> ps, int startIdx, int stopIdx, out List<int> pkIdxes)
        {
            pkIdxes = new List<int>();

            // Rejects a null or empty list, and any window that is reversed or falls outside the
            // list.
            if (ps == null || ps.Count <= 0)
                return false;
            else if (startIdx < 0 || startIdx >= ps.Count ||
                stopIdx < startIdx || stopIdx >= ps.Count)
                return false;
            else if (peakLevel < MarkerType.Peak0 || peakLevel > MarkerType.Peak6)
                return false;
            else
            {
                // One pass per level: Peak0 (4) gives log2 4 - 1 = 1 pass and Peak1 (8) gives 2.
                // MarkerType values below Peak0 or above Peak6 were already rejected by the test
                // above.
                int cnt = (int)(Math.Log((int)peakLevel, 2) - 1);
                for (int i = 0; i < cnt; i++)
                    pkIdxes.Add(-1);

                return true;
            }
        }
        /// <summary>
        /// 在一个目标的点集中，查找距离左右左右最近的单个点。
        /// </summary>
        /// <param name="x">目标坐标点的横坐标。</param>
        /// <param name="ps">目标点序列。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回ZERO点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回ZERO点）。</param>
        /// <returns></returns>
        internal PointF getMostNearPoint(float x, List<PointF> ps, int startIdx, int stopIdx)
        {
            int xidx;
            // Convenience overload that discards the index of the point found.
            return getMostNearPoint(x, ps, startIdx, stopIdx, out xidx);
        }
        /// <summary>
        /// 在一个目标的点集中，查找距离左右左右最近的单个点。
        /// </summary>
        /// <param name="x">目标坐标点的横坐标。</param>
        /// <param name="ps">目标点序列（为NULL或为空集合返回PINF备用点）。</param>
        /// <param name="startIdx">目标点序列的起始点下标（为NULL或越界返回PINF备用点）。</param>
        /// <param name="stopIdx">目标点序列的终止点下标（为NULL或越界返回PINF备用点）。</param>
        /// <param name="xidx">输出近似目标点的下标。</param>
        /// <returns>返回指定目标点序列中与目标点坐标最近的点。</returns>
        internal PointF getMostNearPoint(float x, List<PointF> ps, int startIdx, int stopIdx, out int xidx)
        {
            xidx = -1; //被解决的近似点的下标。
            // Any invalid list or window yields (MinValue, MinValue) with xidx -1.
            if (ps != null && ps.Count > 0 && startIdx >= 0 &&
                startIdx <= stopIdx && stopIdx < ps.Count)
            {
                float curOffset, xOffset;
                int xIdx;

                // Only targets more than 0.00125 past the window's last X are rejected; a target
                // left of the window still snaps to the nearest point. With X 0, 1, 2: x 2.001
                // gives index 2, x 2.01 gives the sentinel, and x -5 gives index 0.
                if (x > ps[stopIdx].X + 0.00125f)
                {
                    //超越最大横坐标
                    return new PointF(float.MinValue, float.MinValue);
                }
                else
                {
                    xOffset = float.MaxValue;
                    xIdx = 0;
                    for (int i = startIdx; i <= stopIdx; i++)
                    {
                        curOffset = Math.Abs(ps[i].X - x);
                        // The strict < keeps the first of several equally distant points.
                        if (curOffset < xOffset)
                        {
                            xIdx = i;
                            xOffset = curOffset;
                        }
                    }
                    xidx = xIdx;
                    return ps[xIdx];
                }

            }
            else
                return new PointF(float.MinValue, float.MinValue);
        }
    }
}
