
namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Simple wrapper for a solid color.
	/// </summary>
	public class PDFBrush
	{
		/// <summary>
		/// The color used by this brush
		/// </summary>
		protected PDFColor color;

		/// <summary>
		/// Initializes a new White PDFBrush.
		/// </summary>
		public PDFBrush()
			: this(new PDFRgbColor(0xff, 0xff, 0xff))
		{

		}

		/// <summary>
		/// Initializes a new solid PDFBrush using the specified PDFBrush as prototype.
		/// </summary>
		public PDFBrush(PDFBrush brush)
		{
			// A null prototype yields white, matching the parameterless constructor; the color is
			// cloned so later edits to the prototype's color do not reach this brush.
			PDFColor col = brush != null ? brush.Color : new PDFRgbColor(0xff, 0xff, 0xff);
			this.color = (PDFColor)col.Clone();
		}

		/// <summary>
		/// Initializes a new solid PDFBrush using the specified PDFColor.
		/// </summary>
		public PDFBrush(PDFColor color)
		{
			// The color is stored by reference, not copied, so changing it later also changes this
			// brush.
			this.color = color;
		}

		/// <summary>
		/// Gets or sets the color used by this brush.
		/// </summary>
		public virtual PDFColor Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}
	}
}
