/*
 * Holds an indirect reference as an object number and a generation number, printed as "12 0 R" for
 * object 12, generation 0. Both the length estimate and the written output use that text. A clone
 * copies both numbers, and two references match only when both numbers are equal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos
{
    internal class PDFReference : PDFObject
    {
        private long objectID;
        private int seqNo;

        public PDFReference()
        {
        }

        /// <summary>
        /// The id arrives as an int but is kept in a long field, so RefObjectId can later be set
        /// above int range.
        /// </summary>
        public PDFReference(int refObjectId, int refSeqNo)
        {
            objectID = refObjectId;
            seqNo = refSeqNo;
        }

        public long RefObjectId
        {
            get { return this.objectID; }
            set { this.objectID = value; }
        }

        public int RefSeqNo
        {
            get { return this.seqNo; }
            set { this.seqNo = value; }
        }


        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} R", objectID, seqNo);
        }

        internal override long ComputeLength(Dictionary<PDFObject, bool> visitedDicObjects)
        {
            // Example: "12 0 R" counts 6 characters.
            return ToString().Length;
        }

        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            WriteValueToStream(saveOptions.DestinationStream, this.ToString());
        }

        protected internal override PDFObject CloneObject(Hashtable cloningCache)
        {
            return new PDFReference()
            {
                RefObjectId = this.RefObjectId,
                RefSeqNo = this.RefSeqNo
            };
        }

        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFReference pdfRef = objectToMatch as PDFReference;
            if (pdfRef == null)
            {
                return false;
            }

            return pdfRef.RefObjectId == this.RefObjectId && pdfRef.RefSeqNo == this.RefSeqNo;
        }
    }
}
