using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ScanToPDF.Plugin;
using ScanToPDF.Core;

namespace ScanToPDF
{
    /// <summary>
    /// One captured or imported page: its image (a bitmap, a DIB handed over by the scanner, or the
    /// image file it is flushed to in the temporary folder), where it came from, its variables and
    /// tokens, and the PDF page built from it while a document is produced.
    /// </summary>
    public class ScanToPDFPage : IScanToPDFValueCollection, IDisposable
    {
        #region Static

        /// <summary>
        /// Folder of the page image files; the system temporary folder when empty.
        /// </summary>
        public static string TemporaryFilesPath { get; set; }

        /// <summary>
        /// Quality (0-100) of the JPEG images of colour pages.
        /// </summary>
        public static long JpegQuality { get; set; } = 75;

        public static void SaveToTiffFormat(Bitmap bitmap, Stream stream)
        {
            // GDI+ writes the active frame of a multi-page image; libgdiplus (Mono) would write them all (and fails): a copy of that frame goes out.
            if (Array.IndexOf(bitmap.FrameDimensionsList, FrameDimension.Page.Guid) >= 0 && bitmap.GetFrameCount(FrameDimension.Page) > 1)
                bitmap = bitmap.Clone(new Rectangle(Point.Empty, bitmap.Size), bitmap.PixelFormat);
            ImageCodecInfo codec = GetEncoder(ImageFormat.Tiff);
            using (EncoderParameters parameters = new EncoderParameters(1))
            {
                long compression = bitmap.PixelFormat == PixelFormat.Format1bppIndexed
                    ? (long)EncoderValue.CompressionCCITT4 : (long)EncoderValue.CompressionLZW;
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, compression);
                long start = stream.Position;
                try
                {
                    bitmap.Save(stream, codec, parameters);
                }
                catch (NotImplementedException) when (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
                {
                    // libgdiplus (Mono) writes no 1-bit TIFF: the same black and white pixels go out as 24-bit.
                    stream.SetLength(start);
                    using (Bitmap rgb = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb))
                    {
                        if (bitmap.HorizontalResolution > 0 && bitmap.VerticalResolution > 0)
                            rgb.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
                        using (Graphics g = Graphics.FromImage(rgb))
                            g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
                        rgb.Save(stream, codec, parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the bitmap as a TIFF file; false when it cannot be written.
        /// </summary>
        public static bool SaveToTiffFormat(Bitmap bitmap, string filePath)
        {
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    SaveToTiffFormat(bitmap, stream);
                }
                return true;
            }
            catch (Exception ex)
            {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError)
                    ScanToPDFCore.StaticWriteLine(string.Format("SaveToTiffFormat {0}: {1}", filePath, ex.Message));
                return false;
            }
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }
            return null;
        }

        #endregion

        private Bitmap _Bitmap;
        private IntPtr _Dib = IntPtr.Zero;
        private bool _FlushToFileFlag;
        private Task<bool> isBlankTask;
        private bool? _IsBlank;

        #region Constructors

        public ScanToPDFPage(Bitmap bitmap) : this(bitmap, false) { }

        /// <param name="flushToFile">true writes the image to its temporary file at once.</param>
        public ScanToPDFPage(Bitmap bitmap, bool flushToFile)
        {
            Init();
            _Bitmap = bitmap;
            FlushToFileFlag = flushToFile;
        }

        /// <summary>
        /// A page from a DIB (global memory handle) handed over by the scanner; GetBitmapFromDib
        /// makes its bitmap.
        /// </summary>
        public ScanToPDFPage(IntPtr dib)
        {
            Init();
            _Dib = dib;
        }

        /// <summary>
        /// A page from an image or PDF file (one page or frame of it).
        /// </summary>
        public ScanToPDFPage(string inputFilePath, bool isPDFImported, int relativePageNumber)
        {
            Init();
            ImportFilePath = inputFilePath;
            ImportFilePageNo = relativePageNumber;
            ImportFrame = relativePageNumber;
            IsPDFImported = isPDFImported;
            if (!isPDFImported)
            {
                using (FileStream stream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read))
                using (Image image = Image.FromStream(stream))
                {
                    if (relativePageNumber > 0)
                        image.SelectActiveFrame(FrameDimension.Page, relativePageNumber);
                    _Bitmap = new Bitmap(image);
                    _Bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                }
            }
        }

        private void Init()
        {
            Variables = new ScanToPDFVariableCollection();
            BarcodeList = new List<IBarcodeToken>();
            OCRTokenList = new List<IOCRToken>();
            IncludeInOutputDocument = true;
            EmbedTokens = true;
            ImageResizingFactor = 1f;
            ImagePositioningMode = ImagePositioningMode.TopLeft;
            AnalysisState = AnalysisType.NotAnalysed;
        }

        #endregion

        #region Origin

        public string ImportFilePath { get; set; }
        public int ImportFilePageNo { get; set; }
        public int ImportFrame { get; set; }
        public bool IsPDFImported { get; private set; }
        public string StoredProfileName { get; set; }

        #endregion

        #region Image

        /// <summary>
        /// The page image; read back from the page file when the page only has its file.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (_Bitmap == null && HasExistingFile)
                {
                    using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                    using (Image image = Image.FromStream(stream))
                    {
                        _Bitmap = new Bitmap(image);
                        _Bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                    }
                }
                return _Bitmap;
            }
            set
            {
                _Bitmap = value;
                if (HasFile && value != null)
                    FlushFile(FilePath, FavouredTemporaryImageFormat);
                InvalidateThumbnail();
            }
        }

        public Size ThumbnaillSize { get; set; }
        public Image Thumbnail { get; private set; }

        public void InvalidateThumbnail()
        {
            if (Thumbnail != null)
            {
                Thumbnail.Dispose();
                Thumbnail = null;
            }
        }

        public bool IsMonochrome
        {
            get { return Bitmap != null && Bitmap.PixelFormat == PixelFormat.Format1bppIndexed; }
        }

        /// <summary>
        /// Format of the page image in the output document: CCITT TIFF for black and white pages,
        /// JPEG for the others.
        /// </summary>
        public ImageFormat FavouredImageFormat
        {
            get { return IsMonochrome ? ImageFormat.Tiff : ImageFormat.Jpeg; }
        }

        /// <summary>
        /// Format of the page file: PNG, lossless for every pixel format (TIFF cannot hold
        /// indexed images everywhere; where the output format cannot be written, the producer
        /// draws this file).
        /// </summary>
        public ImageFormat FavouredTemporaryImageFormat
        {
            get { return ImageFormat.Png; }
        }

        /// <summary>
        /// Clockwise rotation in degrees (0, 90, 180, 270) applied since the capture.
        /// </summary>
        public int RotationAngleSinceCapture { get; private set; }

        public void Rotate(RotateFlipType rotateFlipType)
        {
            Bitmap bitmap = Bitmap;
            if (bitmap == null)
                return;
            // libgdiplus (Mono) crashes turning an RGB bitmap in place once it has been drawn (the
            // viewer, the thumbnail): a copy is turned and becomes the page's image.
            bitmap = (Bitmap)bitmap.Clone();
            bitmap.RotateFlip(rotateFlipType);
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone: RotationAngleSinceCapture += 90; break;
                case RotateFlipType.Rotate180FlipNone: RotationAngleSinceCapture += 180; break;
                case RotateFlipType.Rotate270FlipNone: RotationAngleSinceCapture += 270; break;
            }
            RotationAngleSinceCapture %= 360;
            Bitmap = bitmap;
        }

        #endregion

        #region DIB

        public bool HasDib { get { return _Dib != IntPtr.Zero; } }

        public void FreeDib()
        {
            if (_Dib != IntPtr.Zero)
            {
                Vallator.Twain.EZTwain.NativeMethods.DIB_Free(_Dib);
                _Dib = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Makes the page bitmap from its packed DIB (BITMAPINFOHEADER, colour table, bottom-up
        /// rows). With reverseMonochromePalette a 1-bit image takes its palette reversed.
        /// </summary>
        public bool GetBitmapFromDib(bool reverseMonochromePalette)
        {
            if (_Dib == IntPtr.Zero)
                return false;
            try
            {
                int headerSize = Marshal.ReadInt32(_Dib, 0);
                int width = Marshal.ReadInt32(_Dib, 4);
                int height = Marshal.ReadInt32(_Dib, 8);
                int bitCount = Marshal.ReadInt16(_Dib, 14);
                int xPelsPerMeter = Marshal.ReadInt32(_Dib, 24);
                int yPelsPerMeter = Marshal.ReadInt32(_Dib, 28);
                int colorsUsed = Marshal.ReadInt32(_Dib, 32);
                bool bottomUp = height > 0;
                height = Math.Abs(height);
                if (colorsUsed == 0 && bitCount <= 8)
                    colorsUsed = 1 << bitCount;
                PixelFormat format;
                switch (bitCount)
                {
                    case 1: format = PixelFormat.Format1bppIndexed; break;
                    case 4: format = PixelFormat.Format4bppIndexed; break;
                    case 8: format = PixelFormat.Format8bppIndexed; break;
                    case 24: format = PixelFormat.Format24bppRgb; break;
                    case 32: format = PixelFormat.Format32bppRgb; break;
                    default: return false;
                }
                int stride = ((width * bitCount + 31) / 32) * 4;
                IntPtr bits = _Dib + headerSize + colorsUsed * 4;
                Bitmap bitmap = new Bitmap(width, height, format);
                if (bitCount <= 8)
                {
                    ColorPalette palette = bitmap.Palette;
                    for (int i = 0; i < colorsUsed && i < palette.Entries.Length; i++)
                    {
                        int rgb = Marshal.ReadInt32(_Dib, headerSize + i * 4);
                        palette.Entries[i] = Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
                    }
                    if (reverseMonochromePalette && bitCount == 1)
                    {
                        Color first = palette.Entries[0];
                        palette.Entries[0] = palette.Entries[1];
                        palette.Entries[1] = first;
                    }
                    bitmap.Palette = palette;
                }
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, format);
                byte[] row = new byte[stride];
                for (int y = 0; y < height; y++)
                {
                    int sourceRow = bottomUp ? height - 1 - y : y;
                    Marshal.Copy(bits + sourceRow * stride, row, 0, stride);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, Math.Min(stride, Math.Abs(data.Stride)));
                }
                bitmap.UnlockBits(data);
                if (xPelsPerMeter > 0 && yPelsPerMeter > 0)
                    bitmap.SetResolution(xPelsPerMeter * 0.0254f, yPelsPerMeter * 0.0254f);
                _Bitmap = bitmap;
                return true;
            }
            catch (Exception ex)
            {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError)
                    ScanToPDFCore.StaticWriteLine("GetBitmapFromDib " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Standard deviation of the grey levels of the page, used to tell blank pages.
        /// </summary>
        public double StandardDeviation { get; private set; }

        public void ComputeStandardDeviationFromDIB()
        {
            if (!HasDib && Bitmap == null)
                return;
            if (HasDib && _Bitmap == null)
                GetBitmapFromDib(false);
            StandardDeviation = ComputeStandardDeviation(Bitmap);
        }

        private float pageBrightness = -1f;

        /// <summary>
        /// Mean brightness of the page (0 black to 1 white); -1 when the page has no image.
        /// </summary>
        public float PageBrightness
        {
            get
            {
                if (pageBrightness < 0f && Bitmap != null)
                {
                    double mean;
                    StandardDeviation = ComputeStatistics(Bitmap, out mean);
                    pageBrightness = (float)(mean / 255.0);
                }
                return pageBrightness;
            }
        }

        private static double ComputeStandardDeviation(Bitmap bitmap)
        {
            double mean;
            return ComputeStatistics(bitmap, out mean);
        }

        /// <summary>
        /// Standard deviation (returned) and mean (out) of the grey levels (0-255) of the page.
        /// </summary>
        private static double ComputeStatistics(Bitmap bitmap, out double mean)
        {
            mean = 0;
            if (bitmap == null)
                return 0;
            // A grid of at most 200x200 samples is enough to tell a blank page.
            int stepX = Math.Max(1, bitmap.Width / 200);
            int stepY = Math.Max(1, bitmap.Height / 200);
            double sum = 0, sumOfSquares = 0;
            int n = 0;
            lock (bitmap)
            {
                for (int y = 0; y < bitmap.Height; y += stepY)
                {
                    for (int x = 0; x < bitmap.Width; x += stepX)
                    {
                        double level = bitmap.GetPixel(x, y).GetBrightness() * 255.0;
                        sum += level;
                        sumOfSquares += level * level;
                        n++;
                    }
                }
            }
            if (n == 0)
                return 0;
            mean = sum / n;
            return Math.Sqrt(Math.Max(0, sumOfSquares / n - mean * mean));
        }

        /// <summary>
        /// Grey-level deviation below which a page counts as blank.
        /// </summary>
        public static double BlankPageStandardDeviationThreshold { get; set; } = 6.0;

        public void StartComputeIsBlank(bool useTask)
        {
            Bitmap bitmap = Bitmap;
            if (bitmap == null)
                return;
            Bitmap copy = (Bitmap)bitmap.Clone();
            Func<bool> compute = () =>
            {
                using (copy)
                {
                    StandardDeviation = ComputeStandardDeviation(copy);
                    return StandardDeviation < BlankPageStandardDeviationThreshold;
                }
            };
            if (useTask)
                isBlankTask = Task.Run(compute);
            else
                _IsBlank = compute();
        }

        public bool IsBlank
        {
            get
            {
                if (isBlankTask != null)
                {
                    _IsBlank = isBlankTask.Result;
                    isBlankTask = null;
                }
                if (!_IsBlank.HasValue)
                    StartComputeIsBlank(false);
                return _IsBlank ?? false;
            }
        }

        #endregion

        #region File

        /// <summary>
        /// The page image file (in the temporary folder) once the page has been flushed.
        /// </summary>
        public string FilePath { get; private set; }

        public bool HasFile { get { return !string.IsNullOrEmpty(FilePath); } }

        public bool HasExistingFile { get { return HasFile && File.Exists(FilePath); } }

        /// <summary>
        /// Set to true, the page writes its image to a new file of the temporary folder.
        /// </summary>
        public bool FlushToFileFlag
        {
            get { return _FlushToFileFlag; }
            set
            {
                _FlushToFileFlag = value;
                if (value && !HasExistingFile && _Bitmap != null)
                {
                    string folder = string.IsNullOrEmpty(TemporaryFilesPath) ? Path.GetTempPath() : TemporaryFilesPath;
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);
                    string path = Path.Combine(folder, Path.GetRandomFileName());
                    if (FlushFile(path, FavouredTemporaryImageFormat))
                        FilePath = path;
                }
            }
        }

        /// <summary>
        /// Writes the page image to a file in the given format (JPEG at JpegQuality, TIFF
        /// compressed).
        /// </summary>
        public bool FlushFile(string filePath, ImageFormat imageFormat)
        {
            Bitmap bitmap = _Bitmap ?? Bitmap;
            if (bitmap == null || string.IsNullOrEmpty(filePath))
                return false;
            try
            {
                lock (bitmap)
                {
                    using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        if (imageFormat.Guid == ImageFormat.Tiff.Guid)
                        {
                            SaveToTiffFormat(bitmap, stream);
                        }
                        else if (imageFormat.Guid == ImageFormat.Jpeg.Guid)
                        {
                            using (EncoderParameters parameters = new EncoderParameters(1))
                            {
                                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)JpegQuality);
                                bitmap.Save(stream, GetEncoder(ImageFormat.Jpeg), parameters);
                            }
                        }
                        else
                        {
                            bitmap.Save(stream, imageFormat);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError)
                    ScanToPDFCore.StaticWriteLine(string.Format("FlushFile {0}: {1}", filePath, ex.Message));
                return false;
            }
        }

        #endregion

        #region Output document

        public bool IncludeInOutputDocument { get; set; }
        /// <summary>
        /// Place of the page in the output document it will belong to (set by batch separation).
        /// </summary>
        public DocumentPagePositions DocumentPagePosition { get; set; }
        public int DocumentNumberId { get; set; }
        public int DocumentIncludedPageCount { get; set; }
        public bool RemoveFromOutputDocument { get; set; }
        public bool ManualDocumentBreak { get; set; }
        public bool Invalid { get; set; }
        public int PageNumberId { get; set; }
        public int IncludedPageNumberId { get; set; }
        public AnalysisType AnalysisState { get; set; }

        /// <summary>
        /// The PDF page built from this page while a document is produced.
        /// </summary>
        public GARSALIX.Components.PDF4NET.PDFPage PDFPage { get; set; }

        public float ImageResizingFactor { get; set; }
        public ImagePositioningMode ImagePositioningMode { get; set; }
        public double ImagePositioningLeftInPoints { get; private set; }
        public double ImagePositioningTopInPoints { get; private set; }
        public double ImagePositioningWidthInPoints { get; private set; }
        public double ImagePositioningHeightInPoints { get; private set; }

        public void SetImagePositioning(double left, double top, double width, double height)
        {
            ImagePositioningLeftInPoints = left;
            ImagePositioningTopInPoints = top;
            ImagePositioningWidthInPoints = width;
            ImagePositioningHeightInPoints = height;
        }

        private double InchesWide
        {
            get { Bitmap b = Bitmap; return b == null ? 0 : b.Width / (double)(b.HorizontalResolution <= 0 ? 96f : b.HorizontalResolution); }
        }

        private double InchesHigh
        {
            get { Bitmap b = Bitmap; return b == null ? 0 : b.Height / (double)(b.VerticalResolution <= 0 ? 96f : b.VerticalResolution); }
        }

        /// <summary>
        /// A rectangle of the page image, from pixels to inches.
        /// </summary>
        public RectangleF InchesFromPixelCoordinates(RectangleF pixels)
        {
            PointF location = InchesFromPixelCoordinates(pixels.Location);
            PointF size = InchesFromPixelCoordinates(new PointF(pixels.Width, pixels.Height));
            return new RectangleF(location.X, location.Y, size.X, size.Y);
        }

        /// <summary>
        /// A point of the page image, from pixels to inches.
        /// </summary>
        public PointF InchesFromPixelCoordinates(PointF pixels)
        {
            Bitmap b = Bitmap;
            float dpiX = (b == null || b.HorizontalResolution <= 0) ? 96f : b.HorizontalResolution;
            float dpiY = (b == null || b.VerticalResolution <= 0) ? 96f : b.VerticalResolution;
            return new PointF(pixels.X / dpiX, pixels.Y / dpiY);
        }

        public double PageWidthInPoints { get { return InchesWide * 72.0; } }
        public double PageHeightInPoints { get { return InchesHigh * 72.0; } }

        /// <summary>
        /// Centre of the page in points.
        /// </summary>
        public PointF CenterPoint
        {
            get { return new PointF((float)(PageWidthInPoints / 2.0), (float)(PageHeightInPoints / 2.0)); }
        }

        #endregion

        #region Tokens

        public List<IBarcodeToken> BarcodeList { get; private set; }
        public List<IOCRToken> OCRTokenList { get; private set; }
        public bool EmbedTokens { get; set; }
        public bool HasTokens { get { return OCRTokenList.Count > 0; } }

        public bool BarcodeRecognitionHasBeenPerformed { get; set; }
        public bool HasBarcode { get { return BarcodeList.Count > 0; } }

        public void AddBarcodeTokens(IEnumerable<IBarcodeToken> tokens)
        {
            if (tokens != null)
                BarcodeList.AddRange(tokens);
        }

        /// <summary>
        /// The first barcode recognised on the page, or null.
        /// </summary>
        public IBarcodeToken GetFirstAvailableBarcodeToken()
        {
            return HasBarcode ? BarcodeList[0] : null;
        }

        /// <summary>
        /// The text of the first barcode recognised on the page, or null.
        /// </summary>
        public string GetFirstAvailableBarcode()
        {
            IBarcodeToken token = GetFirstAvailableBarcodeToken();
            return token == null ? null : token.Text;
        }

        /// <summary>
        /// The recognised text of the page, line by line.
        /// </summary>
        public string GetOCRPlainText()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (IOCRToken token in OCRTokenList)
            {
                if (token.IsEndOfLineMarker)
                    text.AppendLine();
                else
                {
                    if (text.Length > 0 && !char.IsWhiteSpace(text[text.Length - 1]))
                        text.Append(' ');
                    text.Append(token.Text);
                }
            }
            return text.ToString();
        }

        public void AddOCRTokens(IEnumerable<IOCRToken> tokens)
        {
            if (tokens != null)
                OCRTokenList.AddRange(tokens);
        }

        #endregion

        #region Variables

        public ScanToPDFVariableCollection Variables { get; private set; }

        public int Count { get { return Variables.Count; } }
        public List<string> VariableNameList { get { return Variables.VariableNameList; } }
        public object Read(string varName) { return Variables.Read(varName); }

        #endregion

        public ScanToPDFPage Clone()
        {
            Bitmap bitmap = Bitmap;
            ScanToPDFPage clone = new ScanToPDFPage(bitmap == null ? null : (Bitmap)bitmap.Clone(), HasFile);
            clone.ImportFilePath = ImportFilePath;
            clone.ImportFilePageNo = ImportFilePageNo;
            clone.ImportFrame = ImportFrame;
            clone.IsPDFImported = IsPDFImported;
            clone.StoredProfileName = StoredProfileName;
            clone.RotationAngleSinceCapture = RotationAngleSinceCapture;
            clone.IncludeInOutputDocument = IncludeInOutputDocument;
            clone.Variables.AddRange((IScanToPDFVariableCollection)Variables);
            clone.BarcodeList.AddRange(BarcodeList);
            clone.OCRTokenList.AddRange(OCRTokenList);
            return clone;
        }

        /// <summary>
        /// Frees the image and deletes the page file.
        /// </summary>
        public void Dispose()
        {
            FreeDib();
            InvalidateThumbnail();
            if (_Bitmap != null)
            {
                _Bitmap.Dispose();
                _Bitmap = null;
            }
            if (HasExistingFile)
            {
                try { File.Delete(FilePath); } catch (IOException) { }
            }
        }
    }
}
