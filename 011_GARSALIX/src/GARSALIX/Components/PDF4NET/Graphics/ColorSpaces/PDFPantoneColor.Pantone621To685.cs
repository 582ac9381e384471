/*
 * Supplies the Pantone spot colors 621 through 685 as static read-only properties. Each getter
 * builds a Type 2 (exponential) PDF function and sets its C1 array to the four component values
 * the ink reaches at full tint. It then makes that function the tint transform of a new Separation
 * color space named after the ink, and wraps the space in a new PDFPantoneColor. No state is
 * shared between properties and no call order is needed. Every read allocates new objects, so a
 * caller can change a returned color without affecting later reads.
 */
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// Represents the PDF Pantone colors
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        #region Properties
        /// <summary>
        /// Returns the Pantone PANTONE 621 Color
        /// </summary>
        public static PDFPantoneColor PANTONE621
        {
            // Everything is built again on each read. A cached static instance would let every
            // caller share, and change, the same color and function objects.
            get
            {
                // Every property in this list passes the same true argument to this constructor. A
                // change to what that argument means therefore reaches all sixty-five colors at
                // once.
                PDFType2Function fun = new PDFType2Function(true);
                // The Type 2 formula is y = C0 + x^N × (C1 − C0), so input x = 1 gives y = C1
                // whatever C0 and N are. Full tint of this ink therefore maps to 0.13, 0.0, 0.10,
                // 0.02. The array length sets the function's output count, which must match the
                // component count of the alternate space the separation falls back to.
                fun.C1 = new double[] { 0.13, 0.0, 0.10, 0.02 };
                // The colorant string is a separate literal from the property name, and nothing in
                // code ties them together. When adding or renumbering a color, keep the number in
                // the string and in the property name the same.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 621 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 622 Color
        /// </summary>
        public static PDFPantoneColor PANTONE622
        {
            // Like every getter here, this returns a new object graph per call. Comparing two
            // reads by reference gives false, even for the same ink.
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // In 621 through 627 the second entry stays 0.0 while the first, third and fourth
                // entries all grow. Here 0.24, 0.19 and 0.04 sit between 621's 0.13, 0.10, 0.02
                // and 623's 0.32, 0.24, 0.10.
                fun.C1 = new double[] { 0.24, 0.0, 0.19, 0.04 };
                // A new PDFSeparationColorSpace is built per call, so the colorant and tint
                // transform set by this initializer belong to this one color only.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 622 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 623 Color
        /// </summary>
        public static PDFPantoneColor PANTONE623
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // All four entries stay within 0 to 1, as in every array in this list. That is the
                // range PDF device color components use.
                fun.C1 = new double[] { 0.32, 0.0, 0.24, 0.10 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 623 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 624 Color
        /// </summary>
        public static PDFPantoneColor PANTONE624
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // Only the full-tint end point, 0.44, 0.0, 0.35, 0.20, is fixed here. A tint below
                // 1 lands between C0 and these values, following the function's exponent.
                fun.C1 = new double[] { 0.44, 0.0, 0.35, 0.20 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 624 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 625 Color
        /// </summary>
        public static PDFPantoneColor PANTONE625
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 625 continues the run with 0.56, 0.0, 0.44, 0.33. Its fourth entry rises faster
                // than it did across 621 to 624, where it went 0.02, 0.04, 0.10, 0.20.
                fun.C1 = new double[] { 0.56, 0.0, 0.44, 0.33 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 625 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 626 Color
        /// </summary>
        public static PDFPantoneColor PANTONE626
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // The fourth entry jumps from 0.33 in 625 to 0.62 here. That 0.29 step is the
                // largest in the 621 to 627 run.
                fun.C1 = new double[] { 0.76, 0.0, 0.64, 0.62 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 626 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 627 Color
        /// </summary>
        public static PDFPantoneColor PANTONE627
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 0.9 is written with one decimal place where most entries use two. It is the same
                // value as 0.90.
                fun.C1 = new double[] { 0.9, 0.0, 0.75, 0.83 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 627 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 628 Color
        /// </summary>
        public static PDFPantoneColor PANTONE628
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 628 starts a run that ends at 634. The second entry is still 0.0 and the third
                // stays between 0.06 and 0.15, while the first climbs from 0.19 to 1.00.
                fun.C1 = new double[] { 0.19, 0.0, 0.06, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 628 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 629 Color
        /// </summary>
        public static PDFPantoneColor PANTONE629
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // A fourth entry of 0.0 means the ink adds nothing in that component at full tint.
                // 628, 629 and 630 all end with 0.0.
                fun.C1 = new double[] { 0.34, 0.0, 0.09, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 629 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 630 Color
        /// </summary>
        public static PDFPantoneColor PANTONE630
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.47, 0.0, 0.11, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 630 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 631 Color
        /// </summary>
        public static PDFPantoneColor PANTONE631
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // From 631 the fourth entry turns non-zero at 0.02. It then rises to 0.05 at 632,
                // 0.25 at 633 and 0.40 at 634.
                fun.C1 = new double[] { 0.67, 0.0, 0.12, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 631 C", TintTransform = fun });
            }
        }


        /// <summary>
        /// Returns the Pantone PANTONE 632 Color
        /// </summary>
        public static PDFPantoneColor PANTONE632
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.92, 0.0, 0.15, 0.05 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 632 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 633 Color
        /// </summary>
        public static PDFPantoneColor PANTONE633
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 1.00 is the top of the component range, so from 633 the first entry is
                // saturated. Later steps in this run change only the third and fourth entries.
                fun.C1 = new double[] { 1.00, 0.0, 0.10, 0.25 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 633 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 634 Color
        /// </summary>
        public static PDFPantoneColor PANTONE634
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 1.00, 0.0, 0.09, 0.40 };
                // Compared with 633, the fourth entry is the one that moves noticeably, from 0.25
                // to 0.40. The third eases from 0.10 to 0.09.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 634 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 635 Color
        /// </summary>
        public static PDFPantoneColor PANTONE635
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 635 opens a run through 641 with the same shape. The first entry rises from 0.32
                // to 1.00, and the third stays at 0.10 or below.
                fun.C1 = new double[] { 0.32, 0.0, 0.08, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 635 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 636 Color
        /// </summary>
        public static PDFPantoneColor PANTONE636
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // Full tint gives 0.45, 0.0, 0.09, 0.0. This ink shares the third entry 0.09 and
                // the zero fourth entry with 629, and differs only in the first, 0.45 against
                // 0.34.
                fun.C1 = new double[] { 0.45, 0.0, 0.09, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 636 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 637 Color
        /// </summary>
        public static PDFPantoneColor PANTONE637
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 637 keeps 636's third entry of 0.09. Only the first entry grows, from 0.45 to
                // 0.55.
                fun.C1 = new double[] { 0.55, 0.0, 0.09, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 637 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 638 Color
        /// </summary>
        public static PDFPantoneColor PANTONE638
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // From 637 to 638 the first entry steps up by 0.28, from 0.55 to 0.83. The step
                // before it, 636 to 637, was 0.10.
                fun.C1 = new double[] { 0.83, 0.0, 0.10, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 638 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 639 Color
        /// </summary>
        public static PDFPantoneColor PANTONE639
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // From 639 the first entry is 1.00 for the rest of this run. The fourth starts to
                // rise: 0.05 here, 0.22 at 640 and 0.30 at 641.
                fun.C1 = new double[] { 1.00, 0.0, 0.05, 0.05 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 639 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 640 Color
        /// </summary>
        public static PDFPantoneColor PANTONE640
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 640 is the first array in this list with 0.00 in the third place. Every array
                // from here through 685 keeps that third entry at 0.00.
                fun.C1 = new double[] { 1.00, 0.0, 0.00, 0.22 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 640 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 641 Color
        /// </summary>
        public static PDFPantoneColor PANTONE641
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 641 is the first array in this list with a non-zero second entry, 0.04. Up to
                // 640 that entry is 0.0 in every color.
                fun.C1 = new double[] { 1.00, 0.04, 0.00, 0.30 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 641 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 642 Color
        /// </summary>
        public static PDFPantoneColor PANTONE642
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 642 begins a run through 648 in which the third entry is 0.00 and the first and
                // second rise together. They start at 0.16 and 0.04 here and reach 1.00 and 0.62
                // at 648.
                fun.C1 = new double[] { 0.16, 0.04, 0.00, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 642 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 643 Color
        /// </summary>
        public static PDFPantoneColor PANTONE643
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // The fourth entry grows slowly from 642 to 646, from 0.02 to 0.11. It then jumps
                // to 0.23 at 647 and 0.52 at 648.
                fun.C1 = new double[] { 0.25, 0.07, 0.00, 0.04 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 643 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 644 Color
        /// </summary>
        public static PDFPantoneColor PANTONE644
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.42, 0.15, 0.00, 0.06 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 644 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 645 Color
        /// </summary>
        public static PDFPantoneColor PANTONE645
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // Full tint for 645 gives 0.55, 0.24, 0.00, 0.09. A tint of 0 gives C0 instead,
                // since x^N is 0 for x = 0 and a positive N.
                fun.C1 = new double[] { 0.55, 0.24, 0.00, 0.09 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 645 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 646 Color
        /// </summary>
        public static PDFPantoneColor PANTONE646
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.65, 0.30, 0.00, 0.11 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 646 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 647 Color
        /// </summary>
        public static PDFPantoneColor PANTONE647
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 647 reaches 1.00 in the first entry, the ceiling of the range. The second entry,
                // at 0.56, still has room, and 648 lifts it only to 0.62.
                fun.C1 = new double[] { 1.00, 0.56, 0.00, 0.23 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 647 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 648 Color
        /// </summary>
        public static PDFPantoneColor PANTONE648
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 648's fourth entry of 0.52 is the largest in the 642 to 648 run. 655 repeats
                // both this value and the first entry of 1.00.
                fun.C1 = new double[] { 1.00, 0.62, 0.00, 0.52 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 648 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 649 Color
        /// </summary>
        public static PDFPantoneColor PANTONE649
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 649 starts a shorter run through 655 that follows the same pattern with smaller
                // opening values: 0.10, 0.04, 0.00, 0.01.
                fun.C1 = new double[] { 0.10, 0.04, 0.00, 0.01 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 649 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 650 Color
        /// </summary>
        public static PDFPantoneColor PANTONE650
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.24, 0.09, 0.00, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 650 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 651 Color
        /// </summary>
        public static PDFPantoneColor PANTONE651
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 651 has 0.38 and 0.18 in its first two entries, so the second stays close to
                // half the first. 652 does the same with 0.50 and 0.25.
                fun.C1 = new double[] { 0.38, 0.18, 0.00, 0.06 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 651 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 652 Color
        /// </summary>
        public static PDFPantoneColor PANTONE652
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.50, 0.25, 0.00, 0.10 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 652 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 653 Color
        /// </summary>
        public static PDFPantoneColor PANTONE653
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 653 goes straight to 1.00 in the first entry, up from 0.50 at 652. Its second
                // entry moves from 0.25 to 0.62 in the same step.
                fun.C1 = new double[] { 1.00, 0.62, 0.00, 0.20 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 653 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 654 Color
        /// </summary>
        public static PDFPantoneColor PANTONE654
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 653, 654 and 655 differ mainly in the fourth entry, which goes 0.20, 0.38, 0.52.
                // The second moves only from 0.62 to 0.67 to 0.68.
                fun.C1 = new double[] { 1.00, 0.67, 0.00, 0.38 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 654 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 655 Color
        /// </summary>
        public static PDFPantoneColor PANTONE655
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 1.00, 0.68, 0.00, 0.52 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 655 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 656 Color
        /// </summary>
        public static PDFPantoneColor PANTONE656
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 656 through 662 form the next run. The fourth entry is 0.00 for 656 to 660 and
                // turns non-zero only at 661, with 0.09, and 662, with 0.18.
                fun.C1 = new double[] { 0.14, 0.03, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 656 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 657 Color
        /// </summary>
        public static PDFPantoneColor PANTONE657
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.24, 0.07, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 657 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 658 Color
        /// </summary>
        public static PDFPantoneColor PANTONE658
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.30, 0.15, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 658 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 659 Color
        /// </summary>
        public static PDFPantoneColor PANTONE659
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // At 659 the first two entries are 0.55 and 0.30. The step to 660 adds 0.35 and
                // 0.27 to them, giving 0.9 and 0.57.
                fun.C1 = new double[] { 0.55, 0.30, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 659 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 660 Color
        /// </summary>
        public static PDFPantoneColor PANTONE660
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 0.9 equals 0.90. This first entry is the last one below 1.00 before 661 and 662
                // saturate it.
                fun.C1 = new double[] { 0.9, 0.57, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 660 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 661 Color
        /// </summary>
        public static PDFPantoneColor PANTONE661
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 1.00, 0.69, 0.00, 0.09 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 661 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 662 Color
        /// </summary>
        public static PDFPantoneColor PANTONE662
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 1.00, 0.71, 0.00, 0.18 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 662 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 663 Color
        /// </summary>
        public static PDFPantoneColor PANTONE663
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 663 begins a run through 669 in which the first two entries stay close to each
                // other. They are 0.07 and 0.06 here and 0.76 and 0.78 at 669.
                fun.C1 = new double[] { 0.07, 0.06, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 663 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 664 Color
        /// </summary>
        public static PDFPantoneColor PANTONE664
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.11, 0.09, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 664 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 665 Color
        /// </summary>
        public static PDFPantoneColor PANTONE665
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 0.2 is the same value as 0.20; the two-decimal style used elsewhere is only
                // formatting.
                fun.C1 = new double[] { 0.2, 0.17, 0.00, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 665 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 666 Color
        /// </summary>
        public static PDFPantoneColor PANTONE666
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.31, 0.30, 0.00, 0.07 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 666 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 667 Color
        /// </summary>
        public static PDFPantoneColor PANTONE667
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // The fourth entry climbs faster toward the end of this run: 0.07 at 666, 0.14
                // here, 0.30 at 668 and 0.47 at 669.
                fun.C1 = new double[] { 0.52, 0.49, 0.00, 0.14 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 667 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 668 Color
        /// </summary>
        public static PDFPantoneColor PANTONE668
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.65, 0.64, 0.00, 0.30 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 668 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 669 Color
        /// </summary>
        public static PDFPantoneColor PANTONE669
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 669 is the only array in the 663 to 669 run whose second entry, 0.78, is larger
                // than its first, 0.76.
                fun.C1 = new double[] { 0.76, 0.78, 0.00, 0.47 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 669 C", TintTransform = fun });
            }

        }

        /// <summary>
        /// Returns the Pantone PANTONE 670 Color
        /// </summary>
        public static PDFPantoneColor PANTONE670
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // From 670 the second entry leads. Here the first entry is 0.0 and the third and
                // fourth are 0.00, so full tint moves only the second component, to 0.13.
                fun.C1 = new double[] { 0.0, 0.13, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 670 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 671 Color
        /// </summary>
        public static PDFPantoneColor PANTONE671
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // Through 674 the fourth entry stays 0.00. The second grows from 0.13 to 0.67
                // while the first stays under 0.10.
                fun.C1 = new double[] { 0.01, 0.20, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 671 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 672 Color
        /// </summary>
        public static PDFPantoneColor PANTONE672
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.03, 0.34, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 672 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 673 Color
        /// </summary>
        public static PDFPantoneColor PANTONE673
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.06, 0.49, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 673 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 674 Color
        /// </summary>
        public static PDFPantoneColor PANTONE674
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.09, 0.67, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 674 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 675 Color
        /// </summary>
        public static PDFPantoneColor PANTONE675
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 675 is the first array in this list whose second entry is 1.00. 676 keeps that
                // value, raises the fourth from 0.03 to 0.22 and lowers the first from 0.17 to
                // 0.06.
                fun.C1 = new double[] { 0.17, 1.00, 0.00, 0.03 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 675 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 676 Color
        /// </summary>
        public static PDFPantoneColor PANTONE676
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.06, 1.00, 0.00, 0.22 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 676 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 677 Color
        /// </summary>
        public static PDFPantoneColor PANTONE677
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 677 restarts at a low level: 0.02, 0.13, 0.00, 0.00. It has the same second
                // entry as 670 but a small non-zero first entry.
                fun.C1 = new double[] { 0.02, 0.13, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 677 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 678 Color
        /// </summary>
        public static PDFPantoneColor PANTONE678
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.03, 0.21, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 678 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 679 Color
        /// </summary>
        public static PDFPantoneColor PANTONE679
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.05, 0.27, 0.00, 0.00 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 679 C", TintTransform = fun });
            }

        }

        /// <summary>
        /// Returns the Pantone PANTONE 680 Color
        /// </summary>
        public static PDFPantoneColor PANTONE680
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // From 680 the fourth entry is non-zero at 0.02. It grows to 0.04 at 681, 0.12 at
                // 682 and 0.43 at 683.
                fun.C1 = new double[] { 0.10, 0.43, 0.00, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 680 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 681 Color
        /// </summary>
        public static PDFPantoneColor PANTONE681
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.21, 0.61, 0.00, 0.04 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 681 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 682 Color
        /// </summary>
        public static PDFPantoneColor PANTONE682
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.25, 0.79, 0.00, 0.12};
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 682 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 683 Color
        /// </summary>
        public static PDFPantoneColor PANTONE683
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 683 lowers the first entry to 0.11 from 682's 0.25, while the second entry
                // saturates at 1.00.
                fun.C1 = new double[] { 0.11, 1.00, 0.00, 0.43 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 683 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 684 Color
        /// </summary>
        public static PDFPantoneColor PANTONE684
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                // 684 and 685 share a first entry of 0.0 and a third of 0.00. Only the second
                // entry (0.17, 0.25) and the fourth (0.02, 0.03) differ between them.
                fun.C1 = new double[] { 0.0, 0.17, 0.00, 0.02 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 684 C", TintTransform = fun });
            }
        }

        /// <summary>
        /// Returns the Pantone PANTONE 685 Color
        /// </summary>
        public static PDFPantoneColor PANTONE685
        {
            get
            {
                PDFType2Function fun = new PDFType2Function(true);
                fun.C1 = new double[] { 0.0, 0.25, 0.00, 0.03 };
                // This is the last color in the list. Each color takes the same three steps: a
                // function built with the true argument, its C1 array, and a new
                // PDFSeparationColorSpace carrying the colorant string that matches the property
                // name.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 685 C", TintTransform = fun });
            }
        }
        #endregion
    }
}
