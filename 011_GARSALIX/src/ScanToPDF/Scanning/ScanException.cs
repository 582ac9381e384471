/*
 * Sealed internal exception carrying a message and an optional inner cause.
 */
using System;

namespace ScanToPDF.Scanning
{
    internal sealed class ScanException : Exception
    {
        /// <summary>
        /// Omitting inner passes null, leaving InnerException unset.
        /// </summary>
        public ScanException(string message, Exception inner = null) : base(message, inner) { }
    }
}
