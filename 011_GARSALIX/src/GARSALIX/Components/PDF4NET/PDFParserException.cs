/*
 * Signals PDF parsing failures as an ApplicationException, with an optional inner exception that
 * carries the underlying cause.
 */
namespace GARSALIX.Components.PDF4NET
{
    using System;

    public class PDFParserException : ApplicationException
    {
        public PDFParserException(string message) : base(message)
        {
        }

        public PDFParserException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
