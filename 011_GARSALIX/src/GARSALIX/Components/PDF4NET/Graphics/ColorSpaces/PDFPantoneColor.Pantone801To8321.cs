using GARSALIX.Components.PDF4NET.Functions;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// This class is actually a separation color with a predefined color space. 
	/// It provides a set of PANTONE color specifications. 
	/// </summary>
	public partial class PDFPantoneColor : PDFSeparationColor
	{

		#region Static methods

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 801 C".
		/// </summary>
		public static PDFPantoneColor PANTONE801
		{
			get
			{
				// Each access builds a new function and color space, so callers always get a fresh
				// object and changing one returned color never affects another.
				PDFType2Function c1Color = new PDFType2Function(true);
				// C1 holds the four values reached at full tint; a tint of 0.5 gives halfway
				// values, for example 0.45, 0.025, 0.025, 0 here.
				c1Color.C1 = new double[] { 0.9f, 0.05f, 0.05f, 0.0f };
				// The colorant string is the separation name written to the PDF and must match the
				// ink name exactly, including the trailing " C".
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 801 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 802 C".
		/// </summary>
		public static PDFPantoneColor PANTONE802
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// Float literals are widened to double, so 0.35f is stored as roughly 0.3499999940
				// rather than exactly 0.35.
				c1Color.C1 = new double[] { 0.35f, 0.0f, 0.6f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 802 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 803 C".
		/// </summary>
		public static PDFPantoneColor PANTONE803
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// Only the third component is nonzero, so at any tint the first, second and fourth
				// stay at zero.
				c1Color.C1 = new double[] { 0.0f, 0.0f, 0.7f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 803 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 804 C".
		/// </summary>
		public static PDFPantoneColor PANTONE804
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.2f, 0.35f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 804 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 805 C".
		/// </summary>
		public static PDFPantoneColor PANTONE805
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.4f, 0.25f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 805 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 806 C".
		/// </summary>
		public static PDFPantoneColor PANTONE806
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// The same four-value layout is used by every color in this list; a different
				// length would change how many output components the tint transform produces.
				c1Color.C1 = new double[] { 0.0f, 0.5f, 0.0f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 806 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 807 C".
		/// </summary>
		public static PDFPantoneColor PANTONE807
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.15f, 0.75f, 0.0f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 807 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 808 C".
		/// </summary>
		public static PDFPantoneColor PANTONE808
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.8f, 0.0f, 0.4f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 808 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 809 C".
		/// </summary>
		public static PDFPantoneColor PANTONE809
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.1f, 0.0f, 1.0f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 809 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 810 C".
		/// </summary>
		public static PDFPantoneColor PANTONE810
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.1f, 0.35f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 810 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 811 C".
		/// </summary>
		public static PDFPantoneColor PANTONE811
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.25f, 0.25f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 811 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 812 C".
		/// </summary>
		public static PDFPantoneColor PANTONE812
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.5f, 0.15f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 812 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 813 C".
		/// </summary>
		public static PDFPantoneColor PANTONE813
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.7f, 0.0f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 813 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 814 C".
		/// </summary>
		public static PDFPantoneColor PANTONE814
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.55f, 0.6f, 0.0f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 814 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 871 C".
		/// </summary>
		public static PDFPantoneColor PANTONE871
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// Unlike the 80x colors, the 87x entries set the fourth component, so full tint
				// gives 0.2, 0.25, 0.6, 0.25.
				c1Color.C1 = new double[] { 0.2f, 0.25f, 0.6f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 871 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 872 C".
		/// </summary>
		public static PDFPantoneColor PANTONE872
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.2f, 0.3f, 0.7f, 0.15f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 872 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 873 C".
		/// </summary>
		public static PDFPantoneColor PANTONE873
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.3f, 0.3f, 0.6f, 0.1f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 873 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 874 C".
		/// </summary>
		public static PDFPantoneColor PANTONE874
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.2f, 0.5f, 0.3f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 874 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 875 C".
		/// </summary>
		public static PDFPantoneColor PANTONE875
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.3f, 0.4f, 0.7f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 875 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 876 C".
		/// </summary>
		public static PDFPantoneColor PANTONE876
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.3f, 0.5f, 0.85f, 0.0f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 876 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 877 C".
		/// </summary>
		public static PDFPantoneColor PANTONE877
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// Only the fourth component is set, so this color ranges from zero to 0.4 in that
				// channel alone.
				c1Color.C1 = new double[] { 0.0f, 0f, 0f, 0.4f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 877 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8003 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8003
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// The 8000-series entries follow the same pattern; each getter is independent, so
				// adding a color means copying one whole block.
				c1Color.C1 = new double[] { 0.3f, 0.25f, 0.4f, 0.2f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8003 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8021 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8021
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.0f, 0.2f, 0.3f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8021 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8062 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8062
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.05f, 0.35f, 0.15f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8062 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8100 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8100
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.1f, 0.15f, 0.05f, 0.2f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8100 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8201 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8201
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// A half tint gives 0.125, 0, 0, 0.125, since each value scales linearly with the
				// tint.
				c1Color.C1 = new double[] { 0.25f, 0f, 0f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8201 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8281 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8281
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				c1Color.C1 = new double[] { 0.35f, 0f, 0.2f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8281 C",
					TintTransform = c1Color
				});
			}
		}

		/// <summary>
		/// Gets the PANTONE color for "PANTONE 8321 C".
		/// </summary>
		public static PDFPantoneColor PANTONE8321
		{
			get
			{
				PDFType2Function c1Color = new PDFType2Function(true);
				// At zero tint every component is zero whatever values are listed.
				c1Color.C1 = new double[] { 0.2f, 0f, 0.3f, 0.25f };
				return new PDFPantoneColor(new PDFSeparationColorSpace()
				{
					Colorant = "PANTONE 8321 C",
					TintTransform = c1Color
				});
			}
		}
		#endregion
	}
}
