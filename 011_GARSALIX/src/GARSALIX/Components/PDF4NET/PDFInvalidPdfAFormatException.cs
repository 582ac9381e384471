using System;
using GARSALIX.Components.PDF4NET.PDFA;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents the exception that is thrown when a document does not conform to the PDF/A format.
    /// </summary>
    public class PDFInvalidPDFAFormatException : PDFException
    {
        /// <summary>
        /// Only the internal constructor fills this, so the public constructors leave
        /// ValidationErrors null.
        /// </summary>
        PDFAValidationErrorCollection m_validationErrors;

        /// <summary>
        /// Initializes a new instance of <see cref="PDFInvalidPDFAFormatException"/>.
        /// </summary>
        /// <param name="message">The message that describes this exception.</param>
        public PDFInvalidPDFAFormatException(string message) : base(message) { }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFInvalidPDFAFormatException"/>.
        /// </summary>
        /// <param name="message">Error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception. If the innerException
        /// parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
        public PDFInvalidPDFAFormatException(string message, Exception innerException) : base(message, innerException) { }

        internal PDFInvalidPDFAFormatException(string message, List<PDFAValidationError> validationErrors) : base(message)
        {
            // The error list is wrapped when the exception is built; callers read it through
            // ValidationErrors.
            m_validationErrors = new PDFAValidationErrorCollection(validationErrors);
        }

        /// <summary>
        /// Gets the collection of <see cref="PDFAValidationError"/> objects.
        /// </summary>
        public PDFAValidationErrorCollection ValidationErrors
        {
            get { return m_validationErrors; }
        }
    }
}
