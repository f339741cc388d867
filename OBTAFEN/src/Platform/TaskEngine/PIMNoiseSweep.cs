/*
 * Runs a noise sweep with every command addressed to f1Comm. Prepare resets the device, switches
 * off both amplifiers and sends RECUT, executing these immediately. Load queues F2 once from the
 * first node, then for every node an F1 setting followed by an IM query. RunOneTime executes that
 * queue and reports the run. Run repeats runs until a stop, a failed run, or a passed test with
 * IsPassBreak; SweepCount only affects the report message. Process passes the parameter list to
 * SweepProcess.
 */
using System;
using System.Collections.Generic;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using Protocol = OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;

namespace OBTAFEN.Platform.TaskEngine
{
    /// <summary>
    /// class PIMNoiseSweep
    /// PIM噪声扫描任务
    /// </summary>
    class PIMNoiseSweep : Task
    {
        /// <summary>
        /// Counts completed runs. It is incremented after each successful run and sent as SSINDEX
        /// by Load.
        /// </summary>
        int sweeppedCout = 0;

        #region constructure FreqSweep

        /// <summary>
        /// constructure PIMNoiseSweep
        /// </summary>
        /// <param name="paraOfPIMs">the parameter of PIM sweep</param>
        public PIMNoiseSweep(List<ForwardAdapter.SetupFile.ParamOfPIM> paraOfPIMs)
        {
            paramOfPIMs = paraOfPIMs;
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
            { 
                //need reset the meast mode when set parameter
                this.AddCommand("SR", "", Protocol.CommandType.Control, false, this.f1Comm);
                //设备初始化（针对PPL_PowerHeader Modle）
                if (this.devConfig.GetDeviceInfo(this.f1Comm.Address).IsPPLDevice)
                {
                    // Only the first source is reset and initialised; f2Comm is never used
                    // anywhere in this task.
                    this.InitCmdForPPL(this.f1Comm);
                }


                //close power
                AddCommand("SPA", "0", Protocol.CommandType.Control,  true, f1Comm);
                // Both amplifier-off commands are sent to f1Comm.
                AddCommand("SPB", "0", Protocol.CommandType.Control, true, f1Comm);

                //有源设备
                if (this.devConfig.PowerUnit == PowerUnits.dBm)
                {
                    // The dBm and non-dBm branches both send RECUT 1 and differ only in the fourth
                    // AddCommand argument.
                    this.AddCommand("RECUT", "1", Protocol.CommandType.Control, false, this.f1Comm);
                }
                else
                {
                    this.AddCommand("RECUT", "1", Protocol.CommandType.Control, true, this.f1Comm);
                }
                
            }


            // Executes the preparation straight away. A stop request can leave commands in
            // cmdList.
            while (!this.IsStopping() && this.cmdList.Count > 0)
            {
                this.ExecuteCommand();
            }
        }


        /// <summary>
        /// Load command
        /// 载入执行命令
        /// </summary>
        public override void Load()
        {
            //设置频率
            bool f1spwFlage = false;
            
            bool mark1B1 = false;
            
            //根据不同模式对设备进行设置
            //set task of PPL
            if (this.devConfig
                .GetDeviceInfo(f1Comm.Address).IsPPLDevice)
            {
                //设置PPLSweepControl值

                this.AddCommand("SSINDEX", this.sweeppedCout.ToString(), Protocol.CommandType.Control,  false, f1Comm);

            }


            string cmdStr = "";
            Protocol.CommandType cmdType;
            if (devConfig.ReceiverPortType == ReceiverPortType.External)
            {
                // With an external analyser, the query carries an empty capture frequency for
                // every node.
                cmdStr = Protocol.CommandName.GetSAIMP("", this.devConfig.CurrentSA.FIMCmd);
                cmdType = Protocol.CommandType.SACmd;
            }
            else
            {
                cmdStr = "IMP";
                cmdType = Protocol.CommandType.Query;

            }
            foreach (PIMNode node in _paramOfPIM.PimNodes)
            {
                if (!f1spwFlage)
                {
                    // F2 is set once, from the first node. After that only F1 changes.
                    AddCommand("SFB", DataPrecision2.ToStrNoPoint(node.F2, "0000.0")
                                   , Protocol.CommandType.Control, false, f1Comm);
                    f1spwFlage = true;
                    mark1B1 = true;
                }
                // Each node queues its own F1 immediately before its query.
                AddCommand("SFA", DataPrecision2.ToStrNoPoint(node.F1, "0000.0")
                                   , Protocol.CommandType.Control, false, f1Comm);

                #region get im
                Protocol.IMPLevelCommand impCommand =
                new Protocol.IMPLevelCommand(cmdStr, "?", cmdType
                                             , true, this.f1Comm);
                impCommand.Node = node;
                // Only the first node's query is flagged as a first node, because mark1B1 is
                // cleared straight away.
                if (f1spwFlage && mark1B1)
                {
                    mark1B1 = false;
                    impCommand.IsFirstNode = true;
                }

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

            // The loop never checks SweepCount.
            while (!this.IsStopping())
            {

                if (this.devConfig.IsPassBreak && this.devConfig.IsTestPassed)
                {
                    break;
                }
                if (!this.RunOneTime())
                {
                    break;
                }
                // Counted after a successful run, so RunOneTime reports sweeppedCout + 1 as the
                // run in progress.
                sweeppedCout ++;
                this.HaveTaskWait();
                TaskWait((int)DataConvertor.time2def(this._paramOfPIM.IntervalTime, TimeUnits.msec));
                this.Load();

            }


        }

        /// <summary>
        /// run one time
        /// </summary>
        /// <returns></returns>
        bool RunOneTime()
        {
            bool result = true;
            // Every run starts with IsTestPassed set true, and Run checks it with IsPassBreak
            // before the next run.
            devConfig.IsTestPassed = true;
            taskExecRes.Status = true;
            taskExecRes.TaskType = Type;
            taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
            taskExecRes.ExecutedTimes = sweeppedCout + 1;
            this.taskExecRes.TaskState = TaskState.Starting;
            TaskDone(taskExecRes);
            #region to make tasks to be done
            while (!IsStopping())
            {
                if (cmdList.Count > 0)
                {
                    
                    ExecuteCommand();
                    // A command that leaves Status false ends the run as failed, without a Once
                    // report.
                    if (!taskExecRes.Status)
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    taskExecRes.Status = true;
                    taskExecRes.TaskType = Type;
                    taskExecRes.RepeatTimes = this._paramOfPIM.SweepCount;
                    taskExecRes.ExecutedTimes = sweeppedCout + 1;
                    this.taskExecutedTimes = taskExecRes.ExecutedTimes;
                    // "Task complete." appears when the run number equals SweepCount, for example
                    // on the third run with SweepCount 3. Run still continues after that.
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
            // A stop request makes the result false. Unlike the other sweeps, no ClosePA call
            // follows the run.
            if (this.IsStopping())
            {
                result = false;
            }
            return result;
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
