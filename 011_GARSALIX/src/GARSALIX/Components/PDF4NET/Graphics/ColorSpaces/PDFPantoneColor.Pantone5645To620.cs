/*
 * Supplies named Pantone spot colors as static read-only properties of the partial PDFPantoneColor
 * class, each returning a fresh separation color. Every getter builds a PDFType2Function, stores a
 * four-value C1 array in it, and hands it as the tint transform to a new PDFSeparationColorSpace
 * whose Colorant string carries the ink name; that space is then wrapped in a new PDFPantoneColor.
 * No state is shared between getters and nothing is cached, so each read allocates three new
 * objects and the order of calls does not matter.
 */
using System.Drawing;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// This class defines Pantone separation colors
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
		#region static part

        /// <summary>
        /// Pantone 5645C color
        /// </summary>
        public static PDFPantoneColor PANTONE5645
        {
            // Runs on every read of PANTONE5645, with no backing field behind it. Two reads give
            // two distinct objects, so changing the tint transform or color space of one leaves
            // the other untouched.
            get
            {
                // A new function per read keeps each color's transform private to it. The
                // constructor argument is true in every getter in this file.
                PDFType2Function type2Function = new PDFType2Function(true);
                // C1 is the transform's output at tint 1.0. Under the PDF
                // exponential-interpolation rule C0 + t^N·(C1 − C0), t = 1 gives C1 whatever C0
                // and N are, so full-strength 5645 maps to 0.07, 0, 0.11, 0.23. The array length
                // must match the component count of the separation space's alternate space, and
                // every value in this file lies within 0 to 1. An f-suffixed literal widens to
                // double with float rounding: 0.07f is stored as about 0.0700000003, not exactly
                // 0.07.
                type2Function.C1 = new double[] { 0.07f, 0, 0.11f, 0.23f };

                // The Colorant string, not the property name, is the ink name written into the
                // separation space. It keeps the spaces and the trailing " C" that the property
                // name drops. The object initializer sets both members after the parameterless
                // constructor runs, so the space is complete before PDFPantoneColor receives it.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5645 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5655C color
        /// </summary>
        public static PDFPantoneColor PANTONE5655
        {
            // Same pattern as PANTONE5645: a new color on every read.
            get
            {
                // Each getter creates its own function, so setting C1 here never reaches another
                // color's transform.
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.06, 0, 0.09, 0.16. Each value is at or below its 5645
                // counterpart, and 5665 continues the drop.
                type2Function.C1 = new double[] { 0.06f, 0, 0.09f, 0.16f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5655 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5665C color
        /// </summary>
        public static PDFPantoneColor PANTONE5665
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.05, 0, 0.07, 0.10, the smallest values of the 5645–5665 group.
                // The trailing zero in 0.10f changes nothing in the stored value.
                type2Function.C1 = new double[] { 0.05f, 0, 0.07f, 0.10f };

                // The name in the string must match the property it sits under, because nothing
                // here checks one against the other.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5665 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 567C color
        /// </summary>
        public static PDFPantoneColor PANTONE567
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.82, 0, 0.64, 0.70. The second value is 0 in every entry from
                // 5645 through 5815 and is non-zero only in some later entries.
                type2Function.C1 = new double[] { 0.82f, 0, 0.64f, 0.70f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 567 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 568C color
        /// </summary>
        public static PDFPantoneColor PANTONE568
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.88, 0, 0.57, 0.36. Compared with 567, the first value rises
                // while the last falls from 0.70 to 0.36.
                type2Function.C1 = new double[] { 0.88f, 0, 0.57f, 0.36f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 568 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 569C color
        /// </summary>
        public static PDFPantoneColor PANTONE569
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.98, 0, 0.57, 0.17. At 0.98, this is the largest first value in
                // the file.
                type2Function.C1 = new double[] { 0.98f, 0, 0.57f, 0.17f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 569 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 570C color
        /// </summary>
        public static PDFPantoneColor PANTONE570
        {
            // Getter for PANTONE570: a fresh separation color on every read.
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.48, 0, 0.29, 0. The integer literal 0 converts implicitly to
                // 0.0, so integer, float and double literals can mix in the one double array.
                type2Function.C1 = new double[] { 0.48f, 0, 0.29f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 570 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 571C color
        /// </summary>
        public static PDFPantoneColor PANTONE571
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.32, 0, 0.19, 0. From 570 to 573, the last value stays 0 while
                // the first and third shrink.
                type2Function.C1 = new double[] { 0.32f, 0, 0.19f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 571 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 572C color
        /// </summary>
        public static PDFPantoneColor PANTONE572
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.23, 0, 0.14, 0, continuing the shrinking first and third
                // values of the 570–573 run.
                type2Function.C1 = new double[] { 0.23f, 0, 0.14f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 572 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 573C color
        /// </summary>
        public static PDFPantoneColor PANTONE573
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.14, 0, 0.09, 0, the smallest non-zero values in the 570–573
                // run.
                type2Function.C1 = new double[] { 0.14f, 0, 0.09f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 573 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 574C color
        /// </summary>
        public static PDFPantoneColor PANTONE574
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.34, 0, 0.81, 0.71. This opens the 574–580 run, where the last
                // value falls step by step: 0.71, 0.53, 0.39, 0.10, 0.06, 0.03, 0.02.
                type2Function.C1 = new double[] { 0.34f, 0, 0.81f, 0.71f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 574 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 575C color
        /// </summary>
        public static PDFPantoneColor PANTONE575
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.48, 0, 1, 0.53. The integer 1 becomes 1.0, the top of the 0–1
                // range, so this component is at its maximum when the tint is 1.
                type2Function.C1 = new double[] { 0.48f, 0, 1, 0.53f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 575 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 576C color
        /// </summary>
        public static PDFPantoneColor PANTONE576
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.49, 0, 1, 0.39. The third value is held at 1 as in 575, while
                // the last keeps falling.
                type2Function.C1 = new double[] { 0.49f, 0, 1, 0.39f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 576 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 577C color
        /// </summary>
        public static PDFPantoneColor PANTONE577
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.24, 0, 0.46, 0.10. The third value drops below 1 for the rest
                // of the 574–580 run.
                type2Function.C1 = new double[] { 0.24f, 0, 0.46f, 0.10f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 577 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 578C color
        /// </summary>
        public static PDFPantoneColor PANTONE578
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.20, 0, 0.40, 0.06. Writing 0.20f rather than 0.2f stores the
                // same value.
                type2Function.C1 = new double[] { 0.20f, 0, 0.40f, 0.06f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 578 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 579C color
        /// </summary>
        public static PDFPantoneColor PANTONE579
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.17, 0, 0.34, 0.03.
                type2Function.C1 = new double[] { 0.17f, 0, 0.34f, 0.03f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 579 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 580C color
        /// </summary>
        public static PDFPantoneColor PANTONE580
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.12, 0, 0.26, 0.02, the last and smallest entry of the 574–580
                // run.
                type2Function.C1 = new double[] { 0.12f, 0, 0.26f, 0.02f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 580 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5743C color
        /// </summary>
        public static PDFPantoneColor PANTONE5743
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.33, 0, 0.85, 0.82. This opens the 5743–5803 run, where the
                // name steps by ten and each non-zero value shrinks from one entry to the next.
                type2Function.C1 = new double[] { 0.33f, 0, 0.85f, 0.82f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5743 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5753C color
        /// </summary>
        public static PDFPantoneColor PANTONE5753
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // 0.25 is a double literal with no f suffix, while its neighbours are floats. Both
                // are accepted, and 0.25 is exact in binary, so the stored value is exactly 0.25
                // either way.
                type2Function.C1 = new double[] { 0.25, 0, 0.81f, 0.67f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5753 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5763C color
        /// </summary>
        public static PDFPantoneColor PANTONE5763
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.16, 0, 0.74, 0.57.
                type2Function.C1 = new double[] { 0.16f, 0, 0.74f, 0.57f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5763 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5773C color
        /// </summary>
        public static PDFPantoneColor PANTONE5773
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.09, 0, 0.43, 0.38.
                type2Function.C1 = new double[] { 0.09f, 0, 0.43f, 0.38f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5773 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5783C color
        /// </summary>
        public static PDFPantoneColor PANTONE5783
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.06, 0, 0.28, 0.27.
                type2Function.C1 = new double[] { 0.06f, 0, 0.28f, 0.27f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5783 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5793C color
        /// </summary>
        public static PDFPantoneColor PANTONE5793
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.04, 0, 0.21, 0.18.
                type2Function.C1 = new double[] { 0.04f, 0, 0.21f, 0.18f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5793 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5803C color
        /// </summary>
        public static PDFPantoneColor PANTONE5803
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.02, 0, 0.12, 0.11, the smallest values of the 5743–5803 run.
                type2Function.C1 = new double[] { 0.02f, 0, 0.12f, 0.11f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5803 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5747C color
        /// </summary>
        public static PDFPantoneColor PANTONE5747
        {
            // The 5747–5807 entries follow 5803 in the source, so the order in the file is not
            // numeric order; lookups go by property name only.
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.32, 0, 1, 0.79. This opens the 5747–5807 run, where each
                // non-zero value shrinks through to 5807.
                type2Function.C1 = new double[] { 0.32f, 0, 1, 0.79f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5747 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5757C color
        /// </summary>
        public static PDFPantoneColor PANTONE5757
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.27, 0, 0.95, 0.55.
                type2Function.C1 = new double[] { 0.27f, 0, 0.95f, 0.55f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5757 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5767C color
        /// </summary>
        public static PDFPantoneColor PANTONE5767
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.15, 0, 0.68, 0.39.
                type2Function.C1 = new double[] { 0.15f, 0, 0.68f, 0.39f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5767 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5777C color
        /// </summary>
        public static PDFPantoneColor PANTONE5777
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.10, 0, 0.49, 0.28.
                type2Function.C1 = new double[] { 0.10f, 0, 0.49f, 0.28f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5777 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5787C color
        /// </summary>
        public static PDFPantoneColor PANTONE5787
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.07, 0, 0.31, 0.13.
                type2Function.C1 = new double[] { 0.07f, 0, 0.31f, 0.13f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5787 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5797C color
        /// </summary>
        public static PDFPantoneColor PANTONE5797
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.05, 0, 0.24, 0.09.
                type2Function.C1 = new double[] { 0.05f, 0, 0.24f, 0.09f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5797 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5807C color
        /// </summary>
        public static PDFPantoneColor PANTONE5807
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.02, 0, 0.14, 0.03, the smallest values of the 5747–5807 run.
                type2Function.C1 = new double[] { 0.02f, 0, 0.14f, 0.03f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5807 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 581C color
        /// </summary>
        public static PDFPantoneColor PANTONE581
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.02, 0, 1, 0.72. From 581 to 583, the third value stays at 1
                // while the first rises (0.02, 0.13, 0.23) and the last falls (0.72, 0.46, 0.17).
                type2Function.C1 = new double[] { 0.02f, 0, 1, 0.72f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 581 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 582C color
        /// </summary>
        public static PDFPantoneColor PANTONE582
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.13, 0, 1, 0.46.
                type2Function.C1 = new double[] { 0.13f, 0, 1, 0.46f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 582 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 583C color
        /// </summary>
        public static PDFPantoneColor PANTONE583
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.23, 0, 1, 0.17.
                type2Function.C1 = new double[] { 0.23f, 0, 1, 0.17f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 583 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 584C color
        /// </summary>
        public static PDFPantoneColor PANTONE584
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.12, 0, 0.79, 0.06. From 584 to 587, no value grows: the third
                // goes 0.79, 0.66, 0.53, 0.40.
                type2Function.C1 = new double[] { 0.12f, 0, 0.79f, 0.06f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 584 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 585C color
        /// </summary>
        public static PDFPantoneColor PANTONE585
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.11, 0, 0.66, 0.02.
                type2Function.C1 = new double[] { 0.11f, 0, 0.66f, 0.02f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 585 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 586C color
        /// </summary>
        public static PDFPantoneColor PANTONE586
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.09, 0, 0.53, 0. The last value reaches 0 here and stays 0 in
                // 587.
                type2Function.C1 = new double[] { 0.09f, 0, 0.53f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 586 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 587C color
        /// </summary>
        public static PDFPantoneColor PANTONE587
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0.05, 0, 0.40, 0.
                type2Function.C1 = new double[] { 0.05f, 0, 0.40f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 587 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5815C color
        /// </summary>
        public static PDFPantoneColor PANTONE5815
        {
            // Getter for PANTONE5815: a fresh color on every read, like the others.
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.91, 0.79. The first value is 0 from here to the end of
                // the file.
                type2Function.C1 = new double[] { 0, 0, 0.91f, 0.79f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5815 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5825C color
        /// </summary>
        public static PDFPantoneColor PANTONE5825
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 0.87, 0.59. The second value is non-zero here for the
                // first time in the file.
                type2Function.C1 = new double[] { 0, 0.02f, 0.87f, 0.59f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5825 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5835C color
        /// </summary>
        public static PDFPantoneColor PANTONE5835
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 0.67, 0.40.
                type2Function.C1 = new double[] { 0, 0.02f, 0.67f, 0.40f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5835 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5845C color
        /// </summary>
        public static PDFPantoneColor PANTONE5845
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.01, 0.47, 0.30.
                type2Function.C1 = new double[] { 0, 0.01f, 0.47f, 0.30f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5845 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5855C color
        /// </summary>
        public static PDFPantoneColor PANTONE5855
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.31, 0.18. The second value returns to 0 for 5855 through
                // 5875.
                type2Function.C1 = new double[] { 0, 0, 0.31f, 0.18f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5855 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5865C color
        /// </summary>
        public static PDFPantoneColor PANTONE5865
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.25, 0.13. Here 0.25 is a double literal and 0.13f a
                // float, and both land in the same double array.
                type2Function.C1 = new double[] { 0, 0, 0.25, 0.13f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5865 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 5875C color
        /// </summary>
        public static PDFPantoneColor PANTONE5875
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.26, 0.11. The third value is above 5865's 0.25, so the
                // 5815–5875 run does not shrink evenly in that value.
                type2Function.C1 = new double[] { 0, 0, 0.26f, 0.11f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5875 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 600C color
        /// </summary>
        public static PDFPantoneColor PANTONE600
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.29, 0. For 600 to 602, the third value is the only
                // non-zero one: 0.29, 0.40, 0.50.
                type2Function.C1 = new double[] { 0, 0, 0.29f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 600 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 601C color
        /// </summary>
        public static PDFPantoneColor PANTONE601
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.40, 0.
                type2Function.C1 = new double[] { 0, 0, 0.40f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 601 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 602C color
        /// </summary>
        public static PDFPantoneColor PANTONE602
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // 0.50 is a double literal, exactly 0.5, and the only non-zero value of this
                // entry.
                type2Function.C1 = new double[] { 0, 0, 0.50, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 602 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 603C color
        /// </summary>
        public static PDFPantoneColor PANTONE603
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.69, 0.01. The last value becomes non-zero from 603 on.
                type2Function.C1 = new double[] { 0, 0, 0.69f, 0.01f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 603 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 604C color
        /// </summary>
        public static PDFPantoneColor PANTONE604
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.88, 0.03.
                type2Function.C1 = new double[] { 0, 0, 0.88f, 0.03f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 604 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 605C color
        /// </summary>
        public static PDFPantoneColor PANTONE605
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 1.00, 0.07. The double literal 1.00 equals the integer
                // 1 used in other entries, so either spelling gives 1.0.
                type2Function.C1 = new double[] { 0, 0.02f, 1.00, 0.07f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 605 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 606C color
        /// </summary>
        public static PDFPantoneColor PANTONE606
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.04, 1.00, 0.12, the last entry of the 600–606 run.
                type2Function.C1 = new double[] { 0, 0.04f, 1.00, 0.12f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 606 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 607C color
        /// </summary>
        public static PDFPantoneColor PANTONE607
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.18, 0.01. This opens the 607–613 run, where the last
                // value grows: 0.01, 0.02, 0.04, 0.06, 0.11, 0.20, 0.30.
                type2Function.C1 = new double[] { 0, 0, 0.18f, 0.01f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 607 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 608C color
        /// </summary>
        public static PDFPantoneColor PANTONE608
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.32, 0.02.
                type2Function.C1 = new double[] { 0, 0, 0.32f, 0.02f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 608 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 609C color
        /// </summary>
        public static PDFPantoneColor PANTONE609
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.46, 0.04.
                type2Function.C1 = new double[] { 0, 0, 0.46f, 0.04f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 609 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 610C color
        /// </summary>
        public static PDFPantoneColor PANTONE610
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.58, 0.06.
                type2Function.C1 = new double[] { 0, 0, 0.58f, 0.06f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 610 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 611C color
        /// </summary>
        public static PDFPantoneColor PANTONE611
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.01, 0.92, 0.11.
                type2Function.C1 = new double[] { 0, 0.01f, 0.92f, 0.11f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 611 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 612C color
        /// </summary>
        public static PDFPantoneColor PANTONE612
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 1.00, 0.20.
                type2Function.C1 = new double[] { 0, 0.02f, 1.00, 0.20f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 612 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 613C color
        /// </summary>
        public static PDFPantoneColor PANTONE613
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.04, 1.00, 0.30, the largest last value of the 607–613 run.
                type2Function.C1 = new double[] { 0, 0.04f, 1.00, 0.30f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 613 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 614C color
        /// </summary>
        public static PDFPantoneColor PANTONE614
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0, 0.20, 0.04. This opens the 614–620 run, where the last
                // value grows: 0.04, 0.06, 0.09, 0.17, 0.30, 0.43, 0.53.
                type2Function.C1 = new double[] { 0, 0, 0.20f, 0.04f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 614 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 615C color
        /// </summary>
        public static PDFPantoneColor PANTONE615
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.01, 0.27, 0.06.
                type2Function.C1 = new double[] { 0, 0.01f, 0.27f, 0.06f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 615 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 616C color
        /// </summary>
        public static PDFPantoneColor PANTONE616
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 0.35, 0.09.
                type2Function.C1 = new double[] { 0, 0.02f, 0.35f, 0.09f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 616 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 617C color
        /// </summary>
        public static PDFPantoneColor PANTONE617
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.02, 0.48, 0.17.
                type2Function.C1 = new double[] { 0, 0.02f, 0.48f, 0.17f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 617 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 618C color
        /// </summary>
        public static PDFPantoneColor PANTONE618
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.03, 0.87, 0.30.
                type2Function.C1 = new double[] { 0, 0.03f, 0.87f, 0.30f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 618 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 619C color
        /// </summary>
        public static PDFPantoneColor PANTONE619
        {
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.04, 1.00, 0.43. The third value stays at 1.0 here and in
                // 620.
                type2Function.C1 = new double[] { 0, 0.04f, 1.00, 0.43f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 619 C", TintTransform = type2Function });
            }
        }

        /// <summary>
        /// Pantone 620C color
        /// </summary>
        public static PDFPantoneColor PANTONE620
        {
            // Getter for PANTONE620, the last entry: it builds a new function, color space and
            // color on each read.
            get
            {
                PDFType2Function type2Function = new PDFType2Function(true);
                // Full tint gives 0, 0.05, 1.00, 0.53. At 0.05, this is the largest second value
                // in the file.
                type2Function.C1 = new double[] { 0, 0.05f, 1.00, 0.53f };

                // The colorant "PANTONE 620 C" matches the property name with the spaces and the "
                // C" added, following the same naming as every other entry.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 620 C", TintTransform = type2Function });
            }
        }

        #endregion
    }
}
