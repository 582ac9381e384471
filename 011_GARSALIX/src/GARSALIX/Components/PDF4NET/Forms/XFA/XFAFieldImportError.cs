using System;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Describes an error that occurred while importing values into a XFA field.
    /// </summary>
    public class XFAFieldImportError
    {
        private XFAField  _field;
        private Exception _exception;

        #region Construction

        /// <summary>
        /// Creates a new import error for the given field and exception.
        /// </summary>
        internal XFAFieldImportError(XFAField field, Exception exception)
        {
            this._field = field;
            this._exception = exception;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the XFA field which values could not be imported.
        /// </summary>
        public XFAField Field
        {
            get
            {
                return this._field;
            }
        }

        /// <summary>
        /// Gets the exception occured during import values into the XFA field.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return this._exception;
            }
        }

        #endregion
    }
}
