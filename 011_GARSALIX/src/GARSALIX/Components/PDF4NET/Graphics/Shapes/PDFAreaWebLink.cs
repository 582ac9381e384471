namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using System.Security.Permissions;
    using System.Drawing;

    /// <summary>
    /// A PDFAreaWebLink object is a link annotation which allows you to redirect to a web url and open it in a new window as default navigator.
    /// </summary>
    public class PDFAreaWebLink : PDFLink
    {
        private string url;

        /// <summary>
        /// Creates an area web link which actually retirects to the specified url address.
        /// </summary>
        public PDFAreaWebLink()
        {
            url = "";
        }

        /// <summary>
        /// Creates an area web link to a url address.You have to specify the url address.
        /// </summary>
        /// <param name="url">A string,path url address to redirect.</param>
        /// <param name="left">A single, the left margin of the image start position.</param>
        /// <param name="top">A single, the top margin of the image start position.</param>
        /// <param name="width">A single, the width of the image.</param>
        /// <param name="height">A single, the height of the image.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaWebLink(string url, float left, float top, float width, float height, PDFPen borderPen)
            : base(left, top, width, height, borderPen)
        {
            this.url = url;
        }

        /// <summary>
        /// Creates an area web link to a url address.You have to specify the url address.
        /// </summary>
        /// <param name="url">A string,path url address to redirect.</param>
        /// <param name="rect">A rectangle, the area where you can click to get the action.</param>
        /// <param name="borderPen">A PDFPen,which object used to define how the border displays</param>
        public PDFAreaWebLink(string url, RectangleF rect, PDFPen borderPen)
            : base(rect, borderPen)
        {
            this.url = url;
        }

        /// <summary>
        /// The remote url address.
        /// </summary>
        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        /// <summary>
        /// Builds the body of a URI action. The URL is encrypted as hex when a security manager
        /// exists, and encoded through encodeStringUnicode otherwise.
        /// </summary>
        internal override string Action()
        {
            byte[] encryptionKey, strBytes, strBytesCopy;
            string hexString;

            if (ownerCanvas.Page.Document.SecurityManager != null)
            {
                // The object key is derived from ID + 1 with generation 0, as in the other link
                // types, so it lines up with the action's object number.
                encryptionKey = ownerCanvas.Page.Document.SecurityManager.ComputeObjectKey((int)ID + 1, 0);
                ownerCanvas.Page.Document.SecurityManager.InitCipher(encryptionKey, 0, encryptionKey.Length);

                // The URL is encoded through code page 1252, as in the unencrypted branch.
                strBytes = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(this.url);
                strBytesCopy = new byte[strBytes.Length];
                ownerCanvas.Page.Document.SecurityManager.EncryptData(strBytes, 0, strBytes.Length, strBytesCopy);
			
                hexString = encodeByteArrayAsHex(strBytesCopy);
            }
            else
            {
                hexString = encodeStringUnicode(url, false);
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
            // Unlike the file and document links, there is no /D destination and no trailing line
            // break after the URI entry.
            sb.AppendFormat("/S /URI\r/URI <{0}>", hexString);
            return sb.ToString();
        }
    }
}
