using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.PDFA
{
    /// <summary>
    ///   Represents a collection of validation errors of a document
    ///   that is validated against a specific standard.
    /// </summary>
    public class PDFAValidationErrorCollection : System.Collections.ObjectModel.ReadOnlyCollection<PDFAValidationError>
    {
        /// <summary>
        /// Wraps the given list without copying it, so later changes to that list show through this
        /// read-only view.
        /// </summary>
        internal PDFAValidationErrorCollection(IList<PDFAValidationError> validationErrors)
            : base(validationErrors)
        {
        } // Ctor
    }
}
