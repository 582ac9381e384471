using System.Drawing;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace ScanToPDF.Plugin.OCRRecognition
{
	/// <summary>
	/// Represents an extracted text.
	/// </summary>
	public class OCRToken : IOCRToken
	{
		#region properties
		/// <summary>
		/// Get/set the text of the token.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Get/set the coordinates of the token in the image.
		/// </summary>
		public RectangleF Coordinates { get; set; }

		/// <summary>
		/// Get/set the angle of the token.
		/// </summary>
		public float Angle { get; set; }

		public bool ContainedIn(RectangleF coordinates)
		{
			// True only when the whole token rectangle lies inside the given area, not when it
			// merely overlaps it.
			return coordinates.Contains(Coordinates);
		}

		public bool IsEndOfLineMarker
		{
			// A token whose text is exactly a newline marks a line end.
			get { return (Text == "\n"); }
		}

		/// <summary>
		/// OCR coordinates are taken from the page image, never absolute PDF page coordinates.
		/// </summary>
		public bool AbsoluteCoordinates
		{
			get { return false; }
		}

		/// <summary>
		/// The word is placed where it was read, not centred in a box.
		/// </summary>
		public bool IsBoxed
		{
			get { return false; }
		}

		/// <summary>
		/// The face of Font.
		/// </summary>
		public string FontName
		{
			get { return "Helvetica"; }
		}

		/// <summary>
		/// The size of Font in hundredths.
		/// </summary>
		public float FontSize
		{
			get { return (float)(Font.Size * 100); }
		}
		
		public PDFFont Font
		{
			get
			{
				// Starts from the token's height as the font size.
				var pdfFont = new PDFFont(GARSALIX.Components.PDF4NET.Graphics.FontFace.Helvetica, Coordinates.Height + 0.01f);
				int n = 0;
				// Grows the size in 0.01 steps until the measured text reaches the box width, at
				// most 100 times, so the size ends at most 1.0 above the starting height plus
				// 0.01.
				while (pdfFont.MeasureString(Text) < Coordinates.Width && n < 100)
				{
					n++;
					pdfFont.Size += 0.01f;
				}
				return pdfFont;
			}
		}
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		private OCRToken()
		{
			Text = string.Empty;
			Angle = 0;
		}
		
		/// <summary>
		/// Constructs an instance of the class with the given text and coordinates.
		/// </summary>
		public OCRToken(string text, RectangleF coordinates)
			: this()
		{
			Text = text;
			Coordinates = coordinates;
		}

		/// <summary>
		/// Constructs an instance of the class with the given text, coordinates and angle.
		/// </summary>
		public OCRToken(string text, RectangleF coordinates, float angle)
			: this(text, coordinates)
		{
			Angle = angle;
		}
	}
}
