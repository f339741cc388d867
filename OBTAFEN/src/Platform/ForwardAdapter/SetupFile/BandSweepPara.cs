using OBTAFEN.Platform.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    /// <summary>
    /// Sweep settings for one band or band pair: the band names, three cable losses, the selected
    /// IM orders and one SweepParameter per order.
    /// </summary>
    internal class BandSweepPara : ICloneable
    {
        /// <summary>
        /// Backup band selection.
        /// </summary>
        private string _band;

        /// <summary>
        /// Flag of mordel whether single or double band.
        /// </summary>
        private bool _isMBand;

        /// <summary>
        /// F1 band name.
        /// </summary>
        private string _f1Band;

        /// <summary>
        /// F2 band name.
        /// </summary>
        private string _f2Band;

        /// <summary>
        /// PIMsherla cable loss.
        /// </summary>
        private double _port1CableLoss;

        /// <summary>
        /// F2 PIMsherler cable loss.
        /// </summary>
        private double _port2CableLoss;

        /// <summary>
        /// Rx PIMsherler cable loss.
        /// </summary>
        private double _rxCableloss;

        /// <summary>
        /// Sweep paramters list.
        /// </summary>
        private List<SweepParameter> _SweepParas;

        /// <summary>
        /// The IM selection is kept as the raw comma-separated text and parsed each time IMs is
        /// read. Entries that are not PIMOrder names are dropped silently.
        /// </summary>
        private string ims;

        public BandSweepPara()
        {
            _SweepParas = new List<SweepParameter>();
        }

        public BandSweepPara(string ims)
        {
            this.ims = ims;
            _SweepParas = new List<SweepParameter>();
        }

        public BandSweepPara(string f1Band, string f2Band, bool isMBand, string ims)
        {
            _SweepParas = new List<SweepParameter>();
            _f1Band = f1Band;
            _f2Band = f2Band;
            _isMBand = isMBand;
            this.ims = ims;
            // This runs after the band names and the flag are set, because the defaults read them.
            GenerateDefaultSweepParas();
        }

        /// <summary>
        /// Get the default SweepParameter list of single band setting.
        /// </summary>
        private void GenerateDefaultSweepParas()
        {
            _SweepParas = new List<SweepParameter>();
            // Only a multi-band setup gets default sweep parameters; a single-band setup starts
            // with an empty list.
            if(_isMBand)
            {
                // Names in this fixed list that are not PIMOrder values are skipped by the parser,
                // so only valid orders get defaults.
                foreach(PIMOrder order in IMsStrChangeToOrders("IM3L,IM3R,IM5L,IM5R,IM2,HD2"))
                {
                    _SweepParas.Add(GetDefaultSweepPara(order, _f1Band, _f2Band));
                }
            }
        }

        /// <summary>
        /// Set the parameters of the trap level limit of SweepParameter
        /// </summary>
        /// <param name="pimOrder">PIM Order</param>
        /// <param name="f1Band">F1 band selection</param>
        /// <param name="f2Band">F2 band selection</param>
        /// <returns>Return setted new SweepParameter instance.</returns>
        private static SweepParameter GetDefaultSweepPara(PIMOrder pimOrder, string f1Band, string f2Band)
        {
            SweepParameter sweepPara = new SweepParameter();
            // Single throws if no current band has this name, or if two do; both band names must
            // be unique entries in the current bands.
            Band band_f1 = SetupManager.sm.DevCfg.CurrentBands.Single(x => x.Name == f1Band);
            Band band_f2 = SetupManager.sm.DevCfg.CurrentBands.Single(x => x.Name == f2Band);

            sweepPara.F1Start = band_f1.TxMin;
            sweepPara.F1Stop = band_f1.TxMax;
            if (pimOrder != PIMOrder.HD2)
            {
                // F2 starts at the top of its band and sweeps down to the bottom, while F1 sweeps
                // up from the bottom.
                sweepPara.FreqF2Fixed = band_f2.TxMax;

                sweepPara.F2Start = band_f2.TxMax;
                sweepPara.F2Stop = band_f2.TxMin;

                // Both sources default to 43 dBm and the step to 1 MHz.
                sweepPara.P2 = 43;
                sweepPara.TimeF2Fixed = band_f2.TxMin;

                sweepPara.FreqF1Fixed = band_f1.TxMin;
            }
            else
            {
                // HD2 uses F1 alone, so every F2 setting and the fixed F1 value are zeroed.
                sweepPara.FreqF2Fixed = 0;

                sweepPara.F2Start = 0;
                sweepPara.F2Stop = 0;

                sweepPara.P2 = 0;
                sweepPara.TimeF2Fixed = 0;

                sweepPara.FreqF1Fixed = 0;
            }

            sweepPara.TimeF1Fixed = band_f1.TxMin;
            sweepPara.Step = 1;

            sweepPara.P1 = 43;
            sweepPara.PimOrder = pimOrder;

            //以下项目：通过现有的范围参数计算得出

            sweepPara.UpFimMin = CalculateFim.Fim(pimOrder, sweepPara.F1Start, sweepPara.TimeF2Fixed, f1Band);
            sweepPara.UpFimMax = CalculateFim.Fim(pimOrder, sweepPara.F1Stop, sweepPara.FreqF2Fixed, f1Band);
            sweepPara.DownFimMin = CalculateFim.Fim(pimOrder, sweepPara.FreqF1Fixed, sweepPara.F2Start, f2Band);
            sweepPara.DownFimMax = CalculateFim.Fim(pimOrder, sweepPara.FreqF1Fixed, sweepPara.F2Stop, f2Band);
            // FimMin and FimMax are not set here and stay 0 until ReCalculateFimRang runs.
            return sweepPara;
        }

        /// <summary>
        /// According to the different multi-band,Set the parameters of the trap level limit of SweepParameter.
        /// </summary>
        /// <param name="f1Band">F1 band selection.</param>
        /// <param name="f2Band">F2 band selection.</param>
        /// <param name="IMs">Selection of intermodulation test items.</param>
        /// <returns></returns>
        public static List<SweepParameter> GetMBandDefaultSweepParas(string f1Band, string f2Band, List<PIMOrder> IMs)
        {
            List<SweepParameter> sweepParas = new List<SweepParameter>();
            foreach (PIMOrder order in IMs)
            {
                sweepParas.Add(GetDefaultSweepPara(order, f1Band, f2Band));
            }
            return sweepParas;
        }

        /// <summary>
        /// Band name.For PIMsherla configuration.
        /// </summary>
        public string Band
        {
            get { return _band; }
            set { _band = value; }
        }

        /// <summary>
        /// Flag of mordel whether single or double band.
        /// </summary>
        public bool IsMBand
        {
            get { return _isMBand; }
            set { _isMBand = value; }
        }

        /// <summary>
        /// F1 band name.
        /// </summary>
        public string F1Band
        {
            get { return _f1Band; }
            set { _f1Band = value; }
        }

        /// <summary>
        /// F2 band name.
        /// </summary>
        public string F2Band
        {
            get { return _f2Band; }
            set { _f2Band = value; }
        }

        /// <summary>
        /// Selection of intermodulation test items.
        /// </summary>
        public string IMsStr
        {
            // The trailing comma is removed at the end. If no order parses, str is empty and
            // Remove(-1) throws ArgumentOutOfRangeException.
            get
            {
                string str = string.Empty;
                foreach (PIMOrder order in IMs)
                {
                    str += order.ToString() + ",";
                }
                return str.Remove(str.Length - 1);
            }
            set
            {
                // The setter stores the text as given; invalid entries only disappear when IMs is
                // read.
                ims = value;
            }
        }

        /// <summary>
        /// Selection of intermodulation test items.
        /// </summary>
        public List<PIMOrder> IMs
        {
            get
            {
                return IMsStrChangeToOrders(ims);
            }
        }
        private List<PIMOrder> IMsStrChangeToOrders(string ims)
        {
            List<PIMOrder> IMsList = new List<PIMOrder>();

            // This throws NullReferenceException when ims is null, which is the case after the
            // parameterless constructor.
            string[] strIMs = ims.Split(',');
            foreach (string order in strIMs)
            {
                try
                {
                    // Enum.Parse is case-sensitive here and does not trim, so " IM3L" with a
                    // leading space is dropped.
                    IMsList.Add((PIMOrder)Enum.Parse(typeof(PIMOrder), order));
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }
            return IMsList;
        }

        /// <summary>
        /// PIMsherla cable loss.
        /// </summary>
        public double Port1CableLoss
        {
            get
            {
                return _port1CableLoss;
            }
            set { _port1CableLoss = value; }
        }

        /// <summary>
        /// F2 PIMsherler cable loss.
        /// </summary>
        public double Port2CableLoss
        {
            get { return _port2CableLoss; }
            set { _port2CableLoss = value; }
        }

        /// <summary>
        /// Rx PIMsherler cable loss val.
        /// </summary>
        public double RxCableloss
        {
            get { return _rxCableloss; }
            set { _rxCableloss = value; }
        }

        /// <summary>
        /// Sweep paramters list.
        /// </summary>
        internal List<SweepParameter> SweepParas
        {
            get { return _SweepParas; }
            set { _SweepParas = value; }
        }

        #region Copy and clone methods
        /// <summary>
        /// Clone a new sweeppara configuration instance from current sweeppara configuration instance.
        /// </summary>
        /// <returns>Return a new instance.</returns>
        public object Clone()
        {
            // The clone takes this instance's ims through the constructor, because Copy does not
            // copy ims.
            BandSweepPara item = new BandSweepPara(ims);
            item.Copy(this);
            return item;
        }

        /// <summary>
        /// Copy current sweeppara configuration instance to the target sweeppara configuration instance.
        /// </summary>
        /// <param name="source">Source sweeppara configuration instance.</param>
        public void Copy(BandSweepPara source)
        {
            // Copy replaces the list contents in place and clones each item, so the two instances
            // share no SweepParameter objects afterwards.
            this._SweepParas.Clear();
            this._SweepParas.AddRange(source._SweepParas.Select(sweepPara => (SweepParameter)sweepPara.Clone()));
            this._band = source._band;
            this._f1Band = source._f1Band;
            this._f2Band = source._f2Band;
            this._isMBand = source._isMBand;
            this._port1CableLoss = source._port1CableLoss;
            this._port2CableLoss = source._port2CableLoss;
            this._rxCableloss = source._rxCableloss;
        }
        #endregion
    }
}
