/*
 * Finds which serial and socket addresses have a responding device and records them in the device
 * pool. Run calls ScanDevicePorts. It builds a candidate list from the OS port names minus virtual
 * COM ports, or from paired virtual devices in virtual mode, and adds configured NoDevice and
 * PPLSocket addresses. It then probes each address through TouchDevice. Both methods share the
 * inherited cmdList, cmdExecRes and isOK state: AddCommand queues a command and ExecuteCommand
 * drains the queue before any result is read. Responding addresses are added to DevicePool and
 * silent ones removed, and the joined "address:name" list is reported through TouchSucced.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.VDevices;

namespace OBTAFEN.Platform.TaskEngine
{    
    internal class ScanDevice : Task
    {      
        public ScanDevice()
        {
            Type = TaskType.ScanDevice;
        }

        public override void Prepare()
        {
        }    

        public override void Load()
        {
            // Queues the same query that TouchDevice uses as its probe, here against f1Comm. The
            // scan calls Load again after each registered device, so this command is back in the
            // queue when the scan ends.
            AddCommand("RBSRE", ",125,0,095?", BackwardAdapter.Protocols.Protocol.CommandType.Query, false, f1Comm);
        }

        public override void Run()
        {
            ScanDevicePorts();
        }

        /// <summary>
        /// Keeps the first occurrence of each string in its original order, e.g.
        /// {"COM3","COM1","COM3"} gives {"COM3","COM1"}.
        /// </summary>
        private List<string> RemoveDuplicationItem(string[] values)
        {
            List<string> existItem = new List<string>();
            for (int i = 0; i < values.Length; i++)
            {
                if (existItem.IndexOf(values[i]) == -1)
                {
                    existItem.Add(values[i]);
                }
            }
            return existItem;
        }
        
        /// <summary>
        /// Scan all ports to find connected devices.
        /// </summary>
        private void ScanDevicePorts()
        {
            this.devConfig.ComPortFromUserInit = null;
            List<string> devConfiguration = new List<string>();            
            string[] values = System.IO.Ports.SerialPort.GetPortNames();
            List<string> existedCom = new List<string>();
            
            if (!devConfig.IsRunInVDevice)
            {
                // Outside virtual mode, the candidates are the OS port names with every virtual
                // COM port from VDeviceController removed. The PPL device config is loaded here,
                // so DevicesInfo reflects it before the loop below reads it.
                existedCom = new List<string>(values).Except(VDeviceController.ListAllVCOM()).ToList();
                SetupManager.sm.LoadPPLDeviceConfig();
            }
            else
            {
              existedCom= VDeviceController.ListPairDevices();
            }

            // Duplicates are removed so that no address is probed twice.
            existedCom = this.RemoveDuplicationItem(existedCom.ToArray());
            
            string deviceName = string.Empty;

            // The SA entry is added to the pool whatever the probes find: over GBIP when
            // CurrentSAName is HPGBIP, otherwise over TCP.
            Communication sa;
            if (devConfig.CurrentSAName == SAName.HPGBIP)
                sa = new GBIPCommunication();
            else
                sa = new TCPCommunication();
            sa.DevCateGory = DeviceCategory.SA;
            DevicePool.Add("SA", sa);

            // Configured addresses missing from the candidates are still probed if their category
            // is NoDevice, or PPLSocket outside virtual mode. Socket addresses enter the scan only
            // this way, because GetPortNames lists serial ports.
            foreach (var v in devConfig.DevicesInfo.Values)
            {
                if (!existedCom.Contains(v.Address))
                {
                    if (v.DeviceCategory == DeviceCategory.NoDevice ||
                        (v.DeviceCategory == DeviceCategory.PPLSocket && !devConfig.IsRunInVDevice))                        
                            existedCom.Add(v.Address);                    
                }
            }

            // An existing receiveDevice is closed before any probe opens a port.
            if (receiveDevice != null)
            {
                receiveDevice.Close();
            }

            foreach (string comPort in existedCom)
            {
                if (DevicePool.COMs.Contains(comPort))
                {
                    // Pooled addresses marked unavailable in DevicesInfo are skipped without a
                    // probe.
                    if (!devConfig.DevicesInfo[comPort].Available)
                        continue;
                    // Outside virtual mode, a pooled non-SA TCP device has its socket closed and
                    // its pool entry removed, so the probe below opens a fresh connection. The
                    // address is re-entered in DevicesInfo as PPLSocket.
                    if (DevicePool.Devices[comPort] != null && DevicePool.Devices[comPort] is TCPCommunication && DevicePool.Devices[comPort].DevCateGory != DeviceCategory.SA && !devConfig.IsRunInVDevice)
                    {
                        (DevicePool.Devices[comPort] as TCPCommunication).CloseSocket();

                        DevicePool.Remove(comPort);
                        devConfig.DevicesInfo.Add(comPort, new SetupManager.PIMDevice(comPort, DeviceCategory.PPLSocket));
                    }
                }

                Communication newDevice;
                // The transport depends on the address text: any address containing "COM" is
                // treated as serial, every other address as TCP.
                if (comPort.Contains("COM"))
                    newDevice = new COMCommunication();
                else
                    newDevice = new TCPCommunication();

                newDevice.Address = comPort;

                // OnReceived is attached only when no handler is set. It is detached again after a
                // successful probe.
                if (newDevice != null && newDevice.ReceivedEventIsNull())
                {
                    newDevice.Received += new Communication.ReceivedEventHandler(OnReceived);
                }
                
                // On success, deviceName holds the probe's response value, which a configured name
                // may replace further down.
                if (TouchDevice(comPort, newDevice, out deviceName))
                {
                   
                        try
                        {
                            if (comPort.Contains("COM"))
                            {
                                newDevice.DevCateGory = DeviceCategory.WELTEZO;
                            }
                            else
                            {
                                newDevice.DevCateGory = DeviceCategory.PPLSocket;
                            }

                                // cmdExecRes still holds the probe result. A "VDEVICE" message
                                // marks a virtual device, which is skipped unless the scan runs in
                                // virtual mode; the finally block still closes it.
                                if (cmdExecRes.Message == "VDEVICE")
                                {
                                    newDevice.IsVituralDevice = true;
                                    if (!devConfig.IsRunInVDevice)
                                        continue;
                                }
                                else
                                    newDevice.IsVituralDevice = false;


                           
                                newDevice.Address = comPort;
                                DevicePool.Add(comPort, newDevice);

                                // The queue is cleared so leftover commands do not run against the
                                // newly connected device.
                                cmdList.Clear();
                                newDevice.Connect();
                                if (comPort.Contains("COM"))
                                {
                                    // Serial devices get eleven extra queries, indices 211 to 221,
                                    // and the loop drains them before the device info is read.
                                    for (int commandIndex = 211; commandIndex <= 221; commandIndex++)
                                    {
                                        AddCommand("RBSRE", ",125,0," + commandIndex.ToString() + "?", BackwardAdapter.Protocols.Protocol.CommandType.Query, false, newDevice);
                                    }
                                    while (cmdList.Count > 0)
                                    {
                                        ExecuteCommand(true);
                                    }
                                }

                                var dev = devConfig.GetDeviceInfo(newDevice.Address);
                                // A configured DeviceName takes priority, then DeviceType. If the
                                // chosen value is empty or whitespace, the probe's response stays
                                // as the name.
                                string devName = dev.DeviceName ?? dev.DeviceType;
                                if (devName != null && devName.Trim().Length > 0)
                                {
                                    deviceName = devName;
                                }

                                // Entries take the form "COM3:name" and make up the task result.
                                devConfiguration.Add(comPort + ":" + deviceName); 
                                this.Load();
                            
                        }
                        catch (Exception ex)
                        {
                            // If the failure comes after the device was added to the pool above,
                            // the device stays in the pool.
                            log.Error(ex.StackTrace);
                        }
                        finally
                        {
                            // The device is closed whether or not registration succeeded; the pool
                            // keeps the closed instance.
                            newDevice.Close(); 
                        }

                        if (newDevice != null)
                        {
                            newDevice.Received -= new Communication.ReceivedEventHandler(OnReceived);
                        }
                  
                }
                else
                {
                    // An address with no response is removed from the pool so no stale entry
                    // remains.
                    DevicePool.Remove(comPort);      
                }
            }
            // Update the Device Pool
            DevicePool.Update();

             // The message is always "nothing". Result holds the comma-joined list, e.g.
             // "COM3:A,COM5:B", or an empty string when no device responded.
             TouchSucced("nothing", string.Join(",", devConfiguration));
        }

        /// <summary>
        /// Send command to the port to check if a device exists.
        /// </summary>
        /// <param name="comPort">Current COM port to be touch.</param>
        /// <returns>Succeed: True, Failed: False.</returns>
        private bool TouchDevice(string comPort, Communication touchDevice, out string deviceName)
        {
            bool flag = false;
            // deviceName stays empty and flag stays false on any failure.
            deviceName = "";
          
            try
            {
                // A serial port is closed first, so Connect opens it afresh.
                if (comPort.Contains("COM"))
                    touchDevice.Close();

                touchDevice.Address = comPort;
                touchDevice.Connect();

                cmdList.Clear();
                // A single query is queued and drained at once; success needs both isOK and
                // cmdExecRes.Status.
                AddCommand("RBSRE", ",125,0,095?", BackwardAdapter.Protocols.Protocol.CommandType.Query, false, touchDevice);
                
                while (cmdList.Count > 0)
                {
                    ExecuteCommand(true);
                }              

                if (this.isOK && cmdExecRes.Status)
                {
                    deviceName = cmdExecRes.RespValue;
                    flag = true;
                }
            }
            catch (System.ArgumentOutOfRangeException ex)
            {
                // Every catch below behaves the same way: it logs the address with the stack trace
                // and returns false.
                log.Error(comPort + " " + ex.StackTrace);
                flag = false;
            }
            catch (System.IO.IOException ioEx)
            {
                log.Error(comPort + " " + ioEx.StackTrace);
                flag = false;
            }
            catch (System.UnauthorizedAccessException uaEx)
            {
                log.Error(comPort + " " + uaEx.StackTrace);
                flag = false;
            }
            catch (System.ArgumentException aEx)
            {
                log.Error(comPort + " " + aEx.StackTrace);
                flag = false;
            }
            catch (Exception ex)
            {
                log.Error(comPort + " " + ex.StackTrace);
                flag = false;
            }
            finally
            {
               // The probe always closes its connection, so the caller connects again before
               // registering the device.
               touchDevice.Close();
            }
            return flag;
        }

        /// <summary>
        /// 给上层发送任务完成消息
        /// </summary>
        /// <param name="message">完成消息</param>
        /// <param name="portNames">返回值</param>
        private void TouchSucced(string message, string portNames)
        {
            // 填充返回执行结果
            taskExecRes.Status = true;
            // Fills the shared taskExecRes, and TaskDone then passes it upward.
            taskExecRes.TaskType = Type;
            taskExecRes.Message = message;
            taskExecRes.Result = portNames;

            TaskDone(taskExecRes);
        }      
    }    
}
