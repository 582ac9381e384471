/*
 * Turns a PDF image object (a stream plus its dictionary) into a System.Drawing bitmap. GetBitmap
 * reads the image dictionary and runs its filters in order. JBIG2, JPEG 2000, JPEG (DCT) and CCITT
 * data go to image codecs; all other data ends up as raw samples that ConvertTo32Bit turns into
 * 32-bit BGRA bytes for the image's color space. Color key masks, soft masks and stencil masks
 * then write the alpha channel, either on those byte buffers or on 32-bit ARGB copies of codec
 * bitmaps, and JBIG2 or CCITT masks are decoded by nested instances. The MemoryStream behind JPEG
 * and CCITT results is kept in a field until Dispose.
 */
using System;
using System.Collections;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace PDF4NETLibrary.Images
{
    /// <summary>
    /// Wrapper for image objects. Encapsulates external image objects inside a 
    /// single type, providing a similar interface even when the decoding technologies differ.
    /// 
    /// This wrapper may be used to encapsulate concepts:
    /// - Bitmaps (.NET System.Drawing.Bitmap)
    /// - JBIG2
    /// - JPEG 2000
    /// - CCITT fax
    /// </summary>
    internal class PDF4NETBitmapImage : IDisposable
    {
        #region Fields

        /// <summary>
        /// Makes Dispose idempotent, so a second call does not touch imageStream again.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Holds the stream that a JPEG or CCITT bitmap was decoded from, so it stays open for the
        /// life of the returned bitmap; GDI+ images loaded with Image.FromStream need their stream
        /// kept open. Only Dispose closes it.
        /// </summary>
        private MemoryStream imageStream;

        /// <summary>
        /// Source image object: its Dictionary supplies /Width, /Height, /ColorSpace, /Filter,
        /// /Decode, masks and parameters, and its Stream supplies the encoded samples.
        /// </summary>
        private PDFCosObject imageObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes raw image data as a Cos object as input
        /// </summary>
        /// <param name="xObjectImage"></param>
        public PDF4NETBitmapImage(PDFCosObject xObjectImage)
        {
            // The constructor only stores the object; nothing is decoded until GetBitmap is
            // called, and each call decodes again from the stored object.
            this.imageObject = xObjectImage;
            this.disposed = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases the stream that backs the decoded image.
        /// </summary>
        public void Dispose()
        {
            // Closes only the stream held for JPEG and CCITT results and does not dispose any
            // bitmap that GetBitmap returned. Call it once the returned bitmap is no longer in
            // use, because a bitmap loaded from a stream can still read from that stream.
            if (this.disposed == false)
            {
                if (this.imageStream != null)
                {
                    this.imageStream.Close();
                    this.imageStream = null;
                }

                this.disposed = true;
            }
        }

        #region GetBitmap

        /// <summary>
        /// Gets the wrapped bitmap of the raw image data, give necessary filter hints
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetBitmap()
        {
            
            // An image mask defaults to 1 bit per component; every other image defaults to 8 when
            // /BitsPerComponent is absent.
            bool isImageMask = imageObject.Dictionary.GetValue("/ImageMask", false);
            int bitsPerComponent = imageObject.Dictionary.GetValue("/BitsPerComponent", (isImageMask ? 1 : 8));
            // colorSpace stays in use for the whole method: it picks the default Decode array, the
            // color key bounds and the DCT post-conversion.
            PDFColorSpace colorSpace = PDFColorSpace.CreateColorSpace(imageObject.Dictionary["/ColorSpace"]);
            // /Filter arrives as text and is either a single name or an array of names. It is
            // tokenized so that both cases become a list of filter names, which the loop below
            // applies in order.
            string filter = imageObject.Dictionary.GetValue("/Filter", "");
            byte[] filterBytes = System.Text.Encoding.ASCII.GetBytes(filter);

            GARSALIX.Components.PDF4NET.Cos.PDFTokenType filterType = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.GetTokenType(filterBytes);

            // filters holds one byte array per filter name, for example "/ASCII85Decode" then
            // "/DCTDecode" for an array, or the single name otherwise; an absent /Filter gives one
            // empty entry that matches no branch.
            ArrayList filters = null;
            if (filterType == GARSALIX.Components.PDF4NET.Cos.PDFTokenType.Array)
            {
                filters = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.UnpackArray(filterBytes);
            }
            else
            {
                filters = new ArrayList();
                filters.Add(System.Text.Encoding.ASCII.GetBytes(filter));
            }

            System.Drawing.Bitmap bitmap = null;
            // Missing /Width or /Height gives 0, which passes through to the CCITT decoder and to
            // the 32-bit buffer sizes unchanged.
            int paramWidth = imageObject.Dictionary.GetValue("/Width", 0);
            int paramHeight = imageObject.Dictionary.GetValue("/Height", 0);

         
            // Without an explicit /Decode, a default range of [0 1] per color component is built
            // from the color space type, so that decodeArr[0] is always available below.
            PDFArray decode = imageObject.Dictionary["/Decode"] as PDFArray;

            if (decode == null)
            {
                if (colorSpace != null)
                {
                    if (colorSpace.Type == PDFColorSpaceType.DeviceRGB ||
                        colorSpace.Type == PDFColorSpaceType.CalRGB ||
                        colorSpace.Type == PDFColorSpaceType.ICCBased ||
                        colorSpace.Type == PDFColorSpaceType.Lab)
                    {
                        // Three-component spaces (RGB, CalRGB, ICC-based and Lab) get three [0 1]
                        // pairs.
                        decode = new PDFArray(new double[] { 0, 1, 0, 1, 0, 1 });
                    }

                    if (colorSpace.Type == PDFColorSpaceType.DeviceCMYK)
                    {
                        decode = new PDFArray(new double[] { 0, 1, 0, 1, 0, 1, 0, 1 });
                    }

                    if (colorSpace.Type == PDFColorSpaceType.DeviceGray ||
                        colorSpace.Type == PDFColorSpaceType.CalGray)
                    {
                        // A new double[2] starts as {0, 0}; setting index 1 gives [0 1] for
                        // single-component gray spaces.
                        double[] array = new double[2];
                        array[1] = 1;
                        decode = new PDFArray(array);
                    }

                    // Separation, Indexed and DeviceN images also take a single [0 1] pair,
                    // because only the first entry is read afterwards.
                    if (colorSpace.Type == PDFColorSpaceType.Separation ||
                        colorSpace.Type == PDFColorSpaceType.Indexed ||
                        colorSpace.Type == PDFColorSpaceType.DeviceN)
                    {
                        double[] array = new double[2];
                        array[1] = 1;
                        decode = new PDFArray(array);
                    }
                }
                else
                {
                    // With no color space object, the same [0 1] default applies, which covers
                    // image masks that have no /ColorSpace.
                    double[] array = new double[2];
                    array[1] = 1;
                    decode = new PDFArray(array);
                }
            }

            double[] decodeArr = decode.ToDoubleArray();
            // A Decode array that starts with 1, such as [1 0], means inverted sample values. This
            // flag drives the bit inversion of raw 1-bit data, the JBIG2 output polarity and the
            // Separation inversion.
            bool isReverseI = (decodeArr[0] == 1);

            PDFColor c1 = null;
            PDFColor c2 = null;
            //Color key masking
            PDFArray colorKeyMask = imageObject.Dictionary["/Mask"] as PDFArray;
            // An array under /Mask is a color key mask of min/max pairs per component. It becomes
            // two colors, c1 holding the minimums and c2 the maximums, and pixels inside that box
            // become transparent.
            if (colorKeyMask != null)
            {
                // Largest sample value at the image depth, used to scale key values into 0..1; for
                // 8 bits per component (1 << 8) - 1 = 255, for 1 bit it is 1.
                double maxValue = (1 << bitsPerComponent) - 1;
                double[] v = colorKeyMask.ToDoubleArray();
                if (colorSpace.Type == PDFColorSpaceType.DeviceGray && v.Length == 2)
                {
                    c1 = new PDFGrayColor(v[0] / maxValue);                    
                    c2 = new PDFGrayColor(v[1] / maxValue);                    
                }
                if (colorSpace.Type == PDFColorSpaceType.DeviceRGB && v.Length == 6)
                {
                    // RGB keys are cast to bytes without scaling, so [250 255 250 255 250 255]
                    // gives c1 = (250,250,250) and c2 = (255,255,255); even entries are minimums
                    // and odd entries maximums.
                    c1 = new PDFRgbColor((byte)v[0], (byte)v[2], (byte)v[4]);
                    c2 = new PDFRgbColor((byte)v[1], (byte)v[3], (byte)v[5]);

                }

                if (colorSpace.Type == PDFColorSpaceType.DeviceCMYK && v.Length == 8)
                {
                    // CMYK keys are scaled to 0..1 per component, for example 128 of 255 becomes
                    // about 0.502.
                    c1 = new PDFCmykColor(v[0] / maxValue, v[2] / maxValue, v[4] / maxValue, v[6] / maxValue);
                    c2 = new PDFCmykColor(v[1] / maxValue, v[3] / maxValue, v[5] / maxValue, v[7] / maxValue);

                } 

                if (colorSpace.Type == PDFColorSpaceType.Indexed && v.Length == 2)
                {
                    // Indexed keys stay palette indexes; ApplyColorKeyMask later compares the RGB
                    // values these colors resolve to.
                    c1 = new PDFIndexedColor(colorSpace as PDFIndexedColorSpace);
                    (c1 as PDFIndexedColor).ColorIndex = (int)v[0];
                    c2 = new PDFIndexedColor(colorSpace as PDFIndexedColorSpace);
                    (c2 as PDFIndexedColor).ColorIndex = (int)v[1];
                }
            }


            // /SMask and a stream-valued /Mask are picked up as objects here; an array-valued
            // /Mask was already handled as a color key above.
            PDFCosObject smask = imageObject.Dictionary["/SMask"] as PDFCosObject;
            PDFCosObject mask = imageObject.Dictionary["/Mask"] as PDFCosObject;

            // /DecodeParms is normalized into an array so that entry i lines up with filter i in
            // the loop below.
            PDFArray parms = imageObject.Dictionary["/DecodeParms"] as PDFArray;

            //tiff predications are supplied in the form of a dictionary, so if we detect a dictionary, put it in an array
            if (parms == null)
            {
                // A single parameter dictionary, given either directly or as an object carrying a
                // dictionary, is wrapped in a one-element array. It therefore applies only to the
                // first filter.
                PDFDictionary dict = imageObject.Dictionary["/DecodeParms"] as PDFDictionary;

                if (dict == null)
                {
                    PDFCosObject cosDict = imageObject.Dictionary["/DecodeParms"] as PDFCosObject;
                    if (cosDict != null)
                    {
                        dict = cosDict.Dictionary;
                    }
                }

                if (dict != null)
                {
                    parms = new PDFArray();
                    parms.Add(dict);
                }
            }


            // data is replaced in place by each byte-level filter, so each filter reads the output
            // of the one before it.
            byte[] data = imageObject.Stream;


            // Filters are applied in list order. RunLength, ASCIIHex, ASCII85, Flate and LZW
            // transform data and move on to the next filter. The JPEG 2000, JPEG and CCITT
            // branches produce a bitmap and leave the loop. The JBIG2 branch produces a bitmap but
            // lets the loop continue.
            for (int i = 0; i < filters.Count; i++)
            {
                filter = System.Text.Encoding.ASCII.GetString((byte[])filters[i]);
                if (filter == "/JBIG2Decode")
                {
                    // JBIG2 may use a shared globals stream from /JBIG2Globals in the matching
                    // parameter dictionary; that stream is decoded through its own /Filter before
                    // being passed to the decoder together with the page data.
                    byte[] globals = null;
                    if (parms != null && parms.Length > i)
                    {
                        PDFDictionary d = parms.GetItem(i) as PDFDictionary;

                        if (d != null)
                        {
                            PDFCosObject tmp = d["/JBIG2Globals"] as PDFCosObject;
                            if (tmp != null)
                            {
                                if (tmp.Stream != null && tmp.Stream.Length > 0)
                                {
                                    string f = tmp.Dictionary.GetValue("/Filter", "");
                                    globals = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(tmp.Stream, f);
                                }
                            }
                        }
                    }

                    Pdf4Net.Compression.Jbig2.Decoder jbig2Dec = new Pdf4Net.Compression.Jbig2.Decoder();
                    jbig2Dec.Decode(globals, data);

                    // isReverseI carries an inverted Decode array, for example [1 0], into the
                    // JBIG2 bitmap polarity.
                    bitmap = jbig2Dec.ToBitmap(isReverseI);
                }

                if (filter == "/JPXDecode")
                {
                    // JPEG 2000 data is decoded directly into a bitmap; the masking steps below
                    // work on replacement bitmaps because each helper disposes its input.
                    Pdf4Net.Compression.Jpx.Decoder jpx = new Pdf4Net.Compression.Jpx.Decoder();
                    bitmap = jpx.Decode(data);

                    if (c1 != null && c2 != null)
                    {
                        bitmap = ApplyColorKeyMask(bitmap, c1, c2);
                    }


                    // A soft mask takes precedence: once it is applied the loop ends, and a
                    // stream-valued /Mask is then ignored for this image.
                    if (smask != null)
                    {
                        bitmap = ApplySoftMask(bitmap, smask);
                        break;
                    }

                    if (mask != null)
                    {
                        bitmap = ApplyStencilMask(bitmap, mask);
                        break;
                    }
                    break;
                }

                if (filter == "/DCTDecode")
                {
                    // The MemoryStream is kept in the imageStream field rather than a local,
                    // because the bitmap from Image.FromStream reads from it for its whole
                    // lifetime.
                    imageStream = new System.IO.MemoryStream(data);
                    bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(imageStream, true);

                    
                    // Each masking helper redraws the bitmap into a new 32-bit ARGB copy and
                    // disposes the one passed in, so bitmap must be reassigned every time.
                    if (c1 != null && c2 != null)
                    {
                        bitmap = ApplyColorKeyMask(bitmap, c1, c2);
                    }


                    if (smask != null)
                    {
                        bitmap = ApplySoftMask(bitmap, smask);
                    }
                    else if (mask != null)
                    {
                        bitmap = ApplyStencilMask(bitmap, mask);
                    }

                    // Device color spaces need no further work. Other spaces go through
                    // ConvertColorSpace, which changes only Separation and Lab data in 8-bit
                    // indexed or 24-bit RGB bitmaps.
                    PDFDeviceColorSpace deviceRGBColorSpace = colorSpace as PDFDeviceColorSpace;
                    if (deviceRGBColorSpace != null)
                    {
                        break;
                    }

                    ConvertColorSpace(bitmap, colorSpace);

                    break;
                }

                if (filter == "/CCITTFaxDecode" || filter == "/CCF")
                {
                    // The CCITT decoder starts with the dictionary's width and height; the
                    // matching parameter dictionary can refine polarity, alignment, end markers
                    // and compression type.
                    Pdf4Net.Graphics.CcittImage ccittDecoder = new Pdf4Net.Graphics.CcittImage();
                    ccittDecoder.ImageWidth = paramWidth;
                    ccittDecoder.ImageHeight = paramHeight;

                    if (parms != null && parms.Length > i)
                    {
                        PDFDictionary d = parms.GetItem(i) as PDFDictionary;

                        if (d == null)
                        {
                            d = (parms.GetItem(i) as PDFCosObject).Dictionary;
                        }

                        // Absent keys take the defaults given here: BlackIs1, EncodedByteAlign and
                        // EndOfLine are false, and EndOfBlock is true.
                        ccittDecoder.IsReversed = d.GetValue("/BlackIs1", false);
                        ccittDecoder.EncodedByteAlign = d.GetValue("/EncodedByteAlign", false);
                        ccittDecoder.EndOfLine = d.GetValue("/EndOfLine", false);
                        ccittDecoder.EndOfBlock = d.GetValue("/EndOfBlock", true);

                        // The sign of /K chooses the coding: K < 0 gives Group 4, K = 0 gives
                        // one-dimensional Group 3, and K > 0 gives the mixed two-dimensional Group
                        // 3 mode.
                        int k = d.GetValue("/K", 0);

                        if (k < 0)
                        {
                            ccittDecoder.Compression = Pdf4Net.Graphics.CompressionType.CCITTG4;
                        }

                        if (k == 0)
                        {
                            ccittDecoder.Compression = Pdf4Net.Graphics.CompressionType.CCITTG31D;
                        }

                        if (k > 0)
                        {
                            ccittDecoder.Compression = Pdf4Net.Graphics.CompressionType.CCITTG32;
                        }

                        // /Columns replaces the dictionary width only when it is present and
                        // differs from it; -1 marks it as absent, for example /Columns 1728 with
                        // /Width 1700 gives an ImageWidth of 1728.
                        int l = d.GetValue("/Columns", -1);
                        if (l != paramWidth && l != -1)
                        {
                            ccittDecoder.ImageWidth = l;
                        }
                    }

                    ccittDecoder.ImageData = data;

                    // The decoded bitmap's polarity comes from the first Decode entry, 1 meaning
                    // reversed. It is flipped once more when the image uses an Indexed palette
                    // whose entry 0 is white.
                    bool isReverse = (((decode.GetItem(0) as PDFNumber).Value == 1));
                    if (imageObject.Dictionary["/ColorSpace"] != null)
                    {
                        PDFIndexedColorSpace colorSpaceIndexed = PDFColorSpace.CreateColorSpace(imageObject.Dictionary["/ColorSpace"]) as PDFIndexedColorSpace;
                        if (colorSpaceIndexed != null)
                        {
                            Color[] palettes = colorSpaceIndexed.GetTable();
                            if (palettes[0].R == 255 && palettes[0].G == 255 && palettes[0].B == 255)
                            {
                                isReverse = !isReverse;
                            }
                        }
                    }

                    // MakeTiff writes into a new stream held in imageStream, so the returned
                    // bitmap keeps its backing stream until Dispose.
                    imageStream = new System.IO.MemoryStream();
                    bitmap = ccittDecoder.MakeTiff(imageStream, isReverse);
                    break;
                }

                if (filter == "/RunLengthDecode")
                {
                    data = GARSALIX.Components.PDF4NET.PDFIO.RunLengthDecode(data);
                }

                if (filter == "/ASCIIHexDecode")
                {
                    data = GARSALIX.Components.PDF4NET.PDFIO.ASCIIHexDecode(data);
                }

                if (filter == "/ASCII85Decode" || filter == "/A85")
                {
                    data = GARSALIX.Components.PDF4NET.PDFIO.ASCII85Decode(data);
                }

                if (filter == "/FlateDecode")
                {
                    // FlateDecode output may still carry a PNG-style or TIFF predictor. It is
                    // undone using the matching parameter dictionary; a PDFNull entry means this
                    // filter has no parameters.
                    data = GARSALIX.Components.PDF4NET.PDFIO.FlateDecode(data);

                    if (parms != null && parms.Length > i && !(parms.GetItem(i) is PDFNull))
                    {
                        PDFDictionary d = parms.GetItem(i) as PDFDictionary;

                        if (d == null)
                        {
                            d = (parms.GetItem(i) as PDFCosObject).Dictionary;
                        }

                        // Predictor defaults to 1, Columns to the image width, Colors to 1 and
                        // BitsPerComponent to 8 when the dictionary omits them. The image height
                        // gives the row count.
                        int predictor = d.GetValue("/Predictor", 1);
                        int columns = d.GetValue("/Columns", paramWidth);
                        int colors = d.GetValue("/Colors", 1);
                        int bpc = d.GetValue("/BitsPerComponent", 8);
                        data = GARSALIX.Components.PDF4NET.PDFIO.UndoPredictor(data, predictor, bpc, paramHeight, columns, colors);

                        // After a 4-bit predictor has been undone, the samples are treated as 8
                        // bits per component by ConvertTo32Bit below.
                        if (bpc == 4)
                        {
                            bitsPerComponent = 8;
                        }

                    }
                }

                if (filter == "/LZWDecode")
                {
                    // LZWDecode output is handled like Flate, with the same predictor defaults
                    // taken from the parameters at index i.
                    data = GARSALIX.Components.PDF4NET.PDFIO.LZWDecode(data);

                    if (parms != null && parms.Length > i)
                    {
                        PDFDictionary d = parms.GetItem(i) as PDFDictionary;

                        if (d == null)
                        {
                            d = (parms.GetItem(i) as PDFCosObject).Dictionary;
                        }

                        int predictor = d.GetValue("/Predictor", 1);
                        int columns = d.GetValue("/Columns", paramWidth);
                        int colors = d.GetValue("/Colors", 1);
                        int bpc = d.GetValue("/BitsPerComponent", 8);
                        data = GARSALIX.Components.PDF4NET.PDFIO.UndoPredictor(data, predictor, bpc, paramHeight, columns, colors);
                    }
                }
            }

            // When no codec produced a bitmap, data now holds raw samples, which are converted to
            // 32-bit BGRA bytes, masked, and copied into a new bitmap.
            if (bitmap == null)
            {
                if (isReverseI)
                {
                    // For 1-bit samples, an inverted Decode is honored by flipping every bit of
                    // every byte, so bit 1 then reads as 0 in the gray conversion.
                    if (bitsPerComponent == 1)
                    {
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i] = (byte)(~(data[i]));
                        }
                    }
                }

                // imgData holds width * 4 bytes per row in B, G, R, A order; it is null when the
                // color space matches no branch of ConvertTo32Bit.
                byte[] imgData = ConvertTo32Bit(data, paramWidth, paramHeight, bitsPerComponent, isReverseI);

                data = null;

                //color transformations
                if (c1 != null && c2 != null)
                {
                    // Color keys are applied before any soft or stencil mask, so a mask applied
                    // afterwards overwrites the alpha values they set.
                    ApplyColorKeyMask(imgData, c1, c2);

                }


                //application of masks
                if (smask != null)
                {
                    // A soft mask may resize the pixel data to the mask's dimensions; width and
                    // height are passed by reference so the bitmap below is created at the mask's
                    // size.
                    ApplySoftMask(ref imgData, ref paramWidth, ref paramHeight, smask);
                }
                else if (mask != null)
                {
                    // A stream-valued /Mask is used only when there is no /SMask; it sets each
                    // alpha byte to 0 or 255 from mask bits sampled at the image size.
                    ApplyStencilMask(imgData, paramWidth, paramHeight, mask);
                }

               
                // The bitmap is built only when the color conversion produced data.
                if (imgData != null)
                {
                    // A 32bpp ARGB row is exactly width * 4 bytes with no padding, so the tightly
                    // packed imgData buffer can be copied straight to Scan0.
                    bitmap = new Bitmap(paramWidth, paramHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, paramWidth, paramHeight);

                    BitmapData bitmapdata = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                            System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    // The copy covers imgData.Length bytes, which must not exceed Stride * height
                    // of the locked region.
                    Marshal.Copy(imgData, 0, bitmapdata.Scan0, imgData.Length);

                    bitmap.UnlockBits(bitmapdata);

                    // The size is captured before imgData is released so that large images can
                    // trigger a full collection; 5 * 1024 * 1024 = 5,242,880 bytes, so a 1200 x
                    // 1200 image of 5,760,000 bytes triggers it while 1000 x 1000 does not.
                    int imgSize = imgData.Length;
                    imgData = null;

                    //full GC in extreme cases only (NOTE: This slows the process down!)
                    if (imgSize > 5 * 1024 * 1024) System.GC.Collect();
                }
            }

            // Returns null when no filter produced a bitmap and the raw samples could not be
            // converted.
            return bitmap;
        }

        #endregion

        #region Color Manipulation

        byte[] DuplicateData(byte[] source, int width, int count)
        {
            byte[] imgData = null;
            if (width == 1 && count == 1)
            {
                imgData = new byte[source.Length * 4];
                Array.Copy(source, 0, imgData, 0, source.Length);
                Array.Copy(source, 0, imgData, 4, source.Length);
                Array.Copy(source, 0, imgData, 8, source.Length);
                Array.Copy(source, 0, imgData, 12, source.Length);

            }
            else
            {
                imgData = new byte[source.Length * 2];
                if (count == 1)
                {
                    Array.Copy(source, 0, imgData, 0, source.Length);
                    Array.Copy(source, 0, imgData, source.Length, source.Length);
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        Array.Copy(source, i * 4, imgData, 2 * i * 4, 4);
                        Array.Copy(source, i * 4, imgData, (2 * i + 1) * 4, 4);
                    }
                }
            }

            return imgData;
        }
        /// <summary>
        /// Converts raw image data to 32-bit RGB. Caters to
        /// known color spaces:
        /// 
        /// - DeviceRGB
        /// - DeviceCMYK
        /// - DeviceGray
        /// - Indexed
        /// - CalRGB
        /// - DeviceN
        /// - Separation
        /// - ICCBased
        /// </summary>
        /// <param name="data"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bitsPerComponent"></param>
        /// <param name="invert"></param>
        /// <returns></returns>
        byte[] ConvertTo32Bit(byte[] data, int width, int height, int bitsPerComponent, bool invert)
        {
            // Chooses a per-color-space converter from the raw /ColorSpace entry rather than the
            // parsed colorSpace, because Indexed and ICC-based arrays need their operands (base
            // space, high value, lookup table, alternate) read directly.
            byte[] imgData = null;

            PDFName colorSpaceName = null;

            // An image without /ColorSpace, such as an image mask, is read as DeviceGray.
            if (imageObject.Dictionary[@"/ColorSpace"] == null)
            {
                colorSpaceName = new PDFName(@"/DeviceGray");
            }
            else
            {
                colorSpaceName = imageObject.Dictionary["/ColorSpace"] as PDFName;
            }

            // A name entry covers only DeviceRGB, DeviceCMYK and DeviceGray; any other name leaves
            // imgData null.
            if (colorSpaceName != null)
            {
                String colorSpace = colorSpaceName.Value;
                if (colorSpace == "/DeviceRGB")
                {
                    imgData = ConvertRgbTo32Bit(data, width, height, bitsPerComponent);
                }
                if (colorSpace == "/DeviceCMYK")
                {
                    imgData = ConvertCmykTo32Bit(data, width, height, bitsPerComponent);
                }
                if (colorSpace == "/DeviceGray")
                {
                    imgData = ConvertGrayTo32Bit(data, width, height, bitsPerComponent);
                }
            }
            else
            {
                // For an array entry, the first element names the family and the remaining
                // elements are its operands.
                PDFArray a = imageObject.Dictionary["/ColorSpace"] as PDFArray;
                if (a != null && a.Length > 0)
                {
                    PDFName colorSpaceType = a.GetItem(0) as PDFName;

                    if (colorSpaceType != null)
                    {
                        string colorSpace = colorSpaceType.Value;

                        if (colorSpace == "/DeviceRGB")
                        {
                            imgData = ConvertRgbTo32Bit(data, width, height, bitsPerComponent);
                        }
                        if (colorSpace == "/DeviceCMYK")
                        {
                            imgData = ConvertCmykTo32Bit(data, width, height, bitsPerComponent);
                        }
                        if (colorSpace == "/DeviceGray")
                        {
                            imgData = ConvertGrayTo32Bit(data, width, height, bitsPerComponent);
                        }
                        if (colorSpace == "/Indexed")
                        {
                            // An Indexed array is [/Indexed base hival lookup]: item 1 is the base
                            // space, item 2 the highest valid index and item 3 the palette bytes.
                            PDFColorSpace cs = PDFColorSpace.CreateColorSpace(a.GetItem(1));
                            int highVal = (int)(a.GetItem(2) as PDFNumber).Value;
                            byte[] colTable = null;

                            // The lookup table may be an inline string or a stream; a stream is
                            // first decoded through its own /Filter.
                            PDFString colTableStr = a.GetItem(3) as PDFString;
                            if (colTableStr != null)
                            {
                                colTable = colTableStr.BinaryValue;
                            }
                            else
                            {
                                PDFCosObject colTableObj = a.GetItem(3) as PDFCosObject;
                                if (colTableObj != null)
                                {

                                    String filter = colTableObj.Dictionary.GetValue("/Filter", "");
                                    colTable = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(colTableObj.Stream, filter);

                                }
                            }


                            if (colTable != null)
                            {
                                // A color key /Mask on an Indexed image gives index ranges;
                                // ConvertIndexedTo32Bit makes pixels in the first pair of those
                                // ranges transparent.
                                int[] ranges = null;
                                PDFArray m = imageObject.Dictionary["/Mask"] as PDFArray;
                                if (m != null)
                                {
                                    ranges = m.ToIntArray();
                                }
                                imgData = ConvertIndexedTo32Bit(data, width, height, bitsPerComponent, cs, highVal, colTable, ranges);
                            }
                        }
                        if (colorSpace == "/CalRGB")
                        {
                            // CalRGB, DeviceN and Separation arrays are parsed into color space
                            // objects whose ConvertToRGB is called once per pixel.
                            PDFColorSpace csCal = PDFColorSpace.CreateColorSpace(a);
                            imgData = ConvertCalRgbTo32Bit(data, width, height, bitsPerComponent, csCal as PDFCalRgbColorSpace);
                        }
                        if (colorSpace == "/DeviceN")
                        {
                            PDFColorSpace csDeviceN = PDFColorSpace.CreateColorSpace(a);
                            imgData = ConvertDeviceNTo32Bit(data, width, height, bitsPerComponent, csDeviceN as PDFDeviceNColorSpace);
                                                 
                        }
                        if (colorSpace == "/Separation")
                        {
                            PDFColorSpace csSep = PDFColorSpace.CreateColorSpace(a);
                            imgData = ConvertSeparationTo32Bit(data, width, height, bitsPerComponent, csSep, invert);
                        }

                        // An ICC-based space is handled like its device equivalent. The stream's
                        // /Alternate or its /N component count (3 RGB, 4 CMYK, 1 gray) picks the
                        // converter, and a later match overwrites an earlier one.
                        if (colorSpace == "/ICCBased")
                        {
                            PDFCosObject tmp = a.GetItem(1) as PDFCosObject;
                            if (tmp != null)
                            {
                                String alternate = tmp.Dictionary.GetValue("/Alternate", "");
                                int n = tmp.Dictionary.GetValue("/N", 0);
                                if (alternate == "/DeviceRGB" || n == 3)
                                {
                                    imgData = ConvertRgbTo32Bit(data, width, height, bitsPerComponent);
                                }
                                if (alternate == "/DeviceCMYK" || n == 4)
                                {
                                    imgData = ConvertCmykTo32Bit(data, width, height, bitsPerComponent);
                                }
                                if (alternate == "/DeviceGray" || n == 1)
                                {
                                    imgData = ConvertGrayTo32Bit(data, width, height, bitsPerComponent);
                                }
                            }
                        }
                    }
                }
            }
            return imgData;
        }

        /// <summary>
        /// Converts the raw RGB image data to 32-bit BGRA
        /// </summary>
        /// <param name="data"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bitsPerComponent"></param>
        /// <returns></returns>
        private byte[] ConvertRgbTo32Bit(byte[] data, int width, int height, int bitsPerComponent)
        {
            // The output has four bytes per pixel with no row padding, while the input has three
            // bytes per pixel with no padding either.
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];
            int bytesPerPixel = 3;

            int scanLineSize = width * bytesPerPixel;

            // Only 8-bit samples are converted; for other depths the zero-filled buffer is
            // returned.
            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        // Truncated data is tolerated: once a pixel's third byte falls past the
                        // end of data, the rest of that row is left zero, and every later row
                        // stops at its first pixel.
                        if (((i * scanLineSize) + ((j) * bytesPerPixel) + 2) >= data.Length)
                        {
                            break;
                        }

                        // Bytes are written in B, G, R, A memory order for Format32bppArgb, so RGB
                        // (255, 128, 0) becomes bytes 0, 128, 255, 255.
                        converted[i * newStride + (4 * j)] = data[(i * scanLineSize) + ((j) * bytesPerPixel) + 2];
                        converted[i * newStride + (4 * j) + 1] = data[(i * scanLineSize) + ((j) * bytesPerPixel) + 1];
                        converted[i * newStride + (4 * j) + 2] = data[(i * scanLineSize) + ((j) * bytesPerPixel)];
                        converted[i * newStride + (4 * j) + 3] = (byte)255;
                    }
                }
            }

            return converted;
        }
        /// <summary>
        /// Converts 8-bit CMYK samples, four bytes per pixel, by scaling each component to 0..1 and
        /// letting PDFCmykColor.GetRgb compute the RGB value. There is no bounds check, so data
        /// must hold width * height * 4 bytes.
        /// </summary>
        private byte[] ConvertCmykTo32Bit(byte[] data, int width, int height, int bitsPerComponent)
        {
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];
            int bytesPerPixel = 4;
            int scanLineSize = width * bytesPerPixel;

            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        byte c_raw = data[i * scanLineSize + (j) * bytesPerPixel];
                        byte m_raw = data[i * scanLineSize + (j) * bytesPerPixel + 1];
                        byte yv_raw = data[i * scanLineSize + (j) * bytesPerPixel + 2];
                        byte k_raw = data[i * scanLineSize + (j) * bytesPerPixel + 3];

                        PDFCmykColor cmyk = new PDFCmykColor(c_raw / 255f, m_raw / 255f, yv_raw / 255f, k_raw / 255f);
                        PDFRgbColor rgb = cmyk.GetRgb();

                        converted[i * newStride + (4 * j)] = rgb.B;
                        converted[i * newStride + (4 * j) + 1] = rgb.G;
                        converted[i * newStride + (4 * j) + 2] = rgb.R;
                        converted[i * newStride + (4 * j) + 3] = 255;
                    }
                }
            }

            return converted;
        }
        /// <summary>
        /// Converts gray samples to opaque BGRA: 8-bit values are copied into all three color
        /// bytes, and 1-bit values become 0 or 255.
        /// </summary>
        private byte[] ConvertGrayTo32Bit(byte[] data, int width, int height, int bitsPerComponent)
        {
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];
            int rowSize = width;
            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        // Each gray byte is copied into B, G and R, so a value of 128 gives the
                        // bytes 128, 128, 128, 255.
                        converted[i * newStride + 4 * j] = data[i * rowSize + j];
                        converted[i * newStride + 4 * j + 1] = data[i * rowSize + j];
                        converted[i * newStride + 4 * j + 2] = data[i * rowSize + j];
                        converted[i * newStride + 4 * j + 3] = 255;
                    }
                }
            }


            if (bitsPerComponent == 1)
            {
                // 1-bit rows are padded to whole bytes, so z = ceil(width / 8); for a width of 10,
                // z = 2 and row i starts at byte 2i.
                int z = width / 8;
                if (z * 8 != width)
                    z++;

                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j += 8)
                    {
                        byte val = 0;
                        // A missing byte at the end of truncated data reads as 0, giving black
                        // pixels instead of an index error.
                        if (i * z + (j / 8) < data.Length)
                        {
                            val = data[i * z + (j / 8)];
                        }
                        // Bits are read from the most significant bit down: bit 7 is pixel j and
                        // bit 0 is pixel j + 7. A set bit gives white (255) and a clear bit gives
                        // black; the checks below stop at the row's last pixel.
                        byte bb = (byte)(((val >> 7) & 1) * 255);
                        converted[i * newStride + 4 * j] = bb;
                        converted[i * newStride + 4 * j + 1] = bb;
                        converted[i * newStride + 4 * j + 2] = bb;
                        converted[i * newStride + 4 * j + 3] = 255;
                        if (j + 1 < width)
                        {
                            byte b2 = (byte)(((val >> 6) & 1) * 255);
                            converted[i * newStride + 4 * (j + 1)] = b2;
                            converted[i * newStride + 4 * (j + 1) + 1] = b2;
                            converted[i * newStride + 4 * (j + 1) + 2] = b2;
                            converted[i * newStride + 4 * (j + 1) + 3] = 255;
                        }

                        if (j + 2 < width)
                        {
                            byte b3 = (byte)(((val >> 5) & 1) * 255);
                            converted[i * newStride + 4 * (j + 2)] = b3;
                            converted[i * newStride + 4 * (j + 2) + 1] = b3;
                            converted[i * newStride + 4 * (j + 2) + 2] = b3;

                            converted[i * newStride + 4 * (j + 2) + 3] = 255;
                        }

                        if (j + 3 < width)
                        {
                            byte b4 = (byte)(((val >> 4) & 1) * 255);
                            converted[i * newStride + 4 * (j + 3)] = b4;
                            converted[i * newStride + 4 * (j + 3) + 1] = b4;
                            converted[i * newStride + 4 * (j + 3) + 2] = b4;
                            converted[i * newStride + 4 * (j + 3) + 3] = 255;
                        }

                        if (j + 4 < width)
                        {
                            byte b5 = (byte)(((val >> 3) & 1) * 255);
                            converted[i * newStride + 4 * (j + 4)] = b5;
                            converted[i * newStride + 4 * (j + 4) + 1] = b5;
                            converted[i * newStride + 4 * (j + 4) + 2] = b5;
                            converted[i * newStride + 4 * (j + 4) + 3] = 255;
                        }

                        if (j + 5 < width)
                        {
                            byte b6 = (byte)(((val >> 2) & 1) * 255);
                            converted[i * newStride + 4 * (j + 5)] = b6;
                            converted[i * newStride + 4 * (j + 5) + 1] = b6;
                            converted[i * newStride + 4 * (j + 5) + 2] = b6;
                            converted[i * newStride + 4 * (j + 5) + 3] = 255;
                        }

                        if (j + 6 < width)
                        {
                            byte b7 = (byte)(((val >> 1) & 1) * 255);
                            converted[i * newStride + 4 * (j + 6)] = b7;
                            converted[i * newStride + 4 * (j + 6) + 1] = b7;
                            converted[i * newStride + 4 * (j + 6) + 2] = b7;
                            converted[i * newStride + 4 * (j + 6) + 3] = 255;
                        }

                        if (j + 7 < width)
                        {
                            byte b8 = (byte)(((val) & 1) * 255);
                            converted[i * newStride + 4 * (j + 7)] = b8;
                            converted[i * newStride + 4 * (j + 7) + 1] = b8;
                            converted[i * newStride + 4 * (j + 7) + 2] = b8;
                            converted[i * newStride + 4 * (j + 7) + 3] = 255;
                        }
                    }
                }

            }

            return converted;

        }




        /// <summary>
        /// Expands palette indexes through the lookup table into BGRA. Non-RGB palettes are first
        /// rebuilt as RGB where possible, so each pixel becomes a table lookup; otherwise the
        /// conversion runs per pixel.
        /// </summary>
        private byte[] ConvertIndexedTo32Bit(byte[] data, int width, int height, int bitsPerComponent, PDFColorSpace baseColorSpace, int highValue, byte[] colorTable, int[] maskRanges)
        {
            // Without mask ranges both bounds are -1, so the test cv >= -1 && cv <= -1 never
            // matches a real index and every pixel stays opaque.
            int maskMin = -1;
            int maskMax = -1;
            if (maskRanges != null)
            {
                maskMin = maskRanges[0];
                maskMax = maskRanges[1];
            }

            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];

            PDFColorSpaceType type = baseColorSpace.Type;

            // The palette is rebuilt only for depths of 8 bits or fewer. A DeviceRGB base already
            // has the 3-bytes-per-entry layout that the lookup loops expect.
            if (bitsPerComponent <= 8)
            {

                if (type != PDFColorSpaceType.DeviceRGB)
                {
                    bool wecare = false;
                    // The rebuilt table holds 3 bytes for each of the hival + 1 entries; for hival
                    // 255 that is 768 bytes.
                    byte[] newcol = new byte[3 * (highValue + 1)];
                    // Each CMYK palette entry takes 4 bytes; it is scaled to 0..1 and converted
                    // once here instead of once per pixel.
                    if (type == PDFColorSpaceType.DeviceCMYK)
                    {
                        for (int l = 0; l < highValue + 1; l++)
                        {
                            byte cyan = colorTable[4 * l];
                            byte magenta = colorTable[4 * l + 1];
                            byte yellow = colorTable[4 * l + 2];
                            byte black = colorTable[4 * l + 3];
                            PDFCmykColor cmyk = new PDFCmykColor(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f);
                            PDFRgbColor rgb = cmyk.GetRgb();
                            newcol[3 * l] = rgb.R;
                            newcol[3 * l + 1] = rgb.G;
                            newcol[3 * l + 2] = rgb.B;
                        }
                        wecare = true;
                    }
                    // A Separation palette holds one tint byte per entry, and each tint is
                    // converted through the base space.
                    if (type == PDFColorSpaceType.Separation)
                    {
                        for (int l = 0; l < highValue + 1; l++)
                        {
                            byte[] src = new byte[] { colorTable[l] };
                            PDFRgbColor rgb = baseColorSpace.ConvertToRGB(src);
                            newcol[3 * l] = rgb.R;
                            newcol[3 * l + 1] = rgb.G;
                            newcol[3 * l + 2] = rgb.B;
                        }
                        wecare = true;
                    }

                    if (type == PDFColorSpaceType.CalRGB)
                    {
                        PDFCalRgbColorSpace cal = baseColorSpace as PDFCalRgbColorSpace;
                        byte[] src = new byte[3];
                        for (int l = 0; l < highValue + 1; l++)
                        {

                            Array.Copy(colorTable, l * 3, src, 0, src.Length);

                            PDFRgbColor rgb = cal.ConvertToRGB(src);
                            newcol[3 * l] = rgb.R;
                            newcol[3 * l + 1] = rgb.G;
                            newcol[3 * l + 2] = rgb.B;
                        }
                        wecare = true;
                    }

                    // A three-component ICC palette is used as RGB bytes directly; other component
                    // counts keep the ICC type and are converted per pixel in the 8-bit loop.
                    if (type == PDFColorSpaceType.ICCBased)
                    {

                        PDFICCColorSpace icc = baseColorSpace as PDFICCColorSpace;
                        if (icc.ColorComponents == 3)
                        {
                            newcol = colorTable;
                            wecare = true;
                        }
                    }

                    // After any rebuild the table holds RGB triples, so type is switched to
                    // DeviceRGB and the per-pixel loops use the cheap lookup path.
                    if (wecare == true)
                    {
                        colorTable = newcol;
                        type = PDFColorSpaceType.DeviceRGB;
                    }
                }
            }

            if (bitsPerComponent == 8)
            {
                for (int l = 0; l < height; l++)
                {
                    for (int m = 0; m < width; m++)
                    {
                        // At 8 bits one byte is one index, read from a row of exactly width bytes.
                        int cv = (int)(data[(l * width) + m]);

                        // An index above hival leaves the color bytes zero, but the alpha byte
                        // below is still written.
                        if (cv <= highValue)
                        {

                            if (type == PDFColorSpaceType.DeviceRGB)
                            {
                                int pos = cv * 3;
                                converted[l * newStride + (4 * m)] = colorTable[pos + 2];
                                converted[l * newStride + (4 * m) + 1] = colorTable[pos + 1];
                                converted[l * newStride + (4 * m) + 2] = colorTable[pos];
                            }
                            else if (type == PDFColorSpaceType.DeviceCMYK)
                            {
                                int pos = cv * 4;
                                byte cyan = colorTable[pos];
                                byte magenta = colorTable[pos + 1];
                                byte yellow = colorTable[pos + 2];
                                byte black = colorTable[pos + 3];
                                PDFCmykColor cmyk = new PDFCmykColor(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f);
                                PDFRgbColor rgb = cmyk.GetRgb();
                                converted[l * newStride + (4 * m)] = rgb.B;
                                converted[l * newStride + (4 * m) + 1] = rgb.G;
                                converted[l * newStride + (4 * m) + 2] = rgb.R;
                            }
                            else if (type == PDFColorSpaceType.DeviceGray)
                            {
                                int pos = cv;
                                converted[l * newStride + (4 * m)] = colorTable[pos];
                                converted[l * newStride + (4 * m) + 1] = colorTable[pos];
                                converted[l * newStride + (4 * m) + 2] = colorTable[pos];
                            }
                            else if (type == PDFColorSpaceType.DeviceN)
                            {
                                PDFDeviceNColorSpace deviceN = baseColorSpace as PDFDeviceNColorSpace;
                                int pos = cv * deviceN.ColorantNames.Count;

                                byte[] src = new byte[deviceN.ColorantNames.Count];

                                Array.Copy(colorTable, pos, src, 0, deviceN.ColorantNames.Count);

                                PDFRgbColor rgb = deviceN.ConvertToRGB(src);

                                converted[l * newStride + (4 * m)] = rgb.B;
                                converted[l * newStride + (4 * m) + 1] = rgb.G;
                                converted[l * newStride + (4 * m) + 2] = rgb.R;
                            }
                            else if (type == PDFColorSpaceType.ICCBased)
                            {
                                PDFICCColorSpace icc = baseColorSpace as PDFICCColorSpace;
                                int pos = cv * icc.ColorComponents;

                                byte[] src = new byte[icc.ColorComponents];

                                Array.Copy(colorTable, pos, src, 0, icc.ColorComponents);

                                PDFRgbColor rgb = icc.ConvertToRGB(src);
                                converted[l * newStride + (4 * m)] = rgb.B;
                                converted[l * newStride + (4 * m) + 1] = rgb.G;
                                converted[l * newStride + (4 * m) + 2] = rgb.R;

                            }
                            else if (type == PDFColorSpaceType.CalRGB)
                            {
                                PDFCalRgbColorSpace cal = baseColorSpace as PDFCalRgbColorSpace;
                                int pos = cv * 3;
                                byte[] src = new byte[3];
                                Array.Copy(colorTable, pos, src, 0, src.Length);
                                PDFRgbColor rgb = cal.ConvertToRGB(src);
                                converted[l * newStride + (4 * m)] = rgb.B;
                                converted[l * newStride + (4 * m) + 1] = rgb.G;
                                converted[l * newStride + (4 * m) + 2] = rgb.R;

                            }

                        }

                        // Indexes inside the inclusive mask range become transparent; with ranges
                        // [0 0], every pixel with index 0 gets alpha 0 and all others get 255.
                        if (cv >= maskMin && cv <= maskMax)
                        {
                            converted[l * newStride + (4 * m) + 3] = 0;
                        }
                        else
                        {
                            converted[l * newStride + (4 * m) + 3] = 255;
                        }
                    }
                }
            }

            if (bitsPerComponent == 4)
            {
                // At packed depths the row length is taken from the data itself, data.Length /
                // height, which includes any padding at the end of each row.
                int rowSize = data.Length / height;
                for (int l = 0; l < height; l++)
                {
                    for (int m = 0; m < width; m += 2)
                    {
                        byte packed = data[l * rowSize + m / 2];
                        for (int o = 0, kmax = System.Math.Min(width - m, 2); o < kmax; o++)
                        {
                            // Two 4-bit indexes per byte, high nibble first: the shift is 4 for o
                            // = 0 and 0 for o = 1, so 0x3A gives indexes 3 and 10.
                            int index = (packed >> (4 - 4 * o)) & (15);
                            if (index <= highValue)
                            {
                                if (type == PDFColorSpaceType.DeviceRGB)
                                {
                                    int pos = index * 3;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos + 2];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos + 1];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                                if (type == PDFColorSpaceType.DeviceCMYK)
                                {
                                    int pos = index * 4;
                                    byte cyan = colorTable[pos];
                                    byte magenta = colorTable[pos + 1];
                                    byte yellow = colorTable[pos + 2];
                                    byte black = colorTable[pos + 3];
                                    PDFCmykColor cmyk = new PDFCmykColor(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f);
                                    PDFRgbColor rgb = cmyk.GetRgb();
                                    converted[l * newStride + 4 * (m + o)] = rgb.B;
                                    converted[l * newStride + 4 * (m + o) + 1] = rgb.G;
                                    converted[l * newStride + 4 * (m + o) + 2] = rgb.R;
                                }
                                if (baseColorSpace.Type == PDFColorSpaceType.DeviceGray)
                                {
                                    int pos = index;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                            }
                            // Packed depths set alpha to 255 for every pixel; mask ranges are
                            // applied only in the 8-bit branch.
                            converted[l * newStride + 4 * (m + o) + 3] = 255;
                        }
                    }
                }
            }

            if (bitsPerComponent == 2)
            {
                int rowSize = data.Length / height;
                for (int l = 0; l < height; l++)
                {
                    for (int m = 0; m < width; m += 4)
                    {
                        byte packed = data[l * rowSize + m / 4];
                        for (int o = 0, kmax = System.Math.Min(width - m, 4); o < kmax; o++)
                        {
                            // Four 2-bit indexes per byte with shifts 6, 4, 2 and 0, so 0xE4
                            // (binary 11100100) gives indexes 3, 2, 1, 0.
                            int index = (packed >> (6 - 2 * o)) & (3);
                            if (index <= highValue)
                            {
                                if (type == PDFColorSpaceType.DeviceRGB)
                                {
                                    int pos = index * 3;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos + 2];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos + 1];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                                if (type == PDFColorSpaceType.DeviceCMYK)
                                {
                                    int pos = index * 4;
                                    byte cyan = colorTable[pos];
                                    byte magenta = colorTable[pos + 1];
                                    byte yellow = colorTable[pos + 2];
                                    byte black = colorTable[pos + 3];
                                    PDFCmykColor cmyk = new PDFCmykColor(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f);
                                    PDFRgbColor rgb = cmyk.GetRgb();
                                    converted[l * newStride + 4 * (m + o)] = rgb.B;
                                    converted[l * newStride + 4 * (m + o) + 1] = rgb.G;
                                    converted[l * newStride + 4 * (m + o) + 2] = rgb.R;
                                }
                                if (baseColorSpace.Type == PDFColorSpaceType.DeviceGray)
                                {
                                    int pos = index;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                            }
                            converted[l * newStride + 4 * (m + o) + 3] = 255;
                        }
                    }
                }
            }

            if (bitsPerComponent == 1)
            {
                int rowSize = data.Length / height;
                for (int l = 0; l < height; l++)
                {
                    for (int m = 0; m < width; m += 8)
                    {
                        byte packed = data[l * rowSize + m / 8];
                        for (int o = 0, kmax = System.Math.Min(width - m, 8); o < kmax; o++)
                        {
                            // Eight 1-bit indexes per byte, most significant bit first, each
                            // choosing palette entry 0 or 1.
                            int index = (packed >> (7 - o)) & (1);
                            if (index <= highValue)
                            {
                                if (type == PDFColorSpaceType.DeviceRGB)
                                {
                                    int pos = index * 3;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos + 2];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos + 1];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                                if (type == PDFColorSpaceType.DeviceCMYK)
                                {
                                    int pos = index * 4;
                                    byte cyan = colorTable[pos];
                                    byte magenta = colorTable[pos + 1];
                                    byte yellow = colorTable[pos + 2];
                                    byte black = colorTable[pos + 3];
                                    PDFCmykColor cmyk = new PDFCmykColor(cyan / 255f, magenta / 255f, yellow / 255f, black / 255f);
                                    PDFRgbColor rgb = cmyk.GetRgb();
                                    converted[l * newStride + 4 * (m + o)] = rgb.B;
                                    converted[l * newStride + 4 * (m + o) + 1] = rgb.G;
                                    converted[l * newStride + 4 * (m + o) + 2] = rgb.R;
                                }
                                if (baseColorSpace.Type == PDFColorSpaceType.DeviceGray)
                                {
                                    int pos = index;
                                    converted[l * newStride + 4 * (m + o)] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 1] = colorTable[pos];
                                    converted[l * newStride + 4 * (m + o) + 2] = colorTable[pos];
                                }
                            }
                            converted[l * newStride + 4 * (m + o) + 3] = 255;
                        }
                    }
                }
            }

            return converted;

        }

        /// <summary>
        /// Converts 8-bit CalRGB samples, three bytes per pixel, through the color space's
        /// ConvertToRGB, and stops a row at truncated data in the same way as the DeviceRGB
        /// converter.
        /// </summary>
        private byte[] ConvertCalRgbTo32Bit(byte[] data, int width, int height, int bitsPerComponent, PDFCalRgbColorSpace calColorSpace)
        {
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];
            int bytesPerPixel = 3;

            int scanLineSize = width * bytesPerPixel;

            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        if (((i * scanLineSize) + ((j) * bytesPerPixel) + 2) >= data.Length)
                        {
                            break;
                        }

                        int pos = (i * scanLineSize) + ((j) * bytesPerPixel);
                        byte[] raw = new byte[bytesPerPixel];

                        Array.Copy(data, pos, raw, 0, raw.Length);

                        PDFRgbColor color = calColorSpace.ConvertToRGB(raw);

                        converted[i * newStride + (4 * j)] = color.B;
                        converted[i * newStride + (4 * j) + 1] = color.G;
                        converted[i * newStride + (4 * j) + 2] = color.R;
                        converted[i * newStride + (4 * j) + 3] = (byte)255;

                    }
                }
            }

            return converted;
        }
        /// <summary>
        /// Converts 8-bit DeviceN samples that have one byte per colorant. The sample buffer is
        /// reused for every pixel, and ConvertToRGB maps the colorants to RGB.
        /// </summary>
        private byte[] ConvertDeviceNTo32Bit(byte[] data, int width, int height, int bitsPerComponent, PDFDeviceNColorSpace deviceNColorSpace)
        {
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];

            int ncolorants = deviceNColorSpace.ColorantNames.Count;
            // A row is width * colorant count bytes, for example 3 colorants at width 100 gives
            // 300 bytes per row.
            int scanLineSize = width * ncolorants;

            byte[] sample = new byte[ncolorants];

            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        Array.Copy(data, i * scanLineSize + ((j) * ncolorants), sample, 0, sample.Length);

                        PDFRgbColor rgb = deviceNColorSpace.ConvertToRGB(sample);

                        converted[i * newStride + (4 * j)] = rgb.B;
                        converted[i * newStride + (4 * j) + 1] = rgb.G;
                        converted[i * newStride + (4 * j) + 2] = rgb.R;
                        converted[i * newStride + (4 * j) + 3] = (byte)255;

                    }
                }
            }

            return converted;
        }

        /// <summary>
        /// Converts 8-bit Separation tints one byte per pixel through ConvertToRGB. When invert is
        /// set (the image's Decode array starts with 1), each color byte becomes 255 minus itself.
        /// </summary>
        private byte[] ConvertSeparationTo32Bit(byte[] data, int width, int height, int bitsPerComponent, PDFColorSpace separationColorSpace, bool invert)
        {
            int newStride = width * 4;
            byte[] converted = new byte[newStride * height];

            byte[] sample = new byte[1];

            //very slow processes
            if (bitsPerComponent == 8)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        sample[0] = data[i * width + j];
                        PDFRgbColor rgb = separationColorSpace.ConvertToRGB(sample);
                        converted[i * newStride + (4 * j)] = (invert == true) ? (byte)(255 - rgb.B) : rgb.B;
                        converted[i * newStride + (4 * j) + 1] = (invert == true) ? (byte)(255 - rgb.G) : rgb.G;
                        converted[i * newStride + (4 * j) + 2] = (invert == true) ? (byte)(255 - rgb.R) : rgb.R;
                        converted[i * newStride + (4 * j) + 3] = (byte)255;

                    }
                }
            }

            return converted;
        }

        private void InvertColors(Bitmap bitmap)
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);

            BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.WriteOnly,
                                                    PixelFormat.Format24bppRgb);

            int stride = bitmapdata.Stride;
            int height = bitmap.Height;
            int width = bitmap.Width;
            byte[] rgbValues = new byte[stride * height];
            System.Runtime.InteropServices.Marshal.Copy(bitmapdata.Scan0, rgbValues, 0, rgbValues.Length);

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    int indx = i * stride + j * 3;

                    int x = (210 - rgbValues[indx]) < 0 ? 0 : (210 - rgbValues[indx]);
                    rgbValues[indx] = (byte)(x);

                    x = (210 - rgbValues[indx + 1]) < 0 ? 0 : (210 - rgbValues[indx + 1]);
                    rgbValues[indx + 1] = (byte)(x);

                    x = (210 - rgbValues[indx + 2]) < 0 ? 0 : (210 - rgbValues[indx + 2]);
                    rgbValues[indx + 2] = (byte)(x);

                }

            }
            System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, bitmapdata.Scan0, rgbValues.Length);

            bitmap.UnlockBits(bitmapdata);
        }


        /// <summary>
        /// Sets the alpha byte of each BGRA pixel from a soft mask. The mask is decoded to one byte
        /// per pixel, and the image is resized to the mask's size when the two differ; width and
        /// height are passed by reference so the caller sees the new size.
        /// </summary>
        private void ApplySoftMask(ref byte[] data, ref int width, ref int height, PDFCosObject softMask)
        {
            // Missing mask dimensions default to 1 x 1, which then resizes the image to a single
            // pixel.
            int maskWidth = (softMask.Dictionary.GetValue("/Width", 1));
            int maskHeight = (softMask.Dictionary.GetValue("/Height", 1));

            string filter = softMask.Dictionary.GetValue("/Filter", "");

            bool invert = false;
            PDFArray decode = softMask.Dictionary["/Decode"] as PDFArray;

            if (decode != null)
            {
                double[] decodeArr = decode.ToDoubleArray();
                // A mask Decode array starting with 1 inverts the mask, so alpha becomes 255 minus
                // the mask value.
                invert = (decodeArr[0] == 1);
            }
            byte[] maskData = null;
            int stride = -1;

            // JBIG2 and CCITT masks are decoded by a nested instance. Its GetBitmap already reads
            // this mask's /Decode, so invert is cleared to avoid applying the inversion twice.
            if (filter.IndexOf("JBIG2") != -1 || filter.IndexOf("CCITT") != -1)
            {
                PDF4NETBitmapImage maskImage = new PDF4NETBitmapImage(softMask);
                System.Drawing.Bitmap bitmap = maskImage.GetBitmap();
                if (invert == true)
                {
                    invert = false;
                }

                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);

                BitmapData bitmapdata = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                        bitmap.PixelFormat);
                // The bitmap's own stride is recorded so that ExpandBits steps over the row
                // padding of the locked data.
                stride = bitmapdata.Stride;
                maskData = new byte[bitmapdata.Stride * rect.Height];
                System.Runtime.InteropServices.Marshal.Copy(bitmapdata.Scan0, maskData, 0, maskData.Length);

                bitmap.UnlockBits(bitmapdata);

                bitmap.Dispose();
            }
            else
            { 
                // Other masks are decoded with the mask's own /Filter, and a predictor is undone
                // when /DecodeParms is a dictionary; Columns defaults to the image width and the
                // row count is the image height.
                maskData = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(softMask.Stream, filter);

                PDFDictionary parameters = softMask.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null); //decoding parms
                if (parameters != null)
                {
                    //decode the filter
                    int predictor = (parameters.GetValue("/Predictor", 1));
                    int columns = (parameters.GetValue("/Columns", width));
                    int colors = (parameters.GetValue("/Colors", 1));
                    int bpc = (parameters.GetValue("/BitsPerComponent", 8));
                    maskData = GARSALIX.Components.PDF4NET.PDFIO.UndoPredictor(maskData, predictor, bpc, height, columns, colors);
                }
            }

            // A 1-bit mask is expanded to one byte per pixel (0 or 255) so the loop below can copy
            // it straight into alpha.
            if (softMask.Dictionary.GetValue("/BitsPerComponent", 8) == 1)
            {
                maskData = ExpandBits(maskData, maskWidth, maskHeight, stride);
            }


            // For example, a 100 x 50 image with a 200 x 100 mask is scaled up to 200 x 100, after
            // which width equals maskWidth and both use the same index.
            if (maskWidth != width || maskHeight != height)
            {
                data = Resize(data, width, height, maskWidth, maskHeight);
                width = maskWidth;
                height = maskHeight;
            }

            for (int l = 0; l < height; l++)
            {
                for (int m = 0; m < width * 4; m += 4)
                {
                    // Mask byte index is row * maskWidth plus column; pixels beyond the end of the
                    // mask data stay fully opaque at 255.
                    int index = (l * maskWidth) + m / 4;
                    if (index < maskData.Length)
                    {
                        if (invert)
                            data[(l * width * 4) + m + 3] = (byte)(255 - maskData[index]);
                        else
                            data[(l * width * 4) + m + 3] = maskData[index];
                    }
                    else
                    {
                        data[(l * width * 4) + m + 3] = 255;
                    }

                }
            }
        }


        /// <summary>
        /// Sets each pixel's alpha to 0 or 255 from a 1-bit stencil mask, sampling the mask at the
        /// image's size by nearest neighbor, so mask and image dimensions may differ.
        /// </summary>
        private void ApplyStencilMask(byte[] data, int width, int height, PDFCosObject mask)
        {
            bool invert = false;
            PDFArray array = mask.Dictionary["/Decode"] as PDFArray;
            if (array != null)
            {
                PDFNumber decodeParm = array.GetItem(0) as PDFNumber;
                // A mask Decode array starting with 1 swaps which bit value is transparent.
                invert = (decodeParm.Value == 1);
            }
            int maskWidth = (mask.Dictionary.GetValue("/Width", 1));
            int maskHeight = (mask.Dictionary.GetValue("/Height", 1));
            string filter = mask.Dictionary.GetValue("/Filter", "");
            byte[] imgData = null;
            int rowSize = 0;

            //can't handle JBIG2 well right now
            if (filter.IndexOf("JBIG") != -1)
            {
                // A JBIG2 mask returns at once, leaving the alpha bytes as they are.
                return;
            }

            //Calculate rowsize to include gaps.
            if (filter.IndexOf("CCITTFaxDecode") != -1)
            {
                // A CCITT mask is decoded by a nested instance and read back as 1 bit per pixel;
                // its locked stride includes row padding, so rowSize comes from that stride.
                PDF4NETBitmapImage maskImage = new PDF4NETBitmapImage(mask);
                System.Drawing.Bitmap bitmap = maskImage.GetBitmap();
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, maskWidth, maskHeight);

                BitmapData bitmapdata = bitmap.LockBits(r, ImageLockMode.ReadOnly,
                                                        PixelFormat.Format1bppIndexed);
                rowSize = bitmapdata.Stride;
                imgData = new byte[bitmapdata.Stride * maskHeight];
                System.Runtime.InteropServices.Marshal.Copy(bitmapdata.Scan0, imgData, 0, imgData.Length);

                bitmap.UnlockBits(bitmapdata);

                bitmap.Dispose();
            }
            else
            {
                imgData = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(mask.Stream, filter);

                PDFDictionary parameters = mask.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null); //decoding parms
                if (parameters != null)
                {
                    //decode the filter
                    int predictor = (parameters.GetValue("/Predictor", 1));
                    int columns = (parameters.GetValue("/Columns", width));
                    int colors = (parameters.GetValue("/Colors", 1));
                    int bpc = (parameters.GetValue("/BitsPerComponent", 8));
                    imgData = GARSALIX.Components.PDF4NET.PDFIO.UndoPredictor(imgData, predictor, bpc, height, columns, colors);
                }
                // For other filters the row length is the decoded size divided by the mask height,
                // so padded rows are handled without knowing the padding rule.
                rowSize = imgData.Length / maskHeight;
            }

            double wRatio = maskWidth / (double)width;
            double hRatio = maskHeight / (double)height;

            for (int pH = 0; pH < height; pH++)
            {
                // Mask coordinates are rounded: with a 200-pixel-wide mask over a 100-pixel image,
                // wRatio = 2 and pW = 10 gives maskX = (int)20.5 = 20. They are clamped to the
                // last row and column.
                int maskY = System.Math.Min((int)(pH * hRatio + 0.5), maskHeight - 1);
                for (int pW = 0; pW < width; pW++)
                {
                    int maskX = System.Math.Min((int)(pW * wRatio + 0.5), maskWidth - 1);

                    int bytePos = maskX / 8;

                    int pos = maskY * rowSize + bytePos;

                    int val = imgData[pos];
                    int remainder = maskX - bytePos * 8;
                    // The bit for column maskX is bit 7 - (maskX mod 8) of its byte; for maskX =
                    // 20 that is byte 2, bit 3.
                    val = (val >> (7 - remainder)) & 1;

                    // A set mask bit gives alpha 0 (transparent) and a clear bit gives 255
                    // (opaque), unless invert swaps them.
                    byte gc = (byte)((val == 1) ? 0 : 255);
                    if (invert)
                    {
                        gc = (byte)(255 - gc);
                    }

                    data[(pH * width * 4) + (4 * pW) + 3] = gc;
                }
            }
        }


        /// <summary>
        /// Makes pixels transparent when their color lies inside the key range. Both bounds are
        /// converted to RGB once, and each BGRA pixel is tested component by component with
        /// inclusive bounds.
        /// </summary>
        private void ApplyColorKeyMask(byte[] data, GARSALIX.Components.PDF4NET.Graphics.PDFColor lowColor, GARSALIX.Components.PDF4NET.Graphics.PDFColor highColor)
        {
            PDFRgbColor c1 = lowColor.GetRgb();
            PDFRgbColor c2 = highColor.GetRgb();
            byte c1r = c1.R;
            byte c1g = c1.G;
            byte c1b = c1.B;
            byte c2r = c2.R;
            byte c2g = c2.G;
            byte c2b = c2.B;

            // Works in steps of 4 over BGRA bytes; with bounds (250,250,250) to (255,255,255), a
            // pixel with R 252, G 255, B 251 gets alpha 0 while (249,255,255) does not.
            for (int i = 0; i < data.Length; i += 4)
            {
                //check to see if present
                if (data[i] >= c1b && data[i + 1] >= c1g && data[i + 2] >= c1r &&
                    data[i] <= c2b && data[i + 1] <= c2g && data[i + 2] <= c2r)
                {
                    //set alpha to zero
                    data[i + 3] = 0x00;
                }
            }
        }

        /// <summary>
        /// Accepts a bitmap in 32 bit ARGB format so far (need to cater for 24 bit!)
        /// </summary>
        /// <param name="b">A 32 bit ARGB bitmap with a suitable location for the external alpha mask</param>
        /// <param name="softMask">A SMask object (an XObject)</param>
        /// <returns></returns>
        private Bitmap ApplySoftMask(Bitmap b, PDFCosObject softMask)
        {
            // Redrawing into a new 32-bit ARGB bitmap gives the byte-level helper the B, G, R, A
            // layout it expects whatever the input format was. The input bitmap is then disposed,
            // so callers must use the return value.
            Bitmap alpha = new Bitmap(b.Width, b.Height, PixelFormat.Format32bppArgb);
            Graphics alphaGraphics = Graphics.FromImage(alpha);
            alphaGraphics.DrawImage(b, 0, 0, b.Width, b.Height);
            alphaGraphics.Dispose();
            b.Dispose();
            System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, alpha.Width, alpha.Height);
            BitmapData bitmapData = alpha.LockBits(r, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            byte[] alphaData = new byte[bitmapData.Stride * alpha.Height];
            System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, alphaData, 0, alphaData.Length);


            int newWidth = alpha.Width;
            int newHeight = alpha.Height;
            ApplySoftMask(ref alphaData, ref newWidth, ref newHeight, softMask);

            // When the soft mask changed the size, the locked bitmap no longer fits the buffer. It
            // is replaced by a new bitmap at the mask's size before the bytes are written back.
            if (newHeight != alpha.Height || newWidth != alpha.Width)
            {
                alpha.UnlockBits(bitmapData);
                alpha.Dispose();
                alpha = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
                r = new System.Drawing.Rectangle(0, 0, newWidth, newHeight);
                bitmapData = alpha.LockBits(r, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }

            System.Runtime.InteropServices.Marshal.Copy(alphaData, 0, bitmapData.Scan0, alphaData.Length);

            alpha.UnlockBits(bitmapData);

            return alpha;
        }

        /// <summary>
        /// This reapplies the mask of the image on the main image. This may be used 
        /// when masks are applied against part of an image using the Mask XObject.
        /// 
        /// NOTE: This only works if the bitmap passed to it is completely opaque. There use
        /// <see cref="ApplySoftMask(Bitmap, PDFCosObject)"/> instead, that sets the alpha channel.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="mask">A stencil mask that has to b applied against the image</param>
        /// <returns></returns>
        private Bitmap ApplyStencilMask(Bitmap b, PDFCosObject mask)
        {
            // Draws the input into a 32-bit ARGB copy, disposes the input, lets the byte-level
            // stencil mask set alpha, and returns the copy.
            Bitmap transp = new Bitmap(b.Width, b.Height, PixelFormat.Format32bppArgb);
            Graphics transpGraphics = Graphics.FromImage(transp);
            transpGraphics.DrawImage(b, 0, 0);
            transpGraphics.Dispose();
            b.Dispose();
            System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, transp.Width, transp.Height);
            BitmapData bitmapData = transp.LockBits(r, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] transpData = new byte[bitmapData.Stride * transp.Height];
            Marshal.Copy(bitmapData.Scan0, transpData, 0, transpData.Length);

            ApplyStencilMask(transpData, transp.Width, transp.Height, mask);

            Marshal.Copy(transpData, 0, bitmapData.Scan0, transpData.Length);

            transp.UnlockBits(bitmapData);

            return transp;
        }


        /// <summary>
        /// Applies a color mask at 32 bit level of certain image pixels
        /// </summary>
        /// <param name="b">Image whose alpha values (@ 4 mod 0) must be updated</param>
        /// <param name="lowColor">The lower bound of the colors to mask</param>
        /// <param name="highColor">The upper bound of the colors to mask</param>
        /// <returns></returns>
        private Bitmap ApplyColorKeyMask(Bitmap b, PDFColor lowColor, PDFColor highColor)
        {
            // Same copy-and-dispose pattern as the stencil mask, with the byte-level color key
            // test setting alpha to 0 inside the key range.
            Bitmap transp = new Bitmap(b.Width, b.Height, PixelFormat.Format32bppArgb);
            Graphics transpGraphics = Graphics.FromImage(transp);
            transpGraphics.DrawImage(b, 0, 0);
            transpGraphics.Dispose();
            b.Dispose();
            System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, transp.Width, transp.Height);
            BitmapData bitmapData = transp.LockBits(r, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] transpData = new byte[bitmapData.Stride * transp.Height];
            Marshal.Copy(bitmapData.Scan0, transpData, 0, transpData.Length);

            ApplyColorKeyMask(transpData, lowColor, highColor);

            Marshal.Copy(transpData, 0, bitmapData.Scan0, transpData.Length);

            transp.UnlockBits(bitmapData);

            return transp;
        }

        /// <summary>
        /// Rewrites Separation or Lab pixel data in place, working on the bitmap's own pixel
        /// format. Only 8-bit indexed bitmaps (through the palette) and 24-bit RGB bitmaps (through
        /// the bytes) are changed; the locked bytes are always written back.
        /// </summary>
        private void ConvertColorSpace(System.Drawing.Bitmap b, PDFColorSpace colorSpace)
        {
            int width = b.Width;
            int height = b.Height;

            System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, width, height);
            BitmapData bitmapData = b.LockBits(r, ImageLockMode.WriteOnly, b.PixelFormat);
            byte[] imgData = new byte[bitmapData.Stride * height];
            Marshal.Copy(bitmapData.Scan0, imgData, 0, imgData.Length);

            PDFSeparationColorSpace sep = colorSpace as PDFSeparationColorSpace;
            if (sep != null)
            {
                ConvertSeparation(imgData, b.PixelFormat, width, height, bitmapData.Stride, b, sep);
            }

            PDFLabColorSpace labCS = colorSpace as PDFLabColorSpace;
            if (labCS != null)
            {
                ConvertLab(imgData, b.PixelFormat, width, height, bitmapData.Stride, b, labCS);
            }



            Marshal.Copy(imgData, 0, bitmapData.Scan0, imgData.Length);

            b.UnlockBits(bitmapData);
        }

        /// <summary>
        /// Maps each pixel's gray level to the separation's RGB. For indexed bitmaps the palette
        /// entries in use are replaced; for 24-bit bitmaps the pixel bytes are rewritten.
        /// </summary>
        private void ConvertSeparation(byte[] data, System.Drawing.Imaging.PixelFormat format, int width, int height, int stride, Bitmap parent, PDFSeparationColorSpace sep)
        {
            if (format == PixelFormat.Format8bppIndexed)
            {
                // Bitmap.Palette returns a copy, so the edited palette must be assigned back to
                // parent for the change to take effect.
                ColorPalette cp = parent.Palette;
                Color[] newPalette = new Color[cp.Entries.Length];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        int pos = i * stride + j;
                        int index = data[pos];

                        Color col = cp.Entries[index];

                        // Gray level is (R + G + B) / 765, in 0..1, used as the tint; white
                        // (255,255,255) gives 1.0 and black gives 0.
                        PDFRgbColor pdfcol = sep.ConvertToRGB(new double[] { (col.R + col.G + col.B) / 765f });
                        col = Color.FromArgb((int)pdfcol.R, (int)pdfcol.G, (int)pdfcol.B);
                        newPalette[index] = col;
                    }

                }
                // Entries for indexes no pixel uses stay as default Color values when copied back.
                for (int i = 0; i < newPalette.Length; i++)
                {
                    cp.Entries[i] = newPalette[i];
                }
                parent.Palette = cp;
            }


            if (format == PixelFormat.Format24bppRgb)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        int pos = i * stride + j * 3;
                        //Separation colorspace conversion
                        double[] temp = new double[] { (data[pos] + data[pos + 1] + data[pos + 2]) / 765f };
                        PDFRgbColor col = sep.ConvertToRGB(temp);
                        data[pos] = col.B;
                        data[pos + 1] = col.G;
                        data[pos + 2] = col.R;
                    }
                }
            }
        }
        /// <summary>
        /// Reads each pixel's three channels as L*, a* and b*, with L scaled to 0..100 and a and b
        /// scaled into the space's /Range, then replaces them with the RGB from ConvertToRGB.
        /// </summary>
        private void ConvertLab(byte[] data, System.Drawing.Imaging.PixelFormat format, int width, int height, int stride, Bitmap parent, PDFLabColorSpace lab)
        {
            double lScale = (1d / 255d) * 100;
            // Range is [amin amax bmin bmax]; with [-128 127 -128 127], aScale = 255 / 255 = 1, so
            // byte 128 maps to a* = 128 - 128 = 0.
            double aScale = (lab.Range[1] - lab.Range[0]) / 255d;
            double bScale = (lab.Range[3] - lab.Range[2]) / 255d;
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = parent.Palette;
                Color[] newPalette = new Color[palette.Entries.Length];
                for (int k = 0; k < height; k++)
                {
                    for (int l = 0; l < width; l++)
                    {
                        int pos = k * stride + l;
                        int index = data[pos];
                        Color color = palette.Entries[index];
                        double[] sample = new double[] { lScale * color.R, aScale * color.G + lab.Range[0], bScale * color.B + lab.Range[2] };
                        PDFRgbColor rgb = lab.ConvertToRGB(sample);
                        color = Color.FromArgb((int)rgb.R, (int)rgb.G, (int)rgb.B);
                        newPalette[index] = color;
                    }

                }



                for (int k = 0; k < newPalette.Length; k++)
                {
                    palette.Entries[k] = newPalette[k];
                }

                parent.Palette = palette;
            }


            if (format == PixelFormat.Format24bppRgb)
            {
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        int pos = i * stride + j * 3;
                        // 24-bit bytes are stored B, G, R, so L comes from pos + 2, a from pos + 1
                        // and b from pos + 0.
                        double[] temp = new double[] { lScale * data[pos + 2], aScale * data[pos + 1] + lab.Range[0], bScale * data[pos + 0] + lab.Range[2] };
                        PDFRgbColor col = lab.ConvertToRGB(temp);
                        data[pos] = col.B;
                        data[pos + 1] = col.G;
                        data[pos + 2] = col.R;
                    }
                }
            }


        }


        /// <summary>
        /// Replaces the alpha of every visible pixel with one value and leaves fully transparent
        /// pixels at 0, so masking already applied is kept. Bitmaps that are not 32-bit ARGB are
        /// left unchanged.
        /// </summary>
        internal static void SetAlpha(Bitmap bitmap, byte alpha)
        {
            if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
            {
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);

                BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.WriteOnly,
                                                        PixelFormat.Format32bppArgb);


                byte[] alphaData = new byte[bitmapdata.Stride * bitmap.Height];
                System.Runtime.InteropServices.Marshal.Copy(bitmapdata.Scan0, alphaData, 0, alphaData.Length);

                for (int i = 0; i < alphaData.Length; i += 4)
                {
                    //highly transparent if SA = 10, fully transparent if SA = 0
                    if (alphaData[i + 3] != 0)
                    {
                        alphaData[i + 3] = alpha;
                    }
                }

                System.Runtime.InteropServices.Marshal.Copy(alphaData, 0, bitmapdata.Scan0, alphaData.Length);

                bitmap.UnlockBits(bitmapdata);
            }
        }



        /// <summary>
        /// Scales a tightly packed BGRA buffer by drawing it into a bitmap of the new size with
        /// GDI+ and reading the result back. The returned buffer is newWidth * 4 * newHeight bytes.
        /// </summary>
        internal static byte[] Resize(byte[] data, int width, int height, int newWidth, int newHeight)
        {
            //convert to bitmap
            Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);

            BitmapData bitmapdata = b.LockBits(rect, ImageLockMode.WriteOnly,
                                                PixelFormat.Format32bppArgb);

            Marshal.Copy(data, 0, bitmapdata.Scan0, data.Length);
            b.UnlockBits(bitmapdata);

            //now rescale
            Bitmap scaled = new Bitmap(newWidth, newHeight, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(scaled);
            g.DrawImage(b, 0, 0, newWidth, newHeight);
            g.Dispose();
            b.Dispose();

            rect = new System.Drawing.Rectangle(0, 0, newWidth, newHeight);
            bitmapdata = scaled.LockBits(rect, ImageLockMode.ReadOnly,
                                                PixelFormat.Format32bppArgb);

            data = new byte[bitmapdata.Stride * newHeight];
            Marshal.Copy(bitmapdata.Scan0, data, 0, data.Length);
            scaled.UnlockBits(bitmapdata);
            scaled.Dispose();


            return data;
        }


        /// <summary>
        /// Expands 1-bit rows into one byte per pixel, 255 for a set bit and 0 for a clear bit,
        /// most significant bit first. stride -1 means rows are ceil(width / 8) bytes; otherwise
        /// the given stride skips the row padding.
        /// </summary>
        internal static byte[] ExpandBits(byte[] data, int width, int height, int stride)
        {
            // For width 10 with stride -1, rowSize = (10 + 7) / 8 = 2, and only the top two bits
            // of each row's second byte are used.
            int rowSize = (stride != -1) ? stride : ((width + 7) / 8); 
            
            byte[] expanded = new byte[width * height];
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i += 8)
                {
                    byte val = data[(j * rowSize) + (i / 8)];
                    byte bb = (byte)(((val >> 7) & 1) * 255);
                    expanded[j * width + i] = bb;
                    if (i + 1 < width)
                    {
                        byte b2 = (byte)(((val >> 6) & 1) * 255);
                        expanded[j * width + i + 1] = b2;
                    }

                    if (i + 2 < width)
                    {
                        byte b3 = (byte)(((val >> 5) & 1) * 255);
                        expanded[j * width + i + 2] = b3;
                    }

                    if (i + 3 < width)
                    {
                        byte b4 = (byte)(((val >> 4) & 1) * 255);
                        expanded[j * width + i + 3] = b4;
                    }

                    if (i + 4 < width)
                    {
                        byte b5 = (byte)(((val >> 3) & 1) * 255);
                        expanded[j * width + i + 4] = b5;
                    }

                    if (i + 5 < width)
                    {
                        byte b6 = (byte)(((val >> 2) & 1) * 255);
                        expanded[j * width + i + 5] = b6;
                    }

                    if (i + 6 < width)
                    {
                        byte b7 = (byte)(((val >> 1) & 1) * 255);
                        expanded[j * width + i + 6] = b7;
                    }

                    if (i + 7 < width)
                    {
                        byte b8 = (byte)(((val) & 1) * 255);
                        expanded[j * width + i + 7] = b8;
                    }
                }
            }

            return expanded;
        }

        #endregion

        #endregion
    }
}
