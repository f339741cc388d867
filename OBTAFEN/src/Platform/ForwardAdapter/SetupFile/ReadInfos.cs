/*
 * Plain data holders: an equipment's name with its band IDs and names, and a Band with its type
 * and its Tx and Rx frequency limits.
 */
using System.Collections.Generic;
using OBTAFEN.Platform.Classes;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal class EquipmentBands
    {
        public string EquipmentName { get; set; }
        public List<BandID> Bands { get; set; }
    }

    internal class BandID
    {
        internal string ID { get; set; }
        internal string Name { get; set; }
    }


    public class Band
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public BandType BandType { get; set; }
        public double TxMin { get; set; }
        public double TxMax { get; set; }
        public double RxMin { get; set; }
        public double RxMax { get; set; }
        /// <summary>
        /// Shows the name with the Tx range, so Name B1, TxMin 1920 and TxMax 1980 give B1
        /// (1920-1980).
        /// </summary>
        public override string ToString()
        {
            return Name + " (" + TxMin + "-" + TxMax + ")";
        }
    }
}
