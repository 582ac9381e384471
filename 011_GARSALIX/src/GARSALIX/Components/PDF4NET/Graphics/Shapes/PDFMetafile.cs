/*
 * Converts a Windows metafile into drawing commands on the inherited form XObject canvas, reading
 * WMF, EMF and EMF+ records one by one. Each constructor sets the size, records the Unicode-font
 * choice and calls CreatePDFCommands. That method opens a display DC, has GDI+ enumerate the
 * metafile, and sends every record through MetafileCallback and CallbackData to a handler for its
 * record type. The handlers share mutable state in fields: the current pen, brush, fonts, text
 * color, alignment, background mode and current point, an open path, and object tables keyed by
 * the record's object index as an invariant-culture string. GDI handlers map logical coordinates
 * to points through the DC with CoorY, which relies on the transform ApplyTransform keeps on that
 * DC. EMF+ handlers scale their own values by 72 divided by horizontalRes or verticalRes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using FontStyle = System.Drawing.FontStyle;
using HatchStyle = System.Drawing.Drawing2D.HatchStyle;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    /// <summary>
    /// Represents PDF4NET metafile. Use <see cref="PDFMetafile"/> class like <see cref="PDFImage"/>.
    /// </summary>
    public class PDFMetafile : PDFFormXObject
    {
        /// <summary>
        /// Passed to every TrueTypeFont built here. When false, Font first tries to replace common
        /// family names with the standard PDF fonts.
        /// </summary>
        private bool useUnicodeFonts;

        /// <summary>
        /// Source path from the file constructor. The stream constructor sets it to an empty
        /// string, and the Metafile constructor leaves it unassigned.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Source stream from the stream constructor and null for the file constructor. Conversion
        /// reads the metafile in the constructor, so this field is kept only for the internal
        /// Stream property.
        /// </summary>
        private Stream stream;

        /// <summary>
        /// Width of the last WMF or EMF pen record. FindMaxMin pads the tracked bounds by half of
        /// it plus one. EmfExtCreatePen replaces the raw value with a width mapped to page units.
        /// </summary>
        private float lineWidth = 0f;

        /// <summary>
        /// Dash style from the last pen record: the record style when it is 4 or less, and 0
        /// otherwise.
        /// </summary>
        private PDFDashStyle dashStyle;

        /// <summary>
        /// Cap style set by the last pen record. WMF pens set Flat, and EMF pens set Round unless
        /// extended style bits say otherwise.
        /// </summary>
        private PDFLineCap lineCap;

        /// <summary>
        /// Join style set by the last pen record. WMF pens set Miter, and EMF pens set Round unless
        /// extended style bits pick Bevel or Miter.
        /// </summary>
        private PDFLineJoin lineJoin;

        /// <summary>
        /// Brush style from the last WMF or EMF brush record, cast straight to the enum. It decides
        /// whether a hatch index is read and whether brushColor is cleared.
        /// </summary>
        private EmfPlusBrushType brushType;

        /// <summary>
        /// Hatch index from the last hatched brush record. EmfCreateBrushIndirect passes it to
        /// PDFHatchBrush.
        /// </summary>
        private PDFHatchType hatchType;

        /// <summary>
        /// Font last produced by Font(). The WMF text records draw with this field, while the EMF
        /// text records use textObj.
        /// </summary>
        private PDFFontBase font;

        /// <summary>
        /// Value from a font record divided by 10 with integer division, so 900 becomes 90. It is
        /// passed to Font as the orientation, and WMF text passes it to DrawText in the slot where
        /// EMF text passes the font orientation.
        /// </summary>
        private float lineSpacing;

        /// <summary>
        /// Path being built between EmfBeginPath and the next stroke, fill, stroke-and-fill or
        /// clip-path record. While it is non-null, EMF shape records add to it instead of drawing,
        /// and the consuming record sets it back to null.
        /// </summary>
        private PDFPath path;

        /// <summary>
        /// Pen used by the GDI shape records. It is replaced by EmfSelectObject and by stock
        /// objects, and is null after a null pen is selected.
        /// </summary>
        private PDFPen pen;

        /// <summary>
        /// Brush used by the GDI fill records. It is replaced by EmfSelectObject and by stock
        /// objects, and is null after a null brush is selected.
        /// </summary>
        private PDFBrush brush;

        /// <summary>
        /// Font selected through EmfSelectObject or a stock font, used by the EMF text records. It
        /// stays null until one of those records arrives.
        /// </summary>
        private PDFFontBase textObj;

        /// <summary>
        /// Set once ApplyTransform has written its window/viewport matrix to the DC. While it is
        /// false, the next ApplyTransform first saves the DC's world transform into xform.
        /// EmfModifyWorldTransform uses the flag to restore that saved transform before changing
        /// it.
        /// </summary>
        private bool matrixSet;

        /// <summary>
        /// Opens the display DC that CoorY and the transform handlers work on. CreatePDFCommands
        /// creates it before enumeration and passes it to DeleteDC afterwards.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        private static extern int DeleteDC(IntPtr hdc);

        /// <summary>
        /// Called once per conversion, before any record is read, so that the world-transform calls
        /// below can act on the DC.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern int SetGraphicsMode(IntPtr hdc, int mode);

        /// <summary>
        /// Maps one logical point through the DC's current transform into device units. CoorY uses
        /// it as its only coordinate conversion, passing one point at a time.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool LPtoDP(IntPtr hdc, ref Point lpPoints, int nCount);

        [DllImport("gdi32.dll")]
        private static extern bool SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent, IntPtr lpExtentSize);

        [DllImport("gdi32.dll")]
        private static extern bool SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent, IntPtr lpExtentSize);

        [DllImport("gdi32.dll")]
        private static extern bool SetWindowOrgEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);

        [DllImport("gdi32.dll")]
        private static extern bool SetViewportOrgEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);

        [DllImport("gdi32.dll")]
        private static extern bool ScaleWindowExtEx(IntPtr hdc, int Xnum, int Xdenom, int Ynum, int Ydenom, IntPtr lpSize);

        [DllImport("gdi32.dll")]
        private static extern bool ScaleViewportExtEx(IntPtr hdc, int Xnum, int Xdenom, int Ynum, int Ydenom, IntPtr lpSize);

        /// <summary>
        /// Reads the DC's world transform into the given XFORM. ApplyTransform and
        /// EmfModifyWorldTransform use it to keep the xform field current.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool GetWorldTransform(IntPtr hdc, [MarshalAs(UnmanagedType.LPStruct)] XFORM lpXform);

        /// <summary>
        /// Replaces the DC's world transform. It is called by ApplyTransform, by
        /// EmfSetWorldTransform, and by EmfModifyWorldTransform to restore the saved matrix.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool SetWorldTransform(IntPtr hdc, [MarshalAs(UnmanagedType.LPStruct)] XFORM lpXform);

        /// <summary>
        /// Combines the given XFORM with the DC's world transform in the way the MWT mode value
        /// read from the record selects.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool ModifyWorldTransform(IntPtr hdc, [MarshalAs(UnmanagedType.LPStruct)] XFORM lpXform, MWT iMode);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        private static extern int DeleteObject(IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        private static extern int GetObjectType(IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        private static extern IntPtr GetObjectType(int handle);

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified file.
        /// </summary>
        /// <param name="fileName">File path.</param>
        public PDFMetafile(string fileName)
            : this(fileName, false)
        {
        }
        
        private MemoryStream emfStream = new MemoryStream();

        /// <summary>
        /// Current position used by move, line, poly-to and arc-to records. WMF records keep it in
        /// raw logical units, and EMF records keep it in page units after CoorY. Each record that
        /// continues from it also updates it.
        /// </summary>
        private PDFPoint lastPoint = new PDFPoint();

        /// <summary>
        /// Color of the last pen record. EMF pen records build their PDFPen from it when they
        /// create the pen.
        /// </summary>
        private PDFRgbColor penColor = new PDFRgbColor(0, 0, 0);

        /// <summary>
        /// Color of the last brush record. It is set to null for a null brush style, and
        /// EmfCreateBrushIndirect then stores a null-brush marker instead of a PDFBrush.
        /// </summary>
        private PDFRgbColor brushColor = new PDFRgbColor(255, 255, 255);

        /// <summary>
        /// Background color from the SetBkColor records. Text records fill their rectangle with it,
        /// and hatched brushes take it as their background when they are created in Opaque mode.
        /// </summary>
        private PDFRgbColor backGround = new PDFRgbColor(255, 255, 255);

        /// <summary>
        /// Starts as Opaque, so the text records paint a background until a SetBkMode record
        /// changes the mode.
        /// </summary>
        private EmfPlusBackgroundMode backgroundMode = EmfPlusBackgroundMode.Opaque;

        /// <summary>
        /// Text color from the SetTextColor records. Every GDI text draw wraps it in a new PDFBrush
        /// at the moment of drawing.
        /// </summary>
        private PDFRgbColor TextColor = new PDFRgbColor(0, 0, 0);

        /// <summary>
        /// Fill rule passed to DrawPolyPolygon. It starts as EvenOdd, and each SetPolyFillMode
        /// record casts its value straight to PDFFillMode.
        /// </summary>
        private PDFFillMode fillMode = PDFFillMode.EvenOdd;

        /// <summary>
        /// Alignment passed with every GDI text draw. SetTextAlign changes it only for the values
        /// it recognises.
        /// </summary>
        private PDFTextAlign textAlign = PDFTextAlign.TopLeft;

        /// <summary>
        /// Fonts built by Font(), keyed by family name followed by the bold, italic and underline
        /// booleans as text. For example, "arial" with bold gives "arialTrueFalseFalse". Size is
        /// not in the key, so one entry serves every size and Font clones it when the size differs.
        /// </summary>
        private Hashtable fontCache = new Hashtable();

        /// <summary>
        /// Last value of an EmfSetMapMode record. The DC mapping that CoorY uses comes from
        /// ApplyTransform, not from this field.
        /// </summary>
        private int mapMode = 1;

        /// <summary>
        /// Bounding box of coordinates fed to FindMaxMin, with minY, maxX and maxY below. It starts
        /// inverted at 999999 and -999999, so the first point sets both ends of each axis.
        /// </summary>
        private int minX = 999999;

        private int minY = 999999;

        private int maxX = -999999;

        private int maxY = -999999;

        /// <summary>
        /// Table of GDI objects from EMF create records, keyed by object index as an
        /// invariant-culture string. Values are PDFPen, PDFBrush or PDFFontBase, or a stock-object
        /// enum that stands for a null pen or null brush. EmfDeleteObject writes null, and
        /// WmfCreateFontIndirect stores its font under "0".
        /// </summary>
        private Hashtable EMFPens = new Hashtable();

        /// <summary>
        /// Window origin. With the viewport origin and the two extents below, it feeds
        /// ApplyTransform's matrix.
        /// </summary>
        private PointF WindowOrg = new PointF(0, 0);

        private PointF ViewPortOrg = new PointF(0, 0);

        /// <summary>
        /// Window and viewport extents start at 1×1, so the mapping scale is 1 until an extent
        /// record changes them.
        /// </summary>
        private SizeF WindowExt = new SizeF(1, 1);

        private SizeF ViewPortExt = new SizeF(1, 1);

        /// <summary>
        /// World transform saved from the DC before ApplyTransform first replaces it. It is read
        /// again after each EmfModifyWorldTransform.
        /// </summary>
        private XFORM xform = new XFORM();

        /// <summary>
        /// EMF+ object table, keyed by the slot number from the low byte of the record flags. It
        /// holds brushes, pens, paths, images, fonts and StringFormat objects. EmfPlusObject clears
        /// the slot before parsing, so a failed or unsupported definition leaves null there.
        /// </summary>
        private Hashtable objects = new Hashtable();

        /// <summary>
        /// TrueTypeFont cache for EMF+ font records. The key is the family name plus "Bold",
        /// "Italic" and "Underline" suffixes, so Arial bold italic is stored as "ArialBoldItalic".
        /// </summary>
        private Hashtable fonts = new Hashtable();

        /// <summary>
        /// Divisor in the EMF+ scale of 72/res. It starts at 96 and becomes 72 when the EMF+ header
        /// record arrives, which makes the factor 1. For example, 96 becomes 72 before the header
        /// and stays 96 after it.
        /// </summary>
        private float horizontalRes = 96;

        private float verticalRes = 96;

        /// <summary>
        /// Display DC created and deleted inside CreatePDFCommands. CoorY, SizeY and the transform
        /// handlers act on it, so they only give meaningful results during enumeration.
        /// </summary>
        private IntPtr hdc = IntPtr.Zero;

        /// <summary>
        /// Resolution that turns device units into points as units × 72 / res. It is 72 on both
        /// axes for EMF+ files and the metafile's own resolution otherwise.
        /// </summary>
        private PointF res = new PointF(96, 96);
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified file.
        /// </summary>
        /// <param name="fileName">File path.</param>
        /// <param name="useUnicodeFonts">Use UTF16 for fonts.</param>
        public PDFMetafile(string fileName, bool useUnicodeFonts)
        {
            this.fileName = fileName;
            stream = null;
            // GDI+ reads the file here. Width and Height are assigned first and then replaced by
            // the point-based size that CreatePDFCommands computes.
            Metafile mf = new Metafile(fileName);
            Width = mf.Width;
            Height = mf.Height;
            this.useUnicodeFonts = useUnicodeFonts;
            // All records are converted during this call, while the Metafile is still open. The
            // Metafile is disposed only after the call returns.
            CreatePDFCommands(mf);
            mf.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified stream.
        /// </summary>
        /// <param name="stream">Metafile stream.</param>
        public PDFMetafile(Stream stream)
            : this(stream, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified stream.
        /// </summary>
        /// <param name="stream">Metafile stream.</param>
        /// <param name="useUnicodeFonts">Use UTF16 for fonts.</param>
        public PDFMetafile(Stream stream, bool useUnicodeFonts)
        {
            this.stream = stream;
            fileName = "";
            // The Metafile is read from the caller's stream here. After that, the stream is only
            // kept in the field.
            Metafile mf = new Metafile(stream);
            Width = mf.Width;
            Height = mf.Height;
            this.useUnicodeFonts = useUnicodeFonts;
            // Conversion runs before the temporary Metafile is disposed, the same as in the file
            // constructor.
            CreatePDFCommands(mf);
            mf.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified metafile instance.
        /// </summary>
        /// <param name="metafile">Metafile.</param>
        public PDFMetafile(Metafile metafile)
            : this(metafile, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMetafile"/> class from the specified metafile instance.
        /// </summary>
        /// <param name="metafile">Metafile.</param>
        /// <param name="useUnicodeFonts">Use UTF16 for fonts.</param>
        public PDFMetafile(Metafile metafile, bool useUnicodeFonts)
        {
            // The caller's Metafile is converted here but not disposed, since the caller still
            // holds it.
            Width = metafile.Width;
            Height = metafile.Height;
            this.useUnicodeFonts = useUnicodeFonts;
            CreatePDFCommands(metafile);
        }

        /// <summary>
        /// Internal accessor for the source path. Setting it does not read or convert anything
        /// again.
        /// </summary>
        internal string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Internal accessor for the source stream. Setting it does not read or convert anything
        /// again.
        /// </summary>
        internal Stream Stream
        {
            get { return stream; }
            set { stream = value; }
        }

        /// <summary>
        /// Runs the whole conversion: it picks the resolution, computes the size in points,
        /// prepares the DC, enumerates every record through MetafileCallback, and releases the DC.
        /// Every handler depends on the hdc and res values set up here.
        /// </summary>
        internal void CreatePDFCommands(Metafile metafile)
        {
            // EMF+ files are treated as 72 dpi, so CoorY turns one device unit into one point.
            // Plain WMF or EMF files use the resolution GDI+ reports.
            if (metafile.GetMetafileHeader().IsEmfPlus())
            {
               res.X = 72;
               res.Y = 72;
            }
            else
            {
                res.X = metafile.HorizontalResolution;
                res.Y = metafile.VerticalResolution;
            }
            // Size in points. For example, a 960-unit-wide metafile at 96 dpi gives 960 × 72 / 96
            // = 720.
            Width = metafile.Width * 72 / res.X;
            Height = metafile.Height * 72 / res.Y;
            // A real display DC is needed because CoorY maps coordinates with LPtoDP against the
            // transform that the window, viewport and world records build on this DC.
            hdc = CreateDC("DISPLAY", null, null, IntPtr.Zero);

            SetGraphicsMode(hdc, 2);

            // The 1×1 bitmap only gives GDI+ a Graphics object to enumerate with. The callback
            // reads records and draws nothing into the bitmap.
            Bitmap bmp = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bmp);
            // The delegate is kept in a local that stays in use until EnumerateMetafile returns,
            // the only time the callback runs.
            System.Drawing.Graphics.EnumerateMetafileProc proc = new System.Drawing.Graphics.EnumerateMetafileProc(this.MetafileCallback);
            // Enumeration is synchronous and follows file order, so the state that one record sets
            // is in place for the records after it.
            graph.EnumerateMetafile(metafile, new Point(0, 0), proc);
            bmp.Dispose();
            graph.Dispose();
            // hdc keeps its old value after this call, so the coordinate and transform helpers are
            // only meaningful during the enumeration above.
            DeleteDC(hdc);
        }

        /// <summary>
        /// Converts a logical GDI point to page points. It truncates the point to integers, maps it
        /// through the DC with LPtoDP, then scales each axis by 72 / res. With an identity DC
        /// mapping and res 96, (100.7, 50) becomes (100, 50) and then (75, 37.5).
        /// </summary>
        private PointF CoorY(float x, float y)
        {
            PointF fp = new PointF(x, y);
            // LPtoDP works on integer points, so fractions are truncated toward zero here.
            // EmfExtCreatePen measures 1000 widths to get around this.
            Point p = Point.Truncate(fp);

            LPtoDP(hdc, ref p, 1);
            // Integer device units times 72, divided by a float resolution, give a float in
            // points.
            fp.X = p.X * 72 / res.X;
            fp.Y = p.Y * 72 / res.Y;

            return fp;
        }

        /// <summary>
        /// Converts a logical width and height to page units as the difference between two mapped
        /// points, so the DC's translation cancels while scale and sign remain. With scale 2 and
        /// offset 10, (5, 5) maps to 20 and (0, 0) to 10, leaving 10 device units before the 72 /
        /// res scaling.
        /// </summary>
        private PointF SizeY(float cx, float cy)
        {
            PointF s = CoorY(cx, cy);
            PointF o = CoorY(0, 0);
            return new PointF(s.X - o.X, s.Y - o.Y);
        }

        /// <summary>
        /// Rebuilds the DC world transform from the window and viewport origins and extents. It
        /// scales by viewport extent over window extent, then prepends a translation expressed in
        /// window units. The first call after matrixSet is cleared saves the existing world
        /// transform into xform.
        /// </summary>
        private void ApplyTransform()
        {
            if (matrixSet == false)
            {
                GetWorldTransform(hdc, xform);
            }

            Matrix m = new Matrix(1, 0, 0, 1, 0, 0);
            // For example, WindowExt 1000×1000 with ViewPortExt 500×500 gives scale 0.5 on both
            // axes. A zero window extent makes the float division yield an infinite scale.
            m.Scale(ViewPortExt.Width / WindowExt.Width, ViewPortExt.Height / WindowExt.Height);
            PointF p = new PointF(0, 0);

            // Matrix.Translate prepends by default, so the offset is applied before the scale and
            // must be in window units. With ViewPortOrg.X 100, extents 500/1000 and WindowOrg.X 0,
            // p.X = 100 × 1000 / 500 − 0 = 200, and 200 × 0.5 gives the 100-unit viewport offset.
            p.X = ((ViewPortOrg.X * WindowExt.Width) / ViewPortExt.Width) - WindowOrg.X;
            p.Y = ((ViewPortOrg.Y * WindowExt.Height) / ViewPortExt.Height) - WindowOrg.Y;

            m.Translate(p.X, p.Y);
            XFORM x = new XFORM(m.Elements);
            SetWorldTransform(hdc, x);
            // From now on the DC carries the window/viewport matrix rather than the saved world
            // transform.
            matrixSet = true;
        }

        /// <summary>
        /// Widens the tracked bounding box to include (x, y), padding each edge it moves by half
        /// the current line width plus one. For example, with lineWidth 6, a first point (10, 20)
        /// gives minX = 10 − 4 = 6 and maxX = 10 + 4 = 14.
        /// </summary>
        private void FindMaxMin(int x, int y)
        {
            if (x < minX)
            {
                minX = x;
                // Later points are compared with the padded edge. After minX becomes 6, a point at
                // x = 8 no longer moves it.
                minX = minX - ((int)(lineWidth / 2f) + 1);
            }

            if (x > maxX)
            {
                maxX = x;
                maxX = maxX + ((int)(lineWidth / 2f) + 1);
            }

            if (y < minY)
            {
                minY = y;
                minY = minY - ((int)(lineWidth / 2f) + 1);
            }

            if (y > maxY)
            {
                maxY = y;
                maxY = maxY + ((int)(lineWidth / 2f) + 1);
            }
        }

        /// <summary>
        /// GDI+ calls this once per record during EnumerateMetafile. It copies the record's
        /// unmanaged payload into a managed array and passes it, with the type and flags, to
        /// CallbackData. Records without a payload arrive as a null array.
        /// </summary>
        private bool MetafileCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            byte[] dataArray = null;
            // The payload pointer is only valid during this callback, so the bytes are copied
            // before any handler runs.
            if (data != IntPtr.Zero)
            {
                dataArray = new byte[dataSize];
                Marshal.Copy(data, dataArray, 0, dataArray.Length);
            }

            // CallbackData always returns true, which keeps GDI+ enumerating the remaining
            // records.
            return CallbackData(recordType, flags, dataArray);
        }

        /// <summary>
        /// Sends one record to its handler by record type. Record types without a case are skipped
        /// with no effect. Exceptions are caught here, so one malformed record loses only its own
        /// output, and true is returned every time.
        /// </summary>
        private bool CallbackData(EmfPlusRecordType recordType, int flags, byte[] dataArray)
        {
            try
            {
                switch (recordType)
                {
                    #region Wmf
                    // WMF handlers read 16-bit fields and use raw logical coordinates without
                    // CoorY, so their shapes are drawn in the metafile's own units.
                    case EmfPlusRecordType.WmfSetWindowExt:
                        WmfSetWindowExt(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetWindowOrg:
                        WmfSetWindowOrg(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetRelAbs:
                        WmfSetRelAbs(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetROP2:
                        WmfSetROP2(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetPolyFillMode:
                        WmfSetPolyFillMode(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetBkMode:
                        WmfSetBkMode(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetBkColor:
                        WmfSetBkColor(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetTextColor:
                        WmfSetTextColor(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSetTextAlign:
                        WmfSetTextAlign(dataArray);
                        break;
                    case EmfPlusRecordType.WmfCreatePenIndirect:
                        WmfCreatePenIndirect(dataArray);
                        break;
                    case EmfPlusRecordType.WmfCreateBrushIndirect:
                        WmfCreateBrushIndirect(dataArray);
                        break;
                    case EmfPlusRecordType.WmfCreateFontIndirect:
                        WmfCreateFontIndirect(dataArray);
                        break;
                    case EmfPlusRecordType.WmfSelectObject:
                        WmfSelectObject(dataArray);
                        break;
                    case EmfPlusRecordType.WmfDeleteObject:
                        WmfDeleteObject(dataArray);
                        break;
                    case EmfPlusRecordType.WmfMoveTo:
                        WmfMoveTo(dataArray);
                        break;
                    case EmfPlusRecordType.WmfLineTo:
                        WmfLineTo(dataArray);
                        break;
                    case EmfPlusRecordType.WmfPolyline:
                        WmfPolyline(dataArray);
                        break;
                    case EmfPlusRecordType.WmfRectangle:
                        WmfRectangle(dataArray);
                        break;
                    case EmfPlusRecordType.WmfEllipse:
                        WmfEllipse(dataArray);
                        break;
                    case EmfPlusRecordType.WmfPolygon:
                        WmfPolygon(dataArray);
                        break;
                    case EmfPlusRecordType.WmfTextOut:
                        WmfTextOut(dataArray);
                        break;
                    case EmfPlusRecordType.WmfArc:
                        WmfArc(dataArray);
                        break;
                    case EmfPlusRecordType.WmfPie:
                        WmfPie(dataArray);
                        break;
                    case EmfPlusRecordType.WmfChord:
                        WmfChord(dataArray);
                        break;
                    case EmfPlusRecordType.WmfPolyPolygon:
                        WmfPolyPolygon(dataArray);
                        break;
                    case EmfPlusRecordType.WmfExtTextOut:
                        WmfExtTextOut(dataArray);
                        break;
                    #endregion
                    #region Emf
                    // EMF handlers read 32-bit fields. They subtract 8 from in-record offsets
                    // (bitmap info, pixels, strings), which places byte 8 of the record at index 0
                    // of the payload array.
                    case EmfPlusRecordType.EmfSetMapMode:
                        EmfSetMapMode(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetWindowOrgEx:
                        EmfSetWindowOrgEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetViewportOrgEx:
                        EmfSetViewportOrgEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetWindowExtEx:
                        EmfSetWindowExtEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetViewportExtEx:
                        EmfSetViewportExtEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfScaleWindowExtEx:
                        EmfScaleWindowExtEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfScaleViewportExtEx:
                        EmfScaleViewportExtEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSelectObject:
                        EmfSelectObject(dataArray);
                        break;
                    case EmfPlusRecordType.EmfDeleteObject:
                        EmfDeleteObject(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetPolyFillMode:
                        EmfSetPolyFillMode(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetBkMode:
                        EmfSetBkMode(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetBkColor:
                        EmfSetBkColor(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetTextColor:
                        EmfSetTextColor(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetTextAlign:
                        EmfSetTextAlign(dataArray);
                        break;
                    case EmfPlusRecordType.EmfExtCreatePen:
                        EmfExtCreatePen(dataArray);
                        break;
                    case EmfPlusRecordType.EmfCreatePen:
                        EmfCreatePen(dataArray);
                        break;
                    case EmfPlusRecordType.EmfCreateBrushIndirect:
                        EmfCreateBrushIndirect(dataArray);
                        break;
                    case EmfPlusRecordType.EmfExtCreateFontIndirect:
                        EmfExtCreateFontIndirect(dataArray);
                        break;
                    case EmfPlusRecordType.EmfRectangle:
                        EmfRectangle(dataArray);
                        break;
                    case EmfPlusRecordType.EmfRoundRect:
                        EmfRoundRect(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetPixelV:
                        EmfSetPixelV(dataArray);
                        break;
                    case EmfPlusRecordType.EmfMoveToEx:
                        EmfMoveToEx(dataArray);
                        break;
                    case EmfPlusRecordType.EmfLineTo:
                        EmfLineTo(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyline:
                        EmfPolyline(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyline16:
                        EmfPolyline16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyPolyline:
                        EmfPolyPolyline(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyPolyline16:
                        EmfPolyPolyline16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyLineTo:
                        EmfPolyLineTo(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolylineTo16:
                        EmfPolylineTo16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfEllipse:
                        EmfEllipse(dataArray);
                        break;
                    case EmfPlusRecordType.EmfAngleArc:
                        EmfAngleArc(dataArray);
                        break;
                    case EmfPlusRecordType.EmfArcTo:
                        EmfArcTo(dataArray);
                        break;
                    case EmfPlusRecordType.EmfRoundArc:
                        EmfRoundArc(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPie:
                        EmfPie(dataArray);
                        break;
                    case EmfPlusRecordType.EmfChord:
                        EmfChord(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyBezier:
                        EmfPolyBezier(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyBezier16:
                        EmfPolyBezier16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyBezierTo:
                        EmfPolyBezierTo(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyBezierTo16:
                        EmfPolyBezierTo16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolygon:
                        EmfPolygon(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolygon16:
                        EmfPolygon16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyPolygon:
                        EmfPolyPolygon(dataArray);
                        break;
                    case EmfPlusRecordType.EmfPolyPolygon16:
                        EmfPolyPolygon16(dataArray);
                        break;
                    case EmfPlusRecordType.EmfExtTextOutA:
                        EmfExtTextOutA(dataArray);
                        break;
                    case EmfPlusRecordType.EmfExtTextOutW:
                        EmfExtTextOutW(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSmallTextOut:
                        EmfSmallTextOut(dataArray);
                        break;
                    // Path and DC-state records carry no data that the handlers need, so no
                    // payload is passed to them.
                    case EmfPlusRecordType.EmfBeginPath:
                        EmfBeginPath();
                        break;
                    case EmfPlusRecordType.EmfCloseFigure:
                        EmfCloseFigure();
                        break;
                    case EmfPlusRecordType.EmfEndPath:
                        EmfEndPath();
                        break;
                    case EmfPlusRecordType.EmfStrokePath:
                        EmfStrokePath();
                        break;
                    case EmfPlusRecordType.EmfFillPath:
                        EmfFillPath();
                        break;
                    case EmfPlusRecordType.EmfStrokeAndFillPath:
                        EmfStrokeAndFillPath();
                        break;
                    case EmfPlusRecordType.EmfSelectClipPath:
                        EmfSelectClipPath();
                        break;
                    case EmfPlusRecordType.EmfSaveDC:
                        EmfSaveDC();
                        break;
                    case EmfPlusRecordType.EmfRestoreDC:
                        EmfRestoreDC();
                        break;
                    case EmfPlusRecordType.EmfModifyWorldTransform:
                        EmfModifyWorldTransform(dataArray);
                        break;
                    case EmfPlusRecordType.EmfSetWorldTransform:
                        EmfSetWorldTransform(dataArray);
                        break;
                    case EmfPlusRecordType.EmfStretchDIBits:
                        EmfStretchDIBits(dataArray);
                        break;
                    case EmfPlusRecordType.EmfBitBlt:
                        EmfBitBlt(dataArray);
                        break;
                    case EmfPlusRecordType.EmfStretchBlt:
                        EmfStretchBlt(dataArray);
                        break;
                    #endregion
                    #region EmfPlus
                    // EMF+ handlers also take the record flags. The low byte is an object slot,
                    // and bit 0x4000 switches coordinates from 4-byte floats to 16-bit integers.
                    case EmfPlusRecordType.Header:
                        EmfPlusHeader(flags, dataArray);
                        break;
                    case EmfPlusRecordType.Object:
                        EmfPlusObject(flags, dataArray);
                        break;
                    // Region clips use the same handler as path clips, because EmfPlusCreateRegion
                    // stores each region as a PDFPath or null.
                    case EmfPlusRecordType.SetClipRegion:
                        EmfPlusSetClipPath(flags, dataArray);
                        break;
                    case EmfPlusRecordType.SetClipPath:
                        EmfPlusSetClipPath(flags, dataArray);
                        break;
                    case EmfPlusRecordType.SetClipRect:
                        EmfPlusSetClipRect(flags, dataArray);
                        break;
                    case EmfPlusRecordType.ResetClip:
                        EmfPlusResetClip(flags, dataArray);
                        break;
                    case EmfPlusRecordType.SetWorldTransform:
                        EmfPlusSetWorldTransform(flags, dataArray);
                        break;
                    case EmfPlusRecordType.TranslateWorldTransform:
                        EmfPlusTranslateWorldTransform(flags, dataArray);
                        break;
                    case EmfPlusRecordType.ScaleWorldTransform:
                        EmfPlusScaleWorldTransform(flags, dataArray);
                        break;
                    case EmfPlusRecordType.RotateWorldTransform:
                        EmfPlusRotateWorldTransform(flags, dataArray);
                        break;
                    case EmfPlusRecordType.ResetWorldTransform:
                        EmfPlusResetWorldTransform(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawLines:
                        EmfPlusDrawLines(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawArc:
                        EmfPlusDrawArc(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawBeziers:
                        EmfPlusDrawBeziers(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawEllipse:
                        EmfPlusDrawEllipse(flags, dataArray);
                        break;
                    case EmfPlusRecordType.FillEllipse:
                        EmfPlusFillEllipse(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawPath:
                        EmfPlusDrawPath(flags, dataArray);
                        break;
                    case EmfPlusRecordType.FillPath:
                        EmfPlusFillPath(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawPie:
                        EmfPlusDrawPie(flags, dataArray);
                        break;
                    case EmfPlusRecordType.FillPie:
                        EmfPlusFillPie(flags, dataArray);
                        break;
                    case EmfPlusRecordType.FillPolygon:
                        EmfPlusFillPolygon(flags, dataArray);
                        break;
                    case EmfPlusRecordType.FillRects:
                        EmfPlusFillRects(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawRects:
                        EmfPlusDrawRects(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawString:
                        EmfPlusDrawString(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawDriverString:
                        EmfPlusDrawDriverString(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawImage:
                        EmfPlusDrawImage(flags, dataArray);
                        break;
                    case EmfPlusRecordType.DrawImagePoints:
                        EmfPlusDrawImagePoints(flags, dataArray);
                        break;
                    case EmfPlusRecordType.BeginContainer:
                        EmfPlusBeginContainer(flags, dataArray);
                        break;
                    case EmfPlusRecordType.EndContainer:
                        EmfPlusEndContainer(flags, dataArray);
                        break;

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The exception is only printed. Any shared state the failing handler changed
                // before throwing remains, and the next record is processed normally.
                Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }

            // Returned for every record, including failed ones, so enumeration never stops early.
            return true;

        }

        /// <summary>
        /// Applies a stock object. Brush entries replace brush, pen entries replace pen, and the
        /// null variants set them to null. Font entries replace textObj through Font with index -1,
        /// so nothing goes into EMFPens. Unlisted values change nothing.
        /// </summary>
        private void SetPresetBrush(EmfPlusStockObject index)
        {
            switch (index)
            {
                case EmfPlusStockObject.WhiteBrush:
                    brush = new PDFBrush(new PDFRgbColor(255, 255, 255));
                    break;
                case EmfPlusStockObject.LtGrayBrush:
                    brush = new PDFBrush(new PDFRgbColor(192, 192, 192));
                    break;
                case EmfPlusStockObject.GrayBrush:
                    brush = new PDFBrush(new PDFRgbColor(128, 128, 128));
                    break;
                case EmfPlusStockObject.DkGrayBrush:
                    brush = new PDFBrush(new PDFRgbColor(64, 64, 64));
                    break;
                case EmfPlusStockObject.BlackBrush:
                    brush = new PDFBrush(new PDFRgbColor(0, 0, 0));
                    break;
                case EmfPlusStockObject.NullBrush:
                    brush = null;
                    break;

                case EmfPlusStockObject.WhitePen:
                    pen = new PDFPen(new PDFRgbColor(255, 255, 255), 1);
                    break;
                case EmfPlusStockObject.BlackPen:
                    pen = new PDFPen(new PDFRgbColor(0, 0, 0), 1);
                    break;
                case EmfPlusStockObject.NullPen:
                    pen = null;
                    break;

                case EmfPlusStockObject.OemFixedFont:
                    // Stock fonts use a fixed size of 10 and orientation 0. Font's family checks
                    // are lowercase, case-sensitive substring tests, so capitalised names such as
                    // "Courier" and "Arial" go to TrueTypeFont creation.
                    textObj = Font(-1, "Courier", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.AnsiFixedFont:
                    textObj = Font(-1, "Courier", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.AnsiVarFont:
                    textObj = Font(-1, "Arial", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.SystemFont:
                    textObj = Font(-1, "Tahoma", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.DeviceDefaultFont:
                    textObj = Font(-1, "MS Sans Serif", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.SystemFixedFont:
                    textObj = Font(-1, "Courier", false, false, false, 10f, 0f);
                    break;
                case EmfPlusStockObject.DefaultGuiFont:
                    textObj = Font(-1, "Tahoma", false, false, false, 10f, 0f);
                    break;
                // Both the DC brush and the DC pen start as white here, and later records do not
                // change that color.
                case EmfPlusStockObject.DcBrush:
                    brush = new PDFBrush(new PDFRgbColor(255, 255, 255));
                    break;
                case EmfPlusStockObject.DcPen:
                    pen = new PDFPen(new PDFRgbColor(255, 255, 255), 1);
                    break;
            }
        }

        /// <summary>
        /// Returns the current pen, null after a null pen is selected. The GDI drawing handlers
        /// read the pen through this accessor at the moment they draw.
        /// </summary>
        private PDFPen GetPDFPen()
        {
            return pen;
        }

        /// <summary>
        /// Returns the current brush, null after a null brush is selected. The blit handlers also
        /// use it to fill when a record carries no bitmap.
        /// </summary>
        private PDFBrush GetPDFBrush()
        {
            return brush;
        }

        /// <summary>
        /// Returns the angle in degrees from (x0, y0) to (x, y), with y growing downward. acos of
        /// dx over the distance gives 0..180, and the sign flips when the point lies below the
        /// center. From center (0, 0): (1, 0) gives 0, (0, −1) gives 90, (0, 1) gives −90 and (−1,
        /// 0) gives 180. A point on the center gives 0/0 and a NaN angle.
        /// </summary>
        private float GetAngle(float x0, float y0, float x, float y)
        {
            double r = (x - x0) / Math.Sqrt(((x - x0) * (x - x0)) + ((y - y0) * (y - y0)));
            float d = (float)Math.Acos(r);
            float a = (float)((d / Math.PI) * 180f);

            if (y > y0)
            {
                a = -a;
            }

            return a;
        }

        /// <summary>
        /// Maps nine GDI text-alignment values to PDFTextAlign, and any other value leaves
        /// textAlign unchanged. Each group sends values to the left, center or right column. For
        /// example, 0x6 gives TopCenter, and both 0xe and 0x1e give BottomCenter.
        /// </summary>
        private void SetTextAlign(int align)
        {
            if (align == 0)
                textAlign = PDFTextAlign.TopLeft;
            if (align == 8)
                textAlign = PDFTextAlign.BottomLeft;
            if (align == 24)
                textAlign = PDFTextAlign.BottomLeft;

            if (align == 0x6)
                textAlign = PDFTextAlign.TopCenter;
            if (align == 0xe)
                textAlign = PDFTextAlign.BottomCenter;
            if (align == 0x1e)
                textAlign = PDFTextAlign.BottomCenter;

            if (align == 0x2)
                textAlign = PDFTextAlign.TopRight;
            if (align == 0xa)
                textAlign = PDFTextAlign.BottomRight;
            if (align == 0x1a)
                textAlign = PDFTextAlign.BottomRight;
        }

        #region WmfRecords
        private void WmfSetWindowExt(byte[] data)
        {
            int y = BitConverter.ToInt16(data, 0);
            int x = BitConverter.ToInt16(data, 2);
        }

        private void WmfSetWindowOrg(byte[] data)
        {
            int y = BitConverter.ToInt16(data, 0);
            int x = BitConverter.ToInt16(data, 2);
        }

        private void WmfSetROP2(byte[] data)
        {
            int ROP = BitConverter.ToInt16(data, 0);
        }

        private void WmfSetRelAbs(byte[] data)
        {
            int RelAbs = BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// The 16-bit value is cast straight to PDFFillMode. WmfPolyPolygon and the EMF
        /// poly-polygon handlers pass the result to DrawPolyPolygon.
        /// </summary>
        private void WmfSetPolyFillMode(byte[] data)
        {
            fillMode = (PDFFillMode)BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// Opaque mode makes WmfExtTextOut fill its rectangle with the background color even when
        /// the option bit does not ask for it.
        /// </summary>
        private void WmfSetBkMode(byte[] data)
        {
            backgroundMode = (EmfPlusBackgroundMode)BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// The first three payload bytes are read as red, green and blue, and the fourth byte is
        /// ignored.
        /// </summary>
        private void WmfSetBkColor(byte[] data)
        {
            backGround = new PDFRgbColor(data[0], data[1], data[2]);
        }

        /// <summary>
        /// Same color layout as the background record. The color is applied when the next text
        /// record builds its brush.
        /// </summary>
        private void WmfSetTextColor(byte[] data)
        {
            TextColor = new PDFRgbColor(data[0], data[1], data[2]);
        }

        /// <summary>
        /// Only the low 16 bits reach SetTextAlign, which ignores values outside its table.
        /// </summary>
        private void WmfSetTextAlign(byte[] data)
        {
            SetTextAlign(BitConverter.ToInt16(data, 0));
        }

        private void WmfSelectObject(byte[] data)
        {
            int index = BitConverter.ToInt16(data, 0);
        }

        private void WmfDeleteObject(byte[] data)
        {
            int index = BitConverter.ToInt16(data, 0);
        }

        /// <summary>
        /// Updates only the shared pen fields. No PDFPen is built and EMFPens is untouched, so WMF
        /// shapes keep using whatever pen the pen field already holds.
        /// </summary>
        private void WmfCreatePenIndirect(byte[] data)
        {
            int ps = BitConverter.ToInt16(data, 0);
            // Styles above 4 fall back to dash style 0. Style 2 keeps dash style 2 with the
            // record's width, while style 7 gives dash style 0.
            dashStyle = (PDFDashStyle)((ps <= 4) ? ps : 0);
            // Style 5 forces width 0. Otherwise the width comes from the 16-bit value at offset 2,
            // and the color bytes follow at offsets 6 to 8.
            lineWidth = (ps == 5) ? 0 : BitConverter.ToInt16(data, 2);
            penColor = new PDFRgbColor(data[6], data[7], data[8]);
            lineCap = PDFLineCap.Flat;
            lineJoin = PDFLineJoin.Miter;
        }

        /// <summary>
        /// Updates the brush fields without replacing the current brush. A hatched style also reads
        /// its hatch index at offset 6, and a null style clears brushColor.
        /// </summary>
        private void WmfCreateBrushIndirect(byte[] data)
        {
            brushType = (EmfPlusBrushType)BitConverter.ToInt16(data, 0);
            brushColor = new PDFRgbColor(data[2], data[3], data[4]);
            if (brushType == EmfPlusBrushType.Hatched)
            {
                hatchType = (PDFHatchType)BitConverter.ToInt16(data, 6);
            }
            if (brushType == EmfPlusBrushType.Null)
            {
                brushColor = null;
            }
        }

        /// <summary>
        /// Reads a WMF logical font: the height (made positive) as size, a value divided by 10 into
        /// lineSpacing, the weight, the italic, underline and strike-out bytes, then a zero-ended
        /// face name. The result comes from Font with index 0, which also sets the font field used
        /// by WMF text.
        /// </summary>
        private void WmfCreateFontIndirect(byte[] data)
        {
            int pos = 0;
            // Negative heights are made positive, so −12 and 12 both give size 12.
            float span = Math.Abs(BitConverter.ToInt16(data, pos));
            pos += 4;
            // The integer division happens before the float assignment, so 900 and 905 both give
            // 90.
            lineSpacing = (BitConverter.ToInt16(data, pos)) / 10;
            pos += 4;
            // A weight of 700 gives bold, while 400 and 599 do not.
            bool bold = BitConverter.ToInt16(data, pos) >= 600;
            pos += 2;
            bool italic = data[pos] != 0;
            pos++;
            bool underline = data[pos] != 0;
            pos++;
            bool strikeOut = data[pos] != 0;
            pos++;
            int pitch = data[pos];
            // Moves 4 bytes from the pitch byte to the character-set byte, and the face name
            // follows one byte later.
            pos += 4;
            int bCharSet = (int)data[pos];
            pos++;
            byte[] fontName = new byte[32];
            int fnLength = 0;
            // Copies face-name bytes until a zero byte, 32 bytes, or the end of the payload. The
            // zero is not counted, so "Arial" followed by a zero gives length 5.
            do
            {
                fontName[fnLength] = data[pos + fnLength];
                if (fontName[fnLength] == (char)0)
                {
                    break;
                }
                fnLength++;
            }
            while (fnLength < fontName.Length && (fnLength + pos) < data.Length);
            // The name is decoded as Windows-1252 and lower-cased, the form Font's family checks
            // expect.
            string fName = System.Text.Encoding.GetEncoding("windows-1252").GetString(fontName, 0, fnLength).ToLower();
            // Index 0 makes Font store the result in EMFPens under "0" as well as in the font
            // field.
            Font(0, fName, bold, italic, underline, span, lineSpacing);
        }

        /// <summary>
        /// Returns a font for a family and style, reusing fontCache, and stores it in EMFPens under
        /// index unless index is −1. On a cache miss, common family names map to the standard PDF
        /// fonts when Unicode fonts are off; otherwise a TrueTypeFont is built from a
        /// System.Drawing.Font. Every path also assigns the font field.
        /// </summary>
        private PDFFontBase Font(int index, string fontFamilyName, bool bold, bool italic, bool underline, float fontSize, float orientation)
        {
            string key = fontFamilyName + bold + italic + underline;
            // Size is not part of the key, so 10-point and 12-point Arial share one entry. The
            // second request clones that entry at 12 points and leaves the cached instance at 10.
            if (fontCache[key] != null)
            {
                font = (PDFFontBase)fontCache[key];

                // Cached TrueTypeFonts are cloned with the size constructor, and other fonts are
                // copied through the PDFFont copy constructor.
                if (font is TrueTypeFont) 
                {
                    TrueTypeFont ttf = (TrueTypeFont)font;
                    if ((ttf.Size != fontSize) || (ttf.Orientation != orientation))
                    {
                        // The clone takes the requested size, and only the clone's orientation is
                        // changed.
                        font = new TrueTypeFont(ttf, fontSize);
                        font.Orientation = orientation;
                    }
                }
                else
                {
                    // Bold, italic and underline are part of the key, so here a copy is normally
                    // made only for a different size or orientation.
                    if ((font.Size != fontSize) || (font.Bold != bold) || (font.Italic != italic) || (font.Underline != underline) || (font.Orientation != orientation))
                    {
                        font = new PDFFont(font as PDFFont);
                        font.Size = fontSize;
                        font.Orientation = orientation;
                    }
                }
                // When no copy was made, these assignments and the return below apply to the
                // cached instance itself.
                font.Bold = bold;
                font.Italic = italic;
                font.Underline = underline;
                
                // Storing the font under the object index lets EmfSelectObject select it later.
                if (index != -1)
                {
                    EMFPens[index.ToString(CultureInfo.InvariantCulture)] = font;
                }
                return font;
            }

            bool createCommon = false;
            // Standard-font substitution runs only with Unicode fonts off. The checks are
            // case-sensitive substring tests, and a later match overrides an earlier one, so a
            // name containing both "times" and "symbol" ends as Symbol.
            if (!useUnicodeFonts)
            {
                if (fontFamilyName.IndexOf("courier") != -1
                    || fontFamilyName.IndexOf("fixedsys") != -1
                    || fontFamilyName.IndexOf("terminal") != -1)
                {
                    font = new PDFFont(PDFFontFace.Courier, fontSize);
                    font.Orientation = orientation;
                    createCommon = true;
                }
                if ((fontFamilyName.IndexOf("arial") != -1)
                    || (fontFamilyName.IndexOf("helvetica") != -1)
                    || (fontFamilyName.IndexOf("system") != -1)
                    || (fontFamilyName.IndexOf("ms sans serif") != -1))
                {
                    font = new PDFFont(PDFFontFace.Helvetica, fontSize);
                    // Arial Black sets bold on both the font and the local flag, and the block
                    // below applies the flag again.
                    if (fontFamilyName.IndexOf("arial black") != -1)
                    {
                        bold = true;
                        font.Bold = true;
                    }
                    font.Orientation = orientation;
                    createCommon = true;
                }
                if ((fontFamilyName.IndexOf("times") != -1)
                    || (fontFamilyName.IndexOf("ms serif") != -1)
                    || (fontFamilyName.IndexOf("roman") != -1))
                {
                    font = new PDFFont(PDFFontFace.TimesRoman, fontSize);
                    font.Orientation = orientation;
                    createCommon = true;
                }
                // Symbol is checked last, so it wins over any family matched above.
                if (fontFamilyName.IndexOf("symbol") != -1)
                {
                    font = new PDFFont(PDFFontFace.Symbol, fontSize);
                    font.Orientation = orientation;
                    createCommon = true;
                }
                if (createCommon)
                {
                    font.Bold = bold;
                    font.Italic = italic;
                    font.Underline = underline;
                }
            }
            // Reached when no standard font matched or Unicode fonts are on. The style flags are
            // combined into a FontStyle for the System.Drawing font.
            if (!createCommon)
            {
                FontStyle fs = FontStyle.Regular;
                if (bold)
                    fs |= FontStyle.Bold;
                if (italic)
                    fs |= FontStyle.Italic;
                if (underline)
                    fs |= FontStyle.Underline;

                // A family that is not installed still yields a System.Drawing.Font, since GDI+
                // substitutes a default family for unknown names.
                System.Drawing.Font f = new System.Drawing.Font(fontFamilyName, fontSize, fs);

                font = new TrueTypeFont(f, true, useUnicodeFonts);
                font.Orientation = orientation;
            }

            // The entry is stored under the key computed on entry, with the bold flag as passed
            // in.
            fontCache[key] = font;
            if (index != -1)
            {
                EMFPens[index.ToString(CultureInfo.InvariantCulture)] = font;
            }
            return font;
        }

        /// <summary>
        /// Sets the current point in raw WMF logical units. y is read first from offset 0 and x
        /// from offset 2.
        /// </summary>
        private void WmfMoveTo(byte[] data)
        {
            lastPoint.Y = BitConverter.ToInt16(data, 0);
            lastPoint.X = BitConverter.ToInt16(data, 2);
            FindMaxMin((int)lastPoint.X, (int)lastPoint.Y);
        }

        /// <summary>
        /// Draws from the current point to the new point with the current pen, then moves the
        /// current point there and grows the bounds.
        /// </summary>
        private void WmfLineTo(byte[] data)
        {
            int y = BitConverter.ToInt16(data, 0);
            int x = BitConverter.ToInt16(data, 2);
            PDFPen pen = GetPDFPen();
            Canvas.DrawLine(pen, lastPoint.X, lastPoint.Y, x, y);
            lastPoint.Y = y;
            lastPoint.X = x;
            FindMaxMin(x, y);
        }

        /// <summary>
        /// Reads a 16-bit point count, then x,y pairs from offset 2 to the end of the payload. The
        /// array is sized from the count, so a payload with more pairs than the count throws and
        /// the record is dropped. For example, count 3 with a 14-byte payload reads pairs at
        /// offsets 2, 6 and 10.
        /// </summary>
        private void WmfPolyline(byte[] data)
        {
            int length = BitConverter.ToInt16(data, 0);
            PDFPoint[] points = new PDFPoint[length];
            for (int k = 2; k < data.Length; k = k + 4)
            {
                int x = BitConverter.ToInt16(data, k);
                int y = BitConverter.ToInt16(data, k + 2);

                this.FindMaxMin(x, y);
                // (k − 2) / 4 turns the byte offset into a point index: offset 2 gives 0, 6 gives
                // 1 and 10 gives 2.
                points[((k - 2) / 4)] = new PDFPoint(x, y);
            }
            PDFPen pen = GetPDFPen();
            Canvas.DrawLines(pen, points);
        }

        /// <summary>
        /// The layout is the polygon count, one point count per polygon, then all points in order.
        /// The first pass sizes each sub-array and the second fills them while index moves through
        /// the payload. With counts [3, 4], points start at byte 6 and the second polygon starts at
        /// byte 18.
        /// </summary>
        private void WmfPolyPolygon(byte[] data)
        {
            int index = 0;
            int length = BitConverter.ToInt16(data, index);
            index = index + 2;
            PDFPoint[][] points = new PDFPoint[length][];
            for (int count = 0; count < length; count++)
            {
                points[count] = new PDFPoint[BitConverter.ToInt16(data, index)];
                index = index + 2;
            }

            for (int count = 0; count < length; count++)
            {
                int pCount = points[count].Length;
                for (int pIndex = 0; pIndex < pCount; pIndex++)
                {
                    int x = BitConverter.ToInt16(data, index);
                    index += 2;
                    int y = BitConverter.ToInt16(data, index);
                    index += 2;

                    FindMaxMin(x, y);
                    points[count][pIndex] = new PDFPoint(x, y);
                }
            }

            PDFPen pen = GetPDFPen();
            PDFBrush brush = GetPDFBrush();

            // Uses the current pen, brush and fill rule, with coordinates in raw WMF units.
            Canvas.DrawPolyPolygon(pen, brush, points, fillMode);
        }

        /// <summary>
        /// Same point layout as WmfPolyline. The points form one polygon drawn with the current pen
        /// and brush.
        /// </summary>
        private void WmfPolygon(byte[] data)
        {
            int length = BitConverter.ToInt16(data, 0);
            PDFPoint[] points = new PDFPoint[length];
            for (int k = 2; k < data.Length; k = k + 4)
            {
                int x = BitConverter.ToInt16(data, k);
                int y = BitConverter.ToInt16(data, k + 2);

                FindMaxMin(x, y);
                points[(k - 2) / 4] = new PDFPoint(x, y);
            }
            PDFPen pen = GetPDFPen();
            PDFBrush brush = GetPDFBrush();
            Canvas.DrawPolygon(pen, brush, points);
        }

        /// <summary>
        /// Reads a 16-bit byte count, the string bytes (stopping early at a zero), then y and x
        /// after the string padded to an even length. It draws with the font field and the text
        /// color, then grows the bounds by the measured width and the font size.
        /// </summary>
        private void WmfTextOut(byte[] data)
        {
            int pos = 0;
            int length = BitConverter.ToInt16(data, pos);
            pos += 2;

            byte[] st = new byte[length];
            int count = 0;
            do
            {
                st[count] = data[pos];
                if (st[count] == 0)
                {
                    break;
                }
                count++;
                pos++;
            }
            while ((count < st.Length) && (pos < data.Length));

            string txt = System.Text.Encoding.GetEncoding("windows-1252").GetString(st, 0, count);
            // (length + 1) & ~1 rounds the byte count up to even: 5 gives 6 and 6 stays 6. With
            // length 5, y is read at offset 8 and x at offset 10.
            pos = 2 + ((length + 1) & ~1);
            int y = BitConverter.ToInt16(data, pos);
            pos += 2;
            int x = BitConverter.ToInt16(data, pos);
            PDFBrush probBrush = new PDFBrush(TextColor);
            // Uses the font field from the last font record. WMF select records do not change it,
            // so every WMF string uses the most recently created font.
            Canvas.DrawText(txt, font, null, probBrush, x, y, lineSpacing, textAlign);
            FindMaxMin(x, y);
            // The right and bottom bounds come from the measured string width and the font size
            // added to the anchor point.
            FindMaxMin((int)(x + font.MeasureString(txt)), (int)(y + font.Size));
        }

        /// <summary>
        /// The layout is y, x, character count, option bits, an optional rectangle, then the
        /// string. Option value 4 clips the text to the rectangle. Option value 2, or Opaque
        /// background mode, fills the rectangle with the background color before the text is drawn.
        /// </summary>
        private void WmfExtTextOut(byte[] data)
        {
            int pos = 0;
            int y = BitConverter.ToInt16(data, pos);
            pos += 2;
            int x = BitConverter.ToInt16(data, pos);
            pos += 2;
            int count = BitConverter.ToInt16(data, pos);
            pos += 2;
            int options = BitConverter.ToInt16(data, pos);
            pos += 2;

            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;

            // The rectangle is present whenever option value 2 or 4 is set. Without it, all four
            // edges stay 0.
            if ((options & 6) != 0)
            {
                left = BitConverter.ToInt16(data, pos);
                pos += 2;
                top = BitConverter.ToInt16(data, pos);
                pos += 2;
                right = BitConverter.ToInt16(data, pos);
                pos += 2;
                bottom = BitConverter.ToInt16(data, pos);
                pos += 2;
            }
            // count becomes the number of bytes actually copied, stopping at a zero, at the
            // declared count, or at the end of the payload.
            byte[] st = new byte[count];
            count = 0;
            do
            {
                st[count] = data[pos + count];
                if (st[count] == 0)
                {
                    break;
                }
                count++;
            }
            while ((count < st.Length) && ((count + pos) < data.Length));

            string txt = System.Text.Encoding.GetEncoding("windows-1252").GetString(st, 0, count);

            // The clip path is set before the background and the text, so both are clipped.
            if ((options & 4) != 0)
            {
                PDFPath Path = new PDFPath();
                Path.Rectangle(left, top, right - left, bottom - top);
                Canvas.SetClipRegion(Path);
                FindMaxMin(left, top);
                FindMaxMin(right, bottom);
            }
            if (((options & 2) != 0) || (backgroundMode == EmfPlusBackgroundMode.Opaque))
            {
                // The fill is skipped when any edge is 0, which also covers records without a
                // rectangle.
                if ((left != 0f) && (top != 0f) && (right != 0f) && (bottom != 0f))
                {
                    PDFBrush brush = new PDFBrush(backGround);
                    Canvas.DrawRectangle(brush, left, top, right - left, bottom - top);
                    FindMaxMin(left, top);
                    FindMaxMin(right, bottom);
                }
            }

            PDFBrush textBrush = new PDFBrush(TextColor);
            Canvas.DrawText(txt, font, null, textBrush, x, y, lineSpacing, textAlign);

            // The clip is reset only when it was set above, so later records draw unclipped.
            if ((options & 4) != 0)
            {
                Canvas.ResetClipRegion();
            }

            FindMaxMin(x, y);
            FindMaxMin((int)(x + font.MeasureString(txt)), (int)(y + font.Size));
        }

        /// <summary>
        /// Reads the box in reverse order (bottom, right, top, left) and draws the ellipse with the
        /// current pen and brush in raw logical units.
        /// </summary>
        private void WmfEllipse(byte[] data)
        {
            int bottom = BitConverter.ToInt16(data, 0);
            int right = BitConverter.ToInt16(data, 2);
            int top = BitConverter.ToInt16(data, 4);
            int left = BitConverter.ToInt16(data, 6);

            PDFPen pen = GetPDFPen();
            PDFBrush brush = GetPDFBrush();
            Canvas.DrawEllipse(pen, brush, left, top, right - left, bottom - top);

            FindMaxMin(left, top);
            FindMaxMin(right, bottom);
        }

        /// <summary>
        /// Same reversed box layout as WmfEllipse. The final argument 0 is the same value
        /// EmfRectangle passes to DrawRectangle.
        /// </summary>
        private void WmfRectangle(byte[] data)
        {
            int bottom = BitConverter.ToInt16(data, 0);
            int right = BitConverter.ToInt16(data, 2);
            int top = BitConverter.ToInt16(data, 4);
            int left = BitConverter.ToInt16(data, 6);

            PDFPen pen = GetPDFPen();
            PDFBrush brush = GetPDFBrush();
            Canvas.DrawRectangle(pen, brush, left, top, right - left, bottom - top, 0);
            FindMaxMin(left, top);
            FindMaxMin(right, bottom);
        }

        /// <summary>
        /// Reads the end point, start point and box in reverse order and turns both points into
        /// angles around the box center with GetAngle. The arc runs from the start angle through
        /// the computed sweep.
        /// </summary>
        private void WmfArc(byte[] data)
        {
            int eyEnd = BitConverter.ToInt16(data, 0);
            int exEnd = BitConverter.ToInt16(data, 2);
            int eyStart = BitConverter.ToInt16(data, 4);
            int exStart = BitConverter.ToInt16(data, 6);
            int bottom = BitConverter.ToInt16(data, 8);
            int right = BitConverter.ToInt16(data, 10);
            int top = BitConverter.ToInt16(data, 12);
            int left = BitConverter.ToInt16(data, 14);

            // (right + left) / 2 is integer division before the float conversion, so edges 3 and 4
            // give center 3, not 3.5.
            float xc = (right + left) / 2;
            float yc = (top + bottom) / 2;

            float sa = GetAngle(xc, yc, exStart, eyStart);
            float ea = GetAngle(xc, yc, exEnd, eyEnd);
            // The sweep is end minus start, lifted into (0, 360]. Start 90 and end 0 give −90,
            // which becomes 270. Equal angles give 0, which becomes 360, a full ellipse.
            ea = ea - sa;

            if (ea <= 0)
            {
                ea = ea + 360;
            }

            PDFPen pen = GetPDFPen();
            Canvas.DrawArc(pen, left, top, right - left, bottom - top, sa, ea);
            FindMaxMin(left, top);
            FindMaxMin(right, bottom);
        }

        /// <summary>
        /// Uses the same angle computation as WmfArc. DrawPie gets only the current pen, with no
        /// brush argument.
        /// </summary>
        private void WmfPie(byte[] data)
        {
            int eyEnd = BitConverter.ToInt16(data, 0);
            int exEnd = BitConverter.ToInt16(data, 2);
            int eyStart = BitConverter.ToInt16(data, 4);
            int exStart = BitConverter.ToInt16(data, 6);
            int bottom = BitConverter.ToInt16(data, 8);
            int right = BitConverter.ToInt16(data, 10);
            int top = BitConverter.ToInt16(data, 12);
            int left = BitConverter.ToInt16(data, 14);

            float xc = (right + left) / 2;
            float yc = (top + bottom) / 2;

            float sa = GetAngle(xc, yc, exStart, eyStart);
            float ea = GetAngle(xc, yc, exEnd, eyEnd);
            ea = ea - sa;

            if (ea <= 0)
            {
                ea = ea + 360;
            }

            PDFPen pen = GetPDFPen();

            // This DrawPie overload takes no brush, unlike the EMF pie handler.
            Canvas.DrawPie(pen, left, top, right - left, bottom - top, sa, ea);
            FindMaxMin(left, top);
            FindMaxMin(right, bottom);
        }

        /// <summary>
        /// Same field order and sweep rule as WmfArc, drawn as a chord with the current pen.
        /// </summary>
        private void WmfChord(byte[] data)
        {
            int eyEnd = BitConverter.ToInt16(data, 0);
            int exEnd = BitConverter.ToInt16(data, 2);
            int eyStart = BitConverter.ToInt16(data, 4);
            int exStart = BitConverter.ToInt16(data, 6);
            int bottom = BitConverter.ToInt16(data, 8);
            int right = BitConverter.ToInt16(data, 10);
            int top = BitConverter.ToInt16(data, 12);
            int left = BitConverter.ToInt16(data, 14);

            float xc = (right + left) / 2;
            float yc = (top + bottom) / 2;

            float sa = GetAngle(xc, yc, exStart, eyStart);
            float ea = GetAngle(xc, yc, exEnd, eyEnd);
            ea = ea - sa;

            if (ea <= 0)
            {
                ea = ea + 360;
            }

            PDFPen pen = GetPDFPen();

            Canvas.DrawChord(pen, left, top, right - left, bottom - top, sa, ea);
            FindMaxMin(left, top);
            FindMaxMin(right, bottom);
        }
        #endregion
        #region EmfRecords
        /// <summary>
        /// Reads the destination position and size, skips the raster operation, source origin,
        /// transform, color and usage, then reads the bitmap-info and pixel offsets and sizes. When
        /// both offsets are non-zero, the bitmap is converted to packed RGB and drawn at the mapped
        /// destination. Otherwise the destination is filled with the current brush.
        /// </summary>
        private void EmfBitBlt(byte[] data)
        {
            // The first 16 payload bytes are skipped, and the destination x follows.
            int offsetX = 4 * 4;
            int x = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int y = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            PointF p = CoorY(x, y);

            // Width and height are made positive, so a mirrored extent is drawn as a positive size
            // from the mapped corner.
            int cxDest = Math.Abs(BitConverter.ToInt32(data, offsetX));
            offsetX += 4;
            int cyDest = Math.Abs(BitConverter.ToInt32(data, offsetX));
            offsetX += 4;
            // SizeY maps the extent without the DC offset, while the corner p keeps it.
            PointF size = SizeY(cxDest, cyDest);

            int dwRop = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int xSrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int ySrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            // Skips 24 bytes of source transform, then 4 bytes of background color and 4 bytes of
            // usage, as the inline notes mark.
            offsetX += 24; //xform
            offsetX += 4; //bk color
            offsetX += 4; //usage

            int bmiOffset = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int bmiSize = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int offBits = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int offSize = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;

            // Both offsets must be non-zero for a bitmap to be read. If either is zero, the area
            // is filled instead.
            if (bmiOffset != 0 && offBits != 0)
            {
                // The offset is counted from 8 bytes before data[0], so a bitmap-info offset of
                // 100 reads its first field at data[92].
                offsetX = bmiOffset - 8;
                int biSize = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biWidth = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biHeight = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biPlanes = BitConverter.ToInt16(data, offsetX);
                offsetX += 2;
                int biBitCount = BitConverter.ToInt16(data, offsetX);
                offsetX += 2;
                int biCompression = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biSizeImage = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biXPelsPerMeter = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biYPelsPerMeter = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biClrUsed = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biClrImportant = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                byte[] palette = null;
                // Only 8-bit images read a palette: 1024 bytes, or 256 four-byte entries, right
                // after the 40 header bytes read above.
                if (biBitCount == 8)
                {
                    palette = new byte[1024];
                    Array.Copy(data, offsetX, palette, 0, palette.Length);
                }
                byte[] pixels = new byte[offSize];

                // offSize pixel bytes are copied starting at offBits − 8.
                Array.Copy(data, offBits - 8, pixels, 0, offSize);
                // Depths other than 1, 8, 16, 24 and 32 return null. Nothing is drawn then, not
                // even the brush fill.
                pixels = psConvertPixels(biWidth, biHeight, biBitCount, pixels, palette);
                if (pixels != null)
                {
                    // The raw image is 8 bits per component in DeviceRGB with the DIB's width and
                    // height. A negative biHeight makes psConvertPixels' buffer size negative, so
                    // the allocation throws and the record is dropped.
                    PDFRawImage rImage = new PDFRawImage(pixels);
                    rImage.Width = biWidth;
                    rImage.Height = biHeight;
                    rImage.BitsPerComponent = 8;
                    rImage.ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
                    Canvas.DrawImage(rImage, p.X, p.Y, size.X, size.Y);
                    return;
                }
            }
            else
            {
                // With no bitmap in the record, the destination is filled with the current brush.
                Canvas.DrawRectangle(GetPDFBrush(), p.X, p.Y, size.X, size.Y);
            }
        }

        /// <summary>
        /// Same flow as EmfBitBlt. The record also carries the source width and height after the
        /// pixel size, and the bitmap is scaled to the destination extent.
        /// </summary>
        private void EmfStretchBlt(byte[] data)
        {
            int offsetX = 4 * 4;
            int x = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int y = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            PointF p = CoorY(x, y);

            int cxSizeSS = Math.Abs(BitConverter.ToInt32(data, offsetX));
            offsetX += 4;
            int cySizeSS = Math.Abs(BitConverter.ToInt32(data, offsetX));
            offsetX += 4;
            PointF cxySizeSS = SizeY(cxSizeSS, cySizeSS);

            int dwRop = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int xSrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int ySrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            offsetX += 24; //xform
            offsetX += 4; //bk color
            offsetX += 4; //usage

            int bmiOffset = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int bmiSize = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int offBits = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int offSize = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            // The source extents are the last fixed fields before the bitmap header.
            int cxSrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            int cySrc = BitConverter.ToInt32(data, offsetX);
            offsetX += 4;
            
            if (bmiOffset != 0 && offBits != 0)
            {
                offsetX = bmiOffset - 8;
                int biSize = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biWidth = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biHeight = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biPlanes = BitConverter.ToInt16(data, offsetX);
                offsetX += 2;
                int biBitCount = BitConverter.ToInt16(data, offsetX);
                offsetX += 2;
                int biCompression = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biSizeImage = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biXPelsPerMeter = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biYPelsPerMeter = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biClrUsed = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                int biClrImportant = BitConverter.ToInt32(data, offsetX);
                offsetX += 4;
                byte[] palette = null;
                if (biBitCount == 8)
                {
                    palette = new byte[1024];
                    Array.Copy(data, offsetX, palette, 0, palette.Length);
                }
                byte[] pixels = new byte[offSize];

                Array.Copy(data, offBits - 8, pixels, 0, offSize);
                pixels = psConvertPixels(biWidth, biHeight, biBitCount, pixels, palette);
                if (pixels != null)
                {
                    PDFRawImage rImage = new PDFRawImage(pixels);
                    rImage.Width = biWidth;
                    rImage.Height = biHeight;
                    rImage.BitsPerComponent = 8;
                    rImage.ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
                    Canvas.DrawImage(rImage, p.X, p.Y, cxySizeSS.X, cxySizeSS.Y);
                    return;
                }
            }
            else
            {
                Canvas.DrawRectangle(GetPDFBrush(), p.X, p.Y, cxySizeSS.X, cxySizeSS.Y);
            }
        }
        
        /// <summary>
        /// Converts bottom-up DIB rows into a top-down packed RGB buffer of width × height × 3
        /// bytes. Rows are read from last to first, blue-first pixels are swapped to red-first, and
        /// lower depths are expanded from bit fields, a palette or single bits. Any other depth
        /// returns null.
        /// </summary>
        private byte[] psConvertPixels(int width, int height, int depth, byte[] src, byte[] palette)
        {
            byte[] dst = null;
            int pixelDataIndex = 0;
            int dstIndex = 0;
            if (depth == 32)
            {
                dst = new byte[width*height*3];
                // At 32 bits, rows have 4 bytes per pixel and no padding, and the fourth byte is
                // dropped. Column 2 of row 1 in a 10-wide image starts at 1 × 40 + 8 = 48.
                for (int row = height - 1; row >= 0; row--)
                {
                    for (int col = 0; col < width; col++)
                    {
                        pixelDataIndex = (row * (width * 4)) + (col * 4);
                        Array.Copy(src, pixelDataIndex, dst, dstIndex, 3);
                        // Swaps the first and third bytes so blue-green-red becomes
                        // red-green-blue.
                        byte byt = dst[dstIndex];
                        dst[dstIndex] = dst[dstIndex + 2];
                        dst[dstIndex + 2] = byt;
                        dstIndex += 3;
                    }
                }
            }
            // At 24 bits, rows are padded to a multiple of 4 bytes.
            if (depth == 24)
            {
                // Row length rounds up to 4: width 5 gives 15 bytes, padded to 16.
                int destinationByteCount = width * 3;
                if (destinationByteCount % 4 != 0)
                {
                    destinationByteCount += (4 - (destinationByteCount % 4));
                }
                dst = new byte[width * height * 3];
                for (int row = height - 1; row >= 0; row--)
                {
                    for (int col = 0; col < width; col++)
                    {
                        pixelDataIndex = (row * destinationByteCount) + (col * 3);
                        Array.Copy(src, pixelDataIndex, dst, dstIndex, 3);
                        byte byt = dst[dstIndex];
                        dst[dstIndex] = dst[dstIndex + 2];
                        dst[dstIndex + 2] = byt;
                        dstIndex += 3;
                    }
                }
            }
            // At 16 bits, each pixel holds three 5-bit fields, and rows are padded like the other
            // depths. Width 3 gives 6 bytes, padded to 8.
            if (depth == 16)
            {
                int destinationByteCount = width * 2;
                if (destinationByteCount % 4 != 0)
                {
                    destinationByteCount += (4 - (destinationByteCount % 4));
                }
                dst = new byte[width * height * 3];
                for (int row = height - 1; row >= 0; row--)
                {
                    for (int col = 0; col < width; col++)
                    {
                        pixelDataIndex = (row * destinationByteCount) + (col * 2);
                        int pixel = BitConverter.ToInt16(src, pixelDataIndex);
                        // Fields are taken from the highest down, at bit shifts 10, 5 and 0, and
                        // each is scaled by d / 32 × 255. So 31 gives 247 and 0 gives 0.
                        for (int i = 2; i >= 0; i--)
                        {
                            byte d = (byte)((pixel >> (i * 5)) & 31);
                            dst[dstIndex] = (byte)(((float)d / 32) * 255);
                            dstIndex++;
                        }
                    }
                }
            }
            // At 8 bits, each byte indexes the palette. Rows pad to 4, so width 10 gives a 12-byte
            // stride.
            if (depth == 8)
            {
                int destinationByteCount = width;
                if (destinationByteCount % 4 != 0)
                {
                    destinationByteCount += (4 - (destinationByteCount % 4));
                }
                dst = new byte[width * height * 3];
                byte[] p = new byte[3];
                for (int row = height - 1; row >= 0; row--)
                {
                    for (int col = 0; col < width; col++)
                    {
                        int index = src[((row) * destinationByteCount) + col];
                        // Palette entries store blue, green, red and one more byte, and are
                        // reversed into RGB. Index 3 reads bytes 14, 13 and 12.
                        p[0] = palette[(4 * index) + 2];
                        p[1] = palette[(4 * index) + 1];
                        p[2] = palette[(4 * index) + 0];
                        Array.Copy(p, 0, dst, dstIndex, 3);
                        dstIndex += 3;
                    }
                }
            }
            // At 1 bit, each pixel is one bit, most significant bit first.
            if (depth == 1)
            {
                // Row length is width / 8 rounded up, then rounded up to 4. Width 20 gives 3
                // bytes, padded to 4.
                int destinationByteCount = width / 8;
                if (width % 8 != 0)
                {
                    destinationByteCount++;
                }
                if (destinationByteCount % 4 != 0)
                {
                    destinationByteCount = destinationByteCount + (4 - (destinationByteCount % 4));
                }
                dst = new byte[width * height * 3];
                for (int row = height - 1; row >= 0; row--)
                {
                    // position counts pixels left in the row, so padding bits after the last pixel
                    // are skipped.
                    int position = width;
                    for (int scanlineByteIndex = 0; scanlineByteIndex < destinationByteCount; scanlineByteIndex++)
                    {
                        pixelDataIndex = (row * destinationByteCount) + scanlineByteIndex;
                        byte currPixByte = src[pixelDataIndex];
                        for (int i = 7; i >= 0; i--)
                        {
                            // Setting scanlineByteIndex to the row length ends the byte loop too,
                            // moving on to the next row.
                            if (position == 0)
                            {
                                scanlineByteIndex = destinationByteCount;
                                break;
                            }
                            byte b = (byte)((currPixByte >> i) & 1);
                            // A 0 bit becomes black and a 1 bit white, written to all three
                            // channels.
                            dst[dstIndex] = dst[dstIndex + 1] = dst[dstIndex + 2] = (byte)((b == 0) ? 0 : 255);
                            dstIndex += 3;
                            position--;
                        }
                    }
                }
            }
            // Returns null for an unsupported depth. Callers then skip drawing.
            return dst;
        }

        /// <summary>
        /// Same mapping as the WMF record, with the value read as 32 bits.
        /// </summary>
        private void EmfSetTextAlign(byte[] data)
        {
            SetTextAlign(BitConverter.ToInt32(data, 0));
        }

        /// <summary>
        /// Builds a PDFPen from a logical pen and stores it under the record's object index. Styles
        /// above 4 fall back to dash style 0, and style 5 gives width 0, which stores the null-pen
        /// marker. Caps and joins are Round. The width is used in logical units as read.
        /// </summary>
        private void EmfCreatePen(byte[] data)
        {
            int index = BitConverter.ToInt32(data, 0);
            int style = BitConverter.ToInt32(data, 4);
            // Style 2 gives dash style 2, and style 6 gives dash style 0.
            dashStyle = (PDFDashStyle)((style <= 4) ? style : 0);
            lineWidth = (style == 5) ? 0 : BitConverter.ToInt32(data, 8);
            // A width of 0 or less becomes 0.1 for every style except 5, so only style 5 produces
            // the null pen.
            if (lineWidth <= 0 && style != 5)
            {
                lineWidth = 0.1f;
            }
            lineCap = PDFLineCap.Round;
            lineJoin = PDFLineJoin.Round;
            penColor = new PDFRgbColor(data[16], data[17], data[18]);
            PDFPen pen = (lineWidth != 0) ? new PDFPen(penColor, lineWidth) : null;
            if (pen != null)
            {
                pen.DashStyle = dashStyle;
                pen.LineCap = lineCap;
                pen.LineJoin = lineJoin;
            }
            // A missing pen is stored as the NullPen enum so that selecting the slot clears the
            // pen. An absent slot leaves the current pen unchanged on select.
            EMFPens[index.ToString(CultureInfo.InvariantCulture)] = (object)pen ?? EmfPlusStockObject.NullPen;
        }

        /// <summary>
        /// Reads an extended pen. The low four style bits pick the dash style, and separate bits
        /// pick the cap and join. The width is mapped to page units through the DC, and the result
        /// is stored like in EmfCreatePen.
        /// </summary>
        private void EmfExtCreatePen(byte[] data)
        {
            int index = BitConverter.ToInt32(data, 0);
            int style = BitConverter.ToInt32(data, 20);
            // Only the low four bits count for the dash style. For example, style 0x1202 keeps
            // dash style 2.
            dashStyle = (PDFDashStyle)((style & 15) <= 4 ? style & 15 : 0);
            lineCap = PDFLineCap.Round;
            // The bits are checked in order 512 then 256, so with both set the cap ends as Square.
            // Joins work the same way: 8192 is checked after 4096 and wins, giving Miter.
            if ((style & 512) == 512)
            {
                lineCap = PDFLineCap.Flat;
            }
            if ((style & 256) == 256)
            {
                lineCap = PDFLineCap.Square;
            }
            lineJoin = PDFLineJoin.Round;
            if ((style & 4096) == 4096)
            {
                lineJoin = PDFLineJoin.Bevel;
            }
            if ((style & 8192) == 8192)
            {
                lineJoin = PDFLineJoin.Miter;
            }

            // Style 5 in the low bits forces width 0. Other widths of 0 or less become 0.1 just
            // below.
            lineWidth = ((style & 15) == 5) ? 0 : BitConverter.ToInt32(data, 24);
            if (lineWidth <= 0 && (style & 15) != 5)
            {
                lineWidth = (float)(1f / 10f);
            }

            PointF pp1c, pp2c;
            if (lineWidth != 0)
            {
                // The width is measured over 1000 widths to keep precision that CoorY's integer
                // truncation would lose. At 0.1 with scale 2 and res 72, CoorY(0.1, 0) gives 0 and
                // CoorY(100.1, 0) gives 200, so the width is 200 / 1000 = 0.2.
                pp1c = CoorY(lineWidth, 0);
                pp2c = CoorY(1001 * lineWidth, 0);
                lineWidth = (Math.Abs(pp2c.X - pp1c.X) / 1000);
            }

            // The color bytes sit at offsets 32 to 34, in red, green, blue order.
            penColor = new PDFRgbColor(data[32], data[33], data[34]);
            PDFPen pen = (lineWidth != 0) ? new PDFPen(penColor, lineWidth) : null;
            if (pen != null)
            {
                pen.DashStyle = dashStyle;
                pen.LineCap = lineCap;
                pen.LineJoin = lineJoin;
            }

            EMFPens[index.ToString(CultureInfo.InvariantCulture)] = (object)pen ?? EmfPlusStockObject.NullPen;
        }

        /// <summary>
        /// Builds a brush from the style, color and hatch index, and stores it under the object
        /// index. A null style stores the null-brush marker so selecting it clears the brush.
        /// </summary>
        private void EmfCreateBrushIndirect(byte[] data)
        {
            int index = BitConverter.ToInt32(data, 0);
            brushType = (EmfPlusBrushType)BitConverter.ToInt32(data, 4);
            // Color bytes follow the style at offsets 8 to 10.
            brushColor = new PDFRgbColor(data[8], data[9], data[10]);
            if (brushType == EmfPlusBrushType.Hatched)
            {
                hatchType = (PDFHatchType)BitConverter.ToInt32(data, 12);
            }
            if (brushType == EmfPlusBrushType.Null)
            {
                brushColor = null;
            }

            PDFBrush Pbrush = null;
            if (brushType == EmfPlusBrushType.Hatched)
            {
                // The hatch cell is Width / 100 in both directions, so a 500-point-wide metafile
                // gets 5-point cells. The background is the background color current now, and only
                // in Opaque mode.
                Pbrush = new PDFHatchBrush(hatchType)
                {
                    HatchHorizontalSize = Width / 100.0,
                    HatchVerticalSize = Width / 100.0,
                    HatchForeColor = brushColor,
                    Color = (backgroundMode == EmfPlusBackgroundMode.Opaque) ? backGround : null
                };
            }
            else
            {
                Pbrush = (brushColor == null) ? null : new PDFBrush(brushColor);
            }

            // A null brush is stored as the NullBrush enum. EmfSelectObject turns it into brush =
            // null through SetPresetBrush.
            EMFPens[index.ToString(CultureInfo.InvariantCulture)] = (object)Pbrush ?? EmfPlusStockObject.NullBrush;
        }

        /// <summary>
        /// Reads a logical font whose face name is UTF-16, maps its height through the DC, and
        /// passes the result to Font with the record's object index so EmfSelectObject can select
        /// it later.
        /// </summary>
        private void EmfExtCreateFontIndirect(byte[] data)
        {
            int pos = 0;
            int index = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float span = Math.Abs(BitConverter.ToInt32(data, pos));            
            // Height is the mapped distance between y = span and y = 2·span, so the DC offset
            // cancels and only scale counts. With span 16, scale 1 and res 96, the result is 16 ×
            // 72 / 96 = 12.
            PointF span1 = CoorY(0, span);
            PointF span2 = CoorY(0, 2 * span);
            float span3 = Math.Abs(span2.Y - span1.Y);
            
            pos = pos + 8;
            // The value 8 bytes after the height is divided by 10 with integer division and
            // becomes the orientation: 900 gives 90.
            lineSpacing = (BitConverter.ToInt32(data, pos)) / 10;
            pos = pos + 8;
            // The weight sits 8 bytes further on, and 600 or more means bold.
            bool bold = BitConverter.ToInt32(data, pos) >= 600;

            pos = pos + 4;
            bool italic = data[pos] != 0;
            pos = pos + 1;
            bool underline = data[pos] != 0;
            pos = pos + 1;
            bool strikeOut = data[pos] != 0;
            pos = pos + 1;
            int pitch = (int)data[pos];
            pos = pos + 4;
            int bCharSet = (int)data[pos];
            pos = pos + 1;
            // The face name is read as up to 64 bytes, or 32 UTF-16 characters. The loop stops at
            // a zero byte that directly follows another zero byte.
            byte[] fontName = new byte[64];
            int fnLength = 0;
            do
            {
                fontName[fnLength] = data[pos + fnLength];
                if (fontName[fnLength] == (char)0 && fnLength > 0 && fontName[fnLength-1] == (char)0)
                {
                    break;
                }
                fnLength++;
            }
            while (fnLength < fontName.Length && (fnLength + pos) < data.Length);
            // UTF-16 decoding, then lower-casing for Font's family checks.
            string fName = System.Text.Encoding.Unicode.GetString(fontName, 0, fnLength).ToLower();
            // The object index makes Font store the font in EMFPens, where EmfSelectObject can
            // find it.
            Font(index, fName, bold, italic, underline, span3, lineSpacing);
        }

        /// <summary>
        /// Same direct cast as the WMF record, with a 32-bit value.
        /// </summary>
        private void EmfSetPolyFillMode(byte[] data)
        {
            fillMode = (PDFFillMode)BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Decides whether the text handlers paint backgrounds and whether new hatched brushes get
        /// a background color.
        /// </summary>
        private void EmfSetBkMode(byte[] data)
        {
            backgroundMode = (EmfPlusBackgroundMode)BitConverter.ToInt32(data, 0);
        }

        private void EmfSetBkColor(byte[] data)
        {
            backGround = new PDFRgbColor(data[0], data[1], data[2]);
        }

        private void EmfSetTextColor(byte[] data)
        {
            TextColor = new PDFRgbColor(data[0], data[1], data[2]);
        }

        /// <summary>
        /// Marks a single pixel by drawing a zero-length line of width 1 with a square cap in the
        /// record's color.
        /// </summary>
        private void EmfSetPixelV(byte[] data)
        {
            int x = BitConverter.ToInt32(data, 0);
            int y = BitConverter.ToInt32(data, 4);
            this.CoorY(x, y);
            PDFRgbColor col = new PDFRgbColor(data[8], data[9], data[10]);
            // The square cap gives the zero-length line a visible square dot.
            var p = new PDFPen(col, 1) { LineCap = PDFLineCap.Square };
            Canvas.DrawLine(p, x, y, x, y);
        }

        /// <summary>
        /// Moves the current point in page units. Inside an open path, it also starts a new subpath
        /// there.
        /// </summary>
        private void EmfMoveToEx(byte[] data)
        {
            int x = BitConverter.ToInt32(data, 0);
            int y = BitConverter.ToInt32(data, 4);

            PointF p = this.CoorY(x, y);
            lastPoint.X = p.X;
            lastPoint.Y = p.Y;
            // Outside a path, only lastPoint changes, and the next LineTo starts from it.
            if (path != null)
            {
                path.MoveTo(lastPoint.X, lastPoint.Y);
            }
        }


        private void EmfSetMapMode(byte[] data)
        {
            mapMode = BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Draws from the current point to the mapped point with the current pen, or extends the
        /// open path. In both cases the end becomes the current point.
        /// </summary>
        private void EmfLineTo(byte[] data)
        {
            int x = BitConverter.ToInt32(data, 0);
            int y = BitConverter.ToInt32(data, 4);
            PointF p = CoorY(x, y);
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawLine(pen, lastPoint.X, lastPoint.Y, p.X, p.Y);
            }
            else
            {
                path.LineTo(p.X, p.Y);
            }

            lastPoint.X = p.X;
            lastPoint.Y = p.Y;
        }

        /// <summary>
        /// The point count is at offset 16, after a 16-byte box, and 32-bit pairs follow from
        /// offset 20 to the end. Outside a path, the points are drawn as connected lines.
        /// </summary>
        private void EmfPolyline(byte[] data)
        {
            // The array is sized from this count, so more pairs than the count in the payload
            // throw and the record is dropped.
            int count = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[count];
            int pos = 0;
            for (int i = 20; i < data.Length; i = i + 8)
            {
                int x = BitConverter.ToInt32(data, i);
                int y = BitConverter.ToInt32(data, i + 4);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }

            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawLines(pen, points);
            }
            else
            {
                // Inside a path, a new subpath starts at the first point. All points, the first
                // included, then go to PolyLineTo.
                path.MoveTo(points[0].X, points[0].Y);
                path.PolyLineTo(points);
            }
        }

        /// <summary>
        /// Same as EmfPolyline with 16-bit coordinates, 4 bytes per pair.
        /// </summary>
        private void EmfPolyline16(byte[] data)
        {
            int count = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[count];
            int pos = 0;
            for (int i = 20; i < data.Length; i = i + 4)
            {
                int x = BitConverter.ToInt16(data, i);
                int y = BitConverter.ToInt16(data, i + 2);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawLines(pen, points);
            }
            else
            {
                path.MoveTo(points[0].X, points[0].Y);
                path.PolyLineTo(points);
            }
        }

        /// <summary>
        /// Puts the current point at the head of the array, so count points give count segments
        /// when drawn directly. The current point is left at the last point.
        /// </summary>
        private void EmfPolyLineTo(byte[] data)
        {
            int count = BitConverter.ToInt32(data, 16);
            // The array has one extra slot for the starting current point. With count 3, it holds
            // 4 points.
            PDFPoint[] points = new PDFPoint[count + 1];
            points[0] = new PDFPoint(lastPoint.X, lastPoint.Y);
            int pos = 1;
            for (int i = 20; i < data.Length; i = i + 8)
            {
                int x = BitConverter.ToInt32(data, i);
                int y = BitConverter.ToInt32(data, i + 4);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawLines(pen, points);
            }
            else
            {
                path.PolyLineTo(points);
            }
            // pos − 1 is the index of the last point read.
            lastPoint.X = points[pos - 1].X;
            lastPoint.Y = points[pos - 1].Y;
        }

        /// <summary>
        /// Same as EmfPolyLineTo with 16-bit coordinates.
        /// </summary>
        private void EmfPolylineTo16(byte[] data)
        {
            int count = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[count + 1];
            points[0] = new PDFPoint(lastPoint.X, lastPoint.Y);
            int pos = 1;
            for (int i = 20; i < data.Length; i = i + 4)
            {
                int x = BitConverter.ToInt16(data, i);
                int y = BitConverter.ToInt16(data, i + 2);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawLines(pen, points);
            }
            else
            {
                path.PolyLineTo(points);
            }
            lastPoint.X = points[pos - 1].X;
            lastPoint.Y = points[pos - 1].Y;
        }

        /// <summary>
        /// Reads the polyline count at offset 16 and skips the 4-byte total point count.
        /// Per-polyline counts come next, then all 32-bit points in order. Each polyline is drawn
        /// separately or added to the path as its own subpath.
        /// </summary>
        private void EmfPolyPolyline(byte[] data)
        {
            int pos = 16;
            int count = BitConverter.ToInt32(data, pos);
            // Moving 8 bytes skips the polyline count just read and the total point count after
            // it.
            pos = pos + 8;
            PDFPoint[][] points = new PDFPoint[count][];
            int count1;
            for (count1 = 0; count1 < count; count1++)
            {
                points[count1] = new PDFPoint[BitConverter.ToInt32(data, pos)];
                pos = pos + 4;
            }

            for (count1 = 0; count1 < count; count1++)
            {
                int l = points[count1].Length;
                for (int l1 = 0; l1 < l; l1++)
                {
                    int x = BitConverter.ToInt32(data, pos);
                    pos = pos + 4;
                    int y = BitConverter.ToInt32(data, pos);
                    pos = pos + 4;
                    PointF p = CoorY(x, y);
                    points[count1][l1] = new PDFPoint(p);
                }
            }

            PDFPen pen = GetPDFPen();
            // Inside a path, each polyline starts its own subpath at its first point.
            for (int i = 0; i < count; i++)
            {
                if (path == null)
                {
                    Canvas.DrawLines(pen, points[i]);
                }
                else
                {
                    path.MoveTo(points[i][0].X, points[i][0].Y);
                    path.PolyLineTo(points[i]);
                }
            }
        }

        /// <summary>
        /// Same as EmfPolyPolyline with 16-bit coordinates.
        /// </summary>
        private void EmfPolyPolyline16(byte[] data)
        {
            int pos = 16;
            int count = BitConverter.ToInt32(data, pos);
            pos = pos + 8;
            PDFPoint[][] points = new PDFPoint[count][];
            int count1;
            for (count1 = 0; count1 < count; count1++)
            {
                points[count1] = new PDFPoint[BitConverter.ToInt32(data, pos)];
                pos = pos + 4;
            }

            for (count1 = 0; count1 < count; count1++)
            {
                int l = points[count1].Length;
                for (int l1 = 0; l1 < l; l1++)
                {
                    int x = BitConverter.ToInt16(data, pos);
                    pos = pos + 2;
                    int y = BitConverter.ToInt16(data, pos);
                    pos = pos + 2;
                    PointF p = CoorY(x, y);
                    points[count1][l1] = new PDFPoint(p);
                }
            }

            PDFPen pen = GetPDFPen();
            for (int i = 0; i < count; i++)
            {
                if (path == null)
                {
                    Canvas.DrawLines(pen, points[i]);
                }
                else
                {
                    path.MoveTo(points[i][0].X, points[i][0].Y);
                    path.PolyLineTo(points[i]);
                }
            }
        }

        /// <summary>
        /// Maps the two corners separately. Width and height are their differences, which are
        /// negative if the DC mapping flips an axis.
        /// </summary>
        private void EmfRectangle(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8);
            int bottom = BitConverter.ToInt32(data, 12);
            // Because corners are mapped as points, the DC offset applies to both and cancels in
            // the size.
            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawRectangle(pen, brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, 0);
            }
            else
            {
                path.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
            }
        }

        /// <summary>
        /// Reads the box and then the corner ellipse width and height. Outside a path, it draws a
        /// rounded rectangle with the current pen and brush.
        /// </summary>
        private void EmfRoundRect(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8);
            int bottom = BitConverter.ToInt32(data, 12);
            int width = BitConverter.ToInt32(data, 16);
            int height = BitConverter.ToInt32(data, 20);

            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            // The corner size is mapped with CoorY, like a point.
            PointF p3 = CoorY(width, height);
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawRoundRectangle(pen, brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, p3.X, p3.Y, 0);
            }
            else
            {
                path.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
            }
        }

        /// <summary>
        /// Reads the count at offset 16 and 32-bit pairs from offset 20. The points form one
        /// polygon, drawn or added to the open path.
        /// </summary>
        private void EmfPolygon(byte[] data)
        {
            // The count is read as 16 bits, although the points are 32-bit values.
            int length = BitConverter.ToInt16(data, 16);
            PDFPoint[] points = new PDFPoint[length];

            int pos = 0;
            for (int k = 20; k < data.Length; k = k + 8)
            {
                int x = BitConverter.ToInt32(data, k);
                int y = BitConverter.ToInt32(data, k + 4);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawPolygon(pen, brush, points);
            }
            else
            {
                // Inside a path, the polygon is added as one figure.
                path.Polygon(points);
            }
        }

        /// <summary>
        /// Same as EmfPolygon with 16-bit coordinates, 4 bytes per pair.
        /// </summary>
        private void EmfPolygon16(byte[] data)
        {
            int length = BitConverter.ToInt16(data, 16);
            PDFPoint[] points = new PDFPoint[length];

            int pos = 0;
            for (int k = 20; k < data.Length; k = k + 4)
            {
                int x = BitConverter.ToInt16(data, k);
                int y = BitConverter.ToInt16(data, k + 2);
                PointF p = CoorY(x, y);
                points[pos] = new PDFPoint(p);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawPolygon(pen, brush, points);
            }
            else
            {
                path.Polygon(points);
            }
        }

        /// <summary>
        /// Same header layout as EmfPolyPolyline. Outside a path, all polygons are drawn in one
        /// call with the current fill rule. Inside a path, each polygon is added separately.
        /// </summary>
        private void EmfPolyPolygon(byte[] data)
        {
            int pos = 16;
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 8;
            PDFPoint[][] points = new PDFPoint[length][];
            for (int count = 0; count < length; count++)
            {
                points[count] = new PDFPoint[BitConverter.ToInt32(data, pos)];
                pos = pos + 4;
            }

            for (int count = 0; count < length; count++)
            {
                for (int count1 = points[count].Length, l = 0; l < count1; l++)
                {
                    int x = BitConverter.ToInt32(data, pos);
                    pos = pos + 4;
                    int y = BitConverter.ToInt32(data, pos);
                    pos = pos + 4;
                    PointF p = CoorY(x, y);
                    points[count][l] = new PDFPoint(p);
                }
            }

            // The fill rule only reaches DrawPolyPolygon. Polygons added to a path get no fill
            // rule here.
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();

                Canvas.DrawPolyPolygon(pen, brush, points, fillMode);
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    path.Polygon(points[i]);
                }
            }
        }

        /// <summary>
        /// Same as EmfPolyPolygon with 16-bit coordinates.
        /// </summary>
        private void EmfPolyPolygon16(byte[] data)
        {
            int pos = 16;
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 8;
            PDFPoint[][] points = new PDFPoint[length][];
            for (int count = 0; count < length; count++)
            {
                points[count] = new PDFPoint[BitConverter.ToInt32(data, pos)];
                pos = pos + 4;
            }

            for (int count = 0; count < length; count++)
            {
                int count1 = points[count].Length;
                for (int l = 0; l < count1; l++)
                {
                    int x = BitConverter.ToInt16(data, pos);
                    pos = pos + 2;
                    int y = BitConverter.ToInt16(data, pos);
                    pos = pos + 2;
                    PointF p = CoorY(x, y);
                    points[count][l] = new PDFPoint(p);
                }
            }

            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();

                Canvas.DrawPolyPolygon(pen, brush, points, fillMode);
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    path.Polygon(points[i]);
                }
            }
        }

        /// <summary>
        /// Draws an ellipse in the record's box, with right and bottom moved out by one logical
        /// unit before mapping. A box from 0 to 9 becomes 0 to 10, a width of 10.
        /// </summary>
        private void EmfEllipse(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8);
            int bottom = BitConverter.ToInt32(data, 12);

            right = right + 1;
            bottom = bottom + 1;
            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            // Bounds are tracked in page units here, unlike the WMF handlers, which track logical
            // units.
            FindMaxMin((int)p1.X, (int)p1.Y);
            FindMaxMin((int)p2.X, (int)p2.Y);
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawEllipse(pen, brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
            }
            else
            {
                path.Ellipse(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
            }
        }

        /// <summary>
        /// Reads the center, radius and two float angles and turns them into a square box of side 2
        /// × radius. Outside a path, it draws the arc with the current pen in raw logical units.
        /// Inside a path it adds nothing.
        /// </summary>
        private void EmfAngleArc(byte[] data)
        {
            MemoryStream myms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(myms);
            int x0 = br.ReadInt32();
            int y0 = br.ReadInt32();
            int radius = br.ReadInt32();
            float sa = br.ReadSingle();
            float swa = br.ReadSingle();
            br.Close();

            int left = x0 - radius;
            int top = y0 - radius;
            int width = 2 * radius;
            int height = 2 * radius;
            FindMaxMin(left, top);
            FindMaxMin(left + width, top + height);
            if (path == null)
            {
                PDFPen pen = this.GetPDFPen();
                // Width is passed for both box sides, which is correct because the box is square.
                Canvas.DrawArc(pen, left, top, width, width, sa, swa);
            }
        }

        /// <summary>
        /// Computes the start angle and sweep like the WMF arcs, but in page units after CoorY,
        /// with right and bottom moved out by one unit. Outside a path it draws the arc. In both
        /// cases the end point becomes the current point.
        /// </summary>
        private void EmfArcTo(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            // Adding 1 to right and bottom matches EmfEllipse's one-unit widening.
            int right = BitConverter.ToInt32(data, 8) + 1;
            int bottom = BitConverter.ToInt32(data, 12) + 1;
            int xStart = BitConverter.ToInt32(data, 16);
            int yStart = BitConverter.ToInt32(data, 20);
            int xEnd = BitConverter.ToInt32(data, 24);
            int yEnd = BitConverter.ToInt32(data, 28);

            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            PointF pStart = CoorY(xStart, yStart);
            PointF pEnd = CoorY(xEnd, yEnd);

            float xc = (p2.X + p1.X) / 2f;
            float yc = (p2.Y + p1.Y) / 2f;
            float sa = GetAngle(xc, yc, pStart.X, pStart.Y);
            float swa = GetAngle(xc, yc, pEnd.X, pEnd.Y);
            // The sweep is lifted into (0, 360]. Start 45 and end 45 give a full 360.
            swa = swa - sa;
            if (swa <= 0)
            {
                swa = swa + 360;
            }

            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawArc(pen, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, sa, swa);
            }
            // The current point becomes the mapped end point, so a following LineTo starts there.
            lastPoint.X = pEnd.X;
            lastPoint.Y = pEnd.Y;
        }

        /// <summary>
        /// Same computation as EmfArcTo, drawing the arc and moving the current point to its end.
        /// </summary>
        private void EmfRoundArc(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8) + 1;
            int bottom = BitConverter.ToInt32(data, 12) + 1;
            int xStart = BitConverter.ToInt32(data, 16);
            int yStart = BitConverter.ToInt32(data, 20);
            int xEnd = BitConverter.ToInt32(data, 24);
            int yEnd = BitConverter.ToInt32(data, 28);

            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            PointF pStart = CoorY(xStart, yStart);
            PointF pEnd = CoorY(xEnd, yEnd);

            float xc = (p2.X + p1.X) / 2f;
            float yc = (p2.Y + p1.Y) / 2f;
            float sa = GetAngle(xc, yc, pStart.X, pStart.Y);
            float swa = GetAngle(xc, yc, pEnd.X, pEnd.Y);
            swa = swa - sa;
            if (swa <= 0)
            {
                swa = swa + 360;
            }

            // Logical, not mapped, corners are passed to FindMaxMin here.
            FindMaxMin(left, top);
            FindMaxMin(right, bottom);

            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawArc(pen, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, sa, swa);
            }
            lastPoint.X = pEnd.X;
            lastPoint.Y = pEnd.Y;
        }

        /// <summary>
        /// Same angle method as EmfArcTo. Outside a path, it draws a pie with the current pen and
        /// brush. The current point is not changed.
        /// </summary>
        private void EmfPie(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8) + 1;
            int bottom = BitConverter.ToInt32(data, 12) + 1;
            int xStart = BitConverter.ToInt32(data, 16);
            int yStart = BitConverter.ToInt32(data, 20);
            int xEnd = BitConverter.ToInt32(data, 24);
            int yEnd = BitConverter.ToInt32(data, 28);

            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            PointF pStart = CoorY(xStart, yStart);
            PointF pEnd = CoorY(xEnd, yEnd);

            float xc = (p2.X + p1.X) / 2f;
            float yc = (p2.Y + p1.Y) / 2f;
            float swa = GetAngle(xc, yc, pStart.X, pStart.Y);
            float ewa = GetAngle(xc, yc, pEnd.X, pEnd.Y);
            // The local names differ, but as in the arcs ewa ends as the sweep from the start
            // angle.
            ewa = ewa - swa;

            if (ewa <= 0)
            {
                ewa = ewa + 360;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawPie(pen, brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, swa, ewa);
            }
        }

        /// <summary>
        /// Same angle method as EmfPie, drawn as a chord with the current pen. Right and bottom are
        /// used without the one-unit widening here.
        /// </summary>
        private void EmfChord(byte[] data)
        {
            int left = BitConverter.ToInt32(data, 0);
            int top = BitConverter.ToInt32(data, 4);
            int right = BitConverter.ToInt32(data, 8);
            int bottom = BitConverter.ToInt32(data, 12);
            int xStart = BitConverter.ToInt32(data, 16);
            int yStart = BitConverter.ToInt32(data, 20);
            int xEnd = BitConverter.ToInt32(data, 24);
            int yEnd = BitConverter.ToInt32(data, 28);

            PointF p1 = CoorY(left, top);
            PointF p2 = CoorY(right, bottom);
            PointF pStart = CoorY(xStart, yStart);
            PointF pEnd = CoorY(xEnd, yEnd);

            float xc = (p2.X + p1.X) / 2f;
            float yc = (p2.Y + p1.Y) / 2f;
            float swa = GetAngle(xc, yc, pStart.X, pStart.Y);
            float ewa = GetAngle(xc, yc, pEnd.X, pEnd.Y);
            ewa = ewa - swa;

            if (ewa <= 0)
            {
                ewa = ewa + 360;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawChord(pen, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, swa, ewa);
            }
        }

        /// <summary>
        /// Reads 16-bit points from offset 20. Outside a path, they are drawn as a Bezier chain
        /// with the current pen.
        /// </summary>
        private void EmfPolyBezier16(byte[] data)
        {
            int length = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[length];
            int pos = 0;
            for (int k = 20; k < data.Length; k = k + 4)
            {
                int x = BitConverter.ToInt16(data, k);
                int y = BitConverter.ToInt16(data, k + 2);
                PointF fp = CoorY(x, y);
                points[pos] = new PDFPoint(fp);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawPolyBezier(pen, points);
            }
            else
            {
                // Inside a path, a new subpath starts at the first point. All points, including
                // it, then go to PolyBezierTo.
                path.MoveTo(points[0].X, points[0].Y);
                path.PolyBezierTo(points);
            }
        }

        /// <summary>
        /// Same as EmfPolyBezier16 with 32-bit points, 8 bytes per pair.
        /// </summary>
        private void EmfPolyBezier(byte[] data)
        {
            int length = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[length];
            int pos = 0;
            for (int k = 20; k < data.Length; k = k + 8)
            {
                int x = BitConverter.ToInt32(data, k);
                int y = BitConverter.ToInt32(data, k + 4);
                PointF fp = CoorY(x, y);
                points[pos] = new PDFPoint(fp);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawPolyBezier(pen, points);
            }
            else
            {
                path.MoveTo(points[0].X, points[0].Y);
                path.PolyBezierTo(points);
            }
        }

        /// <summary>
        /// For a direct draw, the current point leads the array: with count 3 the array holds the
        /// start, two control points and the end. For a path, only the record's points are added.
        /// The current point ends at the last point.
        /// </summary>
        private void EmfPolyBezierTo(byte[] data)
        {
            int length = BitConverter.ToInt32(data, 16);
            // The extra slot holds the current point, so count points give count + 1 entries.
            PDFPoint[] points = new PDFPoint[length + 1];
            points[0] = new PDFPoint(lastPoint.X, lastPoint.Y);
            int pos = 1;
            for (int k = 20; k < data.Length; k = k + 8)
            {
                int x = BitConverter.ToInt32(data, k);
                int y = BitConverter.ToInt32(data, k + 4);
                PointF fp = CoorY(x, y);
                points[pos] = new PDFPoint(fp);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawPolyBezier(pen, points);
            }
            else
            {
                PDFPoint[] pps = new PDFPoint[length];
                // Array.Copy drops the leading current point, copying points[1..length] into
                // pps[0..length − 1].
                Array.Copy(points, 1, pps, 0, length);
                path.PolyBezierTo(pps);
            }
            lastPoint.X = points[pos - 1].X;
            lastPoint.Y = points[pos - 1].Y;
        }

        /// <summary>
        /// Same as EmfPolyBezierTo with 16-bit points.
        /// </summary>
        private void EmfPolyBezierTo16(byte[] data)
        {
            int length = BitConverter.ToInt32(data, 16);
            PDFPoint[] points = new PDFPoint[length + 1];
            points[0] = new PDFPoint(lastPoint.X, lastPoint.Y);
            int pos = 1;
            for (int k = 20; k < data.Length; k = k + 4)
            {
                int x = BitConverter.ToInt16(data, k);
                int y = BitConverter.ToInt16(data, k + 2);
                PointF fp = CoorY(x, y);
                points[pos] = new PDFPoint(fp);
                pos++;
            }
            if (path == null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawPolyBezier(pen, points);
            }
            else
            {
                PDFPoint[] pps = new PDFPoint[length];
                Array.Copy(points, 1, pps, 0, length);
                path.PolyBezierTo(pps);
            }
            lastPoint.X = points[pos - 1].X;
            lastPoint.Y = points[pos - 1].Y;
        }
        
        /// <summary>
        /// Reads the reference point at offset 28, then the character count, string offset and
        /// options, an optional rectangle, and the 8-bit string at offString − 8. Text is drawn
        /// with textObj, the text color and the current alignment, and nothing is drawn for an
        /// empty string.
        /// </summary>
        private void EmfExtTextOutA(byte[] data)
        {
            // The 28 bytes before the reference point are not used by this handler.
            int pos = 28;
            float fx = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float fy = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            PointF ff = CoorY(fx, fy);
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int offString = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int options = BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;
            PointF p1 = PointF.Empty;
            PointF p2 = PointF.Empty;
            // The rectangle is read and mapped only when option value 2 or 4 is set. Otherwise p1
            // and p2 stay empty and the edges stay 0.
            if ((options & 6) != 0)
            {
                left = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                top = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                right = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                bottom = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                p1 = CoorY(left, top);
                p2 = CoorY(right, bottom);
            }

            byte[] st = new byte[length];
            // The string offset is counted from 8 bytes before data[0], as with the bitmap
            // offsets.
            pos = offString - 8;
            int count = 0;
            for (; (count < st.Length) && ((pos + count) < data.Length); count++)
            {
                st[count] = data[pos + count];
                if (st[count] == 0)
                {
                    break;
                }
            }

            // A string whose first byte is 0, or a zero count, draws nothing, not even the
            // background.
            if (count > 0)
            {
                string txt = System.Text.Encoding.GetEncoding("windows-1252").GetString(st, 0, count);
                // Clipping needs option value 4 and all four edges non-zero, so an edge lying on 0
                // turns clipping off.
                bool clip = ((options & 4) != 0) && (left != 0) && (top != 0) && (right != 0) && (bottom != 0);
                if (clip)
                {
                    PDFPath Path = new PDFPath();
                    Path.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                    Canvas.SetClipRegion(Path);
                }
                if (((options & 2) != 0) || (backgroundMode == EmfPlusBackgroundMode.Opaque))
                {
                    if ((left != 0) && (top != 0) && (right != 0) && (bottom != 0))
                    {
                        PDFBrush brush = new PDFBrush(backGround);
                        // The background rectangle gets the font orientation, the same value
                        // passed with the text.
                        Canvas.DrawRectangle(brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, textObj.Orientation);
                    }
                }

                PDFBrush textBrush = new PDFBrush(TextColor);
                // The orientation comes from textObj, so the text follows the rotation given in
                // its font record.
                Canvas.DrawText(txt, textObj, null, textBrush, ff.X, ff.Y, textObj.Orientation, textAlign);
                if (clip)
                {
                    Canvas.ResetClipRegion();
                }
            }
        }

        /// <summary>
        /// Works like EmfExtTextOutA with a UTF-16 string of up to length × 2 bytes. In Opaque
        /// mode, it also paints a background box sized by the measured text and the font size.
        /// </summary>
        private void EmfExtTextOutW(byte[] data)
        {
            int pos = 28;
            float fx = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float fy = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            PointF ff = CoorY(fx, fy);
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int offString = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int options = BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;
            PointF p1 = PointF.Empty;
            PointF p2 = PointF.Empty;
            if ((options & 6) != 0)
            {
                left = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                top = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                right = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                bottom = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                p1 = CoorY(left, top);
                p2 = CoorY(right, bottom);
            }
            
            // Two bytes per character, so 5 characters take 10 bytes.
            byte[] st = new byte[length * 2];
            pos = offString - 8;
            int count = 0;
            for (; (count < st.Length) && ((pos + count) < data.Length); count++)
            {
                st[count] = data[pos + count];
                // Copying stops at a zero byte that directly follows another zero byte.
                if (st[count] == 0 && count > 0 && st[count - 1] == 0)
                {
                    break;
                }
            }

            if (count > 0)
            {
                // The bytes copied are decoded as UTF-16 little-endian.
                string txt = System.Text.Encoding.Unicode.GetString(st, 0, count);
                bool clip = ((options & 4) != 0) && (left != 0) && (top != 0) && (right != 0) && (bottom != 0);
                if (clip)
                {
                    var clipPath = new PDFPath();
                    clipPath.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                    Canvas.SetClipRegion(clipPath);
                }
                if (((options & 2) != 0) || (this.backgroundMode == EmfPlusBackgroundMode.Opaque))
                {
                    if ((left != 0) && (top != 0) && (right != 0) && (bottom != 0))
                    {
                        var brish = new PDFBrush(backGround);
                        Canvas.DrawRectangle(brish, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, textObj.Orientation);
                    }
                }
                // This box is painted in Opaque mode regardless of the option bits or the
                // rectangle.
                if (this.backgroundMode == EmfPlusBackgroundMode.Opaque)
                {
                    var backBrush = new PDFBrush(backGround);
                    double textHeight = textObj.AbsoluteHeight;
                    // The box top moves by half the difference between font size and
                    // AbsoluteHeight. Size 12 with height 10 puts it at ff.Y − 1.
                    Canvas.DrawRectangle(backBrush, ff.X, ff.Y - (textObj.Size - textHeight) / 2, textObj.MeasureString(txt), textObj.Size, textObj.Orientation);
                }

                var textBrush = new PDFBrush(TextColor);
                Canvas.DrawText(txt, textObj, null, textBrush, ff.X, ff.Y, textObj.Orientation, this.textAlign);
                if (clip)
                {
                    Canvas.ResetClipRegion();
                }
            }
        }

        /// <summary>
        /// The layout is the reference point, character count, option bits, three skipped 32-bit
        /// fields, an optional rectangle, then the characters with no offset. Option bit 256 means
        /// no rectangle, and bit 512 means 8-bit Windows-1252 characters instead of UTF-16.
        /// </summary>
        private void EmfSmallTextOut(byte[] data)
        {
            int pos = 0;
            float fx = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float fy = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            PointF ff = CoorY(fx, fy);
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int options = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // graphics mode
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // exScale
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // eyScale
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;
            PointF p1 = PointF.Empty;
            PointF p2 = PointF.Empty;
            // Without bit 256 a rectangle is present. It clips the text and is filled with the
            // background color when all edges are non-zero.
            if ((options & 256) == 0)
            {
                left = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                top = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                right = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                bottom = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                p1 = CoorY(left, top);
                p2 = CoorY(right, bottom);
            }

            // 8-bit text uses one byte per character and UTF-16 text uses two, so 5 UTF-16
            // characters take 10 bytes.
            int charSize = 1;
            if ((options & 512) == 0)
            {
                charSize = 2;
            }
            byte[] st = new byte[length * charSize];
            // Copies exactly length × charSize bytes after the fixed fields. No zero terminator is
            // looked for.
            Array.Copy(data, pos, st, 0, st.Length);
            string txt = "";
            if ((options & 512) == 512)
            {
                txt = System.Text.Encoding.GetEncoding("windows-1252").GetString(st);
            }
            else
            {
                txt = System.Text.Encoding.Unicode.GetString(st);
            }

            if ((options & 256) == 0)
            {
                PDFPath clipPath = new PDFPath();
                clipPath.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
                Canvas.SetClipRegion(clipPath);
            }
            // Orientation falls back to 0 when no font has been selected yet.
            double orientation = (textObj != null) ? textObj.Orientation : 0;
            if (((options & 256) == 0) || (backgroundMode == EmfPlusBackgroundMode.Opaque))
            {
                if ((left != 0) && (top != 0) && (right != 0) && (bottom != 0))
                {
                    PDFBrush brush = new PDFBrush(backGround);
                    Canvas.DrawRectangle(brush, p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y, orientation);
                }
            }

            PDFBrush textBrush = new PDFBrush(TextColor);
            Canvas.DrawText(txt, textObj, null, textBrush, ff.X, ff.Y, orientation, textAlign);
            if ((options & 256) == 0)
            {
                Canvas.ResetClipRegion();
            }
        }

        /// <summary>
        /// Starts a new path, discarding any unfinished one. Shape records now add to it instead of
        /// drawing.
        /// </summary>
        private void EmfBeginPath()
        {
            path = new PDFPath();
        }

        /// <summary>
        /// Closes the current subpath, and is ignored when no path is open.
        /// </summary>
        private void EmfCloseFigure()
        {
            if (path != null)
                path.CloseSubpath();
        }

        /// <summary>
        /// The path stays open after this record. The next stroke, fill, stroke-and-fill or
        /// clip-path record uses it.
        /// </summary>
        private void EmfEndPath()
        {

        }

        /// <summary>
        /// Draws the path with the current pen, then clears it so later shapes draw directly again.
        /// </summary>
        private void EmfStrokePath()
        {
            if (path != null)
            {
                PDFPen pen = GetPDFPen();
                Canvas.DrawPath(pen, path);
                path = null;
            }
        }

        /// <summary>
        /// Fills the path with the current brush, then clears it.
        /// </summary>
        private void EmfFillPath()
        {
            if (path != null)
            {
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawPath(brush, path);
                path = null;
            }
        }

        /// <summary>
        /// Strokes and fills the path in one call, then clears it.
        /// </summary>
        private void EmfStrokeAndFillPath()
        {
            if (path != null)
            {
                PDFPen pen = GetPDFPen();
                PDFBrush brush = GetPDFBrush();
                Canvas.DrawPath(pen, brush, path);
                path = null;
            }
        }

        /// <summary>
        /// Makes the path the canvas clip region and clears it. A later clip record replaces the
        /// clip.
        /// </summary>
        private void EmfSelectClipPath()
        {
            if (path != null)
            {
                Canvas.SetClipRegion(path);
                path = null;
            }
        }

        /// <summary>
        /// Only the canvas graphics state is pushed. Pen, brush, fonts, colors and the
        /// window/viewport values stay as they are across SaveDC and RestoreDC.
        /// </summary>
        private void EmfSaveDC()
        {
            Canvas.SaveGraphicState();
        }

        /// <summary>
        /// Pops the canvas state pushed by the matching SaveDC.
        /// </summary>
        private void EmfRestoreDC()
        {
            Canvas.RestoreGraphicState();
        }

        /// <summary>
        /// Selects an object by index. With the high bit set, the low 31 bits name a stock object.
        /// Otherwise the EMFPens entry's type decides whether it replaces pen, brush or textObj,
        /// and a stored stock marker selects the null pen or brush.
        /// </summary>
        private void EmfSelectObject(byte[] data)
        {
            int index = BitConverter.ToInt32(data, 0);

            // For example, 0x80000005 is passed on as stock object 5.
            if ((index & 0x80000000) == 0x80000000)
            {
                EmfPlusStockObject stockObject = (EmfPlusStockObject)(index & 0x7fffffff);
                SetPresetBrush(stockObject);
                return;
            }

            // A missing or deleted slot yields null, which matches none of the checks below and
            // changes nothing.
            object po = EMFPens[index.ToString(CultureInfo.InvariantCulture)];
            if (po is EmfPlusStockObject)
            {
                SetPresetBrush((EmfPlusStockObject)po);
                return;
            }
            if (po is PDFPen)
            {
                pen = (PDFPen)po;
            }
            if (po is PDFBrush)
            {
                brush = (PDFBrush)po;
            }
            if (po is PDFFontBase)
            {
                textObj = (PDFFontBase)po;
            }
        }

        /// <summary>
        /// Stock objects are never removed. Other slots are set to null, so a later select of that
        /// index changes nothing.
        /// </summary>
        private void EmfDeleteObject(byte[] data)
        {
            int index = BitConverter.ToInt32(data, 0);

            if ((index & 0x80000000) == 0x80000000)
            {
                return;
            }
            EMFPens[index.ToString(CultureInfo.InvariantCulture)] = null;
        }

        /// <summary>
        /// Every window/viewport record stores its values and calls ApplyTransform, which rebuilds
        /// the matrix from all four values, so their order in the file does not matter.
        /// </summary>
        private void EmfSetViewportOrgEx(byte[] data)
        {
            ViewPortOrg.X = (float)BitConverter.ToInt32(data, 0);
            ViewPortOrg.Y = (float)BitConverter.ToInt32(data, 4);
            ApplyTransform();
        }

        private void EmfSetWindowOrgEx(byte[] data)
        {
            WindowOrg.X = (float)BitConverter.ToInt32(data, 0);
            WindowOrg.Y = (float)BitConverter.ToInt32(data, 4);
            ApplyTransform();
        }

        /// <summary>
        /// A zero extent here makes ApplyTransform divide by zero and produce an infinite or NaN
        /// scale.
        /// </summary>
        private void EmfSetWindowExtEx(byte[] data)
        {
            WindowExt.Width = BitConverter.ToInt32(data, 0);
            WindowExt.Height = BitConverter.ToInt32(data, 4);
            ApplyTransform();
        }

        private void EmfSetViewportExtEx(byte[] data)
        {
            ViewPortExt.Width = BitConverter.ToInt32(data, 0);
            ViewPortExt.Height = BitConverter.ToInt32(data, 4);
            ApplyTransform();
        }

        /// <summary>
        /// Multiplies the window extent by num / denom on each axis: extent 1000 with 1/2 gives
        /// 500.
        /// </summary>
        private void EmfScaleWindowExtEx(byte[] data)
        {
            float xnum = BitConverter.ToInt32(data, 0);
            float xdenom = BitConverter.ToInt32(data, 4);
            float ynum = BitConverter.ToInt32(data, 8);
            float ydenom = BitConverter.ToInt32(data, 12);
            // A zero denominator makes the float result infinite, and the next mapping uses it.
            WindowExt.Width = WindowExt.Width * xnum / xdenom;
            WindowExt.Height = WindowExt.Height * ynum / ydenom;
            ApplyTransform();
        }

        /// <summary>
        /// Same scaling as EmfScaleWindowExtEx, applied to the viewport extent.
        /// </summary>
        private void EmfScaleViewportExtEx(byte[] data)
        {
            float xnum = BitConverter.ToInt32(data, 0);
            float xdenom = BitConverter.ToInt32(data, 4);
            float ynum = BitConverter.ToInt32(data, 8);
            float ydenom = BitConverter.ToInt32(data, 12);
            ViewPortExt.Width = ViewPortExt.Width * xnum / xdenom;
            ViewPortExt.Height = ViewPortExt.Height * ynum / ydenom;
            ApplyTransform();
        }

        /// <summary>
        /// Reads six floats and the mode at offset 24. If ApplyTransform's matrix is on the DC, the
        /// saved world transform is restored first, so the change combines with the world transform
        /// rather than the window/viewport matrix. The result is then read back into xform.
        /// </summary>
        private void EmfModifyWorldTransform(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            XFORM xf = new XFORM();
            xf.eM11 = br.ReadSingle();
            xf.eM12 = br.ReadSingle();
            xf.eM21 = br.ReadSingle();
            xf.eM22 = br.ReadSingle();
            xf.eDx = br.ReadSingle();
            xf.eDy = br.ReadSingle();
            br.Close();

            // Clearing matrixSet makes the next ApplyTransform save the new world transform before
            // overwriting it.
            if (matrixSet)
            {
                SetWorldTransform(hdc, xform);
                matrixSet = false;
            }
            // The mode comes right after the six floats, at byte 24.
            MWT mode = (MWT)BitConverter.ToInt32(data, 24);
            ModifyWorldTransform(hdc, xf, mode);
            GetWorldTransform(hdc, xform);
        }

        /// <summary>
        /// Sets the DC world transform straight from the record's six floats. matrixSet and xform
        /// are left unchanged.
        /// </summary>
        private void EmfSetWorldTransform(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            XFORM xf = new XFORM();
            xf.eM11 = br.ReadSingle();
            xf.eM12 = br.ReadSingle();
            xf.eM21 = br.ReadSingle();
            xf.eM22 = br.ReadSingle();
            xf.eDx = br.ReadSingle();
            xf.eDy = br.ReadSingle();
            SetWorldTransform(hdc, xf);
            br.Close();
        }

        /// <summary>
        /// Reads the destination position at offset 16, the source rectangle, the bitmap-info and
        /// pixel offsets and sizes, usage, raster operation, and finally the destination extent.
        /// The bitmap is converted with psConvertPixels and drawn scaled to that extent, or the
        /// area is filled with the current brush when an offset is zero.
        /// </summary>
        private void EmfStretchDIBits(byte[] data)
        {
            int pos = 16;
            int fx = BitConverter.ToInt32(data, pos);
            pos += 4;
            int fy = BitConverter.ToInt32(data, pos);
            pos += 4;
            PointF p = CoorY(fx, fy);

            // xSrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // ySrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // cxSrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // cySrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // offBmiSrc
            int offBitInfo = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // cbBmiSrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // offBitsSrc
            int offPixels = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // cbBitsSrc
            int cbPixels = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // iUsageSrc
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // dwRop
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // The destination extent comes last in the fixed fields, and its sign is dropped.
            int cxSizeSS = Math.Abs(BitConverter.ToInt32(data, pos));
            pos = pos + 4;
            int cySizeSS = Math.Abs(BitConverter.ToInt32(data, pos));
            pos = pos + 4;
            PointF cxySizeSS = SizeY(cxSizeSS, cySizeSS);
            // Both offsets must be non-zero before the embedded bitmap is read.
            if (offBitInfo != 0 && offPixels != 0)
            {
                // The bitmap header sits 8 bytes before the stored offset, matching EmfBitBlt.
                pos = offBitInfo - 8;
                // biSize
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int biWidth = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int biHeight = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biPlanes
                BitConverter.ToInt16(data, pos);
                pos = pos + 2;
                int biBitCount = (int)BitConverter.ToInt16(data, pos);
                pos = pos + 2;
                // biCompression
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biSizeImage
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biXPelsPerMeter
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biYPelsPerMeter
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biClrUsed
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // biClrImportant
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                byte[] palette = null;
                if (biBitCount == 8)
                {
                    palette = new byte[1024];
                    Array.Copy(data, pos, palette, 0, palette.Length);
                }
                byte[] pixels = new byte[cbPixels];
                Array.Copy(data, offPixels - 8, pixels, 0, cbPixels);
                pixels = psConvertPixels(biWidth, biHeight, biBitCount, pixels, palette);
                if (pixels != null)
                {
                    PDFRawImage rImage = new PDFRawImage(pixels);
                    rImage.Width = biWidth;
                    rImage.Height = biHeight;
                    rImage.BitsPerComponent = 8;
                    rImage.ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
                    Canvas.DrawImage(rImage, p.X, p.Y, cxySizeSS.X, cxySizeSS.Y);
                    return;
                }
            }
            else
            {
                Canvas.DrawRectangle(GetPDFBrush(), p.X, p.Y, cxySizeSS.X, cxySizeSS.Y);
            }
            
        }

        #endregion
        #region EmfPlusRecords
        /// <summary>
        /// Reads one EMF+ coordinate, a 4-byte float or a 16-bit integer as isFloat selects, and
        /// moves pos past it. The value is scaled by 72 / resolution: 96 at resolution 96 gives 72,
        /// and after the header sets 72 the value is unchanged.
        /// </summary>
        private float ReadEmfPlusValue(byte[] data, ref int pos, bool isFloat, float resolution)
        {
            float value;
            if (isFloat)
            {
                value = BitConverter.ToSingle(data, pos) * 72f / resolution;
                pos = pos + 4;
            }
            else
            {
                // The 16-bit value times 72 is an integer product, then divided by the float
                // resolution.
                value = BitConverter.ToInt16(data, pos) * 72 / resolution;
                pos = pos + 2;
            }
            return value;
        }

        /// <summary>
        /// With flag 0x8000, data starts with an inline color in blue, green, red, alpha order, and
        /// alpha 0 gives null. Otherwise data starts with a brush slot looked up in objects, giving
        /// null when missing or not a brush. Callers skip these 4 bytes themselves.
        /// </summary>
        private PDFBrush ReadEmfPlusBrush(int flags, byte[] data)
        {
            PDFBrush fillBrush = null;
            // Flag 0x8000 selects the inline color over the slot lookup.
            if ((flags & 0x8000) == 0x8000)
            {
                byte B = data[0];
                byte G = data[1];
                byte R = data[2];
                byte A = data[3];
                if (A != 0)
                {
                    fillBrush = new PDFBrush(new PDFRgbColor(R, G, B));
                }
            }
            else
            {
                // The slot is looked up by its number as an invariant-culture string, the same key
                // EmfPlusObject uses.
                int brushIndex = BitConverter.ToInt32(data, 0);
                fillBrush = objects[brushIndex.ToString(CultureInfo.InvariantCulture)] as PDFBrush;
            }
            return fillBrush;
        }

        /// <summary>
        /// Sets both divisors to 72, so every EMF+ value read afterwards keeps its size. The
        /// header's own fields are not read.
        /// </summary>
        private void EmfPlusHeader(int flags, byte[] data)
        {
            horizontalRes = 72;
            verticalRes = 72;
        }

        /// <summary>
        /// Defines an EMF+ object. The low byte of the flags is the slot, and bits 0xF00 pick the
        /// kind. For example, flags 0x0203 define a pen in slot 3.
        /// </summary>
        private void EmfPlusObject(int flags, byte[] data)
        {
            // Casting to byte keeps the low 8 bits, so slots range over 0 to 255.
            int index = (byte)flags;
            objects[index.ToString(CultureInfo.InvariantCulture)] = null;
            // The slot is cleared before parsing, so an unsupported kind or a parse error leaves
            // null, which later draw records get as a null pen, brush or path.
            int type = flags & 0xF00;
            if (type == 0x100)
            {
                EmfPlusCreateBrush(index, data);
            }
            if (type == 0x200)
            {
                EmfPlusCreatePen(index, data);
            }
            if (type == 0x300)
            {
                EmfPlusCreatePath(index, data, 0);
            }
            if (type == 0x400)
            {
                EmfPlusCreateRegion(index, data);
            }
            if (type == 0x500)
            {
                EmfPlusCreateImage(index, data);
            }
            if (type == 0x600)
            {
                EmfPlusCreateFont(index, data);
            }
            if (type == 0x700)
            {
                EmfPlusCreateStringFormat(index, data);
            }
            if (type == 0x800)
            {
                EmfPlusCreateImageAttributes(index, data);
            }
        }

        /// <summary>
        /// Type 0 is a solid color at offset 8, skipped when alpha is 0. Type 1 is a hatch whose
        /// style maps to five PDFHatchType values, with any other style becoming Cross. Other types
        /// store nothing, leaving the slot null.
        /// </summary>
        private void EmfPlusCreateBrush(int index, byte[] data)
        {
            int type = BitConverter.ToInt32(data, 4);
            // Inline bytes run blue, green, red, alpha, so red is at offset 10.
            if (type == 0)
            {
                byte B = data[8];
                byte G = data[9];
                byte R = data[10];
                byte A = data[11];
                if (A != 0)
                {
                    PDFBrush solid = new PDFBrush(new PDFRgbColor(R, G, B));
                    objects[index.ToString(CultureInfo.InvariantCulture)] = solid;
                }
            }
            if (type == 1)
            {
                HatchStyle hs = (HatchStyle)BitConverter.ToInt32(data, 8);
                // Colors are stored blue first, so bytes 14, 13 and 12 are red, green and blue.
                // The background color follows at bytes 18, 17 and 16.
                PDFRgbColor foreColor = new PDFRgbColor(data[14], data[13], data[12]);
                PDFRgbColor backColor = new PDFRgbColor(data[18], data[17], data[16]);
                // Cross is the fallback for every hatch style not matched below.
                PDFHatchType hatchEnum = PDFHatchType.Cross;
                if (hs == HatchStyle.BackwardDiagonal)
                {
                    hatchEnum = PDFHatchType.BackwardDiagonal;
                }
                if (hs == HatchStyle.ForwardDiagonal)
                {
                    hatchEnum = PDFHatchType.ForwardDiagonal;
                }
                if (hs == HatchStyle.DiagonalCross)
                {
                    hatchEnum = PDFHatchType.DiagonalCross;
                }
                if (hs == HatchStyle.Horizontal)
                {
                    hatchEnum = PDFHatchType.Horizontal;
                }
                if (hs == HatchStyle.Vertical)
                {
                    hatchEnum = PDFHatchType.Vertical;
                }
                PDFHatchBrush hatch = new PDFHatchBrush(hatchEnum);
                hatch.HatchForeColor = foreColor;
                hatch.HatchBackColor = backColor;
                objects[index.ToString(CultureInfo.InvariantCulture)] = hatch;
            }
        }

        /// <summary>
        /// Parses a pen: its width is scaled by 72 / horizontalRes, then each optional field
        /// flagged in dataFlags is skipped or read in a fixed order. Dash style and a custom dash
        /// array are kept. After the optional fields, 4 bytes are skipped and the brush type is
        /// read, and only a solid, non-transparent color makes a PDFPen.
        /// </summary>
        private void EmfPlusCreatePen(int index, byte[] data)
        {
            int pos = 0;
            // version
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // type
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int dataFlags = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // unit
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // Width 1.5 at horizontalRes 72 stays 1.5, and at 96 it becomes 1.125.
            float width = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;

            // Each optional field is passed over by its byte size only when its bit is set. The
            // order of these checks must match the record, because every later offset depends on
            // the ones before.
            if ((dataFlags & 1) == 1)
            {
                pos = pos + 24;
            }
            if ((dataFlags & 2) == 2)
            {
                pos = pos + 4;
            }
            if ((dataFlags & 4) == 4)
            {
                pos = pos + 4;
            }
            if ((dataFlags & 8) == 8)
            {
                pos = pos + 4;
            }
            if ((dataFlags & 16) == 16)
            {
                pos = pos + 4;
            }

            PDFDashStyle DS = PDFDashStyle.Solid;
            // Dash styles are compared one by one, and unmatched values keep Solid.
            if ((dataFlags & 32) == 32)
            {
                DashStyle dashStyle = (DashStyle)BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                if (dashStyle == DashStyle.Custom)
                {
                    DS = PDFDashStyle.Custom;
                }
                if (dashStyle == DashStyle.Dash)
                {
                    DS = PDFDashStyle.Dash;
                }
                if (dashStyle == DashStyle.DashDot)
                {
                    DS = PDFDashStyle.DashDot;
                }
                if (dashStyle == DashStyle.DashDotDot)
                {
                    DS = PDFDashStyle.DashDotDot;
                }
                if (dashStyle == DashStyle.Dot)
                {
                    DS = PDFDashStyle.Dot;
                }
                if (dashStyle == DashStyle.Solid)
                {
                    DS = PDFDashStyle.Solid;
                }
            }
            if ((dataFlags & 64) == 64)
            {
                pos = pos + 4;
            }
            if ((dataFlags & 128) == 128)
            {
                pos = pos + 4;
            }

            double[] DP = null;
            // A dash array sets the style to Custom. Floats [3, 1] become the pattern {3, 1} as
            // doubles.
            if ((dataFlags & 256) == 256)
            {
                int dLength = BitConverter.ToInt32(data, pos);
                DP = new double[dLength];
                pos = pos + 4;
                for (int i = 0; i < dLength; i++)
                {
                    DP[i] = BitConverter.ToSingle(data, pos);
                    pos = pos + 4;
                }
                DS = PDFDashStyle.Custom;
            }

            if ((dataFlags & 512) == 512)
            {
                pos = pos + 4;
            }

            // The compound array is a count followed by that many 4-byte values, all skipped.
            if ((dataFlags & 1024) == 1024)
            {
                int compoundCount = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                pos = pos + compoundCount * 4;
            }

            // Custom caps are a byte length followed by that many bytes, all skipped.
            if ((dataFlags & 2048) == 2048)
            {
                int startCap = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                pos = pos + startCap;
            }

            if ((dataFlags & 4096) == 4096)
            {
                int endCap = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                pos = pos + endCap;
            }
            // 4 bytes are skipped before the brush type. Brush type 0 is followed by an inline
            // color in blue-first order.
            pos = pos + 4;
            int brushKind = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // Other brush types, or alpha 0, create no pen, and the slot stays null.
            if (brushKind == 0)
            {
                byte B = data[pos];
                byte G = data[pos + 1];
                byte R = data[pos + 2];
                byte A = data[pos + 3];
                if (A != 0)
                {
                    PDFPen pen = new PDFPen(new PDFRgbColor(R, G, B), width);
                    pen.DashStyle = DS;
                    pen.DashPattern = DP;
                    objects[index.ToString(CultureInfo.InvariantCulture)] = pen;
                }
            }
        }

        /// <summary>
        /// Reads a point count, flags, the points (scaled like all EMF+ values), then one type byte
        /// per point, and builds a PDFPath. pos lets EmfPlusCreateRegion parse a path nested inside
        /// a region record. Types 0 and 1 move and draw lines, 3 and 131 collect Bezier points, and
        /// 129 and 131 close the subpath.
        /// </summary>
        private void EmfPlusCreatePath(int index, byte[] data, int pos)
        {
            // version
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int pointCount = BitConverter.ToInt32(data, pos);
            PDFPoint[] points = new PDFPoint[pointCount];
            byte[] types = new byte[pointCount];
            pos = pos + 4;
            int flags = BitConverter.ToInt32(data, pos);
            // Flag 0x4000 clear means 4-byte floats, and set means 16-bit integers.
            bool isFloat = (flags & 0x4000) == 0;
            pos = pos + 4;

            int i;
            // All coordinates come first, then the type bytes start right after the last point.
            for (i = 0; i < pointCount; i++)
            {
                points[i] = new PDFPoint();
                points[i].X = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                points[i].Y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            }
            // One type byte per point, in point order.
            for (i = 0; i < pointCount; i++)
            {
                types[i] = data[pos];
                pos++;
            }
            
            // Bezier points wait in points3 and are flushed as one PolyBezierTo. Types [0, 3, 3,
            // 3] give MoveTo(p0) and then PolyBezierTo(p1, p2, p3).
            var points3 = new ArrayList();
            var newPath = new PDFPath();
            for (int p = 0; p < pointCount; p++)
            {
                // 131 also flushes the collected Bezier points and closes the subpath.
                if (types[p] == 3 || types[p] == 131)
                {
                    points3.Add(points[p]);
                    if (types[p] == 131)
                    {
                        newPath.PolyBezierTo((PDFPoint[])points3.ToArray(typeof(PDFPoint)));
                        points3.Clear();
                        newPath.CloseSubpath();
                    }
                }
                else
                {
                    // Any non-Bezier type first flushes pending Bezier points, so a curve is
                    // finished before the next move or line.
                    if (points3.Count > 0)
                    {
                        newPath.PolyBezierTo((PDFPoint[])points3.ToArray(typeof(PDFPoint)));
                        points3.Clear();
                    }
                    if (types[p] == 0)
                    {
                        newPath.MoveTo(points[p].X, points[p].Y);
                    }
                    if (types[p] == 1)
                    {
                        newPath.LineTo(points[p].X, points[p].Y);
                    }
                    if (types[p] == 129)
                    {
                        newPath.CloseSubpath();
                    }
                }
            }
            // Bezier points still pending at the end are flushed here.
            if (points3.Count > 0)
            {
                newPath.PolyBezierTo((PDFPoint[])points3.ToArray(typeof(PDFPoint)));
                points3.Clear();
            }
            objects[index.ToString(CultureInfo.InvariantCulture)] = newPath;
        }

        /// <summary>
        /// Handles a region made of one node. A rectangle node becomes a PDFPath rectangle, a path
        /// node is parsed by EmfPlusCreatePath from the current offset, and node type 0x10000003
        /// stores null, which EmfPlusSetClipPath turns into a clip reset.
        /// </summary>
        private void EmfPlusCreateRegion(int index, byte[] data)
        {
            int pos = 0;
            // version
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int nodeCount = BitConverter.ToInt32(data, pos) / 2;
            int[] nodes = new int[nodeCount];
            pos = pos + 4;
            for (int i = 0; i < nodeCount; i++)
            {
                nodes[i] = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
            }
            int nodeType = BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            // The four floats of the rectangle node follow right after the node type.
            if (nodeType == 0x10000000)
            {
                float x = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
                pos = pos + 4;
                float y = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
                pos = pos + 4;
                float width = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
                pos = pos + 4;
                float height = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
                pos = pos + 4;

                PDFPath regionPath = new PDFPath();
                regionPath.Rectangle(x, y, width, height);
                objects[index.ToString(CultureInfo.InvariantCulture)] = regionPath;
            }
            // The path's byte length is skipped and EmfPlusCreatePath reads from the next byte,
            // storing its path in the same slot.
            if (nodeType == 0x10000001)
            {
                // path length
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                EmfPlusCreatePath(index, data, pos);
            }
            // Stores null in the slot, so a clip using this region resets the clip.
            if (nodeType == 0x10000003)
            {
                objects[index.ToString(CultureInfo.InvariantCulture)] = null;
            }
        }

        /// <summary>
        /// Type 1 is a bitmap. Pixel format 0 means the rest of data is an encoded image for
        /// Image.FromStream, and any other format means raw pixels with the given stride. Type 2 is
        /// a metafile loaded with Image.FromStream and rasterised into a Bitmap. The result is
        /// stored as a PDFImage.
        /// </summary>
        private void EmfPlusCreateImage(int index, byte[] data)
        {
            int pos = 0;
            // version
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int imageType = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // The bitmap header gives width, height, stride, pixel format and a skipped type
            // field, each 4 bytes.
            if (imageType == 1)
            {
                int width = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int height = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int stride = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int pixelFormat = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // bitmap data type
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;

                Bitmap bmp = null;
                // Format 0 sends all remaining bytes to Image.FromStream. The stream is not closed
                // here, and the decoded Bitmap reads from it.
                if (pixelFormat == 0)
                {
                    MemoryStream ms = new MemoryStream();
                    ms.Write(data, pos, data.Length - pos);
                    ms.Position = 0;
                    bmp = (Bitmap)System.Drawing.Image.FromStream(ms);
                }
                else
                {
                    PixelFormat format = (PixelFormat)pixelFormat;
                    int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(format);
                    // Raw pixels must fit. One row of width × bits / 8 bytes (rounded up) cannot
                    // exceed the stride, and stride × height cannot exceed the bytes left. Width
                    // 10 at 24 bits needs (240 + 7) / 8 = 30 ≤ stride, and stride 32 with height 5
                    // needs 160 bytes. A failed check throws, and the slot stays null.
                    if (width <= 0 || height <= 0 || stride <= 0 || bitsPerPixel <= 0
                        || ((long)width * bitsPerPixel + 7) / 8 > stride
                        || (long)stride * height > data.Length - pos)
                    {
                        throw new ArgumentException("Bitmap dimensions do not match the image data.");
                    }
                    // A Bitmap built on scan0 uses that memory instead of its own, so new
                    // Bitmap(raw) makes an owned copy before the block is freed in finally.
                    IntPtr scan0 = Marshal.AllocHGlobal(data.Length - pos);
                    try
                    {
                        Marshal.Copy(data, pos, scan0, data.Length - pos);
                        using (Bitmap raw = new Bitmap(width, height, stride, format, scan0))
                        {
                            bmp = new Bitmap(raw);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(scan0);
                    }
                }
                PDFImage image = new PDFImage(bmp);
                objects[index.ToString(CultureInfo.InvariantCulture)] = image;
            }
            // Type 2 skips the metafile type and reads a byte size for the embedded image.
            if (imageType == 2)
            {
                // metafile type
                BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                int size = BitConverter.ToInt32(data, pos);
                pos = pos + 4;
                // The stream covers exactly size bytes from pos, and the Bitmap copy rasterises
                // the loaded image.
                MemoryStream ms = new MemoryStream(data, pos, size);
                Bitmap bmp = new Bitmap(System.Drawing.Image.FromStream(ms));
                PDFImage image = new PDFImage(bmp);
                objects[index.ToString(CultureInfo.InvariantCulture)] = image;
            }
        }

        private void EmfPlusCreateImageAttributes(int index, byte[] data)
        {
            // version
            BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Reads size, unit, style and a UTF-16 family name of fLen characters. A new family/style
        /// pair builds and caches a TrueTypeFont, and a repeat clones the cached one at the new
        /// size. The font goes into objects for DrawString.
        /// </summary>
        private void EmfPlusCreateFont(int index, byte[] data)
        {
            int pos = 0;
            // version
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float emSize = (BitConverter.ToSingle(data, pos));
            pos = pos + 4;
            System.Drawing.GraphicsUnit sizeUnit = (GraphicsUnit)BitConverter.ToInt32(data, pos);
            if (sizeUnit == System.Drawing.GraphicsUnit.Point)
            {
                // Point sizes are multiplied by 96 / 72, so 12 becomes 16. The unit is passed
                // unchanged to the System.Drawing font below.
                emSize = emSize * 96 / 72;
            }
            pos = pos + 4;
            FontStyle fontStyle = (FontStyle)BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // reserved
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int fLen = BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            string fName = System.Text.Encoding.Unicode.GetString(data, pos, fLen * 2);
            TrueTypeFont f = null;
            string key = "";
            // The key is the name plus style suffixes. Arial with bold and italic becomes
            // "ArialBoldItalic", and strike-out is not part of it.
            if ((fontStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                key = key + "Bold";
            }
            if ((fontStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                key = key + "Italic";
            }
            if ((fontStyle & FontStyle.Underline) == FontStyle.Underline)
            {
                key = key + "Underline";
            }
            // Only the first font of a family/style pair is built from System.Drawing. The cached
            // instance keeps the size it was first built with.
            if (fonts[fName + key] == null)
            {
                System.Drawing.Font font = new System.Drawing.Font(fName, emSize, fontStyle, sizeUnit);
                f = new TrueTypeFont(font, true, useUnicodeFonts);
                fonts[fName + key] = f;
            }
            else
            {
                TrueTypeFont tf = fonts[fName + key] as TrueTypeFont;
                // A repeat request gets a clone at the new size, leaving the cached font
                // unchanged.
                f = new TrueTypeFont(tf, emSize);
            }

            objects[index.ToString(CultureInfo.InvariantCulture)] = f;
        }

        /// <summary>
        /// Keeps only the format flags and the two alignments in a System.Drawing StringFormat.
        /// EmfPlusDrawString turns those alignments into a PDFTextAlign.
        /// </summary>
        private void EmfPlusCreateStringFormat(int index, byte[] data)
        {
            int pos = 0;
            BitConverter.ToInt32(data, pos); // version
            pos = pos + 4;
            StringFormatFlags flags = (StringFormatFlags)BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            BitConverter.ToInt32(data, pos); // language
            pos = pos + 4;
            StringAlignment align = (StringAlignment)BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            StringAlignment lAlign = (StringAlignment)BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            StringFormat format = new StringFormat();
            format.FormatFlags = flags;
            format.Alignment = align;
            format.LineAlignment = lAlign;
            objects[index.ToString(CultureInfo.InvariantCulture)] = format;
        }

        /// <summary>
        /// Uses the slot in the low flag byte. A null slot resets the clip, a PDFPath becomes the
        /// clip, and other object kinds change nothing. Errors from SetClipRegion are ignored, so
        /// the previous clip stays.
        /// </summary>
        private void EmfPlusSetClipPath(int flags, byte[] data)
        {
            int index = (byte)flags;
            object clip = objects[index.ToString(CultureInfo.InvariantCulture)];
            // A null slot covers an empty region, a region that failed to parse, and a
            // never-defined slot.
            if (clip == null)
            {
                Canvas.ResetClipRegion();
                return;
            }
            PDFPath clipPath = clip as PDFPath;
            if (clipPath != null)
            {
                // A failing clip is swallowed here, so it does not reach CallbackData's console
                // log.
                try
                {
                    Canvas.SetClipRegion(clipPath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Four floats scaled by the EMF+ divisors form the new clip rectangle. Errors from
        /// SetClipRegion are ignored.
        /// </summary>
        private void EmfPlusSetClipRect(int flags, byte[] data)
        {
            int pos = 0;
            float x = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float y = BitConverter.ToSingle(data, pos) * 72f / verticalRes;
            pos = pos + 4;
            float width = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float height = BitConverter.ToSingle(data, pos) * 72f / verticalRes;
            pos = pos + 4;
            PDFPath clipPath = new PDFPath();
            clipPath.Rectangle(x, y, width, height);
            try
            {
                Canvas.SetClipRegion(clipPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes any clip set by the EMF+ clip records.
        /// </summary>
        private void EmfPlusResetClip(int flags, byte[] data)
        {
            Canvas.ResetClipRegion();
        }

        /// <summary>
        /// The four matrix elements are used as they are, and only the offsets are scaled by 72 /
        /// horizontalRes. The canvas matrix is replaced, not combined.
        /// </summary>
        private void EmfPlusSetWorldTransform(int flags, byte[] data)
        {
            int pos = 0;
            float m11 = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float m12 = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float m21 = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float m22 = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            // Both offsets use horizontalRes. That gives the same factor as verticalRes once the
            // header has set both to 72.
            float dx = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float dy = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            Canvas.SetMatrix(m11, m12, m21, m22, dx, dy);
        }

        /// <summary>
        /// Scales the offsets by the EMF+ divisor and translates the canvas.
        /// </summary>
        private void EmfPlusTranslateWorldTransform(int flags, byte[] data)
        {
            int pos = 0;
            float x = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float y = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            Canvas.Translate(x, y);
        }

        /// <summary>
        /// Scale factors are ratios, so they are passed without the 72 / res conversion.
        /// </summary>
        private void EmfPlusScaleWorldTransform(int flags, byte[] data)
        {
            int pos = 0;
            float x = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float y = BitConverter.ToSingle(data, pos);
            Canvas.Scale(x, y);
        }

        /// <summary>
        /// The record angle is negated before rotating the canvas, so an angle of 30 rotates the
        /// canvas by −30.
        /// </summary>
        private void EmfPlusRotateWorldTransform(int flags, byte[] data)
        {
            int pos = 0;
            float angle = BitConverter.ToSingle(data, pos);
            Canvas.Rotate(-angle);
        }

        /// <summary>
        /// Resets the canvas matrix and drops every EMF+ transform set so far.
        /// </summary>
        private void EmfPlusResetWorldTransform(int flags, byte[] data)
        {
            Canvas.ResetMatrix();
        }

        /// <summary>
        /// Reads destination and source rectangles as scaled floats and maps source onto
        /// destination. It translates by dest minus source with the y part negated, then scales by
        /// the size ratios. Dest (10, 20, 200, 100) with source (0, 0, 100, 100) gives a
        /// translation of (10, −20) and a scale of (2, 1).
        /// </summary>
        private void EmfPlusBeginContainer(int flags, byte[] data)
        {
            int pos = 0;
            float destX = ReadEmfPlusValue(data, ref pos, true, horizontalRes);
            float destY = ReadEmfPlusValue(data, ref pos, true, verticalRes);
            float destWidth = ReadEmfPlusValue(data, ref pos, true, horizontalRes);
            float destHeight = ReadEmfPlusValue(data, ref pos, true, verticalRes);
            float srcX = ReadEmfPlusValue(data, ref pos, true, horizontalRes);
            float srcY = ReadEmfPlusValue(data, ref pos, true, verticalRes);
            float srcWidth = ReadEmfPlusValue(data, ref pos, true, horizontalRes);
            float srcHeight = ReadEmfPlusValue(data, ref pos, true, verticalRes);

            // A zero source width or height makes the scale infinite.
            Canvas.Translate(destX - srcX, -(destY - srcY));
            Canvas.Scale(destWidth / srcWidth, destHeight / srcHeight);
        }

        /// <summary>
        /// Resets the canvas matrix, which undoes the container's translate and scale together with
        /// any earlier transform.
        /// </summary>
        private void EmfPlusEndContainer(int flags, byte[] data)
        {
            Canvas.ResetMatrix();
        }

        /// <summary>
        /// The pen is the object in the slot named by the low flag byte. The point count is at
        /// offset 0 and the points follow, read as floats or 16-bit integers.
        /// </summary>
        private void EmfPlusDrawLines(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            int count = BitConverter.ToInt32(data, 0);
            PointF[] pts = new PointF[count];
            int pos = 4;
            for (int i = 0; i < count; i++)
            {
                pts[i].X = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                pts[i].Y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            }
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            Canvas.DrawLines(pen, pts);
        }

        /// <summary>
        /// Start and sweep angles are used as read. Only the bounding rectangle is scaled.
        /// </summary>
        private void EmfPlusDrawArc(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            int pos = 0;
            float start = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float sweep = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            Canvas.DrawArc(pen, x, y, width, height, start, sweep);
        }

        /// <summary>
        /// Same layout as EmfPlusDrawLines, drawn as a Bezier chain with the slot's pen.
        /// </summary>
        private void EmfPlusDrawBeziers(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            int pos = 0;
            int count = BitConverter.ToInt32(data, pos);
            PointF[] points = new PointF[count];
            pos = pos + 4;
            for (int i = 0; i < count; i++)
            {
                points[i].X = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                points[i].Y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            }
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            Canvas.DrawPolyBezier(pen, points);
        }

        /// <summary>
        /// Four coordinates form the ellipse's bounding rectangle, drawn with the slot's pen.
        /// </summary>
        private void EmfPlusDrawEllipse(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            int pos = 0;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            Canvas.DrawEllipse(pen, x, y, width, height);
        }

        /// <summary>
        /// The brush comes from the first 4 bytes, as an inline color or a slot, so coordinates
        /// start at offset 4.
        /// </summary>
        private void EmfPlusFillEllipse(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int pos = 4;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            Canvas.DrawEllipse(brush, x, y, width, height);
        }

        /// <summary>
        /// The path slot is in the flags and the pen slot in the first 4 bytes. Either lookup gives
        /// null if the slot holds another kind of object.
        /// </summary>
        private void EmfPlusDrawPath(int flags, byte[] data)
        {
            int pathIndex = (byte)flags;
            int penIndex = BitConverter.ToInt32(data, 0);
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            PDFPath polyFill = objects[pathIndex.ToString(CultureInfo.InvariantCulture)] as PDFPath;
            Canvas.DrawPath(pen, polyFill);
        }

        /// <summary>
        /// The path slot is in the flags, and the brush field fills the first 4 bytes.
        /// </summary>
        private void EmfPlusFillPath(int flags, byte[] data)
        {
            int pathIndex = (byte)flags;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            PDFPath polyFill = objects[pathIndex.ToString(CultureInfo.InvariantCulture)] as PDFPath;
            Canvas.DrawPath(brush, polyFill);
        }

        /// <summary>
        /// Draws the pie outline only, with a null brush argument.
        /// </summary>
        private void EmfPlusDrawPie(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            int pos = 0;
            float start = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float sweep = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            Canvas.DrawPie(pen, null, x, y, width, height, start, sweep);
        }

        /// <summary>
        /// Fills the pie only, with a null pen argument. The angles follow the 4-byte brush field.
        /// </summary>
        private void EmfPlusFillPie(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int pos = 4;
            float start = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float sweep = BitConverter.ToSingle(data, pos);
            pos = pos + 4;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            Canvas.DrawPie(null, brush, x, y, width, height, start, sweep);
        }

        /// <summary>
        /// Also looks up a pen in the slot named by the low flag byte, so the polygon is outlined
        /// when that slot holds a pen.
        /// </summary>
        private void EmfPlusFillPolygon(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int penIndex = (byte)flags;
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            int pos = 4;
            int count = BitConverter.ToInt32(data, pos);
            PointF[] points = new PointF[count];
            pos = pos + 4;
            for (int i = 0; i < count; i++)
            {
                points[i].X = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                points[i].Y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            }
            Canvas.DrawPolygon(pen, brush, points);
        }

        /// <summary>
        /// The count at offset 0 is followed by that many rectangles, each drawn separately with
        /// the slot's pen.
        /// </summary>
        private void EmfPlusDrawRects(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            int penIndex = (byte)flags;
            PDFPen pen = objects[penIndex.ToString(CultureInfo.InvariantCulture)] as PDFPen;
            int pos = 0;
            int count = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            for (int i = 0; i < count; i++)
            {
                float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
                float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
                Canvas.DrawRectangle(pen, x, y, width, height);
            }
        }

        /// <summary>
        /// The count follows the 4-byte brush field, and each rectangle is filled separately.
        /// </summary>
        private void EmfPlusFillRects(int flags, byte[] data)
        {
            bool isFloat = (flags & 0x4000) == 0;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int count = BitConverter.ToInt32(data, 4);
            int pos = 8;
            for (int i = 0; i < count; i++)
            {
                float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
                float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
                float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
                Canvas.DrawRectangle(brush, x, y, width, height);
            }
        }

        /// <summary>
        /// After the brush field come the string-format slot (−1 for none), the character count, a
        /// layout rectangle of four floats, then UTF-16 text. The format's horizontal and vertical
        /// alignment choose one of nine PDFTextAlign values.
        /// </summary>
        private void EmfPlusDrawString(int flags, byte[] data)
        {
            int fontIndex = (byte)flags;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int pos = 4;
            PDFTextAlign align = PDFTextAlign.TopLeft;
            int formatIndex = BitConverter.ToInt32(data, pos);
            // −1 or a slot without a StringFormat keeps TopLeft.
            if (formatIndex != -1)
            {
                StringFormat format = objects[formatIndex.ToString(CultureInfo.InvariantCulture)] as StringFormat;
                if (format != null)
                {
                    if (format.Alignment == StringAlignment.Near && format.LineAlignment == StringAlignment.Near)
                    {
                        align = PDFTextAlign.TopLeft;
                    }
                    if (format.Alignment == StringAlignment.Center && format.LineAlignment == StringAlignment.Near)
                    {
                        align = PDFTextAlign.TopCenter;
                    }
                    if (format.Alignment == StringAlignment.Far && format.LineAlignment == StringAlignment.Near)
                    {
                        align = PDFTextAlign.TopRight;
                    }
                    if (format.Alignment == StringAlignment.Near && format.LineAlignment == StringAlignment.Center)
                    {
                        align = PDFTextAlign.MiddleLeft;
                    }
                    if (format.Alignment == StringAlignment.Center && format.LineAlignment == StringAlignment.Center)
                    {
                        align = PDFTextAlign.MiddleCenter;
                    }
                    if (format.Alignment == StringAlignment.Far && format.LineAlignment == StringAlignment.Center)
                    {
                        align = PDFTextAlign.MiddleRight;
                    }
                    if (format.Alignment == StringAlignment.Near && format.LineAlignment == StringAlignment.Far)
                    {
                        align = PDFTextAlign.BottomLeft;
                    }
                    if (format.Alignment == StringAlignment.Center && format.LineAlignment == StringAlignment.Far)
                    {
                        align = PDFTextAlign.BottomCenter;
                    }
                    if (format.Alignment == StringAlignment.Far && format.LineAlignment == StringAlignment.Far)
                    {
                        align = PDFTextAlign.BottomRight;
                    }
                }
            }
            // Skips the format slot and reads the character count.
            pos = pos + 4;
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            float x = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float y = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float width = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float height = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            string text = System.Text.Encoding.Unicode.GetString(data, pos, length * 2);
            PDFFontBase textFont = objects[fontIndex.ToString(CultureInfo.InvariantCulture)] as PDFFontBase;
            // An empty rectangle draws the text at its corner point. Otherwise the text is laid
            // out inside the rectangle as a text box.
            if (width == 0 && height == 0)
            {
                Canvas.DrawText(text, textFont, null, brush, x, y, 0, align);
                return;
            }
            // Only the alignment is passed into the text box options.
            PDFTextFormatOptions options = new PDFTextFormatOptions();
            options.Align = align;
            Canvas.DrawTextBox(text, textFont, null, brush, x, y, width, height, options);
        }

        /// <summary>
        /// Text comes before the position. Only the first glyph position is read, and the whole
        /// string is drawn from it with bottom-left alignment.
        /// </summary>
        private void EmfPlusDrawDriverString(int flags, byte[] data)
        {
            int fontIndex = (byte)flags;
            PDFBrush brush = ReadEmfPlusBrush(flags, data);
            int pos = 4;
            // driver string options
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // matrix present
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            int length = BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // length UTF-16 characters take length × 2 bytes, and pos moves past them to the
            // position floats.
            string text = System.Text.Encoding.Unicode.GetString(data, pos, length * 2);
            pos = pos + length * 2;
            float x = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            float y = BitConverter.ToSingle(data, pos) * 72f / horizontalRes;
            pos = pos + 4;
            // The font is used only if the slot holds a PDFFont, and null otherwise.
            PDFFont driverFont = objects[fontIndex.ToString(CultureInfo.InvariantCulture)] as PDFFont;
            Canvas.DrawText(text, driverFont, null, brush, x, y, 0, PDFTextAlign.BottomLeft);
        }

        /// <summary>
        /// Skips the attributes id, source unit and 16-byte source rectangle, then draws the slot's
        /// image into the destination rectangle. Nothing is drawn if the slot holds no image.
        /// </summary>
        private void EmfPlusDrawImage(int flags, byte[] data)
        {
            int imgIndex = (byte)flags;
            bool isFloat = (flags & 0x4000) == 0;
            int pos = 0;
            // image attributes id
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // source unit
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // source rectangle
            pos = pos + 16;
            float x = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float width = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float height = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);

            // A slot with no image, such as after a failed image definition, gives null and the
            // draw is skipped.
            PDFImage myImage = objects[imgIndex.ToString(CultureInfo.InvariantCulture)] as PDFImage;
            if (myImage != null)
            {
                Canvas.DrawImage(myImage, x, y, width, height);
            }
        }

        /// <summary>
        /// Reduces the three destination points to their bounding box and draws the image there. A
        /// rotated or sheared placement therefore becomes axis-aligned.
        /// </summary>
        private void EmfPlusDrawImagePoints(int flags, byte[] data)
        {
            int imgIndex = (byte)flags;
            bool isFloat = (flags & 0x4000) == 0;
            int pos = 0;
            // image attributes id
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // source unit
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;
            // source rectangle
            pos = pos + 16;
            // point count
            BitConverter.ToInt32(data, pos);
            pos = pos + 4;

            float x1 = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y1 = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float x2 = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y2 = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);
            float x3 = ReadEmfPlusValue(data, ref pos, isFloat, horizontalRes);
            float y3 = ReadEmfPlusValue(data, ref pos, isFloat, verticalRes);

            // For example, (0, 0), (100, 0) and (0, 50) give left 0, top 0, width 100 and height
            // 50.
            float left = Math.Min(x1, Math.Min(x2, x3));
            float top = Math.Min(y1, Math.Min(y2, y3));
            float right = Math.Max(x1, Math.Max(x2, x3));
            float bottom = Math.Max(y1, Math.Max(y2, y3));

            PDFImage myImage = objects[imgIndex.ToString(CultureInfo.InvariantCulture)] as PDFImage;
            if (myImage != null)
            {
                // Drawn only when the slot holds a PDFImage.
                Canvas.DrawImage(myImage, left, top, right - left, bottom - top);
            }
        }
        #endregion
    }
}
