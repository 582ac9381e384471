/*
 * Holds a PDF name such as "/Page" whose text must be non-empty and start with /. The name is
 * written verbatim, and its length estimate is its character count, so "/Page" counts 5. Copies
 * and clones build a new name through the validating setter, and two names match only when their
 * text is equal, case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos
{
    public class PDFName:PDFObject
    {
        private string name;

        /// <summary>
        /// This constructor leaves the name null, so Value must be set before ToString,
        /// ComputeLength or WriteObject give usable results.
        /// </summary>
        public PDFName()
        {
        }

        public PDFName(string value)
        {
            Value = value;
        }

        public string Value
        {
            get
            {
                return name;
            }
            // "/" alone is accepted here, though dictionary keys reject it; a rejected value
            // leaves the previous name in place.
            set
            {
                if (value == null || value.Length == 0)
                    throw new InvalidPDFValueException("Value property cannot be null or empty.");
                if (!value.StartsWith("/"))
                    throw new InvalidPDFValueException("Value property must start with /.");

                name = value;
            }
        }

        public override string ToString()
        {
            return name;
        }

        internal override long ComputeLength(Dictionary<PDFObject, bool> visitedDicObjects)
        {
            return name.Length;
        }

        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            WriteValueToStream(saveOptions.DestinationStream, ToString());
        }

        protected internal override PDFObject CloneObject(Hashtable cloningCache)
        {
            return new PDFName() { Value = Value };
        }

        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFName bName = objectToMatch as PDFName;
            if (bName == null)
            {
                return false;
            }

            return bName.Value == this.Value;
        }

        internal override PDFObject CopyObject()
        {
            return new PDFName(name);
        }
    }
}
