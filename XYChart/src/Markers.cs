/*
 * Keeps up to ten markers in creation order and gives each a reusable Id taken from a queue
 * holding 0 to 9. Mark adds a marker and makes it active, dropping the oldest when the list is
 * full, while Remove and Clear put Ids back in the queue. ActiveMarker records whether its last
 * assignment changed it, and relayout flags a Clear that emptied a non-empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace XYChart
{
    class Markers
    {
        const int MARKCOUNT = 10;
        List<Marker> _mrks;
        Marker _ActiveMarker;
        bool _ActiveMarkerChanged;
        /// <summary>
        /// Free Ids in release order; Mark dequeues from the front, so released Ids are reused
        /// first-in first-out.
        /// </summary>
        Queue<int> _ids;
        internal bool relayout;

        internal List<Marker> MarkList { get { return _mrks; } }
        internal Marker ActiveMarker {
            get { return _ActiveMarker; }
            set
            {
                // The flag is recomputed on every assignment, so it reflects only the most recent
                // set.
                if (_ActiveMarker == value) _ActiveMarkerChanged = false;
                else _ActiveMarkerChanged = true;
                _ActiveMarker = value;
            }
        }
        internal bool IsActiveMarkerChanged { get { return _ActiveMarkerChanged; } }
        
        internal Markers()
        {
            relayout = false;
            _mrks = new List<Marker>();
            _ids = new Queue<int>();
            ActiveMarker = null;
            for (int i = 0; i < MARKCOUNT; i++) _ids.Enqueue(i);
        }

        internal void Remove(int id)
        {
            int idx = -1;
            for(int i = 0; i < _mrks.Count; i++)
            {
                if(_mrks[i].Id == id)
                {
                    idx = i;
                    break;
                }
            }
            if(idx >= 0)
            {
                if (ActiveMarker != null && ActiveMarker.Id == id)
                {
                    ActiveMarker = null;
                }
                int aid = _mrks[idx].Id;
                _mrks.RemoveAt(idx);
                _ids.Enqueue(aid);
                // The newest remaining marker becomes active, even when the removed one was not
                // active.
                if (_mrks.Count > 0) ActiveMarker = _mrks[_mrks.Count - 1];
            }
        }

        internal void Clear()
        {
            int oldcount = _mrks.Count;
            _mrks.Clear();
            int newcount = 0;
            // With newcount fixed at 0 this is true only if markers existed before, e.g. 3 markers
            // gives (3 != 0) && 0 == 0.
            relayout = (oldcount != newcount) && (oldcount * newcount) == 0;
            ActiveMarker = null;
            _ids.Clear();
            for (int i = 0; i < MARKCOUNT; i++) _ids.Enqueue(i);
        }

        internal int Find(int blocIdx, int chnlIdx, int dataIdx)
        {
            int retVal = -1;
            Marker tmpMrk = _mrks.Find(mk => mk.BlocIdx == blocIdx && mk.ChnlIdx == chnlIdx && mk.DataIdx == dataIdx);
            if (tmpMrk != null) retVal = tmpMrk.Id;
            return retVal;
        }

        internal void Mark(MarkerType type, Point location, PointF value, int blocIdx, int chnlIdx, int dataIdx)
        {
            // List size plus free Ids stays at ten, so when full the queue is empty; e.g. with Ids
            // 0 to 9 in use, Id 0's marker is dropped and the new marker gets Id 0.
            if (_mrks.Count >= MARKCOUNT)
            {
                int removeId = _mrks[0].Id;
                _mrks.RemoveAt(0);
                _ids.Enqueue(removeId);
            }

            Marker newMrk = new Marker();
            newMrk.Type = type;
            newMrk.Value = value;
            newMrk.Location = location;
            newMrk.IsMovedByMouse = false;
            newMrk.LocationMove = PointF.Empty;
            newMrk.Id = _ids.Dequeue();
            newMrk.BlocIdx = blocIdx;
            newMrk.ChnlIdx = chnlIdx;
            newMrk.DataIdx = dataIdx;
            newMrk.Text = String.Format("m{0}:({1}, {2})",
                                        newMrk.Id, StrFmt.AxesLabel(newMrk.Value.X), StrFmt.AxesLabel(newMrk.Value.Y));
            _mrks.Add(newMrk);
            ActiveMarker = newMrk;
        }

        public void Mark(float newXVal, int blocIdx, int chnlIdx, int dataIdx)
        {
            Mark(MarkerType.Value, Point.Empty, new PointF(newXVal, 0), blocIdx, chnlIdx, dataIdx);
        }

        internal int Comparer(Marker m1, Marker m2)
        {
            if (m1.Id == m2.Id) return 0;
            else if (m1.Id < m2.Id) return -1;
            else return 1;
        }
    }
}
