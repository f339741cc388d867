/*
 * Keeps one static registry of instrument connections keyed by address, spread over three
 * collections that must stay in step: the address list, the address-to-connection dictionary, and
 * the device info table in the setup manager's device configuration. Add and Remove change all
 * three together. Clear closes every connection before emptying them. Update drops dictionary and
 * setup entries whose address is no longer in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace OBTAFEN.Platform.Comm
{
    public static class DevicePool
    {
        private static OBTAFENLog log = new OBTAFENLog("DevicePool");
        /// <summary>
        /// Add checks this list, not the dictionary, for duplicates, and Update keeps only the
        /// addresses listed here.
        /// </summary>
        private static List<string> coms;
        private static Dictionary<string, Communication> devices;

        static DevicePool()
        {
            devices = new Dictionary<string, Communication>();
            coms = new List<string>();
        }

        public static List<string> COMs
        {
            get { return coms; }
            set { coms = value; }
        }
        public static Dictionary<string, Communication> Devices
        {
            get { return devices; }
            set { devices = value; }
        }

        /// <summary>
        /// If the dictionary already holds an address that the list lacks, the ArgumentException is
        /// logged and the setup table and list stay unchanged. An existing setup entry is kept as
        /// is.
        /// </summary>
        public static void Add(string address, Communication device)
        {
            try
            {
                if (!coms.Contains(address))
                {
                    devices.Add(address, device);
                    if (!SetupManager.sm.DevCfg.DevicesInfo.ContainsKey(address))
                    {
                        SetupManager.sm.DevCfg.DevicesInfo.Add(address, new SetupManager.PIMDevice(address,device.DevCateGory));
                    }
                    coms.Add(address);
                }
            }
            catch (System.ArgumentException e)
            {
                log.Error(e.StackTrace);
            }
        }

        internal static SetupManager.PIMDevice GetPIMDevice(string portName)
        {
            return SetupManager.sm.DevCfg.DevicesInfo.FirstOrDefault(x => x.Key == portName).Value;
        }

        public static RSAnalyzerSetup GetSADevice(string address)
        {
            return new RSAnalyzerSetup();
        }

        public static void Remove(string portName)
        {
            try
            {   
                // A missing key is not an error for these removes; a null name throws
                // ArgumentNullException, a subclass of ArgumentException, and is logged.
                devices.Remove(portName);
                SetupManager.sm.DevCfg.DevicesInfo.Remove(portName);
                coms.Remove(portName);
            }
            catch (System.ArgumentException e)
            {
                log.Error(e.StackTrace);
            }
        }

        //
        // Summary:
        //     Removes all items from the dictionary.
        public static void Clear()
        {
            foreach (var item in devices.Values)
            {
                // TCPCommunication.Close is empty, so its socket is released by CloseSocket.
                item.Close();
                if(item is TCPCommunication)
                {
                   ( item as TCPCommunication).CloseSocket();
                }
            }

            devices.Clear();
            SetupManager.sm.DevCfg.DevicesInfo.Clear();
            coms.Clear();
        }

        //
        // Summary:
        //     Remove all referenced but unavailable items from the dictionary.
        public static void Update()
        {
            // Keys are copied before removing, since changing a dictionary while enumerating its
            // keys throws. Example: devices hold COM1 and COM3, the list holds COM1, so COM3 goes.
            // Removed connections are not closed.
            foreach (string remove in devices.Keys.ToList().Except(coms).ToList())
            {
                devices.Remove(remove);
            }

            foreach (string remove in SetupManager.sm.DevCfg.DevicesInfo.Keys.ToList().Except(coms).ToList())
            {
                SetupManager.sm.DevCfg.DevicesInfo.Remove(remove);
            }
        }
    }
}
