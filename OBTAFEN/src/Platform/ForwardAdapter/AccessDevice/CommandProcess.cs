namespace OBTAFEN.Platform.ForwardAdapter.AccessDevice
{
    #region Name Space Reference
    using System.Collections.Generic;
    using OBTAFEN.Platform.BackwardAdapter.Protocols;
    using OBTAFEN.Platform.Classes;
    using OBTAFEN.Platform.Comm;
    using OBTAFEN.Platform.ForwardAdapter.SetupFile;
    using OBTAFEN.Platform.TaskEngine;
    #endregion

    /// <summary>
    /// Sends a list of ready-made protocol commands, each to the device it names, one by one. Like
    /// the raw text commands of OriginalCmdProcesser, every reply is handed on through the command
    /// event; a failed command does not stop the ones after it.
    /// </summary>
    internal class CommandProcess : Task
    {
        private List<Protocol.Command> commands;

        /// <summary>
        /// Initializes a new instance of the command process class.
        /// </summary>
        /// <param name="commands">Commands to send, each bound to its device.</param>
        /// <param name="sm">SetupManager.</param>
        public CommandProcess(List<Protocol.Command> commands, SetupManager sm)
        {
            this.sm = sm;
            this.Type = TaskType.OriginalCmdProcess;
            this.taskExecRes.TaskType = this.Type;
            this.commands = commands;
            // The task reports the port of the first command's device.
            if (commands.Count > 0)
            {
                this.f1Comm = commands[0].RunDev;
            }
        }

        /// <summary>
        /// Connects the devices of the commands, attaching the reply handler to those without one.
        /// </summary>
        public override void Prepare()
        {
            foreach (Protocol.Command cmd in this.commands)
            {
                if (cmd.RunDev != null)
                {
                    if (cmd.RunDev.ReceivedEventIsNull())
                    {
                        cmd.RunDev.Received += new Communication.ReceivedEventHandler(this.OnReceived);
                    }
                    cmd.RunDev.Connect();
                }
            }
        }

        /// <summary>
        /// Queues the commands.
        /// </summary>
        public override void Load()
        {
            this.cmdList.AddRange(this.commands);
        }

        /// <summary>
        /// Sends the commands until the queue is empty or the task is stopped.
        /// </summary>
        public override void Run()
        {
            while (!this.IsStopping() && this.cmdList.Count > 0)
            {
                this.ExecuteCommand(true);
            }
        }
    }
}
