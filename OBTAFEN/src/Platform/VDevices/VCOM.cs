using System;
using System.Runtime.InteropServices;

namespace OBTAFEN.Platform.VDevices
{
    /// <summary>
    /// Native entry points of the virtual serial port driver vspdctl.dll, resolved when first
    /// called (as in the installer's VCOM).
    /// </summary>
    public class VCOM
    {
        [DllImport("vspdctl.dll")]
        public static extern bool CreatePair(String comName1, String comName2);

        [DllImport("vspdctl.dll")]
        public static extern bool DeletePair(String comName);

        [DllImport("vspdctl.dll")]
        public static extern bool DeleteAll();
    }
}
