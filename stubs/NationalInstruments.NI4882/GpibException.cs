// Stand-in for NI-488.2's GpibException (National Instruments' GPIB driver, which Linux and Mono do not have):
// the error a bus operation raises.
using System;

namespace NationalInstruments.NI4882
{
    public class GpibException : Exception
    {
        public GpibException(string message) : base(message)
        {
        }
    }
}
