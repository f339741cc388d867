using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;

namespace OBTAFEN.Platform.Comm
{
    /// <summary>
    /// A link to one instrument (serial, TCP or GPIB). A write is answered through the Received
    /// event, raised once for each complete reply with the link's address.
    /// </summary>
    public abstract class Communication
    {
        public delegate void ReceivedEventHandler(string address, string message);

        public event ReceivedEventHandler Received;

        protected OBTAFENLog log;

        protected Communication()
        {
            log = new OBTAFENLog(this.GetType().Name);
        }

        public abstract string Address { get; set; }

        public DeviceCategory DevCateGory { get; set; }

        /// <summary>
        /// Set before a write to the analyser when the command expects a reply; without it the
        /// write is answered with "NORESPONSE".
        /// </summary>
        public bool HaveSAResponse { get; set; }

        /// <summary>
        /// The device answered as a virtual device ("VDEVICE").
        /// </summary>
        public bool IsVituralDevice { get; set; }

        public abstract bool Connect();

        public abstract void Close();

        public abstract void DiscardBuffer();

        public abstract void Write(string value);

        public bool ReceivedEventIsNull()
        {
            return Received == null;
        }

        protected void OnReceived(string address, string message)
        {
            ReceivedEventHandler handler = Received;
            if (handler != null)
            {
                handler(address, message);
            }
        }
    }
}
