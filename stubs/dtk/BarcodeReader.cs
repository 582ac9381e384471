// Stand-in for the DTK barcode reader (outside code: DTK.BarReader.dll, namespace DTKBarReader), which plug-in 002
// (src/Vallator/ToolKit/BarcodeEngine.cs and its settings) calls. Only the members the plug-in calls are here.
// It replaces the outside engine: the page bitmap is cleaned as asked (threshold, despeckle, erode, dilate, sharpen),
// cut to the scan rectangle, and decoded by the NuGet package ZXing.Net; each symbol found comes back as a Barcode
// with its text, type, bounding box, corner points, direction and angle in the page's pixels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;

namespace DTKBarReader
{
    /// <summary>Symbologies to look for, as a bit set.</summary>
    [Flags]
    public enum BarcodeTypeEnum
    {
        CODE128 = 0x1,
        CODE39 = 0x2,
        CODE93 = 0x4,
        CODABAR = 0x8,
        INTERLEAVED25 = 0x10,
        EAN13 = 0x20,
        EAN8 = 0x40,
        UPCA = 0x80,
        UPCE = 0x100,
        PDF417 = 0x200,
        QRCODE = 0x400,
        DATAMATRIX = 0x800,
    }

    /// <summary>Reading directions, as a bit set; a found barcode reports the one it was read in.</summary>
    [Flags]
    public enum BarcodeOrientationEnum
    {
        LeftToRight = 1,
        RightToLeft = 2,
        TopToBottom = 4,
        BottomToTop = 8,
        All = 15,
    }

    public enum ThresholdModeEnum
    {
        Automatic,
        Adaptive,
        Fixed,
    }

    /// <summary>Width of the white margin the reader adds around the scanned area, so that a barcode
    /// touching the edge of the area still has its quiet zone.</summary>
    public enum QuietZoneSizeEnum
    {
        QZ_NORMAL = 0,
        Normal = QZ_NORMAL,
        QZ_LARGE = 1,
        QZ_SMALL = 2,
        QZ_EXTRASMALL = 3,
    }

    /// <summary>Raised when a read does not end within RecognitionTimeout.</summary>
    public class BarcodeReaderException : Exception
    {
        public BarcodeReaderException(string message) : base(message) { }
    }

    /// <summary>Keeps the keys the caller adds; this reader needs none.</summary>
    public class LicenseManager
    {
        private readonly List<string> keys = new List<string>();

        public void AddLicenseKey(string key)
        {
            keys.Add(key);
        }
    }

    /// <summary>One barcode found on the image. Coordinates are pixels of the image given to ReadFromBitmap.</summary>
    public class Barcode
    {
        public string BarcodeString { get; internal set; }
        public BarcodeTypeEnum Type { get; internal set; }
        public BarcodeOrientationEnum Orientation { get; internal set; }
        public float Angle { get; internal set; }
        public int Left { get; internal set; }
        public int Top { get; internal set; }
        public int Right { get; internal set; }
        public int Bottom { get; internal set; }
        public int BorderStartX1 { get; internal set; }
        public int BorderStartY1 { get; internal set; }
        public int BorderStartX2 { get; internal set; }
        public int BorderStartY2 { get; internal set; }
        public int BorderEndX1 { get; internal set; }
        public int BorderEndY1 { get; internal set; }
        public int BorderEndX2 { get; internal set; }
        public int BorderEndY2 { get; internal set; }
    }

    public class BarcodeReader
    {
        public BarcodeReader()
        {
            LicenseManager = new LicenseManager();
            BarcodeTypes = BarcodeTypeEnum.CODE128 | BarcodeTypeEnum.CODE39;
            BarcodeOrientation = BarcodeOrientationEnum.All;
            ThresholdMode = ThresholdModeEnum.Automatic;
            Threshold = 128;
            ScanInterval = 1;
            ScanRectangle = Rectangle.Empty;
        }

        public LicenseManager LicenseManager { get; private set; }
        public BarcodeTypeEnum BarcodeTypes { get; set; }
        public BarcodeOrientationEnum BarcodeOrientation { get; set; }
        /// <summary>Maximum number of barcodes returned; 0 returns all found.</summary>
        public int BarcodesToRead { get; set; }
        /// <summary>Milliseconds; 0 waits without limit.</summary>
        public int RecognitionTimeout { get; set; }
        public ThresholdModeEnum ThresholdMode { get; set; }
        /// <summary>Grey level (0-255) under which a pixel is black, in Fixed mode.</summary>
        public int Threshold { get; set; }
        /// <summary>Distance in lines between two scan lines: 1 scans every line (thorough), more scans fewer.</summary>
        public int ScanInterval { get; set; }
        /// <summary>Area of the image to read; Rectangle.Empty reads the whole image.</summary>
        public Rectangle ScanRectangle { get; set; }
        public QuietZoneSizeEnum QuietZoneSize { get; set; }
        /// <summary>Cleaning steps; a non-zero value turns the step on.</summary>
        public int ImageDespeckle { get; set; }
        public int ImageErode { get; set; }
        public int ImageDilate { get; set; }
        public int ImageSharp { get; set; }
        /// <summary>Whether the optional check digit of these symbologies is required.</summary>
        public bool Code39Checksum { get; set; }
        public bool Code93Checksum { get; set; }
        public bool Code11Checksum { get; set; }
        public bool I2of5Checksum { get; set; }

        public Barcode[] ReadFromBitmap(Bitmap bitmap)
        {
            if (bitmap == null) throw new ArgumentNullException("bitmap");
            Rectangle area = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            if (ScanRectangle != Rectangle.Empty) area.Intersect(ScanRectangle);
            if (area.Width <= 0 || area.Height <= 0) return new Barcode[0];

            // The pixels are taken on the caller's thread (GDI+ objects are not shared between threads).
            byte[] grey = ToGrey(bitmap, area);
            Func<Barcode[]> read = () => Decode(grey, area);
            if (RecognitionTimeout <= 0) return read();
            Task<Barcode[]> task = Task.Run(read);
            if (!task.Wait(RecognitionTimeout))
                throw new BarcodeReaderException(string.Format("Barcode recognition did not end within {0} ms", RecognitionTimeout));
            return task.Result;
        }

        private Barcode[] Decode(byte[] grey, Rectangle area)
        {
            int margin = QuietZoneSize == QuietZoneSizeEnum.QZ_LARGE ? 20 : QuietZoneSize == QuietZoneSizeEnum.QZ_SMALL ? 6 : QuietZoneSize == QuietZoneSizeEnum.QZ_EXTRASMALL ? 3 : 10;
            int w = area.Width, h = area.Height;
            if (ImageDespeckle != 0) grey = Filter3x3(grey, w, h, 4);      // median
            if (ImageErode != 0) grey = Filter3x3(grey, w, h, 8);          // lightest neighbour: black shrinks
            if (ImageDilate != 0) grey = Filter3x3(grey, w, h, 0);         // darkest neighbour: black grows
            if (ImageSharp != 0) grey = Sharpen(grey, w, h);
            if (ThresholdMode == ThresholdModeEnum.Fixed)
                for (int i = 0; i < grey.Length; i++) grey[i] = grey[i] < Threshold ? (byte)0 : (byte)255;

            // White quiet zone around the area.
            int pw = w + 2 * margin, ph = h + 2 * margin;
            byte[] padded = new byte[pw * ph];
            for (int i = 0; i < padded.Length; i++) padded[i] = 255;
            for (int y = 0; y < h; y++) Buffer.BlockCopy(grey, y * w, padded, (y + margin) * pw + margin, w);

            var source = new RGBLuminanceSource(padded, pw, ph, RGBLuminanceSource.BitmapFormat.Gray8);
            Func<LuminanceSource, Binarizer> binarizer;
            if (ThresholdMode == ThresholdModeEnum.Adaptive) binarizer = l => new HybridBinarizer(l);
            else binarizer = l => new GlobalHistogramBinarizer(l);
            var reader = new BarcodeReaderGeneric(new MultiFormatReader(), binarizer, null);
            reader.AutoRotate = (BarcodeOrientation & (BarcodeOrientationEnum.TopToBottom | BarcodeOrientationEnum.BottomToTop)) != 0;
            reader.Options.TryHarder = ScanInterval <= 1;
            reader.Options.AssumeCode39CheckDigit = Code39Checksum;
            reader.Options.PossibleFormats = Formats(BarcodeTypes);
            if (reader.Options.PossibleFormats.Count == 0) return new Barcode[0];

            Result[] results = reader.DecodeMultiple(source);
            if (results == null && ThresholdMode == ThresholdModeEnum.Automatic)
            {
                // Automatic: a global threshold first, then a local (adaptive) one.
                reader = new BarcodeReaderGeneric(new MultiFormatReader(), l => new HybridBinarizer(l), null);
                reader.AutoRotate = (BarcodeOrientation & (BarcodeOrientationEnum.TopToBottom | BarcodeOrientationEnum.BottomToTop)) != 0;
                reader.Options.TryHarder = ScanInterval <= 1;
                reader.Options.AssumeCode39CheckDigit = Code39Checksum;
                reader.Options.PossibleFormats = Formats(BarcodeTypes);
                results = reader.DecodeMultiple(source);
            }
            var found = new List<Barcode>();
            if (results == null) return found.ToArray();
            foreach (Result r in results)
            {
                Barcode b = ToBarcode(r, area.X - margin, area.Y - margin);
                if ((b.Orientation & BarcodeOrientation) == 0) continue;
                found.Add(b);
                if (BarcodesToRead > 0 && found.Count >= BarcodesToRead) break;
            }
            return found.ToArray();
        }

        private static readonly BarcodeTypeEnum[] typeBits = {
            BarcodeTypeEnum.CODE128, BarcodeTypeEnum.CODE39, BarcodeTypeEnum.CODE93, BarcodeTypeEnum.CODABAR,
            BarcodeTypeEnum.INTERLEAVED25, BarcodeTypeEnum.EAN13, BarcodeTypeEnum.EAN8, BarcodeTypeEnum.UPCA,
            BarcodeTypeEnum.UPCE, BarcodeTypeEnum.PDF417, BarcodeTypeEnum.QRCODE, BarcodeTypeEnum.DATAMATRIX };
        private static readonly BarcodeFormat[] typeFormats = {
            BarcodeFormat.CODE_128, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODABAR,
            BarcodeFormat.ITF, BarcodeFormat.EAN_13, BarcodeFormat.EAN_8, BarcodeFormat.UPC_A,
            BarcodeFormat.UPC_E, BarcodeFormat.PDF_417, BarcodeFormat.QR_CODE, BarcodeFormat.DATA_MATRIX };

        private static List<BarcodeFormat> Formats(BarcodeTypeEnum types)
        {
            var formats = new List<BarcodeFormat>();
            for (int i = 0; i < typeBits.Length; i++)
                if ((types & typeBits[i]) != 0) formats.Add(typeFormats[i]);
            return formats;
        }

        private static Barcode ToBarcode(Result r, int dx, int dy)
        {
            var b = new Barcode { BarcodeString = r.Text };
            int index = Array.IndexOf(typeFormats, r.BarcodeFormat);
            if (index >= 0) b.Type = typeBits[index];

            ResultPoint[] p = r.ResultPoints ?? new ResultPoint[0];
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (ResultPoint q in p)
            {
                if (q == null) continue;
                minX = Math.Min(minX, q.X); minY = Math.Min(minY, q.Y);
                maxX = Math.Max(maxX, q.X); maxY = Math.Max(maxY, q.Y);
            }
            if (minX > maxX) { minX = maxX = minY = maxY = 0; }
            b.Left = (int)minX + dx; b.Top = (int)minY + dy; b.Right = (int)Math.Ceiling(maxX) + dx; b.Bottom = (int)Math.Ceiling(maxY) + dy;

            // Start and end edges: a 1D code gives the two ends of the scan line; a 2D code gives
            // bottom-left, top-left, top-right (and more).
            PointF s1, s2, e1, e2;
            if (p.Length >= 3)
            {
                s1 = new PointF(p[1].X, p[1].Y); s2 = new PointF(p[0].X, p[0].Y);
                e1 = new PointF(p[2].X, p[2].Y);
                e2 = p.Length >= 4 && p[3] != null ? new PointF(p[3].X, p[3].Y) : new PointF(p[2].X + p[0].X - p[1].X, p[2].Y + p[0].Y - p[1].Y);
            }
            else if (p.Length == 2)
            {
                s1 = s2 = new PointF(p[0].X, p[0].Y);
                e1 = e2 = new PointF(p[1].X, p[1].Y);
            }
            else
            {
                s1 = s2 = e1 = e2 = new PointF(minX, minY);
            }
            b.BorderStartX1 = (int)s1.X + dx; b.BorderStartY1 = (int)s1.Y + dy;
            b.BorderStartX2 = (int)s2.X + dx; b.BorderStartY2 = (int)s2.Y + dy;
            b.BorderEndX1 = (int)e1.X + dx; b.BorderEndY1 = (int)e1.Y + dy;
            b.BorderEndX2 = (int)e2.X + dx; b.BorderEndY2 = (int)e2.Y + dy;

            // Angle of the reading direction, degrees counter-clockwise from left-to-right.
            double angle = Math.Atan2(-(e1.Y - s1.Y), e1.X - s1.X) * 180.0 / Math.PI;
            object orientation;
            if (p.Length < 2 && r.ResultMetadata != null && r.ResultMetadata.TryGetValue(ResultMetadataType.ORIENTATION, out orientation))
                angle = Convert.ToDouble(orientation);
            if (angle < 0) angle += 360;
            b.Angle = (float)angle;
            if (angle < 45 || angle >= 315) b.Orientation = BarcodeOrientationEnum.LeftToRight;
            else if (angle < 135) b.Orientation = BarcodeOrientationEnum.BottomToTop;
            else if (angle < 225) b.Orientation = BarcodeOrientationEnum.RightToLeft;
            else b.Orientation = BarcodeOrientationEnum.TopToBottom;
            return b;
        }

        /// <summary>Grey levels (0 black - 255 white) of the area, one byte a pixel.</summary>
        private static byte[] ToGrey(Bitmap bitmap, Rectangle area)
        {
            byte[] grey = new byte[area.Width * area.Height];
            using (Bitmap copy = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.Clear(Color.White);
                    g.DrawImage(bitmap, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
                }
                BitmapData data = copy.LockBits(new Rectangle(0, 0, area.Width, area.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    byte[] row = new byte[area.Width * 4];
                    for (int y = 0; y < area.Height; y++)
                    {
                        Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, row.Length);
                        for (int x = 0; x < area.Width; x++)
                            grey[y * area.Width + x] = (byte)((row[x * 4] * 29 + row[x * 4 + 1] * 150 + row[x * 4 + 2] * 77) >> 8);
                    }
                }
                finally
                {
                    copy.UnlockBits(data);
                }
            }
            return grey;
        }

        /// <summary>3x3 rank filter: rank 0 = darkest, 4 = median, 8 = lightest of the neighbourhood.</summary>
        private static byte[] Filter3x3(byte[] src, int w, int h, int rank)
        {
            byte[] dst = new byte[src.Length];
            byte[] n = new byte[9];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int k = 0;
                    for (int j = -1; j <= 1; j++)
                        for (int i = -1; i <= 1; i++)
                        {
                            int xx = Math.Min(w - 1, Math.Max(0, x + i)), yy = Math.Min(h - 1, Math.Max(0, y + j));
                            n[k++] = src[yy * w + xx];
                        }
                    Array.Sort(n);
                    dst[y * w + x] = n[rank];
                }
            return dst;
        }

        private static byte[] Sharpen(byte[] src, int w, int h)
        {
            byte[] dst = new byte[src.Length];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int c = src[y * w + x];
                    int sum = 5 * c
                        - src[y * w + Math.Max(0, x - 1)] - src[y * w + Math.Min(w - 1, x + 1)]
                        - src[Math.Max(0, y - 1) * w + x] - src[Math.Min(h - 1, y + 1) * w + x];
                    dst[y * w + x] = (byte)Math.Min(255, Math.Max(0, sum));
                }
            return dst;
        }
    }
}
