/*
 * Serves remote PIM-analyser sessions: getters build comma-separated 'key:value' text from the
 * shared SetupManager configuration and the work port's device record, setters change that
 * configuration or run a SetupDevice task, and PIMSessionExecutor starts sweep, scan, initialize
 * and command tasks by session name. Every task reports to this class's callbacks and to the UI
 * handlers given to SetHandler. CmdRisen and TaskRisen write bracketed ASCII lines to the matching
 * PIMEngine monitor's socket and retire the monitor when its tasks are done. Setup tasks record
 * their outcome per work port in a static dictionary that DeviceSetupTask checks after Process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.ForwardAdapter.AccessDevice;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using OBTAFEN.Platform.Classes;
using static OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;
using IPIM;
using OBTAFEN.Apps.Winforms;
using System.Net;
using System.Threading;
using System.Text.RegularExpressions;
using OBTAFEN.API;

namespace OBTAFEN.API
{
    public class WELTEZO : IPIM.IPIM
    {
        /// <summary>
        /// 临时存储任务的执行结果
        /// </summary>
        private class CmdTaskExecutedResult
        {
            /// <summary>
            /// task holds the setup task's status and message and cmd holds the last command's
            /// status, message and text; both are overwritten by the setup callbacks while a setup
            /// task runs.
            /// </summary>
            public TaskExecRes task;
            public CmdExecRes cmd;
            public CmdTaskExecutedResult()
            {
                task = new TaskExecRes();
                cmd = new CmdExecRes();
            }
        }
        /// <summary>
        /// Shared by every instance and keyed by session work port; DeviceSetupTask adds an entry
        /// once per port and the setup callbacks overwrite its fields, so the entry holds the
        /// latest setup command and task outcome for that port.
        /// </summary>
        private static Dictionary<string, CmdTaskExecutedResult> ctResults = new Dictionary<string, CmdTaskExecutedResult>();
        /// <summary>
        /// IMP command results grouped by owning task ID; SaveIMPResult fills a list as commands
        /// arrive, and TaskRisen hands the list over and removes it on each TaskState.Once report.
        /// </summary>
        private static Dictionary<int, List<IMPCmdExecRes>> impDatas = new Dictionary<int,List<IMPCmdExecRes>>();
        private IPIMSessionEngine engine;
        /// <summary>
        /// Read through on each use rather than cached, so it follows whatever Program.Actm holds
        /// at the moment of the call.
        /// </summary>
        private static IActiveModule Actm { get { return Program.Actm; } }
        /// <summary>
        /// Captured once when the instance is created; the getters and setters here read and write
        /// this configuration.
        /// </summary>
        private SetupManager sm = SetupManager.sm;
        /// <summary>
        /// Manual-reset event that WaitInPreempt blocks on and ReturnFromPreempt signals.
        /// </summary>
        private System.Threading.EventWaitHandle preemptive;
        /// <summary>
        /// Remote handlers stored by SetHandler: command events go to cmdh and task events to tskh
        /// from the callbacks below, CmdRisen forwarding only when the monitor has no socket.
        /// </summary>
        private CommandEventHandler cmdh;
        private TaskEventHandler tskh;
        /// <summary>
        /// UI handlers stored by SetHandler and registered on every task by RegisterTaskEvent next
        /// to this class's own callbacks.
        /// </summary>
        private TaskEventHandler taskDone4ui;
        private CommandEventHandler commandDone4ui;

        /// <summary>
        /// The event starts unsignalled, so the first WaitInPreempt blocks until ReturnFromPreempt
        /// or the timeout.
        /// </summary>
        public WELTEZO(IPIMSessionEngine engine)
        {
            this.engine = engine;
            preemptive = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
        }

        #region Auxiliary Functions
        /// <summary>
        /// Optionally asks the active module to preempt, then blocks up to ms milliseconds or until
        /// ReturnFromPreempt sets the event. Resetting before the wait discards an earlier Set, and
        /// resetting after leaves the manual-reset event closed for the next caller; for example
        /// WaitInPreempt(5000, false) returns after five seconds unless signalled sooner.
        /// </summary>
        public void WaitInPreempt(int ms, bool msg2ui)
        {
            if (msg2ui)
            {
                Actm.Preempt();
            }
            preemptive.Reset();
            preemptive.WaitOne(ms);
            preemptive.Reset();
        }
        /// <summary>
        /// Wakes a caller blocked in WaitInPreempt before its timeout; a Set with no waiter is
        /// cleared by the next WaitInPreempt's first Reset.
        /// </summary>
        public void ReturnFromPreempt()
        {
            preemptive.Set();
        }

        /// <summary>
        /// Busy while the engine is parsing or holds at least one session.
        /// </summary>
        public bool IsBusy()
        {
            return engine.IsParsing() || engine.GetSessionCount() > 0;
        }

        /// <summary>
        /// 获得当前主机连接的可用设备信息
        /// </summary>
        /// <returns>以逗号分隔的可用设备信息</returns>
        public string GetDevs()
        {
            // Builds 'address:type' entries joined by ', ', e.g. address COM3 with type T gives
            // 'COM3:T'; the MSweep entry is skipped and an empty device list gives ''.
            List<string> devsLst = new List<string>();
            foreach (var dev in sm.DevCfg.DevicesInfo.Values)
            {
                if (dev.Address != "MSweep") devsLst.Add((dev.Address + ":" + dev.DeviceType).Trim());
                
            }
            return string.Join(", ", devsLst);
        }
        public string GetDev()
        {
            // The device type comes from the configured device whose address equals the work port,
            // while serial number and firmware come from GetDevInfo and are '' for an
            // uninitialized device. No matching address gives '' for the whole answer.
            string devID = "";
            string devSN = GetDevSN();
            string devFirmware = GetDevFirmware();
            string portName = GetWorkPort();
            foreach (var dev in sm.DevCfg.DevicesInfo.Values)
            {
                if (dev.Address == portName)
                {
                    devID = dev.DeviceType;
                    break;
                }
            }
            if (String.IsNullOrEmpty(devID)) return "";
            return "id:" + devID + ", port:" + portName + ", sn:" + devSN + ", ver:" + devFirmware;
        }
        public string GetWorkPort()
        {
            // The engine keeps the work port per session; SetWorkPort and the Initialize session
            // change it.
            var port = engine.GetSessionWorkPort();
            return port;
        }

        /// <summary>
        /// 获得频谱分析仪连接信息
        /// </summary>
        public string GetSA()
        {
            string enable = GetSAEnable();
            string addr = GetSAIPAddr();
            if(String.IsNullOrEmpty(enable) || String.IsNullOrEmpty(addr))return "";
            return "enable:" + enable + ", ip:" + addr;
        }
        public string GetSAIPAddr()
        {
            if (String.IsNullOrEmpty(sm.DevCfg.CurrentSA.SAAddress))
                return "127.0.0.1";
            return sm.DevCfg.CurrentSA.SAAddress;
        }
        public string GetSAEnable()
        {
            // ON means the external receiver port type is selected, as SetSAEnable(true) sets it;
            // every other type reports OFF.
            if (sm.DevCfg.ReceiverPortType == ReceiverPortType.External)
            {
                return "ON";
            }
            return "OFF";
        }

        /// <summary>
        /// 获得当前工作端口PIM板设备序列号
        /// </summary>
        /// <returns>该设备序列号字符串</returns>
        public string GetDevSN()
        {
            // Read from the work port's device record; an absent or uninitialized device gives ''.
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(),"SN");
            if (result.Status)
            {
                return result.Result;
            }
            else return "";
        }
        public string GetDevType()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "Type");
            if (result.Status)
            {
                return result.Result;
            }
            else return "";
        }

        /// <summary>
        /// 获得当前工作端口PIM板设备固件版本号
        /// </summary>
        /// <returns>该设备固件版本号字符串</returns>
        public string GetDevFirmware()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "Ver");
            if (result.Status)
            {
                return result.Result;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// PIM板参数是否都获取到
        /// </summary>
        public string GetPIMParas()
        {
            // All five parts must be non-empty, otherwise the whole answer is ''; the paras part
            // already carries its own 'key:value' pairs and is appended without a prefix.
            string band = "";
            string solution = "";
            string comb = "";
            string order = "";
            string paras = "";
            band = GetPIMBand();
            solution = GetPIMSolution();
            comb = GetCombiner();
            order = GetPIMOrder();
            paras = GetParas();
            if (String.IsNullOrEmpty(band) || String.IsNullOrEmpty(solution) || String.IsNullOrEmpty(comb) || String.IsNullOrEmpty(order) || String.IsNullOrEmpty(paras)) return "";
            return "band:" + band + ", solu:" + solution + ", comb:" + comb + ", order:" + order + ", " + paras;
        }
        public string GetPIMBand()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "Band");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetMSweeps()
        {
            List<string> msweeps = new List<string>();
            // Names are joined with ',' without a space; no configured MSweeps gives ''.
            sm.DevCfg.MSweeps.ForEach(x =>
            {
                msweeps.Add(x.MSweepName);
            });
            if (msweeps.Count > 0)
                return string.Join(",", msweeps);
            return "";
        }
        public string GetPIMOrder()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(),"Order");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetPIMDim()
        {
            // Reports the device record's PowerUnit, which the SetUnit setup task keeps equal to
            // the requested unit.
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "Unit");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetPIMSolution()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "Solution");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetSweep()
        {
            // Every part must be non-empty; the scale part comes from GetSweepScale and carries
            // its own min- and max- keys.
            string type = GetSweepType();
            string count = GetSweepCount();
            string time = GetSweepTime();
            string scale = GetSweepScale();
            if (String.IsNullOrEmpty(type) || String.IsNullOrEmpty(count) || String.IsNullOrEmpty(time) || String.IsNullOrEmpty(scale)) return "";
            return "type:" + type + ", count:" + count + ", time:" + time + ", " + scale;
        }
        public string GetSweepType()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "SweepType");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetSweepTime()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "SweepTime");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetSweepCount()
        {
            TaskExecRes result = GetDevInfo(engine.GetSessionWorkPort(), "SweepCount");
            if (result.Status)
            {
                return result.Result;
            }
            return "";
        }
        public string GetDim()
        {
            // Fixed text; no device or configuration is read.
            return "Power:dBm, PIMLevel:dBm, Offset:dB, Loss:dB, Frequency:MHz, Step:MHz, Time:Second";
        }
        public string GetRange()
        {
            List<Range> ranges = sm.AppCfg.Ranges;

            // Each Single call needs exactly one range with that name and throws otherwise. TXLoss
            // is reported under the offset keys and RXLoss under the loss keys, matching GetParas'
            // p1offset/p2offset and loss names; '###0.0' gives one decimal place.
            string rPa = "min-power:" + DataFormat.power2str((ranges.Single(x => x.Name == "PA")).Min, "###0.0") + ", max-power:" + DataFormat.power2str((ranges.Single(x => x.Name == "PA")).Max, "###0.0");
            string rLoss = "min-offset:" + DataFormat.dB2str((ranges.Single(x => x.Name == "TXLoss")).Min, "###0.0") + ", max-offset:" + DataFormat.dB2str((ranges.Single(x => x.Name == "TXLoss")).Max, "###0.0");
            string rRx = "min-loss:" + DataFormat.dB2str((ranges.Single(x => x.Name == "RXLoss")).Min, "###0.0") + ", max-loss:" + DataFormat.dB2str((ranges.Single(x => x.Name == "RXLoss")).Max, "###0.0");

            // Tx and Rx frequency limits come from the first band returned for the work port's
            // band, so GetF1F2Band must return at least one entry here.
            List<Band> bands = sm.GetF1F2Band(GetPIMBand());
            string rTx = "min-tx:" + DataFormat.Freq2str(bands[0].TxMin, "###0.0") + ", max-tx:" + DataFormat.Freq2str(bands[0].TxMax, "###0.0");
            string rRx2 = "min-rx:" + DataFormat.Freq2str(bands[0].RxMin, "###0.0") + ", max-rx:" + DataFormat.Freq2str(bands[0].RxMax, "###0.0");

            string rTime = "min-time:" + DataFormat.time2str((ranges.Single(x => x.Name == "SweepTimeDuration")).Min, "###0.0") + ", max-time:" + DataFormat.time2str((ranges.Single(x => x.Name == "SweepTimeDuration")).Max, "###0.0");

            return rPa + ", " + rLoss + ", " + rRx + ", " + rTx + ", " + rRx2 + ", " + rTime;
        }
        public string GetCombiner()
        {
            // Enum name of the configured combiner; SetCombiner parses such a name back
            // case-insensitively.
            return sm.DevCfg.CombinerType.ToString();
        }
        public string GetCombiners()
        {
            return "Filter, Coupler";
        }

        public double GetPower()
        {
            // Finds the band parameters of the work port's band and the sweep entry whose PIM
            // order matches the device's order, then returns the mean of the two carrier powers
            // rounded to one decimal, e.g. P1 = 43 and P2 = 44 give 43.5. No band parameters or no
            // matching order gives 43.
            BandSweepPara para = sm.GetBandSweepPara(GetPIMBand());
            if (para == null) return 43;
            PIMOrder order;
            SweepParameter swPara = null;
            for (int i = 0; i < para.SweepParas.Count; i++)
            {
                // Enum.Parse is case-sensitive here and throws when the order text is not a
                // PIMOrder name, for instance the '' returned for an uninitialized device.
                order = (PIMOrder)Enum.Parse(typeof(PIMOrder), GetPIMOrder());
                if (para.SweepParas[i].PimOrder == order)
                {
                    swPara = para.SweepParas[i];
                    break;
                }
            }

            if (swPara != null)
            {
                return Math.Round((swPara.P1 + swPara.P2) / 2, 1);
            }

            return 43;
        }

        /// <summary>
        /// 获得指示设备的频段信息
        /// </summary>
        public string GetBands()
        {
            // '' when the device or its band list cannot be found; the overload below does the
            // same for a named port.
            TaskExecRes result = GetBandsFrom(engine.GetSessionWorkPort());
            if (result.Status)
            {
                return result.Result;
            }
            else
            {
                return "";
            }
            
        }
        public string GetBands(string portName)
        {
            TaskExecRes result = GetBandsFrom(portName);
            if (result.Status)
            {
                return result.Result;
            }
            else
            {
                return "";
            }

        }
        public string GetOrders()
        {
            // Uses the work port's current band.
            return this.GetOrders(GetPIMBand());
        }
        public string GetOrders(string bandName)
        {
            TaskExecRes result = new TaskExecRes();
            try
            {
                // Single needs exactly one parameter set for the band; none or several throws,
                // which is caught below and gives ''. The stored separator ',' becomes ', ', so
                // 'A,B' turns into 'A, B'.
                var para = sm.DevCfg.CurrentBandSweepParas.Single(x => x.Band == bandName);
                result.Status = true;
                result.Result = para.IMsStr;
                result.Result = result.Result.Replace(",", ", ");
            }
            catch (Exception)
            {
                result.Status = false;
                result.Message = "get PIM order failed!";
            }
            if (result.Status)
            {
                return result.Result;
            }
            else
                return "";
        }
        public string GetParas()
        {
            // Same lookup as GetPower: the band parameters of the work port's band and the sweep
            // entry for the device's PIM order; '' when either is absent.
            BandSweepPara para = sm.GetBandSweepPara(GetPIMBand());
            if (para == null) return "";
            PIMOrder order;
            SweepParameter swPara = null;
            for (int i = 0; i < para.SweepParas.Count; i++)
            {
                order = (PIMOrder)Enum.Parse(typeof(PIMOrder), GetPIMOrder());
                if (para.SweepParas[i].PimOrder == order)
                {
                    swPara = para.SweepParas[i];
                    break;
                }
            }

            if (swPara != null)
            {
                // Field order matters: GetStates reads values back by position, p1 at 0, p2 at 1,
                // p1offset at 2, p2offset at 3, loss at 4, f1 at 5 and f2 at 6.
                StringBuilder sbParas = new StringBuilder();
                sbParas.Append("p1:" + DataFormat.power2str(swPara.P1, "###0.0") + ", ");
                sbParas.Append("p2:" + DataFormat.power2str(swPara.P2, "###0.0") + ", ");
                sbParas.Append("p1offset:" + DataFormat.dB2str(para.Port1CableLoss, "###0.0") + ", ");
                sbParas.Append("p2offset:" + DataFormat.dB2str(para.Port2CableLoss, "###0.0") + ", ");
                sbParas.Append("loss:" + DataFormat.dB2str(para.RxCableloss, "###0.0") + ", ");

                // For a two-tone sweep f1/f2 are the fixed time-sweep tones; for the other sweep
                // types they are F1Start and the fixed F2 of the frequency sweep. SetPIMPara's f1
                // and f2 keys write only the time-sweep pair.
                if (SweepTypeMap.fromstr2[GetSweepType()] == SweepType.PIM_TIME)
                {
                    sbParas.Append("f1:" + DataFormat.Freq2str(swPara.TimeF1Fixed, "###0.0") + ", ");
                    sbParas.Append("f2:" + DataFormat.Freq2str(swPara.TimeF2Fixed, "###0.0") + ", ");
                }
                else
                {
                    sbParas.Append("f1:" + DataFormat.Freq2str(swPara.F1Start, "###0.0") + ", ");
                    sbParas.Append("f2:" + DataFormat.Freq2str(swPara.FreqF2Fixed, "###0.0") + ", ");
                }

                sbParas.Append("f1start:" + DataFormat.Freq2str(swPara.F1Start, "###0.0") + ", ");
                sbParas.Append("f1stop:" + DataFormat.Freq2str(swPara.F1Stop, "###0.0") + ", ");
                sbParas.Append("f2fixed:" + DataFormat.Freq2str(swPara.FreqF2Fixed, "###0.0") + ", ");
                sbParas.Append("f2start:" + DataFormat.Freq2str(swPara.F2Start, "###0.0") + ", ");
                sbParas.Append("f2stop:" + DataFormat.Freq2str(swPara.F2Stop, "###0.0") + ", ");
                sbParas.Append("f1fixed:" + DataFormat.Freq2str(swPara.FreqF1Fixed, "###0.0") + ", ");
                sbParas.Append("step:" + DataFormat.Freq2str(swPara.Step, "###0.0"));
                return sbParas.ToString();
            }

            return "";
        }
        public string GetStates()
        {
            string portName = GetWorkPort();
            string sDev = GetDev();
            // GetDev returns "id:X, port:…". The text between the first ':' and the next ',' is
            // the device ID. When there is no comma, everything after the ':' is used. The MSweep
            // port has no analyser of its own, so GetDev and the state are "".
            if (String.IsNullOrEmpty(sDev)) return "";
            int i1 = sDev.IndexOf(':', 0);
            int i2 = sDev.IndexOf(',', i1);
            if (i2 < i1) i2 = sDev.Length;
            // Worked example: 'id:X, port:COM3' gives i1 = 2 and i2 = 4, so Substring(3, 1) yields
            // 'X'.
            string devID = sDev.Substring(i1 + 1, i2 - 1 - i1);
            StringBuilder state = new StringBuilder();
            state.Append("dev-id:" + devID + ", ");
            state.Append("port-name:" + portName + ", ");
            state.Append("band-name:" + GetPIMBand() + ", ");
            state.Append("pim-solu:" + GetPIMSolution() + ", ");
            state.Append("sweep-type:" + GetSweepType() + ", ");
            state.Append("pim-comb:" + GetCombiner() + ", ");
            state.Append("pim-order:" + GetPIMOrder() + ", ");
            string paras = GetParas();
            // Split on ',' and then each 'key:value' on ':' and trimmed; the indices follow
            // GetParas' field order, so f1 is element 5 and p1 element 0. A '' from GetParas
            // leaves a single element and pArr[5] throws.
            string[] pArr = paras.Split(new char[] { ',' });
            state.Append("paras-f1:" + pArr[5].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-p1:" + pArr[0].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-p1offset:" + pArr[2].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-f2:" + pArr[6].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-p2:" + pArr[1].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-p2offset:" + pArr[3].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("paras-loss:" + pArr[4].Split(new char[] { ':' })[1].Trim() + ", ");

            // Uses the configured sweep type; sArr[0] is the min and sArr[1] the max entry, e.g.
            // 'min:0, max:100' gives sweep-min 0 and sweep-max 100.
            string scale = GetScale(SweepTypeMap.tostr2[sm.DevCfg.SweepType]);
            string[] sArr = scale.Split(new char[] { ',' });
            
            state.Append("sweep-min:" + sArr[0].Split(new char[] { ':' })[1].Trim() + ", ");
            state.Append("sweep-max:" + sArr[1].Split(new char[] { ':' })[1].Trim());

            return state.ToString();
        }
        public string GetSolutions()
        {
            return "REFLECT, TRANS";
        }
        public string GetSweepTypes()
        {
            return "2tone, freq, noise";
        }

        /// <summary>
        /// 获得扫描坐标范围
        /// </summary>
        public string GetSweepScale()
        {
            // Keys are renamed per sweep type, e.g. 'min:0, max:10' from Get2ToneScale becomes
            // 'min-2tone:0, max-2tone:10'; any empty part makes the whole answer ''.
            string time = Get2ToneScale();
            string freq = GetFreqScale();
            string noise = GetNoiseScale();
            if (String.IsNullOrEmpty(time) || String.IsNullOrEmpty(freq) || String.IsNullOrEmpty(noise)) return "";
            time = time.Replace("min", "min-2tone").Replace("max", "max-2tone");
            freq = freq.Replace("min", "min-freq").Replace("max", "max-freq");
            noise = noise.Replace("min", "min-noise").Replace("max", "max-noise");
            return time + ", " + freq + ", " + noise;
        }
        public string Get2ToneScale()
        {
            return GetScale(SweepTypeMap.tostr2[SweepType.PIM_TIME]);
        }
        public string GetFreqScale()
        {
            return GetScale(SweepTypeMap.tostr2[SweepType.PIM_FREQ]);
        }
        public string GetNoiseScale()
        {
            return GetScale(SweepTypeMap.tostr2[SweepType.PIM_NOISE]);
        }
        public string GetScale(string sweep)
        {
            // Only a two-element range yields text, in 'min:a, max:b' form with default double
            // formatting; any other count gives ''.
            List<double> range = sm.GetSweepResultXAxisRange();
            if (range.Count == 2)
            {
                return "min:" + range[0] + ", max:" + range[1];
            }
            return "";
        }

        /// <summary>
        /// 确定所有的PIM板是否都空闲
        /// </summary>
        public bool ArePIMDevsIdle()
        {
            // Idle means every configured device is Available; the loop stops at the first that is
            // not, and an empty device list counts as idle.
            Dictionary<string, SetupManager.PIMDevice> dics = SetupManager.sm.DevCfg.DevicesInfo;
            bool idle = true;
            foreach (var dic in dics.Values)
            {
                idle = idle && dic.Available;
                if (!idle) break;
            }
            return idle;
        }
        #endregion

        #region Setter Functions
        /// <summary>
        /// 设置MSweep配置
        /// </summary>
        /// <param name="msweepName"></param>
        public void SetMSweep(string msweepName)
        {
            // Only records the name; SweepTask and GetParamOfPIMs look the MSweep up by this name
            // when a session runs with IsMSweep.
            sm.DevCfg.ActiveMSweep= msweepName;
        }

        /// <summary>
        /// 设置频段
        /// </summary>
        /// <param name="bandName"></param>
        public void SetPIMBand(string bandName)
        {
            // Band names are upper-cased before they reach the setup task and SetingDevCfg.F1Band;
            // overloads without a socket send nothing to a client on failure but still throw.
            DeviceSetupTask(null, null, TaskType.SetBand, engine.GetSessionWorkPort(), bandName.ToUpper());
        }
        public void SetPIMBand(string bandName, Socket s, string instruction)
        {
            DeviceSetupTask(s, instruction, TaskType.SetBand, engine.GetSessionWorkPort(), bandName.ToUpper());
        }
        public void SetPIMOrder(string order)
        {
            // Case-insensitive parse, so 'im3' becomes the enum name; an unknown name throws
            // ArgumentException before any task runs.
            PIMOrder pimOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), order, true);
            DeviceSetupTask(null, null, TaskType.SetOrder, engine.GetSessionWorkPort(), pimOrder.ToString());
        }
        public void SetPIMOrder(string order, Socket s, string instruction)
        {
            PIMOrder pimOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), order, true);
            DeviceSetupTask(s, instruction, TaskType.SetOrder, engine.GetSessionWorkPort(), pimOrder.ToString());
        }
        public void SetPowerStatus(string status, Socket s, string instruction)
        {
            // Switch text is parsed case-insensitively into RFSwitch; the PA1 and PA2 variants
            // below do the same for their own task types.
            RFSwitch btn = (RFSwitch)Enum.Parse(typeof(RFSwitch), status, true);
            DeviceSetupTask(s, instruction, TaskType.SetPASwitch, engine.GetSessionWorkPort(), btn.ToString());
        }
        public void SetPower1Status(string status, Socket s, string instruction)
        {
            RFSwitch btn = (RFSwitch)Enum.Parse(typeof(RFSwitch), status, true);
            DeviceSetupTask(s, instruction, TaskType.SetPA1Switch, engine.GetSessionWorkPort(), btn.ToString());
        }
        public void SetPower2Status(string status, Socket s, string instruction)
        {
            RFSwitch btn = (RFSwitch)Enum.Parse(typeof(RFSwitch), status, true);
            DeviceSetupTask(s, instruction, TaskType.SetPA2Switch, engine.GetSessionWorkPort(), btn.ToString());
        }
        public void SetSweepType(string value)
        {
            SetSweepType(engine.GetSessionWorkPort(), value);
        }
        public void SetSweepType(string port, string value)
        {
            string portName = port;
            SetupManager.PIMDevice pimDev = DevicePool.GetPIMDevice(portName);
            // The device record's sweep type is set before the setup task runs, so GetDevInfo
            // reports the new type even when the task then throws; fromstr2 throws for text it has
            // no entry for.
            pimDev.SweepType = SweepTypeMap.fromstr2[value] ;
            DeviceSetupTask(null, null, TaskType.SetSweepType, portName, pimDev.SweepType.ToString());
        }
        public void SetSweepType(string value, Socket s, string instruction)
        {
            SetSweepType(engine.GetSessionWorkPort(), value, s, instruction);
        }
        public void SetSweepType(string port, string value, Socket s, string instruction)
        {
            string portName = port;
            SetupManager.PIMDevice pimDev = DevicePool.GetPIMDevice(portName);
            pimDev.SweepType = SweepTypeMap.fromstr2[value];
            DeviceSetupTask(s, instruction, TaskType.SetSweepType, portName, pimDev.SweepType.ToString());
        }
        public void SetPIMUnit(string unit)
        {
            // Case-insensitive parse; the SetUnit task in DeviceSetupTask then stores the unit in
            // the configuration and the device record.
            PowerUnits pimUnit = (PowerUnits)Enum.Parse(typeof(PowerUnits), unit, true);
            DeviceSetupTask(null, null, TaskType.SetUnit, engine.GetSessionWorkPort(), pimUnit.ToString());
        }
        public void SetPIMUnit(string unit, Socket s, string instruction)
        {
            PowerUnits pimUnit = (PowerUnits)Enum.Parse(typeof(PowerUnits), unit, true);
            DeviceSetupTask(s, instruction, TaskType.SetUnit, engine.GetSessionWorkPort(), pimUnit.ToString());
        }
        public void SetPIMSolution(string solu)
        {
            MeasureSolution solution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), solu, true);
            DeviceSetupTask(null, null, TaskType.SetMeasureSolution, engine.GetSessionWorkPort(), solution.ToString());
        }
        public void SetPIMSolution(string solu, Socket s, string instruction)
        {
            MeasureSolution solution = (MeasureSolution)Enum.Parse(typeof(MeasureSolution), solu, true);
            DeviceSetupTask(s, instruction, TaskType.SetMeasureSolution, engine.GetSessionWorkPort(), solution.ToString());
        }
        public void SetCombiner(string comb)
        {
            // Changes only the stored configuration; no device task runs.
            sm.DevCfg.CombinerType = (CombinerType)Enum.Parse(typeof(CombinerType), comb, true);
        }
        public void SetSAIPAddr(string value)
        {
            TaskExecRes result = new TaskExecRes();
            IPAddress addr;
            // Accepts anything IPAddress.TryParse accepts and stores its normalized text; invalid
            // text throws ArgumentException and leaves the stored address unchanged.
            if (IPAddress.TryParse(value, out addr))
            {
                sm.DevCfg.CurrentSA.SAAddress = addr.ToString();
                result.Status = true;
                result.Message = "Success";
            }
            else
            {
                result.Status = false;
                result.Message = "IP addr is invalid!";
                throw new ArgumentException(result.Message);
            }
            
        }
        public void SetSAEnable(bool value)
        {
           
           // RXComPortId is copied at call time, so a later SetSAIPAddr does not move the receiver
           // until SetSAEnable(true) runs again; switching off returns the receiver to the session
           // work port.
           if (value)
           {
               sm.DevCfg.ReceiverPortType = ReceiverPortType.External;
               sm.DevCfg.RXComPortId = sm.DevCfg.CurrentSA.SAAddress;
               
           }
           else
           {
               sm.DevCfg.ReceiverPortType = ReceiverPortType.Internal;
               sm.DevCfg.RXComPortId = engine.GetSessionWorkPort();
           } 
        }
        public void SetPIMPara(string itemName, double value)
        {
            // Uses the same band and order lookup as GetParas; without a match nothing changes.
            BandSweepPara para = sm.GetBandSweepPara(GetPIMBand());
            if (para == null) return;
            PIMOrder order;
            SweepParameter swPara = null;
            for (int i = 0; i < para.SweepParas.Count; i++)
            {
                order = (PIMOrder)Enum.Parse(typeof(PIMOrder), GetPIMOrder());
                if (para.SweepParas[i].PimOrder == order)
                {
                    swPara = para.SweepParas[i];
                    break;
                }
            }

            if (swPara != null)
            {
                // Keys match GetParas' names, case-insensitively, and an unknown key is ignored.
                // p1offset, p2offset and loss are stored on the band parameters, all other keys on
                // the order's sweep entry, with f1 and f2 setting the two-tone fixed tones.
                string item = itemName.ToLower();
                switch (item)
                {
                    case "p1":
                        swPara.P1 = value;
                        break;
                    case "p2":
                        swPara.P2 = value;
                        break;
                    case "p1offset":
                        para.Port1CableLoss = value;
                        break;
                    case "p2offset":
                        para.Port2CableLoss = value;
                        break;
                    case "loss":
                        para.RxCableloss = value;
                        break;
                    case "f1":
                        swPara.TimeF1Fixed = value;
                        break;
                    case "f2":
                        swPara.TimeF2Fixed = value;
                        break;
                    case "f1start":
                        swPara.F1Start = value;
                        break;
                    case "f1stop":
                        swPara.F1Stop = value;
                        break;
                    case "f2fixed":
                        swPara.FreqF2Fixed = value;
                        break;
                    case "f2start":
                        swPara.F2Start = value;
                        break;
                    case "f2stop":
                        swPara.F2Stop = value;
                        break;
                    case "f1fixed":
                        swPara.FreqF1Fixed = value;
                        break;
                    case "step":
                        swPara.Step = value;
                        break;
                }
            }
        }
        public void SetSweepCount(int count)
        {
            // Zero or negative counts are ignored and the previous count stays.
            if (count <= 0) return;
            sm.DevCfg.MeasureModePara.SweepTimes = count;
        }
        public void SetSweepCount(string port, int count)
        {
            if (count <= 0) return;
            sm.DevCfg.MeasureModePara.SweepTimes = count;
        }
        public void SetSweepTime(double seconds)
        {
            // Durations up to and including 0.125 s are ignored, e.g. 0.125 keeps the old value
            // while 0.2 is stored.
            if (seconds <= 0.125) return;
            sm.DevCfg.MeasureModePara.DurationTime = seconds;
        }
        public void SetSweepTime(string port, double seconds)
        {
            if (seconds <= 0.125) return;
            sm.DevCfg.MeasureModePara.DurationTime = seconds;
        }
        public bool CheckPIM(out string msg)
        {
            msg = "";
            string selectBand = GetPIMBand();
            BandSweepPara para = sm.GetBandSweepPara(selectBand);
            BandSweepPara paraDefault = sm.GetDefaultBandPara(selectBand);
            // Checks the work port band's parameters against that band's defaults and its F1/F2
            // band limits.
            CheckMessage check = ParasCheck.IsGoodSweepParas(para, paraDefault, selectBand, false, sm.GetF1F2Band(selectBand));
            if (check.Success)
            {
                return true;
            }
            if (check.Messages.Count > 0)
            {
                // Only the first message group is reported, each entry quoted and joined with ',
                // ', e.g. entries a and b give '"a", "b"'; the Substring drops the trailing ', '.
                KeyValuePair<string, List<string>> kvpError = check.Messages.First();
                foreach (var item in kvpError.Value)
                {
                    msg += "\"" + item + "\", ";
                }
                msg = msg.Substring(0, msg.Length - 2);
            }
            else
            {
                msg = "check PIM failed";
            }
            
            return false;
        }
        public string CheckPIM()
        {
            string msg;
            CheckPIM(out msg);
            // Success leaves msg empty, which reads as 'ok'; a failure always carries text.
            if (string.IsNullOrEmpty(msg))
            {
                return "ok";
            }
            else
                return msg;
            
        }

        /// <summary>
        /// 设置通讯端口：本控制已改变
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="msg"></param>
        public bool SetWorkPort(string portName, out string msg)
        {
            bool result = false;
            TaskExecRes task = new TaskExecRes();
            SetupManager.PIMDevice pim = DevicePool.GetPIMDevice(portName);

            // MSweep is accepted without a device record; any other name needs a device record
            // that is initialized and available.
            if ((pim == null && portName != "MSweep") || sm == null)
            {
                result = false;
                msg = portName + " is invalid!";
            }
            else if (portName == "MSweep")
            {
                engine.SetSessionWorkPort(portName);
                result = true;
                msg =  "ok";
            }
            else
            {
                if (pim.HaveInitialize)
                {
                    if (pim.Available)
                    {
                        engine.SetSessionWorkPort(portName);
                        // F1, F2 and RX all point at the chosen port; SweepTask sets them again
                        // for each non-MSweep sweep.
                        sm.DevCfg.F1ComPortId = portName;
                        sm.DevCfg.F2ComPortId = portName;
                        sm.DevCfg.RXComPortId = portName;
                        result = true;
                        msg =  "ok";
                    }
                    else
                    {
                        result = false;
                        msg = portName + " not available";
                    }
                }
                else
                {
                    result = false;
                    msg =  portName + " not initialize";
                }
            }
            return result;
        }
        #endregion

        #region Task
        public void PIMSessionExecutor(IPIM.PIMSession session, string portName)
        {
            // The monitor tag set in each case is the label TaskRisen sends back with the finished
            // result, e.g. 'run' for sweeps. Session names outside these cases do nothing.
            switch (session.Name)
            {
                case "Sweep2Tone":
                    IPIM.PIMEngine.monitors[portName].tag = "run";
                    SweepTask(SweepType.PIM_TIME, session.IsMSweep, portName, portName, portName, session.ID, out session.Stopper);
                    break;
                case "SweepFreq":
                    IPIM.PIMEngine.monitors[portName].tag = "run";
                    SweepTask(SweepType.PIM_FREQ, session.IsMSweep, portName, portName, portName, session.ID, out session.Stopper);
                    break;
                case "SweepNoise":
                    IPIM.PIMEngine.monitors[portName].tag = "run";
                    SweepTask(SweepType.PIM_NOISE, session.IsMSweep, portName, portName, portName, session.ID, out session.Stopper);
                    break;
                case "ScanDevice":
                    IPIM.PIMEngine.monitors[portName].tag = "scan";
                    ScanDeviceTask();
                    break;
                case "Initialize":
                    string addr;
                    int initCount = 0;
                    // Splitting GetDevs' ', '-joined text on ',' leaves a leading space on every
                    // entry but the first.
                    string[] devs = GetDevs().Split(new char[] { ',' });
                    for (int i = 0; i < devs.Length; i++)
                    {
                        addr = IPIM.PIMEngine.PortNameFromDevID(devs[i]);
                        // Accepted names are COM1 to COM99 or 'stop' with optional trailing
                        // whitespace, case-insensitive; e.g. COM3 and com12 pass, COM0 and COM100
                        // do not.
                        Regex reg = new Regex("^com[1-9]$|^com[1-9][0-9]$|^stop\\s*$", RegexOptions.IgnoreCase);
                        if (reg.IsMatch(addr))
                        {
                            IPIM.PIMEngine.monitors[portName].tag = "init " + addr;
                            InitializeTask(addr);
                            initCount++;
                            // Each matching port becomes the session work port in turn because the
                            // SetPIMOrder and SetPIMUnit calls below act on the work port; after
                            // the loop the last matching port stays selected. initCount counts
                            // matches, whether or not InitializeTask ran a task.
                            engine.SetSessionWorkPort(addr);

                            // Each device is set to IM3 order and dBm unit, reporting to this
                            // session's monitor socket; a failing setup task throws
                            // SetupTaskException out of the executor.
                            SetPIMOrder(PIMOrder.IM3.ToString(), IPIM.PIMEngine.monitors[portName].client, "pim:order im3");
                            SetPIMUnit(PowerUnits.dBm.ToString(), IPIM.PIMEngine.monitors[portName].client, "pim:dim dBm");
                        }
                    }
                    // A summary result is raised directly: 'ok' when every entry matched,
                    // otherwise e.g. 3 entries with 2 matches give 'scan:3, init:2'. RunPort
                    // NOPORT sends it to the NOPORT monitor in TaskRisen.
                    TaskExecRes res = new TaskExecRes();
                    res.TaskState = TaskState.Finished;
                    res.RunPort = "NOPORT";
                    res.Status = true;
                    if (devs.Length == initCount)
                        res.Message = "ok";
                    else
                        res.Message = "scan:" + devs.Length + ", init:" + initCount;
                    IPIM.PIMEngine.monitors[portName].tag = "init";
                    TaskRisen(res);
                    break;
                case "ExecCMD":
                    IPIM.PIMEngine.monitors[portName].tag = "cmd";
                    TextTask(session.Paras, out session.Stopper);
                    break;
                case "ExecTextSplited":
                    IPIM.PIMEngine.monitors[portName].tag = "cmd";
                    TextSplitedTask(session.Paras, out session.Stopper);
                    break;
            }
        }
   
        public int Run(string port)
        {
            int mark = -1;
            // The configured sweep type picks the engine call; anything other than two-tone and
            // frequency runs the noise sweep.
            if (sm.DevCfg.SweepType == SweepType.PIM_TIME)
            {
                mark = engine.Run2ToneSweep(false);
            }
            else if (sm.DevCfg.SweepType == SweepType.PIM_FREQ)
            {
                mark = engine.RunFreqSweep(false);
            }
            else
            {
                mark = engine.RunNoiseSweep(false);
            }
            return mark;
        }

        /// <summary>
        /// Always returns ''.
        /// </summary>
        public string CmdInterpreter(string cmdtext)
        {
            return "";
        }
        #endregion
        #region "wrap..."
        /// <summary>
        /// Each task gets this class's callbacks and then the UI handlers currently stored by
        /// SetHandler.
        /// </summary>
        private void RegisterTaskEvent(Task task, TaskEventHandler taskDone4Remote, CommandEventHandler commandDone4Remote)
        {
            task.RegisterTaskEvent(taskDone4Remote, commandDone4Remote);
            task.RegisterTaskEvent(taskDone4ui, commandDone4ui);
        }
        private void ScanDeviceTask()
        {
            Task t = new ScanDevice();
            RegisterTaskEvent(t, new TaskEventHandler(TaskRisen), new CommandEventHandler(CmdRisen));
            t.Process();
        }
        private void InitializeTask(string portName)
        {
            SetupManager.PIMDevice device = null;
            sm.DevCfg.DevicesInfo.TryGetValue(portName, out device);

            // Runs only for a known device that is available and not yet initialized; otherwise
            // nothing happens and no result is raised here for that port.
            if (device != null && device.Available && !device.HaveInitialize)
            {
                Task t = new Initialize(portName);
                RegisterTaskEvent(t, new TaskEventHandler(TaskRisen), new CommandEventHandler(CmdRisen));
                t.Process();
            }
        }
        private void DeviceSetupTask(Socket s, string instruction, TaskType taskType, string portName, string value)
        {
            // SetingDevCfg holds the requested band, order and sweep type, and a sweep type is
            // also written straight into DevCfg before the task runs; other task types leave the
            // configuration to the setup task.
            if (taskType == TaskType.SetSweepType)
                sm.DevCfg.SweepType = (SweepType)Enum.Parse(typeof(SweepType), value, true);
            switch (taskType)
            { 
                case TaskType.SetBand:
                    sm.SetingDevCfg.F1Band = value;
                    break;
                case TaskType.SetOrder:
                    sm.SetingDevCfg.PIMOrder = (PIMOrder)Enum.Parse(typeof(PIMOrder), value, true);
                    break;
                case TaskType.SetSweepType:
                    sm.SetingDevCfg.SweepType = (SweepType)Enum.Parse(typeof(SweepType), value, true);
                    break;
                case TaskType.SetMeasureSolution:
                    break;
            }

            Task t = new SetupDevice(taskType, portName, value);
            if (taskType == TaskType.SetUnit)
            {
                // The analyser's answer to RECUT 1 sets dBm, for dBc as well. The unit asked is set,
                // as the window's dBm button sets it, once the analyser has answered (before the
                // window hears of a change) and again when the task ends.
                PowerUnits unit = (PowerUnits)Enum.Parse(typeof(PowerUnits), value);
                // KeepUnit writes the unit to the shared configuration and to the port's device
                // record, which GetPIMDim reads.
                void KeepUnit() => sm.DevCfg.PowerUnit = DevicePool.GetPIMDevice(portName).PowerUnit = unit;
                t.RegisterTaskEvent(r => KeepUnit(), (c, k) => KeepUnit());
            }
            // Setup tasks report to the setup callbacks, which record the outcome in ctResults for
            // the check after Process and still forward to the remote handlers.
            RegisterTaskEvent(t, new TaskEventHandler(TaskRisenForSetupTask), new CommandEventHandler(CmdRisenForSetupTask));

            CmdTaskExecutedResult ar = null;
            // One result entry per work port is created on first use and reused afterwards, so the
            // callbacks of this Process call overwrite the previous outcome.
            if (!ctResults.TryGetValue(engine.GetSessionWorkPort(), out ar))
            {
                ctResults.Add(engine.GetSessionWorkPort(), new CmdTaskExecutedResult());
            }
            t.Process();
            // A failed task status makes the call fail: with a socket the failing command text and
            // message are sent, e.g. '[COM3, "cmd", "error"]', then '[COM3, "pim:order im3",
            // deny]', and SetupTaskException carries the command message with or without a socket.
            if (ctResults.TryGetValue(engine.GetSessionWorkPort(), out ar) && !ar.task.Status)
            {
                if (s != null)
                {
                    s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + ar.cmd.CmdText.Trim() + "\", \"" + ar.cmd.Message.Trim() + "\"]"));
                    s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + instruction + "\", deny]"));
                }
                throw new SetupTaskException(ar.cmd.Message);
            }
        }
        private void SweepTask(SweepType sweepType, bool isMSweep, string f1COM, string f2COM, string rxAddress, int taskID, out IPIMTaskStopper stopper)
        {
            // The engine's sweep count restarts at 0; TaskRisen updates it from ExecutedTimes on
            // each Once report, and CmdRisen sends it with IMP results.
            engine.SetSweepCount(0);
            stopper = null;
            List<ParamOfPIM> listPom;

            Task t = null;
            // An MSweep run uses the active MSweep definition's devices; a single-port run points
            // F1, F2 and RX at the given ports.
            if (isMSweep)
            {
                MSweep ms = sm.DevCfg.MSweeps.Find(x => x.MSweepName == sm.DevCfg.ActiveMSweep);
                sm.CheckMSweepDevices(ms);
            }
            else
            {
                sm.DevCfg.F1ComPortId = f1COM;
                sm.DevCfg.F2ComPortId = f2COM;
                sm.DevCfg.RXComPortId = rxAddress;
            }

            listPom = GetParamOfPIMs(sm, isMSweep, sweepType, f1COM, f2COM, rxAddress);
            // Any other sweep type leaves t null, so nothing runs and the stopper stays null.
            switch (sweepType)
            {
                case SweepType.PIM_FREQ:
                    t = new PIMFreqSweep(listPom);
                    break;
                case SweepType.PIM_TIME:
                    t = new PIM2ToneSweep(listPom);
                    break;
                case SweepType.PIM_NOISE:
                    t = new PIMNoiseSweep(listPom);
                    break;
            }
            if (t != null)
            {
                // TaskRisen looks up the collected IMP results by the task ID reported back, so
                // the session ID is given to the task here.
                t.ID = taskID;
                RegisterTaskEvent(t, new TaskEventHandler(TaskRisen), new CommandEventHandler(CmdRisen));
                // The stopper is handed out before Process runs, so the session can stop the task
                // while it executes. The window's multi-sweep line check continues it.
                stopper = new RPIAPIMTask(t);
                Apps.Winforms.Main.FormBase.runningTask = t;
                t.Process();
            }
        }
        private void TextTask(List<string> commands, out IPIMTaskStopper stopper)
        {
            // Each command gets a CR LF terminator in place, so the caller's list, session.Paras,
            // is changed too.
            for (int i = 0; i < commands.Count; i++)
            {
                commands[i] = commands[i] + "\r\n";
            }
            Task t = new OriginalCmdProcesser(commands, engine.GetSessionWorkPort(), sm);
            RegisterTaskEvent(t, new TaskEventHandler(TaskRisen), new CommandEventHandler(CmdRisen));
            stopper = new RPIAPIMTask(t);
            t.Process();
        }
        private void TextSplitedTask(List<string> texts, out IPIMTaskStopper stopper)
        {
            List<Command> cmds = new List<Command>();
            foreach (var text in texts)
            {
                // Each text is upper-cased and split on ';' into name, command text and command
                // type, e.g. 'imp;x;y' gives IMP, X and Y; fewer than three fields throw
                // IndexOutOfRangeException and an unknown type throws from Enum.Parse.
                string[] cmdArr = text.ToUpper().Split(new char[] { ';' });
                Command cmd = null;
                Communication dev;
                // Every command uses the work port's communication device; an unknown port leaves
                // dev null.
                DevicePool.Devices.TryGetValue(engine.GetSessionWorkPort(), out dev);
                // The IMP name selects IMPLevelCommand, whose results CmdRisen saves and reports
                // with power and sweep count.
                if (cmdArr[0] == "IMP")
                {
                    cmd = new IMPLevelCommand(cmdArr[0], cmdArr[1], (CommandType)Enum.Parse(typeof(CommandType), cmdArr[2], true), true, dev);
                }
                else
                {
                    cmd = new Command(cmdArr[0], cmdArr[1], (CommandType)Enum.Parse(typeof(CommandType), cmdArr[2], true), true, dev);
                }
                cmds.Add(cmd);
            }
            Task t = new CommandProcess(cmds, sm);
            RegisterTaskEvent(t, new TaskEventHandler(TaskRisen), new CommandEventHandler(CmdRisen));
            stopper = new RPIAPIMTask(t);
            t.Process();
        }
        private TaskExecRes GetBandsFrom(string portName)
        {
            TaskExecRes task = new TaskExecRes();
            try
            {
                SetupManager.PIMDevice dev = DevicePool.GetPIMDevice(portName);
                // Single needs exactly one equipment entry for the device type; an absent device
                // or entry throws and is caught below as 'Get bands failed!'.
                List<BandID> bands = sm.DevCfg.EquipmentBands.Single(x => x.EquipmentName == dev.DeviceType).Bands;
                task.Status = true;
                foreach (var band in bands)
                {
                    task.Result = task.Result + band.Name + ", ";
                }
                // Names are joined with ', ' and the last two characters drop the trailing
                // separator, e.g. bands A and B give 'A, B, ' then 'A, B'.
                task.Result = task.Result.Remove(task.Result.Length - 2, 2);
            }
            catch (Exception)
            {
                task.Status = false;
                task.Message = "Get bands failed!";
            }

            return task;
        }
        private TaskExecRes GetDevInfo(string portName, string itemName)
        {
            TaskExecRes taskResult = new TaskExecRes();
            SetupManager.PIMDevice currentDev = DevicePool.GetPIMDevice(portName);
            // No device record or an empty address fails with 'Device not found!'; an
            // uninitialized device fails below with a COM message in both Result and Message.
            if (currentDev == null || String.IsNullOrEmpty(currentDev.Address)) 
            {
                taskResult.Status = false;
                taskResult.Message = "Device not found!";
                return taskResult;
            }
            if (currentDev.HaveInitialize)
            {
                // An unknown item name still reports success, with Result left as the new
                // TaskExecRes had it.
                switch (itemName)
                {
                    case "Type":
                        taskResult.Result = currentDev.DeviceType;
                        break;
                    case "Name":
                        taskResult.Result = currentDev.DeviceName;
                        break;
                    case "SN":
                        taskResult.Result = currentDev.SerialNo;
                        break;
                    case "Ver":
                        taskResult.Result = currentDev.Firmware;
                        break;
                    case "Band":
                        taskResult.Result = currentDev.Band;
                        break;
                    case "Order":
                        taskResult.Result = currentDev.PimOrder.ToString();
                        break;
                    case "Solution":
                        taskResult.Result = currentDev.MeasureSolution.ToString();
                        break;
                    case "SweepType":
                        taskResult.Result = SweepTypeMap.tostr2[currentDev.SweepType];
                        break;
                    // Sweep time and count are shared configuration values, not per device, so
                    // every port reports the same numbers.
                    case "SweepTime":
                        taskResult.Result = sm.DevCfg.MeasureModePara.DurationTime.ToString();
                        break;
                    case "SweepCount":
                        taskResult.Result = sm.DevCfg.MeasureModePara.SweepTimes.ToString();
                        break;
                    case "Unit":
                        taskResult.Result = currentDev.PowerUnit.ToString();
                        break;
                }
                taskResult.TaskState = TaskState.Finished;
                taskResult.Status = true;
            }
            else
            {
                taskResult.Status = false;
                taskResult.Result = "COM : " + portName + " not found!";
                taskResult.Message = "COM : " + portName + " not found!";
            }
            return taskResult;
        }
        private SetupManager GetFirstSM()
        {
            return sm;
        }

        private List<ParamOfPIM> GetParamOfPIMs(SetupManager sm, bool isMSweep, SweepType sweepType, string f1COM, string f2COM, string rxAddress)
        {
            List<ParamOfPIM> listPom = new List<ParamOfPIM>();
            TaskParameter task = new TaskParameter();
            BandSweepPara para = new BandSweepPara();
            // The band comes from the F1 port's device; MSweep runs build their parameters from
            // the MSweep definition instead.
            if (!isMSweep)
            {
                para = sm.GetBandSweepPara(DevicePool.GetPIMDevice(f1COM).Band);
            }
            if (isMSweep)
            {
                // Single throws when no MSweep, or more than one, has the active name.
                MSweep ms = sm.DevCfg.MSweeps.Single(x => x.MSweepName == sm.DevCfg.ActiveMSweep);
                listPom = task.GenerateMSweepParamOfPIM(ms);
            }
            else
            {
                SweepParameter pimPara = sm.GetCurrentSweepPara();
                TaskType tt = TaskType.None;
                // The sweep type maps to the task type of the same enum text; any other value
                // stays TaskType.None.
                switch (sweepType.ToString())
                {
                    case "PIM_TIME":
                        tt = TaskType.PIM_TIME;
                        break;
                    case "PIM_FREQ":
                        tt = TaskType.PIM_FREQ;
                        break;
                    case "PIM_NOISE":
                        tt = TaskType.PIM_NOISE;
                        break;
                }
                listPom = task.GenerateParamOfPIM(pimPara, tt, para);
            }
            return listPom;
        }

        /// <summary>
        /// 记录IMP命令执行结果
        /// </summary>
        private void SaveIMPResult(IMPCmdExecRes value)
        {
            // The first result for a task ID creates its list; later ones append in arrival order.
            List<IMPCmdExecRes> ilst=null;
            impDatas.TryGetValue(value.OwnerTaskID, out ilst);
            if (ilst != null)
            {
                ilst.Add(value);
            }
            else
            {
                ilst = new List<IMPCmdExecRes>();
                ilst.Add(value);
                impDatas.Add(value.OwnerTaskID, ilst);
            }
        }
        #endregion
        #region Callback

        /// <summary>
        /// Call before tasks start if the UI handlers should receive their events, since
        /// RegisterTaskEvent reads these fields when each task is created.
        /// </summary>
        internal void SetHandler(CommandEventHandler cmdh4Remote, TaskEventHandler tskh4Remote, CommandEventHandler cmdh4ui, TaskEventHandler tskh4ui)
        {
            this.cmdh = cmdh4Remote;
            this.tskh = tskh4Remote;
            this.taskDone4ui = tskh4ui;
            this.commandDone4ui = cmdh4ui;
        }
        private void CmdRisen(CmdExecRes eventArgs, TaskType taskType)
        {
            string cmdTxt = "";
            string cmdRespTxt = "";

            // Null command or response text becomes '' and other text is trimmed before it is
            // sent.
            if (!String.IsNullOrEmpty(eventArgs.CmdText))
            {
                cmdTxt = eventArgs.CmdText.Trim();
            }
            if (!String.IsNullOrEmpty(eventArgs.CmdRespText))
            {
                cmdRespTxt = eventArgs.CmdRespText.Trim();
            }

            // Port for the report: the command's run port, MSweep whenever the session works on
            // MSweep, and NOPORT when no monitor exists for that name.
            string portName = eventArgs.RunPort;
            if (engine.GetSessionWorkPort() == "MSweep") 
            { 
                portName = "MSweep"; 
            }
            if(!IPIM.PIMEngine.monitors.ContainsKey(portName))
            {
                portName = "NOPORT";
            }

            // IMP results are collected for the owning task before any reporting, with or without
            // a socket.
            if (eventArgs.CmdName == "IMP")
                SaveIMPResult((IMPCmdExecRes)eventArgs);

            Socket s = IPIM.PIMEngine.monitors[portName].client;
            // Without a socket the event goes to the remote handler; a failure sets taskRemain to
            // -1, so the next finished task removes the monitor.
            if (s == null)
            {
                if (!eventArgs.Status) { IPIM.PIMEngine.monitors[portName].taskRemain = -1; }
                if (cmdh != null)
                {
                    cmdh(eventArgs, taskType);
                }
            }
            else
            {
                // With a socket a failure sends '[port, "cmd", "message"]', or ok unquoted, and
                // marks the monitor for removal as above; the remote handler is not called in this
                // branch.
                if (!eventArgs.Status)
                {
                    IPIM.PIMEngine.monitors[portName].taskRemain = -1;
                    if (s.Connected)
                    {
                        string stateX = eventArgs.Message == "ok" ? "ok" : "\"" + eventArgs.Message.Trim() + "\"";
                        s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + cmdTxt + "\", " + stateX + "]"));
                    }
                }
                else
                {
                    if (s.Connected)
                    {
                        // Successful raw commands echo their response text; successful IMP
                        // commands send the key-value result with GetPower and the engine's sweep
                        // count, e.g. '[COM3, "cmd", <values>, Power:43.5, Count:2]'. Other
                        // successful commands send nothing.
                        if (taskType == TaskType.OriginalCmdProcess)
                        {
                            s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + cmdTxt + "\", \"" + cmdRespTxt + "\"]"));
                        }
                        else if (eventArgs is IMPCmdExecRes)
                        {
                            IMPCmdExecRes imp = (IMPCmdExecRes)eventArgs;
                            if (imp.CmdName == "IMP")
                            {
                                double power = GetPower();
                                s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + cmdTxt + "\", " + imp.ToKVstring() + ", Power:" + power + ", Count:" + engine.GetSweepCount() + "]"));
                            }
                        }
                    }
                }
            }
        }
        private void TaskRisen(TaskExecRes eventArgs)
        {
            // Only Finished results count down the monitor; Initialize tasks and ports without a
            // monitor are charged to NOPORT.
            if (eventArgs.TaskState == TaskState.Finished)
            {
                string portName = eventArgs.RunPort;
                if (engine.GetSessionWorkPort() == "MSweep") { portName = "MSweep"; }
                if (String.IsNullOrEmpty(portName) || !IPIM.PIMEngine.monitors.ContainsKey(portName) || eventArgs.TaskType == TaskType.Initialize)
                {
                    portName = "NOPORT";
                }
                // E.g. taskRemain 1 drops to 0 and the monitor is removed after the report; a -1
                // set by CmdRisen on failure drops to -2 with the same effect. The NOPORT monitor
                // is never removed.
                IPIM.PIMEngine.monitors[portName].taskRemain--;
                Socket s = IPIM.PIMEngine.monitors[portName].client;
                if (s != null && s.Connected)
                {
                    string message2 = "";
                    if (!String.IsNullOrEmpty(eventArgs.Message))
                    {
                        message2 = eventArgs.Message == "ok" ? "ok" : "\"" + eventArgs.Message.Trim() + "\"";
                    }
                    // The tag from PIMSessionExecutor labels the report, 'TASK' when none is set;
                    // an empty message leaves nothing after the last comma.
                    string tag = IPIM.PIMEngine.monitors[portName].tag;
                    if (String.IsNullOrEmpty(tag)) { tag = "TASK"; }
                    s.Send(Encoding.ASCII.GetBytes("[" + portName + ", \"" + tag + "\", " + message2 + "]"));
                }
                if (IPIM.PIMEngine.monitors[portName].taskRemain <= 0 && portName != "NOPORT")
                {
                    IPIM.PIMEngine.monitors.Remove(portName);
                }
            }
            else if (eventArgs.TaskState == TaskState.Once)
            {
                // A Once report gets the IMP results gathered for its task ID, or null when none
                // arrived, and they are removed so the next report starts a fresh list; the
                // engine's sweep count follows ExecutedTimes.
                List<IMPCmdExecRes> impResult = null;
                impDatas.TryGetValue(eventArgs.TaskID, out impResult);
                eventArgs.IMPs = impResult;
                engine.SetSweepCount(eventArgs.ExecutedTimes);
                impDatas.Remove(eventArgs.TaskID);
            }
            // The remote handler sees every task report, whatever its state.
            if (tskh != null)
            {
                tskh(eventArgs);
            }
        }
        private void CmdRisenForSetupTask(CmdExecRes eventArgs, TaskType taskType)
        {
            CmdTaskExecutedResult ar = null;
            // Records the command status, message and text in the work port's entry, which
            // DeviceSetupTask reads after Process to build its failure report.
            if (ctResults.TryGetValue(engine.GetSessionWorkPort(), out ar))
            {
                ar.cmd.Status = eventArgs.Status;
                ar.cmd.Message = eventArgs.Message;
                ar.cmd.CmdText = eventArgs.CmdText;
            }
            if (cmdh != null)
            {
                cmdh(eventArgs, taskType);
            }
        }
        private void TaskRisenForSetupTask(TaskExecRes eventArgs)
        {
            CmdTaskExecutedResult ar = null;
            // The task status stored here decides whether DeviceSetupTask throws once Process
            // returns.
            if (ctResults.TryGetValue(engine.GetSessionWorkPort(), out ar))
            {
                ar.task.Status = eventArgs.Status;
                ar.task.Message = eventArgs.Message;
            }
            if (tskh != null)
            {
                tskh(eventArgs);
            }
        }
        #endregion

        /// <summary>
        /// Lets a session stop the task it started; Stop does nothing when no task was given.
        /// </summary>
        private class RPIAPIMTask : IPIMTaskStopper
        {
            private Task _task = null;
            public RPIAPIMTask(Task task)
            {
                _task = task;
            }

            public void Stop()
            {
                if (_task != null) _task.Stop();
            }
        }
    }
}
