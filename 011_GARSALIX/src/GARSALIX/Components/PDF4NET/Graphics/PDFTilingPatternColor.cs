using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// This class describes tiling pattern color
	/// </summary>
	public class PDFTilingPatternColor : PDFColor
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFTilingPatternColor"/> class
		/// </summary>
		/// <param name="tillingPattern">The tiling pattern object</param>
		public PDFTilingPatternColor(PDFTilingPattern tillingPattern)
			: base(new PDFPatternColorSpace(tillingPattern))
		{
		}
		#endregion

		/// <summary>
		/// Gets the tiling pattern object
		/// </summary>
		public PDFTilingPattern Pattern
		{
			get
			{
				// The cast to PDFTilingPattern gives null if the color space holds another pattern
				// type.
				return (ColorSpace as PDFPatternColorSpace).Pattern as PDFTilingPattern;
			}
		}

		#region Methods

		#region Overrides

		/// <summary>
		/// Returns string representation of this class (pattern name)
		/// </summary>
		public override string ToString()
		{
			return Pattern.Name;
		}

		/// <summary>
		/// Returns true if the current instance of <see cref="PDFTilingPatternColor"/> equals to another instance
		/// </summary>
		public override bool Equals(object obj)
		{
			PDFTilingPatternColor other = (obj as PDFTilingPatternColor);
			if (other == null)
				return false;
			// Equality rests on the pattern alone, matching the hash code taken from it.
			return other.Pattern == Pattern;
		}

		/// <summary>
		/// Returns the hash code of the object
		/// </summary>
		public override int GetHashCode()
		{
			return Pattern.GetHashCode();
		}

		/// <summary>
		/// Clones current <see cref="PDFTilingPatternColor"/>
		/// </summary>
		public override object Clone()
		{
			PDFTilingPatternColor copyColor = new PDFTilingPatternColor(Pattern);
			return copyColor;
		}

		internal override string GetStrokingColorOperator()
		{
			return ToString() + " SCN";
		}

		internal override string GetNonStrokingColorOperator()
		{
			return ToString() + " scn";
		}

		internal override double[] GetColorValues()
		{
			// A pattern color carries no numeric components, so one zero value is returned.
			double[] components = new double[1];
			return components;
		}

		#endregion
		#endregion
	}
}
