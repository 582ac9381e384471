/*
 * Turns a raster image, taken from a file path, a stream or an in-memory image, into a PDF image
 * XObject and writes it to the output. WriteObject loads a Bitmap from the first source that is
 * set and picks the target colour space from the document. It then either re-saves 24-bit JPEG
 * data as DCT, or hands the pixels to EncodeImage, which emits raw colour samples and deflates
 * them, or CCITT-encodes monochrome bitmaps. EncodeImage may also create a colour-key mask from
 * the first transparent pixel it meets, and WriteObject reads that shared mask field afterwards
 * when building the dictionary. IsSameImage compares a candidate source and frame against this
 * object's own.
 */
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal class PDFImageXObject : PDFObject
{
    private PDFDocument document;
    /// <summary>
    /// Either set by the caller or created inside EncodeImage when a transparent pixel or palette
    /// entry is found and no mask exists yet; WriteObject turns it into the /Mask entry.
    /// </summary>
    private PDFBaseImageMask imageMask;
    private string fileName;
    private Stream sourceStream;
    private System.Drawing.Image sourceImage;
    private bool invertColors;
    private long quality;
    /// <summary>
    /// Zero-based frame index; zero leaves the bitmap's default frame in place, while other values
    /// are looked up across the image's frame dimensions in WriteObject.
    /// </summary>
    private int activeFrame;
    /// <summary>
    /// Width divided by height of the last bitmap written, refreshed each time WriteObject runs.
    /// </summary>
    private float aspectRatio;
    private string resourceName;
    /// <summary>
    /// When true, the image is written as a stencil with /ImageMask true instead of a colour space,
    /// and WriteObject accepts only a 1-bit indexed bitmap.
    /// </summary>
    private bool isImageMask;

    public PDFImageXObject(PDFDocument document, string fileName, Stream stream, System.Drawing.Image image)
    {
        this.document = document;
        this.fileName = fileName;
        this.sourceStream = stream;
        this.sourceImage = image;
        base.objectID = -1L;
        this.resourceName = PDFObject.GenerateResourceName();
        this.isImageMask = false;
    }

    public PDFDocument Document
    {
        get { return this.document; }
        set { this.document = value; }
    }

    internal string ResourceName
    {
        get { return this.resourceName; }
    }

    public PDFBaseImageMask Mask
    {
        get { return this.imageMask; }
        set { this.imageMask = value; }
    }

    public string FileName
    {
        get { return this.fileName; }
        set { this.fileName = value; }
    }

    public Stream SourceStream
    {
        get { return this.sourceStream; }
        set { this.sourceStream = value; }
    }

    public System.Drawing.Image SourceImage
    {
        get { return this.sourceImage; }
        set { this.sourceImage = value; }
    }

    internal bool InvertColors
    {
        get { return this.invertColors; }
        set { this.invertColors = value; }
    }

    public long Quality
    {
        get { return this.quality; }
        // Values are clamped into 1 to 100, so 0 becomes 1 and 150 becomes 100.
        set
        {
            this.quality = value;
            if (this.quality < 1L)
            {
                this.quality = 1L;
            }
            if (this.quality > 100L)
            {
                this.quality = 100L;
            }
        }
    }

    public int ActiveFrame
    {
        get { return this.activeFrame; }
        set { this.activeFrame = value; }
    }

    public float AspectRatio
    {
        get { return this.aspectRatio; }
        set { this.aspectRatio = value; }
    }

    internal bool IsImageMask
    {
        get { return this.isImageMask; }
        set { this.isImageMask = value; }
    }

    /// <summary>
    /// Reads the locked pixel buffer and writes one sample set per pixel in the colour space passed
    /// in: three bytes for RGB, four for CMYK, or one averaged byte for grey. The ref arguments
    /// carry dictionary values back to WriteObject. decodeArray is overwritten per pixel to match
    /// the colour space. The 1-bit branch also replaces the filter, bit depth, colour space and
    /// decode parameters. Only 32-bit ARGB, 24-bit RGB, and 8-, 4- and 1-bit indexed formats have
    /// branches; WriteObject converts any other format to 32-bit ARGB first.
    /// </summary>
    private MemoryStream EncodeImage(Bitmap image, ref string filter, ref int bitsPerComponent, ref string colorSpace, ref string decodeArray, ref string decodeParms)
    {
        MemoryStream stream = new MemoryStream();
        Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
        // The bitmap stays locked until UnlockBits on either return path, and the raw pointer is
        // only read inside that window.
        BitmapData imageData = image.LockBits(rect, ImageLockMode.ReadWrite, image.PixelFormat);
        // Rows can be padded past their pixel bytes, so each row is addressed from Scan0 plus the
        // row index times this stride rather than by continuing from the previous row's last
        // pixel.
        int imageStride = (imageData.Stride < 0) ? -imageData.Stride : imageData.Stride;
        IntPtr scan0 = imageData.Scan0;
        unsafe
        {
            byte* imagePtr = (byte*) scan0.ToPointer();
            if (image.PixelFormat == PixelFormat.Format32bppArgb)
            {
                PDFColor color;
                int i = 0;
                while (i < image.Height)
                {
                    ArgbPixel* pixel = (ArgbPixel*) (imagePtr + (i * imageStride));
                    int j = 0;
                    while (j < image.Width)
                    {
                        // Only the first fully transparent pixel creates a mask, and only when
                        // none was supplied. Its colour becomes both ends of a colour-key range,
                        // so every pixel of that exact colour is keyed out, not just transparent
                        // ones. The alpha channel itself is never written.
                        if ((pixel->Alpha == 0) && (this.imageMask == null))
                        {
                            color = new PDFColor(pixel->Red, pixel->Magenta, pixel->Blue);
                            this.imageMask = new PDFColorImageMask(color, color);
                        }
                        if (colorSpace == "/DeviceRGB")
                        {
                            stream.WriteByte(pixel->Red);
                            stream.WriteByte(pixel->Magenta);
                            stream.WriteByte(pixel->Blue);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceCMYK")
                        {
                            byte cyan = 0;
                            byte magenta = 0;
                            byte yellow = 0;
                            byte black = 0;
                            this.RgbToCmyk(pixel->Red, pixel->Magenta, pixel->Blue, ref cyan, ref magenta, ref yellow, ref black);
                            stream.WriteByte(cyan);
                            stream.WriteByte(magenta);
                            stream.WriteByte(yellow);
                            stream.WriteByte(black);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceGray")
                        {
                            // Grey is the truncated mean of the three channels: (10, 20, 31) gives
                            // 61 / 3 = 20.
                            stream.WriteByte((byte) (((pixel->Red + pixel->Magenta) + pixel->Blue) / 3));
                            decodeArray = "[0.0 1.0]";
                        }
                        pixel++;
                        j++;
                    }
                    i++;
                }
            }
            if (image.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int row = 0; row < image.Height; row++)
                {
                    // Three-byte pixels carry no alpha, so this branch never creates a mask.
                    RgbPixel* rgbPixel = (RgbPixel*) (imagePtr + (row * imageStride));
                    for (int column = 0; column < image.Width; column++)
                    {
                        if (colorSpace == "/DeviceRGB")
                        {
                            stream.WriteByte(rgbPixel->Red);
                            stream.WriteByte(rgbPixel->Green);
                            stream.WriteByte(rgbPixel->Blue);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceCMYK")
                        {
                            byte cyan = 0;
                            byte magenta = 0;
                            byte yellow = 0;
                            byte black = 0;
                            this.RgbToCmyk(rgbPixel->Red, rgbPixel->Green, rgbPixel->Blue, ref cyan, ref magenta, ref yellow, ref black);
                            stream.WriteByte(cyan);
                            stream.WriteByte(magenta);
                            stream.WriteByte(yellow);
                            stream.WriteByte(black);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceGray")
                        {
                            stream.WriteByte((byte) (((rgbPixel->Red + rgbPixel->Green) + rgbPixel->Blue) / 3));
                            decodeArray = "[0.0 1.0]";
                        }
                        rgbPixel++;
                    }
                }
            }
            if (image.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = image.Palette;
                for (int row = 0; row < rect.Height; row++)
                {
                    byte* rowPtr = imagePtr + (row * imageStride);
                    for (int column = 0; column < rect.Width; column++)
                    {
                        // Each byte is one palette index. An index beyond the palette falls back
                        // to white, or to the start colour of an existing colour mask, which makes
                        // such pixels match the mask's key. A transparent palette entry creates
                        // the mask the same way the 32-bit branch does.
                        int index = rowPtr[0];
                        Color white = Color.White;
                        if (index < palette.Entries.Length)
                        {
                            white = palette.Entries[index];
                            if ((white.A == 0) && (this.imageMask == null))
                            {
                                PDFColor color2 = new PDFColor(white);
                                this.imageMask = new PDFColorImageMask(color2, color2);
                            }
                        }
                        else if ((this.imageMask != null) && (this.imageMask is PDFColorImageMask))
                        {
                            PDFColorImageMask colorMask = (PDFColorImageMask) this.imageMask;
                            white = Color.FromArgb((int) colorMask.StartColor.R, (int) colorMask.StartColor.G, (int) colorMask.StartColor.B);
                        }
                        if (colorSpace == "/DeviceRGB")
                        {
                            stream.WriteByte(white.R);
                            stream.WriteByte(white.G);
                            stream.WriteByte(white.B);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceCMYK")
                        {
                            byte cyan = 0;
                            byte magenta = 0;
                            byte yellow = 0;
                            byte black = 0;
                            this.RgbToCmyk(white.R, white.G, white.B, ref cyan, ref magenta, ref yellow, ref black);
                            stream.WriteByte(cyan);
                            stream.WriteByte(magenta);
                            stream.WriteByte(yellow);
                            stream.WriteByte(black);
                            decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0 0.0 1.0]";
                        }
                        if (colorSpace == "/DeviceGray")
                        {
                            stream.WriteByte((byte) (((white.R + white.G) + white.B) / 3));
                            decodeArray = "[0.0 1.0]";
                        }
                        rowPtr++;
                    }
                }
            }
            if (image.PixelFormat == PixelFormat.Format4bppIndexed)
            {
                ColorPalette palette2 = image.Palette;
                for (int row = 0; row < rect.Height; row++)
                {
                    byte* rowPtr = imagePtr + (row * imageStride);
                    // Each byte holds two pixels, high nibble first, so the column advances by two
                    // and rowPtr by one byte. On an odd width the last byte contributes only its
                    // high nibble: width 5 reads bytes at columns 0, 2 and 4 and takes one pixel
                    // from the third.
                    for (int column = 0; column < rect.Width; column += 2)
                    {
                        int pixelsInByte = ((column + 1) == rect.Width) ? 1 : 2;
                        for (int nibble = 0; nibble < pixelsInByte; nibble++)
                        {
                            int key = (nibble == 0) ? ((rowPtr[0] >> 4) & 15) : (rowPtr[0] & 15);
                            Color color4 = Color.White;
                            // Palette lookup, the white fallback and the mask handling follow the
                            // 8-bit branch.
                            if (key < palette2.Entries.Length)
                            {
                                color4 = palette2.Entries[key];
                                if ((color4.A == 0) && (this.imageMask == null))
                                {
                                    PDFColor color3 = new PDFColor(color4);
                                    this.imageMask = new PDFColorImageMask(color3, color3);
                                }
                            }
                            else if ((this.imageMask != null) && (this.imageMask is PDFColorImageMask))
                            {
                                PDFColorImageMask colorMask = (PDFColorImageMask) this.imageMask;
                                color4 = Color.FromArgb((int) colorMask.StartColor.R, (int) colorMask.StartColor.G, (int) colorMask.StartColor.B);
                            }
                            if (colorSpace == "/DeviceRGB")
                            {
                                stream.WriteByte(color4.R);
                                stream.WriteByte(color4.G);
                                stream.WriteByte(color4.B);
                                decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
                            }
                            if (colorSpace == "/DeviceCMYK")
                            {
                                byte cyan = 0;
                                byte magenta = 0;
                                byte yellow = 0;
                                byte black = 0;
                                this.RgbToCmyk(color4.R, color4.G, color4.B, ref cyan, ref magenta, ref yellow, ref black);
                                stream.WriteByte(cyan);
                                stream.WriteByte(magenta);
                                stream.WriteByte(yellow);
                                stream.WriteByte(black);
                                decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0 0.0 1.0]";
                            }
                            if (colorSpace == "/DeviceGray")
                            {
                                stream.WriteByte((byte) (((color4.R + color4.G) + color4.B) / 3));
                                decodeArray = "[0.0 1.0]";
                            }
                        }
                        rowPtr++;
                    }
                }
            }
            if (image.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                ColorPalette palette3 = image.Palette;
                // Alpha is masked off by 0xffffff, so palette entry 0 counts as black whenever its
                // RGB is zero; any other entry 0 flips the decode array.
                bool blackIsZero = (palette3.Entries[0].ToArgb() & 0xffffff) == 0;
                decodeArray = blackIsZero ? "[0.0 1.0]" : "[1.0 0.0]";
                bitsPerComponent = 1;
                colorSpace = "/DeviceGray";
                // Rows are packed to whole bytes: width 10 gives 1 + 1 = 2 bytes per row. The copy
                // below takes exactly that many bytes per row, dropping the stride padding, so
                // data holds tightly packed rows for the encoder.
                int bytesPerRow = (image.Width / 8) + ((image.Width % 8) == 0 ? 0 : 1);
                byte[] data = new byte[bytesPerRow * image.Height];
                int index = 0;
                for (int row = 0; row < image.Height; row++)
                {
                    byte* rowPtr = imagePtr + (row * imageStride);
                    for (int column = 0; column < image.Width; column += 8)
                    {
                        data[index] = rowPtr[0];
                        rowPtr++;
                        index++;
                    }
                }
                // CCITT output is written as it is and the method returns here, so this path is
                // never deflated; Columns and Rows in the decode parameters repeat the size given
                // to the encoder.
                byte[] encodedData = CcittFaxEncoder.Encode(data, image.Width, image.Height);
                stream.Write(encodedData, 0, encodedData.Length);
                filter = "/CCITTFaxDecode";
                decodeParms = "<</K -1 /Columns " + image.Width.ToString() + " /Rows " + image.Height.ToString() + " /BlackIs1 true>>";
                image.UnlockBits(imageData);
                imageData = null;
                imagePtr = null;
                return stream;
            }
            // For every other format, the raw samples gathered in stream are compressed with
            // Deflate into a fresh stream to match the /FlateDecode filter set by WriteObject. If
            // no branch matched, the deflater receives no bytes.
            image.UnlockBits(imageData);
            imageData = null;
            imagePtr = null;
            MemoryStream outputStream = new MemoryStream();
            DeflateOutputStream deflateStream = new DeflateOutputStream(outputStream, new Deflater());
            deflateStream.Write(stream.ToArray(), 0, (int) stream.Length);
            deflateStream.Flush();
            deflateStream.Finish();
            outputStream.Seek(0L, SeekOrigin.Begin);
            return outputStream;
        }
    }

    /// <summary>
    /// C, M and Y start as 255 minus each channel, and K is their minimum. The remaining C, M and Y
    /// are then rescaled into the non-black range and truncated. For (200, 100, 50): C, M, Y = 55,
    /// 155, 205 and K = 55; then C = 0, M = 100 / 200 * 255 = 127.5, giving 127, and Y = 150 / 200
    /// * 255 = 191.25, giving 191.
    /// </summary>
    private void RgbToCmyk(byte red, byte green, byte blue, ref byte cyan, ref byte magenta, ref byte yellow, ref byte black)
    {
        cyan = (byte) (255 - red);
        magenta = (byte) (255 - green);
        yellow = (byte) (255 - blue);
        black = Math.Min(cyan, magenta);
        black = Math.Min(black, yellow);
        // For pure black, K is 255 and the divisor would be 0, so C, M and Y are set to 0.
        if (black == 255)
        {
            cyan = 0;
            magenta = 0;
            yellow = 0;
            return;
        }
        cyan = (byte) ((((float) (cyan - black)) / ((float) (255 - black))) * 255f);
        magenta = (byte) ((((float) (magenta - black)) / ((float) (255 - black))) * 255f);
        yellow = (byte) ((((float) (yellow - black)) / ((float) (255 - black))) * 255f);
    }

    /// <summary>
    /// A match needs one equal source and an equal frame index. The file name is checked first and
    /// must be non-blank. Otherwise the stream, then the image, are compared by reference, each
    /// only when non-null. Two different Stream objects with identical content therefore do not
    /// match, and neither does the same file with frame 1 against frame 0.
    /// </summary>
    internal bool IsSameImage(string fileName, Stream stream, System.Drawing.Image image, int activeFrame)
    {
        bool isSame = false;
        if ((this.fileName == fileName) && (fileName.Trim() != ""))
        {
            isSame = true;
        }
        else if ((this.sourceStream == stream) && (stream != null))
        {
            isSame = true;
        }
        else if ((this.sourceImage == image) && (image != null))
        {
            isSame = true;
        }
        if (isSame && (this.activeFrame != activeFrame))
        {
            isSame = false;
        }
        return isSame;
    }

    /// <summary>
    /// Emits the whole indirect object: header dictionary, stream body, then endstream and endobj.
    /// The document's colour space sets the starting colour space and decode array, and EncodeImage
    /// may overwrite both. The loaded bitmap is disposed at the end, and aspectRatio is refreshed
    /// from its size.
    /// </summary>
    internal override void WriteObject(Stream outputStream, ref int objID)
    {
        base.WriteObject(outputStream, ref objID);
        string colorSpace = "/DeviceRGB";
        string decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
        if (this.document.ColorSpace == ColorSpace.CMYK)
        {
            colorSpace = "/DeviceCMYK";
            if (this.InvertColors)
            {
                // With InvertColors set, each CMYK component is decoded from 1 down to 0, so
                // readers draw the complement of the stored values.
                decodeArray = "[1.0 0.0 1.0 0.0 1.0 0.0 1.0 0.0]";
            }
            else
            {
                decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0 0.0 1.0]";
            }
        }
        if (this.document.ColorSpace == ColorSpace.Grayscale)
        {
            colorSpace = "/DeviceGray";
            decodeArray = "[0.0 1.0]";
        }
        Bitmap image = null;
        // Sources are tried in a fixed order: a non-blank file name wins over a stream, and a
        // stream over an in-memory image. The in-memory image is copied into a new Bitmap, so the
        // Dispose at the end acts on the copy.
        if (this.fileName.Trim() != "")
        {
            if (!new FileInfo(this.fileName).Exists)
            {
                throw new Exception("File '" + this.fileName + "' does not exist.");
            }
            image = new Bitmap(this.fileName);
        }
        else if (this.sourceStream != null)
        {
            image = new Bitmap(this.sourceStream);
        }
        else if (this.sourceImage != null)
        {
            image = new Bitmap(this.sourceImage);
        }
        else
        {
            throw new PDFException("Invalid image source.");
        }
        // Stencil output needs one-bit samples, and only the 1-bit branch of EncodeImage produces
        // them.
        if (this.isImageMask && (image.PixelFormat != PixelFormat.Format1bppIndexed))
        {
            throw new PDFException("Invalid image used as mask. Only monochrome images are allowed to be used as image masks.");
        }
        MemoryStream stream = new MemoryStream();
        // DCTDecode stays for the JPEG branch, which sets no filter; the other branch switches to
        // FlateDecode before encoding.
        string filter = "/DCTDecode";
        string decodeParms = "";
        int bitsPerComponent = 8;
        // JPEG sources in 24-bit RGB are re-saved as JPEG (DCTDecode) instead of deflated. The
        // colour space is forced back to RGB even for grey or CMYK documents, because the JPEG data holds
        // three channels.
        if (image.RawFormat.Equals(ImageFormat.Jpeg) && (image.PixelFormat == PixelFormat.Format24bppRgb))
        {
            // The JPEG branch writes three channels, so the colour space is forced back to RGB
            // even for grey or CMYK documents.
            image.Save(stream, ImageFormat.Jpeg);
            if (colorSpace != "/DeviceRGB")
            {
                colorSpace = "/DeviceRGB";
                decodeArray = "[0.0 1.0 0.0 1.0 0.0 1.0]";
            }
        }
        else
        {
            System.Guid[] frameDimensionsList = image.FrameDimensionsList;
            FrameDimension dimension = null;
            // A frame is chosen only when ActiveFrame is non-zero. The dimensions are tried in
            // order, and the first one with enough frames is used. If none has that many, frame 0
            // of the first dimension is selected: a three-page TIFF with ActiveFrame 5 writes page
            // 0.
            if ((frameDimensionsList != null) && (this.ActiveFrame != 0))
            {
                bool frameSelected = false;
                for (int i = 0; i < frameDimensionsList.Length; i++)
                {
                    dimension = new FrameDimension(frameDimensionsList[i]);
                    if (this.ActiveFrame < image.GetFrameCount(dimension))
                    {
                        image.SelectActiveFrame(dimension, this.ActiveFrame);
                        frameSelected = true;
                        break;
                    }
                }
                if (!frameSelected)
                {
                    dimension = new FrameDimension(frameDimensionsList[0]);
                    image.SelectActiveFrame(dimension, 0);
                }
            }
            // Any pixel format without an EncodeImage branch, such as a 16-bit one, is cloned into
            // 32-bit ARGB and the original bitmap is disposed.
            if ((image.PixelFormat != PixelFormat.Format32bppArgb) && (image.PixelFormat != PixelFormat.Format24bppRgb) && (image.PixelFormat != PixelFormat.Format8bppIndexed) && (image.PixelFormat != PixelFormat.Format4bppIndexed) && (image.PixelFormat != PixelFormat.Format1bppIndexed))
            {
                Bitmap converted = image.Clone(new Rectangle(0, 0, image.Width, image.Height), PixelFormat.Format32bppArgb);
                image.Dispose();
                image = converted;
            }
            filter = "/FlateDecode";
            stream = this.EncodeImage(image, ref filter, ref bitsPerComponent, ref colorSpace, ref decodeArray, ref decodeParms);
        }
        // A 400 by 300 image gives 1.3333.
        this.aspectRatio = ((float) image.Width) / ((float) image.Height);
        StringBuilder builder = new StringBuilder(0x40);
        // /Length is the encoded stream's size. When encryption is on, the buffer written below is
        // encrypted in place and keeps the same byte count.
        string[] headerParts = new string[] { this.GetObjectNumber().ToString(), " 0 obj\n<</Type /XObject\n/Subtype /Image\n/Width ", image.Width.ToString(), "\n/Height ", image.Height.ToString(), "\n/Filter ", filter, "\n/BitsPerComponent ", bitsPerComponent.ToString(), "\n/Length ", stream.Length.ToString(), "\n/Decode ", decodeArray, "\n" };
        builder.AppendFormat(string.Concat(headerParts));
        // A colour mask is written as start and end pairs per component in the final colour space.
        // RGB channels are written as stored. Grey and CMYK components are scaled from 0..1 to
        // 0..255 and rounded to even, so a grey of 0.5 gives 127.5, which becomes 128. An image
        // mask instead references the mask image's object number.
        if (this.imageMask != null)
        {
            string maskValue = "";
            if (this.imageMask is PDFColorImageMask)
            {
                PDFColorImageMask colorMask = (PDFColorImageMask) this.imageMask;
                if (colorSpace == "/DeviceRGB")
                {
                    maskValue = string.Format("[{0} {1} {2} {3} {4} {5}]", new object[] { colorMask.StartColor.R, colorMask.EndColor.R, colorMask.StartColor.G, colorMask.EndColor.G, colorMask.StartColor.B, colorMask.EndColor.B });
                }
                if (colorSpace == "/DeviceGray")
                {
                    maskValue = string.Format("[{0} {1}]", (int) Math.Round(colorMask.StartColor.Gray * 255f), (int) Math.Round(colorMask.EndColor.Gray * 255f));
                }
                if (colorSpace == "/DeviceCMYK")
                {
                    maskValue = string.Format("[{0} {1} {2} {3} {4} {5} {6} {7}]", new object[] { (int) Math.Round(colorMask.StartColor.C * 255f), (int) Math.Round(colorMask.EndColor.C * 255f), (int) Math.Round(colorMask.StartColor.M * 255f), (int) Math.Round(colorMask.EndColor.M * 255f), (int) Math.Round(colorMask.StartColor.Y * 255f), (int) Math.Round(colorMask.EndColor.Y * 255f), (int) Math.Round(colorMask.StartColor.K * 255f), (int) Math.Round(colorMask.EndColor.K * 255f) });
                }
            }
            if (this.imageMask is PDFImageMask)
            {
                PDFImageMask maskImage = (PDFImageMask) this.imageMask;
                maskValue = maskImage.GetMaskImage().GetObjectNumber().ToString() + " 0 R";
            }
            builder.AppendFormat("/Mask {0}\n", maskValue);
        }
        // A stencil carries /ImageMask true in place of /ColorSpace; the two are never written
        // together here.
        if (this.isImageMask)
        {
            builder.Append("/ImageMask true\n");
        }
        else
        {
            builder.AppendFormat("/ColorSpace {0}\n", colorSpace);
        }
        // Only the CCITT path sets decodeParms, so only 1-bit images get this entry.
        if (decodeParms != "")
        {
            builder.AppendFormat("/DecodeParms {0}\n", decodeParms);
        }
        builder.Append(">>\nstream\n");
        base.writeStringToStream(outputStream, builder.ToString());
        // With a security manager, the stream body is encrypted under a key derived from this
        // object's number and generation 0. The dictionary written above stays plain, because PDF
        // encrypts only strings and stream data.
        if (this.document.SecurityManager != null)
        {
            byte[] buffer = stream.ToArray();
            byte[] objectKey = this.document.SecurityManager.GetObjectKey((int) base.objectID, 0);
            this.document.SecurityManager.InitializeKey(objectKey, 0, objectKey.Length);
            this.document.SecurityManager.Encrypt(buffer, 0, buffer.Length, buffer);
            outputStream.Write(buffer, 0, buffer.Length);
        }
        else
        {
            stream.WriteTo(outputStream);
        }
        base.writeStringToStream(outputStream, "\nendstream\nendobj\n");
        image.Dispose();
    }
}
