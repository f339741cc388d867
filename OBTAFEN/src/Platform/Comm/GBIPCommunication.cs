using System;
using NationalInstruments.NI4882;

namespace OBTAFEN.Platform.Comm
{
    /// <summary>
    /// GPIB link to the external spectrum analyser through NI-488.2. The address is
    /// "board:primary:secondary", e.g. "0:18:0". Like TCPCommunication, a write that expects a
    /// reply (HaveSAResponse) raises Received with the analyser's answer, any other write with
    /// "NORESPONSE".
    /// </summary>
    public class GBIPCommunication : Communication
    {
        private string _gpibAddress;
        private Device device;

        public override string Address
        {
            get { return _gpibAddress; }
            set { _gpibAddress = value; }
        }

        /// <summary>
        /// Addresses the instrument and clears it; false when the address is malformed or no
        /// instrument answers.
        /// </summary>
        public override bool Connect()
        {
            if (device != null)
            {
                return true;
            }
            Device dev = OpenDevice(_gpibAddress);
            if (dev == null)
            {
                log.Error("Bad GPIB address: " + _gpibAddress);
                return false;
            }
            try
            {
                dev.Clear();
                device = dev;
                return true;
            }
            catch (GpibException e)
            {
                log.Error(e.Message);
                dev.Dispose();
                return false;
            }
        }

        public override void Close()
        {
            if (device != null)
            {
                device.Dispose();
                device = null;
            }
        }

        /// <summary>
        /// Clears the instrument's input and output buffers (selected device clear).
        /// </summary>
        public override void DiscardBuffer()
        {
            if (device == null)
            {
                return;
            }
            try
            {
                device.Clear();
            }
            catch (GpibException e)
            {
                log.Error(e.Message);
            }
        }

        public override void Write(string value)
        {
            // Commands sent while unconnected are dropped, as TCPCommunication does.
            if (device == null)
            {
                return;
            }
            try
            {
                device.Write(value);
                log.Debug("Send Message : " + value);
                if (HaveSAResponse)
                {
                    OnReceived(_gpibAddress, device.ReadString());
                }
                else
                {
                    OnReceived(_gpibAddress, "NORESPONSE");
                }
            }
            catch (GpibException e)
            {
                log.Error(e.Message);
            }
        }

        /// <summary>
        /// True when an instrument answers at the GPIB address.
        /// </summary>
        public static bool PingInstr(string gpibAddress)
        {
            Device dev = OpenDevice(gpibAddress);
            if (dev == null)
            {
                return false;
            }
            try
            {
                dev.Clear();
                return true;
            }
            catch (GpibException)
            {
                return false;
            }
            finally
            {
                dev.Dispose();
            }
        }

        /// <summary>
        /// The device at "board:primary:secondary", or null when the text is not such an address.
        /// </summary>
        private static Device OpenDevice(string gpibAddress)
        {
            if (string.IsNullOrEmpty(gpibAddress))
            {
                return null;
            }
            string[] parts = gpibAddress.Split(':');
            int board;
            byte primary, secondary;
            if (parts.Length != 3 || !int.TryParse(parts[0], out board)
                || !byte.TryParse(parts[1], out primary) || !byte.TryParse(parts[2], out secondary))
            {
                return null;
            }
            return new Device(board, primary, secondary);
        }
    }
}
