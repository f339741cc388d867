/*
 * Builds the text commands sent to a measuring instrument and a spectrum analyzer, and turns their
 * text replies into result objects. Encode wraps a Command's name and parameter in "#" and CRLF.
 * Decode takes the same Command together with its reply, checks the CRLF end mark and the echoed
 * name, then picks a decoder by the command's type, its name and, for EEPROM reads, its parameter;
 * that decoder fills a CmdExecRes or a subclass. Bit-packed values travel both ways: EncodeStates
 * and EncodeActiveBand build numbers written to the device, while DecodeEquipmentStatusCmd,
 * GetActiveBandIDs and GetEquipmentID unpack bytes read back. Several static members read
 * SetupManager.sm.DevCfg once, when their class is first used.
 */
using log4net;
using log4net.Repository.Hierarchy;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OBTAFEN.Platform.BackwardAdapter.Protocols
{
    public class Protocol
    {
        /// <summary>
        /// EEPROM address parameters for ReadFromEEPROM queries. A caller appends
        /// Command.QueryCommandPara, and Decode matches the Parameter against each constant plus
        /// "?", so Encode sends for example "#RBSRE,125,0,200?\r\n". The serial number and the
        /// equipment name are each read one character per address, across eleven addresses each.
        /// </summary>
        public class CommandPara
        {
            public const string GetDeviceType = ",125,0,095";
            public const string GetSerialNo1 = ",125,0,200";
            public const string GetSerialNo2 = ",125,0,201";
            public const string GetSerialNo3 = ",125,0,202";
            public const string GetSerialNo4 = ",125,0,203";
            public const string GetSerialNo5 = ",125,0,204";
            public const string GetSerialNo6 = ",125,0,205";
            public const string GetSerialNo7 = ",125,0,206";
            public const string GetSerialNo8 = ",125,0,207";
            public const string GetSerialNo9 = ",125,0,208";
            public const string GetSerialNo10 = ",125,0,209";
            public const string GetSerialNo11 = ",125,0,210";
            public const string GetEquipmentName1 = ",125,0,211";
            public const string GetEquipmentName2 = ",125,0,212";
            public const string GetEquipmentName3 = ",125,0,213";
            public const string GetEquipmentName4 = ",125,0,214";
            public const string GetEquipmentName5 = ",125,0,215";
            public const string GetEquipmentName6 = ",125,0,216";
            public const string GetEquipmentName7 = ",125,0,217";
            public const string GetEquipmentName8 = ",125,0,218";
            public const string GetEquipmentName9 = ",125,0,219";
            public const string GetEquipmentName10 = ",125,0,220";
            public const string GetEquipmentName11 = ",125,0,221";
            /// <summary>
            /// GetActiveBandIDs turns the reply for either of these two addresses into an
            /// eight-character bit string.
            /// </summary>
            public const string GetActiveBandID0To7 = ",125,0,225";
            public const string GetActiveBandID8To15 = ",125,0,224";
        }

        /// <summary>
        /// Model strings. GetEquipmentID returns one of these as RespValue, and EncodeStates and
        /// EncodeActiveBand take one as deviceType. EncodeStates and GetEquipmentID map six of them
        /// to the same three-bit codes.
        /// </summary>
        public class DeviceType
        {
            public const string IM0710 = "IM-0710";

            public const string IM1822 = "IM-1822";

            public const string IM2526 = "IM-2526";

            public const string IM3436 = "IM-3436";

            public const string IM0722 = "IM-0722";

            public const string IM0310 = "IM-0310";

            public const string IM2127 = "IM-2127";
        }

        public class CommandName
        {
            /// <summary>
            /// Puts fCent wherever the template fimCmd holds {0}. A template with no placeholder
            /// comes back unchanged, and a brace that is not a valid placeholder makes
            /// string.Format throw FormatException.
            /// </summary>
            public static string GetSAIMP(string fCent, string fimCmd)
            {
                return string.Format(fimCmd, fCent);
            }
           

            public const string Remote = "SR";

            public const string Locale = "SL";

            public const string SetFrequencyF1 = "SFA";

            public const string SetFrequencyF2 = "SFB";

            public const string SetStartFrequencyF1 = "SSA";

            public const string SetStartFrequencyF2 = "SSB";
             
            public const string SetStopFrequencyF1 = "STA";

            public const string SetStopFrequencyF2 = "STB";

            public const string SetFrequencyStep = "SWA";

            public const string SetBand = "SAB";

            public const string SetPowerF1 = "SPWA";

            public const string SetPowerF2 = "SPWB";

            public const string SetPA1Switch = "SPA";

            public const string SetPA2Switch = "SPB";

            public const string SetIM_Measuring = "SMIM";

            public const string SetSWR_Measuring = "SMSWR";

            public const string SetREF_Measuring = "SMREF";

            public const string SetTRA_Measuring = "SMTRA";

            public const string Set2ToneMeasuring = "M2T";

            public const string SetSweepMeasuring = "MSW";

            public const string SetLEDSweepSwitch = "MSWL";

            public const string SetDownSweepStatus = "MDNL";

            public const string SetUseExtSA = "USESA";

            public const string SetIMOrder = "USEID";

            public const string StartSweep = "SWEEP";

            public const string SetALC = "RBSAL";

            public const string SetRFPort = "PORT";

            public const string DisableSweepKey = "SWT";

            public const string UnitOfReceiver = "RECUT";

            /// <summary>
            /// Replies to a ReadFromEEPROM query begin with this name rather than RBSRE, and
            /// VerifyCommandExcuteStatus checks for it.
            /// </summary>
            public const string WriteInEEPROM = "RBSWE";

            public const string GetID = "IDN";

            /// <summary>
            /// Each Get name below has the same text as its Set partner above (SFA, SSA, SWA, SPWA
            /// and so on). Decode sends a reply to DecodeControlCommand or to the query decoders by
            /// CmdType alone, so a Command built with the wrong type is decoded the wrong way.
            /// </summary>
            public const string GetFrequencyF1 = "SFA";

            public const string GetFrequencyF2 = "SFB";

            public const string GetStartFrequencyF1 = "SSA";

            public const string GetStartFrequencyF2 = "SSB";

            public const string GetStopFrequencyF1 = "STA";

            public const string GetStopFrequencyF2 = "STB";

            public const string GetStepSize = "SWA";

            public const string GetEquipStatus = "SST";

            public const string GetBandID = "SAB";

            public const string GetPowerF1 = "SPWA";

            public const string GetPowerF2 = "SPWB";

            public const string GetPA1Status = "SPA";

            public const string GetPA2Status = "SPB";

            public const string GetIMP = "IMP";

            public const string GetADC = "ADC";

            public const string ReadFromEEPROM = "RBSRE";

            #region Marker
            /// <summary>
            /// Read once from the current analyzer setup when CommandName is first used, so a later
            /// change of CurrentSA does not reach it. Decode sends any command whose name contains
            /// this text, and not the analyzer reset command, to DecodeSAIMLevelCmd.
            /// </summary>
            public static readonly string CALCMARK1 = SetupManager.sm.DevCfg.CurrentSA.ReadMarkerCmd;
            #endregion


            public const string SetCentSpan = "SFC";

            public const string SetCycles = "SSCOUNT";

            public const string SetDurationTime = "SSSECOND";

            public const string SetSweepType = "SSTYPE";

            public const string SetSweepCyclesIndex = "SSINDEX";

            /// <summary>
            /// Starts with ":", so Decode returns its reply raw with Status true, before the CRLF
            /// and echo checks.
            /// </summary>
            public const string GetSAID = ":ID";

            /// <summary>
            /// Joins fixed keywords and values with ";". YScale is divided by ten, and
            /// Convert.ToInt16 rounds half to even: 100 gives 10, 55 gives 6, 45 gives 4. RefLevel
            /// -30 is written as "-30.0" by the "###0.0#" format. FreqSpan gets a KHz suffix and
            /// RefLevel a dBm suffix.
            /// </summary>
            public static string ResetHPGPIBSACommand(RSAnalyzerSetup saSetting)
            {
                int iYScale = Convert.ToInt16(saSetting.YScale / 10.0);
                return "IP;AT " + saSetting.InputAttenuation + ";RB " + saSetting.ResolutionBandWidth + ";VB "
                    + saSetting.VideoBandWidth + ";MKACT;SP " + saSetting.FreqSpan
                    + "KHz;RL " + saSetting.RefLevel.ToString("###0.0#") + "dBm;LG " + iYScale;

            }

            /// <summary>
            /// Sends the same setup values as ResetHPGPIBSACommand in a different keyword set. They
            /// follow fixed settings for reset, continuous sweep off, three sweep cycles, marker 1
            /// on and a 5 ms sweep time. PreamplifyStatus is sent as its ToString text.
            /// </summary>
            public static string ResetAgilentSACommand(RSAnalyzerSetup saSetting)
            {
                int iYScale = Convert.ToInt16(saSetting.YScale / 10.0);
                return "*RST;:INIT:CONT OFF;:PST:SWE:CYCL 3;:CALC:MARK1:STAT ON;:SWEEP:TIME 5ms;:POW:ATT "
                    + saSetting.InputAttenuation + ";:FREQ:SPAN " + saSetting.FreqSpan + "KHz;:BWID:RES "
                    + saSetting.ResolutionBandWidth + ";:BWID:VID " + saSetting.VideoBandWidth + ";:POW:GAIN:STAT "
                    + saSetting.PreamplifyStatus.ToString() + ";:DISP:WIND:TRAC:Y:RLEV "
                    + saSetting.RefLevel.ToString("###0.0#") + "dBm;:DISP:WIND:TRAC:Y:PDIV " + iYScale;


            }


            /// <summary>
            /// Takes every keyword from the analyzer setup instead of fixing them. The order is
            /// reset, attenuation, RBW, VBW, optional preamp, span in KHz, reference level and Y
            /// scale, each written as keyword, space, value and ";". WaitCompleteCmd comes last,
            /// with no ";" after it.
            /// </summary>
            public static string ResetSACommand(RSAnalyzerSetup saSetting)
            {
                int iYScale = Convert.ToInt16(saSetting.YScale / 10.0);
                string strCommand = string.Empty;
                strCommand = saSetting.ResetCmd + ";" + saSetting.InputAttCmd + " " + saSetting.InputAttenuation + ";" +
                    saSetting.RBWCmd + " " + saSetting.ResolutionBandWidth + ";" + saSetting.VBWCmd + " " + saSetting.VideoBandWidth + ";";

                // A preamp keyword of "NONE" drops the whole preamp clause, so the string goes
                // straight from VBW to span.
                if (saSetting.PreampStatusCmd != "NONE")
                {
                    strCommand = strCommand + saSetting.PreampStatusCmd + " " + saSetting.PreamplifyStatus.ToString() + ";";
                }

                // Unlike the two fixed builders, this one sends the reference level with no "dBm"
                // unit.
                strCommand = strCommand + saSetting.FreqSpanCmd + " " + saSetting.FreqSpan + "KHz;" + saSetting.ReflevCmd + " " + saSetting.RefLevel.ToString("###0.0#") + ";"
                    + saSetting.YScaleCmd + " " + iYScale + ";" + saSetting.WaitCompleteCmd;

                return strCommand;
            }
        }

        /// <summary>
        /// Command executed result
        /// </summary>
        public class CmdExecRes
        {
            /// <summary>
            /// Most decoders copy this from requestCmd.Name. DecodeIMLevelCmd and
            /// DecodeEquipmentStatusCmd write the constant command name instead.
            /// </summary>
            public string CmdName { get; set; }

            /// <summary>
            /// Set true when the reply was decoded. It keeps its default of false for a query whose
            /// name Decode has no case for.
            /// </summary>
            public bool Status { get; set; }

            /// <summary>
            /// The decoded payload, whose form depends on the decoder. GetSNChar gives one
            /// character, GetActiveBandIDs an eight-character bit string, GetEquipmentID a model
            /// name, and DecodeCommonQueryCommand the reply minus the command name.
            /// </summary>
            public string RespValue { get; set; }

            /// <summary>
            /// Besides error text, the EEPROM decoders store the queried address here, which is the
            /// parameter without "?", so a caller can tell which address a value came from.
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// for resultPort type
            /// </summary>
            public string RunPort { get; set; }

            /// <summary>
            /// to debug usage
            /// </summary>
            public string CmdTextSplited { get; set; }

            /// <summary>
            /// to debug usage
            /// </summary>
            public string CmdText { get; set; }

            /// <summary>
            /// to debug usage
            /// </summary>
            public string CmdRespText { get; set; }

            /// <summary>
            /// The task that includes this command
            /// </summary>
            public int OwnerTaskID { get; set; }
        }

        /// <summary>
        /// Result of an intermodulation level read. It carries the frequencies of the node it was
        /// measured at, which DecodeIMLevelCmd or DecodeSAIMLevelCmd copy from
        /// IMPLevelCommand.Node.
        /// </summary>
        public class IMPCmdExecRes : CmdExecRes
        {
            public IMPCmdExecRes()
            {
                // Gives OwnerPara a new value so that a new result does not start with it null.
                OwnerPara = new ParamOfPIM();
            }

            public PIMOrder PIMOrder { get; set; }

            public string IMOrder { get; set; }

            /// <summary>
            /// F1 or F2
            /// </summary>
            public string UporDown { get; set; }

            public double Capture { get; set; }

            public double F1 { get; set; }

            public double F2 { get; set; }

            public bool IsFirstNode { get; set; }

            public int OwnerCount { get; set; }

            public ParamOfPIM OwnerPara { get; set; }

            /// <summary>
            /// Formats the result as "key:value, " pairs. N1 is 1 for the first node, and UP is 1
            /// only when UporDown reads "up" in any letter case. The frequencies go through
            /// Freq2str with "###0.0" and no unit. Lvl parses RespValue as a double, so RespValue
            /// must hold a number, and UporDown must be set; the decoders set UporDown only when
            /// the command had a Node.
            /// </summary>
            public string ToKVstring()
            {
                StringBuilder retStr = new StringBuilder();

                retStr.Append("N1:" + (IsFirstNode == true ? 1 : 0) + ", ");
                retStr.Append("UP:" + (UporDown.ToUpper() == "UP" ? 1 : 0) + ", ");
                retStr.Append("F1:" + DataFormat.Freq2str(F1, "###0.0", FreqUnits.none) + ", ");
                retStr.Append("F2:" + DataFormat.Freq2str(F2, "###0.0", FreqUnits.none) + ", ");
                retStr.Append("Order:" + PIMOrder + ", ");
                retStr.Append("Capture:" + DataFormat.Freq2str(Capture, "###0.0", FreqUnits.none) + ", ");
                retStr.Append("Lvl:" + DataFormat.PIMLevel2str(double.Parse(this.RespValue)));
                return retStr.ToString();
            }
        }

        /// <summary>
        /// Filled by DecodeEquipmentStatusCmd from the bits of the one-character status reply.
        /// </summary>
        public class EquipStatusCmdExecRes : CmdExecRes
        {
            public RFSwitch Pa1Actived { get; set; }

            public RFSwitch Pa2Actived { get; set; }

            public OperationMode OperationMode { get; set; }

            public SweepType SweepType { get; set; }

            public MeasureSolution MeasureSolution { get; set; }

            public FuctionSelector MeasureTaskType { get; set; }
        }

        /// <summary>
        /// Filled by DecodeIDNCmd from fixed-width columns of the IDN reply.
        /// </summary>
        public class IDNCmdExecRes : CmdExecRes
        {
            public string EquipmentName { get; set; }

            public string SerialNumber { get; set; }

            public string FirmwareVersion { get; set; }
        }

        public class Command
        {
            public const string Prefix = "#";

            public const string Postfix = "\r\n";

            public const string QueryCommandPara = "?";

            /// <summary>
            /// Both timeouts are read once from the device configuration when Command is first
            /// used, so later configuration changes don't reach them.
            /// </summary>
            public static int TimeOut = SetupManager.sm.DevCfg.Timeout;

            public static int ScanDeviceTimeOut = SetupManager.sm.DevCfg.ScanDeviceTimeout;

            public Command(string name, string parameter, CommandType type, bool isNeedNotifyUI, Communication runDev)
            {
                this.Name = name;
                this.Parameter = parameter;
                this.CmdType = type;
                this.IsNeedNotifyUI = isNeedNotifyUI;
                this.RunDev = runDev;
            }

            public string Name { get; set; }

            public string Parameter { get; set; }

            public CommandType CmdType { get; set; }

            public bool IsNeedNotifyUI { get; set; }

            public string Value { get; set; }

            public Communication RunDev { get; set; }

            public ResultPortType ResultPort { get; set; }

            /// <summary>
            /// to debug usage
            /// </summary>
            public string CmdTextSplited { get; set; }

            /// <summary>
            /// to debug usage
            /// </summary>
            public string CmdText { get; set; }
        }

        /// <summary>
        /// Request for an intermodulation level. Decode casts the request to this type for GetIMP
        /// and for analyzer marker commands, so those must be built as IMPLevelCommand or the cast
        /// throws InvalidCastException.
        /// </summary>
        public class IMPLevelCommand : Command
        {
            public IMPLevelCommand(string name, string parameter, CommandType type, bool isNeedNotifyUI, Communication sendComm)
                : base(name, parameter, type, isNeedNotifyUI, sendComm)
            {

            }

            /// <summary>
            /// The node whose UpOrDown, FCapture, F1 and F2 the decoders copy into the result. When
            /// it is null, those result fields keep their defaults.
            /// </summary>
            public PIMNode Node { get; set; }

            public bool IsFirstNode { get; set; }
        }

        public enum CommandType
        {
            /// <summary>
            /// For this type, Decode requires the reply to be an exact echo of Encode's output.
            /// </summary>
            Control = 0,

            /// <summary>
            /// For this type, the reply is decoded through the name switch in Decode.
            /// </summary>
            Query = 1,

            /// <summary>
            /// For this type, Encode leaves out the "#" prefix but still appends CRLF.
            /// </summary>
            SACmd = 2
        }

        public enum ResultPortType
        {
            None = 0,

            F1Port = 1,

            F2Port = 2,

            SAPort = 3
        }

        #region encode decode

        /// <summary>
        /// Format the response strings that received from equipment
        /// </summary>
        /// <param name="responseStr">raw response strings received from equipment</param>
        /// <returns>format object from the raw response strings</returns>
        public static CmdExecRes Decode(Command requestCmd, string responseStr)
        {
            // Starts with Status false and only CmdName set. A query name with no case in the
            // switch below returns this object unchanged.
            CmdExecRes res = new CmdExecRes();
            res.CmdName = requestCmd.Name;
            // Analyzer marker reads are handled first, before any end-mark or echo check. A name
            // that also contains the analyzer reset command is excluded and falls through to the
            // checks below.
            if (requestCmd.Name.Contains(CommandName.CALCMARK1) && !requestCmd.Name.Contains(SetupManager.sm.DevCfg.CurrentSA.ResetCmd))
            {
                return DecodeSAIMLevelCmd((IMPLevelCommand)requestCmd, responseStr);
            }

            // Other analyzer commands start with ":", as GetSAID does, and their reply is passed
            // back untouched.
            if (requestCmd.Name.StartsWith(":"))
            {
                res.Status = true;
                res.Message = "Success.";
                res.RespValue = responseStr;
                return res;
            }

            // Verify returned string
            if (!VerifyCommandPostfix(responseStr))
            {
                res.Status = false;
                res.Message = "Verify command end mark error.";
                res.RespValue = responseStr;
                res.CmdName = requestCmd.Name;
                return res;
            }

            // An instrument reply must begin with the command's own name. IDN replies always pass,
            // and EEPROM reads must begin with RBSWE. On failure the whole reply becomes Message.
            if (!VerifyCommandExcuteStatus(requestCmd.Name, responseStr))
            {
                res.Status = false;
                res.Message = responseStr;
                return res;
            }

            // CRLF is stripped only after both checks, so every decoder below sees the reply
            // without it. Replace removes every CRLF, not just the last one.
            responseStr = responseStr.Replace("\r\n", "");

            // Processing control command
            if (requestCmd.CmdType == CommandType.Control)
            {
                // Control commands go to DecodeControlCommand regardless of name. Only queries
                // reach the name switch.
                res = DecodeControlCommand(requestCmd, responseStr);
            }
            else
            {
                switch (requestCmd.Name)
                {
                    case CommandName.GetFrequencyF1:
                    case CommandName.GetFrequencyF2:
                    case CommandName.GetStartFrequencyF1:
                    case CommandName.GetStartFrequencyF2:
                    case CommandName.GetStopFrequencyF1:
                    case CommandName.GetStopFrequencyF2:
                    case CommandName.GetStepSize:
                    case CommandName.GetBandID:
                    case CommandName.GetPowerF1:
                    case CommandName.GetPowerF2:
                    case CommandName.GetPA1Status:
                    case CommandName.GetPA2Status:
                    case CommandName.GetADC:
                        res = DecodeCommonQueryCommand(requestCmd, responseStr);
                        break;
                    case CommandName.GetID:
                        res = DecodeIDNCmd(requestCmd, responseStr);
                        break;
                    case CommandName.GetEquipStatus:
                        res = DecodeEquipmentStatusCmd(requestCmd, responseStr);
                        break;
                    case CommandName.GetIMP:
                        // The cast requires GetIMP requests to be built as IMPLevelCommand.
                        res = DecodeIMLevelCmd((IMPLevelCommand)requestCmd, responseStr);
                        break;
                    case Protocol.CommandName.ReadFromEEPROM:
                        // EEPROM reads share one name and are told apart by the parameter, which
                        // is the address with the "?" the caller appended.
                        switch (requestCmd.Parameter)
                        {
                            case Protocol.CommandPara.GetDeviceType + Command.QueryCommandPara:
                                // Device type address: the low three bits of the returned byte
                                // select the model.
                                res = GetEquipmentID(requestCmd, responseStr);
                                break;
                            case Protocol.CommandPara.GetSerialNo1 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo2 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo3 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo4 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo5 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo6 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo7 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo8 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo9 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo10 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetSerialNo11 + Command.QueryCommandPara:
                                // Each serial number address yields one character, and the caller
                                // assembles the string from the eleven replies.
                                res = GetSNChar(requestCmd, responseStr);
                                break;
                            case Protocol.CommandPara.GetEquipmentName1 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName2 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName3 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName4 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName5 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName6 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName7 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName8 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName9 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName10 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetEquipmentName11 + Command.QueryCommandPara:
                                // Equipment name characters are stored the same way as serial
                                // number characters and go through the same decoder.
                                res = GetSNChar(requestCmd, responseStr);
                                break;
                            case Protocol.CommandPara.GetActiveBandID0To7 + Command.QueryCommandPara:
                            case Protocol.CommandPara.GetActiveBandID8To15 + Command.QueryCommandPara:
                                // Both band addresses return one byte, which is shown as eight
                                // bits.
                                res = GetActiveBandIDs(requestCmd, responseStr);
                                break;
                            default:
                                // An EEPROM address with no dedicated decoder is read as the
                                // decimal character code in the last three characters, as in
                                // GetSNChar: "RBSWE,125,0,230,065" gives "A".
                                res.RespValue = ((char)int.Parse(responseStr.Substring(responseStr.Length - 3))).ToString();
                                res.Status = true;
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            return res;
        }

        private static bool VerifyCommandPostfix(string responseStr)
        {
            
            // Accepts a reply with CRLF anywhere in it, not only at the end. A reply with no CRLF
            // fails before the name check.
            if (responseStr.IndexOf("\r\n") <0)
            {
                return false;
            }
            return true;
        }

        private static bool VerifyCommandExcuteStatus(string commandName, string responseStr)
        {
            switch (commandName)
            {
                case CommandName.GetID:
                    //For getting different device will return different instruction.
                    return true;
                case CommandName.ReadFromEEPROM:
                    // The EEPROM read is sent as RBSRE, but the device answers with the RBSWE
                    // prefix.
                    return responseStr.StartsWith(CommandName.WriteInEEPROM);
                default:
                    return responseStr.StartsWith(commandName);
            }
        }

        private static CmdExecRes DecodeControlCommand(Command requestCmd, string responseStr)
        {
            CmdExecRes res = new CmdExecRes();
            res.CmdName = requestCmd.Name;
            if (requestCmd.CmdType == CommandType.Control)
            {
                // Rebuilds "#" + reply + CRLF and compares it with Encode(requestCmd), so the echo
                // must match the sent text exactly, including the dot-free parameter. Example:
                // sending "#SFA9355\r\n" and getting the reply "SFA9355" gives Status true and
                // RespValue "9355".
                if ((Command.Prefix + responseStr + Command.Postfix) == Encode(requestCmd))
                {
                    res.Status = true;
                    // Replace removes every occurrence of the name from the echo, not only the
                    // leading one.
                    res.RespValue = responseStr.Replace(requestCmd.Name, "");
                    res.Message = "Success";
                }
                else
                {
                    res.Status = false;
                    res.RespValue = responseStr;
                    res.Message = responseStr;
                }
            }
            return res;
        }

        private static CmdExecRes DecodeCommonQueryCommand(Command requestCmd, string responseStr)
        {
            CmdExecRes res = new CmdExecRes();
            if (responseStr.StartsWith(requestCmd.Name))
            {
                res.Status = true;
            }
            else
            {
                res.Status = false;
            }
            res.CmdName = requestCmd.Name;
            res.Status = true;
            // The value is the reply with every occurrence of the command name removed, so
            // "SPWA430" gives "430".
            res.RespValue = responseStr.Replace(requestCmd.Name, "");
            return res;
        }

        private static CmdExecRes DecodeIMLevelCmd(IMPLevelCommand requestCmd, string responseStr)
        {
            IMPCmdExecRes res = new IMPCmdExecRes();
            if (requestCmd.Name == Protocol.CommandName.GetIMP)
            {
                res.CmdName = Protocol.CommandName.GetIMP;
                // Takes the seven characters that start ten from the end, leaving out the last
                // three. For a 20-character reply that is characters 10 to 16. A reply shorter
                // than ten characters makes Substring throw ArgumentOutOfRangeException.
                res.RespValue = responseStr.Substring(responseStr.Length - 10, 7);
                if (requestCmd.Node != null)
                {
                    res.UporDown = requestCmd.Node.UpOrDown;
                    res.Capture = requestCmd.Node.FCapture;
                    res.F1 = requestCmd.Node.F1;
                    res.F2 = requestCmd.Node.F2;
                    res.IsFirstNode = requestCmd.IsFirstNode;
                }
                res.Status = true;
            }
            return res;
        }

        private static CmdExecRes DecodeSAIMLevelCmd(IMPLevelCommand requestCmd, string responseStr)
        {
            IMPCmdExecRes res = new IMPCmdExecRes();

            res.CmdName = requestCmd.Name;

            // Repeats the routing test from Decode, so a direct call with any other name returns
            // Status false with only CmdName set.
            if (requestCmd.Name.Contains(CommandName.CALCMARK1) && !requestCmd.Name.Contains(SetupManager.sm.DevCfg.CurrentSA.ResetCmd))
            {
                // The analyzer reply is stored exactly as received, CRLF included if present,
                // because this path skips the stripping in Decode.
                res.RespValue = responseStr;

                if (requestCmd.Node != null)
                {
                    res.UporDown = requestCmd.Node.UpOrDown;
                    res.Capture = requestCmd.Node.FCapture;
                    res.F1 = requestCmd.Node.F1;
                    res.F2 = requestCmd.Node.F2;
                    res.IsFirstNode = requestCmd.IsFirstNode;
                }
                res.Status = true;
            }
            return res;
        }

        private static CmdExecRes DecodeEquipmentStatusCmd(Command requestCmd, string responseStr)
        {
            EquipStatusCmdExecRes res = new EquipStatusCmdExecRes();
            // Uses the constant name even though the check below compares requestCmd.Name with it.
            res.CmdName = Protocol.CommandName.GetEquipStatus;
            if (requestCmd.Name == Protocol.CommandName.GetEquipStatus)
            {
                if (responseStr.StartsWith(requestCmd.Name))
                {
                    res.RespValue = responseStr.Replace(requestCmd.Name, "");
                }
                else
                {
                    res.Status = false;
                }

                if (res.RespValue.Length > 1) //还剩下一个字符,
                {
                    res.Status = false;
                }
                else
                {
                    res.RespValue = res.RespValue.Substring(0, 1);  // 亦可用 res.RespValue.Trim()
                    string status = "";

                    try
                    {
                        // The code of the single status character becomes an eight-digit binary
                        // string, most significant bit first, so index 7 is bit 0. Example: 'e'
                        // (code 101) gives "01100101": PA1 on, PA2 off, remote, neither sweep bit,
                        // reflect, PIM.
                        status = Convert.ToString((int)res.RespValue.ToCharArray()[0], 2).PadLeft(8, '0');
                    }
                    catch (FormatException fe)
                    {
                        res.Status = false;
                        res.Message = fe.Message;
                        return res;
                    }

                    // Index 7 (bit 0) is PA1 and index 6 (bit 1) is PA2.
                    if (int.Parse(status.Substring(7, 1)) == 1)
                    {
                        res.Pa1Actived = RFSwitch.ON;
                    }
                    else
                    {
                        res.Pa1Actived = RFSwitch.OFF;
                    }
                    if (int.Parse(status.Substring(6, 1)) == 1)
                    {
                        res.Pa2Actived = RFSwitch.ON;
                    }
                    else
                    {
                        res.Pa2Actived = RFSwitch.OFF;
                    }
                    if (status.Substring(5, 1) == "1")
                    {
                        res.OperationMode = OperationMode.Remote;
                    }
                    else
                    {
                        res.OperationMode = OperationMode.Local;
                    }
                    // When both sweep bits are set, the later check wins and SweepType ends as
                    // PIM_FREQ. When neither is set, SweepType keeps its default.
                    if (status.Substring(4, 1) == "1")
                    {
                        res.SweepType = SweepType.PIM_TIME;
                    }
                    if (status.Substring(3, 1) == "1")
                    {
                        res.SweepType = SweepType.PIM_FREQ;
                    }
                    if (int.Parse(status.Substring(2, 1)) == 1)
                    {
                        res.MeasureSolution = MeasureSolution.REFLECT;
                    }
                    else
                    {
                        res.MeasureSolution = MeasureSolution.TRANS;
                    }
                    // Index 1 selects PIM or VSWR. Index 0, the top bit, is not read.
                    if (status.Substring(1, 1) == "1")
                    {
                        res.MeasureTaskType = FuctionSelector.PIM;
                    }
                    else
                    {
                        res.MeasureTaskType = FuctionSelector.VSWR;
                    }
                    res.Status = true;
                }
            }
            return res;
        }

        private static CmdExecRes DecodeIDNCmd(Command requestCmd, string responseStr)
        {
            IDNCmdExecRes res = new IDNCmdExecRes();
            if (requestCmd.Name == CommandName.GetID)
            {
                res.CmdName = CommandName.GetID;
                res.RespValue = responseStr;

                // Reads fixed columns from the comma fields. The name is characters 0 to 11 of
                // field 1, the serial number runs from character 23 of field 1 to its end, and the
                // firmware is characters 10 to 14 of field 2. A reply with fewer fields or shorter
                // fields makes Substring or the indexer throw.
                string[] arrayCmdParams = responseStr.Split(',');
                res.EquipmentName = arrayCmdParams[1].Substring(0, 12).Trim();
                res.SerialNumber = arrayCmdParams[1].Substring(23).Trim();
                res.FirmwareVersion = arrayCmdParams[2].Substring(10, 5).Trim();
                res.Status = true;
            }
            return res;
        }

        private static CmdExecRes GetSNChar(Command requestCmd, string responseStr)
        {
            CmdExecRes res = new CmdExecRes();
            res.CmdName = requestCmd.Name;
            // Replace removes every "?" in the parameter, leaving the bare address.
            res.Message = requestCmd.Parameter.Replace(Command.QueryCommandPara, "");

            // The last three characters are the decimal character code, so a reply ending ",065"
            // gives "A".
            int charPos = int.Parse(responseStr.Substring(responseStr.Length - 3));

            // A code of 255 gives an empty string rather than a character.
            if (charPos == 255)
            {
                res.RespValue = "";
            }
            else
            {
                res.RespValue = ((char)charPos).ToString();
            }
            res.Status = true;
            return res;
        }

        private static CmdExecRes GetActiveBandIDs(Command requestCmd, string responseStr)
        {
            CmdExecRes res = new CmdExecRes();
            res.Status = true;
            try
            {
                res.CmdName = requestCmd.Name;

                // The last comma field is read as a decimal byte. For example,
                // "RBSWE,125,0,225,005" gives 5, written as "00000101". Index 7 of that string is
                // the lowest bit.
                string s1 = responseStr.Split(',')[responseStr.Split(',').Length - 1];
                res.Message = requestCmd.Parameter.Replace(Command.QueryCommandPara, "");
                res.RespValue = Convert.ToString(int.Parse(s1), 2).PadLeft(8, '0');
            }
            catch (Exception)
            {
                res.Status = false;
                res.Message = "Get active bands error!";
            }
            return res;
        }

        private static CmdExecRes GetEquipmentID(Command requestCmd, string responseStr)
        {
            //RBSWE,8,57,R360-0154,125,0,095,223,31n
            CmdExecRes res = new CmdExecRes();
            res.CmdName = requestCmd.Name;
            res.Message = Protocol.CommandPara.GetDeviceType;

            // The address prefix is removed and the next three digits are read as a decimal byte;
            // only its low three bits are kept. Example: "RBSWE,125,0,095,121" gives 121, which is
            // "01111001" in binary, so the bits are "001" and the model is IM1822.
            string s1 = Convert.ToString(int.Parse(responseStr.Replace("RBSWE,125,0,095,", "").Substring(0, 3)), 2).PadLeft(8, '0').Substring(5, 3);
            res.Status = true;
            switch (s1)
            {
                case "000":
                    res.RespValue = Protocol.DeviceType.IM0710;
                    break;
                case "001":
                    res.RespValue = Protocol.DeviceType.IM1822;
                    break;
                case "010":
                    res.RespValue = Protocol.DeviceType.IM2127;
                    break;
                case "011":
                    res.RespValue = Protocol.DeviceType.IM3436;
                    break;
                case "100":
                    res.RespValue = Protocol.DeviceType.IM0722;
                    break;
                case "110":
                    res.RespValue = Protocol.DeviceType.IM0310;
                    break;
                // The bit patterns "101" and "111", which have no model, end up here.
                default:
                    res.Status = false;
                    res.Message = "Invalid device type!";

                    break;
            }
            return res;
        }
        #endregion

        #region Add Encode
        /// <summary>
        /// Formart the command to device acceptable format
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string Encode(Command cmd)
        {
            // In C#, += with a null string treats it as empty, so an SACmd starts directly with
            // its name.
            string retCmd = null;//initialize to null.
            if (cmd.CmdType != CommandType.SACmd)
            {
                retCmd += Command.Prefix;
            }

            switch (cmd.Name)
            {
                case Protocol.CommandName.SetFrequencyF1:
                case Protocol.CommandName.SetFrequencyF2:
                case Protocol.CommandName.SetStartFrequencyF1:
                case Protocol.CommandName.SetStartFrequencyF2:
                case Protocol.CommandName.SetStopFrequencyF1:
                case Protocol.CommandName.SetStopFrequencyF2:
                case Protocol.CommandName.SetFrequencyStep:
                case Protocol.CommandName.SetPowerF1:
                case Protocol.CommandName.SetPowerF2:
                case Protocol.CommandName.SetALC:
                    retCmd += cmd.Name;
                    // Dots are removed from the parameters of these numeric setters, so "SFA" with
                    // "935.5" is sent as "#SFA9355\r\n".
                    retCmd += cmd.Parameter.Replace(".", "");
                    break;

                default:
                    // All other names, EEPROM reads included, join name and parameter exactly as
                    // given.
                    retCmd = retCmd + cmd.Name + cmd.Parameter;
                    break;
            }

            // CRLF is appended for every command type, SACmd included.
            retCmd += Command.Postfix;
            return retCmd;
        }

        /// <summary>
        /// Encode active band list to string list
        /// </summary>
        public static List<string> EncodeActiveBand(string deviceType, List<string> activeBands)
        {
            //Set active bands
            var bands = SetupManager.sm.DevCfg.EquipmentBands.Single(x => x.EquipmentName == deviceType).Bands;

            // The band list comes from the single configuration whose EquipmentName equals
            // deviceType; Single throws unless exactly one matches. Likewise, each name in
            // activeBands must match exactly one band.
            List<string> retValue = new List<string>();

            // Sixteen characters, where index i stands for band ID i. A band ID above 15, other
            // than 128, makes Remove throw.
            string activeBandBit = "0000000000000000";

            foreach (var item in activeBands)
            {
                int index = int.Parse(bands.Single(x => x.Name == item).ID);
                // An ID of 128 sets no bit. A name listed twice just sets the same bit again.
                if (index != 128)
                {
                    activeBandBit = activeBandBit.Remove(index, 1).Insert(index, "1");
                }
            }

            // After reversing, band 15 is the first character and band 0 the last, so each half
            // reads as a binary number with lower bands in lower bits.
            activeBandBit = string.Join("", activeBandBit.Reverse());

            // Example: bands 0 and 9 give "1000000001000000", which reverses to
            // "0000001000000001". This first half, "00000010", is 2 and becomes "002".
            retValue.Add(Convert.ToInt32(activeBandBit.Substring(0, 8), 2).ToString().PadLeft(3, '0'));

            // In the same example, the second half, "00000001", is 1 and becomes "001". This half
            // holds bands 0 to 7.
            retValue.Add(Convert.ToInt32(activeBandBit.Substring(8), 2).ToString().PadLeft(3, '0'));

            // Reversing the list puts the byte for bands 0 to 7 first and the byte for bands 8 to
            // 15 second, so the example returns ["001", "002"].
            retValue.Reverse();

            return retValue;
        }

        /// <summary>
        /// Generate equipment status that active band and other some status.
        /// </summary>
        /// <returns></returns>
        public static string EncodeStates(string deviceType)
        {
            //Generate State.
            /*
             Bit0 -> MeasureType (0 -> VSWR, 1 -> PIM)//在上面发命令的时候已经做了运行模式的决定,传2999便是VSWR,其他参数便是PIM模式
             Bit1 -> MeasureSolution (0 -> TRANS, 1 -> REFLECT)
             Bit2 -> SweepType (TIME or FREQ, 1 -> PIM-FIXED FREQ * (1~3000),0 -> PIM-FIXED TIME * (0~399.9))
             Bit3 -> OperationMode (for Power Amplifier, 0 -> Local, 1 -> Remote)
             Bit4 -> PA1
             Bit5 -> PA2
             Bit6-8 -> EquipmentType
             */

            string state = "01111";//Set defalut value
            // The three-bit model code uses the same table as GetEquipmentID. It fills the low
            // bits after the fixed "01111". A model with no case leaves it empty.
            string deviceCode = "";
            switch (deviceType)
            {
                case Protocol.DeviceType.IM0710:
                    deviceCode = "000";
                    break;
                case Protocol.DeviceType.IM1822:
                    deviceCode = "001";
                    break;
                case Protocol.DeviceType.IM2127:
                    deviceCode = "010";
                    break;
                case Protocol.DeviceType.IM3436:
                    deviceCode = "011";
                    break;
                case Protocol.DeviceType.IM0722:
                    deviceCode = "100";
                    break;
                case Protocol.DeviceType.IM0310:
                    deviceCode = "110";
                    break;
            }
            string stateBit = state + deviceCode;
            // Example: IM1822 gives "01111001", which is 121 and becomes "121". IM0310 gives
            // "01111110", which is 126. A model with no case gives "01111", which is 15 and is
            // padded to "015".
            string stateStr = Convert.ToInt32(stateBit, 2).ToString();
            return stateStr.PadLeft(3, '0');
        }
        #endregion
    }
}
