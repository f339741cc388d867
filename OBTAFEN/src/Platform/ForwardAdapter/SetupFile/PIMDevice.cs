using OBTAFEN.Platform.Classes;
using System.Collections.Generic;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal partial class SetupManager
    {
        /// <summary>
        /// What is known of one instrument at an address: its category, what it reports about
        /// itself (UpdateSetup fills it from the replies) and whether it is free. The strings stay
        /// null until the instrument reports them, so that UpdateSetup keeps the configured values
        /// meanwhile.
        /// </summary>
        internal class PIMDevice
        {
            public PIMDevice()
            {
                Available = true;
                RFPorts = new List<string>();
                ActiveBands = new List<char>();
            }

            public PIMDevice(string address, DeviceCategory deviceCategory)
                : this()
            {
                Address = address;
                DeviceCategory = deviceCategory;
            }

            /// <summary>
            /// "COMn" or "ip:port".
            /// </summary>
            public string Address { get; set; }
            public DeviceCategory DeviceCategory { get; set; }

            /// <summary>
            /// Free for a task; a new device is.
            /// </summary>
            public bool Available { get; set; }
            public bool HaveInitialize { get; set; }

            /// <summary>
            /// The identity reply names a PPL unit, which takes sweep commands of its own (SSTYPE).
            /// </summary>
            public bool IsPPLDevice { get; set; }
            public string DeviceName { get; set; }
            public string DeviceType { get; set; }
            public string SerialNo { get; set; }
            public string Firmware { get; set; }

            /// <summary>
            /// The RF ports the instrument accepted when initialisation asked for them (PORT n).
            /// </summary>
            public List<string> RFPorts { get; private set; }

            /// <summary>
            /// The band the instrument is set to.
            /// </summary>
            public string Band { get; set; }

            /// <summary>
            /// One character a band ID, '1' for a band the instrument has active.
            /// </summary>
            public List<char> ActiveBands { get; private set; }
            public PIMOrder PimOrder { get; set; }
            public MeasureSolution MeasureSolution { get; set; }
            public SweepType SweepType { get; set; }
            public PowerUnits PowerUnit { get; set; }
            public RFSwitch Pa1Actived { get; set; }
            public RFSwitch Pa2Actived { get; set; }
            public OperationMode OpeartionMode { get; set; }
            public FuctionSelector FuctionSelector { get; set; }
        }
    }
}
