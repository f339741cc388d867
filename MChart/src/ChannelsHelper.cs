/*
 * Wraps a channel dictionary passed in and exposes that same dictionary to code inside the
 * assembly.
 */
using System.Collections.Generic;

namespace MChart
{
    class ChannelsHelper
    {
        private Dictionary<int, MChannel> _dataset;

        internal Dictionary<int, MChannel> dataset { get { return _dataset; } }

        internal ChannelsHelper(Dictionary<int, MChannel> dataset)
        {
            this._dataset = dataset;
            
        }
    }

}
