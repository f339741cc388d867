/*
 * Holds one chart channel as a ring of history slots plus four derived traces (average, minimum,
 * maximum, hold), all kept in one list of point lists. add writes a new sweep into the next ring
 * slot, and history() updates the queue of slot numbers. append and updateWith change only the
 * newest slot, and every write then runs hmma, which refreshes each enabled statistic against that
 * slot. visiblePointSet gathers what should be drawn, keyed by TraceCHMMA. The area members read
 * an index range set by updateIdxOfArea, and the search helpers scan any point list for the k-th
 * largest or smallest X or Y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace MChart
{
    public class MChannel
    {
        /// <summary>
        /// Number of lists ahead of the history slots in _pointset: 0 is average, 1 minimum, 2
        /// maximum and 3 hold, so history slot n lives at PREVCOUNT + n.
        /// </summary>
        private const int PREVCOUNT = 4;
        /// <summary>
        /// Upper bound on history slots, matching the twelve names his0 to his11 that
        /// visiblePointSet parses.
        /// </summary>
        private const int MAXHISTORYCOUNT = 12;
        /// <summary>
        /// Wrap point of the running-average divisor; prepareSearch also uses it as the highest
        /// accepted MarkType value, which equals NextPeak6.
        /// </summary>
        private const int AVGCOUNT = 128;

        /// <summary>
        /// Divisor for the next average update; after that update it equals the number of samples
        /// the running mean covers. It starts at 1.
        /// </summary>
        private int _avgCount;
        private int _historyCount;
        /// <summary>
        /// Ring slot that the next add writes into, kept in 0.._historyCount-1.
        /// </summary>
        private int _historyOffsetIdx;
        /// <summary>
        /// Slot numbers in the order they were written, oldest at the head and newest at the tail;
        /// the tail decides which slot points returns.
        /// </summary>
        private Queue<int> _historyIdxs;
        private List<List<PointF>> _pointset;

        private bool _isHistory;
        private bool _isAvgs;
        private bool _isMins;
        private bool _isMaxs;
        private bool _isHolds;

        private bool _visible;
        private string _chnlName;

        public bool isHistory { get { return _isHistory; } set { _isHistory = value; } }
        public bool isAvgs { get { return _isAvgs; } set { _isAvgs = value; } }
        public bool isMins { get { return _isMins; } set { _isMins = value; } }
        public bool isMaxs { get { return _isMaxs; } set { _isMaxs = value; } }
        public bool isHolds { get { return _isHolds; } set { _isHolds = value; } }
        public bool visible { get { return _visible; } set { _visible = value; } }
        public string chnlName { get { return _chnlName; } set { _chnlName = value; } }

        public int hisCount { get { return _historyIdxs.Count; } }
        /// <summary>
        /// Returns a copy of the queue, oldest slot first, so callers can't reorder the ring.
        /// </summary>
        public int[] hisIndexs { get { return _historyIdxs.ToArray(); } }
        public List<PointF> avgPoints { get { return _pointset[0]; } }
        public List<PointF> minPoints { get { return _pointset[1]; } }
        public List<PointF> maxPoints { get { return _pointset[2]; } }
        public List<PointF> holdPoints { get { return _pointset[3]; } }
        /// <summary>
        /// The newest slot; before any add the queue is empty and this is slot 0, index PREVCOUNT.
        /// </summary>
        public List<PointF> points { get { return _pointset[currIdx]; } }
        /// <summary>
        /// Takes a raw slot number, not an age: 0 is the first ring slot whatever its place in the
        /// queue, and numbers outside 0.._historyCount-1 give null.
        /// </summary>
        public List<PointF> historyPoints(int offsetIdx)
        {
            if (offsetIdx >= 0 && offsetIdx < _historyCount)
                return _pointset[PREVCOUNT+offsetIdx]; 
            else 
                return null;
        }
        public Dictionary<TraceCHMMA, List<PointF>> visiblePointSet
        {
            get { 
                Dictionary<TraceCHMMA, List<PointF>> pnts = new Dictionary<TraceCHMMA,List<PointF>>();
                if (_visible)
                {
                    int idx = 0; TraceCHMMA removeTrace = TraceCHMMA.none;
                    // Every queued slot is first added under his plus its number; then the newest
                    // is taken back out and added as chl, so the latest sweep is the main trace
                    // and older ones are history. With queue [2,0,1], his2 and his0 stay and slot
                    // 1 becomes chl.
                    if (_isHistory)
                    {
                        foreach (int id in _historyIdxs)
                        {
                            idx = id;
                            // TraceCHMMA names every slot "his" plus its number, his0 to his11.
                            removeTrace = (TraceCHMMA)Enum.Parse(
                              typeof(TraceCHMMA), "his" + idx.ToString());
                            pnts.Add(removeTrace, _pointset[PREVCOUNT+idx]);
                        }
                        pnts.Remove(removeTrace);
                        // removeTrace stays none only when the queue is empty; then idx is 0, and
                        // chl falls back to slot 0, which is also what points returns.
                        if(pnts.Count <= 0 || removeTrace != TraceCHMMA.none)
                        {
                            pnts.Add(TraceCHMMA.chl, _pointset[PREVCOUNT + idx]);
                        }
                    }
                    else
                    {
                        pnts.Add(TraceCHMMA.chl, points);
                    }
                }
                // Statistic traces are added only when their flag is set, whether or not history
                // mode is on; their keys differ from the chl and his keys.
                if (_visible && _isMaxs) pnts.Add(TraceCHMMA.max, maxPoints);
                if (_visible && _isMins) pnts.Add(TraceCHMMA.min, minPoints);
                if (_visible && _isHolds) pnts.Add(TraceCHMMA.hold, holdPoints);
                if (_visible && _isAvgs) pnts.Add(TraceCHMMA.avg, avgPoints);
                return pnts;
            }
        }

        /// <summary>
        /// Overwrites the ring slot chosen by _historyOffsetIdx with the contents of ps, and
        /// history() then makes that slot the newest, so points reads this data. Returns its count,
        /// or 0 for null or empty input with nothing changed.
        /// </summary>
        public int add(List<PointF> ps)
        {
            if (ps != null && ps.Count > 0)
            {
                int idx = PREVCOUNT + _historyOffsetIdx;
                _pointset[idx].Clear();
                _pointset[idx].AddRange(ps);
                history();
                // Statistics run after history() so they compare against the slot just written.
                hmma();
                return points.Count;
            }
            else
                return 0;
        }
        /// <summary>
        /// Extends the newest slot in place without moving the ring, so the slot order stays the
        /// same; statistics then catch up on the added tail.
        /// </summary>
        public int append(List<PointF> ps)
        {
            if (ps != null && ps.Count > 0)
            {
                points.AddRange(ps);
                hmma();
                return points.Count;
            }
            else
                return 0;
        }
        /// <summary>
        /// Replaces the point whose X is closest to value.X, and on equal distances the first one
        /// wins because the test is strict. Example: X values 1, 2 and 3 with value.X 2.4 replace
        /// the point at X 2. Returns 1 once a point is replaced, or 0 when the newest slot is
        /// empty.
        /// </summary>
        public int updateWith(PointF value)
        {
            if (points.Count <= 0) return 0;

            double errorX;
            int matchedIdx = 0;
            double minErrorX = float.MaxValue;
            for (int i = 0; i < points.Count; i++)
            {
                errorX = Math.Abs(points[i].X - value.X);
                if (errorX < minErrorX)
                {
                    matchedIdx = i;
                    minErrorX = errorX;
                }
            }
            points[matchedIdx] = value;

            hmma();
            return 1;
        }
        /// <summary>
        /// Empties only the newest slot; the queue, the other slots and the statistic traces are
        /// kept.
        /// </summary>
        public void clear()
        {
            points.Clear();
        }
        /// <summary>
        /// Empties every list, statistics included, and resets the ring to its first slot;
        /// _avgCount is left as it is.
        /// </summary>
        public void clearAll()
        {
            for (int i = 0; i < _pointset.Count; i++)
            {
                _pointset[i].Clear();
            }
            _historyOffsetIdx = 0;
            _historyIdxs.Clear();
        }
        /// <summary>
        /// Records the slot just written and picks the next one. Trace with 3 slots: writes go to
        /// 0, 1 and 2, and when the queue reaches 3 entries the next slot becomes the head, 0. The
        /// write to 0 then queues 0 again, the surplus old 0 is dequeued, and the next slot becomes
        /// 1.
        /// </summary>
        private void history()
        {
            _historyIdxs.Enqueue(_historyOffsetIdx);
            if (_historyIdxs.Count == _historyCount)
            {
                _historyOffsetIdx = _historyIdxs.Peek();
            }
            else if (_historyIdxs.Count > _historyCount)
            {
                _historyIdxs.Dequeue();
                _historyOffsetIdx++;
            }
            else
            {
                _historyOffsetIdx++;
            }
            // Keeps the offset inside the ring, e.g. 3 wraps to 0 with three slots.
            _historyOffsetIdx %= _historyCount;
        }
        /// <summary>
        /// Rotates the queue so that the requested history position becomes the newest, which
        /// changes what points returns. A full ring then writes next into the slot at the head.
        /// </summary>
        internal void cycling(int hisPosIdx)
        {
            if (_isHistory && _historyIdxs.Count > 0)
            {
                int ori;
                // Each turn moves the head to the tail, so hisPosIdx + 1 turns bring position
                // hisPosIdx to the tail. Example with queue [0,1,2]: hisPosIdx 0 gives one turn
                // and [1,2,0], while hisPosIdx 2 gives three turns, which the modulo reduces to
                // none.
                int shiftTimes = (hisPosIdx + 1) % _historyIdxs.Count;
                for (int i = 0; i < shiftTimes; i++)
                {
                    ori = _historyIdxs.Dequeue();
                    _historyIdxs.Enqueue(ori);
                    if (_historyIdxs.Count == _historyCount)
                        _historyOffsetIdx = _historyIdxs.Peek();
                }
            }
        }
        /// <summary>
        /// Walks the queue to its last entry, the newest slot, and maps it into _pointset; an empty
        /// queue yields PREVCOUNT, the first slot.
        /// </summary>
        private int currIdx
        {
            get
            {
                int lastestIdx = 0;
                foreach (int index in _historyIdxs)
                {
                    lastestIdx = index;
                }
                return PREVCOUNT + lastestIdx;
            }
        }
        
        /// <summary>
        /// Copies only the points past the current hold length: with 3 held points and 5 points,
        /// points[3] and points[4] are appended. Entries already held are never revised, and a
        /// shorter newest slot leaves the hold trace as it is.
        /// </summary>
        private void holds()
        {
            int pnt_Count = points.Count;
            int hold_Count = holdPoints.Count;

            int i;
            if (pnt_Count <= 0) return;
            if (hold_Count < pnt_Count)
            {
                for (i = 0; i < pnt_Count - hold_Count; i++)
                {
                    holdPoints.Add(points[i + hold_Count]);
                }
            }
        }
        /// <summary>
        /// Keeps, per index, the point with the lowest Y seen so far, replacing the whole point and
        /// so its X too. Indices past the current minimum length are seeded from the newest slot;
        /// when the minimum trace is longer, its extra entries stay untouched.
        /// </summary>
        private void mins()
        {
            int i;
            int pnt_Count = points.Count;
            int min_Count = minPoints.Count;
            if (pnt_Count <= 0) return;
            if (min_Count >= pnt_Count)
            {
                for (i = 0; i < pnt_Count; i++)
                {
                    if (points[i].Y < minPoints[i].Y)
                        minPoints[i] = points[i];
                }
            }
            else
            {
                for (i = 0; i < min_Count; i++)
                { 
                    if (points[i].Y < minPoints[i].Y) 
                        minPoints[i] = points[i];
                }
                for (i = 0; i < pnt_Count - min_Count; i++)
                { 
                    minPoints.Add(points[i + min_Count]); 
                }
            }
        }
        /// <summary>
        /// Mirror of mins that keeps the highest Y, with the same seeding and length rules.
        /// </summary>
        private void maxs()
        {
            int i;
            int pnt_Count = points.Count;
            int max_Count = maxPoints.Count;
            if (pnt_Count <= 0) return;
            if (max_Count >= pnt_Count)
            {
                for (i = 0; i < pnt_Count; i++) 
                { 
                    if (points[i].Y > maxPoints[i].Y) 
                        maxPoints[i] = points[i]; 
                }
            }
            else
            {
                for (i = 0; i < max_Count; i++)
                {
                    if (points[i].Y > maxPoints[i].Y) 
                        maxPoints[i] = points[i];
                }
                for (i = 0; i < pnt_Count - max_Count; i++)
                { 
                    maxPoints.Add(points[i + max_Count]); 
                }
            }
        }
        /// <summary>
        /// Updates each shared index as old*(n-1)/n + new/n with n = _avgCount, which forms a
        /// cumulative mean. The first sample is copied while n is 1, the second is averaged with n
        /// 2 to half of each, and the k-th sample weighs 1/k. X is kept from the average trace;
        /// only Y changes.
        /// </summary>
        private void avgs()
        {
            int i;
            float avg;
            int pnt_Count = points.Count;
            int avg_Count = avgPoints.Count;

            if (pnt_Count <= 0) return;

            if (avg_Count >= pnt_Count)
            {
                for (i = 0; i < pnt_Count; i++)
                {
                    avg = (float)(avgPoints[i].Y * ((_avgCount - 1f) / _avgCount) +
                        points[i].Y * (1f / _avgCount));

                    avgPoints[i] = new PointF(avgPoints[i].X, avg);
                }
            }
            else
            {
                for (i = 0; i < avg_Count; i++)
                {
                    avg = (float)(avgPoints[i].Y * ((_avgCount - 1f) / _avgCount) +
                        points[i].Y * (1f / _avgCount));

                    avgPoints[i] = new PointF(avgPoints[i].X, avg);
                }
                // Indices the average trace doesn't have yet start from the raw point.
                for (i = 0; i < pnt_Count - avg_Count; i++)
                { 
                    avgPoints.Add(points[i + avg_Count]);
                }
            }

            // The divisor grows once per call, not once per point. At 127 the next step wraps 128
            // to 0, which is forced to 1, so the following update replaces the mean with the
            // newest sample and accumulation starts over.
            _avgCount = (_avgCount + 1) % AVGCOUNT;
            _avgCount = _avgCount == 0 ? 1 : _avgCount;
        }
        /// <summary>
        /// Refreshes each enabled statistic from the newest slot and clears each disabled one.
        /// Turning averages off also resets the divisor, so a later restart counts from the first
        /// sample.
        /// </summary>
        private void hmma()
        {
            //Whole core statistical calc here
            if (_isHolds) holds(); else holdPoints.Clear();
            if (_isMaxs) maxs(); else maxPoints.Clear();
            if (_isMins) mins(); else minPoints.Clear();
            if (_isAvgs) avgs(); else { avgPoints.Clear(); _avgCount = 1; }
        }
        /// <summary>
        /// Seeds only enabled statistics that are still empty and never clears disabled ones; a
        /// trace that already has points is left alone, so repeated calls add no samples to the
        /// average.
        /// </summary>
        internal void hmmaOnce()
        {
            if (points.Count <= 0) return;
            if (_isHolds && holdPoints.Count <= 0) holds();
            if (_isMaxs && maxPoints.Count <= 0) maxs();
            if (_isMins && minPoints.Count <= 0) mins();
            if (_isAvgs && avgPoints.Count <= 0) avgs();
        }
        /// <summary>
        /// Clears the flags first, so the following hmma empties all four traces and resets the
        /// average divisor.
        /// </summary>
        internal void hmmaDisable()
        {
            _isHolds = false;
            _isMaxs = false;
            _isMins = false;
            _isAvgs = false;
            hmma();
        }
        /// <summary>
        /// The defaults give a count of -2 - (-1) + 1 = 0, so there is no area until
        /// updateIdxOfArea sets a range.
        /// </summary>
        int minIdxOfArea = -1, maxIdxOfArea = -2; // when count calc, "+1"
        /// <summary>
        /// Stores the inclusive range without checking it; the readers below test it when they use
        /// it.
        /// </summary>
        internal void updateIdxOfArea(int minIdx, int maxIdx)
        {
            minIdxOfArea = minIdx;
            maxIdxOfArea = maxIdx;
        }
        public int countOfPointsInArea
        {
            get
            {
                // Counts an inclusive range, e.g. 10..19 gives 10; a reversed range, or one longer
                // than the newest slot, counts as 0.
                int cntOfArea = maxIdxOfArea - minIdxOfArea + 1;
                return (cntOfArea > 0 && cntOfArea <= points.Count) ? cntOfArea : 0; // if cntOfArea over realtime pnts length, discarded
            }
        }
        public List<PointF> pointsInArea
        {
            get
            {
                int cntOfArea = countOfPointsInArea;
                if (cntOfArea <= 0 || _pointset[currIdx].Count < cntOfArea)
                {
                    return null;
                }
                // Copies into a new list, so edits to the result don't reach the channel.
                PointF[] pntOfArea = new PointF[cntOfArea];
                _pointset[currIdx].CopyTo(minIdxOfArea, pntOfArea, 0, cntOfArea);
                return new List<PointF>(pntOfArea);
            }
        }
        public PointF getYMaxPointOfArea()
        {
            // Both ends must be indices of the newest slot; otherwise the (MinValue, MinValue)
            // point signals no result.
            if (minIdxOfArea < 0 || minIdxOfArea >= points.Count ||
                 maxIdxOfArea < 0 || maxIdxOfArea >= points.Count)
            {
                return new PointF(float.MinValue, float.MinValue); // invalid due to overflow;
            }
            else
            {
                return getMaxPoint("Y", points, minIdxOfArea, maxIdxOfArea);
            }
        }
        public bool PointOfAreaInYRange(float ystart, float yend)
        {
            if (minIdxOfArea < 0 || minIdxOfArea >= points.Count ||
                 maxIdxOfArea < 0 || maxIdxOfArea >= points.Count)
            {
                return false; // invalid due to overflow;
            }
            else
            {
                // Each point must lie strictly between ystart and yend, and the first miss ends
                // the scan with false. A reversed range whose ends are both valid skips the loop
                // and returns true.
                bool inRange = true;
                for (int i = minIdxOfArea; i <= maxIdxOfArea; i++)
                {
                    inRange = points[i].Y > ystart && points[i].Y < yend;
                    if (!inRange)
                        break;
                }
                return inRange;
            }
        }
 
        /// <summary>
        /// Search max point of the channel points;
        /// </summary>
        /// <param name="axis">Y or X search order;</param>
        /// <returns></returns>
        internal PointF getMaxPoint(string axis)
        {
            // Covers the whole newest slot; on an empty slot stopIdx is -1, prepareSearch refuses
            // it, and the (MinValue, MinValue) point comes back.
            return getMaxPoint(axis, points, 0, points.Count - 1);
        }
        private PointF getMaxPoint(string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            // Any axis text other than Y, in either case, selects X.
            if (axis.ToUpper() == "Y")
                return getNextMaxPointOfYAxis(MarkType.Peak, ps, startIdx, stopIdx);
            else
                return getNextMaxPointOfXAxis(MarkType.Peak, ps, startIdx, stopIdx);
        }
        /// <summary>
        /// Same as getMaxPoint, but mtype picks the rank to return; NextPeak, for example, gives
        /// the second largest.
        /// </summary>
        internal PointF getNextMaxPoint(MarkType mtype, string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            if (axis.ToUpper() == "Y") 
                return getNextMaxPointOfYAxis(mtype, ps, startIdx, stopIdx);
            else
                return getNextMaxPointOfXAxis(mtype, ps, startIdx, stopIdx);
        }
        /// <summary>
        /// Runs one pass per entry of pkIdxes: each pass takes the largest Y among indices not
        /// claimed by earlier passes and claims it, so the last pass returns the k-th largest.
        /// Example: Y values 5, 9 and 7 with NextPeak, where pass one claims 9 and pass two returns
        /// 7. Ties go to the lower index. If passes outnumber points, the last pass finds nothing
        /// and returns the MinValue point.
        /// </summary>
        private PointF getNextMaxPointOfYAxis(MarkType nextPeak, List<PointF> ps, int startIdx, int stopIdx)
        {
            List<int> pkIdxes;
            PointF maxPnt = new PointF(float.MinValue, float.MinValue);
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes)) return maxPnt;
            
            // search them all these nextPeak
            for (int k = 0; k < pkIdxes.Count; k++)
            {
                maxPnt = new PointF(float.MinValue, float.MinValue);
                for (int i = startIdx; i <= stopIdx; i++)
                {
                    if (pkIdxes.Contains(i)) continue;
                    if (ps[i].Y > maxPnt.Y)
                    {
                        maxPnt = ps[i];
                        pkIdxes[k] = i;
                    }
                }
            }
            return maxPnt;
        }
        /// <summary>
        /// Same ranking as the Y search, ordered by X instead.
        /// </summary>
        private PointF getNextMaxPointOfXAxis(MarkType nextPeak, List<PointF> ps, int startIdx, int stopIdx)
        {
            List<int> pkIdxes;
            PointF maxPnt = new PointF(float.MinValue, float.MinValue);
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes)) return maxPnt;

            // search them all these nextPeak
            for (int k = 0; k < pkIdxes.Count; k++)
            {
                maxPnt = new PointF(float.MinValue, float.MinValue);
                for (int i = startIdx; i <= stopIdx; i++)
                {
                    if (pkIdxes.Contains(i)) continue;
                    if (ps[i].X > maxPnt.X)
                    {
                        maxPnt = ps[i];
                        pkIdxes[k] = i;
                    }
                }
            }
            return maxPnt;
        }

        /// <summary>
        /// Search min point of the channel points;
        /// </summary>
        /// <param name="axis">Y or X search order;</param>
        /// <returns></returns>
        public PointF getMinPoint(string axis)
        {
            return getMinPoint(axis, points, 0, points.Count - 1);
        }
        internal PointF getMinPoint(string axis, List<PointF> ps, int startIdx, int stopIdx)
        {
            if (axis.ToUpper() == "Y")
                return getNextMinPointOfYAxis(MarkType.Peak, ps, startIdx, stopIdx);
            else
                return getNextMinPointOfXAxis(MarkType.Peak, ps, startIdx, stopIdx);
        }
        /// <summary>
        /// Mirror of the Y maximum search that takes the smallest unclaimed Y each pass; the
        /// MaxValue point comes back when nothing is left or the input is refused.
        /// </summary>
        private PointF getNextMinPointOfYAxis(MarkType nextPeak, List<PointF> ps, int startIdx, int stopIdx)
        {
            List<int> pkIdxes;
            PointF minPnt = new PointF(float.MaxValue, float.MaxValue);
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes)) return minPnt;

            // search them all these nextPeak
            for (int k = 0; k < pkIdxes.Count; k++)
            {
                minPnt = new PointF(float.MaxValue, float.MaxValue);
                for (int i = startIdx; i <= stopIdx; i++)
                {
                    if (pkIdxes.Contains(i)) continue;
                    if (ps[i].Y < minPnt.Y)
                    {
                        minPnt = ps[i];
                        pkIdxes[k] = i;
                    }
                }
            }
            return minPnt;
        }
        /// <summary>
        /// Same as the Y minimum search, ordered by X.
        /// </summary>
        private PointF getNextMinPointOfXAxis(MarkType nextPeak, List<PointF> ps, int startIdx, int stopIdx)
        {
            List<int> pkIdxes;
            PointF minPnt = new PointF(float.MaxValue, float.MaxValue);
            if (!prepareSearch(nextPeak, ps, startIdx, stopIdx, out pkIdxes)) return minPnt;

            // search them all these nextPeak
            for (int k = 0; k < pkIdxes.Count; k++)
            {
                minPnt = new PointF(float.MaxValue, float.MaxValue);
                for (int i = startIdx; i <= stopIdx; i++)
                {
                    if (pkIdxes.Contains(i)) continue;
                    if (ps[i].X < minPnt.X)
                    {
                        minPnt = ps[i];
                        pkIdxes[k] = i;
                    }
                }
            }
            return minPnt;
        }

        /// <summary>
        /// Checks the list and the inclusive range, then fills pkIdxes with one -1 per pass,
        /// floor(log2(level)) + 1 entries: Peak gives one pass and NextPeak two. Levels above
        /// NextPeak6, such as Trough and Normal, and values below Peak are refused, and callers
        /// then return their sentinel point.
        /// </summary>
        private bool prepareSearch(MarkType peakLevel, List<PointF> ps, int startIdx, int stopIdx, out List<int> pkIdxes)
        {
            pkIdxes = new List<int>();
            if (ps == null || ps.Count <= 0) return false;
            if (startIdx < 0 || startIdx >= ps.Count || stopIdx < startIdx || stopIdx >= ps.Count)
                return false;
            if (peakLevel < MarkType.Peak || peakLevel > (MarkType)AVGCOUNT) return false;
            else
            {
                int markPkCount = (int)(Math.Log((double)peakLevel, 2) + 1);
                for (int k = 0; k < markPkCount; k++) pkIdxes.Add(-1);
                return true;
            }
        } 

        /// <summary>
        /// Returns the point in the range whose X is nearest x, the first one on ties. An x more
        /// than 0.0125 beyond the X of ps[stopIdx], or a bad list or range, gives the (MinValue,
        /// MinValue) point; no such limit applies below the range.
        /// </summary>
        internal PointF getMostNearPoint(float x, List<PointF> ps, int startIdx, int stopIdx)
        {
            if (ps != null && ps.Count > 0 && startIdx >= 0 && startIdx <= stopIdx && stopIdx < ps.Count)
            {
                double errorX, minErrorX;
                int mostNearPointIdx;

                if (x > ps[stopIdx].X + 0.0125f)
                {
                    return new PointF(float.MinValue, float.MinValue); // inviald due to overflow;
                }

                minErrorX = float.MaxValue;
                mostNearPointIdx = 0;

                for (int i = startIdx; i <= stopIdx; i++)
                {
                    errorX = Math.Abs(ps[i].X - x);
                    if (errorX < minErrorX)
                    {
                        mostNearPointIdx = i;
                        minErrorX = errorX;
                    }
                }
                return ps[mostNearPointIdx];
            }
            else
                return new PointF(float.MinValue, float.MinValue);
        }

        /// <summary>
        /// With the default of 5 slots, _pointset gets 9 lists: the four statistics at 0..3 and the
        /// history slots at 4..8.
        /// </summary>
        public MChannel(int historyCount = 5)
        {
            _chnlName = "noname";
            _avgCount = 1;
            _visible = true;
            // Values outside 1..12 fall back to 5.
            if (historyCount > 0 && historyCount <= MAXHISTORYCOUNT)
                _historyCount = historyCount;
            else
                _historyCount = 5;
            _pointset = new List<List<PointF>>();
            for (int i = 0; i < _historyCount + PREVCOUNT; i++)
                _pointset.Add(new List<PointF>());
            _historyOffsetIdx = 0;
            _historyIdxs = new Queue<int>(_historyCount);
        }
    }
}
