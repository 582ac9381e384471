/*
 * Represents the PDF null object, printed and written as the four characters null, which is why
 * ComputeLength returns 4. Every PDFNull matches every other one, and a clone is a fresh instance.
 */
using System.Collections.Generic;
using System.Collections;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos
{
    public class PDFNull : PDFObject
    {
        public PDFNull()
        {
        }

        public override string ToString()
        {
            return "null";
        }

        internal override long ComputeLength(Dictionary<PDFObject, bool> visitedDicObjects)
        {
            return 4;
        }

        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            WriteValueToStream(saveOptions.DestinationStream, ToString());
        }

        protected internal override PDFObject CloneObject(Hashtable cloningCache)
        {
            return new PDFNull();
        }

        /// <summary>
        /// Only the type is compared, since a null object carries no value.
        /// </summary>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFNull dicObject = objectToMatch as PDFNull;
            return !(dicObject == null);
        }
    }
}
