/*
 * An exception type carrying a message and the exception that caused it.
 */
using System;

namespace TorneNex.SymeLix
{
    public class GarralioToolException : Exception
    {
        // Creation
        public GarralioToolException(string theMessage, Exception theInnerException) : base(theMessage, theInnerException)
        {
        }
    }
}
