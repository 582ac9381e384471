/*
 * Builds a PDF Type1 font from metrics files, or wraps an existing font dictionary, and answers
 * width and height queries from it. The file constructor picks AFM or PFM parsing by extension.
 * CreateFontDictionary then turns the metrics into a /Font dictionary with a 256-entry /Widths
 * array, a /FontDescriptor and, optionally, an embedded compressed font file. LoadFontMetrics
 * reads that descriptor back into fontMetrics. The other constructors either reuse another font's
 * dictionary and width table or rebuild the table from a dictionary's /Widths. Text is encoded
 * through code page 1252, and the byte code indexes charWidths for widths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Defines font based on Type1 font.
    /// </summary>
    public sealed class PostScriptFont : PDFFontBase
    {
        /// <summary>
        /// Width per code page 1252 byte value, in the same units as the /Widths array; the
        /// size-change constructor shares this array with its source rather than copying it.
        /// </summary>
        private double[] charWidths;

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PostScriptFont"/> class.
        /// </summary>
        /// <param name="metricsFile">Path to Type1 font metrics file (AFM or PFM).</param>
        /// <param name="fontDataFile">Path to Type1 font data file (PFB).</param>
        /// <param name="size">Font size.</param>
        /// <param name="embed">Gets or sets the value indicating whether the font file should be embedded into the PDF file.</param>
        /// <remarks><para>If the file with the specified name doesn't exist or has bad format, then exception will be thrown.</para></remarks>
        public PostScriptFont(string metricsFile, string fontDataFile, float size, bool embed)
        {
            this.Size = size;
            Type1FontMetrics
                metrics;
            // The extension test ignores case through ToLower; any extension other than .afm or
            // .pfm throws.
            if (metricsFile.ToLower().EndsWith(".afm"))
            {
                metrics = GARSALIX.Components.PDF4NET.Graphics.AFMParser.LoadAFM(metricsFile);
            }
            else if (metricsFile.ToLower().EndsWith(".pfm"))
            {
                PfmFontReader reader = new PfmFontReader(metricsFile);
                metrics = reader.ReadFontMetrics();
            }
            else
            {
                throw new Exception("File \"" + metricsFile + "\" is not valid Type1 metrics file.");
            }
            // The data file is passed only when embed is true, and null leaves the descriptor
            // without /FontFile; this must run before LoadFontMetrics, which reads the descriptor
            // out of FontDictionaryObject.
            this.FontDictionaryObject = this.CreateFontDictionary(metrics, embed ? fontDataFile : null);
            this.LoadFontMetrics();
        }

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PostScriptFont"/> class from the same <see cref="PostScriptFont"/> object.
        /// </summary>
        /// <param name="font"><see cref="PostScriptFont"/> that has to be cloned.</param>
        /// <param name="size">Font size of the new <see cref="PostScriptFont"/> object.</param>
        public PostScriptFont(PostScriptFont font, double size)
        {
            this.Size = size;
            this.Bold = font.Bold;
            this.Italic = font.Italic;
            this.Underline = font.Underline;
            this.Strikethrough = font.Strikethrough;
            this.Overline = font.Overline;
            // The new font shares the dictionary object and width table with the source, so only
            // Size and the copied style flags differ between them.
            this.FontDictionaryObject = font.FontDictionaryObject;
            this.charWidths = font.charWidths;
            this.LoadFontMetrics();
        }

        /// <summary>
        /// Rebuilds the width table from an existing font dictionary; characters outside
        /// /FirstChar../LastChar, or past the end of /Widths, keep width 0, and so do all of them
        /// when there is no /Widths.
        /// </summary>
        internal PostScriptFont(PDFCosObject fontDictionaryObject)
        {
            this.FontDictionaryObject = fontDictionaryObject;
            PDFArray
                cW = fontDictionaryObject.Dictionary.GetValue("/Widths", (PDFArray)null);
            charWidths = new double[256];
            if (cW != null)
            {
                double[] arrWidths = cW.ToDoubleArray();
                // Missing /FirstChar and /LastChar default to 0 and 255.
                int firstChar = fontDictionaryObject.Dictionary.GetValue
                    ("/FirstChar", 0), lastChar = fontDictionaryObject.Dictionary.GetValue("/LastChar", 255);
                int start = Math.Max(firstChar, 0);
                int end = Math.Min(lastChar, charWidths.Length - 1);
                // Entries are indexed from /FirstChar, so with /FirstChar 32 and a 95-entry array,
                // code 32 takes entry 0 and code 126 takes entry 94.
                for (int i = start; i <= end && i - firstChar < arrWidths.Length; i++)
                {
                    charWidths[i] = arrWidths[i - firstChar];
                }
            }
            // Size is not set by this constructor.
            this.LoadFontMetrics();
        }

        /// <summary>
        /// Gets or sets the value indicating whether the font is bold.
        /// </summary>
        public override bool Bold
        {
            get {
                return base.Bold;
            }
            set {
                base.Bold = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the font is italic.
        /// </summary>
        public override bool Italic {
            get {
                return base.Italic;
            }
            set {
                base.Italic = value;
            }
        }

        private PDFCosObject CreateFontDictionary(Type1FontMetrics pfmFile, string fontDataFile)
        {
            // Every code 0..255 gets a width; codes absent from CharMetrics take AverageWidth,
            // which for PFM input is the space width.
            this.charWidths = new double[256];
            for (int i = 0; i < 256; i++)
            {
                if (pfmFile.CharMetrics.ContainsKey(i))
                {
                    this.charWidths[i] = pfmFile.CharMetrics[i];
                }
                else
                {
                    this.charWidths[i] = pfmFile.AverageWidth;
                }
            }

            PDFCosObject fontDescriptorDict = new PDFCosObject();
            fontDescriptorDict.Dictionary.SetName("/Type", "/FontDescriptor");
            fontDescriptorDict.Dictionary.SetName("/FontName", "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(pfmFile.FontName));
            fontDescriptorDict.Dictionary.SetDouble("/CapHeight", pfmFile.CapHeight);
            fontDescriptorDict.Dictionary.SetDouble("/Ascent", pfmFile.Ascender);
            fontDescriptorDict.Dictionary.SetDouble("/Descent", pfmFile.Descender);
            fontDescriptorDict.Dictionary.SetDouble("/ItalicAngle", pfmFile.ItalicAngle);
            fontDescriptorDict.Dictionary.SetDouble("/StemV", pfmFile.StdVW);
            fontDescriptorDict.Dictionary.SetArray("/FontBBox", new PDFArray(pfmFile.FontBBox));
            fontDescriptorDict.Dictionary.SetInt("/Flags", pfmFile.Flags);

            if (fontDataFile != null)
            {
                int[] lengths = new int[3];

                // The out argument replaces the array allocated above with the three segment
                // lengths, which go into /Length1, /Length2 and /Length3.
                MemoryStream mstream = PfbFontReader.ReadFontFile(fontDataFile, out lengths);
                PDFCosObject fontFileDict = new PDFCosObject();
                // Compressed with FlateEncode to match the /FlateDecode filter set below.
                fontFileDict.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(mstream.ToArray());
                mstream.Close();
                fontFileDict.Dictionary.SetName("/Filter", "/FlateDecode");
                fontFileDict.Dictionary.SetInt("/Length1", lengths[0]);
                fontFileDict.Dictionary.SetInt("/Length2", lengths[1]);
                fontFileDict.Dictionary.SetInt("/Length3", lengths[2]);

                fontDescriptorDict.Dictionary.SetCosObject("/FontFile", fontFileDict);
            }
            PDFCosObject fontDict = new PDFCosObject();
            fontDict.Dictionary.SetName("/Type", "/Font");
            fontDict.Dictionary.SetName("/Subtype", "/Type1");
            fontDict.Dictionary.SetName("/BaseFont", "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(pfmFile.FontName));
            fontDict.Dictionary.SetName("/Name", "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(pfmFile.FontName));
            // WinAnsiEncoding matches the code page 1252 encoding used by EncodeText and
            // GetCharWidth, so one byte code indexes both /Widths and charWidths.
            fontDict.Dictionary.SetName("/Encoding", "/WinAnsiEncoding");
            // With FirstChar 0 and LastChar 255 the /Widths index equals the character code, which
            // the dictionary constructor relies on when reading the array back.
            fontDict.Dictionary.SetInt("/FirstChar", 0);
            fontDict.Dictionary.SetInt("/LastChar", 255);
            PDFArray widths = new PDFArray(charWidths);
            fontDict.Dictionary.SetArray("/Widths", widths);
            fontDict.Dictionary.SetCosObject("/FontDescriptor", fontDescriptorDict);

            return fontDict;
        }

        private void LoadFontMetrics()
        {
            // If there is no descriptor, fontMetrics is not assigned here; the /FontName default
            // "/" becomes an empty name once Substring(1) drops the leading slash.
            PDFDictionary fontDescriptorDict = base.FontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);
            if (fontDescriptorDict != null)
            {
                string
                    fontName = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(fontDescriptorDict.GetValue("/FontName", "/").Substring(1));
                string fontBBox = fontDescriptorDict.GetValue("/FontBBox", "[0 0 0 0]");
                double ascent = fontDescriptorDict.GetValue("/Ascent", 0.0), descent = fontDescriptorDict.GetValue("/Descent", 0.0), leading = fontDescriptorDict.GetValue("/Leading", 0.0), 
                    capHeight = fontDescriptorDict.GetValue("/CapHeight", 0.0), xHeight = fontDescriptorDict.GetValue("/XHeight", 0.0), 
                    stemV = fontDescriptorDict.GetValue("/StemV", 0.0), stemH = fontDescriptorDict.GetValue("/StemH", 0.0), 
                    avgWidth = fontDescriptorDict.GetValue("/AvgWidth", 0.0), maxWidth = fontDescriptorDict.GetValue("/MaxWidth", 0.0);

                fontMetrics = new PDFFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, fontBBox);
            }
        }

        #region PDFFontBase implementation

        internal override double AbsoluteHeight {
            get {
                // Lookup order is /CapHeight, then /Ascent, then 750, and a negative value counts
                // as missing. The value is scaled by Size / 1000, so size 12 with /CapHeight 700
                // gives 8.4.
                double capHeight = 750;

                PDFDictionary fontDescriptorDict = base.FontDictionaryObject.Dictionary.GetValue
                    ("/FontDescriptor", (PDFDictionary)null);
                capHeight = fontDescriptorDict.GetValue("/CapHeight", -1.0);
                if (capHeight < 0)
                {
                    capHeight = fontDescriptorDict.GetValue("/Ascent", -1.0);
                    if (capHeight < 0)
                    {
                        capHeight = 750;
                    }
                }
                return (Size * capHeight)/1000;
            }
        }

        internal override double Height {
            get {
                // Line height is the font size itself.
                return Size;
            }
        }

        internal override bool IsWordSpacingSupported {
            get {
                return true;
            }
        }

        internal override byte[] EncodeText(string str)
        {
            // Wraps the escaped text in parentheses to form a PDF literal string, then encodes the
            // whole string, parentheses included, in code page 1252.
            str = "(" + this.PDFEscapeString(str) + ")";
            Encoding en1252 = Encoding.GetEncoding(1252);
            byte[] data1252 = en1252.GetBytes(str);

            return data1252;
        }

        public override double GetCharWidth(char charCode)
        {
            Encoding en1252 = Encoding.GetEncoding(1252);
            // The single character becomes one code page 1252 byte, and that byte value is the
            // index into the 256-entry width table.
            byte[] data1252 = en1252.GetBytes(new char[] { charCode });
            double width = 0;
            if (data1252[0] < charWidths.Length)
            {
                width = charWidths[data1252[0]];
            }
            return width;
        }

        #endregion
    }
}
