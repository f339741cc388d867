/*
 * Applies each parsed instrument reply to the shared configuration SetupManager.sm.DevCfg.
 * UpdateSetupItem finds the device record for the reply's port and changes that record, the global
 * settings or both, according to the command name. UpdateDeviceConfig then copies the records of
 * the F1 and F2 ports into the configuration's F1/F2 fields. Serial number and device name are
 * built across several RBSRE replies, so those replies must arrive in order.
 */
using OBTAFEN.Apps.Winforms;
using static OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.Utils;
using System.Linq;
using System.Windows.Forms;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    class UpdateSetup
    {
        /// <summary>
        /// Copies an SST reply's status onto one device record, taking the reported task type as
        /// FuctionSelector; the cast throws if the result is not an EquipStatusCmdExecRes.
        /// </summary>
        static void UpdateEquipmentStatus(CmdExecRes cmdExecRes, SetupManager.PIMDevice deviceInfo)
        {
            EquipStatusCmdExecRes cer = (EquipStatusCmdExecRes)cmdExecRes;
            var dev = SetupManager.sm.DevCfg;
            deviceInfo.Pa1Actived= cer.Pa1Actived;
            deviceInfo.Pa2Actived= cer.Pa2Actived;
            deviceInfo.OpeartionMode = cer.OperationMode;
            deviceInfo.SweepType = cer.SweepType;
            deviceInfo.MeasureSolution = cer.MeasureSolution;
            deviceInfo.FuctionSelector = cer.MeasureTaskType;
            
        }
        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="cmdExecRes"></param>
        public static void UpdateSetupItem(CmdExecRes cmdExecRes)
        {
            SetupManager.DevConfig cfg = SetupManager.sm.DevCfg;
            string runVal = cmdExecRes.RespValue;
            // For a port whose name contains "SA", the record is a new PIMDevice that is stored
            // nowhere, so only the global-setting cases take effect.
            SetupManager.PIMDevice deviceInfo= new SetupManager.PIMDevice();
            if(!cmdExecRes.RunPort.Contains("SA"))
            {
                deviceInfo = cfg.GetDeviceInfo(cmdExecRes.RunPort);
            }
            // An unknown port returns here, before UpdateDeviceConfig runs.
            if (deviceInfo == null)
                return;
            
            // SR, SL, M2T and USESA change only global settings; SMREF, SMTRA, USEID and RECUT set
            // both; all other cases change only the device record.
            switch (cmdExecRes.CmdName)
            {
                case "SR":
                    cfg.OpeartionMode = OperationMode.Remote;
                    break;
                case "SL":
                    cfg.OpeartionMode = OperationMode.Local;
                    break;
                case "SAB":
                    deviceInfo.Band = SetupManager.sm.GetBandName(cmdExecRes.RespValue, deviceInfo.DeviceType);
                    break;
                case "SPA":
                     // Any reply but "1", an empty one included, gives RFSwitch 0.
                     deviceInfo.Pa1Actived=(RFSwitch)(runVal == "1" ? 1 : 0);
                    break;
                case "SPB":
                    deviceInfo.Pa2Actived = (RFSwitch)(runVal == "1" ? 1 : 0);
                    break;
                case "SMIM":
                    deviceInfo.FuctionSelector = FuctionSelector.PIM;
                    break;
                case "SMSWR":
                    deviceInfo.FuctionSelector = FuctionSelector.VSWR;
                    break;
                case "SMREF":
                    deviceInfo.MeasureSolution = cfg.MeasureSolution = MeasureSolution.REFLECT;
                    break;
                case "SMTRA":
                    deviceInfo.MeasureSolution = cfg.MeasureSolution = MeasureSolution.TRANS;
                    break;
                case "M2T":
                    // A reply other than "1" leaves the global sweep type unchanged.
                    if (runVal == "1")
                    {
                        cfg.SweepType = SweepType.PIM_TIME;
                    }
                    break;
                case "MSW":
                    deviceInfo.SweepType = SweepType.PIM_FREQ;
                    break;
                case "USESA":
                    cfg.ReceiverPortType = ReceiverPortType.External;
                    break;
                case "USEID":
                    // int.Parse throws on a non-numeric reply, which leaves this method before
                    // UpdateDeviceConfig.
                    cfg.PIMOrder = (PIMOrder)int.Parse(runVal);
                    deviceInfo.PimOrder = (PIMOrder)int.Parse(runVal);
                    break;
                case "RECUT":
                    deviceInfo.PowerUnit = cfg.PowerUnit = runVal == "1" ? PowerUnits.dBm : PowerUnits.W;
                    break;
                case "PORT":
                    // Each RF port the device accepts is listed once, in the order asked.
                    if (!deviceInfo.RFPorts.Contains(runVal))
                        deviceInfo.RFPorts.Add(runVal);
                    break;
                case "IDN":
                    deviceInfo.Firmware = ((IDNCmdExecRes)cmdExecRes).FirmwareVersion;
                    // The PPL flag comes from a marker text in the raw reply, apart from the
                    // parsed firmware; the cast throws if the result is not an IDNCmdExecRes.
                    deviceInfo.IsPPLDevice = cmdExecRes.RespValue.Contains("TormevelPPL");
                    break;
                case "SST":
                    UpdateEquipmentStatus(cmdExecRes, deviceInfo);
                    break;
                case "RBSRE":
                    switch(cmdExecRes.Message)
                    {
                        case ",125,0,095":
                            deviceInfo.DeviceType = cmdExecRes.RespValue;
                            break;
                        case ",125,0,200":
                        case ",125,0,201":
                        case ",125,0,202":
                        case ",125,0,203":
                        case ",125,0,204":
                        case ",125,0,205":
                        case ",125,0,206":
                        case ",125,0,207":
                        case ",125,0,208":
                        case ",125,0,209":
                        case ",125,0,210":
                            // The serial number comes in eleven fragments, codes 200 to 210. Code
                            // 200 clears the value before appending, so a read must start there,
                            // and fragments without a fresh 200 keep extending the old string.
                            if(cmdExecRes.Message== ",125,0,200")
                            {
                                deviceInfo.SerialNo = "";
                                deviceInfo.SerialNo += cmdExecRes.RespValue;
                            }
                            else
                            {
                                deviceInfo.SerialNo += cmdExecRes.RespValue;
                            }
                            break;   
                        case ",125,0,211":
                        case ",125,0,212":
                        case ",125,0,213":
                        case ",125,0,214":
                        case ",125,0,215":
                        case ",125,0,216":
                        case ",125,0,217":
                        case ",125,0,218":
                        case ",125,0,219":
                        case ",125,0,220":
                        case ",125,0,221":
                            // The device name is built the same way from codes 211 to 221, with
                            // 211 starting a new name.
                            if(cmdExecRes.Message== ",125,0,211")
                            {
                                deviceInfo.DeviceName = "";
                                deviceInfo.DeviceName += cmdExecRes.RespValue;
                            }
                            else
                            {
                                deviceInfo.DeviceName += cmdExecRes.RespValue;
                            }
                            break;
                        case ",125,0,225":
                        case ",125,0,224":
                            // Characters are stored reversed, e.g. "110" adds '0','1','1', and are
                            // appended without clearing, so each 224 or 225 reply adds more
                            // entries.
                            var activeBand = cmdExecRes.RespValue.ToCharArray().ToList();
                            activeBand.Reverse();
                            deviceInfo.ActiveBands.AddRange(activeBand);
                            break;
                    }
                    break;
            }
            // Reached for every command name, matched or not.
            UpdateDeviceConfig();
        }

        /// <summary>
        /// Mirrors the F1 and F2 port records into the flat F1/F2 fields of the configuration.
        /// </summary>
        static void UpdateDeviceConfig()
        {
            OBTAFENLog log = new OBTAFENLog("UpdateSetup");
            try
            {
                var setup = SetupManager.sm.DevCfg;
                var d1 = setup.GetDeviceInfo(setup.F1ComPortId);
                var d2 = setup.GetDeviceInfo(setup.F2ComPortId);
                // A null property in a device record keeps the previous F1/F2 value, while an
                // empty string overwrites it.
                setup.F1DeviceName = d1.DeviceName ?? setup.F1DeviceName;
                setup.F2DeviceName = d2.DeviceName ?? setup.F2DeviceName;
                setup.F1DeviceType = d1.DeviceType ?? setup.F1DeviceType;
                setup.F2DeviceType = d2.DeviceType ?? setup.F2DeviceType;
                setup.F1Firmware = d1.Firmware ?? setup.F1Firmware;
                setup.F2Firmware = d2.Firmware ?? setup.F2Firmware;
                setup.F1SerialNo = d1.SerialNo ?? setup.F1SerialNo;
                setup.F2SerialNo = d2.SerialNo ?? setup.F2SerialNo;
                // Amplifier 1 state is read only from the F1 device, and amplifier 2 state only
                // from the F2 device.
                setup.Pa1Actived = d1.Pa1Actived;
                setup.Pa2Actived = d2.Pa2Actived;
                // Bands are left untouched during a multi-sweep.
                if(!setup.IsMSweep)
                {
                    setup.F1Band = d1.Band ?? setup.F1Band;
                    setup.F2Band = d2.Band ?? setup.F2Band;
                }
            }
            catch(System.Exception err)
            {
                // If the lookup returns null for either port, the property access throws; the
                // error is only logged, and fields set before it keep their new values.
                log.Error(err.StackTrace);
            }
        }
    }
}
