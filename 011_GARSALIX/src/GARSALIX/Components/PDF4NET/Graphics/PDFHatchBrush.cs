using System;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Provides methods for filling shapes with a hatch brush.
	/// </summary>
	public class PDFHatchBrush : PDFBrush
	{
		HatchType hatchType;

		/// <summary>
		/// Instantiates a new hatch brush.
		/// </summary>
		public PDFHatchBrush(HatchType hatchType)
		{
			this.hatchType = hatchType;

			PDFHatchPattern pattern = new PDFHatchPattern(hatchType);
			// This goes through the overridden Color setter, which checks that the pattern is a
			// hatch pattern.
			Color = new PDFTilingPatternColor(pattern);
		}


		/// <summary>
		/// Gets or sets the hatch type of this brush.
		/// </summary>
		public HatchType HatchType
		{
			get
			{
				return hatchType;
			}
			set
			{
				// This changes the shared pattern in place, so every holder of the same pattern
				// color sees the new hatch type.
				hatchType = value;
				PDFTilingPatternColor patternColor = Color as PDFTilingPatternColor;
				PDFHatchPattern hatchPattern = patternColor.Pattern as PDFHatchPattern;
				hatchPattern.HatchType = hatchType;
			}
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
				// The brush only accepts a tiling pattern color whose pattern is a
				// PDFHatchPattern. The private HatchPattern accessor relies on this and casts
				// without checks.
				PDFTilingPatternColor patternColor = value as PDFTilingPatternColor;
				if (patternColor == null)
				{
					throw new ArgumentOutOfRangeException("Color", "The color of a PDFHatchBrush must be a PDFTillingPatternColor instance.");
				}

				PDFHatchPattern hatchPattern = patternColor.Pattern as PDFHatchPattern;
				if (hatchPattern == null)
				{
					throw new ArgumentOutOfRangeException("Color", "The underlying pattern of the PDFHatchBrush color must be a PDFHatchPattern instance.");
				}

				this.color = value;
			}
		}

		/// <summary>
		/// Gets or sets the fore color of the hatch fill.
		/// </summary>
		public PDFColor HatchForeColor
		{
			get
			{
				return HatchPattern.ForeColor;
			}
			set
			{
				HatchPattern.ForeColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the back color of the hatch fill.
		/// </summary>
		public PDFColor HatchBackColor
		{
			get
			{
				return HatchPattern.BackColor;
			}
			set
			{
				HatchPattern.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of one directional horizontal line in the hatch pattern. This size will
		/// also be used for XStep property of the underlying pattern.
		/// </summary>
		public double HatchHorizontalSize
		{
			get
			{
				return HatchPattern.Width;
			}
			set
			{
				// Width and XStep are kept equal so the tiles butt against each other with no gap
				// or overlap; the vertical size does the same with Height and YStep.
				HatchPattern.Width = value;
				HatchPattern.XStep = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of one directional vertical line in the hatch pattern. This size will
		/// also be used for YStep property of the underlying pattern.
		/// </summary>
		public double HatchVerticalSize
		{
			get
			{
				return HatchPattern.Height;
			}
			set
			{
				HatchPattern.Height = value;
				HatchPattern.YStep = value;
			}
		}

		#region Internal property methods
		private PDFHatchPattern HatchPattern
		{
			get
			{
				PDFTilingPatternColor patternColor = Color as PDFTilingPatternColor;
				return patternColor.Pattern as PDFHatchPattern;
			}
		}
		#endregion
	}
}
