/*
 * Describes one session by its name, port name, parameter strings and flags. A monitor groups
 * sessions together with a busy flag, a stop flag, a remaining-task count, an optional socket and
 * a tag. Each session keeps its own parameter list, so copying one session into another replaces
 * the list's contents rather than sharing the list.
 */
using System.Net.Sockets;
using System.Collections.Generic;

namespace IPIM
{
    public class PIMSession
    {
        public string Name;
        public List<string> Paras;
        public IPIMTaskStopper Stopper;
        public string PortName;
        public int ID;

        public bool IsInit;
        
        private bool isMSweep = false;

        public bool IsMSweep { get => isMSweep; set => isMSweep = value; }

        public PIMSession(string name, string portName, bool isInit, bool isMSweep, List<string> paras)
        {
            this.Name = name;
            this.Stopper = null;
            this.PortName = portName;
            this.IsMSweep = isMSweep;
            // Uses a fresh list, so later changes to the caller's list do not reach this session;
            // null paras leaves it empty.
            this.Paras = new List<string>();
            // The ID is taken from the object's hash code once, at construction, and CopyFrom
            // never changes it.
            this.ID = this.GetHashCode();
            this.IsInit = isInit;
            if(paras != null)
                this.Paras.AddRange(paras);
        }

        public PIMSession(string name, string portName, bool isMSweep, List<string> paras) : this(name, portName, false, isMSweep, paras)
        {
        }
        /// <summary>
        /// Copies only Name and the Paras contents; PortName, IsInit, IsMSweep, Stopper and ID keep
        /// their own values, and a null source changes nothing.
        /// </summary>
        public void CopyFrom(PIMSession s)
        {
            if (s != null)
            {
                this.Name = s.Name;
                this.Paras.Clear();
                this.Paras.AddRange(s.Paras);
            }
        }
    }

    public class PIMSessionMonitor
    {
        public bool IsBusy { get; set; }
        public bool isStop;
        public int taskRemain;
        public List<PIMSession> sessions;
        public Socket client;
        public string tag;

        /// <summary>
        /// With no argument, client stays null, the task count is zero and the tag is empty.
        /// </summary>
        public PIMSessionMonitor(Socket client = null)
        {
            this.taskRemain = 0;
            this.isStop = false;
            this.sessions = new List<PIMSession>();
            this.client = client;
            this.tag = "";
        }
    }
}
