namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using System.Drawing;
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using System.Security.Permissions;

    /// <summary>
    /// A PDFAreaRemoteDocLink object is a link annotation which will redirect you to a remote document in PDF format.
    /// </summary>
    public class PDFAreaRemoteDocLink : PDFLink
    {
        private string documentPath;
        /// <summary>
        /// A boolean value which specify whether to open the remote document in a new window
        /// </summary>
        protected bool openInNewWindow = false;

        /// <summary>
        /// Creates an area remote document link which actually redirects to a remote PDF document.
        /// </summary>
        /// <param name="documentPath">A string,the remote document path to redirect.</param>
        /// <param name="left">A single, the left margin of the image start position.</param>
        /// <param name="top">A single, the top margin of the image start position.</param>
        /// <param name="width">A single, the width of the image.</param>
        /// <param name="height">A single, the height of the image.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaRemoteDocLink(string documentPath, float left, float top, float width, float height, PDFPen borderPen)
            : base(left, top, width, height, borderPen)
        {
            this.documentPath = documentPath;
        }

        /// <summary>
        /// Creates an area remote document link which actually redirects to a remote PDF document.
        /// </summary>
        public PDFAreaRemoteDocLink()
        {
            this.documentPath = "";
        }

        /// <summary>
        /// Creates an area remote document link which actually redirects to a remote PDF document.
        /// </summary>
        /// <param name="documentPath">A string,the remote document path to redirect.</param>
        /// <param name="rect">A rectangle, the area where you can click to get the action.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaRemoteDocLink(string documentPath, RectangleF rect, PDFPen borderPen)
            : base(rect, borderPen)
        {
            this.documentPath = documentPath;
        }

        /// <summary>
        /// The remote document path to redirect.
        /// </summary>
        public string DocumentPath
        {
            get
            {
                return documentPath;
            }
            set
            {
                documentPath = value;
            }
        }

        /// <summary>
        /// A boolean value,Specifies whether to open the destination document in a new window
        /// </summary>
        public bool OpenInNewWindow
        {
            get
            {
                return openInNewWindow;
            }
            set
            {
                openInNewWindow = value;
            }
        }

        /// <summary>
        /// Builds the body of a GoToR action to another PDF. The target path is encrypted or
        /// encoded exactly as in the file link, and /NewWindow is added from OpenInNewWindow.
        /// </summary>
        internal override string Action()
        {
            byte[] encryptionKey, strBytes, strBytesCopy;
            string hexString;

            if (ownerCanvas.Page.Document.SecurityManager != null)
            {
                // The key uses ID + 1 and generation 0, the same scheme as the other link types.
                // It must match the object number under which this action is emitted.
                encryptionKey = ownerCanvas.Page.Document.SecurityManager.ComputeObjectKey((int)ID + 1, 0);
                // The cipher is reinitialised for each action, so the encryption of one link never
                // depends on the links encrypted before it.
                ownerCanvas.Page.Document.SecurityManager.InitCipher(encryptionKey, 0, encryptionKey.Length);

                // The path is encoded through code page 1252, as in the unencrypted branch.
                strBytes = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(this.documentPath);
                strBytesCopy = new byte[strBytes.Length];
                ownerCanvas.Page.Document.SecurityManager.EncryptData(strBytes, 0, strBytes.Length, strBytesCopy);
			
                hexString = encodeByteArrayAsHex(strBytesCopy);
            }
            else
            {
                hexString = encodeStringUnicode(this.documentPath, false);
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
            // Placeholder 2 is written as the literal PDF booleans "true" or "false". The
            // destination opens page 0 at the page height plus 3. This variant separates lines
            // with LF rather than CR.
            sb.AppendFormat("/S /GoToR\n/D [0 /XYZ 0 {0} null]\n/NewWindow {2}\n/F <</Type /FileSpec\n/F <{1}>\n>>\n", ownerCanvas.Page.Height + 3, hexString, openInNewWindow ? "true" : "false");
            return sb.ToString();
        }
    }
}
