using System.Drawing;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Text;

namespace Vallator.ToolKit.PDF
{
	/// <summary>
	/// Represents text from a PDF file.
	/// </summary>
	internal class PDFTextObject
	{
		#region PROPERTIES

		internal string Text { get; private set; }
		private PDFTextRun textRun { get; set; }
		internal string FontName { get { return textRun.FontName; } }
		internal double FontSize { get { return textRun.FontSize; } }
		private DisplayRectangle DisplayBounds { get; set; }
		internal PDFRectangle PDFBounds { get; private set; }
		internal PDFGlyphCollection Glyphs { get; private set; }
		internal RectangleF PDFBoundsRect { get { return new RectangleF((float)PDFBounds.LLX, (float)PDFBounds.URY, 
																		(float)PDFBounds.Width, (float)PDFBounds.Height); } }

		#endregion PROPERTIES

		#region CONSTRUCTORS

		internal PDFTextObject(PDFTextRun textRun)
		{
			this.textRun = textRun;
			Text = textRun.Text;
			DisplayBounds = textRun.DisplayBounds;
			PDFBounds = textRun.PDFBounds;
			Glyphs = textRun.Glyphs;
		}

		#endregion CONSTRUCTORS

		#region METHODS

		/// <summary>
		/// Returns true if "nextRun" is just after this PDFTextObject in the document.
		/// </summary>
		private bool IsJustBefore(PDFTextRun nextRun)
		{
			return (System.Math.Abs(DisplayBounds.Top - nextRun.DisplayBounds.Top) < 0.001) &&
					(nextRun.DisplayBounds.Left - DisplayBounds.Left < DisplayBounds.Width + 0.001);
		}

		/// <summary>
		/// Appends text to the PDFTextObject.
		/// </summary>
		private void Append(PDFTextRun nextRun)
		{
			Text += nextRun.Text;
			DisplayBounds.Width += nextRun.DisplayBounds.Width;
		}


		/// <summary>
		/// Displays the text characters
		/// </summary>
		public override string ToString()
		{
			return Text;
		}


		#endregion METHODS
	}
}
