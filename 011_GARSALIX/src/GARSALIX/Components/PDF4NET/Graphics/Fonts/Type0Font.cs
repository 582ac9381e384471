/*
 * Wraps a Type 0 font dictionary already found in a PDF and exposes metrics taken from the
 * descriptor of its first descendant font. The constructor stores the dictionary and loads
 * PDFFontMetrics right away; AbsoluteHeight reads the descriptor again on every call. Text is
 * encoded as a PDF literal string in code page 1252. Character widths come from the dictionary's
 * /Widths array, and word spacing is reported as unsupported.
 */
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// Summary description for Type0Font.
	/// </summary>
	public class Type0Font: PDFFontBase
	{
		#region Internal Methods
		/// <summary>
		/// The dictionary has to be assigned before LoadFontMetrics, because that method reads
		/// FontDictionaryObject.
		/// </summary>
		internal Type0Font(PDFCosObject fontDictionaryObject)
		{
			FontDictionaryObject = fontDictionaryObject;
			LoadFontMetrics();
		}

		/// <summary>
		/// Cap height comes from the first descendant font's descriptor. It falls back to Ascent
		/// and then to 750 (also when there is no descendant font or descriptor), and is scaled
		/// from 1000-unit glyph space by the font size. For example, size 12 with CapHeight 700
		/// gives 8.4.
		/// </summary>
		internal override double AbsoluteHeight
		{
			get
			{
                double capHeight = 750;
                PDFDictionary fontDescriptor = null;
                PDFArray kids = this.FontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
                PDFDictionary descendantFont = (kids != null) ? kids.dictItem(0) : null;
                fontDescriptor = (descendantFont != null) ? descendantFont.GetValue("/FontDescriptor", (PDFDictionary)null) : null;
                if (fontDescriptor == null)
                    return Size*capHeight/1000.0;
                capHeight = fontDescriptor.GetValue("/CapHeight", -1.0);
				if(capHeight < 0)
				{
                    capHeight = fontDescriptor.GetValue("/Ascent", -1.0);
					if(capHeight < 0)
						capHeight = 750.0;
				}
				return Size*capHeight/1000.0;
			}
		}

		/// <summary>
		/// Returns the font size unscaled, unlike AbsoluteHeight, which scales a glyph-space
		/// height.
		/// </summary>
		internal override double Height
		{
			get
			{
				return Size;
			}
		}

		internal override bool IsWordSpacingSupported
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Internal Overided Methods

		/// <summary>
		/// If there is no /DescendantFonts array, no first entry or no /FontDescriptor, fontMetrics
		/// is left as it was.
		/// </summary>
		private void LoadFontMetrics()
		{
			PDFDictionary fontDescriptor = null;
            PDFArray descendantFonts = this.FontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
			if(descendantFonts != null)
			{
                PDFDictionary descendantFont = descendantFonts.dictItem(0);
				if(descendantFont != null)
				{
					fontDescriptor = descendantFont.GetValue("/FontDescriptor", (PDFDictionary)null);
				}
			}

			if(fontDescriptor != null)
			{
				// The default "/" leaves an empty name after the leading slash is dropped;
				// "/Arial#20Bold" unescapes to "Arial Bold".
				string fontName = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(fontDescriptor.GetValue("/FontName", "/").Substring(1));
                string fontBBox = fontDescriptor.GetValue("/FontBBox", "[0 0 0 0]");
                // A missing numeric entry becomes 0 here, unlike AbsoluteHeight, which falls back
                // to Ascent or 750.
                double ascent = fontDescriptor.GetValue("/Ascent", 0.0);
                double descent = fontDescriptor.GetValue("/Descent", 0.0);
                double leading = fontDescriptor.GetValue("/Leading", 0.0);
                double capHeight = fontDescriptor.GetValue("/CapHeight", 0.0);
                double xHeight = fontDescriptor.GetValue("/XHeight", 0.0);
                double stemV = fontDescriptor.GetValue("/StemV", 0.0);
                double stemH = fontDescriptor.GetValue("/StemH", 0.0);
                double avgWidth = fontDescriptor.GetValue("/AvgWidth", 0.0);
                double maxWidth = fontDescriptor.GetValue("/MaxWidth", 0.0);
				fontMetrics = new PDFFontMetrics(fontName, ascent, descent, leading, capHeight,
					xHeight, stemV, stemH, avgWidth, maxWidth, fontBBox);
			}
		}
		#endregion

		/// <summary>
		/// Wraps the escaped text in parentheses to form a literal string, then encodes the whole
		/// string, brackets included, as single-byte Windows-1252.
		/// </summary>
		internal override byte[] EncodeText(string text)
		{
			byte[] retval = null;
			text = "(" + PDFEscapeString(text) + ")";
			Encoding winAnsiEncoding = Encoding.GetEncoding(1252);
			retval = winAnsiEncoding.GetBytes(text);
			return retval;
		}

		/// <summary>
		/// The character code is used directly as the array index, so 'A' (65) reads element 65; a
		/// missing /Widths gives width 0.
		/// </summary>
		public override double GetCharWidth(char charCode)
		{
			double width = 0.0;
            PDFArray widths = this.FontDictionaryObject.Dictionary["/Widths"] as PDFArray;
			if(widths != null)
			{
                width = widths.doubleItem(charCode);
			}
			return width;
		}
	}
}
