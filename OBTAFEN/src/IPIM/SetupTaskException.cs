/*
 * Exception that carries only a message, passed to the base Exception.
 */
using System;

namespace IPIM
{
    public class SetupTaskException : Exception
    {
        public SetupTaskException(string msg) : base(msg)
        {
        }
    }
}
