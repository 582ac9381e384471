using System;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// The exception that is thrown when an invalid password is attempted to open an encrypted PDF document.
    /// </summary>
    public class PDFInvalidPasswordException : PDFException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PDFInvalidPasswordException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PDFInvalidPasswordException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of <see cref="PDFInvalidPasswordException"/> class with a specified error message and a reference 
        /// to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or null 
        /// if no inner exception is specified.</param>
        public PDFInvalidPasswordException(string message, Exception innerException) : base(message, innerException) { }
    }
}
