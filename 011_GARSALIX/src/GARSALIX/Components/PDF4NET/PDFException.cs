using System;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// The exception that is thrown when a PDFNet exception occurs.
	/// </summary>
	public class PDFException: ApplicationException
	{
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception </param>
        public PDFException (string message) : base(message){}

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception </param>
        /// <param name="innerException"> A wrapped exception </param>
        public PDFException(string message, Exception innerException) : base(message, innerException){}
	}
}
