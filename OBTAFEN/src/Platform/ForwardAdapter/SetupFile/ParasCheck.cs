/*
 * Validates setup values before a PIM sweep is built. IsGoodSweepParas walks each sweep parameter
 * whose order is listed in the band's IMs and checks in a fixed order: the order must appear
 * exactly once in the defaults, F1 must not exceed F2, Tx frequencies must lie in the band limits,
 * losses and powers must fit configured ranges through InRange, and computed Rx capture
 * frequencies must lie in the Rx limits. It returns at the first failing group, so a CheckMessage
 * carries one group of messages keyed by order name. InRange reads its limits by name from
 * SetupManager.sm.AppCfg.Ranges; the other public methods are standalone string format checks, and
 * all texts come from ParasCheck_ resources.
 */
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Platform.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal class ParasCheck
    {      

        /// <summary>
        /// //step1:检查参数是否符合要求；Step2:符合要求则超出扫描范围之外，不符合，超出范围内出错信息，符合则返回正确信息。
        /// </summary>
        /// <param name="bandSweepPara"></param>
        /// <param name="defBandSweepPara"></param>
        /// <param name="band">失败信息标识作用</param>
        /// <param name="isMBand"></param>
        /// <param name="bands"></param>
        /// <returns></returns>
        public static CheckMessage IsGoodSweepParas(BandSweepPara bandSweepPara, BandSweepPara defBandSweepPara, string band, bool isMBand,List<Band> bands)
        {
            // This object is replaced by each InRange result below, so a failure returned after
            // those calls is InRange's message with its text also added under the order key.
            CheckMessage message = new CheckMessage();
            string msg = string.Empty;
            // Parameters whose order is not in IMs are skipped, so an empty IMs or SweepParas list
            // returns success.
            foreach (SweepParameter para in bandSweepPara.SweepParas)
            {
                //step1:检查参数格式是否正确
                if (bandSweepPara.IMs.Contains(para.PimOrder))
                {
                    // Single throws InvalidOperationException when the defaults hold none or more
                    // than one entry for this order; both cases fail with the ParasExist text, and
                    // the found value itself is not read.
                    try
                    {
                        //检查是否存在不一样的PIM
                        SweepParameter sweepP = defBandSweepPara.SweepParas.Single(x => x.PimOrder == para.PimOrder);
                    }
                    catch (InvalidOperationException)
                    {                                            
                        message.Success = false;
                        message.Message = ResString("ParasExist");
                        return message;
                    }
                    // Collects every message of one check group for this order; the group is
                    // reported all at once under the order name before returning.
                    List<string> strMsg = new List<string>();
                    // TimeF1Fixed and TimeF2Fixed are compared only for single-band orders other
                    // than HD2.
                    if (!isMBand && para.PimOrder != PIMOrder.HD2)
                    {
                       IsF1MoreF2(para.TimeF1Fixed, para.TimeF2Fixed, band, strMsg);
                    }
                    // For frequency sweeps each end of the F1 sweep is compared with the fixed F2
                    // and the fixed F1 with each end of the F2 sweep; e.g. F1Stop 1935 against
                    // FreqF2Fixed 1930 adds one message. Band TD_SCDMA_A skips every frequency
                    // sweep check, here and below.
                    if (band != "TD_SCDMA_A" && !isMBand && para.PimOrder != PIMOrder.HD2)
                    {
                        IsF1MoreF2(para.F1Start, para.FreqF2Fixed, band, strMsg);
                        IsF1MoreF2(para.F1Stop, para.FreqF2Fixed, band, strMsg);
                        IsF1MoreF2(para.FreqF1Fixed, para.F2Start, band, strMsg);
                        IsF1MoreF2(para.FreqF1Fixed, para.F2Stop, band, strMsg);
                    }
                    if (strMsg.Count > 0)
                    { message.Success = false;
                      message.Messages.Add(para.PimOrder.ToString(), strMsg);
                      return message;
                    }
                    #region 检查TX范围，RX范围，Power范围，CableLoss范围（除PIM2外），只报一个信息
                    //Freq Value Range
                    if (para.PimOrder == PIMOrder.HD2)
                    {
                        // HD2 checks only F1 values, all against bands[0].
                        if (band != "TD_SCDMA_A")
                        {
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F1 Start", para.F1Start, bands[0]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F1 Stop", para.F1Stop, bands[0]));
                        }
                        strMsg.AddRange(ParasCheck.InTxFreqRange("F1", para.TimeF1Fixed, bands[0]));
                    }
                    else
                    {
                        if (band != "TD_SCDMA_A")
                        {
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F1 Start", para.F1Start, bands[0]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F1 Stop", para.F1Stop, bands[0]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F2 Start", para.F2Start, bands[1]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F2 Stop", para.F2Stop, bands[1]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F1 Fixed", para.FreqF1Fixed, bands[0]));
                            strMsg.AddRange(ParasCheck.InTxFreqRange("F2 Fixed", para.FreqF2Fixed, bands[1]));
                        }
                        strMsg.AddRange(ParasCheck.InTxFreqRange("F1", para.TimeF1Fixed, bands[0]));
                        // F2 values are checked against bands[1], here and above, so for orders
                        // other than HD2 the list must hold at least two bands or indexing throws
                        // ArgumentOutOfRangeException.
                        strMsg.AddRange(ParasCheck.InTxFreqRange("F2", para.TimeF2Fixed, bands[1]));
                    }                   
                    // All Tx range misses for this order are reported together.
                    if (strMsg.Count > 0)
                    {
                        message.Success = false;
                        message.Messages.Add(para.PimOrder.ToString(), strMsg);
                        return message;
                    }
                    //P1,P2,RxCableLoss,Offset Value               
                    message = ParasCheck.InRange(bandSweepPara.Port1CableLoss.ToString(), CheckItem.P1Offset);
                    if (!message.Success)
                    {strMsg.Add(message.Message);
                     message.Messages.Add(para.PimOrder.ToString(), strMsg);
                     return message; }
                    message = ParasCheck.InRange(bandSweepPara.Port2CableLoss.ToString(), CheckItem.P2Offset);
                    if (!message.Success)
                    {strMsg.Add(message.Message);
                     message.Messages.Add(para.PimOrder.ToString(), strMsg);
                     return message;}
                    message = ParasCheck.InRange(bandSweepPara.RxCableloss.ToString(), CheckItem.RXLoss);
                    if (!message.Success)
                    {strMsg.Add(message.Message);
                     message.Messages.Add(para.PimOrder.ToString(), strMsg);
                     return message; }
                    // Power is checked as the sum of setting and port loss, e.g. P1 43 with
                    // Port1CableLoss 0.3 tests 43.3 against the PA range.
                    message =ParasCheck.InRange(para.P1.ToString(), bandSweepPara.Port1CableLoss.ToString(), CheckItem.P1);
                    if (!message.Success)
                    {
                        strMsg.Add(message.Message);
                        message.Messages.Add(para.PimOrder.ToString(), strMsg);
                        return message; 
                    }
                    // HD2 gets no P2 check; only P1 is tested for it.
                    if (para.PimOrder != PIMOrder.HD2)
                    {
                        message = ParasCheck.InRange(para.P2.ToString(), bandSweepPara.Port2CableLoss.ToString(), CheckItem.P2);
                        if (!message.Success)
                        {
                            strMsg.Add(message.Message);
                            message.Messages.Add(para.PimOrder.ToString(), strMsg);
                            return message; 
                        }
                    }
                    #endregion

                    #region  检查RX,只报一个信息（PIM2和HD2除外）
                    // Rx capture frequencies are checked only for single-band orders other than
                    // IM2 and HD2. TaskParameter computes the PIMNode list for each sweep kind and
                    // each list is tested against the Rx limits of bands[0]; the time sweep is
                    // always tested, the frequency sweep not for TD_SCDMA_A.
                    if (!isMBand && para.PimOrder != PIMOrder.IM2 && para.PimOrder!=PIMOrder.HD2)
                    {
                        TaskParameter tp = new TaskParameter();
                        List<PIMNode> nodes = new List<PIMNode>();
                       
                        if (band != "TD_SCDMA_A")
                        {
                            ParasCheck.InRxFreqRange(tp.CalPimFreqNodes(para, band), bands[0], strMsg, SweepType.PIM_FREQ);
                        }
                        ParasCheck.InRxFreqRange(tp.CalPimTimeNodes(para, band), bands[0], strMsg, SweepType.PIM_TIME);
                        // An Rx miss is returned as a Warning, unlike the Error default of other
                        // failures, so callers can tell it apart.
                        if (strMsg.Count > 0)
                        {
                            message.Success = false;
                            message.MessageType = MessageType.Warning;
                            message.Messages.Add(para.PimOrder.ToString(), strMsg);
                            return message;
                        }

                    }
                    #endregion      
                    }
                }
            // Reached only when every checked order passed; Success is set again since message may
            // be the last InRange result.
            message.Success = true;
            message.Message = "Successful";
            return message;
        }
        /// <summary>
        /// F1大于F2则添加错误信息
        /// </summary>
        /// <param name="f1"></param>
        /// <param name="f2"></param>
        /// <param name="band"></param>
        /// <param name="strs"></param>
        private static void IsF1MoreF2(double f1, double f2,string band, List<string> strs)
        {
          // Strict comparison, so equal F1 and F2 add nothing.
          if (f1>f2)
          {
              
              strs.Add(string.Format(ParasCheck.ResString("F1MoreF2"),f1,f2));
          }
        }
        private static List<string> InTxFreqRange(string name, double freq, Band band)
        {
            List<string> strs = new List<string>();
            // Limits are inclusive; the list holds at most one message so callers can append it
            // with AddRange.
            if (freq > band.TxMax || freq < band.TxMin)
            {
                strs.Add(string.Format(ParasCheck.ResString("TxFreqRange"), name, freq, band.TxMin, band.TxMax));
            }
            return strs;
        }
        private static void InRxFreqRange(List<PIMNode> nodes, Band band, List<string> strs,SweepType sweepType)
        {

            // Only the first node outside the Rx limits is reported, with its capture frequency,
            // the limits and the F1 and F2 that produced it; an empty node list adds nothing.
            foreach (PIMNode node in nodes)
            {
                if (node.FCapture<band.RxMin||node.FCapture>band.RxMax)
                {
                    strs.Add(string.Format(ParasCheck.ResString("RxFreqRange"), node.FCapture,band.RxMin, band.RxMax, node.F1, node.F2));
                    break;
                }
            }
        }
        public static CheckMessage InRange(string value,CheckItem item)
        {
            // The 0.0 offset is only read for P1 and P2, so this overload suits every other item.
            return ParasCheck.InRange(value, "0.0", item);
        }
        /// <summary>
        /// 检查是否在范围内
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static CheckMessage InRange(string value,string offset, CheckItem item)
        {
            CheckMessage message = new CheckMessage();
            // Success stays true unless the range test fails or a parse throws FormatException;
            // other exceptions, such as a missing range, are not caught here.
            message.Success = true;
            
            try
            {
                {
                    double checkV = double.Parse(value);
                    // Defaults used by items not handled below: the range name is the enum name
                    // and the text is the NotInRange resource, filled with value, min and max.
                    string itemName = item.ToString(); string checkV_str = value; string failMsg = ResString("NotInRange");
                    Range vRange;
                      
                        // Both port offsets share the TXLoss range; only the text prefix tells F1
                        // from F2.
                        if (item == CheckItem.P1Offset || item == CheckItem.P2Offset)
                        {
                            itemName = "TXLoss";
                            checkV_str = value;
                            checkV = double.Parse(value);
                            failMsg= ((item == CheckItem.P1Offset) ? "F1 Offset "
                                : "F2 Offset ") + ParasCheck.ResString("TXLossRange");
                        }
                        else if (item == CheckItem.RXLoss)
                        {
                            itemName = item.ToString();
                            checkV_str = value;
                            checkV = double.Parse(value);
                            failMsg = "RX Offset " + ParasCheck.ResString("RXLossRange");
                        }
                        else if(item==CheckItem.P1||item==CheckItem.P2)
                        {
                            // P1 and P2 share the PA range and are tested on power plus offset;
                            // the text shows both parts and the sum, e.g. power 43 and offset 0.3
                            // give checkV 43.3.
                            itemName = "PA";
                            string str = (item == CheckItem.P1) ? "F1" : "F2";
                            str += "&Offset ";                                            
                            double power = double.Parse(value);
                            double offsetd = double.Parse(offset);
                            checkV = power + offsetd;
                            checkV_str = DataPrecision2.power2str(checkV, "###0.0", PowerUnits.none);
                            string powerStr = DataPrecision2.power2str(power, "###0.0",PowerUnits.none);
                            string offsetStr = DataPrecision2.power2str(offsetd, "###0.0", PowerUnits.none); 
                            failMsg = str + powerStr + "+" + offsetStr + "=" + ResString("PowerRange");
                        }
                        else if(item==CheckItem.ScreenTimeSpan)
                        {
                            // Parsed as an integer, so a decimal value fails with FormatError, and
                            // checked against the SweepTimeDuration range with the generic text.
                            checkV = int.Parse(value);
                            itemName = CheckItem.SweepTimeDuration.ToString();
                        }
                        
                        // Single needs exactly one range with this name; none or several throw
                        // InvalidOperationException, which reaches the caller.
                        vRange = SetupManager.sm.AppCfg.Ranges.Single(x => x.Name == itemName);
                        // Bounds are inclusive; the failure text takes the shown value and the
                        // range limits.
                        if (checkV > vRange.Max || checkV < vRange.Min)
                        {
                            message.Success = false;
                            message.Message = string.Format(failMsg, checkV_str, vRange.Min, vRange.Max);
                        }
                    }
              
                
            
            }
            catch (FormatException)
            {
                // Reached when value or, for P1 and P2, offset is not a number in the current
                // culture.
                message.Success = false;
                message.Message = ResString("FormatError");
            }
            return message;
        }
        /// <summary>
        /// 检查格式
        /// </summary>
        /// <param name="value"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static CheckMessage IsGoodFormat(string value, CheckItem item)
        {
            CheckMessage message = new CheckMessage();
            message.Success = true;
            // Items in neither group pass with no message.
            switch (item)
            {
                case CheckItem.Freq:
                case CheckItem.DoubleOneDec:
                case CheckItem.dBm:
                case CheckItem.dB:
                case CheckItem.YRef:
                case CheckItem.YSpan:             
                case CheckItem.SweepTimeDuration:
                case CheckItem.IntervalTime:
                    // These items accept a whole number or one with exactly one decimal digit.
                    if (!ParasCheck.IsDoubleOfADec(value))
                    { message.Success = false;  message.Message = ParasCheck.ResString("FormatErrorMore"); }
                    else { message.Success = true; }                  
                    break;
                case CheckItem.IntValue:
                case CheckItem.SweepTimes:
                case CheckItem.ScreenTimeSpan:
                   int v;
                   // Must be a whole number in Int32 range; text with a decimal point fails.
                   message.Success = int.TryParse(value, out v);
                    if (!message.Success)
                    {message.Message = ParasCheck.ResString("FormatError"); }
                    break;
            }
            return message;
        }
        /// <summary>
        /// 验证文件名是否合法
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileName(string fileName)
        {
            // Only the characters are checked, against those Path reports as invalid in a file
            // name.
            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
        /// <summary>
        /// 验证IP地址的格式及范围
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        public static bool IsIPAddress(string ipAddress)
        {           
            IPAddress ip;
           // Accepts any text IPAddress.TryParse takes, IPv6 included.
           return  IPAddress.TryParse(ipAddress, out ip);
        }
        /// <summary>
        /// 检查GPIB格式
        /// </summary>
        /// <param name="gpibAddress"></param>
        /// <returns></returns>
        public static bool IsGPIBAddress(string gpibAddress)
        {
            // Three colon-separated groups of one or two digits, such as 0:12:0; the numbers
            // themselves are not range-checked.
            Regex regex = new Regex(@"^(\d){1,2}\:(\d){1,2}\:(\d){1,2}$");
            return regex.IsMatch(gpibAddress);
        }
        /// <summary>
        /// 检查Port
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool IsIPPort(string port)
        {
            ushort p;
         // Any value from 0 to 65535 passes, 0 included.
         return   ushort.TryParse(port, out p);
        }

        private static bool IsDoubleOfADec(string value)
        {
            bool isDouble = false;
            double dv;
            isDouble = double.TryParse(value, out dv);
            if (isDouble)
            {
                // After a successful parse, the first '.' or ',' must be second to last, leaving
                // one digit after it: 12.5 has index 2 and length 4 and passes, while 12.50 fails.
                // A separator at index 0 or none at all passes, so .5 and 12 are accepted.
                int index = value.IndexOfAny(new char[] { '.', ',' });
                if (index > 0)
                {
                    isDouble = (index + 2) == value.Length;
                }
                else
                {
                    isDouble = true;
                }
            }
            return isDouble;
        }
        private static string ResString(string item)
        {
            // Every text is looked up with the ParasCheck_ prefix, e.g. FormatError becomes
            // ParasCheck_FormatError.
            return Program.MainForm.ResStr("ParasCheck_" + item);
        }

    }
    /// <summary>
    /// Result of a check: Success and a single Message for simple failures, Messages for per-order
    /// lists keyed by order name; MessageType starts as Error and only the Rx check sets Warning.
    /// </summary>
    internal class CheckMessage
    {
        public CheckMessage()
        {
           Messages = new Dictionary<string, List<string>>();
           MessageType = MessageType.Error;
        }
        public bool Success{get;set;}
        public string Message { get; set; }
        public MessageType MessageType { get; set; }
        public Dictionary<string, List<string>> Messages { get; set; }

    }
}
