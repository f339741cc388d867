using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using System.Collections.Generic;

namespace OBTAFEN.Platform.VDevices
{
    /// <summary>
    /// A simulated PIM analyser on a pair of virtual serial ports: the simulator answers on
    /// VPort1, the program reaches it on VPort2. The work is done by VDeviceController.
    /// </summary>
    class VDevice
    {
        /// <summary>
        /// The configured virtual devices. LoadCfg refills this one list, which others keep
        /// references to.
        /// </summary>
        public static List<VDevice> vDevices = new List<VDevice>();

        public VDevice()
        {
            FIM = new Range();
            ActiveBands = new List<string>();
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public string SerialNo { get; set; }

        public string EquipmentName { get; set; }

        /// <summary>
        /// The equipment type simulated (an EquipmentBands name).
        /// </summary>
        public string PIMDevice { get; set; }

        public string VPort1 { get; set; }

        public string VPort2 { get; set; }

        public bool IsAutoStart { get; set; }

        public bool IsOpen { get; set; }

        /// <summary>
        /// The range of the simulated IM level, in tenths of dB.
        /// </summary>
        public Range FIM { get; set; }

        public List<string> ActiveBands { get; set; }

        public static void LoadCfg()
        {
            vDevices.Clear();
            vDevices.AddRange(VDeviceController.GetVDeviceController().LoadVDevicesCfg());
        }

        /// <summary>
        /// Creates the port pair and saves the device.
        /// </summary>
        public bool Create()
        {
            return VDeviceController.GetVDeviceController().CreatePairVDevice(this);
        }

        /// <summary>
        /// Saves the device's settings, keeping its port pair.
        /// </summary>
        public void Update()
        {
            VDeviceController.GetVDeviceController().UpdateVDevice(this);
        }

        /// <summary>
        /// Deletes the port pair and the saved device.
        /// </summary>
        public bool Remove()
        {
            return VDeviceController.GetVDeviceController().DeleteVDevice(VPort1);
        }

        /// <summary>
        /// Starts answering on VPort1.
        /// </summary>
        public bool Start()
        {
            return VDeviceController.GetVDeviceController().StartVDevice(VPort1);
        }

        public bool Stop()
        {
            return VDeviceController.GetVDeviceController().StopVDevice(VPort1);
        }

        public override string ToString()
        {
            return Name + ", " + PIMDevice + ", " + VPort1 + "<->" + VPort2 + ", " + Description;
        }
    }
}
