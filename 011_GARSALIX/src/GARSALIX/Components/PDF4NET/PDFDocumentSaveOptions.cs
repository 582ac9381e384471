using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Determines the way document will be saved.
    /// </summary>
    public class PDFDocumentSaveOptions
    {
        #region Fields

        /// <summary>
        /// Whether to save file optimized for Web viewing by allowing large files to be viewed from a network server.
        /// </summary>
        private bool fastWebView;
        /// <summary>
        /// Whether to save file incrementally.
        /// </summary>
        private bool incrementalUpdate;
        /// <summary>
        /// Determines the format on saving the document.
        /// </summary>
        private PDFDocumentSaveFormat pdfSaveFormat;
        /// <summary>
        /// Whether to allow signature fields modifications after signing. (False by default).
        /// </summary>
        private bool allowInteractiveSignatures;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of PDFDocumentSaveOptions object.
        /// </summary>
        public PDFDocumentSaveOptions()
        {
            // The signature flag is left at the bool default of false.
            this.fastWebView = false;
            this.incrementalUpdate = false;
            pdfSaveFormat = PDFDocumentSaveFormat.Regular;
        } //PDFDocumentSaveOptions() 

        /// <summary>
        /// Creates an instance of PDFDocumentSaveOptions object from another instance of PDFDocumentSaveOptions object.
        /// </summary>
        /// <param name="dso"></param>
        internal PDFDocumentSaveOptions(PDFDocumentSaveOptions dso)
        {
            this.fastWebView = dso.FastWebView;
            this.incrementalUpdate = dso.IncrementalUpdate;
            this.allowInteractiveSignatures = dso.AllowInteractiveSignatures;
            this.pdfSaveFormat = dso.SaveFormat;
        } //PDFDocumentSaveOptions() 
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether to save file optimized for Web viewing by allowing large files to be viewed from a network server.
        /// </summary>
        public bool FastWebView
		{
			get
			{
				return fastWebView;
			}	
			set
			{
				fastWebView = value;
			}		
		} //FastWebView

        /// <summary>
        /// Gets or sets whether to save file incrementally by appending object changes at the end of file instead of recreating the whole file.
        /// </summary>
        public bool IncrementalUpdate
        {
            get
            {
                return incrementalUpdate;
            }
            set
            {
                incrementalUpdate = value;
            }
        } //IncrementalUpdate

        /// <summary>
        /// Gets or sets the format on saving the document. Can be only Regular or ReaderExtended.
        /// </summary>
        public PDFDocumentSaveFormat SaveFormat
        {
            get
            {
                return pdfSaveFormat;
            }
            set
            {
                pdfSaveFormat = value;
            }
        } //SaveFormat

        /// <summary>
        /// Gets or sets whether to allow signature fields modifications after signing. (False by default).
        /// </summary>
        public bool AllowInteractiveSignatures
        {
            get
            {
                return this.allowInteractiveSignatures;
            }
            set
            {
                this.allowInteractiveSignatures = value;
            }
        } //AllowInteractiveSignatures
        #endregion
    } //PDFDocumentSaveOptions 
} //namespace GARSALIX.Components.PDF4NET
