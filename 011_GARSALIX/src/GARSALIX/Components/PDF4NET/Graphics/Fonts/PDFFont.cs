using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using UglyToad.PdfPig.Fonts.AdobeFontMetrics;
using UglyToad.PdfPig.Fonts.Encodings;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// One of the 14 standard Type 1 fonts that every PDF viewer has (Helvetica, Times, Courier
	/// with their bold and italic faces, Symbol, ZapfDingbats). Nothing is embedded: the font
	/// dictionary names the font, text is written in WinAnsiEncoding (Symbol and ZapfDingbats use
	/// their own encoding), and the character widths come from the Adobe font metrics of the font.
	/// </summary>
	public class PDFFont : PDFFontBase
	{
		/// <summary>
		/// /BaseFont names of the standard fonts.
		/// </summary>
		internal static readonly string[] StandardFontNames = new string[] {
			"/Helvetica", "/Helvetica-Bold", "/Helvetica-Oblique", "/Helvetica-BoldOblique",
			"/Times-Roman", "/Times-Bold", "/Times-Italic", "/Times-BoldItalic",
			"/Courier", "/Courier-Bold", "/Courier-Oblique", "/Courier-BoldOblique",
			"/Symbol", "/ZapfDingbats"
		};

		private FontFace fontFace;
		private AdobeFontMetrics afm;
		private Dictionary<int, double> widthsByCode;

		public PDFFont(FontFace fontFace, double size)
		{
			this.fontFace = fontFace;
			this.Size = size;
			this.FontDictionaryObject = new PDFCosObject();
			this.FontDictionaryObject.Dictionary.SetName("/Type", "/Font");
			this.FontDictionaryObject.Dictionary.SetName("/Subtype", "/Type1");
			if (fontFace != FontFace.Symbol && fontFace != FontFace.ZapfDingbats)
			{
				this.FontDictionaryObject.Dictionary.SetName("/Encoding", "/WinAnsiEncoding");
			}
			UpdateBaseFont();
		}

		/// <summary>
		/// A standard font read from a document.
		/// </summary>
		internal PDFFont(PDFCosObject fontDictionaryObject)
		{
			this.FontDictionaryObject = fontDictionaryObject;
			string baseFont = fontDictionaryObject.Dictionary.GetString("/BaseFont", "/Helvetica");
			int index = Array.IndexOf<string>(StandardFontNames, baseFont);
			if (index < 0)
			{
				index = 0;
			}
			// The names come in groups of four faces: regular, bold, italic, bold italic.
			this.fontFace = index < 4 ? FontFace.Helvetica : index < 8 ? FontFace.TimesRoman : index < 12 ? FontFace.Courier :
				index == 12 ? FontFace.Symbol : FontFace.ZapfDingbats;
			base.Bold = index < 12 && (index % 4 == 1 || index % 4 == 3);
			base.Italic = index < 12 && index % 4 >= 2;
			LoadMetrics(StandardFontNames[index]);
		}

		public FontFace FontFace
		{
			get { return fontFace; }
		}

		public override bool Bold
		{
			get { return base.Bold; }
			set
			{
				base.Bold = value;
				UpdateBaseFont();
			}
		}

		public override bool Italic
		{
			get { return base.Italic; }
			set
			{
				base.Italic = value;
				UpdateBaseFont();
			}
		}

		/// <summary>
		/// Ascent in points.
		/// </summary>
		internal override double AbsoluteHeight
		{
			get { return Size * fontMetrics.Ascent / 1000; }
		}

		/// <summary>
		/// Distance between two lines in points: ascent plus descent, at least the font size.
		/// </summary>
		internal override double Height
		{
			get
			{
				double referenceHeight = fontMetrics.Ascent + Math.Abs(fontMetrics.Descent);
				return referenceHeight > 1000 ? referenceHeight / 1000 * Size : Size;
			}
		}

		/// <summary>
		/// Single-byte text, so the word spacing operator works.
		/// </summary>
		internal override bool IsWordSpacingSupported
		{
			get { return true; }
		}

		/// <summary>
		/// The text as a literal string operand in the font's single-byte encoding.
		/// </summary>
		internal override byte[] EncodeText(string text)
		{
			return System.Text.Encoding.GetEncoding(1252).GetBytes("(" + PDFEscapeString(text) + ")");
		}

		/// <summary>
		/// Width of the character in thousandths of the font size; characters the font does not
		/// have count as its missing width (0).
		/// </summary>
		public override double GetCharWidth(char charCode)
		{
			byte[] code = System.Text.Encoding.GetEncoding(1252).GetBytes(new char[] { charCode });
			double width;
			if (code.Length == 1 && widthsByCode.TryGetValue(code[0], out width))
			{
				return width;
			}
			return 0;
		}

		/// <summary>
		/// Picks the face that matches FontFace, Bold and Italic and loads its metrics.
		/// </summary>
		private void UpdateBaseFont()
		{
			int index;
			switch (fontFace)
			{
				case FontFace.TimesRoman:
					index = 4;
					break;
				case FontFace.Courier:
					index = 8;
					break;
				case FontFace.Symbol:
					index = 12;
					break;
				case FontFace.ZapfDingbats:
					index = 13;
					break;
				default:
					index = 0;
					break;
			}
			if (index < 12)
			{
				index += (Bold ? 1 : 0) + (Italic ? 2 : 0);
			}
			this.FontDictionaryObject.Dictionary.SetName("/BaseFont", StandardFontNames[index]);
			LoadMetrics(StandardFontNames[index]);
		}

		private void LoadMetrics(string baseFont)
		{
			afm = Standard14.GetAdobeFontMetrics(baseFont.Substring(1));
			widthsByCode = new Dictionary<int, double>();
			bool builtInEncoding = baseFont == "/Symbol" || baseFont == "/ZapfDingbats";
			double widthSum = 0;
			double maxWidth = 0;
			foreach (KeyValuePair<string, AdobeFontMetricsIndividualCharacterMetric> metric in afm.CharacterMetrics)
			{
				double width = metric.Value.Width.X;
				widthSum += width;
				maxWidth = Math.Max(maxWidth, width);
				if (builtInEncoding && metric.Value.CharacterCode >= 0)
				{
					widthsByCode[metric.Value.CharacterCode] = width;
				}
			}
			if (!builtInEncoding)
			{
				for (int code = 0; code < 256; code++)
				{
					string name = WinAnsiEncoding.Instance.GetName(code);
					AdobeFontMetricsIndividualCharacterMetric metric;
					if (name != null && afm.CharacterMetrics.TryGetValue(name, out metric))
					{
						widthsByCode[code] = metric.Width.X;
					}
				}
			}
			string bbox = string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} {3}]",
				afm.BoundingBox.Left, afm.BoundingBox.Bottom, afm.BoundingBox.Right, afm.BoundingBox.Top);
			fontMetrics = new PDFFontMetrics(afm.FontName, afm.Ascender, afm.Descender, 0,
				afm.CapHeight, afm.XHeight, 0, 0,
				afm.CharacterMetrics.Count > 0 ? widthSum / afm.CharacterMetrics.Count : 0, maxWidth, bbox);
		}
	}
}
