using System;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Provides methods for filling shapes with a linear gradient.
	/// </summary>
	public class PDFLinearGradientBrush : PDFBrush
	{
		/// <summary>
		/// Instantiates a new linear gradient brush.
		/// </summary>
		public PDFLinearGradientBrush()
		{
			PDFLinearGradientPattern pattern = new PDFLinearGradientPattern();
			Color = new PDFShadingPatternColor(pattern);
		}

		/// <summary>
		/// Gets or sets the color of this brush.
		/// </summary>
		public override PDFColor Color
		{
			get
			{
				return base.Color;
			}
			set
			{
				// Only a shading pattern color whose pattern is a PDFLinearGradientPattern is
				// accepted. The LinearGradientPattern accessor casts without checking, relying on
				// this.
				PDFShadingPatternColor patternColor = value as PDFShadingPatternColor;
				if (patternColor == null)
				{
					throw new ArgumentOutOfRangeException("Color", "The color of a PDFLinearGradientBrush must be a PDFShadingPatternColor instance.");
				}

				PDFLinearGradientPattern pattern = patternColor.Pattern as PDFLinearGradientPattern;
				if (pattern == null)
				{
					throw new ArgumentOutOfRangeException("Color", "The underlying pattern of the PDFLinearGradientBrush color must be a PDFLinearGradientPattern instance.");
				}

				this.color = value;
			}
		}

		/// <summary>
		/// Gets or sets the start color of the gradient.
		/// </summary>
		public PDFDeviceColor StartColor
		{
			get
			{
				return LinearGradientPattern.StartColor;
			}
			set
			{
				LinearGradientPattern.StartColor = value;
				// The start color decides the gradient's color space. Setting EndColor never
				// changes it, so both colors should share the start color's space.
				if (LinearGradientPattern.StartColor != null)
				{
					LinearGradientPattern.ColorSpace = LinearGradientPattern.StartColor.ColorSpace;
				}
			}
		}

		/// <summary>
		/// Gets or sets the end color of the gradient.
		/// </summary>
		public PDFDeviceColor EndColor
		{
			get
			{
				return LinearGradientPattern.EndColor;
			}
			set
			{
				LinearGradientPattern.EndColor = value;
			}
		}

		#region Internal property methods
		internal PDFLinearGradientPattern LinearGradientPattern
		{
			get
			{
				PDFShadingPatternColor patternColor = Color as PDFShadingPatternColor;
				return patternColor.Pattern as PDFLinearGradientPattern;
			}
		}
		#endregion
	}
}
