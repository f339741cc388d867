/*
 * Holds integer constants: codes 0 through 13 in one group, and 19 to 21 for the CMD names.
 */
using IPIM;

namespace IPIM
{
    public class APISettings
    {
        public const int DBCM = 0, BAND = 1, SOLU = 2, COMB = 3, ORDER = 4, POWER = 5, POWER1 = 6, POWER2 = 7, STYPE = 8, STIME = 9, SCOUNT = 10, SAIP=11, SAEN=12
            , PIMS=13;
        public const int CMDIMP = 19, CMDMDNL = 20, CMDSWEEPIDX = 21; 
    }
}
