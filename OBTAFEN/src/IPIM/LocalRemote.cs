using System.Windows.Forms;

namespace IPIM
{
    /// <summary>
    /// in order to impliment remote function, there should be two mode to work, 
    /// one is driven by Local ui, the other is driven by remote batch driver
    /// switch the two mode is the main function of this class
    /// </summary>
    public class LocalRemote
    {
        private object locker;
        private readonly int MS;
        private IPIM pimdev;
        private bool fRised;
        private bool fLocal;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="PIMDev">IPIM device</param>
        public LocalRemote(IPIM PIMDev)
        {
            // Timeout passed to WaitInPreempt when taking control remotely.
            this.MS = 1500;
            fLocal = true;
            pimdev = PIMDev;
            locker = new object();
        }

        /// <summary>
        /// if the engine is rised.
        /// </summary>
        public bool Rised
        {
            get
            {
                lock (locker)
                {
                    return fRised;
                }
            }
        }

        /// <summary>
        /// if the system is driven by local ui
        /// </summary>
        public bool Local
        {
            get
            {
                lock (locker)
                {
                    return fLocal;
                }
            }
        }

        public void ToRemote()
        {
            // Calling ToRemote while already remote does nothing, so the preempt wait runs once
            // per switch.
            if (!Local) return; 
            if (pimdev != null)
            {
                // The flags change outside the lock, so readers of Local and Rised may briefly see
                // the old values.
                fLocal = false;
                fRised = true;
                pimdev.WaitInPreempt(MS, true);
            }
        }
        
        public void ToLocal()
        {
            // Rised is raised again only when the device is still busy on return to local use.
            if (Local) return;
            fLocal = true;
            if (pimdev.IsBusy())
            {
                fRised = true;
            }
        }
        
        /// <summary>
        /// return from a preemption.
        /// </summary>
        public void ReturnFromPreempt()
        {
            lock (locker)
            {
                // The flag is cleared under the lock before the device is told to resume.
                if (pimdev != null) fRised = false;
            }
            if(pimdev != null) pimdev.ReturnFromPreempt();
        }
    }
}
