/*
 * Runs a PIM frequency sweep. One tone stays fixed while the other steps through the node list,
 * with one IM-level reading per node. Prepare resets and configures the sources, may switch on the
 * amplifiers, writes their power and executes these commands immediately. Load only queues
 * commands: the run index, the amplifier state, the fixed tone, each stepped frequency and one IM
 * query per node. RunOneTime then executes that queue and reports the run. Run repeats runs,
 * either without limit or SweepCount times, with a wait and a fresh Load between them. Process
 * passes the parameter list to SweepProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using Protocol = OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;

namespace OBTAFEN.Platform.TaskEngine
{
    /// <summary>
    /// class PIMFreqSweep
    /// PIM频率扫描任务
    /// </summary>
    class PIMFreqSweep : Task
    {
        /// <summary>
        /// Number of the run in progress. Run increments it before each RunOneTime, and Load sends
        /// it as SSINDEX.
        /// </summary>
        int sweeppedCout = 0;

        #region constructure FreqSweep

        /// <summary>
        /// constructure PIMFreqSweep
        /// </summary>
        /// <param name="paramOfPIMs">the parameter of PIM sweep</param>
        public PIMFreqSweep(List<ParamOfPIM> paramOfPIMs)
        {
            this.paramOfPIMs = paramOfPIMs;
            this.Type = TaskType.PIM_FREQ;
            taskExecRes.TaskType = Type;
        }
        #endregion

        #region prepare and  load

        /// <summary>
        /// prepare the command
        /// </summary>
        public override void Prepare()
        {
            //only have on comm
            if (f1Comm == f2Comm)
            {
                #region generate prepare command
                // Both tones come from one instrument, so it is prepared only once.
                GeneratePrepareCommand(f1Comm);
                #endregion
            }
            else
            {
                #region generate prepare command
                // Separate instruments are prepared in turn, f1Comm first.
                GeneratePrepareCommand(f1Comm);
                GeneratePrepareCommand(f2Comm);
                #endregion

            }
            ////是否是外置频谱仪则重设频谱设备
            if (this.devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                // An external analyser receiver is reset through its own command set on
                // receiveDevice.
                this.AddCommand(Protocol.CommandName.ResetSACommand(this.devConfig.CurrentSA), "", Protocol.CommandType.SACmd, false, receiveDevice);
            }
            //open the PA
            if (!SetupManager.sm.AppCfg.IsPaReopen)
            {
                // With IsPaReopen set, the amplifiers are not switched on here. Load instead
                // switches them off and back on around each fixed-tone change.
                AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
                if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                {
                    AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);
                }
            }

            // Power is written only once, from the first node plus its offset. Load never changes
            // it, so every node in the sweep uses PimNodes[0]'s power.
            AddCommand("SPWA",
                DataPrecision2.ToStrNoPoint((_paramOfPIM.PimNodes[0].P1 + _paramOfPIM.P1Offset), "0000.0")
                , Protocol.CommandType.Control, true, f1Comm);
            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {
                AddCommand("SPWB",
                                DataPrecision2.ToStrNoPoint((_paramOfPIM.PimNodes[0].P2 + _paramOfPIM.P2Offset), "0000.0")
                                , Protocol.CommandType.Control, true, f2Comm);
            }

            // Executes the queued preparation. If a stop is requested, any remaining commands stay
            // in cmdList.
            while (!this.IsStopping() && this.cmdList.Count > 0 )
            {
                this.ExecuteCommand();
            }
        }

        /// <summary>
        /// generate prepare command for sweep task
        /// 通用方法：准备过程生成命令
        /// </summary>
        /// <param name="sendComm"></param>
        private void GeneratePrepareCommand(Comm.Communication sendComm)
        {

            //need reset the meast mode when set parameter
            this.AddCommand("SR", "", Protocol.CommandType.Control, false, sendComm);

            //设备初始化（针对PPL_PowerHeader Modle）
            if (this.devConfig.GetDeviceInfo(this.f1Comm.Address).IsPPLDevice)
            {
                // The PPL check reads f1Comm's device for both sources, so a PPL first source
                // gives InitCmdForPPL to each.
                this.InitCmdForPPL(sendComm);
            }

            // TRANS selects SMTRA; any other solution selects SMREF.
            if (_paramOfPIM.SweepSolution == MeasureSolution.TRANS)
            {
                this.AddCommand("SMTRA",
                               "",
                               Protocol.CommandType.Control, false, sendComm);
            }
            else
            {
                this.AddCommand("SMREF",
                                "",
                                Protocol.CommandType.Control, false, sendComm);
            }

            //set the measure meterial if the is masker sweep task
            if (_paramOfPIM.IsMSweep)
            {
                // Band IDs are set only for masker sweeps. A comm that matches neither f1Comm nor
                // f2Comm receives no SAB.
                if (sendComm == f1Comm)
                {
                    this.AddCommand("SAB", ParamOfPIM.Device1BandID, Protocol.CommandType.Control, false, sendComm);
                }
                else if (sendComm == f2Comm)
                {
                    this.AddCommand("SAB", ParamOfPIM.Device2BandID, Protocol.CommandType.Control, false, sendComm);
                }
            }
        }

        /// <summary>
        /// Load command
        /// 载入执行命令
        /// </summary>
        public override void Load()
        {
            // f1spwFlage and f2spwFlage record that the fixed-tone setup for the UP group, or for
            // the other group, has already been queued. mark1B1 and mark2B2 record that the first
            // query of each group has been flagged.
            bool f1spwFlage = false;
            bool f2spwFlage = false;

            bool mark1B1 = false;
            bool mark2B2 = false;
            //根据不同模式对设备进行设置
            //set task of PPL
            if (this.devConfig
                .GetDeviceInfo(f1Comm.Address).IsPPLDevice)
            {
                // Run calls Load after incrementing, so the value sent at that point equals the
                // number of runs already completed.
                this.AddCommand("SSINDEX", this.sweeppedCout.ToString(), Protocol.CommandType.Control, false, this.f1Comm);
            }
            //设置频率前先设置PA状态
            if (!SetupManager.sm.AppCfg.IsPaReopen)
            {
                // Without IsPaReopen, an amplifier is switched on only if the configuration
                // reports it OFF, and the second one is skipped for HD2.
                if (devConfig.Pa1Actived == RFSwitch.OFF)
                {
                    AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
                }
                if (devConfig.Pa2Actived == RFSwitch.OFF && _paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                {
                    AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);
                }
            }

            string cmdStr = "";
            Protocol.CommandType cmdType;
            // The query type is chosen once. For an external analyser, cmdStr is rebuilt for each
            // node below with that node's capture frequency.
            if (this.devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                cmdStr = Protocol.CommandName.GetSAIMP("", this.devConfig.CurrentSA.FIMCmd);
                cmdType = Protocol.CommandType.SACmd;
            }
            else
            {
                cmdStr = "IMP";
                cmdType = Protocol.CommandType.Query;
            }
            // Nodes are split by UpOrDown. An exact, case-sensitive "UP" steps F1 with F2 held
            // fixed; any other value steps F2 with F1 held fixed. Each fixed tone is taken from
            // the first node of its group.
            foreach (PIMNode node in _paramOfPIM.PimNodes)
            {
                if (node.UpOrDown == "UP")
                {
                    if (!f1spwFlage)
                    {
                        // With IsPaReopen set, both amplifiers are switched off while MDNL and the
                        // fixed tone change, then switched back on.
                        if (SetupManager.sm.AppCfg.IsPaReopen)
                        {
                            AddCommand("SPA", "0", Protocol.CommandType.Control, true, f1Comm);
                            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                            {
                                AddCommand("SPB", "0", Protocol.CommandType.Control, true, f2Comm);
                            }
                        }

                        // MDNL 0 is queued for the UP group and MDNL 1 for the other group, each
                        // ahead of that group's fixed tone.
                        AddCommand("MDNL",
                                   "0", Protocol.CommandType.Control, false, f1Comm);
                        if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                        {
                            // F2 is held at the first UP node's value, and is not sent at all for
                            // HD2.
                            AddCommand("SFB",
                                       DataPrecision2.ToStrNoPoint(node.F2, "0000.0")
                                       , Protocol.CommandType.Control, false, f2Comm);
                        }
                        if (SetupManager.sm.AppCfg.IsPaReopen)
                        {
                            AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
                            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                            {
                                AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);
                            }
                        }
                        // Setting this flag means the fixed-tone block runs only for the first UP
                        // node.
                        f1spwFlage = true;

                    }

                    // Every UP node, the first included, queues its own F1.
                    AddCommand("SFA",
                                           DataPrecision2.ToStrNoPoint(node.F1, "0000.0")
                                           , Protocol.CommandType.Control, false, f1Comm);

                }
                else
                {
                    if (!f2spwFlage)
                    {
                        if (SetupManager.sm.AppCfg.IsPaReopen)
                        {
                            AddCommand("SPA", "0", Protocol.CommandType.Control, true, f1Comm);
                            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                            {
                                AddCommand("SPB", "0", Protocol.CommandType.Control, true, f2Comm);
                            }
                        }

                        AddCommand("MDNL",
                                                           "1", Protocol.CommandType.Control, false, f1Comm);
                        // In the other group, F1 is held at the first such node's value while F2
                        // steps per node below.
                        AddCommand("SFA",
                                   DataPrecision2.ToStrNoPoint(node.F1, "0000.0")
                                   , Protocol.CommandType.Control, false, f1Comm);

                        if (SetupManager.sm.AppCfg.IsPaReopen)
                        {
                            AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
                            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
                            {
                                AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);
                            }
                        }
                        f2spwFlage = true;
                    }
      
                    // Every node outside the UP group queues its own F2, sent to f2Comm even for
                    // HD2.
                    AddCommand("SFB",
                                           DataPrecision2.ToStrNoPoint(node.F2, "0000.0")
                                           , Protocol.CommandType.Control, false, f2Comm);
                }

                #region set capture freq and get imp


                //capture freq
                if (devConfig.ReceiverPortType == ReceiverPortType.External)
                {
                    // The capture frequency is formatted with the invariant culture, so the
                    // decimal point does not depend on local settings. For example, 1805 becomes
                    // "1805.0".
                    cmdStr = Protocol.CommandName.GetSAIMP(node.FCapture.ToString("###0.0", System.Globalization.CultureInfo.InvariantCulture),
                        this.devConfig.CurrentSA.FIMCmd);
                }


                //Get the value
                Protocol.IMPLevelCommand impCommand =
                    new Protocol.IMPLevelCommand(cmdStr, "?", cmdType
                                                 , true, this.receiveDevice);
                // The node is attached to its query so the reading is tied to that node.
                impCommand.Node = node;
                if (f1spwFlage && !mark1B1)
                {
                    // MSWL 1 is queued just before the first UP node's query. RunOneTime sleeps
                    // FirstNodeWaitTime before executing it.
                    this.AddCommand("MSWL", "1", Protocol.CommandType.Control, false, this.f1Comm);
                    mark1B1 = true;
                    impCommand.IsFirstNode = true;
                }
                if (f2spwFlage && !mark2B2)
                {
                    // The first query of the other group is also flagged as a first node, but no
                    // MSWL is queued for it.
                    mark2B2 = true;
                    impCommand.IsFirstNode = true;
                }
                // Each query is queued after that node's frequency command.
                cmdList.Add(impCommand);
                #endregion
            }

        }
        #endregion

        #region run and help
        /// <summary>
        /// 运行命令
        /// </summary>
        public override void Run()
        {
            // SweepCount 0 means the task runs without limit. It ends on a stop, a failed run, or
            // a passed test when IsPassBreak is set.
            if (this._paramOfPIM.SweepCount == 0)
            {
                while (!this.IsStopping())
                {
                    if (this.devConfig.IsPassBreak && this.devConfig.IsTestPassed)
                    {
                        break;
                    }
                    // Incremented before the run, so the "Starting" and "Once" reports both show
                    // the current run number.
                    sweeppedCout++;
                    // A failed or stopped run ends Run. Otherwise the loop waits the interval and
                    // queues the next run with Load.
                    if (!this.RunOneTime())
                    {
                        break;
                    }

                    this.HaveTaskWait();
                    TaskWait((int)DataConvertor.time2def(this._paramOfPIM.IntervalTime, TimeUnits.msec));
                    this.Load();
                    
                }
            }
            else
            {
                // Counted mode, with SweepCount 2 as an example: the first run has sweeppedCout 1,
                // and since 1 < 2 a wait and Load follow. The second run has sweeppedCout 2 and
                // reports "Task complete.", no Load follows, and the loop ends.
                while (this.sweeppedCout < this._paramOfPIM.SweepCount && !this.IsStopping())
                {
                    // A passed test ends counted mode early only when the configuration is not a
                    // masker sweep.
                    if (this.devConfig.IsPassBreak && this.devConfig.IsTestPassed
                        && !this.devConfig.IsMSweep)
                    {
                        break;
                    }
                    sweeppedCout ++;


                    if (!this.RunOneTime())
                    {
                        break;
                    }
                    // No wait or Load follows the last counted run, so nothing is left queued
                    // afterwards.
                    if (this.sweeppedCout < this._paramOfPIM.SweepCount)
                    {
                        this.HaveTaskWait();
                        TaskWait((int)DataConvertor.time2def(this._paramOfPIM.IntervalTime, TimeUnits.msec));
                        this.Load();
                        log.Info("Command Count:" + this.cmdList.Count);
                        
                    }
                }
            }

        }

        /// <summary>
        /// run one time
        /// </summary>
        /// <returns></returns>
        private bool RunOneTime()
        {
            bool result = true;
            // Every run starts with IsTestPassed set true, and Run checks it before the next run.
            devConfig.IsTestPassed = true;
            taskExecRes.Status = true;
            taskExecRes.TaskType = Type;
            taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
            // sweeppedCout has already been incremented by Run. When it equals SweepCount, even
            // the Starting report says "Task complete.".
            taskExecRes.ExecutedTimes = sweeppedCout;
            this.taskExecRes.TaskState = TaskState.Starting;
            if (taskExecRes.RepeatTimes == taskExecRes.ExecutedTimes)
            {
                taskExecRes.Message = "Task complete.";
            }
            else
            {
                taskExecRes.Message = "Task have run " + taskExecRes.ExecutedTimes + " times.";
            }
            TaskDone(taskExecRes);
            #region to make tasks to be done
            while (!IsStopping())
            {
                if (cmdList.Count > 0)
                {
                    // The sleep occurs only when the next command is MSWL with parameter "1",
                    // which delays the first UP node's query.
                    if (cmdList[0].Name == "MSWL" && cmdList[0].Parameter == "1")
                    {
                        System.Threading.Thread.Sleep(this.devConfig.FirstNodeWaitTime);
                    }
                    ExecuteCommand();
                    // A command that leaves Status false ends the run as failed. taskExecRes is
                    // not replaced in that case.
                    if (!taskExecRes.Status)
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    // An empty queue means every queued node has been handled, so the run is
                    // reported as Once.
                    taskExecRes.Status = true;
                    taskExecRes.TaskType = Type;
                    taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
                    taskExecRes.ExecutedTimes = sweeppedCout;
                    this.taskExecutedTimes = taskExecRes.ExecutedTimes;
                    if (taskExecRes.RepeatTimes == taskExecRes.ExecutedTimes)
                    {
                        taskExecRes.Message = "Task complete.";
                    }
                    else
                    {
                        taskExecRes.Message = "Task have run " + taskExecRes.ExecutedTimes + " times.";
                    }
                    taskExecRes.TaskState = TaskState.Once;
                    TaskDone(taskExecRes);
                    // A new TaskExecRes is used from the next run onward.
                    taskExecRes = new TaskExecRes();
                    break;
                }
            }
            #endregion
            if (this.devConfig.MeasureModePara.SweepIntervalTime > this.devConfig.MeasureModePara.PAWaitTime
                || this._paramOfPIM.IsMSweep)
            {
                // Amplifiers are closed when the sweep interval is longer than PAWaitTime, or for
                // a masker sweep.
                this.ClosePA();
            }
            if (this.IsStopping())
            {
                // A stop request makes the result false even after a full pass.
                result = false;
            }
            return result;
        }

        public override void Reset()
        {
            // Resets the run number and drops any queued commands, ready for a new start.
            this.sweeppedCout = 0;
            this.cmdList.Clear();
        }
        #endregion

        /// <summary>
        /// process imp
        /// 数据处理，这里仅做扫描结果的处理
        /// </summary>
        public override void Process()
        {
            SweepProcess(paramOfPIMs);
        }
    }
}
