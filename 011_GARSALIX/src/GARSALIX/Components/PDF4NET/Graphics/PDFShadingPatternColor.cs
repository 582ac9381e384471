using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// This class describes shading pattern color
	/// </summary>
	public class PDFShadingPatternColor : PDFColor
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFShadingPatternColor"/> class
		/// </summary>
		/// <param name="shadingPattern">Pattern</param>
		public PDFShadingPatternColor(PDFShadingPattern shadingPattern)
			: base(new PDFPatternColorSpace(shadingPattern))
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the shading pattern
		/// </summary>
		public PDFShadingPattern Pattern
		{
			get
			{
				// Any null pattern here makes the getters and the operator methods below throw.
				return (ColorSpace as PDFPatternColorSpace).Pattern as PDFShadingPattern;
			}
		}
		#endregion
		#region Methods

		#region Overrides

		/// <summary>
		/// Returns string representation of this class (pattern name)
		/// </summary>
		public override string ToString()
		{
			return Pattern.Name;
		}

		public override bool Equals(object obj)
		{
			PDFShadingPatternColor other = (obj as PDFShadingPatternColor);
			if (other == null)
				return false;
			// Patterns are compared with ==, so two colors are equal only when the same pattern
			// object, or an == match, is shared.
			return other.Pattern == Pattern;
		}

		public override int GetHashCode()
		{
			return Pattern.GetHashCode();
		}

		/// <summary>
		/// Clones current <see cref="PDFShadingPatternColor"/>
		/// </summary>
		public override object Clone()
		{
			PDFShadingPatternColor copyColor = new PDFShadingPatternColor(Pattern);
			return copyColor;
		}

		internal override string GetStrokingColorOperator()
		{
			// The pattern name is written before SCN, so the pattern must already have its name
			// when content is emitted.
			return ToString() + " SCN";
		}

		internal override string GetNonStrokingColorOperator()
		{
			return ToString() + " scn";
		}

		internal override double[] GetColorValues()
		{
			// A single zero component is returned because a pattern color has no numeric values of
			// its own.
			double[] components = new double[1];
			return components;
		}

		internal override void SetGradientBounds(double[] bounds)
		{
			// Only linear gradients are updated; other shading patterns keep their coordinates.
			PDFLinearGradientPattern linearPattern = Pattern as PDFLinearGradientPattern;
			if (linearPattern != null)
			{
				if (linearPattern.IsHorizontal)
				{
					// A horizontal gradient takes its x range from bounds[0] and bounds[2], so
					// bounds needs at least four entries, for example 10, 0, 200, 0.
					linearPattern.Coordinates = new double[] { bounds[0], 0, bounds[2], 0 };
				}
				else
				{
					// A vertical gradient takes its y range from bounds[1] and bounds[3].
					linearPattern.Coordinates = new double[] { 0, bounds[1], 0, bounds[3] };
				}
			}
		}

		#endregion
		#endregion
	}
}
