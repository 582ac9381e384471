using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
    /// <summary>
    /// An ordered list of pages: the captured batch or one output document, with its metadata
    /// and, for an output document, the file to write (path, format, append choice).
    /// </summary>
    public class ScanToPDFDocument : List<ScanToPDFPage>
    {
        #region Static settings of the pages

        public static void SetJpegQuality(long jpegQuality)
        {
            ScanToPDFPage.JpegQuality = jpegQuality;
        }

        public static NoiseMode BlankPageNoise { get; private set; }
        public static MarginMode BlankPageMargin { get; private set; }

        public static void SetBlankPageNoise(NoiseMode noiseMode)
        {
            BlankPageNoise = noiseMode;
        }

        public static void SetBlankPageMargin(MarginMode marginMode)
        {
            BlankPageMargin = marginMode;
        }

        #endregion

        private IScanToPDF ScanToPDFInstance;

        public ScanToPDFDocument() : this(null) { }

        /// <summary>
        /// The batch of the main window: its pages keep their files in temporaryFilesPath, colour
        /// pages as JPEG of the given quality.
        /// </summary>
        public ScanToPDFDocument(string temporaryFilesPath, long jpegQuality) : this(null)
        {
            ScanToPDFPage.TemporaryFilesPath = temporaryFilesPath;
            SetJpegQuality(jpegQuality);
        }

        public ScanToPDFDocument(IScanToPDF scanToPDFInstance)
        {
            ScanToPDFInstance = scanToPDFInstance;
            MetaData = new ScanToPDFVariableCollection();
            AllowedOutputFormats = OutputFormat.PDF;
            OutputFormat = OutputFormat.PDF;
            AppendChoice = AppendChoice.OverWrite;
            InsertionPageNumber = -1;
        }

        #region Pages

        public int IncludedPageCount
        {
            get { return this.Count(page => page != null && page.IncludeInOutputDocument); }
        }

        public void AddLast(ScanToPDFPage page)
        {
            Add(page);
        }

        public void InsertPage(int index, ScanToPDFPage page)
        {
            Insert(Math.Max(0, Math.Min(index, Count)), page);
        }

        /// <summary>
        /// Moves the pages at the given indices so that they stand, in their order, before the
        /// page that was at dropIndex (at the end when dropIndex is past the last page).
        /// </summary>
        public void MoveItems(int[] indices, int dropIndex)
        {
            if (indices == null || indices.Length == 0)
                return;
            List<int> sorted = indices.Where(i => i >= 0 && i < Count).Distinct().OrderBy(i => i).ToList();
            List<ScanToPDFPage> moved = sorted.Select(i => this[i]).ToList();
            int target = Math.Max(0, Math.Min(dropIndex, Count));
            target -= sorted.Count(i => i < target);
            for (int i = sorted.Count - 1; i >= 0; i--)
                RemoveAt(sorted[i]);
            InsertRange(Math.Min(target, Count), moved);
        }

        public void RemovePages(IEnumerable<ScanToPDFPage> pages, bool pageDisposal)
        {
            if (pages == null)
                return;
            foreach (ScanToPDFPage page in pages.ToList())
            {
                if (Remove(page) && pageDisposal && page != null)
                    page.Dispose();
            }
        }

        public void ClearAllPages(bool pageDisposal)
        {
            if (pageDisposal)
            {
                foreach (ScanToPDFPage page in this)
                {
                    if (page != null)
                        page.Dispose();
                }
            }
            Clear();
        }

        #endregion

        /// <summary>
        /// A new document with the same pages (not copies of them), to walk while the batch
        /// changes.
        /// </summary>
        public ScanToPDFDocument Clone()
        {
            ScanToPDFDocument clone = new ScanToPDFDocument(ScanToPDFInstance);
            clone.AddRange(this);
            clone.MetaData = MetaData;
            return clone;
        }

        #region Tokens

        public bool HasBarcode
        {
            get { return this.Any(page => page != null && page.HasBarcode); }
        }

        /// <summary>
        /// The first barcode recognised on the pages of the document, or null.
        /// </summary>
        public IBarcodeToken GetFirstAvailableBarcodeToken()
        {
            ScanToPDFPage page = this.FirstOrDefault(p => p != null && p.HasBarcode);
            return page == null ? null : page.GetFirstAvailableBarcodeToken();
        }

        public string GetFirstAvailableBarcode()
        {
            IBarcodeToken token = GetFirstAvailableBarcodeToken();
            return token == null ? null : token.Text;
        }

        /// <summary>
        /// The recognised text of the included pages, page after page.
        /// </summary>
        public string GetOCRPlainText()
        {
            return string.Join(Environment.NewLine, this.Where(p => p != null && p.IncludeInOutputDocument).Select(p => p.GetOCRPlainText()));
        }

        /// <summary>
        /// After a document of the batch is saved, the documents left move up by one.
        /// </summary>
        public void DecrementDocumentNumberId()
        {
            foreach (ScanToPDFPage page in this)
            {
                if (page != null && page.DocumentNumberId > 0)
                    page.DocumentNumberId--;
            }
        }

        #endregion

        #region Variables

        public ScanToPDFVariableCollection MetaData { get; set; }

        public bool HasMetaData
        {
            get { return MetaData != null && MetaData.Count > 0; }
        }

        /// <summary>
        /// Value of a variable of the document: its metadata first (PageCount: its page count), then, when searchPages is set,
        /// the variables and barcodes of its pages (included pages only unless includedOnly is
        /// false; from the last page when lastPageFirst), looking at no more than maxPages pages.
        /// </summary>
        public object GetVariableValue(string varName, bool searchPages = false, bool includedOnly = true, bool lastPageFirst = false, int maxPages = int.MaxValue)
        {
            object value = MetaData != null ? MetaData.Read(varName) : null;
            // PageCount is the document's own: the parser asks the document for it (as the
            // legacy parser reads Count).
            if (value == null && string.Compare(varName, VariableDefinition.STR_PageCount, true) == 0)
                value = this.Count;
            if (value == null && searchPages)
            {
                IEnumerable<ScanToPDFPage> pages = lastPageFirst ? Enumerable.Reverse(this) : this;
                int looked = 0;
                foreach (ScanToPDFPage page in pages)
                {
                    if (page == null || (includedOnly && !page.IncludeInOutputDocument))
                        continue;
                    if (looked++ >= maxPages)
                        break;
                    value = page.Read(varName);
                    if (value == null)
                    {
                        foreach (IBarcodeToken barcode in page.BarcodeList)
                        {
                            value = barcode.Read(varName);
                            if (value != null)
                                break;
                        }
                    }
                    if (value != null)
                        break;
                }
            }
            return value;
        }

        #endregion

        #region Output file

        public string OutputFilePath { get; set; }
        public bool OutputFilePathIsTemporary { get; set; }
        public AppendChoice AppendChoice { get; set; }
        public int InsertionPageNumber { get; set; }
        public OutputIOStatus OutputIOStatus { get; set; }
        public OutputFormat AllowedOutputFormats { get; set; }
        public OutputFormat OutputFormat { get; set; }

        /// <summary>
        /// The output path is a full path (with its folder), not a bare file name.
        /// </summary>
        public bool IsFullPath
        {
            get { return !string.IsNullOrEmpty(OutputFilePath) && Path.IsPathRooted(OutputFilePath); }
        }

        public string OutputFileName
        {
            get { return string.IsNullOrEmpty(OutputFilePath) ? string.Empty : Path.GetFileName(OutputFilePath); }
        }

        public string OutputFolder
        {
            get { return string.IsNullOrEmpty(OutputFilePath) ? string.Empty : Path.GetDirectoryName(OutputFilePath); }
        }

        public bool OutputFilePathHasValidChars
        {
            get
            {
                if (string.IsNullOrEmpty(OutputFilePath))
                    return false;
                return OutputFilePath.IndexOfAny(Path.GetInvalidPathChars()) < 0 &&
                       OutputFileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
            }
        }

        public long FileSize
        {
            get { return File.Exists(OutputFilePath) ? new FileInfo(OutputFilePath).Length : 0; }
        }

        public void DeleteOutputFile()
        {
            if (File.Exists(OutputFilePath))
                File.Delete(OutputFilePath);
        }

        private static readonly Dictionary<OutputFormat, string[]> extensions = new Dictionary<OutputFormat, string[]>
        {
            { OutputFormat.PDF, new[] { ".pdf" } },
            { OutputFormat.Tif, new[] { ".tif", ".tiff" } },
            { OutputFormat.Jpeg, new[] { ".jpg", ".jpeg" } },
            { OutputFormat.Png, new[] { ".png" } },
            { OutputFormat.Bmp, new[] { ".bmp" } }
        };

        /// <summary>
        /// Extension of the output format, such as ".pdf".
        /// </summary>
        public string StringExtension
        {
            get { return extensions.ContainsKey(OutputFormat) ? extensions[OutputFormat][0] : string.Empty; }
        }

        public List<string> AvailableOutputFileExtensions
        {
            get
            {
                return extensions.Where(e => (AllowedOutputFormats & e.Key) != 0).SelectMany(e => e.Value).ToList();
            }
        }

        /// <summary>
        /// Resource keys of the save-dialog filters of the allowed formats, such as
        /// "OutputFormat.Filter.PDF" (the caller localises each, as ScanToPDFCore.ImportAndScan.cs does for PDF).
        /// </summary>
        public List<string> OutputFormatFilters
        {
            get
            {
                return extensions.Where(e => (AllowedOutputFormats & e.Key) != 0)
                                 .Select(e => "OutputFormat.Filter." + e.Key.ToString())
                                 .ToList();
            }
        }

        /// <summary>
        /// True when the extension of the output path is one of an allowed format; the output
        /// format then follows the extension.
        /// </summary>
        public bool IsValidExtension
        {
            get
            {
                string extension = Path.GetExtension(OutputFilePath ?? string.Empty).ToLowerInvariant();
                foreach (KeyValuePair<OutputFormat, string[]> format in extensions)
                {
                    if ((AllowedOutputFormats & format.Key) != 0 && format.Value.Contains(extension))
                    {
                        OutputFormat = format.Key;
                        return true;
                    }
                }
                return false;
            }
        }

        public void ChangeOutputFileExtension(string extension)
        {
            if (!string.IsNullOrEmpty(OutputFilePath))
                OutputFilePath = Path.ChangeExtension(OutputFilePath, extension);
        }

        public bool OutputFormatSupportsMultiPage
        {
            get { return OutputFormat == OutputFormat.PDF || OutputFormat == OutputFormat.Tif; }
        }

        #endregion
    }
}
