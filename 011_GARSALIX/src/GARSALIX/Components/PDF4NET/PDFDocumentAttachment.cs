using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Portfolios;
using System.IO;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Document Attachment is a file attached to a PDF document.
    /// </summary>
    public class PDFDocumentAttachment
    {
        #region Private Fields

        /// <summary>
        /// Holds the attachment as a COS object.
        /// </summary>
        private PDFCosObject m_AttachmentObject;

        /// <summary>
        /// True if the attachment is compressed.
        /// </summary>
        private bool m_Compress = true;

        /// <summary>
        /// Holds the portfolio attributes.
        /// </summary>
        private PDFPortfolioAttributes m_PortfolioAttributes = null;

        #endregion

        #region Construct/Destruct

        /// <summary>
        /// Create the initial object structure for a new attachment.
        /// </summary>
        public PDFDocumentAttachment()
        {
            // Each new attachment owns a Filespec whose /EF dictionary holds the embedded file
            // stream under /F, with a /Params dictionary inside it. GetEmbeddedFileObject relies
            // on this chain being present.
            m_AttachmentObject = new PDFCosObject();

            // Setup the file specification.
            m_AttachmentObject.Dictionary.SetName("/Type", "/Filespec");

            // Setup the embedded file dictionary.
            PDFDictionary embeddedFileDictionary = new PDFDictionary();
            m_AttachmentObject.Dictionary.SetValue("/EF", embeddedFileDictionary);

            // Setup the embedded file stream.
            PDFCosObject embeddedFileObject = new PDFCosObject();
            embeddedFileDictionary.SetValue("/F", embeddedFileObject);

            // Setup the parameters dictionary.
            PDFDictionary parametersDictionary = new PDFDictionary();
            embeddedFileObject.Dictionary.SetValue("/Params", parametersDictionary);

            // Set default times.
            DateTime now = DateTime.Now;
            // Both dates are written into /Params of the embedded stream, not into the Filespec
            // itself.
            this.CreationDate = now;
            this.ModifyDate = now;

            // Compression is on by default, so FileData set after construction is Flate-encoded
            // unless Compress is cleared first.
            this.m_Compress = true;
        }

        /// <summary>
        /// Create an attachment from the given file specification for an embedded file. 
        /// </summary>
        /// <param name="attachmentObject">
        /// The file specification for the embedded file. 
        /// </param>
        internal PDFDocumentAttachment(PDFCosObject attachmentObject)
        {
            this.m_AttachmentObject = attachmentObject;

            // Portfolio attributes are only wrapped when a /CI dictionary already exists.
            // Otherwise PortfolioAttributes stays null until it is set.
            PDFDictionary portfolioAttributesDictionary = attachmentObject.Dictionary.GetDictionary("/CI", null);

            if (portfolioAttributesDictionary != null)
            {
                this.m_PortfolioAttributes = new PDFPortfolioAttributes(portfolioAttributesDictionary);
            }

            // The file spec keeps the creation and modification dates it carries.
            this.m_Compress = true;
        }

        /// <summary>
        /// Create an attachment from a file.
        /// </summary>
        /// <param name="fileName">
        /// The attachment file name as a string argument.
        /// </param>
        public PDFDocumentAttachment(string fileName) : this()
        {
            // FileName runs after this(), so the embedded stream exists but is empty. That makes
            // the setter read the file from disk.
            FileName = fileName;
        }

        /// <summary>
        /// Create an attachment from raw byte-array data.
        /// </summary>
        /// <param name="fileData">
        /// The attachment data as raw bytes.
        /// </param>
        public PDFDocumentAttachment(byte[] fileData) : this()
        {
            FileData = fileData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the attachment as a COS object.
        /// </summary>
        internal PDFCosObject AttachmentObject
        {
            get { return m_AttachmentObject; }
            set { m_AttachmentObject = value; }
        }

        /// <summary>
        /// Gets the underlying dictionary.
        /// </summary>
        public PDFDictionary Dictionary
        {
            get { return this.AttachmentObject.Dictionary; }
        }

        /// <summary>
        /// Compress the attached file or not.
        /// </summary>
        public bool Compress
        {
            // Compress only affects later FileData assignments. Data already stored keeps the
            // encoding it was written with.
            get { return m_Compress; }
            set { m_Compress = value; }
        }

        /// <summary>
        /// Gets/Sets the file name of the attached file.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_AttachmentObject.Dictionary.GetString("/F", "");
            }
            set
            {
                // A null or empty name is rejected before any dictionary is touched, so a failed
                // set leaves the attachment unchanged.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("fileName", "fileName cannot be null or empty.");
                }

                // Get the embedded file stream.
                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();

                // File bytes are read only while the stream is still empty. Renaming an attachment
                // that already holds data keeps the old data and only changes the name.
                if (embeddedFileObject.Stream == null)
                {
                    // Set the FileData property to force the embedded file stream creation and a read from physical file.
                    FileData = GetFileBytes(value);
                }

                // Set the file name.
                m_AttachmentObject.Dictionary.SetValue("/F", Path.GetFileName(value));
                // /F and /UF both get the bare file name without its directory, e.g.
                // "C:\scans\a.pdf" becomes "a.pdf".
                m_AttachmentObject.Dictionary.SetValue("/UF", Path.GetFileName(value));

                // Update the modification date.
                ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/Sets the file data of the attached file.
        /// </summary>
        public byte[] FileData
        {
            get
            {
                // Get the embedded file object.
                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();

                // Get the file data.
                byte[] fileData = embeddedFileObject.DecodedStream;

                return fileData;
            }
            set
            {
                // An empty array is accepted and stored with /DL and /Size of 0. Only null is
                // refused.
                if (value == null)
                {
                    throw new ArgumentNullException("fileData", "fileData cannot be null.");
                }

                // Get the embedded file object.
                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();

                // Set the file data.
                if (m_Compress)
                {
                    // /Filter is set when compressing and removed otherwise, so switching Compress
                    // off after a compressed write leaves no stale /FlateDecode on raw bytes.
                    embeddedFileObject.Stream = PDFIO.FlateEncode(value);
                    embeddedFileObject.Dictionary.SetName("/Filter", "/FlateDecode");
                }
                else
                {
                    embeddedFileObject.Stream = value;
                    embeddedFileObject.Dictionary.RemoveObject("/Filter");
                }
                // /DL and /Size record the uncompressed length, e.g. 10000 bytes that compress to
                // 3000 still store 10000.
                embeddedFileObject.Dictionary.SetValue("/DL", value.Length);

                // Set the file size.
                PDFDictionary paramsDict = embeddedFileObject.Dictionary.GetDictionary("/Params", null);
                if (paramsDict == null)
                {
                    paramsDict = new PDFDictionary();
                    embeddedFileObject.Dictionary.SetValue("/Params", paramsDict);
                }
                paramsDict.SetValue("/Size", value.Length);

                // Update the modification date.
                ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/Sets the file mime type of the attached file.
        /// </summary>
        public string MimeType
        {
            get
            {
                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();


                string mimeType = embeddedFileObject.Dictionary.GetString("/Subtype", "");
                // A stored name starts with '/', so the first character is dropped before
                // unescaping. A missing /Subtype yields "".
                if (mimeType.Length > 0)
                {
                    // Skip the leading '/'
                    mimeType = PDFIO.UnescapeName(mimeType.Substring(1));
                }

                return mimeType;
            }
            set
            {
                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();

                // The value is escaped so characters like '/' or spaces in a MIME type such as
                // "text/plain" do not break the PDF name token.
                string escapedMimeType = PDFIO.EscapeName(value);
                embeddedFileObject.Dictionary.SetName("/Subtype", "/" + escapedMimeType);
            }
        }

        /// <summary>
        /// Gets/Set the attachment description.
        /// </summary>
        public string Description
        {
            get
            {
                return m_AttachmentObject.Dictionary.GetString("/Desc", "");
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    m_AttachmentObject.Dictionary.RemoveObject("/Desc");
                }
                else
                {
                    m_AttachmentObject.Dictionary.SetValue("/Desc", value);
                }

                // Update the modification date.
                ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets/Sets the date of creation of the embedded file.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                DateTime creationDate = DateTime.MinValue;

                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();
                PDFDictionary paramsDict = embeddedFileObject.Dictionary.GetDictionary("/Params", null);

                if (paramsDict != null)
                {
                    string dateString = paramsDict.GetString("/CreationDate", "");

                    // A missing or empty /CreationDate reads back as DateTime.MinValue rather than
                    // throwing.
                    if (dateString != "")
                    {
                        creationDate = GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(dateString);
                    }
                }

                return creationDate;
            }
            set
            {
                PDFCosObject cosObject = GetEmbeddedFileObject();
                PDFDictionary paramsDict = cosObject.Dictionary.GetDictionary("/Params", null);

                if (paramsDict == null)
                {
                    paramsDict = new PDFDictionary();
                    cosObject.Dictionary.SetValue("/Params", paramsDict);
                }

                paramsDict.SetValue("/CreationDate", value);
            }
        }

        /// <summary>
        /// Gets/Sets the date of last modification of the embedded file.
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                DateTime modifyDate = DateTime.MinValue;

                PDFCosObject embeddedFileObject = GetEmbeddedFileObject();
                PDFDictionary paramsDict = embeddedFileObject.Dictionary.GetDictionary("/Params", null);

                if (paramsDict != null)
                {
                    string dateString = paramsDict.GetString("/ModDate", "");

                    if (dateString != "")
                    {
                        modifyDate = GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(dateString);
                    }
                }
                return modifyDate;
            }
            set
            {
                PDFCosObject cosObject = GetEmbeddedFileObject();
                PDFDictionary paramsDict = cosObject.Dictionary.GetDictionary("/Params", null);

                if (paramsDict == null)
                {
                    paramsDict = new PDFDictionary();
                    cosObject.Dictionary.SetValue("/Params", paramsDict);
                }

                paramsDict.SetValue("/ModDate", value);
            }
        }

        /// <summary>
        /// Gets/Sets the portfolio attributes.
        /// </summary>
        public PDFPortfolioAttributes PortfolioAttributes
        {
            get
            {
                return this.m_PortfolioAttributes;
            }
            set
            {
                // Assigning the same instance again is a no-op. Null removes /CI, so the
                // dictionary and the field stay in step.
                if (this.m_PortfolioAttributes != value)
                {
                    this.m_PortfolioAttributes = value;

                    if (this.m_PortfolioAttributes != null)
                    {
                        // The attachment shares the attributes' dictionary rather than a copy, so
                        // later edits to the attributes appear in the PDF.
                        Dictionary["/CI"] = this.m_PortfolioAttributes.Dictionary;
                    }
                    else
                    {
                        Dictionary.RemoveObject("/CI");
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        private byte[] GetFileBytes(string file)
        {
            // The whole file is loaded into memory in one array sized from its length, so very
            // large files need matching memory.
            FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            byte[] fileData = new byte[fs.Length];
            fs.Read(fileData, 0, fileData.Length);
            fs.Close();
            return fileData;
        }

        private PDFCosObject GetEmbeddedFileObject()
        {
            // This assumes /EF and its /F entry exist. A wrapped file spec without them fails here
            // with a null reference.
            PDFDictionary embeddedFileDict = m_AttachmentObject.Dictionary.GetDictionary("/EF", null);
            PDFCosObject embeddedFileObject = embeddedFileDict.GetCosObject("/F", null);

            return embeddedFileObject;
        }

        #endregion

    }
}
