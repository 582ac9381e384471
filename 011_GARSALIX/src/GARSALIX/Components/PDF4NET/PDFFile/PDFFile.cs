using System;
using System.IO;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Security;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics.Shadings;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Actions;

namespace GARSALIX.Components.PDF4NET.PDFFile
{
    /// <summary>
    /// This class represents a PDF file encapsulating all its content.
    /// </summary>
    public class PDFFile : IDisposable
    {
        #region Variables

        /// <summary>
        /// This variable stores the PDF file data.<br/>
        /// It must be cleared after use by calling close() method.
        /// </summary>
        private PDF4NET.Parsers.Parser pdfParser;

        /// <summary>
        /// This variable stores the file path from which the PDF file was read.
        /// </summary>
        private string sourceFileName;

        /// <summary>
        /// This variable stores the stream from the file was read.
        /// </summary>
        private System.IO.Stream sourceFile;

        /// <summary>
        /// Whether the serial number is valid.
        /// </summary>
        private static bool isValidSerialNumber = false;

        /// <summary>
        /// Stores information about the PDFFile
        /// </summary>
        private PDFDocumentInformation pdfDocumentInformation = null;

        #endregion

        #region Constructors

        //constructor
        internal PDFFile()
        {
            pdfParser = new PDF4NET.Parsers.Parser();
        } //PDFFile() 
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the file pdfParser.
        /// </summary>
        internal PDF4NET.Parsers.Parser Parser
		{
			get
			{
				return pdfParser;
			}	
			set
			{
				pdfParser = value;
			}		
		} //Pdfparser


        /// <summary>
        /// Static, so a single result is shared by every PDFFile in the process.
        /// </summary>
        internal static bool IsValidSerialNumber
        {
            get { return isValidSerialNumber; }
            set { isValidSerialNumber = value; }
        }

        /// <summary>
        /// Sets the serial number.
        /// </summary>
        public static string SerialNumber
        {
            set
            {
                // The result of the check is kept in the static field and applies to all later
                // files, not just the current one.
                isValidSerialNumber = global::pdf4net_symbol021.LicenseHelper.ValidateSerialNumber(value,
                    "GARSALIX.Components.PDF4NET.GARSALIX.Components.PDF4NET.License.GARSALIX.Components.PDF4NET.lic",
                    "GARSALIX.Components.PDF4NET.GARSALIX.Components.PDF4NET.License.GARSALIX.Components.PDF4NET.plsk");
            }
        }

        /// <summary>
        /// Get the count of the total pages in this PDFFile
        /// </summary>
        public int PagesCount
        {
            get
            {
                //Get Pages dictionary
                PDFDictionary pages = pdfParser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);

                //Get kids array
                PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);

                //Get page count
                int count = (kids != null ? kids.Length : 0);

                return count;
            } //get
        } //PagesCount

        /// <summary>
        /// Gets the document catalog dictionary.
        /// </summary>
        public PDFDictionary DocumentCatalog
        {
            get
            {
                return pdfParser.DocumentCatalog.Dictionary;
            }
        } //DocumentCatalog

        /// <summary>
        /// Gets the security manager of the current PDFFile.
        /// </summary>
        public PDFSecurityManager SecurityManager
        {
            get
            {
                return pdfParser.SecurityManager;
            }
        } //SecurityManager

        /// <summary>
        /// Gets the document information of the current PDFFile.
        /// </summary>
        public PDFDocumentInformation DocumentInformation
        {
            get
            {
                if (pdfDocumentInformation == null && pdfParser.DocumentInformation != null)
                {
                    pdfDocumentInformation = new PDFDocumentInformation(pdfParser.DocumentInformation);
                }
                return pdfDocumentInformation;
            }
        } //DocumentInformation

        /// <summary>
        /// Gets the PDF version of the document.
        /// </summary>
        public PDFVersion PDFVersion
        {
            get
            {
                //default: 
                PDFVersion version = PDFVersion.Unknown;

                // The version is stored as a name with its leading slash, so "/1.4" maps to
                // Version14; a missing entry gives "" and any other text leaves Unknown.
                string pdfVersionString = this.Parser.DocumentCatalog.Dictionary.GetValue("/Version", (string)"");

                switch (pdfVersionString)
                {
                    case "/1.0": { version = PDFVersion.Version10; break; }
                    case "/1.1": { version = PDFVersion.Version11; break; }
                    case "/1.2": { version = PDFVersion.Version12; break; }
                    case "/1.3": { version = PDFVersion.Version13; break; }
                    case "/1.4": { version = PDFVersion.Version14; break; }
                    case "/1.5": { version = PDFVersion.Version15; break; }
                    case "/1.6": { version = PDFVersion.Version16; break; }
                    case "/1.7": { version = PDFVersion.Version17; break; }
                } //switch

                return version;
            } //get
        } //PDFVersion 
        #endregion

        #region Public load methods

        /// <summary>
        /// Load PDFFile from the specified file path without password.
        /// </summary>
        /// <param name="fileName">The path to the file to load.</param>
        /// <returns>PDFFile object containing all information from the loaded file.</returns>
        public static PDFFile FromFile(String fileName)
        {
            // The cast selects the load-options overload, which turns null into options built with
            // false.
            return FromFile(fileName, (PDFDocumentLoadOptions)null);
        } //FromFile()

        /// <summary>
        /// Load PDFFile from the specified file path with the provided password.
        /// </summary>
		/// <param name="fileName">The path to the file to load.</param>
        /// <param name="userPassword">Password to use while loading the PDFFile.</param>
        /// <returns>PDFFile object containing all information from the loaded file.</returns>
		public static PDFFile FromFile(String fileName, Byte[] userPassword)
        {
            // FileShare.Read lets other readers open the file while it is held here; the stream
            // stays open until Close.
            FileStream stream = new FileStream(fileName, FileMode.Open,
                FileAccess.Read, FileShare.Read);

            // With false, page content, bookmarks and the other optional parts are skipped; only
            // the password is added.
            PDFDocumentLoadOptions loadOptions = new PDFDocumentLoadOptions(false);
            loadOptions.Password = userPassword;

            PDFFile resultPDFFile = FromFile(fileName, stream, loadOptions, true);

            // Storing the stream lets Close dispose it, because a non-empty file name was given.
            resultPDFFile.sourceFile = stream;
            
            return resultPDFFile;
		} //FromFile()

        /// <summary>
        /// Load PDFFile from the specified file path with the provided password.
        /// </summary>
		/// <param name="fileName">The path to the file to load.</param>
        /// <param name="password">Password to use while loading the PDFFile.</param>
        /// <returns>PDFFile object containing all information from the loaded file.</returns>
		public static PDFFile FromFile(String fileName, String password)
        {
            FileStream stream = new FileStream(fileName, FileMode.Open,
                FileAccess.Read, FileShare.Read);

            PDFDocumentLoadOptions loadOptions = new PDFDocumentLoadOptions(false);
            loadOptions.UnicodePassword = password;
            PDFFile resultPDFFile = FromFile(fileName, stream, loadOptions, true);
            resultPDFFile.sourceFile = stream;
            
            return resultPDFFile;
        } //FromFile()

        /// <summary>
        /// Load PDFFile from the specified file path with the provided pdf load setting.
        /// </summary>
        /// <param name="fileName">The path to the file to load.</param>
        /// <param name="loadOptions">Load settings.</param>
        /// <returns>PDFFile object containing all information from the loaded file.</returns>
        public static PDFFile FromFile(String fileName, PDFDocumentLoadOptions loadOptions)
        {
            if (loadOptions == null) 
                loadOptions = new PDFDocumentLoadOptions(false);
            
            FileStream stream = new FileStream(fileName, FileMode.Open,
                FileAccess.Read, FileShare.Read);

            PDFFile resultPDFFile = FromFile(fileName, stream, loadOptions, true);

            resultPDFFile.sourceFile = stream;

            return resultPDFFile;
        } //FromFile()

        /// <summary>
        /// Loads the pdf document without password from a stream containing it.
        /// </summary>
        /// <param name="stream">Stream containing pdf document.</param>
        /// <returns></returns>
        public static PDFFile FromStream(System.IO.Stream stream)
        {
            return FromStream(stream, (PDFDocumentLoadOptions)null);
        } //PDFFile()

        /// <summary>
        /// Loads the pdf document with with arbitrary string as password from a stream containing it.
        /// </summary>
        /// <param name="stream">Stream containing pdf document.</param>
        /// <param name="userPassword">Password to use while loading the PDFFile.</param>
        /// <returns></returns>
        public static PDFFile FromStream(System.IO.Stream stream, byte[] userPassword)
        {
            PDFDocumentLoadOptions loadOptions = new PDFDocumentLoadOptions(false);
            loadOptions.Password = userPassword;

            // The empty file name marks the stream as the caller's, so Close never disposes it.
            PDFFile resultPDFFile = FromFile("", stream, loadOptions, true);

            return resultPDFFile;
        } //FromFile()

        /// <summary>
        /// Loads the pdf document with Unicode string as password from a stream containing it.
        /// </summary>
        /// <param name="stream">Stream containing pdf document.</param>
        /// <param name="password">Password to use while loading the PDFFile.</param>
        /// <returns></returns>
        public static PDFFile FromStream(System.IO.Stream stream, String password)
        {
            PDFDocumentLoadOptions loadOptions = new PDFDocumentLoadOptions(false);
            loadOptions.UnicodePassword = password;

            PDFFile resultPDFFile = FromFile("", stream, loadOptions, true);
            
            return resultPDFFile;
        } //FromFile()

        /// <summary>
        /// Load PDFFile from the specified file path with the provided pdf load setting.
        /// </summary>
        /// <param name="stream">Stream containing pdf document.</param>
        /// <param name="loadOptions">Load settings.</param>
        /// <returns>PDFFile object containing all information from the loaded file.</returns>
        public static PDFFile FromStream(System.IO.Stream stream, PDFDocumentLoadOptions loadOptions)
        {
            if (loadOptions == null) 
                loadOptions = new PDFDocumentLoadOptions(false);
            
            PDFFile resultPDFFile = FromFile("", stream, loadOptions, true);

            return resultPDFFile;
        } //FromFile() 

        #endregion

        #region Close/Dispose related

        //implements IDisposable.Dispose()
        public void Dispose()
        {
            Close(true);
        } //Dispose()

        /// <summary>
        /// Closes this PDFFile
        /// </summary>
        public void Close()
        {
           Close(true);
        } //void Close() 

        #endregion

        #region Export content

        /// <summary>
        /// Extracts page content object that represents content from the source pdf
        /// By default - do not removes unused resources.
        /// </summary>
        /// <param name="pageNumber">0-based page number to extract.</param>
        /// <returns>PDFImportedContent representing the source page content.</returns>
        public PDFImportedContent ExtractPageContent(int pageNumber)
        {
            return ExtractPageContent(pageNumber, false);
        } //ExtractPageContent()

        /// <summary>
        /// Extracts page content object that represents content from the source pdf.
        /// </summary>
        /// <param name="pageNumber">0-based page number to extract.</param>
        /// <param name="removeUnusedResources">Removes unused resources from the page resources.</param>
        /// <returns>PDFImportedContent representing the source page content.</returns>
        public PDFImportedContent ExtractPageContent(int pageNumber, bool removeUnusedResources)
        {
            //Get Pages dictionary
            PDFDictionary pages = pdfParser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);

            //Get kids array
            PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);

            //Get page count
            int count = (kids != null ? kids.Length : 0);

            if (pageNumber < 0 || pageNumber >= count)
            {
                throw new ArgumentOutOfRangeException("pageNumber", 
                    "pageNumber cannot be less than zero or greater than number of pages in the file.");
            }

            // The flag is set on the shared parser, so it stays in effect for later page requests
            // until changed again.
            Parser.RemoveUnusedResources = removeUnusedResources;
            PDFCosObject pageObject = pdfParser.GetPage(pageNumber);

            //Create imported page.
            PDFImportedContent importedPage = new PDFImportedContent(pageObject.Dictionary);
            if (pageObject.Dictionary["/SeparationInfo"] != null)
            {
                PDFDictionary separationInfo = pageObject.Dictionary.GetValue("/SeparationInfo", (PDFDictionary)null);

                PDFSeparationInfo separationInfoObj = new PDFSeparationInfo(kids, separationInfo);

                importedPage.SeparationInfo = separationInfoObj;
            }

            return importedPage;
        } //ExtractPageContent()

        /// <summary>
        /// Extracts pages content from source document. Parameter determine the pages
        /// to extract with a string in Pagemaker format. E.g.:\n\n
        /// "1,3,5-9,14,22-34".\n
        /// There are only two offers - page specifiers are sorted ascending and \n
        /// there isn't any special character with its usual meaning.
        /// By default - do not removes unused resources.
        /// </summary>
        /// <param name="pageNumber">Page specifications.</param>
        /// <returns>PDFImportedContent[] representing source document content</returns>
        public PDFImportedContent[] ExtractPagesContent(string pageNumbers)
        {
            return ExtractPagesContent(pageNumbers, false);
        } //ExtractPagesContent()

        /// <summary>
        /// Extracts pages content from source document. Parameter determine the pages
        /// to extract with a string in Pagemaker format. E.g.:\n\n
        /// "1,3,5-9,14,22-34".\n
        /// There are only two offers - page specifiers are sorted ascending and \n
        /// there isn't any special character with its usual meaning.
        /// </summary>
        /// <param name="pageNumber">Page specifications.</param>
        /// <param name="removeUnusedResources">Removes unused resources from the page resources.</param>
        /// <returns>PDFImportedContent[] representing source document content</returns>
        public PDFImportedContent[] ExtractPagesContent(string pageNumbers, bool removeUnusedResources)
        {
            //tokenize parameter to tokens
            string[] pageNumberTokens = pageNumbers.Split(new char[] { ',' });

            // Numbers are passed unchanged to ExtractPageContent, which is 0-based: "0,2-4" yields
            // pages 0, 2, 3 and 4 in that order, and duplicates are extracted twice.
            List<PDFImportedContent> importedPages = new List<PDFImportedContent>();
            //process each token
            for (int i = 0; i < pageNumberTokens.Length; i++)
            {
                string pageNumberToken = pageNumberTokens[i].Trim();
                //try to locate '-' for range specification
                int rangeSeparatorIndex = pageNumberToken.IndexOf("-");
                // A token starting with '-' such as "-1" leaves an empty start text, so parsing
                // fails with FormatException.
                if (rangeSeparatorIndex != -1)
                {
                    int startPage;
                    int endPage;
                    try
                    {
                        startPage = int.Parse(pageNumberToken.Substring(0, rangeSeparatorIndex));
                        endPage = int.Parse(pageNumberToken.Substring(rangeSeparatorIndex + 1, pageNumberToken.Length - rangeSeparatorIndex - 1));
                    }
                    catch
                    {
                        throw new FormatException("Invalid page number specifier.");
                    }
                    // A range whose start is above its end adds nothing; a bound outside the
                    // document throws ArgumentOutOfRangeException from ExtractPageContent.
                    for (int j = startPage; j <= endPage; j++)
                    {
                        PDFImportedContent importedPage = ExtractPageContent(j, removeUnusedResources);

                        importedPages.Add(importedPage);
                    } //for
                }
                else
                {
                    // The extraction sits inside the try, so an out-of-range single page is
                    // reported as FormatException, unlike a range.
                    try
                    {
                        int pageNumber = int.Parse(pageNumberToken);
                        PDFImportedContent importedPage = ExtractPageContent(pageNumber, removeUnusedResources);

                        importedPages.Add(importedPage);
                    }
                    catch
                    {
                        throw new FormatException("Invalid page number specifier.");
                    }
                }
            } //for

            return importedPages.ToArray();
        } //ExtractPagesContent()

        /// <summary>
        /// Extracts all page content from the file.
        /// By default - do not removes unused resources.
        /// </summary>
        /// <returns>PDFImportedContent[] representing the source document content.</returns>
        public PDFImportedContent[] ExtractPagesContent()
        {
            return ExtractPagesContent(false);
        } //ExtractPagesContent()

        /// <summary>
        /// Extracts all page content from the file.
        /// </summary>
        /// <param name="removeUnusedResources">Removes unused resources from the page resources.</param>
        /// <returns>PDFImportedContent[] representing the source document content.</returns>
        public PDFImportedContent[] ExtractPagesContent(bool removeUnusedResources)
        {
            PDFImportedContent[] resultPages = new PDFImportedContent[PagesCount];
            for (int i = 0; i < resultPages.Length; i++)
            {
                resultPages[i] = ExtractPageContent(i, removeUnusedResources);
            }

            return resultPages;
        } //ExtractPagesContent() 

        /// <summary>
        /// Extracts page object that represents content and annotations from the source pdf
        /// By default - do not removes unused resources.
        /// </summary>
        /// <param name="pageNumber">0-based page number to extract.</param>
        /// <returns>PDFImportedPage representing the source page.</returns>
        public PDFImportedPage ExtractPage(int pageNumber)
        {
            return ExtractPage(pageNumber, false);
        } //ExtractPage()

        /// <summary>
        /// Extracts page object that represents content and annotations from the source pdf
        /// </summary>
        /// <param name="pageNumber">0-based page number to extract.</param>
        /// <param name="removeUnusedResources"></param>
        /// <returns></returns>
        public PDFImportedPage ExtractPage(int pageNumber, bool removeUnusedResources)
        {
            // Passing true nulls the target of every link, since a single page keeps no other
            // pages to point to.
            PDFImportedPage page = ExtractPage(pageNumber, removeUnusedResources, true);
            
            //Clear parser
            Parser.Clear();

            return page;
        } //ExtractPage()

        /// <summary>
        /// Extracts pages from source document. Parameter determine the pages
        /// to extract with a string in Pagemaker format. E.g.:\n\n
        /// "1,3,5-9,14,22-34".\n
        /// There are only two offers - page specifiers are sorted ascending and \n
        /// there isn't any special character with its usual meaning.
        /// By default - do not removes unused resources.
        /// </summary>
        /// <param name="pageNumber">Page specifications.</param>
        /// <returns>PDFImportedPage[] representing the source document pages.</returns>
        public PDFImportedPage[] ExtractPages(string pageNumbers)
        {
            return ExtractPages(pageNumbers, false);
        } //ExtractPages()

        /// <summary>
        /// Extracts pages from source document. Parameter determine the pages
        /// to extract with a string in Pagemaker format. E.g.:\n\n
        /// "1,3,5-9,14,22-34".\n
        /// There are only two offers - page specifiers are sorted ascending and \n
        /// there isn't any special character with its usual meaning.
        /// </summary>
        /// <param name="pageNumber">Page specifications.</param>
        /// <param name="removeUnusedResources">Removes unused resources from the page resources.</param>
        /// <returns>PDFImportedPage[] representing the source document pages.</returns>
        public PDFImportedPage[] ExtractPages(string pageNumbers, bool removeUnusedResources)
        {
            //tokenize parameter to tokens
            string[] pageNumberTokens = pageNumbers.Split(new char[] { ',' });

            List<PDFImportedPage> importedPages = new List<PDFImportedPage>();
            //process each token
            for (int i = 0; i < pageNumberTokens.Length; i++)
            {
                string pageNumberToken = pageNumberTokens[i].Trim();
                //try to locate '-' for range specification
                int rangeSeparatorIndex = pageNumberToken.IndexOf("-");
                // Same parsing as ExtractPagesContent: 0-based numbers, ranges in order, an empty
                // range adds nothing.
                if (rangeSeparatorIndex != -1)
                {
                    int startPage;
                    int endPage;
                    try
                    {
                        startPage = int.Parse(pageNumberToken.Substring(0, rangeSeparatorIndex));
                        endPage = int.Parse(pageNumberToken.Substring(rangeSeparatorIndex + 1, pageNumberToken.Length - rangeSeparatorIndex - 1));
                    }
                    catch
                    {
                        throw new FormatException("Invalid page number specifier.");
                    }
                    for (int j = startPage; j <= endPage; j++)
                    {
                        PDFImportedPage importedPage = this.ExtractPage(j, removeUnusedResources, false);
                        
                        importedPages.Add(importedPage);
                    } //for
                }
                else
                {
                    // Only the parse is inside the try here, so an out-of-range single page raises
                    // ArgumentOutOfRangeException rather than FormatException.
                    int pageNumber = 0;
                    try
                    {
                        pageNumber = int.Parse(pageNumberToken);
                    }
                    catch {     throw new FormatException("Invalid page number specifier."); }
                    
                    PDFImportedPage importedPage = this.ExtractPage(pageNumber, removeUnusedResources, false);
                    
                    importedPages.Add(importedPage);
                }
            } //for

            // Links are resolved against the whole extracted set before the parser is cleared, so
            // a link to another extracted page keeps pointing at it.
            PDFImportedPage[] importedPagesArray = importedPages.ToArray();
            
            //Fix Named Destinations for links.
            this.FixLinksDestinations(importedPagesArray);
            
            this.FixAnnotPrintFlags();
            Parser.Clear();

            return importedPagesArray;
        } //ExtractPages()

        /// <summary>
        /// Extracts all pages from the file.
        /// By default - do not removes unused resources.
        /// </summary>
        /// <returns>PDFImportedPage[] representing the source document pages.</returns>
        public PDFImportedPage[] ExtractPages()
        {
            return ExtractPages(false);
        } //ExtractPages()

        /// <summary>
        /// Extracts all pages from the file.
        /// </summary>
        /// <param name="removeUnusedResources">Removes unused resources from the page resources.</param>
        /// <returns>PDFImportedPage[] representing the source document pages.</returns>
        public PDFImportedPage[] ExtractPages(bool removeUnusedResources)
        {
            // Pages are extracted without nulling links so that FixLinksDestinations can rebind
            // them across the whole set.
            PDFImportedPage[] resultPages = new PDFImportedPage[PagesCount];
            for (int i = 0; i < resultPages.Length; i++)
            {
                resultPages[i] = ExtractPage(i, removeUnusedResources, false);
            }

            this.FixLinksDestinations(resultPages);

            Parser.Clear();

            return resultPages;
        } //ExtractPages() 

        /// <summary>
        /// Extracts pages from source PDF by specified range (startPage - endPage)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="startPage"></param>
        /// <param name="endPage"></param>
        /// <returns></returns>
        public static PDFImportedPage[] ExtractPages(string fileName, int startPage, int endPage)
        {
            // The range becomes the text spec, e.g. 2 and 5 give "2-5", meaning 0-based pages 2 to
            // 5; a negative start cannot be parsed.
            string pageSpecs = startPage + "-" + endPage;
            PDFFile pdfFile = FromFile(fileName);
            PDFImportedPage[] pages = pdfFile.ExtractPages(pageSpecs);
            // The file is closed before returning, so the pages must not need the parser
            // afterwards.
            pdfFile.Close();
            return pages;
        }

        #endregion

        #region Export information

        /// <summary>
        /// Extracts the page info such as dimensions and rotation from the document page.
        /// </summary>
        /// <param name="pageNumber">Page number to extract the page info for.</param>
        /// <returns>PDFImportedPageInfo which contains the extracted page information.</returns>
        public PDFImportedPageInfo ExtractPageInfo(int pageNumber)
        {
            //Get Pages dictionary
            PDFDictionary pages = pdfParser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);

            //Get kids array
            PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);

            //Get page count
            int count = (kids != null) ? kids.Length : 0;

            if (pageNumber < 0 || pageNumber >= count)
            {
                throw new ArgumentOutOfRangeException("pageNumber", 
                    "pageNumber cannot be less than zero or greater than number of pages in the file.");
            }


            String[] resultNames = new String[]{"/Rotate", "/MediaBox", "/CropBox",
                                                  "/ArtBox", "/TrimBox", "/BleedBox",
                                                  "/SeparationInfo"};

            // Only the listed keys are fetched for the page object.
            PDFCosObject pageObject = pdfParser.GetPage(pageNumber, resultNames);

            //SeparationInfo
            PDFSeparationInfo separationInfo = null;
            if (pageObject.Dictionary["/SeparationInfo"] != null)
            {
                PDFDictionary separationInfoDict = pageObject.Dictionary.GetValue("/SeparationInfo", (PDFDictionary)null);

                separationInfo = new PDFSeparationInfo(kids, separationInfoDict);
            }

            //Rotation
            int pageRotation = pageObject.Dictionary.GetValue("/Rotate", (int)0);
            // A rotation of -90 is the same turn as 270, the value the cast below expects.
            if (pageRotation == -90)
            {
                pageRotation = 270;
            }
            // The rotation value is cast directly, so it must match a PDFRotationMode value.
            PDFRotationMode rotMode = (PDFRotationMode)pageRotation;

            //Media box
            PDFRectangle mediaBox = null;
            // Each box is null when the page dictionary has no entry for it.
            PDFArray mediaBoxArray = pageObject.Dictionary.GetValue("/MediaBox", (PDFArray)null);
            if (mediaBoxArray != null)
            {
                mediaBox = new PDFRectangle(mediaBoxArray);
            }

            //Crop box
            PDFRectangle cropBox = null;
            PDFArray cropBoxArray = pageObject.Dictionary.GetValue("/CropBox", (PDFArray)null);
            if (cropBoxArray != null)
            {
                cropBox = new PDFRectangle(cropBoxArray);
            }

            //Art box
            PDFRectangle artBox = null;
            PDFArray artBoxArray = pageObject.Dictionary.GetValue("/ArtBox", (PDFArray)null);
            if (artBoxArray != null)
            {
                artBox = new PDFRectangle(artBoxArray);
            }

            //Trim box
            PDFRectangle trimBox = null;
            PDFArray trimBoxArray = pageObject.Dictionary.GetValue("/TrimBox", (PDFArray)null);
            if (trimBoxArray != null)
            {
                trimBox = new PDFRectangle(trimBoxArray);
            }

            //Bleed Box
            PDFRectangle bleedBox = null;
            PDFArray bleedBoxArray = pageObject.Dictionary.GetValue("/BleedBox", (PDFArray)null);
            if (bleedBoxArray != null)
            {
                bleedBox = new PDFRectangle(bleedBoxArray);
            }

            //return resulting object
            PDFImportedPageInfo pageInfo = new PDFImportedPageInfo(rotMode, mediaBox, cropBox, artBox, trimBox, bleedBox, separationInfo);

            return pageInfo;
        } //ExtractPageInfo()

        /// <summary>
        /// Extracts the pages info such as dimensions and rotation from the document pages.
        /// </summary>
        /// <param name="pageNumbers">Page number to extract the page info for.</param>
        /// <returns></returns>
        public PDFImportedPageInfo[] ExtractPagesInfo(string pageNumbers)
        {
            //tokenize parameter to tokens
            string[] pageNumberTokens = pageNumbers.Split(new char[] { ',' });

            List<PDFImportedPageInfo> importedPagesInfo = new List<PDFImportedPageInfo>();
            //process each token
            for (int i = 0; i < pageNumberTokens.Length; i++)
            {
                string pageNumberToken = pageNumberTokens[i].Trim();
                //try to locate '-' for range specification
                int rangeSeparatorIndex = pageNumberToken.IndexOf("-");
                if (rangeSeparatorIndex != -1)
                {
                    int startPage;
                    int endPage;
                    // Unlike the other page-spec parsers, a malformed token here raises
                    // ArgumentOutOfRangeException.
                    try
                    {
                        startPage = int.Parse(pageNumberToken.Substring(0, rangeSeparatorIndex));
                        endPage = int.Parse(pageNumberToken.Substring(rangeSeparatorIndex + 1, pageNumberToken.Length - rangeSeparatorIndex - 1));
                    }
                    catch
                    {
                        throw new ArgumentOutOfRangeException("Invalid page number specifier.");
                    }
                    for (int j = startPage; j <= endPage; j++)
                    {
                        PDFImportedPageInfo importedPageInfo = ExtractPageInfo(j);

                        importedPagesInfo.Add(importedPageInfo);
                    } //for
                }
                else
                {
                    int pageNumber = 0;
                    try
                    {
                        pageNumber = int.Parse(pageNumberToken);
                    }
                    catch
                    {
                        throw new ArgumentOutOfRangeException("Invalid page number specifier.");
                    }

                    PDFImportedPageInfo importedPageInfo = ExtractPageInfo(pageNumber);

                    importedPagesInfo.Add(importedPageInfo);
                }
            } //for

            return importedPagesInfo.ToArray();
        } //ExtractPagesInfo()
        #endregion

        #region JavaScript extraction, page numbering extraction

        /// <summary>
        /// Extracts the JavaScript code entries from the file.
        /// </summary>
        /// <returns></returns>
        public PDFJavaScriptCollection GetJavaScripts()
        {
            PDFJavaScriptCollection jsCollection = null;

            PDFCosObject docCatalog = this.Parser.DocumentCatalog;

            PDFDictionary namesDir = docCatalog.Dictionary.GetValue("/Names", (PDFDictionary)null);
            if (namesDir != null)
            {
                // The collection is built only when the catalog has a /Names dictionary with a
                // /JavaScript entry; otherwise null is returned.
                PDFCosObject javaScriptObject = namesDir.GetValue("/JavaScript", (PDFCosObject)null);
                if (javaScriptObject != null)
                {
                    jsCollection = new PDFJavaScriptCollection(docCatalog);
                }
            }

            return jsCollection;
        } //GetJavaScripts()

        /// <summary>
        /// Extracts the page numbering ranges from the pdf file.
        /// </summary>
        /// <returns></returns>
        public PDFPageNumberingRangeCollection GetPageNumberingRanges()
        {
            PDFPageNumberingRangeCollection pageNumberingRanges = new PDFPageNumberingRangeCollection(this.Parser.DocumentCatalog);

            return pageNumberingRanges;
        } //GetPageNumberingRanges()
        #endregion

        #region Merge files

        /// <summary>
        /// Merges an array of pdf files and saves the resulting file to the specified file.
        /// </summary>
        /// <param name="destFileName">The output file.</param>
        /// <param name="srcFileNames">Source files to be merged.</param>
        public static void MergeFiles(string destFileName, string[] srcFileNames)
        {
            MergeFiles(destFileName, srcFileNames, false);
        } //MergeFiles()

        /// <summary>
        /// Merges an array of pdf files and enables FastWebView setting while saving resulting file.
        /// </summary>
        /// <param name="destFileName">The output file.</param>
        /// <param name="srcFileNames">Source files to be merged.</param>
        /// <param name="enableFastWebView">Whether to enable FastWebView on saving result.</param>
        public static void MergeFiles(string destFileName, string[] srcFileNames, bool enableFastWebView)
        {
            //Merge files.
            PDFDocument mergedDoc = MergeFiles(srcFileNames);
            //Save merged file to destination file.
            mergedDoc.Save(destFileName);
            
            mergedDoc.Dispose();
        } //MergeFiles()

        /// <summary>
        /// Merges an array of pdf files and returns the merged object as a PDFDocument object.
        /// </summary>
        /// <param name="srcFileNames">Source files to be merged.</param>
        /// <returns>PDFDocument object representing the merged file.</returns>
        public static PDFDocument MergeFiles(string[] srcFileNames)
        {
            //Check source files.
            if (srcFileNames == null || srcFileNames.Length < 2)
            {
                // At least two entries are required, but null or blank names are skipped below, so
                // fewer files may actually be merged.
                throw new ArgumentException("Source files parameter can not be null and it must " +
                    "contain at least 2 files.", "srcFileNames");
            }

            //Create report file.
            PDFDocument outputDoc = new PDFDocument();

            //Settings for loading page content from pdf document
            PDFDocumentLoadOptions options = new PDFDocumentLoadOptions();
            // The parameterless constructor loads every optional part; JavaScript is set
            // explicitly so scripts can be copied.
            options.LoadJavaScript = true;

            //Copy objects from source files to report file.
            for (int i = 0; i < srcFileNames.Length; i++)
            {
                if (srcFileNames[i] != null && srcFileNames[i].Trim() != "")
                {
                    //Open source file.
                    PDFFile file = PDFFile.FromFile(srcFileNames[i], options);

                    //Get source pages
                    PDFImportedPage[] srcPages = file.ExtractPages();
                    
                    for (int j = 0; j < srcPages.Length; j++)
                    {
                        // Pages are appended in source order, file by file.
                        outputDoc.Pages.Add(srcPages[j]);
                    }

                    PDFJavaScriptCollection javaScripts = file.GetJavaScripts();
                    //Merge JavaScript
                    if (javaScripts != null && javaScripts.Count > 0)
                    {
                        for (int j = 0; j < javaScripts.Count; j++)
                        {
                            outputDoc.JavaScripts.Add(javaScripts[j]);
                        }
                    }

                    //Merge Bookmarks
                    PDFDictionary outlinesDictOutput = outputDoc.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
                    // Bookmarks are converted against srcPages so they point at the pages just
                    // added to the output.
                    PDFDictionary outlinesDictInput = file.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
                    if (outlinesDictInput != null)
                    { 
                        PdfOutlines.OutlineMerger.MergeOutlines(outlinesDictOutput, outlinesDictInput, srcPages);
                    }


                    //close opened file
                    file.Close();
                }
            } //for

            return outputDoc;
        } //MergeFiles() 

        /// <summary>
        /// Merges an array of pdf streaming and saves the resulting file to the specified streaming.
        /// </summary>
        /// <param name="destFile">The output file.</param>
        /// <param name="srcFiles">Source files to be merged.</param>
        public static void MergeFiles(System.IO.Stream destFile, System.IO.Stream[] srcFiles)
        {
            MergeFiles(destFile, srcFiles, false);
        } //MergeFiles()

        /// <summary>
        /// Merges an array of pdf stream and enables FastWebView setting while saving resulting file.
        /// </summary>
        /// <param name="destFile">The output file.</param>
        /// <param name="srcFiles">Source files to be merged.</param>
        /// <param name="enableFastWebView">Whether to enable FastWebView on saving result.</param>
        public static void MergeFiles(System.IO.Stream destFile, System.IO.Stream[] srcFiles, bool enableFastWebView)
        {
            //Merge files.
            PDFDocument mergedDoc = MergeFiles(srcFiles);
            //Save merged file to destination file.
            mergedDoc.Save(destFile, enableFastWebView);
            mergedDoc.Dispose();
        } //MergeFiles()

        /// <summary>
        /// Merges an array of pdf stream and returns the merged object as a PDFDocument object.
        /// </summary>
        /// <param name="srcFiles">Source files to be merged.</param>
        /// <returns>PDFDocument object representing the merged file.</returns>
        public static PDFDocument MergeFiles(System.IO.Stream[] srcFiles)
        {
            //Check source files.
            if (srcFiles == null || srcFiles.Length < 2)
            {
                // At least two entries are required; null streams are skipped below.
                throw new ArgumentException("Source files parameter can not be null and it must " +
                    "contain at least 2 streams.", "srcFiles");
            }

            //Create report file.
            PDFDocument outputDoc = new PDFDocument();

            //Settings for loading page content from pdf document
            PDFDocumentLoadOptions options = new PDFDocumentLoadOptions();
            options.LoadJavaScript = true;

            //Copy objects from source files to report file.
            for (int i = 0; i < srcFiles.Length; i++)
            {
                if (srcFiles[i] != null)
                {
                    //Open source file.
                    PDFFile file = PDFFile.FromStream(srcFiles[i], options);

                    //Get source pages
                    PDFImportedPage[] srcPages = file.ExtractPages(); 
                    
                    //Merge source pages
                    for (int j = 0; j < srcPages.Length; j++)
                    {
                        outputDoc.Pages.Add(srcPages[j]);
                    }

                    //Merge JavaScript
                    PDFJavaScriptCollection javaScripts = file.GetJavaScripts();
                    if (javaScripts != null && javaScripts.Count > 0)
                    {
                        for (int j = 0; j < javaScripts.Count; j++)
                        {
                            outputDoc.JavaScripts.Add(javaScripts[j]);
                        }
                    }

                    //Merge Bookmarks

                    PDFDictionary outlinesDictOutput = outputDoc.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
                    // Bookmarks are converted against srcPages so they point at the pages just
                    // added to the output.
                    PDFDictionary outlinesDictInput = file.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
                    if (outlinesDictInput != null)
                    {
                        PdfOutlines.OutlineMerger.MergeOutlines(outlinesDictOutput, outlinesDictInput, srcPages);
                    }

                    //close opened file
                    file.Close();
                }
            } //for

            return outputDoc;
        } //MergeFiles() 
        #endregion

        #region Encryption

        /// <summary>
        /// Encrypts the specified pdf document and writes the encrypted document to the specified output stream.
        /// </summary>
        /// <param name="securityManager">Security manager to use while encrypting the file.</param>
        /// <param name="srcFileName">Source pdf file to do encryption.</param>
        /// <param name="destFileName">The file name to write the encrypted pdf file.</param>
        public static void EncryptFile(PDFSecurityManager securityManager, string srcFileName, string destFileName)
        {
            PDFDocument outputDoc = EncryptFile(securityManager, srcFileName);
            outputDoc.Save(destFileName);
            outputDoc.Dispose();
        } //EncryptFile()

        /// <summary>
        /// Encrypts the specified pdf document and returns the encrypted pdf document as PDFDocument.
        /// </summary>
        /// <param name="securityManager">Security manager to use while encrypting the file.</param>
        /// <param name="srcFileName">Source pdf file to do encryption.</param>
        /// <returns>The encrypted pdf document as PDFDocument</returns>
        public static PDFDocument EncryptFile(PDFSecurityManager securityManager, string srcFileName)
        {
            // The document is loaded from the source path and gets the security manager, which is
            // applied when it is saved.
            PDFDocument outputDoc = new PDFDocument(srcFileName);
            
            outputDoc.SecurityManager = securityManager;

            return outputDoc;
        } //EncryptDocument()
        #endregion

        #region Misc
        /// <summary>
        /// Splits a pdf file by pages. The created pdf file names are in specified form.
        /// For example: 
        /// "MyFile001.pdf", "MyFile002.pdf" ...
        /// </summary>
        /// <param name="srcFileName">Source pdf file to do splitting.</param>
        /// <param name="destFileName">Destination file name to be used as a template for the split files.</param>
        public static void SplitFile(string srcFileName, string destFileName)
        {
            PDFFile file = PDFFile.FromFile(srcFileName);

            //Create destination file template.
            if (destFileName.EndsWith(".pdf"))
            {
                // "out.pdf" becomes "out{0:000}.pdf", so page index 0 is written to "out000.pdf";
                // the ".pdf" check is case-sensitive.
                destFileName = destFileName.Insert(destFileName.Length - 4, "{0:000}");
            }
            else
            {
                // Without ".pdf", "out" becomes "out{0:000}.pdf", giving "out000.pdf",
                // "out001.pdf" and so on.
                destFileName += "{0:000}.pdf";
            }

            for (int i = 0; i < file.PagesCount; i++)
            {
                //Extract source page.
                PDFImportedPage pdfPage = file.ExtractPage(i);

                //Create destination file.
                PDFDocument outputDoc = new PDFDocument();

                //Add page to destination file.
                outputDoc.Pages.Add(pdfPage);

                //Write the new file.
                outputDoc.Save(String.Format(destFileName, i));

                // Each single-page document is disposed right after saving, so only one is held at
                // a time.
                outputDoc.Dispose();
                outputDoc = null;
            }

            file.Close();
        } //SplitFile() 
        #endregion

        #region Internal methods
        
        /// <summary>
        /// Creates a PDFFile by parsing the given stream with the given load settings.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="stream"></param>
        /// <param name="loadOptions"></param>
        /// <param name="savePDFDocInformation"></param>
        /// <returns></returns>
        internal static PDFFile FromFile(string fileName, System.IO.Stream stream, 
            PDFDocumentLoadOptions loadOptions, bool savePDFDocInformation)
        {
            PDFFile file = new PDFFile();
            file.sourceFileName = fileName;
            file.sourceFile = stream;

            file.pdfParser = new PDF4NET.Parsers.Parser();
            // The options are kept on the parser so later page loading follows them.
            file.pdfParser.LoadOptions = loadOptions;

            try
            {
                // Both password forms are passed; the parser decides which one to use.
                file.pdfParser.Parse(stream, loadOptions.Password, loadOptions.UnicodePassword);
            }
            catch
            {
                // On a parse failure the parser is released and, for a named file, the stream is
                // closed before the exception is rethrown.
                if (fileName != null)
                    file.Close();
                throw;
            }

            return file;
        } //FromFile() 

        /// <summary>
        /// Releases the parser and, for files opened by name, the source stream.
        /// </summary>
        /// <param name="disposable"></param>
        private void Close(bool disposable)
        {
            // Release the parser first; later calls that need it will fail after Close.
            if (pdfParser != null)
            {
                pdfParser.Dispose();
                pdfParser = null;
            }

            //Close source file stream
            if (sourceFile != null && sourceFileName != "")
            {
                sourceFile.Dispose();
                sourceFile = null;
            }
        } //Close() 

        /// <summary>
        /// Extracts a page with its annotations and form fields.
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="removeUnusedResources"></param>
        /// <param name="fixAnnotPrintFlags"></param>
        /// <returns></returns>
        internal PDFImportedPage ExtractPage(int pageNumber, bool removeUnusedResources, bool fixAnnotPrintFlags)
        {
            //Get Pages dictionary
            PDFDictionary pages = pdfParser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);

            //Get kids array
            PDFArray kids = pages.GetValue("/Kids", (PDFArray)null);

            //Get page count
            int count = kids != null ? kids.Length : 0;

            if (pageNumber < 0 || pageNumber >= count)
            {
                throw new ArgumentOutOfRangeException("pageNumber", 
                    "pageNumber cannot be less than zero or greater than number of pages in the file.");
            }

            Parser.RemoveUnusedResources = removeUnusedResources;
            PDFCosObject pageObject = Parser.GetPage(pageNumber);

            //Create imported page.
            PDFImportedPage importedPage = new PDFImportedPage(pageObject, true);
            // Annotations are loaded before form fields so the fields can be attached to the
            // page's widgets.
            importedPage.SetAnnotations(true);

            PDFDictionary acroForm = pdfParser.DocumentCatalog.Dictionary.GetValue("/AcroForm", (PDFDictionary)null);
            importedPage.SetFields(acroForm);

            // Separation info is built with the root /Kids array so it can relate the page to the
            // other pages.
            if (pageObject.Dictionary["/SeparationInfo"] != null)
            {
                PDFDictionary separationInfo = pageObject.Dictionary.GetValue("/SeparationInfo", (PDFDictionary)null);

                PDFSeparationInfo separationInfoObj = new PDFSeparationInfo(kids, separationInfo);

                importedPage.SeparationInfo = separationInfoObj;
            }

            // For a page taken alone, the first entry of each link destination, /Dest or the /D of
            // an action, is replaced by null, because the target page is not carried along.
            if (fixAnnotPrintFlags)
            {
                PDFArray annots = pageObject.Dictionary.GetValue("/Annots", (PDFArray)null);
                if (annots != null)
                {
                    for (int i = 0; i < annots.Length; i++)
                    {
                        PDFDictionary annotDict = annots.dictItem(i);
                        if (annotDict != null)
                        {
                            string subtype = annotDict.GetValue("/Subtype", (string)"");
                            if (subtype == "/Link")
                            {
                                PDFArray linkDestination = annotDict.GetValue("/Dest", (PDFArray)null);
                                if (linkDestination == null)
                                {
                                    PDFDictionary actionDictionary = annotDict.GetValue("/A", (PDFDictionary)null);
                                    if (actionDictionary != null)
                                    {
                                        linkDestination = actionDictionary.GetValue("/D", (PDFArray)null);
                                    }
                                }
                                if (linkDestination != null)
                                {
                                    //destination from the same document - set null instead of PDFObjectReference.
                                    linkDestination[0] = new PDFNull();
                                }
                            }
                        }
                    }
                }       
            }

            return importedPage;
        } //ExtractPage() 

        /// <summary>
        /// Method creates links between newly extracted page and it's annotations references
        /// </summary>
        /// <param name="pages"></param>
        private void FixLinksDestinations(PDFImportedPage[] pages)
        {
            for (int i = 0; i < pages.Length; i++)
            {
                PDFArray annots = pages[i].Dictionary.GetValue("/Annots", (PDFArray)null);
                if (annots != null)
                {
                    for (int j = 0; j < annots.Length; j++)
                    {
                        PDFDictionary annotDict = annots.dictItem(j);
                        if (annotDict != null)
                        {
                            string subtype = annotDict.GetValue("/Subtype", (string)"");
                            if (subtype == "/Link")
                            {
                                PDFArray linkDestination = annotDict.GetValue("/Dest", (PDFArray)null);
                                if (linkDestination == null)
                                {
                                    PDFDictionary actionDictionary = annotDict.GetValue("/A", (PDFDictionary)null);
                                    if (actionDictionary != null)
                                    {
                                        linkDestination = actionDictionary.GetValue("/D", (PDFArray)null);
                                    }
                                }
                                if (linkDestination != null)
                                {
                                    // A reference is rebound to the extracted page with the same
                                    // source object id; a reference to a page outside the set, or
                                    // a first entry that is no reference, becomes null.
                                    PDFReference reference = linkDestination[0] as PDFReference;
                                    if (reference != null)
                                    {
                                        bool founded = true;
                                        for (int k = 0; k < pages.Length; k++)
                                        {
                                            if (pages[k].GraphicsContainerObject.SourceObjectID == reference.RefObjectId)
                                            {
                                                //change destination with found page in pages array.
                                                linkDestination[0] = pages[k].GraphicsContainerObject;
                                                founded = false;
                                                break;
                                            }
                                        }
                                        if (founded)
                                        {
                                            //destination from the same document - set null instead of PDFObjectReference.
                                            linkDestination[0] = new PDFNull();
                                        }
                                        
                                    }
                                    else
                                    {
                                        //destination from the same document - set null instead of PDFObjectReference.
                                        linkDestination[0] = new PDFNull();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } //FixLinksDestinations() 

        private void FixAnnotPrintFlags() 
        {
        } //FixAnnotPrintFlags()
        #endregion
    }
}
