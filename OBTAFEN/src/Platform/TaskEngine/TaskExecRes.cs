/*
 * Carries one task's outcome back to its caller: task type, success flag, state, message and
 * result text, plus repeat counters, PIM parameters, port and per-command IMP results.
 */
using System.Collections.Generic;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Classes;

namespace OBTAFEN.Platform.TaskEngine
{
    public class TaskExecRes
    {
        public TaskExecRes()
        {
           // A new result counts as successful until something sets Status to false.
           this.Status = true;
        }
        public TaskType TaskType { get; set; }
        public bool Status { get; set; }
        public string Result { get; set; }
        public TaskState TaskState { get; set; }
        public string Message { get; set; }

        public int RepeatTimes { get; set; }
        public int ExecutedTimes { get; set; }
        public ParamOfPIM Para { get; set; }
        public string RunPort { get; set; }
        public int TaskID { get; set; }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public List<Protocol.IMPCmdExecRes> IMPs { get; set; }
    }
}
