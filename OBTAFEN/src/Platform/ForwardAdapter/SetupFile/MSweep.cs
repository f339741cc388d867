/*
 * Keeps a named list of test assignments and finds one by its band pair, PIM order and measure
 * solution. Each MSweepItem binds that key to the F1 and F2 device comm settings, types and names,
 * and to an RX comm port id. It also carries lists of candidate F1 and F2 match devices. Range is
 * a separate named integer span with no link to the other types here.
 */
using System.Collections.Generic;
using OBTAFEN.Platform.Classes;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal class MSweep
    {
        private string msweepName;
        private List<MSweepItem> msweepItems;

        /// <summary>
        /// Starts with an empty list, so a lookup on a new instance finds nothing and returns null
        /// without throwing.
        /// </summary>
        public MSweep()
        {
            this.msweepItems = new List<MSweepItem>();
        }

        public string MSweepName
        {
            get
            {
                return this.msweepName;
            }
            set
            {
                this.msweepName = value;
            }
        }

        public bool IsReadFromCnfg { get; set; }

        /// <summary>
        /// The setter stores the given list itself, not a copy; assigning null makes GetMSweepItem
        /// return null for every key.
        /// </summary>
        public List<MSweepItem> MSweepItems
        {
            get
            {
                return this.msweepItems;
            }
            set
            {
                this.msweepItems = value;
            }
        }

        /// <summary>
        /// Returns the first item whose band pair name, order and solution all equal the arguments,
        /// or null when none does; if two items share the same key, the earlier one in the list
        /// wins and the later one is never returned.
        /// </summary>
        public MSweepItem GetMSweepItem(string bandPairName, PIMOrder order, MeasureSolution solution)
        {
            if (this.msweepItems == null)
            {
                return null;
            }

            return this.msweepItems.Find(x => x.BandPairName == bandPairName && x.PIMOrder == order && x.MeasureSolution == solution);
        }
    }

    /// <summary>
    /// One row of the test assignment; BandPairName, PIMOrder and MeasureSolution together are its
    /// key for MSweep lookups, and the remaining fields name the devices that serve it.
    /// </summary>
    internal class MSweepItem
    {
        private string _bandPairName;
        private PIMOrder _pimOrder;
        private MeasureSolution _measureSolution;
        private string f1Comm;
        private string f1DeviceType;
        private string f2Comm;        
        private string f2DeviceType;
        private List<F1MatchDevice> f1MatchDevs;
        private List<F2MatchDevice> f2MatchDevs;
        private string rxComPortId;
        private bool _CanDo;

        /// <summary>
        /// Both match-device lists start empty so callers can add to them without a null check.
        /// </summary>
        public MSweepItem()
        {
            this.f1MatchDevs = new List<F1MatchDevice>();
            this.f2MatchDevs = new List<F2MatchDevice>();
        }

        public string BandPairName
        {
            get
            {
                return this._bandPairName;
            }
            set
            {
                this._bandPairName = value;
            }
        }

        public PIMOrder PIMOrder
        {
            get
            {
                return this._pimOrder;
            }
            set
            {
                this._pimOrder = value;
            }
        }

        public MeasureSolution MeasureSolution
        {
            get
            {
                return this._measureSolution;
            }
            set
            {
                this._measureSolution = value;
            }
        }

        public string F1Comm
        {
            get
            {
                return this.f1Comm;
            }
            set
            {
                this.f1Comm = value;
            }
        }

        public string F1DeviceType
        {
            get
            {
                return this.f1DeviceType;
            }
            set
            {
                this.f1DeviceType = value;
            }
        }

        public string F1DeviceName { get; set; }

        public string F2Comm
        {
            get
            {
                return this.f2Comm;
            }
            set
            {
                this.f2Comm = value;
            }
        }

        public string F2DeviceType
        {
            get
            {
                return this.f2DeviceType;
            }
            set
            {
                this.f2DeviceType = value;
            }
        }

        public string F2DeviceName { get; set; }

        public List<F1MatchDevice> F1MatchDevs
        {
            get
            {
                return this.f1MatchDevs;
            }
            set
            {
                this.f1MatchDevs = value;
            }
        }

        public List<F2MatchDevice> F2MatchDevs
        {
            get
            {
                return this.f2MatchDevs;
            }
            set
            {
                this.f2MatchDevs = value;
            }
        }

        public string RXComPortId
        {
            get
            {
                return this.rxComPortId;
            }
            set
            {
                this.rxComPortId = value;
            }
        }

        /// <summary>
        /// 界面显示用，测试令是否有F1仪表/自动匹配项。
        /// </summary>
        public bool F1HaveMatchDev { get; set; }

        /// <summary>
        /// 界面显示用，测试令是否有F2仪表/自动匹配项。
        /// </summary>
        public bool F2HaveMatchDev { get; set; }

        /// <summary>
        /// 基于发生器、频谱仪、回波计的“测试令”项目是否可以取消选择的属性字段。
        /// <para>”测试令“配置中，发生器、频谱仪、远端回波计至少选取一个，方时可以让其他仪表选择使用。
        /// 例如：发生器选择了一个之后，频谱仪噢和回波计就不能取消选择了。</para>
        /// </summary>
        public bool CanDo
        {
            get
            {
                return this._CanDo;
            }
            set
            {
                this._CanDo = value;
            }
        }

        /// <summary>
        /// Copies the key, the F1, F2 and RX device settings and CanDo from the given item; the
        /// match-device lists and the two HaveMatchDev flags are not copied, so the target keeps
        /// its own.
        /// </summary>
        public void copy(MSweepItem item)
        {
            this.BandPairName = item.BandPairName;
            this.PIMOrder = item.PIMOrder;
            this.MeasureSolution = item.MeasureSolution;
            this.F1Comm = item.F1Comm;
            this.F1DeviceType = item.F1DeviceType;
            this.F1DeviceName = item.F1DeviceName;
            this.F2Comm = item.F2Comm;
            this.F2DeviceType = item.F2DeviceType;
            this.F2DeviceName = item.F2DeviceName;
            this.RXComPortId = item.RXComPortId;
            this.CanDo = item.CanDo;
        }

        /// <summary>
        /// Joins band pair name, measure solution and PIM order with a space, one backslash and a
        /// space between each; the escaped literal holds a single backslash, not two.
        /// </summary>
        public override string ToString()
        {
            return this._bandPairName + " \\ " + this._measureSolution.ToString() + " \\ " + this._pimOrder.ToString();
        }
    }   

    /// <summary>
    /// One candidate device for the F1 side, with the same comm, type and name fields that
    /// MSweepItem keeps for its chosen F1 device; F2MatchDevice below mirrors it for F2.
    /// </summary>
    internal class F1MatchDevice
    {
        public string F1Comm { get; set; }
        public string F1DeviceType { get; set; }
        public string F1DeviceName { get; set; }
    }

    internal class F2MatchDevice
    {
        public string F2Comm { get; set; }
        public string F2DeviceType { get; set; }
        public string F2DeviceName { get; set; }
    }
    /// <summary>
    /// A named integer span; the two-argument constructor takes min before max, and neither
    /// constructor checks that Min is not above Max. The parameterless one leaves both at 0 and
    /// Name null.
    /// </summary>
    internal class Range
    { 
        public string Name { get; set; }
        public int Max { get; set; }
        public int Min { get; set; }
        public Range() { }
        public Range(int min, int max) { this.Max = max; this.Min = min; }
    }
}
