/*
 * Wraps a double as a PDF number, printed with invariant culture and the format 0.#########: at
 * most nine decimals, no trailing zeros and no exponent. Length estimates and writes both use that
 * same text.
 */
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos
{
    public class PDFNumber : PDFObject
    {
        private double value;

        public PDFNumber()
        {
        }

        public PDFNumber(double _value)
        {
            this.value = _value;
        }

        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            // Examples: 3.0 prints "3", 1.5 prints "1.5" and 0.1234567891234 rounds to
            // "0.123456789"; the decimal separator is always a period.
            return this.value.ToString("0.#########", System.Globalization.CultureInfo.InvariantCulture);
        }

        internal override long ComputeLength(Dictionary<PDFObject, bool> visitedDicObjects)
        {
            return ToString().Length;
        }

        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            WriteValueToStream(saveOptions.DestinationStream, ToString());
        }

        protected internal override PDFObject CloneObject(Hashtable cloningCache)
        {
            return new PDFNumber() { Value = this.Value };
        }

        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFNumber pdfNumber = objectToMatch as PDFNumber;
            if (pdfNumber == null)
            {
                return false;
            }

            // Uses exact double equality, so values that print alike but differ beyond nine
            // decimals do not match, and NaN never matches.
            return pdfNumber.Value == this.Value;
        }

        internal override PDFObject CopyObject()
        {
            return new PDFNumber(this.value);
        }
    }
}
