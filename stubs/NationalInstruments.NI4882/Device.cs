// Stand-in for National Instruments' NI-488.2 .NET driver (NationalInstruments.NI4882.Device),
// a device driver that Linux and Mono do not have. Without it no GPIB bus is reached, so no
// instrument ever listens: every bus operation reports that, as the real driver does on a bus
// with no listeners (error ENOL), and the callers take their "instrument not found" path.
using System;

namespace NationalInstruments.NI4882
{
    /// <summary>
    /// An instrument on the GPIB, addressed by board number, primary and secondary address.
    /// </summary>
    public class Device : IDisposable
    {
        private readonly int boardNumber;
        private readonly byte primaryAddress, secondaryAddress;
        private bool disposed;

        public Device(int boardNumber, byte primaryAddress, byte secondaryAddress)
        {
            this.boardNumber = boardNumber;
            this.primaryAddress = primaryAddress;
            this.secondaryAddress = secondaryAddress;
        }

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
                boardNumber, primaryAddress, secondaryAddress));
        }
    }
}
