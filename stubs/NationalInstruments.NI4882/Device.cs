// Stand-in for National Instruments' NI-488.2 .NET driver (NationalInstruments.NI4882.Device),
// which is a device driver that cannot be had here. There is no GPIB hardware on this machine, so
// no instrument ever listens: every bus operation reports that, as the real driver does on a bus
// with no listeners (error ENOL), and the callers take their "instrument not found" path.
using System;

namespace NationalInstruments.NI4882
{
    /// <summary>
    /// An instrument on the GPIB, addressed by board number, primary and secondary address.
    /// </summary>
    public class Device : IDisposable
    {
        private bool disposed;

        public Device(int boardNumber, byte primaryAddress, byte secondaryAddress)
        {
            BoardNumber = boardNumber;
            PrimaryAddress = primaryAddress;
            SecondaryAddress = secondaryAddress;
        }

        public int BoardNumber { get; private set; }

        public byte PrimaryAddress { get; private set; }

        public byte SecondaryAddress { get; private set; }

        /// <summary>
        /// Selected device clear.
        /// </summary>
        public void Clear()
        {
            throw NoListener();
        }

        public void Write(string data)
        {
            throw NoListener();
        }

        public string ReadString()
        {
            throw NoListener();
        }

        public void Dispose()
        {
            disposed = true;
        }

        private Exception NoListener()
        {
            if (disposed)
                return new ObjectDisposedException(GetType().Name);
            return new GpibException(string.Format("No listeners on the GPIB: no instrument answers at {0}:{1}:{2} (ENOL).",
                BoardNumber, PrimaryAddress, SecondaryAddress));
        }
    }
}
