/*
 * Holds text layout settings as plain properties with no validation; the constructor sets clipping
 * to ClipGlyphs, alignment to TopLeft, and orientation and line spacing to zero.
 */
using PDFClipText = GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText;
using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	public class PDFTextFormatOptions
	{
		/// <summary>
		/// Protected, unlike the other fields, so subclasses can read or change it directly.
		/// </summary>
		protected double lineSpacing;
		protected bool breakLongWords;
		private PDFClipText clipText;
		private double orientation;
		private PDFTextAlign align;
		/// <summary>
		/// Not set in the constructor, so it starts at zero, just as breakLongWords starts false.
		/// </summary>
		private double firstLineIndent;
		private bool keepWhiteSpaces;
		public PDFTextFormatOptions()
		{
			this.clipText = PDFClipText.ClipGlyphs;
			this.orientation = 0.0;
			this.lineSpacing = 0.0;
			this.align = PDFTextAlign.TopLeft;
			this.keepWhiteSpaces = false;
		}
		/// <summary>
		/// Stored as given with no range check, so negative values pass through.
		/// </summary>
		public double LineSpacing
		{
			get
			{
				return this.lineSpacing;
			}
			set
			{
				this.lineSpacing = value;
			}
		}
		public bool BreakLongWords
		{
			get
			{
				return this.breakLongWords;
			}
			set
			{
				this.breakLongWords = value;
			}
		}
		public PDFClipText ClipText
		{
			get
			{
				return this.clipText;
			}
			set
			{
				this.clipText = value;
			}
		}
		public double Orientation
		{
			get
			{
				return this.orientation;
			}
			set
			{
				this.orientation = value;
			}
		}
		public PDFTextAlign Align
		{
			get
			{
				return this.align;
			}
			set
			{
				this.align = value;
			}
		}
		public double FirstLineIndent
		{
			get
			{
				return this.firstLineIndent;
			}
			set
			{
				this.firstLineIndent = value;
			}
		}
		public bool KeepWhiteSpaces
		{
			get
			{
				return this.keepWhiteSpaces;
			}
			set
			{
				this.keepWhiteSpaces = value;
			}
		}
	}
}
