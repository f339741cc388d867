using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Utils;

namespace OBTAFEN.Platform.TaskEngine
{
    /// <summary>
    /// Raised when a task reports its state (Starting, Once, Wait, Finished or a failure).
    /// </summary>
    public delegate void TaskEventHandler(TaskExecRes e);

    /// <summary>
    /// Raised for each executed command that asks to notify, with the type of the task running it.
    /// </summary>
    public delegate void CommandEventHandler(Protocol.CmdExecRes e, TaskType t);

    /// <summary>
    /// Base of every device task. A task queues commands (AddCommand), sends them one at a time
    /// (ExecuteCommand: encode, write, wait for the reply, decode, apply it to the setup) and
    /// reports its progress through the registered task and command events. Process runs
    /// Prepare, Load and Run and then reports TaskState.Finished; the sweep tasks run them once for
    /// each set of sweep parameters through SweepProcess.
    /// </summary>
    public abstract class Task
    {
        #region replies
        // Replies are kept by device address, so a reply reaches the waiting task whichever task's
        // OnReceived is subscribed to the device (a device keeps the first task's handler).
        private static readonly object replyLock = new object();
        private static readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        #endregion

        private TaskEventHandler taskEvent;
        private CommandEventHandler commandEvent;
        private TaskExecRes lastReported;
        private int onceCount;
        private volatile bool isBusy;
        private volatile bool isStopping;
        // Released by NotifyTaskContinute: ends the wait between two runs early.
        private readonly ManualResetEvent waitEvent = new ManualResetEvent(false);
        // Released by Continute: lets a multi-sweep go on after its Wait report.
        private readonly ManualResetEvent continueEvent = new ManualResetEvent(false);

        internal TaskExecRes taskExecRes = new TaskExecRes();
        internal SetupManager sm = SetupManager.sm;
        internal SetupManager.DevConfig devConfig;
        internal SetupManager.DevConfig setingDevConfig;
        internal SetupManager.AppConfig appConfig;
        internal OBTAFENLog log;

        internal Communication f1Comm;
        internal Communication f2Comm;
        internal Communication receiveDevice;

        /// <summary>
        /// Commands waiting to be sent; ExecuteCommand takes and removes the first one.
        /// </summary>
        internal List<Protocol.Command> cmdList = new List<Protocol.Command>();

        /// <summary>
        /// Raw command texts (OriginalCmdProcesser), sent to f1Comm as they are once cmdList is empty.
        /// </summary>
        internal List<string> cmds;

        /// <summary>
        /// Result of the last executed command.
        /// </summary>
        internal Protocol.CmdExecRes cmdExecRes = new Protocol.CmdExecRes();

        /// <summary>
        /// True when the last executed command was answered in time.
        /// </summary>
        internal bool isOK;

        internal List<ParamOfPIM> paramOfPIMs;
        internal ParamOfPIM _paramOfPIM;
        internal int taskExecutedTimes;

        #region 2-tone clock
        // A 2-tone sweep plots its IM readings against the seconds elapsed since the first reading
        // of the run; the run subclass clears isFisrtIMP to restart the clock.
        internal bool isFisrtIMP;
        internal DateTime _opeartionStartTime;
        internal double xAxisOf2Tone;
        internal TimeSpan _span;
        #endregion

        protected Task()
        {
            this.devConfig = this.sm.DevCfg;
            this.setingDevConfig = this.sm.SetingDevCfg;
            this.appConfig = this.sm.AppCfg;
            this.log = new OBTAFENLog(this.GetType().Name);
        }

        public int ID { get; set; }

        public TaskType Type { get; protected set; }

        /// <summary>
        /// True while Process or SweepProcess runs.
        /// </summary>
        public bool IsBusy
        {
            get { return this.isBusy; }
        }

        /// <summary>
        /// The sweep parameters being run.
        /// </summary>
        internal ParamOfPIM ParamOfPIM
        {
            get { return this._paramOfPIM; }
            set { this._paramOfPIM = value; }
        }

        /// <summary>
        /// The first device; setting it subscribes OnReceived when the device has no handler yet.
        /// </summary>
        internal Communication F1Comm
        {
            get { return this.f1Comm; }
            set
            {
                this.f1Comm = value;
                this.Subscribe(value);
            }
        }

        public abstract void Prepare();

        public abstract void Load();

        public abstract void Run();

        /// <summary>
        /// Drops the commands still queued.
        /// </summary>
        public virtual void Reset()
        {
            this.cmdList.Clear();
        }

        /// <summary>
        /// Runs Prepare, Load and Run and then reports TaskState.Finished.
        /// </summary>
        public virtual void Process()
        {
            this.isBusy = true;
            try
            {
                this.Prepare();
                this.Load();
                this.Run();
            }
            catch (Exception ex)
            {
                this.log.Error(ex.StackTrace);
                this.Fail(ex.Message, false);
            }
            this.Finish(this.lastReported ?? this.taskExecRes, false);
        }

        /// <summary>
        /// Runs the task once for each set of sweep parameters, with the devices the set names.
        /// Before each set of a multi-sweep it reports TaskState.Wait with the set in Para and waits
        /// for Continute(); a step the user skipped (CanDo false) is left out. The Finished report
        /// carries the number of completed runs in Result.
        /// </summary>
        internal void SweepProcess(List<ParamOfPIM> paramOfPIMs)
        {
            this.isBusy = true;
            try
            {
                foreach (ParamOfPIM para in paramOfPIMs)
                {
                    if (this.IsStopping())
                    {
                        break;
                    }
                    this.ParamOfPIM = para;
                    if (para.IsMSweep)
                    {
                        TaskExecRes wait = new TaskExecRes();
                        wait.TaskType = this.Type;
                        wait.TaskState = TaskState.Wait;
                        wait.Para = para;
                        wait.Message = para.Band;
                        this.continueEvent.Reset();
                        this.TaskDone(wait);
                        bool goOn = false;
                        while (!goOn && !this.IsStopping())
                        {
                            goOn = this.continueEvent.WaitOne(100);
                        }
                        if (this.IsStopping())
                        {
                            break;
                        }
                        // The user may have picked other ports for this step, or skipped it.
                        MSweepItem item = para.CurrentMSweepItem;
                        if (item != null)
                        {
                            if (!item.CanDo)
                            {
                                continue;
                            }
                            para.F1Comm = item.F1Comm;
                            para.F2Comm = item.F2Comm;
                            para.ReceiveComm = item.RXComPortId;
                        }
                    }
                    if (!this.LookUpDevices(para))
                    {
                        break;
                    }
                    this.Reset();
                    this.Prepare();
                    this.Load();
                    this.Run();
                }
            }
            catch (Exception ex)
            {
                this.log.Error(ex.StackTrace);
                this.Fail(ex.Message, false);
            }
            this.Finish(this.lastReported ?? this.taskExecRes, true);
        }

        /// <summary>
        /// Finds the F1, F2 and receiver devices of a set in the DevicePool; an external receiver is
        /// the analyser registered as "SA", addressed from the current analyser setup.
        /// </summary>
        private bool LookUpDevices(ParamOfPIM para)
        {
            Communication dev;
            DevicePool.Devices.TryGetValue(para.F1Comm ?? string.Empty, out dev);
            this.F1Comm = dev;
            DevicePool.Devices.TryGetValue(para.F2Comm ?? string.Empty, out this.f2Comm);
            if (this.devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                DevicePool.Devices.TryGetValue("SA", out this.receiveDevice);
                if (this.receiveDevice != null)
                {
                    RSAnalyzerSetup sa = this.devConfig.CurrentSA;
                    this.receiveDevice.Address = this.receiveDevice is TCPCommunication ? sa.SAAddress + ":" + sa.SAPort : sa.SAAddress;
                }
            }
            else
            {
                DevicePool.Devices.TryGetValue(para.ReceiveComm ?? string.Empty, out this.receiveDevice);
            }

            if (this.f1Comm == null || this.f2Comm == null || this.receiveDevice == null)
            {
                this.Fail("Device not found: " + (this.f1Comm == null ? para.F1Comm : this.f2Comm == null ? para.F2Comm : para.ReceiveComm), false);
                return false;
            }
            foreach (Communication device in new Communication[] { this.f1Comm, this.f2Comm, this.receiveDevice })
            {
                this.Subscribe(device);
                device.Connect();
            }
            return true;
        }

        private void Subscribe(Communication device)
        {
            if (device != null && device.ReceivedEventIsNull())
            {
                device.Received += new Communication.ReceivedEventHandler(this.OnReceived);
            }
        }

        /// <summary>
        /// Reports Finished with the outcome of the last report (in a new result, so the reports
        /// already sent stay as they were) once the task is no longer busy. A sweep adds the number
        /// of completed runs (Result) and the runs of the last set (ExecutedTimes).
        /// </summary>
        private void Finish(TaskExecRes basis, bool isSweep)
        {
            TaskExecRes res = this.CopyOf(basis, TaskState.Finished);
            res.Message = basis.Message ?? "ok";
            if (isSweep)
            {
                res.Result = this.onceCount.ToString();
                res.ExecutedTimes = this.taskExecutedTimes;
            }
            this.isBusy = false;
            this.TaskDone(res);
        }

        private TaskExecRes CopyOf(TaskExecRes basis, TaskState state)
        {
            TaskExecRes res = new TaskExecRes();
            res.TaskType = this.Type;
            res.TaskState = state;
            res.Status = basis.Status;
            res.Message = basis.Message;
            res.Result = basis.Result;
            res.RepeatTimes = basis.RepeatTimes;
            res.ExecutedTimes = basis.ExecutedTimes;
            res.Para = basis.Para;
            res.IMPs = basis.IMPs;
            return res;
        }

        /// <summary>
        /// Marks the task result failed; unless quiet, the failure is reported at once.
        /// </summary>
        private void Fail(string message, bool quiet)
        {
            this.taskExecRes.Status = false;
            this.taskExecRes.Message = message;
            this.log.Error(message);
            if (!quiet)
            {
                this.TaskDone(this.CopyOf(this.taskExecRes, this.taskExecRes.TaskState));
            }
        }

        /// <summary>
        /// Adds the handlers; a task registered twice reports to both.
        /// </summary>
        public void RegisterTaskEvent(TaskEventHandler taskEventHandler, CommandEventHandler commandEventHandler)
        {
            this.taskEvent += taskEventHandler;
            this.commandEvent += commandEventHandler;
        }

        /// <summary>
        /// Reports a task result, with this task's ID and the first device's port.
        /// </summary>
        internal void TaskDone(TaskExecRes res)
        {
            // The handlers get the result as it is now: a sweep goes on changing the one it
            // reported (its Starting becomes its Once) while a window has yet to read it.
            res = this.CopyOf(res, res.TaskState);
            res.TaskID = this.ID;
            res.RunPort = this.f1Comm == null ? null : this.f1Comm.Address;
            if (res.TaskState != TaskState.Finished)
            {
                this.lastReported = res;
            }
            if (res.TaskState == TaskState.Once)
            {
                this.onceCount++;
            }
            TaskEventHandler handler = this.taskEvent;
            if (handler != null)
            {
                handler(res);
            }
        }

        internal void AddCommand(string name, string param, Protocol.CommandType type, bool notifyUI, Communication sendComm)
        {
            this.cmdList.Add(new Protocol.Command(name, param, type, notifyUI, sendComm));
        }

        /// <summary>
        /// Sends the next command; a failure is reported as a task event.
        /// </summary>
        internal void ExecuteCommand()
        {
            this.ExecuteCommand(false);
        }

        /// <summary>
        /// Takes and removes the first queued command (or, with none queued, the first raw text),
        /// writes it to its device and waits for the reply up to Protocol.Command.TimeOut
        /// (ScanDeviceTimeOut while scanning). The decoded reply becomes cmdExecRes and is applied to
        /// the setup; a command that asks to notify raises the command event. On failure
        /// taskExecRes.Status turns false; quiet leaves the failure unreported (scanning,
        /// initialising and setup tasks report their own outcome).
        /// </summary>
        internal void ExecuteCommand(bool quiet)
        {
            if (this.cmdList.Count == 0)
            {
                if (this.cmds != null && this.cmds.Count > 0)
                {
                    this.ExecuteText(quiet);
                }
                return;
            }

            Protocol.Command cmd = this.cmdList[0];
            this.cmdList.RemoveAt(0);
            Communication dev = cmd.RunDev;
            bool isSA = cmd.CmdType == Protocol.CommandType.SACmd;
            string text = Protocol.Encode(cmd);
            cmd.CmdText = text;
            // An analyser answers queries only; every PIM analyser command is answered.
            bool expectReply = !isSA || text.Contains("?");
            string reply = null;
            Protocol.CmdExecRes res;
            try
            {
                reply = this.Transfer(dev, text, expectReply, isSA);
                if (reply == null)
                {
                    res = this.TimeOutResult(cmd.Name, dev);
                }
                else if (!expectReply)
                {
                    res = new Protocol.CmdExecRes();
                    res.CmdName = cmd.Name;
                    res.Status = true;
                    res.RespValue = string.Empty;
                    res.Message = "Success";
                }
                else
                {
                    res = Protocol.Decode(cmd, reply);
                }
            }
            catch (Exception ex)
            {
                this.log.Error(ex.StackTrace);
                res = new Protocol.CmdExecRes();
                res.CmdName = cmd.Name;
                res.Status = false;
                res.RespValue = reply;
                res.Message = ex.Message;
            }
            this.isOK = reply != null;
            res.CmdText = text;
            res.CmdTextSplited = cmd.Name + ";" + cmd.Parameter + ";" + cmd.CmdType;
            res.CmdRespText = reply;
            res.RunPort = this.PortOf(dev);
            res.OwnerTaskID = this.ID;
            this.cmdExecRes = res;

            if (res.Status)
            {
                Protocol.IMPCmdExecRes imp = res as Protocol.IMPCmdExecRes;
                if (imp != null)
                {
                    imp.PIMOrder = this._paramOfPIM != null ? this._paramOfPIM.OrderOfPIM : this.devConfig.PIMOrder;
                    imp.IMOrder = imp.PIMOrder.ToString();
                    imp.OwnerCount = this.taskExecRes.ExecutedTimes;
                    if (this._paramOfPIM != null)
                    {
                        imp.OwnerPara = this._paramOfPIM;
                    }
                    if (this.Type == TaskType.PIM_TIME)
                    {
                        // 2-tone: the reading is placed at the seconds since the run's first one.
                        if (!this.isFisrtIMP)
                        {
                            this.isFisrtIMP = true;
                            this._opeartionStartTime = DateTime.Now;
                        }
                        this._span = DateTime.Now - this._opeartionStartTime;
                        this.xAxisOf2Tone = this._span.TotalSeconds;
                        imp.Capture = this.xAxisOf2Tone;
                    }
                }
                try
                {
                    UpdateSetup.UpdateSetupItem(res);
                }
                catch (Exception ex)
                {
                    this.log.Error(ex.StackTrace);
                    res.Status = false;
                    res.Message = ex.Message;
                }
            }
            if (!res.Status)
            {
                if (res.Message == null)
                {
                    res.Message = "Invalid response: " + reply;
                }
                this.Fail(res.Message, quiet);
            }
            if (cmd.IsNeedNotifyUI)
            {
                this.RaiseCommandEvent(res);
            }
        }

        /// <summary>
        /// Sends the first raw text to f1Comm and hands its reply on unchanged.
        /// </summary>
        private void ExecuteText(bool quiet)
        {
            string text = this.cmds[0];
            this.cmds.RemoveAt(0);
            string reply = null;
            Protocol.CmdExecRes res = new Protocol.CmdExecRes();
            res.CmdName = text.Trim();
            try
            {
                reply = this.Transfer(this.f1Comm, text, true, false);
                if (reply == null)
                {
                    res = this.TimeOutResult(text.Trim(), this.f1Comm);
                }
                else
                {
                    res.Status = true;
                    res.RespValue = reply;
                    res.Message = "ok";
                }
            }
            catch (Exception ex)
            {
                this.log.Error(ex.StackTrace);
                res.Status = false;
                res.Message = ex.Message;
            }
            this.isOK = reply != null;
            res.CmdText = text;
            res.CmdRespText = reply;
            res.RunPort = this.PortOf(this.f1Comm);
            res.OwnerTaskID = this.ID;
            this.cmdExecRes = res;
            if (!res.Status)
            {
                this.Fail(res.Message, quiet);
            }
            this.RaiseCommandEvent(res);
        }

        private void RaiseCommandEvent(Protocol.CmdExecRes res)
        {
            CommandEventHandler handler = this.commandEvent;
            if (handler != null)
            {
                handler(res, this.Type);
            }
        }

        /// <summary>
        /// The port a device is known by: "SA" for the analyser, its address otherwise.
        /// </summary>
        private string PortOf(Communication dev)
        {
            if (dev == null)
            {
                return string.Empty;
            }
            return dev.DevCateGory == DeviceCategory.SA ? "SA" : (dev.Address ?? string.Empty);
        }

        private Protocol.CmdExecRes TimeOutResult(string cmdName, Communication dev)
        {
            Protocol.CmdExecRes res = new Protocol.CmdExecRes();
            res.CmdName = cmdName;
            res.Status = false;
            res.Message = dev == null ? "No device to send " + cmdName + " to." : "Time out: no response from " + this.PortOf(dev) + ".";
            return res;
        }

        /// <summary>
        /// Writes text to the device and returns its reply, "" when none is expected, or null when
        /// none came in time.
        /// </summary>
        private string Transfer(Communication dev, string text, bool expectReply, bool isSA)
        {
            if (dev == null)
            {
                return null;
            }
            string address = dev.Address ?? string.Empty;
            lock (replyLock)
            {
                replies.Remove(address);
            }
            dev.HaveSAResponse = expectReply;
            dev.DiscardBuffer();
            dev.Write(text);
            if (!expectReply)
            {
                return string.Empty;
            }

            int timeout = this.Type == TaskType.ScanDevice ? Protocol.Command.ScanDeviceTimeOut : Protocol.Command.TimeOut;
            DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
            lock (replyLock)
            {
                while (true)
                {
                    string reply;
                    // A device reply ends with its line end; an analyser's comes whole.
                    if (replies.TryGetValue(address, out reply) && (isSA || reply.Contains("\n")))
                    {
                        replies.Remove(address);
                        return reply;
                    }
                    int left = (int)(deadline - DateTime.Now).TotalMilliseconds;
                    if (left <= 0)
                    {
                        return null;
                    }
                    Monitor.Wait(replyLock, left);
                }
            }
        }

        /// <summary>
        /// Received handler of the devices: keeps the reply for the task waiting on that address.
        /// </summary>
        internal void OnReceived(string address, string message)
        {
            lock (replyLock)
            {
                string text;
                replies.TryGetValue(address ?? string.Empty, out text);
                replies[address ?? string.Empty] = text + message;
                Monitor.PulseAll(replyLock);
            }
        }

        /// <summary>
        /// Queues the sweep settings a PPL analyser keeps itself: sweep type, number of sweeps and
        /// duration.
        /// </summary>
        internal void InitCmdForPPL(Communication sendComm)
        {
            this.AddCommand(Protocol.CommandName.SetSweepType, ((int)this._paramOfPIM.SweepType).ToString(), Protocol.CommandType.Control, false, sendComm);
            this.AddCommand(Protocol.CommandName.SetCycles, this._paramOfPIM.SweepCount.ToString(), Protocol.CommandType.Control, false, sendComm);
            this.AddCommand(Protocol.CommandName.SetDurationTime, this._paramOfPIM.Seconds.ToString(CultureInfo.InvariantCulture), Protocol.CommandType.Control, false, sendComm);
        }

        /// <summary>
        /// Switches both carriers off (only F1 for HD2) before anything still queued.
        /// </summary>
        internal void ClosePA()
        {
            List<Protocol.Command> pending = new List<Protocol.Command>(this.cmdList);
            this.cmdList.Clear();
            this.AddCommand(Protocol.CommandName.SetPA1Switch, "0", Protocol.CommandType.Control, true, this.f1Comm);
            if (this._paramOfPIM == null || this._paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {
                this.AddCommand(Protocol.CommandName.SetPA2Switch, "0", Protocol.CommandType.Control, true, this.f2Comm);
            }
            while (this.cmdList.Count > 0)
            {
                this.ExecuteCommand(true);
            }
            this.cmdList.AddRange(pending);
        }

        /// <summary>
        /// Arms the wait between two runs; NotifyTaskContinute ends it early.
        /// </summary>
        internal void HaveTaskWait()
        {
            this.waitEvent.Reset();
        }

        /// <summary>
        /// Waits up to ms milliseconds, less when NotifyTaskContinute or Stop comes first.
        /// </summary>
        internal void TaskWait(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!this.IsStopping())
            {
                int left = (int)(end - DateTime.Now).TotalMilliseconds;
                if (left <= 0 || this.waitEvent.WaitOne(Math.Min(left, 100)))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Ends the current wait between two runs.
        /// </summary>
        public void NotifyTaskContinute()
        {
            this.waitEvent.Set();
        }

        /// <summary>
        /// Lets a multi-sweep waiting after its Wait report go on.
        /// </summary>
        public void Continute()
        {
            this.continueEvent.Set();
        }

        public void Stop()
        {
            this.isStopping = true;
        }

        public bool IsStopping()
        {
            return this.isStopping;
        }
    }
}
