/*
 * Wraps a parsed PDF file and exposes its catalog-level features as typed objects: pages, form,
 * bookmarks, attachments, scripts, actions, metadata and layers. Some setters write straight into
 * the catalog dictionary; other state is pushed back only at save time. Constructors either create
 * an empty file or parse one from a stream, and Initialize then builds each collection from the
 * catalog. A full save (SaveDocument) runs a fixed chain of preparation steps, compresses page
 * content, writes through the parser and then patches digital signatures into the written bytes. A
 * partial save spreads the same work over BeginSave, SavePage or SavePageContent, and EndSave,
 * which share partialSaveContext and saveSessionID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Forms.XFA;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Actions;
using System.IO;
using GARSALIX.Components.PDF4NET.Portfolios;
using GARSALIX.Components.PDF4NET.Security;
using System.Security.Cryptography.X509Certificates;

namespace GARSALIX.Components.PDF4NET {
	/// <summary>
	/// Provides support for loading and modifying PDF documents.
	/// </summary>
	public class PDFDocument : IDisposable {
		#region class members

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Cos.PDFWriterContext partialSaveContext;

		/// <summary>
		/// Internal usage only: ID of the save in progress, which the objects of PDF4NET.cs compare.
		/// </summary>
		private int saveSessionID;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private bool isNewDocument;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFFile.PDFFile documentFile;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Dictionary<string, object> sharedObjectsCache;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private bool isValidSerialNumber;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFOutputIntentCollection outputIntents;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private byte[] documentId;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFVersionExtension versionExtension;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageNumber defaultPageNumber;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageBackground pageBackground;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Double pageWidth;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Double pageHeight;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageSize pageSize;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageOrientation pageOrientation;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageCollection pageCollection;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Security.PDFSecurityManager securityManager;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private Portfolios.PDFPortfolioInformation portfolioInformation;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFXMPMetadata metadata;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFDocumentInformation documentInformation;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFViewerPreferences viewerPreferences;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFForm form;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFBookmarkCollection bookmarks;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFPageNumberingRangeCollection pageNumberingRanges;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFDocumentAttachmentCollection attachments;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptCollection javaScripts;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFAction documentOpenAction;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptAction beforeCloseAction;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptAction beforeSaveAction;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptAction afterSaveAction;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptAction beforePrintAction;

		/// <summary>
		/// Internal usage only.
		/// </summary>
		private PDFJavaScriptAction afterPrintAction;

		#endregion

		#region constructors

		/// <summary>
		/// Creates new PDF document.
		/// </summary>
		public PDFDocument() {
			// A new document starts from an empty PDFFile, so every later catalog lookup goes to
			// that file's parser just as it would for a loaded file.
			documentFile = new PDFFile.PDFFile();
			// SaveDocument and Save(string, PDFDocumentSaveOptions) read this flag to turn off
			// incremental update, because a new document has no earlier bytes to append to.
			isNewDocument = true;
			// A new document always creates page canvases and skips the cyclic bookmark check,
			// since it has no outlines yet to walk.
			Initialize(documentFile, true, false);
		}

		/// <summary>
		/// Loads PDF document from file.
		/// </summary>
		/// <param name="pdfFile">File name to load from.</param>
		public PDFDocument(string pdfFile) :
            this (pdfFile, new FileStream(pdfFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite), new PDFDocumentLoadOptions()) {

		}

		/// <summary>
		/// Loads PDF document from file.
		/// </summary>
		/// <param name="pdfFile">File name to load from.</param>
		/// <param name="password">User/Owner password needed for decrypting document (can be null).</param>
		public PDFDocument(string pdfFile, byte[] password) : 
            this (pdfFile, new FileStream(pdfFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite), password) {
        }

		/// <summary>
		/// Loads PDF document from file.
		/// </summary>
		/// <param name="pdfFile">File name to load from.</param>
		/// <param name="loadOptions">Load options.</param>
		public PDFDocument(string pdfFile, PDFDocumentLoadOptions loadOptions) : 
            this (pdfFile, new FileStream(pdfFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite), loadOptions) {
        }

		/// <summary>
		/// Loads PDF document from stream.
		/// </summary>
		/// <param name="stream">A stream containing PDF document.</param>
        public PDFDocument(Stream stream) : this(stream, new PDFDocumentLoadOptions()) {
        }

		/// <summary>
		/// Loads PDF document from stream.
		/// </summary>
		/// <param name="stream">A stream containing PDF document.</param>
		/// <param name="password">User/Owner password needed for decrypting document (can be null).</param>
        public PDFDocument(Stream stream, byte[] password)  : this("", stream, password) {
        }

		/// <summary>
		/// Loads PDF document from stream.
		/// </summary>
		/// <param name="stream">A stream containing PDF document.</param>
		/// <param name="loadOptions">Load options.</param>
		public PDFDocument(Stream stream, PDFDocumentLoadOptions loadOptions)  : this("", stream, loadOptions) {
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal PDFDocument(string fileName, Stream stream, byte[] password) : this (fileName, stream, new PDFDocumentLoadOptions(password)) {
        }

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal PDFDocument(string fileName, Stream stream, PDFDocumentLoadOptions loadOptions) {
			// Every loading overload ends here. File-name overloads pass the name with a
			// FileStream they opened themselves; stream overloads pass an empty name with the
			// caller's stream.
			try {
                // The whole file is parsed first, because Initialize reads the catalog, pages,
                // names and outlines through documentFile.Parser.
                documentFile = PDFFile.PDFFile.FromFile(fileName, stream, loadOptions, true);
                // The canvas and cyclic-bookmark switches come from the caller's load options,
                // unlike the parameterless constructor, which fixes them to true and false.
                Initialize(documentFile, loadOptions.CreatePageCanvas, loadOptions.CheckCyclicBookmarks);
                // The parser's security manager is kept so it can be handed back to the parser on
                // save. SaveDocument passes it on only when its IsImported flag is false.
                securityManager = documentFile.Parser.SecurityManager;
			}
			catch (Exception pdfException) {
				// Failures in parsing and in Initialize are both rethrown as PDFParserException,
				// with the original exception as the inner exception.
				throw new PDFParserException("Cannot load PDF file.", pdfException);
			}
			finally {
				// Only a stream opened from a file name is closed. A stream passed in by the
				// caller is left open and stays the caller's to dispose.
				if (fileName != "") {
					stream.Close();
				}
			}
		}
		
		#endregion
		
		#region properties

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal PDFFile.PDFFile File {
			// Returns null after Dispose, so catalog access through this property only works on an
			// undisposed document.
			get { return documentFile; }
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal Dictionary<string, object> SharedObjectsCache {
			// Created empty in Initialize and never cleared by this class; the same dictionary
			// lives as long as the document.
			get { return sharedObjectsCache; }
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal bool IsValidSerialNumber {
			// Stays false until SerialNumber is assigned. CompressPage checks it together with
			// PDFFile.IsValidSerialNumber.
			get { return isValidSerialNumber; }
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
		internal int SaveSessionID {
			// Holds a new random number for each BeginSave or SaveDocument call, so it identifies
			// the most recent save.
			get { return saveSessionID; }
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the output intents of the document.
		/// </summary>
		public PDFOutputIntentCollection OutputIntents {
			// Returns the object built by LoadOutputIntents, or null when the catalog had no
			// /OutputIntents array.
			get { return outputIntents; }
			set { 
				// The field is updated before the catalog, so the getter reflects the new value
				// even if the catalog write throws.
				outputIntents = value;
				if (outputIntents != null) {
					// Stores the collection's own array in the catalog, so the collection and the
					// catalog entry stay in step without a copy at save time.
					Dictionary["/OutputIntents"] = outputIntents.OutputIntentArray;
                }
                else {
                    // Assigning null removes the key entirely instead of leaving an empty array in
                    // the catalog.
                    Dictionary.RemoveObject("/OutputIntents");
                }
			}
		}

		/// <summary>
		/// License string that should be used for this document.
		/// Not meant to be used by user.
		/// </summary>
		public string SerialNumber {
			set {
                // Write-only: the result is stored in isValidSerialNumber and later decides
                // whether CompressPage calls InsertTrialMessage on each page.
                isValidSerialNumber = global::pdf4net_symbol021.LicenseHelper.ValidateSerialNumber(value,
                    "GARSALIX.Components.PDF4NET.GARSALIX.Components.PDF4NET.License.GARSALIX.Components.PDF4NET.lic",
                    "GARSALIX.Components.PDF4NET.GARSALIX.Components.PDF4NET.License.GARSALIX.Components.PDF4NET.plsk");
			}
		}

		/// <summary>
        /// The document catalog dictionary (see catalog dictionary in PDF Reference).
		/// </summary>
		public PDFDictionary Dictionary {
			// Every catalog-level read and write in this class goes through the parser's document
			// catalog object.
			get { return File.Parser.DocumentCatalog.Dictionary; }
		}

		/// <summary>
		/// The document ID in hexadecimal form.
		/// </summary>
		public string ID {
			// documentId is filled with 16 random bytes in Initialize, so this returns 32 hex
			// characters and differs for each instance, loaded or new.
			get { return PDFStringHelper.BytesToHex(documentId); }
		}

		/// <summary>
		/// Gets or sets the version of the PDF this document uses.
		/// </summary>
		public PDFVersion PDFVersion {
			get {
				// Unknown is returned both when /Version is missing (the default "" matches no
				// case) and when it holds a value outside 1.0 to 1.7.
				PDFVersion result = PDFVersion.Unknown;
				// Reads the catalog's /Version name, stored with its leading slash, rather than
				// the file header version.
				string version = File.Parser.DocumentCatalog.Dictionary.GetValue("/Version", "");
				switch (version) {
					case "/1.0" : result = PDFVersion.Version10;
						break;
					case "/1.1" : result = PDFVersion.Version11;
						break;
					case "/1.2" : result = PDFVersion.Version12;
						break;
					case "/1.3" : result = PDFVersion.Version13;
						break;
					case "/1.4" : result = PDFVersion.Version14;
						break;
					case "/1.5" : result = PDFVersion.Version15;
						break;
					case "/1.6" : result = PDFVersion.Version16;
						break;
					case "/1.7" : result = PDFVersion.Version17;
						break;
				}
				return result;
			}
			set {
				// Unknown cannot be written, because it has no matching name value.
				if (value == PDFVersion.Unknown) {
					throw new ArgumentOutOfRangeException("PDFVersion", "PDFVersion cannot be set to unknown.");
				}
				// Any enum value not listed below is written as /1.4.
				string version = "/1.4";
				switch (value) {
					case PDFVersion.Version10 : version = "/1.0";
						break;
					case PDFVersion.Version11 : version = "/1.1";
						break;
					case PDFVersion.Version12 : version = "/1.2";
						break;
					case PDFVersion.Version13 : version = "/1.3";
						break;
					case PDFVersion.Version14 : version = "/1.4";
						break;
					case PDFVersion.Version15 : version = "/1.5";
						break;
					case PDFVersion.Version16 : version = "/1.6";
						break;
					case PDFVersion.Version17 : version = "/1.7";
						break;
				}
				// Written as a PDF name, for example PDFVersion.Version17 becomes /1.7, matching
				// the form the getter parses back.
				File.Parser.DocumentCatalog.Dictionary.SetName("/Version", version);
			}
		}

        /// <summary>
        /// Gets or sets the PDFVersionExtension for this document.
        /// </summary>
        public PDFVersionExtension VersionExtension
        {
            get
            {
                // Never filled in by Initialize, so on a loaded document this stays null even when
                // the catalog already has an /Extensions entry.
                return versionExtension;
            }
            set
            {
                // Assigning the same reference again does nothing, so the catalog is not touched a
                // second time.
                if (versionExtension != value)
                {
                    versionExtension = value;
                    if (versionExtension != null)
                    {
                        // Both /Extensions and its /ADBE entry are created on demand, so assigning
                        // an extension works on catalogs that have neither.
                        PDFDictionary extensions = File.Parser.DocumentCatalog.Dictionary.GetValue("/Extensions", (PDFDictionary)null);
                        if (extensions == null)
                        {
                            extensions = new PDFDictionary();
                            File.Parser.DocumentCatalog.Dictionary["/Extensions"] = extensions;
                        }
                        PDFDictionary adobe = extensions.GetValue("/ADBE", (PDFDictionary)null);
                        if (adobe == null)
                        {
                            adobe = new PDFDictionary();
                            extensions["/ADBE"] = adobe;
                        }
                        // Only /ExtensionLevel and /BaseVersion are copied from the extension's
                        // dictionary; later changes to other keys in that dictionary do not reach
                        // the catalog.
                        adobe["/ExtensionLevel"] = versionExtension.Dictionary["/ExtensionLevel"];
                        adobe["/BaseVersion"] = versionExtension.Dictionary["/BaseVersion"];
                    }
                    else
                    {
                        // Clearing removes only the two copied entries. Empty /ADBE and
                        // /Extensions dictionaries stay in the catalog.
                        PDFDictionary extensions = File.Parser.DocumentCatalog.Dictionary.GetValue("/Extensions", (PDFDictionary)null);
                        if (extensions != null)
                        {
                            PDFDictionary adobe = extensions.GetValue("/ADBE", (PDFDictionary)null);
                            //remove extension because PDFVersionExtension == null
                            if (adobe != null)
                            {
                                adobe.RemoveObject("/ExtensionLevel");
                                adobe.RemoveObject("/BaseVersion");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
		/// Gets or sets the page number.
		/// </summary>
		public PDFPageNumber PageNumber {
			// Used only by AddPage; changing it later does not affect pages that already exist.
			get { return defaultPageNumber; }
			set { defaultPageNumber = value; }
		}

		/// <summary>
		/// Gets or sets the page background.
		/// </summary>
		public PDFPageBackground PageBackground {
			// Applied to each page created by AddPage. SaveOptionalContent and GetLayersArray
			// later read page backgrounds to build layer data.
			get { return pageBackground; }
			set { pageBackground = value; }
		}

		/// <summary>
		/// Gets or sets the page width.
		/// </summary>
		public Double PageWidth {
			// Default 612, set in Initialize. Only AddPage reads it, so existing pages keep their
			// width.
			get { return pageWidth; }
			set { pageWidth = value; }
		}

		/// <summary>
		/// Gets or sets the page height.
		/// </summary>
		public Double PageHeight {
			// Default 792, set in Initialize. Only AddPage reads it.
			get { return pageHeight; }
			set { pageHeight = value; }
		}

		/// <summary>
		/// Gets or sets the page size.
		/// </summary>
		public PDFPageSize PageSize {
			get { return pageSize; }
			set {
				// The size is stored first; each matching branch then overwrites PageWidth and
				// PageHeight in PDF points (1/72 inch). For example, A4 gives 595 × 842.
				pageSize = value;
				if (pageSize == PDFPageSize.A0) {
					// Sizes with no branch here keep whatever width and height were set before.
					PageWidth = 2380;
					PageHeight = 3368;
				}
				if (pageSize == PDFPageSize.A1) {
					PageWidth = 1684;
					PageHeight = 2380;
				}
				if (pageSize == PDFPageSize.A2) {
					PageWidth = 1190;
					PageHeight = 1684;
				}
				if (pageSize == PDFPageSize.A3) {
					PageWidth = 842;
					PageHeight = 1190;
				}
				if (pageSize == PDFPageSize.A4) {
					PageWidth = 595;
					PageHeight = 842;
				}
				if (pageSize == PDFPageSize.A5) {
					PageWidth = 420;
					PageHeight = 595;
				}
				if (pageSize == PDFPageSize.B4) {
					PageWidth = 729;
					PageHeight = 1032;
				}
				if (pageSize == PDFPageSize.B5) {
					PageWidth = 516;
					PageHeight = 729;
				}
				if (pageSize == PDFPageSize.Letter) {
					PageWidth = 612;
					PageHeight = 792;
				}
				if (pageSize == PDFPageSize.Legal) {
					PageWidth = 612;
					PageHeight = 1008;
				}
				if (pageSize == PDFPageSize.Tabloid) {
					PageWidth = 792;
					PageHeight = 1224;
				}
				if (pageSize == PDFPageSize.Ledger) {
					// Ledger is the only landscape entry: Tabloid's 792 × 1224 with the sides
					// swapped.
					PageWidth = 1224;
					PageHeight = 792;
				}
				if (pageSize == PDFPageSize.Statement) {
					PageWidth = 396;
					PageHeight = 612;
				}
				if (pageSize == PDFPageSize.Executive) {
					PageWidth = 540;
					PageHeight = 720;
				}
				if (pageSize == PDFPageSize.Folio) {
					PageWidth = 612;
					PageHeight = 936;
				}
				if (pageSize == PDFPageSize.Quarto) {
					PageWidth = 610;
					PageHeight = 780;
				}
				if (pageSize == PDFPageSize.Size10x14) {
					PageWidth = 720;
					PageHeight = 1008;
				}
			}
		}

		/// <summary>
		/// Gets or sets the page orientation.
		/// </summary>
		public PDFPageOrientation PageOrientation {
			get { return pageOrientation; }
			// Stored only for AddPage, which copies it onto each new page; it does not swap
			// PageWidth and PageHeight.
			set { pageOrientation = value; }
		}

		/// <summary>
        /// Gets the collection of pages in this document.
		/// </summary>
		public PDFPageCollection Pages {
			// Built in Initialize with this document as owner. Most save steps and the destination
			// lookups index into it.
			get { return pageCollection; }
		}

		/// <summary>
		/// Gets or sets the security manager (used for securing documents).
		/// </summary>
		public PDFSecurityManager SecurityManager {
			// Handed to the parser by BeginSave, SavePage, SavePageContent and EndSave as it
			// stands. SaveDocument passes it only when IsImported is false.
			get { return securityManager; }
			set { securityManager = value; }
		}

        /// <summary>
        /// Gets or sets the portfolio information.
        /// </summary>
        public PDFPortfolioInformation PortfolioInformation
        {
            get
            {
                // Built by LoadPortfolioInformation when the catalog has a /Collection dictionary,
                // otherwise null.
                return portfolioInformation;
            }
            set
            {
                // Reassigning the same object is a no-op.
                if (portfolioInformation != value)
                {
                    portfolioInformation = value;
                    if (portfolioInformation != null)
                    {
                        // The portfolio's own dictionary goes into /Collection, so later edits
                        // through the object show up in the catalog.
                        File.Parser.DocumentCatalog.Dictionary.SetDictionary("/Collection", portfolioInformation.Dictionary);
                    }
                    else
                    {
                        // Setting null removes /Collection, which leaves the document without
                        // portfolio information.
                        File.Parser.DocumentCatalog.Dictionary.RemoveObject("/Collection");
                    }
                }
            }
        }

		/// <summary>
		/// Document metadata.
		/// </summary>
		public PDFXMPMetadata Metadata {
			// Set during loading only when /Metadata is an object. Assigning it does not touch the
			// catalog; SaveMetadata writes or removes /Metadata at save time.
			get { return metadata; }
			set { metadata = value; }
		}

		/// <summary>
		/// Internal document information.
		/// </summary>
		public PDFDocumentInformation DocumentInformation {
			get { return documentInformation; }
			set {
				// Reassigning the same object does nothing.
				if (documentInformation != value) {
					documentInformation = value;
					if (documentInformation != null) {
                        // The parser is pointed at the wrapper's info object, so the parser writes
                        // the new information.
                        File.Parser.DocumentInformation = documentInformation.DocInfoObject;
					}
					else {
                        // Clearing also removes /Metadata from the catalog, although the metadata
                        // field itself is left as it was.
                        File.Parser.DocumentInformation = null;
                        File.Parser.DocumentCatalog.Dictionary.RemoveObject("/Metadata");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the viewer preferences for this document.
		/// </summary>
		public PDFViewerPreferences ViewerPreferences {
			// Built during loading only when /ViewerPreferences is a dictionary.
			get { return viewerPreferences; }
			set {
				if (viewerPreferences != value) {
					viewerPreferences = value;
					if (viewerPreferences != null) {
                        // The wrapper's own dictionary is stored, so later property changes on it
                        // reach the catalog.
                        File.Parser.DocumentCatalog.Dictionary.SetDictionary("/ViewerPreferences", viewerPreferences.Dictionary);
					}
					else {
                        // null removes the catalog entry instead of writing an empty dictionary.
                        File.Parser.DocumentCatalog.Dictionary.RemoveObject("/ViewerPreferences");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the display mode.
		/// </summary>
		public PDFDisplayMode DisplayMode {
			get {
				// UseNone is the fallback when /PageMode is missing or cannot be parsed.
				PDFDisplayMode result = PDFDisplayMode.UseNone;
				try {
                    // Strips the leading slash of the name, so /UseOutlines becomes "UseOutlines"
                    // before the case-insensitive enum parse.
                    string pageMode = File.Parser.DocumentCatalog.Dictionary.GetValue("/PageMode", "/UseNone").Substring(1);
					// Enum.Parse throws for unknown names, and Substring throws on an empty value.
					// The empty catch turns both into the UseNone result.
					result = (PDFDisplayMode)Enum.Parse(typeof(PDFDisplayMode), pageMode, true);
				}
				catch {
				}
                return result;
			}
			set {
				// The current value is parsed first, so writing the same mode again leaves the
				// catalog untouched.
				if (DisplayMode != value) {
                    // The enum name is written with a slash in front, the same form the getter
                    // strips.
                    File.Parser.DocumentCatalog.Dictionary.SetName("/PageMode", "/" + value.ToString());
				}
			}
		}

		/// <summary>
		/// Gets or sets the page layout for this document.
		/// </summary>
		public PDFPageLayout PageLayout {
			get {
				// SinglePage is the fallback when /PageLayout is missing or does not parse.
				PDFPageLayout result = PDFPageLayout.SinglePage;
				try {
					// Same parse as DisplayMode: the leading slash is dropped, then the name is
					// parsed case-insensitively and unknown names fall back to SinglePage.
					string pageLayout = File.Parser.DocumentCatalog.Dictionary.GetValue("/PageLayout", "/SinglePage").Substring(1);
					result = (PDFPageLayout)Enum.Parse(typeof(PDFPageLayout), pageLayout, true);
				}
				catch {
				}
				return result;
			}
			set {
				// No write happens when the parsed current layout already equals the value.
				if (PageLayout != value) {
                    File.Parser.DocumentCatalog.Dictionary.SetName("/PageLayout", "/" + value.ToString());
				}
			}
		}

		/// <summary>
		/// Gets the form for this document.
		/// </summary>
		public PDFForm Form {
			// Always set, because Initialize calls LoadForm for both new and loaded documents.
			get { return form; }
		}

		/// <summary>
		/// Gets the XFAForm for this document.
		/// </summary>
		public XFAForm XFAForm {
			// Goes through the form, which always exists after construction.
			get { return form.XFAForm; }
		}

		/// <summary>
		/// Gets the bookmarks collection.
		/// </summary>
		public PDFBookmarkCollection Bookmarks {
			// Never null after Initialize. For a document without outlines it is an empty
			// collection backed by an /Outlines object created during loading.
			get { return bookmarks; }
		}

		/// <summary>
		/// Gets the page number ranges used for this document.
		/// </summary>
		public PDFPageNumberingRangeCollection PageNumberingRanges {
			// Always built in Initialize. GetPageLabel and SavePageNumberingRanges rely on it
			// being non-null.
			get { return pageNumberingRanges; }
		}

		/// <summary>
		/// Gets the attachments for this document.
		/// </summary>
        public PDFDocumentAttachmentCollection Attachments
        {
			// Can be null: LoadAttachments creates the collection only when /Names is missing or
			// /EmbeddedFiles is not a PDFReference.
			get { return attachments; }
		}

		/// <summary>
		/// Gets the JavaScripts for this document.
		/// </summary>
		public PDFJavaScriptCollection JavaScripts {
			// Can be null under the same rule as Attachments, checked against the /JavaScript
			// entry instead.
			get { return javaScripts; }
		}

		/// <summary>
		/// Gets or sets the open action for this document.
		/// </summary>
		public PDFAction OpenAction {
			// Loaded only when /OpenAction is a dictionary, so a document whose open action is a
			// destination array starts with null here.
			get { return documentOpenAction; }
			set {
				// The field changes first; the catalog entry is then replaced or removed to match.
				documentOpenAction = value;
				if (documentOpenAction != null) {
					// The action's own dictionary is stored in the catalog, so later edits to the
					// action object are visible there.
					Dictionary.SetDictionary("/OpenAction", documentOpenAction.Dictionary);
				}
				else {
					Dictionary.RemoveObject("/OpenAction");
				}
			}
		}

		/// <summary>
		/// Gets or sets the action to be performed before closing the document.
		/// </summary>
		public PDFJavaScriptAction BeforeCloseAction {
			get { return beforeCloseAction; }
			set {
				// Each of the five document-level triggers stores its field and then hands its /AA
				// key to SetAdditionalAction: /WC here, then /WS, /DS, /WP and /DP below.
				beforeCloseAction = value;
				// A null value removes the /WC entry and, when it was the last one, the whole /AA
				// dictionary.
				SetAdditionalAction("/WC", beforeCloseAction);
			}
		}

		/// <summary>
		/// Gets or sets the action to be performed before saving the document.
		/// </summary>
		public PDFJavaScriptAction BeforeSaveAction {
			get { return beforeSaveAction; }
			set {
				beforeSaveAction = value;
				// A null value removes the /WS trigger from /AA.
				SetAdditionalAction("/WS", beforeSaveAction);
			}
		}

		/// <summary>
		/// Gets or sets the action to be performed after saving the document.
		/// </summary>
		public PDFJavaScriptAction AfterSaveAction {
			get { return afterSaveAction; }
			set {
				afterSaveAction = value;
				// A null value removes the /DS trigger from /AA.
				SetAdditionalAction("/DS", afterSaveAction);
			}
		}

		/// <summary>
		/// Gets or sets the action to be performed before printing the document.
		/// </summary>
		public PDFJavaScriptAction BeforePrintAction {
			get { return beforePrintAction; }
			set {
				beforePrintAction = value;
				// A null value removes the /WP trigger from /AA.
				SetAdditionalAction("/WP", beforePrintAction);
			}
		}

		/// <summary>
		/// Gets or sets the action to be performed after printing the document.
		/// </summary>
		public PDFJavaScriptAction AfterPrintAction {
			get { return afterPrintAction; }
			set {
				afterPrintAction = value;
				// A null value removes the /DP trigger from /AA.
				SetAdditionalAction("/DP", afterPrintAction);
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Gets the destination with the given name from the document name tree.
		/// </summary>
		/// <param name="destinationName">Name of the destination.</param>
		/// <returns>The destination or null if not found.</returns>
		public PDFDestination GetNamedDestination(string destinationName) {
			// Built as a page destination but returned through the base type. It stays null unless
			// every step below finds what it expects.
			PDFPageDestination destination = null;
			// Only the /Dests name tree under the catalog's /Names dictionary is searched.
			PDFDictionary names = documentFile.Parser.DocumentCatalog.Dictionary.GetValue("/Names", (PDFDictionary)null);
			if (names != null) {
				PDFDictionary dests = names.GetValue("/Dests", (PDFDictionary)null);
				if (dests != null) {
					// FindNamedObject walks the whole tree and returns the value paired with the
					// exact name, or null when the value is not a PDFCosObject.
					PDFCosObject destinationObject = FindNamedObject(dests, destinationName);
					if (destinationObject != null) {
						// The found object must be a dictionary holding a non-empty /D array;
						// other layouts yield null.
						PDFArray destinationArray = destinationObject.Dictionary.GetValue("/D", (PDFArray)null);
						if (destinationArray != null && destinationArray.Length > 0) {
							// The first element of the array must be the page object itself.
							PDFCosObject pageObject = destinationArray[0] as PDFCosObject;
							if (pageObject != null) {
								destination = new PDFPageDestination(destinationArray);
								// Pages are matched by reference to their GraphicsContainerObject.
								// When none matches, the destination is still returned with Page
								// left unset.
								for (int i = 0; i < pageCollection.Count; i++) {
									if (pageCollection[i].GraphicsContainerObject == pageObject) {
										destination.Page = pageCollection[i];
										break;
									}
								}
							}
						}
					}
				}
			}
			return destination;
		}

		/// <summary>
		/// Starts a partial save of the document to the given stream.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		public void BeginSave(Stream stream) {
			// Default options mean default save format, so no PDF/A validation takes place in this
			// overload.
			PDFDocumentSaveOptions saveOptions = new PDFDocumentSaveOptions();
			// Metadata is saved before the parser writes anything, so the catalog's /Metadata
			// entry is final when the header part is written.
			SaveMetadata(saveOptions);
			Random random = new Random();
			// A new Random per call; the value becomes both saveSessionID and the writer context's
			// session number, so objects can tell this save apart from earlier ones.
			int randomNumber = random.Next(int.MaxValue);
			saveSessionID = randomNumber;
			// Partial saves never use incremental update; the false argument sets that in the
			// context.
			partialSaveContext = new Cos.PDFWriterContext(randomNumber, stream, false);
			// The visited set is shared across SavePage, SavePageContent and EndSave, each of
			// which clears it before its own write.
			partialSaveContext.VisitedObjects = new Dictionary<PDFCosObject, bool>();
			// The parser starts the output using the security manager and the random document ID
			// from Initialize.
			documentFile.Parser.BeginSave(partialSaveContext, securityManager, documentId);
		}

		/// <summary>
		/// Starts a partial save of the document to the given stream using the given format.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		/// <param name="saveFormat">Format of the saved document.</param>
		public void BeginSave(Stream stream, PDFDocumentSaveFormat saveFormat) {
			PDFDocumentSaveOptions saveOptions = new PDFDocumentSaveOptions();
			saveOptions.SaveFormat = saveFormat;
			SaveMetadata(saveOptions);
			// PDF/A-1b is checked before any bytes are written, so an invalid document throws
			// PDFInvalidPDFAFormatException with an untouched stream.
			if (saveFormat == PDFDocumentSaveFormat.PDFA1b) {
				ValidatePDFA();
			}
			Random random = new Random();
			int randomNumber = random.Next(int.MaxValue);
			saveSessionID = randomNumber;
			partialSaveContext = new Cos.PDFWriterContext(randomNumber, stream, false);
			// The format is stored in the context because SavePage, SavePageContent and EndSave
			// each re-run validation when it is PDFA1b.
			partialSaveContext.SaveFormat = saveFormat;
			partialSaveContext.VisitedObjects = new Dictionary<PDFCosObject, bool>();
			documentFile.Parser.BeginSave(partialSaveContext, securityManager, documentId);
		}

		/// <summary>
		/// Saves the given page during a partial save.
		/// </summary>
		/// <param name="pageNumber">Index of the page.</param>
		public void SavePage(int pageNumber) {
			// A context only exists after BeginSave, so calling this first throws
			// InvalidOperationException.
			if (partialSaveContext == null) {
				throw new InvalidOperationException("Partial save must be initiated by BeginSave method.");
			}
			// Order matters: layers rebuild /Contents, then fonts are subset-embedded, and
			// CompressPage then compresses the rebuilt streams before the page is written.
			PrepareLayers(pageNumber);
			Pages[pageNumber].EmbedFontSubsets();
			CompressPage(pageNumber, false);
			if (partialSaveContext.SaveFormat == PDFDocumentSaveFormat.PDFA1b) {
				ValidatePDFA();
			}
			PDFPage page = Pages[pageNumber];
			// Cleared so the parser's traversal of this page starts with an empty visited set.
			partialSaveContext.VisitedObjects.Clear();
			// Writes the page's object graph through the parser into the partial-save stream.
			documentFile.Parser.SavePage(partialSaveContext, securityManager, page.GraphicsContainerObject);
			// Page resources are released, and IsPartialSaved tells EndSave not to prepare this
			// page again.
			page.Close(false);
			page.IsPartialSaved = true;
		}

		/// <summary>
		/// Saves the content of the given page during a partial save.
		/// </summary>
		/// <param name="pageNumber">Index of the page.</param>
		public void SavePageContent(int pageNumber) {
			// Same precondition as SavePage: BeginSave must have run.
			if (partialSaveContext == null) {
				throw new InvalidOperationException("Partial save must be initiated by BeginSave method.");
			}
			// contentOnly is true, so no trial message is added, no closing Q is appended to
			// canvas streams and /PDF4NET:Type markers stay. Marked streams are still
			// Flate-compressed and get /FilterDecode set, so later passes skip them.
			CompressPage(pageNumber, true);
			if (partialSaveContext.SaveFormat == PDFDocumentSaveFormat.PDFA1b) {
				ValidatePDFA();
			}
			PDFPage page = Pages[pageNumber];
			partialSaveContext.VisitedObjects.Clear();
			// Only the page's content is written, not the whole page object.
			documentFile.Parser.SavePageContent(partialSaveContext, securityManager, page.GraphicsContainerObject);
			// The page gets a canvas again and is not marked IsPartialSaved, so SavePage or
			// EndSave will still prepare it later.
			page.SetCanvas();
		}

		/// <summary>
		/// Completes a partial save.
		/// </summary>
		public void EndSave() {
			// Throws when BeginSave has not been called on this document.
			if (partialSaveContext == null) {
				throw new InvalidOperationException("There is no partial save operation in progress.");
			}
			// Pages never passed to SavePage are prepared now in the same order as SavePage:
			// layers, font subsets, then compression. Their objects are written by the parser's
			// EndSave.
			for (int i = 0; i < Pages.Count; i++) {
				if (!Pages[i].IsPartialSaved) {
					PrepareLayers(i);
					Pages[i].EmbedFontSubsets();
					CompressPage(i, false);
					Pages[i].IsPartialSaved = true;
				}
			}
			// Document-level steps run after all pages are prepared. Metadata is not saved here
			// because BeginSave already did it.
			RemoveFieldParents();
			SaveXFAForm();
			SaveOptionalContent();
			SaveAttachments();
			SaveJavaScripts();
			SavePageNumberingRanges();
			// Validation comes last, after every preparation step, so it sees the final document
			// state.
			if (partialSaveContext.SaveFormat == PDFDocumentSaveFormat.PDFA1b) {
				ValidatePDFA();
			}
			partialSaveContext.VisitedObjects.Clear();
			// The visited set is cleared before and after the final write, then dropped, so no
			// object references from this save outlive it.
			documentFile.Parser.EndSave(partialSaveContext, securityManager, documentId);
			partialSaveContext.VisitedObjects.Clear();
			partialSaveContext.VisitedObjects = null;
			// Signatures are patched into the finished output. Passing false means
			// ComputeSignature runs in silent mode.
			SignDocument(partialSaveContext.DestinationStream, false);
			// The destination stream is flushed but not closed; it still belongs to the caller.
			partialSaveContext.DestinationStream.Flush();
		}

		/// <summary>
		/// Saves the document and returns it as a byte array.
		/// </summary>
		/// <returns>The saved document.</returns>
		public byte[] GetPDFAsByteArray() {
			// The stream overload writes with fast web view, and SaveDocument writes a
			// MemoryStream directly without an extra buffer.
			MemoryStream stream = new MemoryStream();
			Save(stream);
			// ToArray copies the written bytes, so disposing the stream afterwards is safe for the
			// result.
			byte[] result = stream.ToArray();
			stream.Dispose();
			return result;
		}

		/// <summary>
		/// Adds a new page using the document page settings.
		/// </summary>
		/// <returns>The new page.</returns>
		public PDFPage AddPage() {
			// The new page takes the document defaults at the time of the call; later changes to
			// those defaults do not reach it.
			PDFPage page = new PDFPage();
			page.Width = PageWidth;
			page.Height = PageHeight;
			page.Orientation = PageOrientation;
			page.Number = defaultPageNumber;
			page.Background = pageBackground;
			// The page joins the collection last, after all its settings are applied.
			Pages.Add(page);
			return page;
		}

		/// <summary>
		/// Saves the document to a file.
		/// </summary>
		/// <param name="fileName">Destination file name.</param>
		public void Save(string fileName) {
			// Fast web view is on by default for file saves.
			Save(fileName, true);
		}

		/// <summary>
		/// Saves the document to a file.
		/// </summary>
		/// <param name="fileName">Destination file name.</param>
		/// <param name="saveForFastWebView">True to save for fast web view.</param>
		public void Save(string fileName, bool saveForFastWebView) {
			PDFDocumentSaveOptions saveOptions = new PDFDocumentSaveOptions();
			saveOptions.FastWebView = saveForFastWebView;
			Save(fileName, saveOptions);
		}

		/// <summary>
		/// Saves the document to a file.
		/// </summary>
		/// <param name="fileName">Destination file name.</param>
		/// <param name="saveOptions">Save options.</param>
		public void Save(string fileName, PDFDocumentSaveOptions saveOptions) {
			// A null options argument is replaced with defaults, unlike the stream overload, which
			// passes options on unchanged.
			if (saveOptions == null) {
				saveOptions = new PDFDocumentSaveOptions();
			}
			// Incremental saves of loaded documents use OpenOrCreate so the existing file is not
			// truncated. All other saves use Create, which truncates the file.
			FileMode fileMode = saveOptions.IncrementalUpdate && !isNewDocument ? FileMode.OpenOrCreate : FileMode.Create;
			using (FileStream stream = new FileStream(fileName, fileMode, FileAccess.ReadWrite, FileShare.ReadWrite)) {
				SaveDocument(fileName, stream, saveOptions);
				// Flushed and closed inside the using block, so the bytes are on disk before the
				// method returns.
				stream.Flush();
				stream.Close();
			}
		}

		/// <summary>
		/// Saves the document to a stream.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		public void Save(Stream stream) {
			// Fast web view is on by default, as with the file overload.
			Save(stream, true);
		}

		/// <summary>
		/// Saves the document to a stream.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		/// <param name="saveForFastWebView">True to save for fast web view.</param>
		public void Save(Stream stream, bool saveForFastWebView) {
			PDFDocumentSaveOptions saveOptions = new PDFDocumentSaveOptions();
			saveOptions.FastWebView = saveForFastWebView;
			Save(stream, saveOptions);
		}

		/// <summary>
		/// Saves the document to a stream.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		/// <param name="saveOptions">Save options.</param>
		public void Save(Stream stream, PDFDocumentSaveOptions saveOptions) {
			// No file name is passed, and the options object is used as given.
			SaveDocument(null, stream, saveOptions);
		}

		/// <summary>
		/// Releases the resources used by the document.
		/// </summary>
		public void Dispose() {
			// Each page is closed with true before the collection is cleared.
			for (int i = 0; i < pageCollection.Count; i++) {
				pageCollection[i].Close(true);
			}
			pageCollection.Clear();
			// Attachments and JavaScripts can be null after loading, so they are checked.
			// pageNumberingRanges is always created in Initialize.
			if (attachments != null) {
				attachments.Clear();
			}
			if (javaScripts != null) {
				javaScripts.Clear();
			}
			pageNumberingRanges.Clear();
			// Action fields are cleared here, but the catalog entries they wrote into are left as
			// they are.
			documentOpenAction = null;
			beforeCloseAction = null;
			beforePrintAction = null;
			afterPrintAction = null;
			beforeSaveAction = null;
			afterSaveAction = null;
			if (documentFile != null) {
				// The file is disposed and then nulled, so any later access through File or
				// Dictionary fails.
				documentFile.Dispose();
			}
			documentFile = null;
		}

		#endregion

		#region internal methods

		private void Initialize(PDFFile.PDFFile file, bool createPageCanvas, bool checkCyclicBookmarks) {
			Random random = new Random();
			// A fresh 16-byte ID for every instance. It is passed to the parser on each save and
			// shown by the ID property.
			documentId = new byte[16];
			for (int i = 0; i < documentId.Length; i++) {
				documentId[i] = (byte)random.Next(256);
			}
			// Page defaults are US Letter portrait, 612 × 792 points, which is the same pair the
			// PageSize setter uses for Letter.
			pageSize = PDFPageSize.Letter;
			pageWidth = 612;
			pageHeight = 792;
			pageOrientation = PDFPageOrientation.Portrait;
			PDFCosObject catalog = file.Parser.DocumentCatalog;
			// The catalog's /Perms entry is always dropped during loading.
			catalog.Dictionary.RemoveObject("/Perms");
			// Pages must exist before the steps below: link destinations, bookmarks and output
			// data all index into pageCollection.
			pageCollection = new PDFPageCollection(this, createPageCanvas);
			sharedObjectsCache = new Dictionary<string, object>();
			// Form parsing runs before the destination pass, which calls SetAnnotations on each
			// page.
			LoadForm(catalog);
			RevelviRenkDestinations();
			// Attachments must be loaded before LoadPortfolioInformation, which looks up the
			// startup document among them.
			LoadAttachments();
			LoadJavaScripts();
			LoadBookmarks(checkCyclicBookmarks);
			LoadPageNumberingRanges();
			LoadActions();
			LoadOutputIntents();
			LoadDocumentInformation();
			LoadPortfolioInformation();
			// Loading itself edits the catalog, for example by removing /Perms or adding an
			// /Outlines object, so its Modified flag is reset to leave it unchanged after
			// construction.
			catalog.Modified = false;
		}

        private void LoadForm(PDFCosObject catalog) {
			// The form wraps the catalog object and parses its fields at once, so Form is ready
			// right after construction.
			form = new PDFForm(this, catalog);
            form.ParseForm();
		}
		
		private void RevelviRenkDestinations() {
            // The root /Pages dictionary and its /Kids array are looked up once and reused for
            // every link on every page.
            PDFDictionary pages = File.Parser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);
            PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);
            for (int i = 0; i < pageCollection.Count; i++) {
                // SetAnnotations is called with false before reading each page's annotation
                // collection.
                pageCollection[i].SetAnnotations(false);
                PDFAnnotationCollection annotations = pageCollection[i].Annotations;
				for (int j = 0; j < annotations.Count; j++) {
					PDFLinkAnnotation linkAnnot = annotations[j] as PDFLinkAnnotation;
					if (linkAnnot != null) {
						PDFGoToAction gotoAction = linkAnnot.Action as PDFGoToAction;
						if (gotoAction != null && gotoAction.Destination != null) {
							// The first element of the raw destination array is taken as the
							// target page object.
							PDFCosObject pageObject = ((PDFDestination)(gotoAction.Destination)).RawDestination.cosObjectItem(0);
							if (pageObject != null) {
								// A page's index is its position in the root /Kids array. It is
								// used only when it is also a valid index into Pages, so a missing
								// object or an out-of-range position leaves Page unset.
								int index = kids.IndexOf(pageObject);
								if ((index != -1) && (index < Pages.Count)) {
									gotoAction.Destination.Page = Pages[index];
								}
							}
						}
					}
				}
            }
		}

		private void LoadAttachments() {
            PDFCosObject root = File.Parser.DocumentCatalog;
            PDFDictionary names = root.Dictionary.GetValue("/Names", (PDFDictionary)null);
            // An attachment collection is created only when /Names is missing, or when
            // /EmbeddedFiles is not a PDFReference.
            if (names != null) {
            	// When /EmbeddedFiles is a PDFReference, nothing is created here and attachments
            	// stays null. SaveAttachments, Dispose and LoadPortfolioInformation all check for
            	// that.
            	Cos.PDFReference embeddedFiles = names.GetObject("/EmbeddedFiles") as Cos.PDFReference;
				if (embeddedFiles == null) {
                    attachments = new PDFDocumentAttachmentCollection(this);
				}
            }
            else {
                attachments = new PDFDocumentAttachmentCollection(this);
            }
		}

		private void LoadJavaScripts() {
            PDFCosObject root = File.Parser.DocumentCatalog;
            PDFDictionary names = root.Dictionary.GetValue("/Names", (PDFDictionary)null);
			// Same rule as attachments, applied to /JavaScript: a PDFReference value leaves
			// javaScripts null.
			if (names != null) {
            	Cos.PDFReference javaScript = names.GetObject("/JavaScript") as Cos.PDFReference;
				if (javaScript == null) {
                    // The collection is built on the catalog object itself.
                    javaScripts = new PDFJavaScriptCollection(root);
				}
			}
			else {
                javaScripts = new PDFJavaScriptCollection(root);
			}
		}

		private void LoadBookmarks(bool checkCyclicBookmarks) {
			// The top-level collection has no parent bookmark; the document link is set so the
			// bookmarks can reach the pages.
			bookmarks = new PDFBookmarkCollection(null);
			bookmarks.Document = this;
			PDFDictionary outlinesDict = null;
            // /Outlines may be an indirect object or a direct dictionary, so both forms are tried
            // in turn.
            PDFCosObject outlines = File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFCosObject)null);
			if (outlines == null) {
                outlinesDict = File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
                if (outlinesDict != null) {
                    // A direct dictionary is wrapped in a new object and stored back, so the
                    // catalog ends up holding an object in both cases.
                    outlines = new PDFCosObject(outlinesDict);
                    File.Parser.DocumentCatalog.Dictionary.SetCosObject("/Outlines", outlines);
				}
			}
			else {
				outlinesDict = outlines.Dictionary;
			}
			if (outlinesDict != null) {
                PDFCosObject first = outlinesDict.GetValue("/First", (PDFCosObject)null);
				// /Count is read before the children are loaded and written back afterwards,
				// because adding bookmarks can change it. A zero count is not rewritten.
				int count = outlinesDict.GetValue("/Count", 0);
				LoadBookmarks(first, bookmarks, checkCyclicBookmarks);
				if (count != 0) outlinesDict.SetInt("/Count", count);
				// Reset so loading alone does not mark the outline root as changed.
				outlinesDict.Modified = false;
			}
			else {
				// A document without outlines gets an empty outline object marked /New true.
				// RemoveEmptyOutlines uses that marker at save time to drop the object if no
				// bookmarks were added.
				outlines = new PDFCosObject();
				outlines.Dictionary.SetName("/Type", "/Outlines");
				outlines.Dictionary.SetInt("/Count", 0);
				outlines.Dictionary.SetBoolean("/New", true);
				outlines.Dictionary.Modified = false;
                File.Parser.DocumentCatalog.Dictionary.SetCosObject("/Outlines", outlines);
			}
		}

		private void LoadBookmarks(PDFCosObject bookmark, PDFBookmarkCollection parent, bool checkCyclicBookmarks) {
			// Walks one sibling chain through /Next and recurses into each item's /First child, so
			// recursion depth follows outline nesting.
			while (bookmark != null) {
				PDFCosObject nextSiblingBookmark = bookmark.Dictionary.GetValue("/Next", (PDFCosObject)null);
				PDFCosObject prevSiblingBookmark = bookmark.Dictionary.GetValue("/Prev", (PDFCosObject)null);
				// The check gathers the next sibling and the whole /Prev chain. A repeated object
				// in that set means a loop, and the walk stops after the current bookmark.
				if (checkCyclicBookmarks) {
					bool hadCyclicDependencies = false;
					Dictionary<PDFCosObject, byte> siblingBookmarks = new Dictionary<PDFCosObject, byte>();
					if (nextSiblingBookmark != null) {
						siblingBookmarks[nextSiblingBookmark] = 1;
					}
					while (prevSiblingBookmark != null) {
						// Example: if A.Next is B and A.Prev is also B, B is already in the set
						// when the /Prev walk reaches it, so the loop is flagged and
						// nextSiblingBookmark becomes null.
						if (siblingBookmarks.ContainsKey(prevSiblingBookmark)) {
							hadCyclicDependencies = true;
							break;
						}
						siblingBookmarks[prevSiblingBookmark] = 1;
						prevSiblingBookmark = prevSiblingBookmark.Dictionary["/Prev"] as PDFCosObject;
					}
					if (hadCyclicDependencies) {
						nextSiblingBookmark = null;
					}
					siblingBookmarks.Clear();
					siblingBookmarks = null;
				}
				PDFBookmark bookm = new PDFBookmark(bookmark);
				// Adding the bookmark rewires outline links. The resets below keep the parent and
				// the previous sibling from showing up as modified by loading alone.
				parent.Add(bookm);
				if (parent.Parent != null) {
					parent.Parent.Dictionary.Modified = false;
				}
				if (parent.Count > 1) {
					parent[parent.Count - 2].Dictionary.Modified = false;
				}
				PDFGoToAction gotoAction = bookm.Action as PDFGoToAction;
				if (gotoAction != null && gotoAction.Destination != null) {
					// A GoTo destination is resolved to a page the same way links are, through the
					// object's position in the root /Kids array.
					PDFCosObject pageObject = ((PDFDestination)(gotoAction.Destination)).RawDestination.cosObjectItem(0);
					if (pageObject != null) {
                        PDFDictionary pages = File.Parser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);
                        PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);
						int index = kids.IndexOf(pageObject);
						if ((index != -1) && (index < Pages.Count)) {
							gotoAction.Destination.Page = Pages[index];
							((PDFDestination)(gotoAction.Destination)).RawDestination.Modified = false;
						}
					}
				}
                PDFCosObject firstChildBookmark = bookmark.Dictionary.GetValue("/First", (PDFCosObject)null);
				// The count is kept before the children are loaded and restored when nonzero, for
				// the same reason as the outline root.
				int count = bookm.Count;
				LoadBookmarks(firstChildBookmark, bookm.Bookmarks, checkCyclicBookmarks);
				if (count != 0) bookm.Count = count;
				bookmark = nextSiblingBookmark;
				// Cleared last, after all edits made while loading this bookmark and its children.
				bookm.Dictionary.Modified = false;
			}
		}

		private void LoadPageNumberingRanges() {
            // The collection is built from the catalog object. SavePageNumberingRanges and
            // GetPageLabel read it later.
            pageNumberingRanges = new PDFPageNumberingRangeCollection(File.Parser.DocumentCatalog);
		}

		private void LoadActions() {
            // Only the dictionary form of /OpenAction becomes an action object; any other form
            // leaves documentOpenAction null.
            PDFDictionary openAction = File.Parser.DocumentCatalog.Dictionary.GetValue("/OpenAction", (PDFDictionary)null);
			if (openAction != null) {
				documentOpenAction = PDFAction.GetAction(openAction);
			}
            PDFDictionary aa = File.Parser.DocumentCatalog.Dictionary.GetValue("/AA", (PDFDictionary)null);
            if (aa != null) {
                PDFDictionary willClose = aa.GetValue("/WC", (PDFDictionary)null);
                if (willClose != null) {
					// The as cast gives null for trigger actions that are not JavaScript actions,
					// so such triggers are not exposed through the properties.
					beforeCloseAction = PDFAction.GetAction(willClose) as PDFJavaScriptAction;
				}
                PDFDictionary willSave = aa.GetValue("/WS", (PDFDictionary)null);
                if (willSave != null) {
					beforeSaveAction = PDFAction.GetAction(willSave) as PDFJavaScriptAction;
				}
                PDFDictionary didSave = aa.GetValue("/DS", (PDFDictionary)null);
                if (didSave != null) {
					afterSaveAction = PDFAction.GetAction(didSave) as PDFJavaScriptAction;
				}
                PDFDictionary willPrint = aa.GetValue("/WP", (PDFDictionary)null);
                if (willPrint != null) {
					beforePrintAction = PDFAction.GetAction(willPrint) as PDFJavaScriptAction;
				}
                PDFDictionary didPrint = aa.GetValue("/DP", (PDFDictionary)null);
                if (didPrint != null) {
					afterPrintAction = PDFAction.GetAction(didPrint) as PDFJavaScriptAction;
				}
            }
		}

		private void LoadOutputIntents() {
            PDFArray array = File.Parser.DocumentCatalog.Dictionary.GetValue("/OutputIntents", (PDFArray)null);
			if (array != null) {
				// The collection wraps the catalog's array, so the setter and the catalog share
				// one array.
				outputIntents = new PDFOutputIntentCollection(array);
			}
		}

		private void LoadDocumentInformation() {
			// The info wrapper exists only when the parser found an info dictionary; otherwise
			// DocumentInformation stays null.
			if (File.Parser.DocumentInformation != null) {
				documentInformation = new PDFDocumentInformation(File.Parser.DocumentInformation);
			}
            PDFDictionary viewerPref = File.Parser.DocumentCatalog.Dictionary.GetValue("/ViewerPreferences", (PDFDictionary)null);
            if (viewerPref != null) {
				viewerPreferences = new PDFViewerPreferences(viewerPref);
			}
            PDFCosObject meta = File.Parser.DocumentCatalog.Dictionary.GetValue("/Metadata", (PDFCosObject)null);
            // Metadata is wrapped only when /Metadata is an object; other forms leave the field
            // null.
            if (meta != null) {
				metadata = new PDFXMPMetadata((PDFCosObject) meta);
			}
		}

		private void LoadPortfolioInformation() {
            PDFDictionary portfolioInfo = File.Parser.DocumentCatalog.Dictionary.GetValue("/Collection", (PDFDictionary)null);
            if (portfolioInfo != null) {
                portfolioInformation = new PDFPortfolioInformation(portfolioInfo);
                // /D names the startup document. An empty or missing value skips the lookup.
                string startupDocName = portfolioInformation.Dictionary.GetValue("/D", "");
				if (startupDocName != "" && attachments != null) {
                    // The attachment array holds pairs of name and attachment object, so names sit
                    // at even positions and the attachment index is i / 2. For example, [n0, o0,
                    // n1, o1] with a match at i = 2 picks attachments[1].
                    for (int i = 0; i < attachments.DocumentAttachmentArray.Length; i += 2) {
                        PDFString nameObject = attachments.DocumentAttachmentArray[i] as PDFString;
                        if (nameObject != null) {
							string name = nameObject.Value;
							if (name == startupDocName) {
								// The loop does not stop on a match, so if a name occurs twice the
								// last pair wins.
								portfolioInformation.StartupDocument = attachments[i / 2];
							}
						}
					}
                }
            }
        }

        private void SetAdditionalAction(string trigger, PDFAction action) {
            PDFDictionary d;
            if (action != null) {
                // /AA is created on first use, so a trigger can be set on a catalog that had none.
                d = File.Parser.DocumentCatalog.Dictionary.GetValue("/AA", (PDFDictionary)null);
                if (d == null) {
                    d = new PDFDictionary();
                    File.Parser.DocumentCatalog.Dictionary.SetDictionary("/AA", d);
                }
                d.SetDictionary(trigger, action.Dictionary);
            }
            else {
                // Removing a trigger on a catalog without /AA is a no-op.
                d = File.Parser.DocumentCatalog.Dictionary.GetValue("/AA", (PDFDictionary)null);
                if (d != null) {
                    d.RemoveObject(trigger);
                    // /AA is dropped once its last trigger is removed, leaving no empty dictionary
                    // behind.
                    if (d.Count == 0) {
                        File.Parser.DocumentCatalog.Dictionary.RemoveObject("/AA");
                    }
                }
            }
        }
        
        private void SaveDocument(string fileName, Stream c, PDFDocumentSaveOptions saveOptions) {
            // Every step up to SaveMetadata pushes in-memory state into COS objects before the
            // parser writes anything, and several depend on order. PrepareLayers rebuilds
            // /Contents before PreparePages and CompressPages work on those streams.
            RemoveFieldParents();
            RemoveEmptyOutlines();
            UpdateSeparationInfo();
            SaveXFAForm();
            SaveOptionalContent();
            PrepareLayers();
            PreparePages();
			CompressPages();
            SaveAttachments();
            SaveJavaScripts();
            SavePageNumberingRanges();
			SaveMetadata(saveOptions);
            // Page labels are drawn onto the pages last. A true result means every page must be
            // restored with DeleteNumber after the write.
            bool needToDelinearize = UpdatePageLabels();

            // The parser gets its own copy of the options, so forcing incremental update off below
            // does not change the caller's object.
            documentFile.Parser.SaveOptions = new PDFDocumentSaveOptions(saveOptions);
			// A new document has no earlier file to append to, so it is always written in full.
			if (this.isNewDocument) {
				documentFile.Parser.SaveOptions.IncrementalUpdate = false;
			}

            // Each save gets a new session number, stored both here and in the writer context.
            int randomNumber = PDFIO.NextRandomNumber();
            saveSessionID = randomNumber;
            Cos.PDFWriterContext saveContext = new GARSALIX.Components.PDF4NET.Cos.PDFWriterContext(randomNumber, c, documentFile.Parser.SaveOptions.IncrementalUpdate);
            saveContext.VisitedObjects = new Dictionary<PDFCosObject, bool>();
            // PDF/A-1b validation runs after all preparation and before writing, so the checked
            // state is the one that gets saved.
            if (saveOptions.SaveFormat == PDFDocumentSaveFormat.PDFA1b) {
				ValidatePDFA();
            }

            PDFSecurityManager security = null;
            // A security manager marked as imported is not handed to the parser; the parser gets
            // null instead.
            if (securityManager != null && !securityManager.IsImported) {
                security = securityManager;
            }

            // SignDocument seeks back to patch bytes and reads them for hashing. File and memory
            // streams are used directly; any other stream is first written to a memory buffer.
            if (c is FileStream || c is MemoryStream) {
                documentFile.Parser.Save(saveContext, security, documentId);
                SignDocument(c, saveOptions.AllowInteractiveSignatures);
            }
            else {
                // The buffer starts at 128,000 bytes and grows as needed. It is signed before its
                // bytes are copied into the caller's stream.
                MemoryStream memStream = new MemoryStream(128 * 1000);
                saveContext.DestinationStream = memStream;
                documentFile.Parser.Save(saveContext, security, documentId);
                SignDocument(memStream, saveOptions.AllowInteractiveSignatures);
                memStream.WriteTo(c);
                memStream.Close();
                memStream = null;
            }
            if (needToDelinearize) {
                // Removes the page numbers that UpdatePageLabels drew, after they have been
                // written, so the in-memory pages are back to their earlier content.
                RestorePages();
            }
        }

        private void ValidatePDFA() {
            PDFA.PDFAValidator validator = new PDFA.PDFAValidator();
            // Validates the whole document. Any error at all aborts the save with the full list
            // inside the exception.
            List<PDFA.PDFAValidationError> errors = validator.Validate(this);
            if (errors.Count > 0) {
                throw new PDFInvalidPDFAFormatException("Document cannot be saved in PDF-A format.", errors);
            }
        }

        private void RemoveEmptyOutlines() {
			PDFDictionary outlines = Dictionary.GetValue("/Outlines", (PDFDictionary)null);
			if (outlines != null) {
				bool isNew = outlines.GetValue("/New", false);
				// An outline root created during loading is dropped if no bookmarks were added.
				// Otherwise only the /New marker is removed. In both cases the Modified flag is
				// put back as it was.
				if (isNew && Bookmarks.Count == 0) {
					bool modified = Dictionary.Modified;
					Dictionary.RemoveObject("/Outlines");
					Dictionary.Modified = modified;
				}
				else {
					bool modified = outlines.Modified;
					outlines.RemoveObject("/New");
					outlines.Modified = modified;
				}
            }
        }

        private void RemoveFieldParents() {
            // Only the top-level /Fields array is visited, not nested kids.
            PDFArray formFields = Form.FormObject.Dictionary.GetValue("/Fields", (PDFArray)null);
            if (formFields != null) {
            	int count = formFields.Length;
                for (int i = 0; i < count; i++) {
                	PDFCosObject formField = formFields.cosObjectItem(i);
					if (formField != null) {
						// /Parent is removed from each top-level field with its Modified flag
						// saved and restored, so this edit alone does not mark the field as
						// changed.
						bool modified = formField.Dictionary.Modified;
	                	formField.Dictionary.RemoveObject("/Parent");
						formField.Dictionary.Modified = modified;
					}
                }
			}
		}

		private void UpdateSeparationInfo() {
			for (int i = 0; i < Pages.Count; i++) {
				// Pages with separation info store page indices in memory. These are turned into
				// page objects for the /Pages entry.
				if ((Pages[i].SeparationInfo != null) && (Pages[i].SeparationInfo.Pages != null)) {
					PDFArray pages = new PDFArray();
					for (int j = 0; j < Pages[i].SeparationInfo.Pages.Length; j++) {
						int pageIndex = Pages[i].SeparationInfo.Pages[j];
						// Indices at or past the page count are dropped. Example: with three
						// pages, [0, 2, 5] becomes the objects of pages 0 and 2.
						if (pageIndex < Pages.Count) {
							pages.Add(Pages[pageIndex].GraphicsContainerObject);
						}
					}
					Pages[i].SeparationInfo.SeparationInfoDictionary.SetArray("/Pages", pages);
				}
			}
		}

		private void SaveXFAForm() {
			// Runs only when the form dictionary already has /XFA. The entry is then replaced with
			// packages rebuilt from the XFA model.
			if (Form.FormObject.Dictionary["/XFA"] != null) {
                PDFArray xfaObject = form.XFAForm.CreateXFAPackages();
				Form.FormObject.Dictionary["/XFA"] = xfaObject;
				// ForceRendering sets /NeedsRendering true in the catalog. Nothing here removes it
				// when the flag is false.
				if (form.XFAForm.ForceRendering == true) {
					Dictionary.SetBoolean("/NeedsRendering", true);
				}
			}
		}

		private void PreparePages() {
			for (int i = 0; i < Pages.Count; i++) {
				// Fonts are subset-embedded on every page before compression, matching the order
				// SavePage uses.
				Pages[i].EmbedFontSubsets();
			}
		}

		private void CompressPages() {
			for (int i = 0; i < Pages.Count; i++) {
				// Full compression for every page, including the trial message check and the
				// closing operators.
				CompressPage(i, false);
			}
		}

		private void CompressPage(int pageIndex, bool contentOnly) {
            // When neither the per-document nor the file-level serial check passed, a full pass
            // calls InsertTrialMessage on the page. Content-only passes skip it.
            if (!isValidSerialNumber && !PDFFile.PDFFile.IsValidSerialNumber && !contentOnly) {
                Pages[pageIndex].InsertTrialMessage();
            }
			int underLayerCount = 0;
			PDFImportedPage importedPage = Pages[pageIndex] as PDFImportedPage;
			if (importedPage != null) {
				// Layer counts decide below whether a canvas stream must be closed here. When
				// layers exist, their own streams take that role.
				underLayerCount = importedPage.UnderCanvas != null ? importedPage.UnderCanvas.Layers.Count : 0;
			}
            int canvasLayerCount = Pages[pageIndex].Canvas != null ? Pages[pageIndex].Canvas.Layers.Count : 0;

			PDFCosObject pageEnvelopeObject = null;
            PDFCosObject lastCanvasLayer = null;
			PDFDictionary pageObject = Pages[pageIndex].Dictionary;
			// A missing /Contents gives an empty array, so the loop simply does nothing.
			PDFArray contents = pageObject.GetValue("/Contents", new PDFArray());
			for (int i = 0; i < contents.Length; i++) {
				PDFCosObject item = contents[i] as PDFCosObject;
				if (item != null) {
					string filter = item.Dictionary.GetValue("/Filter", "");
					// Only unfiltered streams carrying a /PDF4NET:Type marker are touched. Streams
					// already compressed by an earlier pass are skipped.
					if (filter == "") {
						string type = item.Dictionary.GetValue("/PDF4NET:Type", "");
						if (type != "") {
							// An under-canvas or canvas stream with no layers gets the Q (restore
							// graphics state) operator appended on full passes.
							if ((type == "/UnderCanvas") && (underLayerCount == 0) && (!contentOnly)) {
							    PDFIO.WriteText(item.InternalStream, "Q\n");
							}
							if ((type == "/Canvas") && (canvasLayerCount == 0) && (!contentOnly)) {
							    PDFIO.WriteText(item.InternalStream, "Q\n");
							}
							// The most recent end-of-layer stream is remembered. A following
							// /PageEnvelope marker turns it into pageEnvelopeObject, and the later
							// one stays in lastCanvasLayer.
							if (type == "/EndCanvasLayer") {
								lastCanvasLayer = item;
							}
							if (type == "/PageEnvelope") {
								pageEnvelopeObject = lastCanvasLayer;
								lastCanvasLayer = null;
							}
							if (!contentOnly) {
								// Markers are removed only on full passes. Content-only passes
								// keep them, so a later full pass can still recognize the streams.
								item.Dictionary.RemoveObject("/PDF4NET:Type");
							}
							// End-of-layer and envelope streams are left uncompressed, because Q
							// is appended to them as plain text after the loop.
							if ((type != "/EndCanvasLayer") && (type != "/PageEnvelope")) {
				 				item.Dictionary.SetName("/Filter", "/FlateDecode");
								// Other marked streams are Flate-encoded and labeled /FlateDecode,
								// so the filter test above skips them on any later call.
								item.Stream = PDFIO.FlateEncode(item.Stream);
							}
						}
					}
				}
			}
			// The closing operators are added even on content-only passes: at most one Q to the
			// envelope's stream and one to the last end-of-layer stream.
			if (pageEnvelopeObject != null) {
				PDFIO.WriteText(pageEnvelopeObject.InternalStream, "Q\n");
			}
			if (lastCanvasLayer != null) {
				PDFIO.WriteText(lastCanvasLayer.InternalStream, "Q\n");
			}
			PDFDictionary resources = pageObject.GetValue("/Resources", (PDFDictionary)null);
			if (resources != null) {
				// Form XObjects reachable from the page resources are compressed as well.
				CompressResources(resources);
			}
		}

        private void CompressResources(PDFDictionary resourceDictionary) {
            // A temporary /IsCompressing entry marks dictionaries already being walked. This stops
            // endless recursion when form XObjects lead back to the same resource dictionary.
            if (resourceDictionary["/IsCompressing"] != null) {
                return;
            }
            // The marker changes the dictionary, so its Modified flag is saved here and restored
            // once the marker is removed.
            bool resourceDictionaryModified = resourceDictionary.Modified;
            resourceDictionary["/IsCompressing"] = new PDFBoolean(true);
            PDFDictionary xObjects = resourceDictionary.GetValue("/XObject", (PDFDictionary)null);
            if (xObjects != null) {
                // The keys are copied to an array before iterating, so the dictionary is not
                // enumerated directly while XObjects are rewritten.
                string[] keys = xObjects.Keys;
                foreach (string key in keys) {
                    PDFCosObject xObject = xObjects.GetValue(key, (PDFCosObject)null);
                    if (xObject != null) {
                        string subtype = xObject.Dictionary.GetValue("/Subtype", "");
                        string filter = xObject.Dictionary.GetValue("/Filter", "");
                        // Only form XObjects without a filter are compressed; images and
                        // already-filtered forms are left as they are.
                        if ((subtype == "/Form") && (filter == "")) {
                            xObject.Stream = PDFIO.FlateEncode(xObject.Stream);
                            xObject.Dictionary.SetName("/Filter", "/FlateDecode");
                        }
                        PDFDictionary resources = xObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
                        if (resources != null) {
                            // A form's own resources are visited recursively, so nested forms at
                            // any depth are compressed.
                            CompressResources(resources);
                        }
                    }
                }
            }
			resourceDictionary.RemoveObject("/IsCompressing");
			resourceDictionary.Modified = resourceDictionaryModified;
        }

        private void SaveAttachments() {
            // Nothing is written when attachments is null or empty; an existing /EmbeddedFiles
            // tree stays untouched.
            if (attachments != null && attachments.Count > 0) {
                PDFCosObject root = File.Parser.DocumentCatalog;
                PDFDictionary names = root.Dictionary.GetValue("/Names", (PDFDictionary)null);
                if (names == null) {
                    names = new PDFDictionary();
                    root.Dictionary.SetDictionary("/Names", names);
                }
                // /Names and its /EmbeddedFiles object are created when missing. The /Names array
                // below replaces any existing leaf content.
                PDFCosObject embeddedFiles = names.GetValue("/EmbeddedFiles", (PDFCosObject)null);
                if (embeddedFiles == null) {
                    embeddedFiles = new PDFCosObject();
                    names.SetCosObject("/EmbeddedFiles", embeddedFiles);
                }
                for (int i = 0; i < attachments.DocumentAttachmentArray.Length; i += 2) {
                    string prefix = "";
                    // Every name slot is rebuilt from the attachment's current FileName, so
                    // renaming an attachment in memory changes its key in the file.
                    PDFString nameString = new PDFString(prefix + attachments[i / 2].FileName);
                    attachments.DocumentAttachmentArray[i] = nameString;
                    // When the startup attachment's object sits in this pair, the portfolio's /D
                    // gets the new name, so the startup reference follows the rename.
                    if (portfolioInformation != null && portfolioInformation.StartupDocument != null && attachments.DocumentAttachmentArray[i + 1] == portfolioInformation.StartupDocument.AttachmentObject) {
                        portfolioInformation.Dictionary["/D"] = nameString;
                    }
                }
                // The attachment collection's own array becomes the name tree's /Names, so no copy
                // is made.
                embeddedFiles.Dictionary.SetArray("/Names", attachments.DocumentAttachmentArray);
            }
        }

        private void SaveJavaScripts() {
            // Runs only for a non-null, non-empty collection; otherwise the /JavaScript tree is
            // left alone.
            if (javaScripts != null && javaScripts.Count > 0) {
                PDFCosObject root = File.Parser.DocumentCatalog;
                PDFDictionary names = root.Dictionary.GetValue("/Names", (PDFDictionary)null);
                if (names == null) {
                    names = new PDFDictionary();
                    root.Dictionary.SetDictionary("/Names", names);
                }
                PDFCosObject javaScript = names.GetValue("/JavaScript", (PDFCosObject)null);
                if (javaScript == null) {
                    javaScript = new PDFCosObject();
                    names.SetCosObject("/JavaScript", javaScript);
                }
                List<PDFJavaScript> list = new List<PDFJavaScript>();
                for (int i = 0; i < javaScripts.Count; i++) {
                    // Unnamed scripts get their index as a six-digit name, for example index 7
                    // becomes "000007". This gives every entry a key before sorting.
                    if (string.IsNullOrEmpty(javaScripts[i].Name)) {
                        javaScripts[i].Name = i.ToString("000000");
                    }
                    list.Add(javaScripts[i]);
                }
                // Sorted with string.CompareTo, which compares using the current culture, because
                // name tree keys are stored in sorted order.
                list.Sort(delegate (PDFJavaScript javaScript1, PDFJavaScript javaScript2) { return javaScript1.Name.CompareTo(javaScript2.Name); });
                // The collection is refilled in sorted order, so its JavaScriptArray, which is
                // written as /Names, follows that order.
                javaScripts.Clear();
                for (int i = 0; i < list.Count; i++) {
                    javaScripts.Add(list[i]);
                }
                list.Clear();
                javaScript.Dictionary.SetArray("/Names", javaScripts.JavaScriptArray);
            }
        }

        private void SavePageNumberingRanges() {
			// An empty range collection removes /PageLabels. Otherwise nothing is written here.
			if (pageNumberingRanges.Count == 0) {
                File.Parser.DocumentCatalog.Dictionary.RemoveObject("/PageLabels");
			}
        }

		private void SaveMetadata(PDFDocumentSaveOptions saveOptions) {
			// PDF/A-1b needs XMP metadata, so an empty metadata object is created when the
			// document has none.
			if (metadata == null && saveOptions.SaveFormat == PDFDocumentSaveFormat.PDFA1b) {
				metadata = new PDFXMPMetadata();
			}
			if (metadata != null) {
				if (documentInformation != null) {
					// Document information is mapped into the XMP metadata before it is saved, so
					// both carry the same values.
					metadata.MapToDocInfo(documentInformation);
				}
				metadata.Save(this, saveOptions);
				// Changed document information also marks the metadata object as modified, so it
				// is written together with the info dictionary.
				if (documentInformation != null && documentInformation.Dictionary.Modified) {
					metadata.MetadataObject.Modified = true;
				}
				// A source object ID of zero marks metadata not read from the file. Only such
				// metadata is attached under /Metadata; loaded metadata is already referenced
				// there.
				if (metadata.MetadataObject.SourceObjectID == 0) {
                    File.Parser.DocumentCatalog.Dictionary.SetCosObject("/Metadata", metadata.MetadataObject);
				}
			}
			else {
                // With no metadata at all, any /Metadata entry is removed from the catalog.
                File.Parser.DocumentCatalog.Dictionary.RemoveObject("/Metadata");
			}
		}

		/// <summary>
		/// Internal usage only.
		/// </summary>
        private void SignDocument(Stream stream, bool allowInteractiveSignatures) {
			// The stream position after writing is taken as the file length when computing the
			// second byte range.
			long endPosition = stream.Position;
			for (int i = 0; i < Form.Fields.Count; i++) {
				PDFSignatureField signatureField = Form.Fields[i] as PDFSignatureField;
				if (signatureField != null && signatureField.Signature != null) {
					PDFDigitalSignature signature = signatureField.Signature;
					long contentsStartOffset = signature.ContentsStartOffset;
					// The second range runs from the end of the /Contents value to the end of the
					// file.
					long contentsEndOffset = (endPosition - signature.ContentsEndOffset);
					if (contentsStartOffset > 0) {
						// Example: start 1000, ContentsEndOffset 9200 and endPosition 12000 give
						// "[0 1000 9200 2800]". The bytes before and after the /Contents value are
						// covered.
						string byteRangeAsString = string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} {3}]", 0, contentsStartOffset, signature.ContentsEndOffset, contentsEndOffset);
						// Shorter text is padded with spaces to 34 characters, so a short array
						// still fills 34 bytes at ByteRangeOffset.
						if (byteRangeAsString.Length < 34) {
							byteRangeAsString = byteRangeAsString.PadRight(34, ' ');
						}
						stream.Seek(signature.ByteRangeOffset, SeekOrigin.Begin);
						byte[] byteRangeAsByteArray = Encoding.ASCII.GetBytes(byteRangeAsString);
						stream.Write(byteRangeAsByteArray, 0, byteRangeAsByteArray.Length);
					}
					// Only fields with a certificate get a real signature; the others only have
					// their byte range written.
					if (signatureField.Signature.Certificate != null) {
						byte[] msg = new byte[contentsStartOffset + contentsEndOffset];
                		stream.Seek(0, SeekOrigin.Begin);
                		// Both ranges are read back into one buffer, leaving out the /Contents
                		// placeholder, and that buffer is what gets hashed.
                		stream.Read(msg, 0, (int)contentsStartOffset);
                		stream.Seek(signature.ContentsEndOffset, SeekOrigin.Begin);
                		stream.Read(msg, (int)contentsStartOffset, (int)contentsEndOffset);

						System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();

						// The SHA-1 digest of the covered bytes becomes the CMS content.
						byte[] msghash = sha1.ComputeHash(msg);
						msg = null;
						System.Security.Cryptography.Pkcs.ContentInfo content1 = new System.Security.Cryptography.Pkcs.ContentInfo(msghash);
						// The CMS is built attached (detached is false), so the encoded signature
						// carries the hash itself.
						System.Security.Cryptography.Pkcs.SignedCms signedCms = new System.Security.Cryptography.Pkcs.SignedCms(content1, false);
						System.Security.Cryptography.Pkcs.CmsSigner cmsSigner = new System.Security.Cryptography.Pkcs.CmsSigner(signature.Certificate);
                		// Only the signer's end certificate is embedded, not the rest of its
                		// chain.
                		cmsSigner.IncludeOption = X509IncludeOption.EndCertOnly;
                		// silent is the inverse of allowInteractiveSignatures, so the signer may
                		// prompt only when interactive signing is allowed.
                		signedCms.ComputeSignature(cmsSigner, !allowInteractiveSignatures);
                		byte[] signedCmsBytes = signedCms.Encode();
						// A shorter signature is zero-padded to ContentsLength, so the hex text
						// fills the reserved /Contents space exactly.
						if (signedCmsBytes.Length < signature.ContentsLength) {
							byte[] newSignedCms = new byte[signature.ContentsLength];
							Array.Copy(signedCmsBytes, newSignedCms, signedCmsBytes.Length);
							signedCmsBytes = newSignedCms;
						}
						string signedCmsAsString = PDFStringHelper.BytesToHexToken(signedCmsBytes);
						// The hex token overwrites the placeholder at ContentsStartOffset.
						stream.Seek(signature.ContentsStartOffset, SeekOrigin.Begin);
						byte[] signedCmsAsByteArray = Encoding.ASCII.GetBytes(signedCmsAsString);
						stream.Write(signedCmsAsByteArray, 0, signedCmsAsByteArray.Length);
					}
				}
			}
		}

		private void PrepareLayers() {
			for (int i = 0; i < Pages.Count; i++) {
				PrepareLayers(i);
			}
		}

		private void PrepareLayers(int pageIndex) {
			// Pages without a canvas are skipped entirely.
			if (Pages[pageIndex].Canvas != null) {
				List<PDFLayer> underLayerList = new List<PDFLayer>();
				PDFImportedPage importedPage = Pages[pageIndex] as PDFImportedPage;
				if (importedPage != null) {
					// An imported page also has an under canvas, whose layers are placed before
					// the original content.
					underLayerList = importedPage.UnderCanvas.Layers.GetLinearLayersList();
				}
				List<PDFLayer> overLayerList = Pages[pageIndex].Canvas.Layers.GetLinearLayersList();
				// Nothing changes on a page with no layers at all.
				if (underLayerList.Count + overLayerList.Count > 0) {
					PDFDictionary resources = Pages[pageIndex].Dictionary.GetValue("/Resources", (PDFDictionary)null);
					if (resources == null) {
						resources = new PDFDictionary();
						Pages[pageIndex].Dictionary.SetDictionary("/Resources", resources);
					}
					PDFDictionary properties = resources.GetValue("/Properties", (PDFDictionary)null);
					if (properties == null) {
						properties = new PDFDictionary();
						resources.SetDictionary("/Properties", properties);
					}
					for (int i = 0; i < underLayerList.Count; i++) {
						// Each layer object is registered under its ID in /Resources /Properties,
						// creating both dictionaries when missing.
						properties.SetCosObject(underLayerList[i].ID, underLayerList[i].LayerObject);
					}
					for (int i = 0; i < overLayerList.Count; i++) {
						properties.SetCosObject(overLayerList[i].ID, overLayerList[i].LayerObject);
					}
					PDFArray contentsArray = Pages[pageIndex].Dictionary.GetValue("/Contents", (PDFArray)null);
					int contentsArrayStartIndex = 0;
					int contentsArrayEndIndex = contentsArray.Length - 1;
					if (underLayerList.Count > 0) {
						// The kept slice starts just after the last under layer's canvas stream.
						contentsArrayStartIndex = contentsArray.IndexOf(underLayerList[underLayerList.Count - 1].Canvas.RawStream) + 1;
					}
					if (overLayerList.Count > 0) {
						// It ends at the first over layer's canvas stream, inclusive. If that
						// stream is not in /Contents, the slice runs to the end.
						contentsArrayEndIndex = contentsArray.IndexOf(overLayerList[0].Canvas.RawStream);
						if (contentsArrayEndIndex == -1) {
							contentsArrayEndIndex = contentsArray.Length - 1;
						}
					}
					PDFArray newContentsArray = new PDFArray();
					// Example: with [U0, U1, P, C0, C1], the last under stream U1 and the first
					// over stream C0, the slice is [P, C0].
					for (int i = contentsArrayStartIndex; i <= contentsArrayEndIndex; i++) {
						newContentsArray.Add(contentsArray.GetItem(i));
					}
					PDFArray contentLayerArray = null;
					if (importedPage != null) {
						contentLayerArray = importedPage.UnderCanvas.Layers.GetArrayOfContents();
						for (int i = 0; i < contentLayerArray.Length; i++) {
							// Under-layer contents are inserted starting at position 1 of the
							// slice, after its first element.
							newContentsArray.Insert(i + 1, contentLayerArray.GetItem(i));
						}
					}
					contentLayerArray = Pages[pageIndex].Canvas.Layers.GetArrayOfContents();
					for (int i = 0; i < contentLayerArray.Length; i++) {
						// Over-layer contents are appended at the end, and the result replaces
						// /Contents.
						newContentsArray.Add(contentLayerArray.GetItem(i));
					}
					Pages[pageIndex].Dictionary.SetArray("/Contents", newContentsArray);
					overLayerList.Clear();
					underLayerList.Clear();
				}
			}
		}

		private void SaveOptionalContent() {
            int layerCount = 0;
			int backgroundLayers = 0;
			for (int i = 0; i < Pages.Count; i++) {
	            // Layer counts are summed page by page, and the loop stops at the first page with
	            // a background. backgroundLayers is then greater than 0 only if a background was
	            // found.
	            backgroundLayers = Pages[i].Background != null ? 1 : 0;
	            layerCount += Pages[i].LayerCount + backgroundLayers;
	            if (backgroundLayers > 0) {
	                break;
	            }
			}
			// Any layer or background rebuilds /OCProperties. With none, the entry is removed.
			if (layerCount > 0) {
                PDFDictionary ocProperties = documentFile.Parser.DocumentCatalog.Dictionary.GetValue("/OCProperties", (PDFDictionary)null);
                if (ocProperties == null) {
                    ocProperties = new PDFDictionary();
                    documentFile.Parser.DocumentCatalog.Dictionary.SetDictionary("/OCProperties", ocProperties);
                }
				// The four arrays come from the same per-page pass: all groups, on, off and
				// display order.
				PDFArray layersArray = GetLayersArray("flat");
				ocProperties.SetArray("/OCGs", layersArray);
				PDFDictionary defaultViewDict = new PDFDictionary();
				ocProperties.SetDictionary("/D", defaultViewDict);
				PDFArray visibleLayersArray = GetLayersArray("visible");
				defaultViewDict.SetArray("/ON", visibleLayersArray);
				PDFArray invisibleLayersArray = GetLayersArray("invisible");
				defaultViewDict.SetArray("/OFF", invisibleLayersArray);
				PDFArray orderArray = GetLayersArray("ordered");
				defaultViewDict.SetArray("/Order", orderArray);
                defaultViewDict.SetString("/Name", "Layers");
				// Backgrounds also get an /AS usage array, so their groups are listed for view,
				// print and export.
				if (backgroundLayers > 0) {
					PDFArray viewStateArray = GetUsageApplicationArray();
					defaultViewDict.SetArray("/AS", viewStateArray);
				}
			}
			else {
                documentFile.Parser.DocumentCatalog.Dictionary.RemoveObject("/OCProperties");
			}
		}
		
		private PDFArray GetLayersArray(string layerSet) {
			PDFArray result = new PDFArray();
			
			for (int i = 0; i < Pages.Count; i++) {
				// Only pages with a canvas contribute; other pages add nothing to any set.
				if (Pages[i].Canvas != null) {
					PDFArray layersArray = null;
					switch (layerSet) {
						case "flat" : 
							// flat gathers GetRenderableLayers plus the background's group, if
							// present.
							layersArray = Pages[i].GetRenderableLayers();
							if (Pages[i].Background != null) {
								// The background's /OC object holds /OCGs either as one object or
								// as an array; for an array the first entry is used.
								PDFCosObject ocObject = Pages[i].Background.GraphicsContainerObject.Dictionary.GetValue("/OC", (PDFCosObject)null);
								PDFCosObject existingOCGObject = ocObject.Dictionary.GetValue("/OCGs", (PDFCosObject)null);
								if (existingOCGObject == null) {
									PDFArray existingOCGArray = ocObject.Dictionary.GetValue("/OCGs", (PDFArray)null);
									if (existingOCGArray != null) {
										existingOCGObject = existingOCGArray.cosObjectItem(0);
									}
								}
								if (existingOCGObject != null) {
									layersArray.Add(existingOCGObject);
								}
							}
							break;
						case "visible" : 
							layersArray = Pages[i].GetTransitionsLayers();
							// A background counts as visible only when both Display and Print are
							// true.
							if (Pages[i].Background != null && Pages[i].Background.Display && Pages[i].Background.Print) {
								PDFCosObject ocObject = Pages[i].Background.GraphicsContainerObject.Dictionary.GetValue("/OC", (PDFCosObject)null);
								PDFCosObject existingOCGObject = ocObject.Dictionary.GetValue("/OCGs", (PDFCosObject)null);
								if (existingOCGObject == null) {
									PDFArray existingOCGArray = ocObject.Dictionary.GetValue("/OCGs", (PDFArray)null);
									if (existingOCGArray != null) {
										existingOCGObject = existingOCGArray.cosObjectItem(0);
									}
								}
								if (existingOCGObject != null) {
									layersArray.Add(existingOCGObject);
								}
							}
							break;
						case "invisible" : 
							layersArray = Pages[i].GetThumbnailsLayers();
							// It counts as invisible when either Display or Print is false, so
							// each background falls into exactly one of the two sets.
							if (Pages[i].Background != null && (!Pages[i].Background.Display || !Pages[i].Background.Print)) {
								PDFCosObject ocObject = Pages[i].Background.GraphicsContainerObject.Dictionary.GetValue("/OC", (PDFCosObject)null);
								PDFCosObject existingOCGObject = ocObject.Dictionary.GetValue("/OCGs", (PDFCosObject)null);
								if (existingOCGObject == null) {
									PDFArray existingOCGArray = ocObject.Dictionary.GetValue("/OCGs", (PDFArray)null);
									if (existingOCGArray != null) {
										existingOCGObject = existingOCGArray.cosObjectItem(0);
									}
								}
								if (existingOCGObject != null) {
									layersArray.Add(existingOCGObject);
								}
							}
							break;
						case "ordered" : 
							// ordered uses GetBookmarksLayers alone and adds no background group.
							layersArray = Pages[i].GetBookmarksLayers();
							break;
					}
					for (int j = 0; j < layersArray.Length; j++) {
						result.Add(layersArray.GetItem(j));
					}
				}
			}
			
			return result;
		}

        private PDFArray GetUsageApplicationArray() {
            PDFArray result = new PDFArray();
            PDFDictionary view = new PDFDictionary();
            view.SetName("/Event", "/View");
            // Each /Category is written as raw array text, so it holds a one-name array rather
            // than a string.
            view.SetStringAsData("/Category", "[/View]");
            PDFArray viewLayers = new PDFArray();
            view.SetArray("/OCGs", viewLayers);
            PDFDictionary print = new PDFDictionary();
            print.SetName("/Event", "/Print");
            print.SetStringAsData("/Category", "[/Print]");
            PDFArray printLayers = new PDFArray();
            print.SetArray("/OCGs", printLayers);
            PDFDictionary export = new PDFDictionary();
            export.SetName("/Event", "/Export");
            export.SetStringAsData("/Category", "[/Export]");
            PDFArray exportLayers = new PDFArray();
            export.SetArray("/OCGs", exportLayers);
            result.Add(view);
            result.Add(print);
            result.Add(export);
			// Each page background's group is added to all three usage entries, in page order.
			for (int i = 0; i < Pages.Count; i++) {
				if (Pages[i].Background != null) {
									PDFCosObject ocObject = Pages[i].Background.GraphicsContainerObject.Dictionary.GetValue("/OC", (PDFCosObject)null);
									PDFCosObject existingOCGObject = ocObject.Dictionary.GetValue("/OCGs", (PDFCosObject)null);
									if (existingOCGObject == null) {
										PDFArray existingOCGArray = ocObject.Dictionary.GetValue("/OCGs", (PDFArray)null);
										if (existingOCGArray != null) {
											existingOCGObject = existingOCGArray.cosObjectItem(0);
										}
									}
									if (existingOCGObject != null) {
										viewLayers.Add(existingOCGObject);
										printLayers.Add(existingOCGObject);
										exportLayers.Add(existingOCGObject);
									}
				}
			}
            return result;
        }

		private bool UpdatePageLabels() {
			bool result = false;
			for (int i = 0; i < Pages.Count; i++) {
				string pageNumber = GetPageLabel(Pages[i]);
				bool needToDelinearize = Pages[i].WriteNumber(pageNumber);
				// Every page is still written after a true result; the result is just the OR of
				// all pages.
				result = result ? true : needToDelinearize;
			}
			return result;
		}

		private void RestorePages() {
			for (int i = 0; i < Pages.Count; i++) {
				// Removes the numbers drawn by UpdatePageLabels on every page.
				Pages[i].DeleteNumber();
			}
		}
		
		private string GetPageLabel(PDFPage page) {
            // No ranges, or a page not in the collection, means no label.
            if (pageNumberingRanges.Count == 0) {
                return "";
            }
            int pageIndex = Pages.IndexOf(page);
            if (pageIndex == -1) {
                return "";
            }
            int pageRange = 0;
            // Stops at the first range starting after the page. Decrementing then picks the last
            // range that starts at or before it, which assumes ranges are in increasing
            // StartPageIndex order.
            for (; pageRange < pageNumberingRanges.Count; pageRange++) {
                if (pageIndex < pageNumberingRanges[pageRange].StartPageIndex) {
                    break;
                }
            }
            pageRange--;
            // A page before the first range gets no label.
            if (pageRange == -1) {
                return "";
            }
            // Example: ranges starting at indices 0 and 4, the second with StartPageNumber 1 and
            // prefix "A-". Page index 6 uses range 1 and number 1 + (6 - 4) = 3, then "A-" plus
            // PageLabelText(3, style) plus the suffix.
            int pageNumber = pageNumberingRanges[pageRange].StartPageNumber + (pageIndex - pageNumberingRanges[pageRange].StartPageIndex);
            string pageNumberAsString = PDFStringHelper.PageLabelText(pageNumber, pageNumberingRanges[pageRange].NumberingStyle);
            return pageNumberingRanges[pageRange].PageNumberPrefix + pageNumberAsString + pageNumberingRanges[pageRange].PageNumberSuffix;
        }

        private PDFCosObject FindNamedObject(PDFDictionary node, string name) {
            // Leaf /Names arrays alternate keys and values. Keys are compared by exact string
            // equality, and the value paired with the first match is returned.
            PDFArray names = node["/Names"] as PDFArray;
            if (names != null) {
            	int count = names.Length;
            	for (int i = 0; i < count; i += 2) {
            		PDFString docName = names[i] as PDFString;
                    if (docName != null && docName.Value == name) {
                        return names[i + 1] as PDFCosObject;
                    }
                }
            }
            // Kids are searched depth-first in order. /Limits is not consulted, so every node is
            // visited until a match turns up.
            PDFArray kids = node["/Kids"] as PDFArray;
            if (kids != null) {
            	int count = kids.Length;
                for (int i = 0; i < count; i++) {
                    PDFCosObject kidObj = kids[i] as PDFCosObject;
                    if (kidObj != null) {
                    	PDFCosObject res = FindNamedObject(kidObj.Dictionary, name);
                        if (res != null) {
                            return res;
                        }
                    }
                }
            }
            // null means the name was not found anywhere in the tree, or the tree had neither
            // /Names nor /Kids.
            return null;
        }

        #endregion
	}
}
