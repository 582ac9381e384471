/*
 * Represents a barcode field whose value is its text data; the barcode type is set internally
 * during loading and can only be read publicly.
 */
using System;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFABarcodeField.
    /// </summary>
    public class XFABarcodeField : XFAField
    {
        XFABarcodeType barcodeType;

        internal XFABarcodeField()
        {
            this.barcodeType = XFABarcodeType.Unknown;
            this.valueType = XFAContentType.Text;
        }

        public string Data
        {
            get
            {
                // Requires a non-null stored value, since ToString is called on it directly.
                return this.internalValue.ToString();
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        public XFABarcodeType Type
        {
            get
            {
                return this.barcodeType;
            }
        }

        internal XFABarcodeType _Type
        {
            set
            {
                this.barcodeType = value;
            }
        }

        /// <summary>
        /// Writes to ReadOnly or Protected fields are silently dropped. Otherwise only strings or
        /// null are accepted: they are written to the XML node and then pushed to the AcroForm
        /// field, and any other type raises ArgumentException.
        /// </summary>
        protected override void SetInternalValue(object internalValue)
        {
            if (this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
                return;
            if (internalValue is string || internalValue == null)
            {
                this.internalValue = internalValue;
                this.UpdateXmlNode();
                this.SynchronizeAcroFormField();
            }
            else
            {
                throw new ArgumentException("The field accepts only string values.", "Value");
            }
        }
    }
}
