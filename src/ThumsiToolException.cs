/*
 * An exception that carries a message together with the exception it wraps.
 */
using System;

namespace TorneNex.SymeLix
{
    public class ThumsiToolException : Exception
    {
        // Creation
        public ThumsiToolException(string theMessage, Exception theInnerException) : base(theMessage, theInnerException)
        {
        }
    }
}
