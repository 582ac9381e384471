/*
 * Defines the common base of the PDF object types. It provides a helper that encodes text with
 * PDFEncoding.DefaultEncoding and writes every byte to the output stream. Cloning, length
 * estimation and writing are left abstract, with overridable defaults for matching and release.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// Represents the base class of all PDF object types
    /// </summary>
    public abstract class PDFObject
    {
        protected static void WriteValueToStream(NotClosableMemoryStream outputStream, string value)
        {
            byte[] buffer = PDFEncoding.DefaultEncoding.GetBytes(value);
            outputStream.Write(buffer, 0, buffer.Length);
        }

        protected internal abstract PDFObject CloneObject(Hashtable cloningCache);
        /// <summary>
        /// Defaults to false, so a type without an override never matches anything, not even
        /// itself.
        /// </summary>
        protected internal virtual bool IsLogicalMatch(PDFObject objectToMatch)
        {
            return false;
        }
        internal abstract long EstimatedLength(Dictionary<PDFObject, bool> visitedDicObjects);
        internal abstract void WritePdfObject(PdfSaveOptions saveOptions, PDFSecurityManager securityManager, long parentObjID);
        /// <summary>
        /// Starts one cloning pass with a fresh Hashtable, which CloneObject then passes down.
        /// </summary>
        internal virtual PDFObject Clone()
        {
            return CloneObject(new Hashtable());
        }
        internal virtual void Release()
        {
        }
    }
}
