/*
 * Measures PIM over time at one fixed pair of frequencies, taking every frequency, power and
 * capture value from PimNodes[0], so any further nodes have no effect. Prepare resets and
 * configures the sources, switches on the amplifiers and writes their power. Load sets F1 and F2,
 * sends M2T and then pauses. Both Prepare and Load execute their queued commands straight away.
 * Run repeats RunOneTime, which keeps adding and executing one IM-level query until the inherited
 * _span reaches the duration stored by Prepare, so Prepare must come before Run. Process passes
 * the parameter list to SweepProcess.
 */
using System;
using System.Collections.Generic;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.BackwardAdapter.Protocols;

namespace OBTAFEN.Platform.TaskEngine
{
    class PIM2ToneSweep :Task
    {
        /// <summary>
        /// Length of one run in seconds. It stays 0.0 until Prepare copies it from
        /// _paramOfPIM.Seconds.
        /// </summary>
        double _durationTime = 0.0;
        /// <summary>
        /// Counts the runs that have completed. RunOneTime reports it plus one as the run in
        /// progress, Load sends it as the SSINDEX value, and Reset sets it back to zero.
        /// </summary>
        int sweeppedCout = 0;

        #region constructure FreqSweep

        /// <summary>
        /// constructure PIM2ToneSweep
        /// </summary>
        /// <param name="paramOfPIMs">the parameter of PIM sweep</param>
        public PIM2ToneSweep(List<ParamOfPIM> paramOfPIMs)
        {
            this.paramOfPIMs = paramOfPIMs;
            // PIM_TIME marks this task apart from PIMFreqSweep, which reports PIM_FREQ.
            this.Type = TaskType.PIM_TIME;
            taskExecRes.TaskType = Type;
        }
        #endregion

        #region prepare and  load

        /// <summary>
        /// prepare the command
        /// </summary>
        public override void Prepare()
        {
            // RunOneTime compares _span.TotalSeconds against this value. For example, Seconds = 30
            // keeps IM queries going until 30 s have elapsed.
            _durationTime = _paramOfPIM.Seconds;

            //if the two device is the same ,only set the  parameter on one device
            //如果两台仪器是同一个仪器，则仅需对一台仪器进行设置
            if (f1Comm == f2Comm)
            {
                #region generate prepare command
                // Both tones come from one instrument, so preparing it a second time would only
                // repeat SR and the mode commands.
                GeneratePrepareCommand(f1Comm);
                #endregion
            }
            else
            {

                #region generate prepare command
                // Separate instruments each get their own reset and mode setup. f1Comm is queued
                // first, so its commands execute first.
                GeneratePrepareCommand(f1Comm);
                GeneratePrepareCommand(f2Comm);

                #endregion

            }
            ////是否是外置频谱仪则重设频谱设备
            if (this.devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                // An external analyser used as the receiver is reset with its own command set, and
                // the command is sent to receiveDevice rather than to the sources.
                this.AddCommand(Protocol.CommandName.ResetSACommand(this.devConfig.CurrentSA), "", Protocol.CommandType.SACmd, false, receiveDevice);
            }

            //设置PA状态

            #region set the status of PA
            //open the PA
            AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
            // For HD2 order only the first source is driven, so the second amplifier is never
            // switched on and its power is never written.
            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {
                AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);
            }

            //写功率
            AddCommand("SPWA",
            DataPrecision2.ToStrNoPoint((_paramOfPIM.PimNodes[0].P1 + _paramOfPIM.P1Offset), "0000.0")
            , Protocol.CommandType.Control, true, f1Comm);
            // The power written is the node value plus its offset before ToStrNoPoint formats it.
            // For example, P2 = 43 and P2Offset = 0.5 gives 43.5.
            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {
                AddCommand("SPWB",
            DataPrecision2.ToStrNoPoint((_paramOfPIM.PimNodes[0].P2 + _paramOfPIM.P2Offset), "0000.0")
            , Protocol.CommandType.Control, true, f2Comm);
            }
            #endregion




            //set capture freq and get imp
            if (this._paramOfPIM.IsMSweep)
            {
                #region set parameter for masker sweep

                //set the capture freq
                this.AddCommand("SFC", DataPrecision2.ToStrWithPoint(this._paramOfPIM.PimNodes[0].FCapture, "0000.0"),
                    Protocol.CommandType.Control, false, this.receiveDevice);


                #endregion
            }



            // Executes everything queued above. If a stop is requested partway through, the
            // remaining commands are left in cmdList.
            while (this.cmdList.Count > 0 && !this.IsStopping())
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
            {
                //set the measure mode first!
                //需要先设置测量模式			
                this.AddCommand("SR", "", Protocol.CommandType.Control, false, sendComm);

                //设备初始化（针对PPL_PowerHeader Modle）
                if (this.devConfig.GetDeviceInfo(this.f1Comm.Address).IsPPLDevice)
                {
                    // The PPL check always reads the device at f1Comm's address, even when
                    // sendComm is f2Comm. So if the first source is a PPL device, both sources
                    // receive InitCmdForPPL.
                    this.InitCmdForPPL(sendComm);
                }

                //set the measure meterial if the is masker sweep task
                if (_paramOfPIM.IsMSweep)
                {
                    // In a masker sweep, any comm other than f1Comm receives Device2BandID.
                    if (sendComm == f1Comm)
                    {
                        this.AddCommand("SAB", ParamOfPIM.Device1BandID, Protocol.CommandType.Control, false, sendComm);
                    }
                    else
                    {
                        this.AddCommand("SAB", ParamOfPIM.Device2BandID, Protocol.CommandType.Control, false, sendComm);
                    }

                }

                ////Set sweep solution
                if (_paramOfPIM.SweepSolution == MeasureSolution.TRANS)
                {
                    // TRANS selects SMTRA, and every other solution falls through to SMREF.
                    this.AddCommand("SMTRA", "",
                                    Protocol.CommandType.Control, false, sendComm);
                }
                else
                {
                    this.AddCommand("SMREF", "",
                                    Protocol.CommandType.Control, false, sendComm);
                }




            }
        }

        /// <summary>
        /// Load command
        /// 载入执行命令
        /// </summary>
        public override void Load()
        {

            //根据不同模式对设备进行设置
            //set task of PPL
            if (devConfig
                .GetDeviceInfo(f1Comm.Address).IsPPLDevice)
            {
                #region for PPL
                //设置PPLSweepControl值

                this.AddCommand("SSINDEX", sweeppedCout.ToString(), Protocol.CommandType.Control, false, f1Comm);


                #endregion
            }

            //设置PA状态
            if (devConfig.Pa1Actived == RFSwitch.OFF)
            {
                #region set the status of PA
                //open the PA
                AddCommand("SPA", "1", Protocol.CommandType.Control, true, f1Comm);
        
                #endregion

            }
            // Unlike Prepare, which always sends SPA and SPB, Load switches an amplifier on only
            // if the configuration reports it OFF. The second one is skipped for HD2.
            if (devConfig.Pa2Actived == RFSwitch.OFF && _paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {
                #region set the status of PA
                //open the PA
                AddCommand("SPB", "1", Protocol.CommandType.Control, true, f2Comm);

                #endregion
            }

            //设置频率
            AddCommand("SFA",
                       DataPrecision2.ToStrNoPoint(_paramOfPIM.PimNodes[0].F1, "0000.0")
                       , Protocol.CommandType.Control, false, f1Comm);
            if (_paramOfPIM.OrderOfPIM != PIMOrder.HD2)
            {

                // Only sent when the order is not HD2, matching the single-source case in Prepare.
                AddCommand("SFB",
                       DataPrecision2.ToStrNoPoint(_paramOfPIM.PimNodes[0].F2, "0000.0")
                       , Protocol.CommandType.Control, false, f2Comm);
            }

            // M2T is queued last, after both frequencies.
            AddCommand("M2T", "1",
                        Protocol.CommandType.Control, false, f1Comm);
            // Load executes its own commands, so each call from Run retunes the devices before the
            // next RunOneTime begins.
            while (cmdList.Count > 0 && !IsStopping())
            {
                this.ExecuteCommand();
            }

            // Pauses for the first-node wait time, read from the global setup manager's device
            // configuration.
            System.Threading.Thread.Sleep(SetupManager.sm.DevCfg.FirstNodeWaitTime);
        }

        /// <summary>
        /// add cent freq
        /// </summary>
        void AddCentSpanAndIMP()
        {
            // Builds one IM-level query for PimNodes[0] and appends it to cmdList. RunOneTime
            // calls this each time the queue empties, which turns a single query into repeated
            // readings for the whole run.
            string cmdStr = "";
            Protocol.CommandType cmdType;
            if (this.devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                // The capture frequency is inserted using FCapture.ToString(), which formats with
                // the current culture.
                cmdStr = Protocol.CommandName.GetSAIMP(this._paramOfPIM.PimNodes[0].FCapture.ToString(), this.devConfig.CurrentSA.FIMCmd);
                cmdType = Protocol.CommandType.SACmd;
            }
            else
            {
                // With the built-in receiver this is a plain IMP query.
                cmdStr = "IMP";
                cmdType = Protocol.CommandType.Query;
            }
            Protocol.IMPLevelCommand impCommand =
                new Protocol.IMPLevelCommand(cmdStr, "?", cmdType
                                             , true, this.receiveDevice);
            impCommand.Node = _paramOfPIM.PimNodes[0];
            cmdList.Add(impCommand);
        }

        #endregion

        #region run and help
        /// <summary>
        /// 运行命令
        /// </summary>
        public override void Run()
        {
             // SweepCount 0 means the task runs without limit. It ends only on a stop request, a
             // failed run, or a passed test when IsPassBreak is set.
             if (this._paramOfPIM.SweepCount == 0)
            {
                while (!this.IsStopping())
                {
                    if (this.devConfig.IsPassBreak && this.devConfig.IsTestPassed)
                    {
                        break;
                    }

                    // After each successful run: wait IntervalTime converted to milliseconds,
                    // count the run, then reload the frequencies.
                    if (this.RunOneTime())
                    {

                        this.HaveTaskWait();
                        TaskWait((int)DataConvertor.time2def(this._paramOfPIM.IntervalTime, TimeUnits.msec));
                        sweeppedCout++;
                        this.Load();
                    }
                    else
                    {
                        // A failed or stopped run ends Run without calling Load.
                        return;
                    }
                }

            }
             else
             {
                 // Counted mode, with SweepCount 3 as an example: the runs report ExecutedTimes 1,
                 // 2 and 3. After the third run sweeppedCout is 3, so no wait or Load follows and
                 // the loop exits.
                 while (this.sweeppedCout < this._paramOfPIM.SweepCount && !this.IsStopping())
                 {
                     // Here a passed test ends the loop early only when the configuration is not a
                     // masker sweep.
                     if (this.devConfig.IsPassBreak && this.devConfig.IsTestPassed
                         && !this.devConfig.IsMSweep)
                     {
                         break;
                     }

                     if (this.RunOneTime())
                     {
                         sweeppedCout++;
                         if (this.sweeppedCout < this._paramOfPIM.SweepCount)
                         {
                             this.HaveTaskWait();
                             TaskWait((int)DataConvertor.time2def(this._paramOfPIM.IntervalTime, TimeUnits.msec));
                             this.Load();
                         }
                     }

                     else
                     {
                         return;
                     }
                 }
    
             }
           

        }

        /// <summary>
        /// run one time
        /// </summary>
        /// <returns></returns>
        bool RunOneTime()
        {
            bool result = true;
            // Every run starts with IsTestPassed set true. Run reads it together with IsPassBreak
            // before starting the next run.
            this.devConfig.IsTestPassed = true;

                // The Starting report is sent before any query.
                taskExecRes.Status = true;
                taskExecRes.Message = "Sweep 2 Tone Start.";
                taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
                taskExecRes.ExecutedTimes = this.sweeppedCout + 1;
                taskExecRes.TaskType = this.Type;
                this.taskExecRes.TaskState = TaskState.Starting;
                TaskDone(this.taskExecRes);
            // These inherited fields are cleared at the start of every run.
            this.isFisrtIMP = false;
            this._opeartionStartTime = DateTime.MinValue;
            this.xAxisOf2Tone = 0;
            while (!this.IsStopping())
            {
                // Whenever the queue is empty, another IM query for node 0 is added, so readings
                // continue until the duration is reached or a command fails.
                if (this.cmdList.Count == 0)
                {
                    this.AddCentSpanAndIMP();
                }

                this.ExecuteCommand();
                // A command that leaves Status false ends the run as failed, without a Once
                // report.
                if (!this.taskExecRes.Status)
                {
                    result = false;
                    break;
                }
                else if (this._span.TotalSeconds >= this._durationTime)
                {
                    // Once the duration is reached, the run is reported as Once and taskExecRes is
                    // replaced by a new object for the next run.
                    taskExecRes.TaskType = Type;
                    taskExecRes.Status = true;
                    taskExecRes.Message = "Task complete.";
                    taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
                    taskExecRes.ExecutedTimes = this.sweeppedCout + 1;
                    this.taskExecutedTimes = this.taskExecRes.ExecutedTimes;
                    taskExecRes.TaskState = TaskState.Once;
                    TaskDone(taskExecRes);
                    this.taskExecRes = new TaskExecRes();
                    break;

                }


            }
            // The amplifiers are closed after a run if the sweep interval is longer than
            // PAWaitTime, and always for a masker sweep. Otherwise ClosePA is not called.
            if (this.devConfig.MeasureModePara.SweepIntervalTime > this.devConfig.MeasureModePara.PAWaitTime
                || this._paramOfPIM.IsMSweep)
            {
                this.ClosePA();
            }
            // A stop request makes the result false even if the run reached its duration.
            if (this.IsStopping())
            {
                result = false;
            }
            return result;
        }

        public override void Reset()
        {
            // Clearing both the counter and cmdList lets the task start again from run zero with
            // an empty queue.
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
