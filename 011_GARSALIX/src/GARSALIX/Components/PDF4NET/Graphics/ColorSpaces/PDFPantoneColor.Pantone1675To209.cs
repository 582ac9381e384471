/*
 * Supplies spot colors as static read-only properties of PDFPantoneColor, one property per named
 * ink in this range. Every getter follows the same three steps: it builds a PDFType2Function and
 * fills its C1 array with four values, attaches that function as the TintTransform of a new
 * PDFSeparationColorSpace whose Colorant is the ink name, and passes the space to the
 * PDFPantoneColor constructor. Nothing is cached or shared between getters or between reads. Under
 * the PDF standard's Type 2 (exponential interpolation) function, C1 holds the outputs produced at
 * tint 1.0, and those outputs stand in for the ink when the ink itself is not available.
 */
using GARSALIX.Components.PDF4NET.Functions;
using System.Drawing;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Wraps functionalities that supports Pantone Colors
	/// </summary>
	public partial class PDFPantoneColor : PDFSeparationColor
	{
		/// <summary>
		/// Pantone 1675 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1675
		{
			// This getter runs on every read and allocates a new function, a new color space and a
			// new color each time. Two reads of PANTONE1675 therefore return distinct objects, and
			// a change made to one returned color's space never reaches a later read. Callers that
			// compare colors by reference, or that need one shared instance, must keep the first
			// result themselves.
			get
			{
				// The constructor argument is passed as given. Only C1 is assigned afterwards, so
				// every other parameter of the function keeps whatever value the constructor
				// leaves it with.
				PDFType2Function function = new PDFType2Function(true);
				// With four entries, the tint transform yields four output components. Every C1 in
				// this list has four entries and starts with 0. 0.670000016689301 is 0.67 rounded
				// to single precision and then widened to double, and 0f and 1f widen exactly.
				// With exponent 1 and a C0 of zeros, a tint of 0.5 gives C0 + 0.5 × (C1 − C0),
				// which is 0, 0.335, 0.5 and 0.14.
				function.C1 = new double[] { 0f, 0.670000016689301, 1f, 0.280000001192093 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                // The Colorant is the separation name written into the PDF. Under the PDF
                // standard, separation spaces that name the same colorant refer to the same ink,
                // so the text must match the ink name exactly, including the space and the
                // trailing " C". The property name drops both.
                cs.Colorant = "PANTONE 1675 C";
				// The function object is created inside this getter and is referenced only by this
				// space, so no other property or earlier read shares it.
				cs.TintTransform = function;
				// Every property in this list ends with this same constructor call on its freshly
				// built space. Only the C1 values and the colorant text differ between them.
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1685 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1685
		{
			// This getter builds its objects in the same order as PANTONE1675, and every read
			// again returns new instances.
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // Compared with 1675, the second value rises only from 0.67 to 0.68, while the
                // fourth rises from 0.28 to 0.44, stored as 0.439999997615814 because single
                // precision rounds it down. The first and third entries are unchanged.
                function.C1 = new double[] { 0f, 0.680000007152557, 1f, 0.439999997615814 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1685 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 169 C color
		/// </summary>
		public static PDFPantoneColor PANTONE169
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // Here C1 is 0, 0.2, 0.2, 0, so only the middle two components are nonzero at full
                // tint. With exponent 1 and a zero C0, a half tint would give 0.1 for each of
                // them.
                function.C1 = new double[] { 0f, 0.200000002980232, 0.200000002980232, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                // The name keeps its spaces and suffix ("PANTONE 169 C"), while the property
                // identifier is PANTONE169. Code that looks colors up by name has to use this
                // string, not the identifier.
                cs.Colorant = "PANTONE 169 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 170 C color
		/// </summary>
		public static PDFPantoneColor PANTONE170
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // From 169 to 170 the middle values grow from 0.2 and 0.2 to 0.4 and 0.44. The
                // values 0.400000005960464 and 0.439999997615814 are those two decimals as held in
                // single precision.
                function.C1 = new double[] { 0f, 0.400000005960464, 0.439999997615814, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 170 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 171 C color
		/// </summary>
		public static PDFPantoneColor PANTONE171
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // The middle values keep growing through this run, to 0.53 and 0.68, and both
                // outer entries stay 0.
                function.C1 = new double[] { 0f, 0.529999971389771, 0.680000007152557, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 171 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 172 C color
		/// </summary>
		public static PDFPantoneColor PANTONE172
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 172 the middle values are 0.66 and 0.88. The fourth entry is still 0, so the
                // color differs from 171 only in those two components.
                function.C1 = new double[] { 0f, 0.660000026226044, 0.879999995231628, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 172 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 173 C color
		/// </summary>
		public static PDFPantoneColor PANTONE173
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // The fourth entry becomes nonzero here: 0.039999999105930 is 0.04 in single
                // precision. The third entry reaches 1.
                function.C1 = new double[] { 0f, 0.689999997615814, 1f, 0.039999999105930 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 173 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 174 C color
		/// </summary>
		public static PDFPantoneColor PANTONE174
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // Across 173, 174 and 175 the fourth entry climbs from 0.04 to 0.36 to 0.6. The
                // second entry stays near 0.7 and the third stays at 1.
                function.C1 = new double[] { 0f, 0.699999988079071, 1f, 0.360000014305115 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 174 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 175 C color
		/// </summary>
		public static PDFPantoneColor PANTONE175
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // 0.649999976158142 and 0.600000023841858 are 0.65 and 0.6 rounded to single
                // precision. Single precision rounds one of them down and the other up, which is
                // why one shows a tail below its decimal and the other a tail above it.
                function.C1 = new double[] { 0f, 0.649999976158142, 1f, 0.600000023841858 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 175 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 176 C color
		/// </summary>
		public static PDFPantoneColor PANTONE176
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // 0.25 is written as a double literal and is exact in binary, so it shows no
                // rounding tail. The 0.18 beside it does show one, because it came through single
                // precision.
                function.C1 = new double[] { 0f, 0.25, 0.180000007152557, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 176 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 177 C color
		/// </summary>
		public static PDFPantoneColor PANTONE177
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 177 the values are 0, 0.45, 0.4, 0. The 0.449999988079071 and
                // 0.400000005960464 are 0.45 and 0.4 rounded down and up respectively in single
                // precision.
                function.C1 = new double[] { 0f, 0.449999988079071, 0.400000005960464, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 177 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 178 C color
		/// </summary>
		public static PDFPantoneColor PANTONE178
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 178 the middle values are 0.59 and 0.56, and the fourth entry is 0, as it is
                // for 176 and 177.
                function.C1 = new double[] { 0f, 0.589999973773956, 0.560000002384186, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 178 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 179 C color
		/// </summary>
		public static PDFPantoneColor PANTONE179
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 179 the fourth entry is 0, so only 0.79 and 1 contribute at full tint.
                function.C1 = new double[] { 0f, 0.790000021457672, 1f, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 179 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 180 C color
		/// </summary>
		public static PDFPantoneColor PANTONE180
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // This matches 179 in its first three entries. Only the fourth differs, 0.11 here
                // against 0 there, so the two inks can be told apart only by the colorant name and
                // that last output.
                function.C1 = new double[] { 0f, 0.790000021457672, 1f, 0.109999999403954 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 180 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 181 C color
		/// </summary>
		public static PDFPantoneColor PANTONE181
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 181 the values are 0.74, 1 and 0.47 after the leading 0. 0.469999998807907 is
                // 0.47 held as float.
                function.C1 = new double[] { 0f, 0.740000009536743, 1f, 0.469999998807907 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 181 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1765 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1765
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // 0.379999995231628 and 0.209999993443489 are 0.38 and 0.21 in single precision.
                // Both print below their decimal value because the nearest float lies just under
                // it.
                function.C1 = new double[] { 0f, 0.379999995231628, 0.209999993443489, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1765 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1775 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1775
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1775 the values are 0.47 and 0.29 in the middle and 0 at both ends. At a half
                // tint, with exponent 1 and a zero C0, these would give 0.235 and 0.145.
                function.C1 = new double[] { 0f, 0.469999998807907, 0.289999991655350, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1775 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1785 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1785
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // 0.5f is exactly representable in binary, so it widens to 0.5 with no tail,
                // unlike the 0.67 beside it.
                function.C1 = new double[] { 0f, 0.670000016689301, 0.5f, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1785 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1788 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1788
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1788 the values are 0, 0.84, 0.88, 0. The 0.839999973773956 is 0.84 rounded
                // down in single precision.
                function.C1 = new double[] { 0f, 0.839999973773956, 0.879999995231628, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1788 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1795 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1795
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1795 the second value is 0.94 and the third is 1, with a zero fourth entry.
                function.C1 = new double[] { 0f, 0.939999997615814, 1f, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1795 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1805 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1805
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // From 1795 to 1805 the second value drops slightly, from 0.94 to 0.91, while the
                // fourth rises from 0 to 0.23.
                function.C1 = new double[] { 0f, 0.910000026226044, 1f, 0.230000004172325 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1805 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1815 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1815
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1815 the third value stays at 1, the second is 0.9, and the fourth reaches
                // 0.51.
                function.C1 = new double[] { 0f, 0.899999976158142, 1f, 0.509999990463257 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1815 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1767 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1767
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1767 the middle values are 0.27 and 0.12, stored as 0.270000010728836 and
                // 0.119999997317791. 0.27 rounds up in single precision and 0.12 rounds down.
                function.C1 = new double[] { 0f, 0.270000010728836, 0.119999997317791, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1767 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1777 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1777
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1777 the middle values are 0.58 and 0.36, and both outer entries are zero.
                function.C1 = new double[] { 0f, 0.579999983310699, 0.360000014305115, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1777 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1787 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1787
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In 1787 the values are 0.76 and 0.6 in the middle, with a zero fourth entry.
                function.C1 = new double[] { 0f, 0.759999990463257, 0.600000023841858, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1787 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1797 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1797
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // In file order, this is the first property whose second entry is exactly 1. The
                // third is 0.99 and the fourth is 0.04.
                function.C1 = new double[] { 0f, 1f, 0.990000009536743, 0.039999999105930 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1797 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1807 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1807
		{
			get
			{
				PDFType2Function function = new PDFType2Function(true);
                // This differs from 1797 only slightly in the third entry (0.96 against 0.99) but
                // more in the fourth, 0.28 against 0.04.
                function.C1 = new double[] { 0f, 1f, 0.959999978542328, 0.280000001192093 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1807 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1817 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1817
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1817 the fourth entry is 0.66, which is written 0.660000026226044 because
                // single precision rounds it up. The second and third match 1815.
                function.C1 = new double[] { 0f, 0.899999976158142, 1f, 0.660000026226044 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1817 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 182 C color
		/// </summary>
		public static PDFPantoneColor PANTONE182
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 182 the middle values are 0.26 and 0.1. 0.100000001490116 is 0.1 held as
                // float, since 0.1 has no exact binary form.
                function.C1 = new double[] { 0f, 0.259999990463257, 0.100000001490116, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 182 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 183 C color
		/// </summary>
		public static PDFPantoneColor PANTONE183
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 183 the values are 0.46 and 0.21 in the middle, with zero at both ends.
                function.C1 = new double[] { 0f, 0.460000008344650, 0.209999993443489, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 183 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 184 C color
		/// </summary>
		public static PDFPantoneColor PANTONE184
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 184 the middle values are 0.68 and 0.41, and the fourth entry is 0.
                function.C1 = new double[] { 0f, 0.680000007152557, 0.409999996423721, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 184 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 185 C color
		/// </summary>
		public static PDFPantoneColor PANTONE185
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 185 the middle values are 0.91 and 0.76, still with no fourth component.
                function.C1 = new double[] { 0f, 0.910000026226044, 0.759999990463257, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 185 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 186 C color
		/// </summary>
		public static PDFPantoneColor PANTONE186
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // From 186 the second entry is 1. The fourth, 0.039999999105930, is 0.04 as float.
                function.C1 = new double[] { 0f, 1f, 0.810000002384186, 0.039999999105930 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 186 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 187 C color
		/// </summary>
		public static PDFPantoneColor PANTONE187
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 187 the second entry stays 1, the third is 0.79 and the fourth rises to 0.2.
                function.C1 = new double[] { 0f, 1f, 0.790000021457672, 0.200000002980232 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 187 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 188 C color
		/// </summary>
		public static PDFPantoneColor PANTONE188
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 188 the third entry is 1 and the fourth is exactly 0.5, because 0.5f has no
                // rounding tail.
                function.C1 = new double[] { 0f, 0.970000028610229, 1f, 0.5f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 188 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 189 C color
		/// </summary>
		public static PDFPantoneColor PANTONE189
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 189 the values are 0, 0.37, 0.1, 0. The 0.370000004768372 is 0.37 rounded up
                // in single precision.
                function.C1 = new double[] { 0f, 0.370000004768372, 0.100000001490116, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 189 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 190 C color
		/// </summary>
		public static PDFPantoneColor PANTONE190
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 190 the middle values are 0.55 and 0.22, and the outer entries are zero.
                function.C1 = new double[] { 0f, 0.550000011920929, 0.219999998807907, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 190 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 191 C color
		/// </summary>
		public static PDFPantoneColor PANTONE191
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 191 the middle values are 0.76 and 0.38, and the outer entries are zero.
                function.C1 = new double[] { 0f, 0.759999990463257, 0.379999995231628, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 191 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 192 C color
		/// </summary>
		public static PDFPantoneColor PANTONE192
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // Across 192 to 195 the second entry stays at 1, the third eases from 0.68 to 0.6,
                // and the fourth climbs 0, 0.13, 0.33, 0.55.
                function.C1 = new double[] { 0f, 1f, 0.680000007152557, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 192 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 193 C color
		/// </summary>
		public static PDFPantoneColor PANTONE193
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 193 the fourth entry is 0.129999995231628, which is 0.13 rounded down in
                // single precision.
                function.C1 = new double[] { 0f, 1f, 0.660000026226044, 0.129999995231628 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 193 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 194 C color
		/// </summary>
		public static PDFPantoneColor PANTONE194
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 194 the third value is 0.64 and the fourth is 0.33.
                function.C1 = new double[] { 0f, 1f, 0.639999985694885, 0.330000013113022 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 194 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 195 C color
		/// </summary>
		public static PDFPantoneColor PANTONE195
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 195 the values are 1, 0.6 and 0.55 after the leading 0. This is the largest
                // fourth entry in the 192 to 195 run.
                function.C1 = new double[] { 0f, 1f, 0.600000023841858, 0.550000011920929 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 195 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1895 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1895
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1895 the middle values are 0.28 and 0.07. 0.069999999701977 is 0.07 held as
                // float.
                function.C1 = new double[] { 0f, 0.280000001192093, 0.069999999701977, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1895 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1905 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1905
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1905 the middle values are 0.41 and 0.09. 0.090000003576279 is 0.09 rounded
                // up in single precision.
                function.C1 = new double[] { 0f, 0.409999996423721, 0.090000003576279, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1905 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1915 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1915
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1915 the middle values are 0.71 and 0.2, and both outer entries are zero.
                function.C1 = new double[] { 0f, 0.709999978542328, 0.200000002980232, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1915 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1925 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1925
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // Across 1925 to 1955 the second entry is 1, the third stays between 0.55 and 0.6,
                // and the fourth rises 0, 0.05, 0.19, 0.37.
                function.C1 = new double[] { 0f, 1f, 0.550000011920929, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1925 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1935 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1935
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1935 the fourth entry is 0.050000000745058, which is 0.05 rounded up in
                // single precision.
                function.C1 = new double[] { 0f, 1f, 0.569999992847443, 0.050000000745058 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1935 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1945 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1945
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1945 the values are 1, 0.56 and 0.19 after the leading 0.
                function.C1 = new double[] { 0f, 1f, 0.560000002384186, 0.189999997615814 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1945 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 1955 C color
		/// </summary>
		public static PDFPantoneColor PANTONE1955
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 1955 the third value is 0.6 and the fourth is 0.37, the largest in this run.
                function.C1 = new double[] { 0f, 1f, 0.600000023841858, 0.370000004768372 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 1955 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 196 C color
		/// </summary>
		public static PDFPantoneColor PANTONE196
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // As in 176, 0.25 is written as an exact double literal. The 0.04 beside it
                // carries the single-precision tail.
                function.C1 = new double[] { 0f, 0.25, 0.039999999105930, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 196 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 197 C color
		/// </summary>
		public static PDFPantoneColor PANTONE197
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 197 the middle values are 0.45 and 0.1, and the fourth entry is zero.
                function.C1 = new double[] { 0f, 0.449999988079071, 0.100000001490116, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 197 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 198 C color
		/// </summary>
		public static PDFPantoneColor PANTONE198
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 198 the middle values are 0.78 and 0.33. 0.779999971389771 is 0.78 rounded
                // down in single precision.
                function.C1 = new double[] { 0f, 0.779999971389771, 0.330000013113022, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 198 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 199 C color
		/// </summary>
		public static PDFPantoneColor PANTONE199
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 199 the second entry is 1, the third is 0.62 and the fourth is zero.
                function.C1 = new double[] { 0f, 1f, 0.620000004768372, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 199 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 200 C color
		/// </summary>
		public static PDFPantoneColor PANTONE200
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // Across 200, 201 and 202 the second entry stays 1, the third stays near 0.62, and
                // the fourth rises 0.12, 0.29, 0.43.
                function.C1 = new double[] { 0f, 1f, 0.629999995231628, 0.119999997317791 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 200 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 201 C color
		/// </summary>
		public static PDFPantoneColor PANTONE201
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 201 the only change from 200 is the fourth entry, which moves from 0.12 to
                // 0.29.
                function.C1 = new double[] { 0f, 1f, 0.629999995231628, 0.289999991655350 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 201 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 202 C color
		/// </summary>
		public static PDFPantoneColor PANTONE202
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 202 the values are 1, 0.61 and 0.43 after the leading 0.
                function.C1 = new double[] { 0f, 1f, 0.610000014305115, 0.430000007152557 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 202 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 203 C color
		/// </summary>
		public static PDFPantoneColor PANTONE203
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 203 the values are 0.34 and 0.03 in the middle. 0.029999999329447 is 0.03
                // held as float.
                function.C1 = new double[] { 0f, 0.340000003576279, 0.029999999329447, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 203 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 204 C color
		/// </summary>
		public static PDFPantoneColor PANTONE204
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 204 the second value rises to 0.58, while the third keeps the same 0.03 as
                // 203.
                function.C1 = new double[] { 0f, 0.579999983310699, 0.029999999329447, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 204 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 205 C color
		/// </summary>
		public static PDFPantoneColor PANTONE205
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 205 the values are 0, 0.84, 0.09, 0. The second entry is the largest in the
                // 203 to 205 run.
                function.C1 = new double[] { 0f, 0.839999973773956, 0.090000003576279, 0f };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 205 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 206 C color
		/// </summary>
		public static PDFPantoneColor PANTONE206
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // Across 206 to 209 the second entry is 1 and the fourth climbs 0.03, 0.19, 0.37,
                // 0.53. The third does not change in one direction: it goes 0.38, 0.43, 0.36,
                // 0.34.
                function.C1 = new double[] { 0f, 1f, 0.379999995231628, 0.029999999329447 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 206 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 207 C color
		/// </summary>
		public static PDFPantoneColor PANTONE207
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 207 the values are 1, 0.43 and 0.19 after the leading 0.
                function.C1 = new double[] { 0f, 1f, 0.430000007152557, 0.189999997615814 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 207 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 208 C color
		/// </summary>
		public static PDFPantoneColor PANTONE208
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 208 the third entry is 0.36 and the fourth is 0.37, both stored with
                // single-precision tails.
                function.C1 = new double[] { 0f, 1f, 0.360000014305115, 0.370000004768372 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                cs.Colorant = "PANTONE 208 C";
				cs.TintTransform = function;
				return new PDFPantoneColor(cs);
			}
		}

		/// <summary>
		/// Pantone 209 C color
		/// </summary>
		public static PDFPantoneColor PANTONE209
		{
			get
			{
                PDFType2Function function = new PDFType2Function(true);
                // In 209 the values are 1, 0.34 and 0.53. 0.529999971389771 is 0.53 rounded down
                // in single precision.
                function.C1 = new double[] { 0f, 1f, 0.340000003576279, 0.529999971389771 };

                PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
                // The last name in this list. Like the others, it must match the ink exactly for
                // spaces with the same colorant to be treated as one ink.
                cs.Colorant = "PANTONE 209 C";
				cs.TintTransform = function;
				// As with every property here, the result is a new color built around a space and
				// function that belong to this read alone.
				return new PDFPantoneColor(cs);
			}
		}
	}
}
