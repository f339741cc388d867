/*
 * Owns a fixed set of MChannel objects keyed 0 to capacity-1 and routes writes to them by key. add
 * and append check the key against the count, remember it as the current channel that channel
 * returns, and forward the points. The named range properties return fixed key ranges, re-keyed
 * from 0 by subDataset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace MChart
{
    public class MChannels
    {
        private int MINCAPCITY = 8;
        private int MAXCAPCITY = 16;
        private int _chnlIdx;
        private Dictionary<int, MChannel> _dataset;

        public Dictionary<int, MChannel> dataset { get { return _dataset; } }
        public MChannel channel 
        {
            get { return _dataset[_chnlIdx]; }
        }
        /// <summary>
        /// A refused key returns 0 and leaves the current channel unchanged.
        /// </summary>
        public int add(int chnlIdx, List<PointF> ps)
        {
            if (chnlIdx >= 0 && chnlIdx < _dataset.Count)
            {
                _chnlIdx = chnlIdx;
                return _dataset[chnlIdx].add(ps);
            }
            else
                return 0;
        }
        public int append(int chnlIdx, List<PointF> ps)
        {
            if (chnlIdx >= 0 && chnlIdx < _dataset.Count)
            {
                _chnlIdx = chnlIdx;
                return _dataset[chnlIdx].append(ps);
            }
            else
                return 0;
        }

        /// <summary>
        /// Clamps both ends into 0..count-1 and returns the same MChannel instances, not copies,
        /// re-keyed from 0. Example: SWR's 4..7 becomes keys 0..3; a begin past the end yields an
        /// empty dictionary.
        /// </summary>
        public Dictionary<int, MChannel> subDataset(int beginIdx, int endIdx)
        {
            Dictionary<int, MChannel> subItems = new Dictionary<int, MChannel>();
            int count = _dataset.Count;

            if (beginIdx < 0) beginIdx = 0;
            else if (beginIdx >= count) beginIdx = count - 1;
            if (endIdx < 0) endIdx = 0;
            else if (endIdx >= count) endIdx = count - 1;

            for (int i = beginIdx; i <= endIdx; i++ )
                subItems.Add(i - beginIdx, _dataset[i]);

            return subItems;
        }
        public Dictionary<int, MChannel> PIM { get { return subDataset(0, 1); } }
        public Dictionary<int, MChannel> SA { get { return subDataset(2, 2); } }
        public Dictionary<int, MChannel> ISOLT { get { return subDataset(3, 3); } }
        public Dictionary<int, MChannel> SWR { get { return subDataset(4, 7); } }

        /// <summary>
        /// Capacity is clamped to 8..16, so the eight names below always have channels; channels
        /// from key 8 on keep the default name.
        /// </summary>
        public MChannels(int capcity = 8, int histroyCount = 5)
        {
            if (capcity < MINCAPCITY) capcity = MINCAPCITY;
            else if (capcity > MAXCAPCITY) capcity = MAXCAPCITY;
            _dataset = new Dictionary<int, MChannel>();
            for (int i = 0; i < capcity; i++)
                _dataset.Add(i, new MChannel(histroyCount));

            _dataset[0].chnlName = "UP";
            _dataset[1].chnlName = "DOWN";
            _dataset[2].chnlName = "SA";
            _dataset[3].chnlName = "ISOLT";
            _dataset[4].chnlName = "CH0-SWR";
            _dataset[5].chnlName = "CH1-RL";
            _dataset[6].chnlName = "CH2-SWRDTF";
            _dataset[7].chnlName = "CH3-RLDTF";
        }
    }
}
