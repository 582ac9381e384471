namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using System.Drawing;
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using System.Security.Permissions;

    /// <summary>
    /// A PDFAreaFileLink object is a link annotation which actually redirects to a file. The destination can either be a document in PDF format or in any other format.
    /// </summary>
    public class PDFAreaFileLink : PDFLink
    {
        private string filePath;

        /// <summary>
        /// Creates an area file link to a pdf document or a different format. You have to specify the client file path.
        /// </summary>
        /// <param name="filePath">A string,the file path to redirect.</param>
        /// <param name="left">A single, the left margin of the image start position.</param>
        /// <param name="top">A single, the top margin of the image start position.</param>
        /// <param name="width">A single, the width of the image.</param>
        /// <param name="height">A single, the height of the image.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaFileLink(string filePath, float left, float top, float width, float height, PDFPen borderPen)
            : base(left, top, width, height, borderPen)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Creates an area file link which actually redirects to a file. The destination can either be a document in PDF format or in any other format.
        /// </summary>
        public PDFAreaFileLink()
        {
            filePath = "";
        }

        /// <summary>
        /// Creates an area file link to a pdf document or a different format. You have to specify the client file path.
        /// </summary>
        /// <param name="filePath">A string, the file path to redirect.</param>
        /// <param name="rect">A rectangle, the area to click in order to reach the link.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaFileLink(string filePath, RectangleF rect, PDFPen borderPen)
            : base(rect, borderPen)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// The file path to redirect.
        /// </summary>
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

        /// <summary>
        /// Builds the action dictionary body for a Launch link. When the document has a security
        /// manager, the file path is encrypted with a key derived from this object's number and
        /// written as hex; otherwise it is written through encodeStringUnicode.
        /// </summary>
        internal override string Action()
        {
            byte[] encryptionKey, strBytes, strBytesCopy;
            string hexString;

            if (ownerCanvas.Page.Document.SecurityManager != null)
            {
                // The key is computed for ID + 1 with generation 0, so the cipher matches the
                // object number the action is written under, not the link's own ID. Changing this
                // offset without changing where the action is numbered makes the path
                // undecryptable.
                encryptionKey = ownerCanvas.Page.Document.SecurityManager.ComputeObjectKey((int)ID + 1, 0);
                // The cipher must be initialised with this object's key before EncryptData;
                // reusing a cipher state left over from another object would produce wrong bytes.
                ownerCanvas.Page.Document.SecurityManager.InitCipher(encryptionKey, 0, encryptionKey.Length);

                // The path is encoded through code page 1252, as in the unencrypted branch.
                strBytes = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(this.filePath);
                // The ciphertext has the same length as the input, so an empty path gives an empty
                // hex string.
                strBytesCopy = new byte[strBytes.Length];
                ownerCanvas.Page.Document.SecurityManager.EncryptData(strBytes, 0, strBytes.Length, strBytesCopy);
			
                hexString = encodeByteArrayAsHex(strBytesCopy);
            }
            else
            {
                hexString = encodeStringUnicode(filePath, false);
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
            // The destination is the top of page 0, placed 3 units above the page height. For
            // example, a page 842 high gives "/XYZ 0 845 null". Lines are separated by a bare CR.
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/S /Launch\r/D [0 /XYZ 0 {0} null]\r/F <</Type /FileSpec\r/F <{1}>\r>>\r", ownerCanvas.Page.Height + 3, hexString);
            return sb.ToString();
        }
    }
}
