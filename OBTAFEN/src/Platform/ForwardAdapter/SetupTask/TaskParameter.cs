/*
 * Turns the stored sweep settings into ParamOfPIM objects, each optionally carrying a list of
 * PIMNode frequency points. GenerateMSweepParamOfPIM builds one set per enabled multi-sweep item,
 * GenerateParamOfPIM builds one set for the current band, and GenerateExceptSweepParamOfPIM builds
 * one set without nodes. The node lists come from GeneratePimNodes. It either steps one carrier
 * across a range while holding the other fixed, or emits a single point at the fixed time-test
 * frequencies. CalculateFim.Fim computes each point's capture frequency.
 */
using NationalInstruments.NI4882;
using OBTAFEN.Apps.Winforms.Inputpanels;
using static OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupTask
{
    class TaskParameter
    {
        private OBTAFENLog log;
        /// <summary>
        /// The configuration reference is read once, when the instance is built; all methods use
        /// that object even if SetupManager.sm.DevCfg is replaced later.
        /// </summary>
        private SetupManager.DevConfig devConfig = SetupFile.SetupManager.sm.DevCfg; 

        public TaskParameter()
        {
            log = new OBTAFENLog(this.GetType().Name);
        }

        /// <summary>
        /// 生成多扫描参数
        /// </summary>
        /// <returns></returns>
        public List<ParamOfPIM> GenerateMSweepParamOfPIM(MSweep mSweep)
        {
            // Only enabled items are used. Any failure is logged and an error box is shown, and
            // the sets built before the failure are still returned.
            List<ParamOfPIM> paramOfPims = new List<ParamOfPIM>();
            try
            {
                foreach (var item in mSweep.MSweepItems)
                {
                    if (item.CanDo)
                    {
                        ParamOfPIM paramOfPIM = new ParamOfPIM();
                        // Single throws unless exactly one band entry matches the item's band pair
                        // and exactly one sweep parameter matches its PIM order; either failure
                        // ends the whole loop through the catch below.
                        BandSweepPara bandSweepPara = devConfig.CurrentBandSweepParas.Single(x => x.Band == item.BandPairName);
                        SweepParameter p = bandSweepPara.SweepParas.Single(s => s.PimOrder == item.PIMOrder);
                        // Nodes follow the global sweep type, not the item's, and points whose
                        // capture frequency came out as 0 are dropped.
                        List<PIMNode> pimNodes = GeneratePimNodes(p, item.BandPairName, devConfig.SweepType);
                        pimNodes.RemoveAll(x => x.FCapture == 0);
                        paramOfPIM.PimNodes = pimNodes;
                        paramOfPIM.Band = item.BandPairName;
                        paramOfPIM.IsMSweep = true;
                        paramOfPIM.CurrentMSweepItem = item; ;

                        paramOfPIM.F1 = p.TimeF1Fixed;
                        paramOfPIM.F2 = p.TimeF2Fixed;
                        paramOfPIM.P1 = p.P1;
                        paramOfPIM.P2 = p.P2;
                        // Each multi-sweep set runs once, whatever SweepTimes is configured.
                        paramOfPIM.SweepCount = 1;
                        paramOfPIM.IntervalTime = devConfig.MeasureModePara.SweepIntervalTime;
                        paramOfPIM.Seconds = devConfig.MeasureModePara.DurationTime;
                        paramOfPIM.PA1Active = devConfig.Pa1Actived;
                        paramOfPIM.PA2Active = devConfig.Pa2Actived;
                        paramOfPIM.OrderOfPIM = item.PIMOrder;

                        paramOfPIM.SweepType = devConfig.SweepType;
                        paramOfPIM.SweepSolution = item.MeasureSolution;
                        paramOfPIM.P1Offset = bandSweepPara.Port1CableLoss;
                        paramOfPIM.P2Offset = bandSweepPara.Port2CableLoss;
                        paramOfPIM.RxLoss = bandSweepPara.RxCableloss;
                        // With both carriers in one band, a single lookup using the F1 device type
                        // and port serves both devices; otherwise each device's band is looked up
                        // with its own type and port. If a lookup returns null, reading ID throws
                        // and lands in the catch.
                        if (bandSweepPara.F1Band == bandSweepPara.F2Band)
                        {
                            paramOfPIM.Device1BandID = SetupManager.sm.FindBandByVBand(
                            bandSweepPara.F1Band, item.F1DeviceType, item.F1Comm).ID.ToString();
                            paramOfPIM.Device2BandID = paramOfPIM.Device1BandID;
                        }
                        else
                        {
                            paramOfPIM.Device1BandID = SetupManager.sm.FindBandByVBand(
                                bandSweepPara.F1Band, item.F1DeviceType, item.F1Comm).ID.ToString();
                            paramOfPIM.Device2BandID = SetupManager.sm.FindBandByVBand(
                                 bandSweepPara.F2Band, item.F2DeviceType, item.F2Comm).ID.ToString();
                        }
                        paramOfPIM.F1Comm = item.F1Comm;
                        paramOfPIM.F2Comm = item.F2Comm;
                        paramOfPIM.ReceiveComm = item.RXComPortId;
                        paramOfPims.Add(paramOfPIM);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error(e.StackTrace);
                FormMsgBox.Show(Apps.Winforms.Program.ResStr("Paras_GenFailed"), Apps.Winforms.Program.ResStr("Msg_Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, Apps.Winforms.Program.MainForm);
            }
            return paramOfPims;
        }

        #region 产生用于显示的点
        /// <summary>
        /// Returns an empty list when no F1 band is set. Otherwise it returns exactly one
        /// ParamOfPIM, and frequency points are attached only for frequency, noise and time tasks.
        /// A sweep task gets the points and settings of its own sweep type, whatever type is set.
        /// </summary>
        public List<ParamOfPIM> GenerateParamOfPIM(SweepParameter pimPara, TaskType taskType, BandSweepPara bandSweepPara)
        {
            List<ParamOfPIM> paramOfPims = new List<ParamOfPIM>();
            ParamOfPIM onePIM = new ParamOfPIM();
            // Takes the first sweep type that SweepTypeMap pairs with the task type, and task
            // types with no entry fall back to the configured sweep type. The chosen type drives
            // both the nodes and the reported SweepType.
            SweepType sweepType = SweepTypeMap.toTaskType.Where(x => x.Value == taskType).Select(x => x.Key).DefaultIfEmpty(devConfig.SweepType).First();
            // Only an empty F1 band returns early; a null band goes on.
            if (devConfig.F1Band == string.Empty)
            {
                return paramOfPims;
            }

            if (taskType == TaskType.PIM_FREQ || taskType == TaskType.PIM_NOISE || taskType == TaskType.PIM_TIME)
            {
                List<PIMNode> pimNodes = GeneratePimNodes(pimPara, devConfig.F1Band, sweepType);
                onePIM.PimNodes = pimNodes;
            }
            // Initialize and ScanDevice sets carry no band or band ID.
            if (taskType != TaskType.Initialize && taskType != TaskType.ScanDevice)
            {
                onePIM.Band = devConfig.F1Band;
                onePIM.BandID = SetupManager.sm.GetCurrentBandID();
            }
            onePIM.F1 = pimPara.TimeF1Fixed;
            onePIM.F2 = pimPara.TimeF2Fixed;
            onePIM.P1 = pimPara.P1;
            onePIM.P2 = pimPara.P2;
            // A noise sweep gets a count of 0; other types use the configured SweepTimes.
            if (sweepType == SweepType.PIM_NOISE)
            {
                onePIM.SweepCount = 0;
            }
            else
            {
                onePIM.SweepCount = devConfig.MeasureModePara.SweepTimes;
            }
            onePIM.IntervalTime = devConfig.MeasureModePara.SweepIntervalTime;
            onePIM.Seconds = devConfig.MeasureModePara.DurationTime;
            onePIM.PA1Active = devConfig.Pa1Actived;
            onePIM.PA2Active = devConfig.Pa2Actived;
            onePIM.OrderOfPIM = devConfig.PIMOrder;

            onePIM.SweepType = sweepType;
            onePIM.SweepSolution = devConfig.MeasureSolution;
            onePIM.P1Offset = bandSweepPara.Port1CableLoss;
            onePIM.P2Offset = bandSweepPara.Port2CableLoss;
            onePIM.RxLoss = bandSweepPara.RxCableloss;
            onePIM.F1Comm = devConfig.F1ComPortId;
            onePIM.F2Comm = devConfig.F2ComPortId;
            onePIM.ReceiveComm = devConfig.RXComPortId;

            paramOfPims.Add(onePIM);

            return paramOfPims;
        }
        #endregion

        #region 产生扫描范围外一个频点的参数
        /// <summary>
        /// Builds one set with only fixed frequencies, powers, amplifier states, ports and cable
        /// losses. It has no nodes, band, sweep type, count or timing, so those fields keep
        /// whatever ParamOfPIM defaults to.
        /// </summary>
        public List<ParamOfPIM> GenerateExceptSweepParamOfPIM(SweepParameter pimPara, BandSweepPara bandSweepPara)
        {
            List<ParamOfPIM> paramOfPims = new List<ParamOfPIM>();
            ParamOfPIM onePIM = new ParamOfPIM();

            //合路
            onePIM.PA1Active = devConfig.Pa1Actived;
            onePIM.PA2Active = devConfig.Pa2Actived;

            onePIM.F1 = pimPara.TimeF1Fixed;
            onePIM.F2 = pimPara.TimeF2Fixed;
            onePIM.P1 = pimPara.P1;
            onePIM.P2 = pimPara.P2;
            onePIM.OrderOfPIM = devConfig.PIMOrder;
            onePIM.SweepSolution = devConfig.MeasureSolution;
            onePIM.F1Comm = devConfig.F1ComPortId;
            onePIM.F2Comm = devConfig.F2ComPortId;
            onePIM.ReceiveComm = devConfig.RXComPortId;
            onePIM.P1Offset = bandSweepPara.Port1CableLoss;
            onePIM.P2Offset = bandSweepPara.Port2CableLoss;
            onePIM.RxLoss = bandSweepPara.RxCableloss;
            paramOfPims.Add(onePIM);

            return paramOfPims;
        }
        #endregion

        /// <summary>
        /// Which node list comes back depends on the sweep type given. Any other sweep type gives
        /// an empty list.
        /// </summary>
        public List<PIMNode> GeneratePimNodes(SweepParameter pimPara, string band, SweepType sweepType)
        {
            List<PIMNode> pimNodes = new List<PIMNode>();
            List<PIMNode> squares = new List<PIMNode>();
            switch (sweepType)
            {
                case SweepType.PIM_FREQ:
                    pimNodes = CalPimFreqNodes(pimPara, band);
                    break;
                case SweepType.PIM_TIME:
                    pimNodes = CalPimTimeNodes(pimPara, band);
                    break;
                case SweepType.PIM_NOISE:
                    // A noise sweep steps F1 from F1Start to F1Stop with F2 at FreqF2Fixed, and
                    // always computes third-order products regardless of the configured order.
                    squares = CalcPointsByStep(pimPara.F1Start, pimPara.F1Stop, pimPara.Step, pimPara.FreqF2Fixed, pimPara.P1, pimPara.P2, PIMOrder.IM3, "UP", band);
                    pimNodes.AddRange(squares);
                    break;
            }
            return pimNodes;
        }
        public List<PIMNode> CalPimFreqNodes(SweepParameter pimPara, string band)
        {
            // The up list comes first, then the down list; each half is sorted by capture
            // frequency on its own, so the combined list is not sorted as a whole.
            List<PIMNode> pimNodes = new List<PIMNode>();
            pimNodes.AddRange(CalUpSweepNodes(pimPara, band));
            pimNodes.AddRange(CalDownSweepNodes(pimPara, band));
            return pimNodes;
        }

        public List<PIMNode> CalUpSweepNodes(SweepParameter pimPara, string band)
        {
            // F1 moves from F1Start towards F1Stop by Step while F2 stays at FreqF2Fixed.
            return CalcPointsByStep(pimPara.F1Start, pimPara.F1Stop, pimPara.Step, pimPara.FreqF2Fixed, pimPara.P1, pimPara.P2, pimPara.PimOrder, "UP",band);
        }

        public List<PIMNode> CalDownSweepNodes(SweepParameter pimPara, string band)
        {
            // F2 moves from F2Start down towards F2Stop with the step negated, while F1 stays at
            // FreqF1Fixed; e.g. start 1880, stop 1878 and step 1 give F2 = 1880, 1879, 1878.
            return CalcPointsByStep(pimPara.F2Start, pimPara.F2Stop, pimPara.Step * -1, pimPara.FreqF1Fixed, pimPara.P1, pimPara.P2, pimPara.PimOrder, "DOWN", band);
        }


        /// <summary>
        /// 计算时间测试频率点
        /// </summary>
        /// <returns></returns>
        public List<PIMNode> CalPimTimeNodes(SweepParameter pimPara,string band)
        {
            // A time test measures one point: F1 and F2 are held at the time-test frequencies, and
            // the point is labelled UP.
            List<PIMNode> pimNodes = new List<PIMNode>();
            PIMNode pimNode = new PIMNode();
            pimNode.F1 = pimPara.TimeF1Fixed;
            pimNode.F2 = pimPara.TimeF2Fixed;
            pimNode.P1 = pimPara.P1;
            pimNode.P2 = pimPara.P2;
            pimNode.FCapture = CalculateFim.Fim(pimPara.PimOrder, pimPara.TimeF1Fixed, pimPara.TimeF2Fixed,band);
            pimNode.UpOrDown = "UP";
            pimNodes.Add(pimNode);
            return pimNodes;
        }

        /// <summary>
        /// 根据步长计算扫描点
        /// </summary>
        /// <param name="startFreq"></param>扫描开始频率
        /// <param name="stopFreq"></param>扫描结束频率
        /// <param name="step"></param>扫描步长
        /// <param name="fixedFreq"></param>固定频率
        /// <param name="p1"></param>P1功率
        /// <param name="p2"></param>P2功率
        /// <param name="pimOrder"></param>扫描阶数
        /// <param name="uporDpwn"></param>上扫描还是下扫描
        /// <param name="band">频段</param>
        /// <returns></returns>
        private List<PIMNode> CalcPointsByStep(double startFreq, double stopFreq, double step, double fixedFreq, double p1, double p2, PIMOrder pimOrder, string uporDpwn, string band)
        {
            PIMNode pimNode;
            List<PIMNode> pimNodes = new List<PIMNode>();
            // A zero step would never reach the stop frequency, so it returns an empty list, like
            // an all-zero range.
            if (step == 0 || (startFreq == 0 && stopFreq == 0))
            {
                return pimNodes;
            }
            // The first point is always emitted, even when the start already lies past the stop,
            // because the end test runs only after each point is added.
            do
            {
                pimNode = new PIMNode();
                if (uporDpwn == "UP")
                {
                    // Only the stored frequencies are rounded to 3 decimals; the running startFreq
                    // is not, so repeated addition of a fractional step can drift.
                    pimNode.F1 = Math.Round(startFreq,3);
                    pimNode.F2 = Math.Round(fixedFreq, 3);
                }
                else
                {
                    pimNode.F2 = Math.Round(startFreq, 3);
                    pimNode.F1= Math.Round(fixedFreq, 3);
                }
                pimNode.P1 = p1;
                pimNode.P2 = p2;
                pimNode.FCapture = CalculateFim.Fim(pimOrder, pimNode.F1, pimNode.F2, band);
                startFreq += step;
                pimNode.UpOrDown = uporDpwn;
                pimNodes.Add(pimNode);
                // UP ends once the next value passes stopFreq, so the stop value itself is
                // included: start 925, stop 927 and step 1 give 925, 926, 927.
                if (uporDpwn == "UP" && startFreq > stopFreq)
                {
                    break;
                }
            }
            while (!(uporDpwn == "DOWN" && startFreq < stopFreq));
            // Points end up in ascending capture frequency, not sweep order; List.Sort is not
            // stable, so points with equal capture frequency may change order.
            pimNodes.Sort((x, y) => x.FCapture.CompareTo(y.FCapture));
            return pimNodes;
        }
    }
}
