using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Determines the way pdf document should be loaded.
    /// </summary>
    public class PDFDocumentLoadOptions
    {
        #region Fields

        /// <summary>
        /// The bytes of the password used for opening the file.
        /// </summary>
        private byte[] password;
        /// <summary>
        /// The unicode password used for opening the file.
        /// </summary>
        private string unicodePassword;
        /// <summary>
        /// Whether to load form fields in the pdf file.
        /// </summary>
        private bool loadFormFields;
        /// <summary>
        /// Whether to load page contents while loading the file.
        /// </summary>
        private bool loadPageContent;
        /// <summary>
        /// Whether to load the bookmarks of the pdf file.
        /// </summary>
        private bool loadBookmarks;
        /// <summary>
        /// Whether to load the threads of the pdf file.
        /// </summary>
        private bool loadThreads;
        /// <summary>
        /// Whether to load the destinations of the pdf file.
        /// </summary>
        private bool loadDestinations;
        /// <summary>
        /// Whether to load the JavaScript entries in the file.
        /// </summary>
        private bool loadJavaScript;
        /// <summary>
        /// Whether to load the document attachments in the file.
        /// </summary>
        private bool loadDocumentAttachments;
        /// <summary>
        /// Whether to check bookmarks for cyclic references.
        /// </summary>
        private bool checkCyclicBookmarks;
        /// <summary>
        /// Whether to load page as canvas to operate with graphics.
        /// </summary>
        private bool createPageCanvas;
        /// <summary>
        /// Whether to load the document structure tree.
        /// </summary>
        private bool loadStructureTree;
        /// <summary>
        /// Whether the PDF4NET should try to repair loading documents in case when structure is damaged.
        /// </summary>
        private bool tryRepairDamagedFiles;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of PDFDocumentLoadOptions object.
        /// </summary>
        public PDFDocumentLoadOptions() : this(true)
        {
        } //PDFDocumentLoadOptions()

        /// <summary>
        /// Creates an instance of PDFDocumentLoadOptions object with specified value of whether to load page content. 
        /// </summary>
        /// <param name="load"></param>
        public PDFDocumentLoadOptions(bool load)
        {
            // The single flag switches all seven optional parts on or off together; with false,
            // page content, bookmarks, threads, destinations, JavaScript, attachments and the
            // structure tree are all skipped.
            this.loadPageContent = load;
            this.loadBookmarks = load;
            this.loadThreads = load;
            this.loadDestinations = load;
            this.loadJavaScript = load;
            this.loadDocumentAttachments = load;
            this.loadStructureTree = load;

            // These settings do not follow the flag: no byte password, page canvas on, no cyclic
            // bookmark check, damaged-file repair on.
            this.password = null;
            this.createPageCanvas = true;
            this.checkCyclicBookmarks = false;
            this.tryRepairDamagedFiles = true;

            // Form fields load even when the flag is false, so the file-loading overloads that
            // pass false still get form fields.
            this.loadFormFields = true;
        } //PDFDocumentLoadOptions() 

        /// <summary>
        /// Creates an instance of PDFDocumentLoadOptions object with specified password.
        /// </summary>
        /// <param name="password"></param>
        public PDFDocumentLoadOptions(byte[] password)
            : this()
        {
            // Runs the parameterless constructor first, so every optional part is loaded and only
            // the byte password differs from the defaults.
            this.password = password;
        } //PDFDocumentLoadOptions() 
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the bytes of the password used for opening the file.
        /// </summary>
		public byte[] Password
		{
			get
			{
				return password;
			}	
			set
			{
				password = value;
			}		
		} //Password

        /// <summary>
        /// Gets or sets the unicode password used for opening the file.
        /// </summary>
        public string UnicodePassword
        {
            get
            {
                return unicodePassword;
            }
            set
            {
                this.unicodePassword = value;
            }
        } //UnicodePassword

        /// <summary>
        /// Gets or sets whether to load form fields while loading the file.
        /// </summary>
        public bool LoadFormFields
        {
            get { return this.loadFormFields; }
            set { this.loadFormFields = value; }

        } //LoadFormFields

        /// <summary>
        /// Gets or sets whether to check bookmarks for cyclic references.
        /// </summary>
        public bool CheckCyclicBookmarks
        {
            get
            {
                return checkCyclicBookmarks;
            }
            set
            {
                checkCyclicBookmarks = value;
            }
        } //CheckCyclicBookmarks

        /// <summary>
        /// Gets or sets whether to load page as canvas to operate with graphics.
        /// </summary>
        public bool CreatePageCanvas
        {
            get { return createPageCanvas; }
            set { createPageCanvas = value; }
        } //CreatePageCanvas

        /// <summary>
        /// Gets or sets whether to load the page content while loading the document.
        /// </summary>
		public bool LoadPageContent
		{
			get
			{
				return loadPageContent;
			}	
			set
			{
				loadPageContent = value;
			}		
		} //LoadPageContent

        /// <summary>
        /// Gets or sets whether to load the document bookmarks while loading the document.
        /// </summary>
		public bool LoadBookmarks
		{
			get
			{
				return loadBookmarks;
			}	
			set
			{
				loadBookmarks = value;
			}		
		} //LoadBookmarks

        /// <summary>
        /// Gets or sets whether to load the document thread while loading the document.
        /// </summary>
		public bool LoadThreads
		{
			get
			{
				return loadThreads;
			}	
			set
			{
				loadThreads = value;
			}		
		} //LoadThreads

        /// <summary>
        /// Gets or sets whether to load the document destinations while loading the document.
        /// </summary>
		public bool LoadDestinations
		{
			get
			{
				return loadDestinations;
			}	
			set
			{
				loadDestinations = value;
			}		
		} //LoadDestinations

        /// <summary>
        /// Gets or sets whether to load the document JavaScript entries while loading the document.
        /// </summary>
		public bool LoadJavaScript
		{
			get
			{
				return loadJavaScript;
			}	
			set
			{
				loadJavaScript = value;
			}		
		} //LoadJavaScript

        /// <summary>
        /// Gets or sets whether to load the document attachments while loading the document.
        /// </summary>
		public bool LoadDocumentAttachments
		{
			get
			{
				return loadDocumentAttachments;
			}	
			set
			{
				loadDocumentAttachments = value;
			}		
		} //LoadDocumentAttachments
        
        /// <summary>
        /// Gets or sets whether to load the document structure tree while loading the document.
        /// </summary>
		public bool LoadStructureTree
		{
			get
			{
				return loadStructureTree;
			}	
			set
			{
				loadStructureTree = value;
			}		
		} //LoadStructureTree

        /// <summary>
        /// Gets or sets whether the PDF4NET should try to repair loading documents in case when structure is damaged.
        /// </summary>
        public bool TryRepairDamagedFiles
		{
			get
			{
				return tryRepairDamagedFiles;
			}	
			set
			{
				tryRepairDamagedFiles = value;
			}		
		} //TryRepairDamagedFiles
        #endregion
    } //PDFDocumentLoadOptions
} //namespace GARSALIX.Components.PDF4NET
