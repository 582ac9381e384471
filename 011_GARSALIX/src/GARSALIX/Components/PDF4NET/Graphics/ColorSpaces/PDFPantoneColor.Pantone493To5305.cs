/*
 * Provides a set of named spot colors as static read-only properties on the partial
 * PDFPantoneColor class. Every getter takes the same three steps. It creates a PDFType2Function,
 * stores four numbers in its C1 array, and wraps that function with a colorant name in a new
 * PDFSeparationColorSpace, which it passes to the PDFPantoneColor constructor. Nothing is cached
 * or shared between getters, so each read allocates a new color, color space and function. The
 * getters are not in strict numeric order: groups of four-digit names sit between runs of
 * three-digit names.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>Represents a Pantone color.</summary>
	public partial class PDFPantoneColor : PDFSeparationColor
	{

		#region Properties

		/// <summary>Gets the PANTONE 493 C color.</summary>
		public static PDFPantoneColor PANTONE493
		{
			// This body runs on every read. Two reads of PANTONE493 return two distinct objects,
			// so comparing them by reference gives false, and changes made to one never reach the
			// other.
			get
			{
				// Every getter in this file passes the same constructor argument, true. The only
				// thing that differs between the colors is the C1 array set on the next line.
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// In a PDF Type 2 function, C1 is the output when the tint is 1.0, so these four
				// numbers are the full-strength color. Each one lies between 0 and 1. The literal
				// .23 is the same double as 0.23.
				tintTransform.C1 = new double[] { 0.00, 0.46, .23, 0.05 };

				// The object initializer writes Colorant and TintTransform after the
				// PDFSeparationColorSpace constructor returns but before the space is passed on.
				// PDFPantoneColor therefore receives a space with both values already set. The
				// name string ends in " C", which the property name lacks.
				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 493 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 494 C color.</summary>
		public static PDFPantoneColor PANTONE494
		{
			// This follows the PANTONE493 pattern; only the C1 values and the colorant string
			// differ. To edit a color, change the summary, the array and the string together so
			// they keep naming the same shade.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// A worked example, assuming C0 is all zeros and the exponent is 1: the Type 2
				// rule C0 + t^N × (C1 − C0) maps a tint of 0.5 to 0.00, 0.165, 0.065, 0.00.
				tintTransform.C1 = new double[] { 0.00, 0.33, .13, 0.00 };

				// A separation space names its ink with this string. Two colors refer to the same
				// ink only when their strings match exactly, so spelling, spaces and the trailing
				// " C" all matter.
				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 494 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 495 C color.</summary>
		public static PDFPantoneColor PANTONE495
		{
			// Each read builds three new objects. A caller that uses the same color many times can
			// keep the returned instance in a local variable instead of reading the property
			// inside a loop.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Like every getter in this file, the array keeps exactly four entries. Adding or
				// removing an entry changes how many outputs the function produces for a tint.
				tintTransform.C1 = new double[] { 0.00, 0.24, .11, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 495 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 496 C color.</summary>
		public static PDFPantoneColor PANTONE496
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Small values like these still only give the full-strength color. At a tint of
				// 0.25, with C0 zero and a linear exponent, the outputs scale to 0.00, 0.04,
				// 0.0225, 0.00.
				tintTransform.C1 = new double[] { 0.00, 0.16, .09, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 496 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 497 C color.</summary>
		public static PDFPantoneColor PANTONE497
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The third entry sits at the upper bound of 1.00. Scaling by a tint between 0 and
				// 1 keeps it within range, so no clamping step is needed here.
				tintTransform.C1 = new double[] { 0.00, 0.70, 1.00, 0.78 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 497 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 498 C color.</summary>
		public static PDFPantoneColor PANTONE498
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The first entry stays at 0.00 for this color. Under the Type 2 rule, an entry
				// that is zero in both C0 and C1 stays zero for every tint.
				tintTransform.C1 = new double[] { 0.00, 0.64, 1.00, 0.60 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 498 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 499 C color.</summary>
		public static PDFPantoneColor PANTONE499
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// With zero C0 and exponent 1, a tint of 0.5 gives 0.00, 0.29, 0.50, 0.245.
				tintTransform.C1 = new double[] { 0.00, 0.58, 1.00, 0.49 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 499 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 500 C color.</summary>
		public static PDFPantoneColor PANTONE500
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Only the numbers and the name change from one getter to the next. The structure
				// is identical, so a change to how colors are built must be repeated in every
				// getter in this file.
				tintTransform.C1 = new double[] { 0.00, 0.38, .21, 0.11 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 500 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 501 C color.</summary>
		public static PDFPantoneColor PANTONE501
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// These values halve exactly under a 0.5 tint when C0 is zero and the exponent is
				// 1, giving 0.00, 0.135, 0.065, 0.015.
				tintTransform.C1 = new double[] { 0.00, 0.27, .13, 0.03 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 501 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 502 C color.</summary>
		public static PDFPantoneColor PANTONE502
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.00, 0.18, .10, 0.01 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 502 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 503 C color.</summary>
		public static PDFPantoneColor PANTONE503
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The values are hard-coded doubles. Nothing reads them from a table, so
				// correcting a color means editing this literal directly.
				tintTransform.C1 = new double[] { 0.00, 0.11, .08, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 503 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 4975 C color.</summary>
		public static PDFPantoneColor PANTONE4975
		{
			// The four-digit names begin here, placed after PANTONE503 rather than in numeric
			// order. Their position in the file has no effect at run time because each property
			// stands alone.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The fourth entry, 0.80, is the largest in this group. With zero C0, full tint
				// gives exactly these values and zero tint gives all zeros.
				tintTransform.C1 = new double[] { 0.00, 0.73, 1.00, 0.80 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 4975 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 4985 C color.</summary>
		public static PDFPantoneColor PANTONE4985
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The third and fourth entries are equal here. A linear tint keeps them equal at
				// every tint level, for example 0.24 and 0.24 at a tint of 0.5.
				tintTransform.C1 = new double[] { 0.00, 0.59, .48, 0.48 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 4985 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 4995 C color.</summary>
		public static PDFPantoneColor PANTONE4995
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.00, 0.48, .38, 0.34 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 4995 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 5005 C color.</summary>
		public static PDFPantoneColor PANTONE5005
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// As in every getter, the C1 array is created inline and belongs only to this new
				// function. Nothing else in this file holds a reference to it.
				tintTransform.C1 = new double[] { 0.00, 0.38, .27, 0.23 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5005 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 5015 C color.</summary>
		public static PDFPantoneColor PANTONE5015
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.00, 0.25, .15, 0.11 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5015 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 5025 C color.</summary>
		public static PDFPantoneColor PANTONE5025
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.00, 0.18, .12, 0.07 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5025 C", TintTransform = tintTransform });
			}
		}
				
		/// <summary>Gets the PANTONE 5035 C color.</summary>
		public static PDFPantoneColor PANTONE5035
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// This is the last member of the four-digit group before the three-digit run
				// resumes at PANTONE504.
				tintTransform.C1 = new double[] { 0.00, 0.10, .09, 0.03 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5035 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 504 C color.</summary>
		public static PDFPantoneColor PANTONE504
		{
			// The run of three-digit names resumes here after PANTONE5035, continuing from 504.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// From here on, many colors have a nonzero first entry. Nothing in the getter
				// depends on which entries are zero, so any mix of four values in 0 to 1 follows
				// the same path.
				tintTransform.C1 = new double[] { 0.65, 1.00, 1.00, 0.35 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 504 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 505 C color.</summary>
		public static PDFPantoneColor PANTONE505
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Two entries are at 1.00. At a tint of 0.5 with zero C0 and exponent 1, the
				// outputs are 0.25, 0.50, 0.50, 0.125.
				tintTransform.C1 = new double[] { 0.50, 1.00, 1.00, 0.25 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 505 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 506 C color.</summary>
		public static PDFPantoneColor PANTONE506
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.45, 1.00, 1.00, 0.15 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 506 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 507 C color.</summary>
		public static PDFPantoneColor PANTONE507
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// This getter has no checks or branches, so it cannot fail on input. Any exception
				// here would come from the constructors it calls.
				tintTransform.C1 = new double[] { 0.11, 0.45, .22, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 507 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 508 C color.</summary>
		public static PDFPantoneColor PANTONE508
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.04, 0.34, .11, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 508 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 509 C color.</summary>
		public static PDFPantoneColor PANTONE509
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The light shades in this run differ only in their small values. Their getters
				// otherwise match PANTONE509 to PANTONE510 line for line.
				tintTransform.C1 = new double[] { 0.00, 0.24, .07, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 509 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 510 C color.</summary>
		public static PDFPantoneColor PANTONE510
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.00, 0.17, .06, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 510 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 511 C color.</summary>
		public static PDFPantoneColor PANTONE511
		{
			// The next three-digit run, 511 to 517, follows directly with no four-digit names
			// between it and PANTONE510.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// At a tint of 0.2, with zero C0 and exponent 1, these give 0.12, 0.20, 0.09,
				// 0.06.
				tintTransform.C1 = new double[] { 0.60, 1.00, 0.45, 0.30 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 511 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 512 C color.</summary>
		public static PDFPantoneColor PANTONE512
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.50, 1.00, 0.15, 0.10 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 512 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 513 C color.</summary>
		public static PDFPantoneColor PANTONE513
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The third entry is written .00, which equals 0.00. The zero-valued entries in
				// this file are written in either form without any difference in the stored
				// double.
				tintTransform.C1 = new double[] { 0.44, 0.83, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 513 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 514 C color.</summary>
		public static PDFPantoneColor PANTONE514
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.15, 0.50, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 514 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 515 C color.</summary>
		public static PDFPantoneColor PANTONE515
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.07, 0.38, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 515 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 516 C color.</summary>
		public static PDFPantoneColor PANTONE516
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.03, 0.27, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 516 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 517 C color.</summary>
		public static PDFPantoneColor PANTONE517
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Only one entry is nonzero. At a tint of 0.0 the output equals C0, so whatever C1
				// holds, an untinted fill looks the same as for every other color that shares this
				// C0.
				tintTransform.C1 = new double[] { 0.00, 0.18, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 517 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 5115 C color.</summary>
		public static PDFPantoneColor PANTONE5115
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// A four-digit group, 5115 to 5175, is placed after PANTONE517 and before
				// PANTONE518.
				tintTransform.C1 = new double[] { 0.75, 1.00, 0.70, 0.15 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5115 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 5125 C color.</summary>
		public static PDFPantoneColor PANTONE5125
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.65, 0.86, .49, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5125 C", TintTransform = tintTransform });
			}
		}
		
		/// <summary>Gets the PANTONE 5135 C color.</summary>
		public static PDFPantoneColor PANTONE5135
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.47, 0.64, .28, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5135 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5145 C color.</summary>
		public static PDFPantoneColor PANTONE5145
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.30, 0.44, .13, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5145 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5155 C color.</summary>
		public static PDFPantoneColor PANTONE5155
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.17, 0.29, .08, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5155 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5165 C color.</summary>
		public static PDFPantoneColor PANTONE5165
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.08, 0.17, .05, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5165 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5175 C color.</summary>
		public static PDFPantoneColor PANTONE5175
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The last entry is written 0.0 rather than 0.00. Both literals give the same
				// double, so this color behaves like its neighbours.
				tintTransform.C1 = new double[] { 0.05, 0.10, .03, 0.0 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5175 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 518 C color.</summary>
		public static PDFPantoneColor PANTONE518
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// With zero C0 and exponent 1, a tint of 0.5 gives 0.35, 0.50, 0.275, 0.125.
				tintTransform.C1 = new double[] { 0.70, 1.00, .55, 0.25 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 518 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 519 C color.</summary>
		public static PDFPantoneColor PANTONE519
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.67, 1.00, 0.30, 0.10 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 519 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 520 C color.</summary>
		public static PDFPantoneColor PANTONE520
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.64, 1.00, .12, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 520 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 521 C color.</summary>
		public static PDFPantoneColor PANTONE521
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The last two entries are zero. Under a linear tint with zero C0 they stay zero,
				// so only the first two outputs change as the tint varies.
				tintTransform.C1 = new double[] { 0.27, 0.47, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 521 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 522 C color.</summary>
		public static PDFPantoneColor PANTONE522
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.17, 0.37, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 522 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 523 C color.</summary>
		public static PDFPantoneColor PANTONE523
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.10, 0.26, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 523 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 524 C color.</summary>
		public static PDFPantoneColor PANTONE524
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.06, 0.15, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 524 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5185 C color.</summary>
		public static PDFPantoneColor PANTONE5185
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// This color has the largest first entry in this part of the file. Scaling it by a
				// tint from 0 to 1 gives values from 0.00 to 0.80.
				tintTransform.C1 = new double[] { 0.80, 1.00, 0.85, 0.25 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5185 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 5195 C color.</summary>
		public static PDFPantoneColor PANTONE5195
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.72, 0.90, 0.75, 0.15 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5195 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5205 C color.</summary>
		public static PDFPantoneColor PANTONE5205
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.50, 0.58, .50, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5205 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5215 C color.</summary>
		public static PDFPantoneColor PANTONE5215
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The getter builds the function before the color space. The space is created in
				// the object initializer with the finished function, so it never holds an unset
				// tint transform.
				tintTransform.C1 = new double[] { 0.28, 0.35, .24, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5215 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5225 C color.</summary>
		public static PDFPantoneColor PANTONE5225
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.17, 0.25, .15, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5225 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5235 C color.</summary>
		public static PDFPantoneColor PANTONE5235
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.10, 0.15, .10, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5235 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5245 C color.</summary>
		public static PDFPantoneColor PANTONE5245
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The smallest values in the 5185 to 5245 group. At a tint of 0.5 with zero C0 and
				// exponent 1, they give 0.03, 0.04, 0.035, 0.00.
				tintTransform.C1 = new double[] { 0.06, 0.08, .07, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5245 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 525 C color.</summary>
		public static PDFPantoneColor PANTONE525
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The run from 525 to 531 begins here, after the 5245 four-digit entry.
				tintTransform.C1 = new double[] { 0.84, 1.00, .45, 0.05 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 525 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 526 C color.</summary>
		public static PDFPantoneColor PANTONE526
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.76, 1.00, .07, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 526 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 527 C color.</summary>
		public static PDFPantoneColor PANTONE527
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// At a tint of 0.5, with zero C0 and exponent 1, the outputs are 0.365, 0.50,
				// 0.00, 0.00.
				tintTransform.C1 = new double[] { 0.73, 1.00, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 527 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 528 C color.</summary>
		public static PDFPantoneColor PANTONE528
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.41, 0.55, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 528 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 529 C color.</summary>
		public static PDFPantoneColor PANTONE529
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.26, 0.40, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 529 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 530 C color.</summary>
		public static PDFPantoneColor PANTONE530
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.18, 0.31, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 530 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 531 C color.</summary>
		public static PDFPantoneColor PANTONE531
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.10, 0.20, .00, 0.00 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 531 C", TintTransform = tintTransform });
			}
		}
			
		/// <summary>Gets the PANTONE 5255 C color.</summary>
		public static PDFPantoneColor PANTONE5255
		{
			// The final group, 5255 to 5305, comes after PANTONE531.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The first entry reaches 1.00 here, while the third stays zero. At full tint the
				// output is exactly this array.
				tintTransform.C1 = new double[] { 1.00, 0.80, .00, 0.55 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5255 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 5265 C color.</summary>
		public static PDFPantoneColor PANTONE5265
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// A worked example at a tint of 0.1, with zero C0 and exponent 1: 0.077, 0.07,
				// 0.00, 0.04.
				tintTransform.C1 = new double[] { 0.77, 0.70, .00, 0.40 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5265 C", TintTransform = tintTransform });
			}
		}


		/// <summary>Gets the PANTONE 5275 C color.</summary>
		public static PDFPantoneColor PANTONE5275
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				tintTransform.C1 = new double[] { 0.60, 0.47, .00, 0.30 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5275 C", TintTransform = tintTransform });
			}
		}

		/// <summary>Gets the PANTONE 5285 C color.</summary>
		public static PDFPantoneColor PANTONE5285
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// The same three-step build as every other getter. The property returns only the
				// finished PDFPantoneColor; the function and the space are reachable only through
				// it.
				tintTransform.C1 = new double[] { 0.31, 0.27, .00, 0.20 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5285 C", TintTransform = tintTransform });
			}
		}


		/// <summary>Gets the PANTONE 5295 C color.</summary>
		public static PDFPantoneColor PANTONE5295
		{
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// At a tint of 0.5, with zero C0 and exponent 1, these give 0.10, 0.075, 0.00,
				// 0.05.
				tintTransform.C1 = new double[] { 0.20, 0.15, .00, 0.10 };

				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5295 C", TintTransform = tintTransform });
			}
		}


		/// <summary>Gets the PANTONE 5305 C color.</summary>
		public static PDFPantoneColor PANTONE5305
		{
			// This is the last property in this part of the class. A new color needs another
			// getter of this shape with a property name and colorant string not used in any other
			// part of the partial class.
			get
			{
				Functions.PDFType2Function tintTransform = new Functions.PDFType2Function(true);
				// Every output stays within 0 to 1 at all tints between 0 and 1 when C0 is zero
				// and the exponent is 1. At full tint they are 0.14, 0.10, 0.00, 0.06.
				tintTransform.C1 = new double[] { 0.14, 0.10, .00, 0.06 };

				// The colorant string and the property name differ in form, so code that looks up
				// a color by its ink name must use the string, not the property identifier.
				return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5305 C", TintTransform = tintTransform });
			}
		}


		#endregion

	}
}
