/*
 * Turns one device-setup request into protocol commands for a single pooled port connection, then
 * sends them until none are left. A constructor picks the connection from DevicePool, either by
 * the configured F1 port id or by a given port name, and connects it. Load chooses commands from
 * the task type by comparing the pending configuration (setingDevConfig) with the current one
 * (devConfig) and the optional value string. Run then drains cmdList and reports success through
 * TaskDone. If Run starts with an empty list, it reports success without sending anything, so Load
 * must queue commands first.
 */
using System;
using System.Threading.Tasks;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using log4net;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.BackwardAdapter.Protocols;

namespace OBTAFEN.Platform.TaskEngine
{
    class SetupDevice : Task
    {
        /// <summary>
        /// Set only by the second constructor and null otherwise; SetMeasureSolution falls back to
        /// configuration on null, while the unit and PA switch cases compare it against enum names.
        /// </summary>
        private string value;
        public SetupDevice(TaskType taskType)
        {
            this.Type = taskType;
            this.F1Comm = DevicePool.Devices[sm.DevCfg.F1ComPortId];
            this.f1Comm.Connect();
            taskExecRes.TaskType = taskType;
        }
        public SetupDevice(TaskType taskType, string portName, string value)
        {
            this.Type = taskType;
            this.F1Comm = DevicePool.Devices[portName];
            this.f1Comm.Connect();
            taskExecRes.TaskType = taskType;
            this.value = value; 
        }
        public override void Prepare()
        {
            
        }
        public override void Load()
        {
            switch (this.Type)
            {
                case TaskType.SetBand:
                    AddCommand("SAB", sm.GetBandID(setingDevConfig.F1Band,devConfig.F1DeviceType), Protocol.CommandType.Control, true, f1Comm);
                    // A band change also resets the measurement order to the new band's default,
                    // sent as the hash code of GetDefaultOrder's result.
                    if (setingDevConfig.F1Band != devConfig.F1Band)
                    {
                        AddCommand("USEID", sm.GetDefaultOrder(setingDevConfig.F1Band).GetHashCode().ToString(), Protocol.CommandType.Control,true, f1Comm);
                    }
                    break;
                case TaskType.SetOrder:
                    AddCommand("USEID", setingDevConfig.PIMOrder.GetHashCode().ToString(), Protocol.CommandType.Control, true, f1Comm);
                    break;
                case TaskType.SetSweepType:
                    // M2T 0 goes out for every sweep type except PIM_FREQ, while SSTYPE, carrying
                    // the enum's integer value, is sent only to PPL devices.
                    if (setingDevConfig.SweepType != SweepType.PIM_FREQ)
                    {
                        AddCommand("M2T", "0", Protocol.CommandType.Control, true, f1Comm);
                    }
                    if (!devConfig.GetDeviceInfo(f1Comm.Address).IsPPLDevice) { break; }
                    AddCommand("SSTYPE", ((int)setingDevConfig.SweepType).ToString(), Protocol.CommandType.Control, true, f1Comm);
                    break;
                case TaskType.SetMeasureSolution:
                    // Enum.Parse throws on a name MeasureSolution does not define; REFLECT selects
                    // SMREF, and every other solution selects SMTRA.
                    if ((value == null ? setingDevConfig.MeasureSolution : (MeasureSolution)Enum.Parse(typeof(MeasureSolution), value)) == MeasureSolution.REFLECT)
                    {
                        AddCommand("SMREF", "", Protocol.CommandType.Control, true, f1Comm);
                 
                    }
                    else
                    {
                        AddCommand("SMTRA", "", Protocol.CommandType.Control, true, f1Comm);
                      
                    }
                    break;
                case TaskType.KeepAlive:
                    AddCommand("SST", "?", Protocol.CommandType.Query, false, f1Comm);
                    break;
                case TaskType.SetRFPort:
                    
                    AddCommand("PORT", this.setingDevConfig.RFPortID.ToString(), Protocol.CommandType.Control, false, f1Comm);
                    break;
                case TaskType.SetUnit:
                    // RECUT 1 reads dBm (dBc is worked out from it), anything else watts. The window
                    // converts its values only when the unit changes.
                    AddCommand("RECUT", value == PowerUnits.W.ToString() ? "0" : "1", Protocol.CommandType.Control, devConfig.PowerUnit.ToString() != value, f1Comm);
                    break;
                case TaskType.SetPASwitch:
                    // Both amplifiers take the same state; any value other than ON's name, null
                    // included, sends "0".
                    AddCommand("SPA", value == RFSwitch.ON.ToString() ? "1" : "0", Protocol.CommandType.Control, true, f1Comm);
                    AddCommand("SPB", value == RFSwitch.ON.ToString() ? "1" : "0", Protocol.CommandType.Control, true, f1Comm);
                    break;
                case TaskType.SetPA1Switch:
                    AddCommand("SPA", value == RFSwitch.ON.ToString() ? "1" : "0", Protocol.CommandType.Control, true, f1Comm);
                    break;
                case TaskType.SetPA2Switch:
                    AddCommand("SPB", value == RFSwitch.ON.ToString() ? "1" : "0", Protocol.CommandType.Control, true, f1Comm);
                    break;

            }
        }
        public override void Run()
        {
            // The loop leaves only when IsStopping is true or cmdList is empty, so progress
            // depends on ExecuteCommand shrinking the list.
            while (!this.IsStopping())
            {
                if (this.cmdList.Count > 0)
                {
                    ExecuteCommand(true);
                }
                else
                {
                    // The result fields are filled before Stop and TaskDone, so the callback
                    // receives them; a task stopped from outside never reaches this report.
                    taskExecRes.Status = true;
                    taskExecRes.TaskType = this.Type;
                    taskExecRes.Message = string.Format("Task {0} successful.", this.Type.ToString());
                    Stop();
                    this.TaskDone(this.taskExecRes);
                    break;
                }
            }
        }
    }
}
