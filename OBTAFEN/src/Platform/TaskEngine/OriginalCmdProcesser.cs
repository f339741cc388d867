namespace OBTAFEN.Platform.TaskEngine
{
    #region Name Space Refernece
    using System;
    using System.Collections.Generic;
    using OBTAFEN.Platform.Classes;
    using OBTAFEN.Platform.ForwardAdapter.SetupFile;
    using OBTAFEN.Platform.Comm;
    #endregion

    /// <summary>
    /// Use to test in ppl.
    /// </summary>
    internal class OriginalCmdProcesser : Task
    {
        /// <summary>
        /// Intialize a new instance of OriginalCmd process class.
        /// </summary>
        /// <param name="commands">Commands to send.</param>
        /// <param name="sm">SetupManager.</param>
        /// <param name="workCom">work COM.</param>
        public OriginalCmdProcesser(List<string> commands, string workCom, SetupManager sm)
        {
            this.sm = sm;
            this.Type = TaskType.OriginalCmdProcess;
            this.taskExecRes.TaskType = this.Type;
            this.cmds = commands;
            // TryGetValue leaves f1Comm null for an unknown port, and the handler and Connect
            // below are then skipped.
            DevicePool.Devices.TryGetValue(workCom, out this.f1Comm);
            // Connect is called only when the handler is newly attached; a device that already has
            // a subscriber is not reconnected here.
            if (this.f1Comm != null && this.f1Comm.ReceivedEventIsNull())
            {
                this.f1Comm.Received += new Communication.ReceivedEventHandler(this.OnReceived);
                this.f1Comm.Connect();
            }
            // Replies are taken from the same device the commands go to.
            this.receiveDevice = this.f1Comm;
        }

        /// <summary>
        /// Nthiong to be prepared.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Nthing to be process
        /// </summary>
        public override void Load()
        {
        }

        /// <summary>
        /// Send command to device one by one.
        /// </summary>
        public override void Run()
        {
            while (this.IsStopping() == false)
            {
                // The task finishes as soon as the list is empty or null, so an empty command list
                // still reports success.
                if (this.cmds != null && this.cmds.Count > 0)
                {
                    this.ExecuteCommand(true);
                }
                else
                {
                    this.Stop();
                    // Success is always reported here, whatever the devices answered.
                    this.taskExecRes.Status = true;
                    this.taskExecRes.TaskType = TaskType.OriginalCmdProcess;
                    this.TaskDone(this.taskExecRes);
                    return;
                }
            }
        }
    }
}
