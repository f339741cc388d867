/*
 * Prepares the PIM analysers in the device pool for use by queuing and sending a fixed set of
 * initialization commands. The constructor connects every non-SA device and subscribes OnReceived
 * to devices without a handler. Load then queues the command sequence into the shared cmdList,
 * either for each non-SA device or only for the user-selected port. Run calls ExecuteCommand until
 * cmdList is empty, appends band-order and port commands once, then reports completion through
 * TaskDone.
 */
namespace OBTAFEN.Platform.TaskEngine
{
    #region NameSpace Reference
    using System;
    using System.Collections.Generic;
    using OBTAFEN.Platform.Classes;
    using OBTAFEN.Platform.Comm;
    #endregion

    /// <summary>
    /// Test initialize Class.
    /// </summary>
    internal class Initialize : Task
    {
        /// <summary>
        /// Intialize a new instance of initialize class.
        /// </summary>
        /// <param name="comPort">Device com port .</param>
        public Initialize(string comPort)
        {
            // The task type is set first so that the result object built by the base class carries
            // the same type.
            this.Type = TaskType.Initialize;
            this.taskExecRes.TaskType = this.Type;
            
            // SA devices are not connected here, but they are still given the OnReceived handler
            // when they have none.
            foreach (OBTAFEN.Platform.Comm.Communication device in DevicePool.Devices.Values)
            {
                if (device.DevCateGory != DeviceCategory.SA)
                {
                    device.Connect();
                }

                // OnReceived is added only when ReceivedEventIsNull is true, so a device that
                // already has a subscriber does not get this task's handler as well.
                if (device.ReceivedEventIsNull())
                {
                    device.Received += new Communication.ReceivedEventHandler(this.OnReceived);
                }
            }
        }

        /// <summary>
        /// Nothing to be prepared.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Intialize the command.
        /// </summary>
        public override void Load()
        {
            // An empty or null ComPortFromUserInit means every non-SA device is initialized;
            // otherwise only the device stored under that port key is used.
            if (String.IsNullOrEmpty(this.devConfig.ComPortFromUserInit))
            {
                foreach (OBTAFEN.Platform.Comm.Communication device in DevicePool.Devices.Values)
                {
                    if (device.DevCateGory != DeviceCategory.SA)
                    {
                        this.GenerateInitializeCommand(device);
                    }
                }
            }
            else
            {
                this.GenerateInitializeCommand(DevicePool.Devices[this.devConfig.ComPortFromUserInit]);
            }
        }

        /// <summary>
        /// Queues one device's whole initialization sequence in a fixed order: status, reset,
        /// identity and revision queries, then port, measurement mode, register queries and the
        /// RECUT control.
        /// </summary>
        private void GenerateInitializeCommand(Communication sendComm)
        {
            this.AddCommand("SST", "?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm);
            this.AddCommand("SR", string.Empty, BackwardAdapter.Protocols.Protocol.CommandType.Control, false, sendComm);
            this.AddCommand("IDN", "?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm);   // for E4431B get identify info.
            this.AddCommand("RBSRE", ",125,0,095?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm);
            this.AddCommand("SAB", "?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm); // get sub revision.
            this.AddCommand("SPA", "0", BackwardAdapter.Protocols.Protocol.CommandType.Control, true, sendComm); // Set Port
            this.AddCommand("SPB", "0", BackwardAdapter.Protocols.Protocol.CommandType.Control, true, sendComm); // Set Port

            // ref solution is default state. 
            this.devConfig.MeasureSolution = EquipCatalogTR.getSolutionFrom(this.devConfig.EquipCatalog, this.devConfig.MeasureSolution , this.devConfig.IsMSweep);

            // MeasureSolution has just been recomputed from EquipCatalog and IsMSweep, so this
            // branch tests the derived value; any result other than TRANS queues SMREF.
            if (this.devConfig.MeasureSolution == MeasureSolution.TRANS)
            {
                this.AddCommand("SMTRA", string.Empty, OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Control, true, sendComm); // set Trans
            }
            else
            {
                this.AddCommand("SMREF", string.Empty, OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Control, true, sendComm); // set Ref
            }

            // Queues eleven register queries, with parameters running from ",125,0,200?" to
            // ",125,0,210?".
            for (int i = 200; i <= 210; i++) //Set power unit = dBm
            {
                this.AddCommand("RBSRE", ",125,0," + i + "?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm);
            }

            this.AddCommand("RBSRE", ",125,0,225?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm); // ALC & Attenuation Synchronization
            this.AddCommand("RBSRE", ",125,0,224?", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Query, true, sendComm); // Level Differential :used for step attenuator.

            // Both branches send RECUT with "1"; they differ only in the fourth AddCommand
            // argument, which is false for dBm and true for any other power unit.
            if (this.devConfig.PowerUnit == PowerUnits.dBm)
            {
                this.AddCommand("RECUT", "1", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Control, false, sendComm); // Do not check gpib status when write command for E4446A.
            }
            else
            {
                this.AddCommand("RECUT", "1", OBTAFEN.Platform.BackwardAdapter.Protocols.Protocol.CommandType.Control, true, sendComm);
            }
        }

        /// <summary>
        /// Send the command to device.
        /// </summary>
        public override void Run()
        {
            // Keeps the band-order and port commands from being queued more than once during this
            // run.
            bool tailCommandsAdded = false;
            while (this.IsStopping() == false)
            {
                // The extra commands are queued when exactly one command is still waiting, and
                // never when IsMSweep is set.
                if (cmdList.Count == 1 && tailCommandsAdded == false && this.devConfig.IsMSweep == false)
                {
                    tailCommandsAdded = true;
                    List<OBTAFEN.Platform.Comm.Communication> listDevice = new List<Communication>();

                    // A user-selected port limits this step to that one device; otherwise every
                    // PIM analyser (not the SA) takes part.
                    if (!string.IsNullOrEmpty(this.devConfig.ComPortFromUserInit))
                        listDevice.Add(DevicePool.Devices[this.devConfig.ComPortFromUserInit]);
                    else
                        foreach (OBTAFEN.Platform.Comm.Communication device in DevicePool.Devices.Values)
                        {
                            if (device.DevCateGory != DeviceCategory.SA)
                                listDevice.Add(device);
                        }
                    #region Select BandwidthWithOrder,Must Be Firt Command
                    string workOrder;
                    foreach (Communication device in listDevice)
                    {
                        // Uses the configured PIMOrder when the setup manager reports that F1Band
                        // supports it; otherwise it uses that band's default order. For example,
                        // an unsupported order gives GetDefaultOrder(F1Band) as an integer string.
                        if (sm.CheckBandSupportOrder(devConfig.F1Band, devConfig.PIMOrder))
                            workOrder = ((int)devConfig.PIMOrder).ToString();
                        else
                            workOrder = ((int)sm.GetDefaultOrder(devConfig.F1Band)).ToString();
                        this.AddCommand("USEID", workOrder, BackwardAdapter.Protocols.Protocol.CommandType.Control, true, device);
                        // SSTYPE is queued only for devices that have an address and whose device
                        // info marks them as PPL devices.
                        if (!string.IsNullOrEmpty(device.Address))
                        {
                            if (devConfig.GetDeviceInfo(device.Address).IsPPLDevice)
                                this.AddCommand("SSTYPE", ((int)this.devConfig.SweepType).ToString(), BackwardAdapter.Protocols.Protocol.CommandType.Control, true, device); // MSweep with PPL Analyzer                         
                        }
                    }
                    #endregion

                    #region SA Port Extension
                    // Only the first listed device has its RFPorts cleared, and it is also the
                    // only device that receives the PORT commands.
                    if (listDevice.Count > 0)
                        this.devConfig.GetDeviceInfo(listDevice[0].Address).RFPorts.Clear();
                    // With multiple ports enabled, sixteen PORT commands are queued, for ports 1
                    // to 16 in order.
                    if (this.appConfig.IsMultiplePorts == true)
                    {
                        for (int port = 1; port <= 16; port++)
                        {
                            this.AddCommand("PORT", port.ToString(), BackwardAdapter.Protocols.Protocol.CommandType.Control, false, listDevice[0]);
                        }
                    }
                    #endregion
                }

                if (this.cmdList.Count > 0)
                {
                    this.ExecuteCommand(true);
                }
                else
                {
                    // An empty cmdList ends the task: the task is stopped before a fresh success
                    // result is built and passed to TaskDone.
                    this.Stop();

                    TaskExecRes result = new TaskExecRes();
                    result.Status = true;
                    result.TaskType = TaskType.Initialize;
                    result.Message = "Initialize complete.";
                    result.TaskState = TaskState.None;
                    this.TaskDone(result);
                    // Every PIM analyser in the pool (not the SA) is marked initialized, even when
                    // only the user-selected port was initialized.
                    foreach (OBTAFEN.Platform.Comm.Communication device in DevicePool.Devices.Values)
                    {
                        if (device.DevCateGory != DeviceCategory.SA)
                            DevicePool.GetPIMDevice(device.Address).HaveInitialize = true;
                    }
                    // Returns right after completion is reported, so the loop does not check
                    // IsStopping again.
                    return;
                }
            }
        }
    }
}
