using System;
using System.Windows.Forms;

using IPIM;
using OBTAFEN.Platform;
using TaskEngine = OBTAFEN.Platform.TaskEngine;

namespace OBTAFEN.API
{
    public class WELTEZOEngine : PIMEngine
    {
        public WELTEZOEngine(TaskEngine.TaskEventHandler tskh4Remote, TaskEngine.CommandEventHandler cmdh4Remote, TaskEngine.TaskEventHandler tskh4ui, TaskEngine.CommandEventHandler cmdh4ui, EventHandler initSessionHandler) : base(initSessionHandler)
        {
            // WELTEZO is built with this engine, so it exists before LocalRemote wraps it; the
            // handlers are set before queries and controls are generated.
            pim = new WELTEZO(this);
            (pim as WELTEZO).SetHandler(cmdh4Remote, tskh4Remote, cmdh4ui, tskh4ui);
            lr = new LocalRemote(pim);
            GenQueries();
            GenCtrls();
        }
    }
}
