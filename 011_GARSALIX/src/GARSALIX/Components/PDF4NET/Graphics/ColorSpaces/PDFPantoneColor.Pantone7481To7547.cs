/*
 * Supplies 67 named spot colors, PANTONE 7481 C through PANTONE 7547 C, each as a static read-only
 * property. Every getter follows the same path. It creates a PDFType2Function, fills its C1 array
 * with four component values, and installs that function as the TintTransform of a new
 * PDFSeparationColorSpace whose Colorant is the PANTONE name string. It then passes that color
 * space to the PDFPantoneColor constructor. No fields are read or written, so the properties share
 * no state, need no call order, and build every object afresh on each read.
 */
using System.Drawing;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    ///<summary>
    ///A PANTONE color represented as a color in the Separation color space.
    ///</summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        /// <summary>
        /// Getter pattern used by all 67 properties: build the tint function, fill C1, wrap it in a
        /// named separation color space, and return a new color. Two reads of PANTONE7481 therefore
        /// yield two distinct objects that differ by reference, and changing one leaves the other
        /// untouched.
        /// </summary>
        public static PDFPantoneColor PANTONE7481
        {
            get
            {
                // The function object is created inside this call and reaches no one except
                // through the returned color. What the true argument selects is decided by the
                // PDFType2Function constructor.
                PDFType2Function func = new PDFType2Function(true);
                // A PDF Type 2 function computes C0 + x^N · (C1 − C0). At full tint x = 1 this
                // equals C1 exactly, whatever C0 and N hold, so these four numbers are the
                // alternate-space values of the solid ink. The f suffix makes 0.6f a float literal
                // widened to double, so it is stored as about 0.60000002 rather than 0.6.
                func.C1 = new double[] { 0.6f, 0, 0.55f, 0 };
                // The object initializer first runs the parameterless PDFSeparationColorSpace
                // constructor and then assigns Colorant and TintTransform, so the color space is
                // fully populated before PDFPantoneColor receives it. The ink name travels in the
                // string: renaming the property PANTONE7481 leaves "PANTONE 7481 C" unchanged.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7481 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7482
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.75f is a binary fraction and widens to exactly 0.75, while 0.8f becomes about
                // 0.80000001. As in every entry from 7481 through 7496, the second component is 0.
                func.C1 = new double[] { 0.8f, 0, 0.75f, 0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7482 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7483
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // Integer literals such as 0 and 1 convert to double exactly, so this array mixes
                // exact values with widened floats: 0.85f is about 0.85000002 and 0.55f about
                // 0.55000001. Every C1 entry in this block lies between 0 and 1 inclusive.
                func.C1 = new double[] { 0.85f, 0, 1, 0.55f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7483 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7484
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.50f widens to exactly 0.5 and 1 is exact, so 0.85f is the only entry in this
                // array not stored at its written decimal value.
                func.C1 = new double[] { 1, 0, 0.85f, 0.50f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7484 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7485
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.10f widens to about 0.1000000015 because one tenth has no exact binary form.
                // Writing it as 0.10f rather than 0.1f makes no difference to the stored double.
                func.C1 = new double[] { 0.06f, 0, 0.10f, 0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7485 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7486
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.2f, 0, 0.3f, 0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7486 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7487
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.30f and 0.3f are the same float literal, about 0.30000001 after widening.
                // Trailing zeros in these arrays never change a value.
                func.C1 = new double[] { 0.30f, 0, 0.45f, 0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7487 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7488
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.43f, 0, 0.6f, 0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7488 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7489
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The fourth entry, 0.07f, is nonzero while the second stays 0. Entries 7481
                // through 7496 all keep that second position at 0 whatever the other three hold.
                func.C1 = new double[] { 0.6f, 0, 0.8f, 0.07f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7489 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7490
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.45f, 0, 0.8f, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7490 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7491
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // A 1 in the third position appears here and in several neighbours (7483, 7491,
                // 7496, 7498). At full tint that component reaches its upper bound 1.0 exactly.
                func.C1 = new double[] { 0.32f, 0, 1, 0.40f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7491 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7492
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.12f, 0, 0.50f, 0.07f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7492 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7493
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.1f in the fourth position widens to about 0.1000000015, the same double as
                // 0.10f elsewhere. Entries compare equal only when their float literals round to
                // the same float.
                func.C1 = new double[] { 0.14f, 0, 0.36f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7493 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7494
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.25f, 0, 0.40f, 0.15f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7494 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7495
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.25f is exact in binary, so the first entry is stored as 0.25 exactly. 0.8f and
                // 0.30f carry small widening errors of about one part in 10^8.
                func.C1 = new double[] { 0.25f, 0, 0.8f, 0.30f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7495 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7496
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.4f, 0, 1, 0.38f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7496 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7497
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // Unlike every other entry from 7481 to 7498, this one has a nonzero second
                // component (0.3f, about 0.30000001). All four components are nonzero here.
                func.C1 = new double[] { 0.4f, 0.3f, 0.7f, 0.25f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7497 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7498
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0f and 1f are float literals too, but both are exact in binary, so writing 0f
                // instead of 0 does not change the stored double.
                func.C1 = new double[] { 0.25f, 0f, 1f, 0.8f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7498 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7499
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // From 7499 through 7536 the first component is 0 and the second is nonzero, the
                // reverse of the 7481–7496 layout. The only exception in that run is 7519, which
                // has a nonzero first component.
                func.C1 = new double[] { 0, 0.02f, 0.15f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7499 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7500
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // This entry differs from PANTONE7499 only in its fourth value, 0.03f against 0f.
                // At full tint the two colors produce identical first, second and third outputs.
                func.C1 = new double[] { 0, 0.02f, 0.15f, 0.03f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7500 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7501
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.04f, 0.20f, 0.06f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7501 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7502
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.08f, 0.35f, 0.10f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7502 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7503
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.12f, 0.35f, 0.25f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7503 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7504
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.25f, 0.45f, 0.40f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7504 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7505
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.3f and 0.7f are not exact binary fractions, so both carry widening error. The
                // printed decimals are the intended values and the stored doubles differ from them
                // only in about the eighth digit.
                func.C1 = new double[] { 0, 0.3f, 0.7f, 0.55f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7505 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7506
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.05f, 0.15f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7506 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7507
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.1f, 0.30f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7507 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7508
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.15f, 0.40f, 0.04f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7508 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7509
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.20f, 0.5f, 0.05f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7509 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7510
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The third value 0.72f widens to about 0.72000003. A tint between 0 and 1 moves
                // each output from C0 toward these numbers, following the exponent N of the Type 2
                // function.
                func.C1 = new double[] { 0, 0.3f, 0.72f, 0.11f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7510 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7511
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // This entry and PANTONE7512 differ in the second value (0.45f against 0.46f) and
                // the fourth (0.25f against 0.33f). The first and third values, 0 and 1, are
                // identical.
                func.C1 = new double[] { 0, 0.45f, 1, 0.25f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7511 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7512
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.46f, 1, 0.33f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7512 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7513
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.18f, 0.28f, 0.03f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7513 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7514
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.24f, 0.38f, 0.05f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7514 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7515
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.50f widens to exactly 0.5, so the third output at full tint is exactly 0.5.
                // 0.35f widens to about 0.34999999, slightly below its decimal.
                func.C1 = new double[] { 0, 0.35f, 0.50f, 0.12f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7515 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7516
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.52f, 1, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7516 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7517
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.6f, 1, 0.44f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7517 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7518
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.4f, 0.55f, 0.6f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7518 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7519
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // This is the only entry from 7499 to 7536 with a nonzero first component. 0.5f
                // and 1f are exact, while 0.6f widens to about 0.60000002.
                func.C1 = new double[] { 0.5f, 0.6f, 1f, 0.48f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7519 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7520
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The fourth value is written 0f and the first 0, and both store the same double
                // 0.0. The two forms can be swapped freely.
                func.C1 = new double[] { 0, 0.16f, 0.19f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7520 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7521
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.25f, 0.20f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7521 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7522
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.40f, 0.30f, 0.16f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7522 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7523
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // This entry shares its second value, 0.40f, with PANTONE7522 and differs in the
                // third and fourth. Each property owns its own array, so editing one never alters
                // the other.
                func.C1 = new double[] { 0, 0.40f, 0.35f, 0.20f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7523 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7524
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.55f, 0.6f, 0.27f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7524 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7525
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // C1 values do not rise steadily with the PANTONE number. This second value, 0.45f
                // (about 0.44999999), is below PANTONE7524's 0.55f, so no entry can be derived by
                // interpolating its neighbours.
                func.C1 = new double[] { 0, 0.45f, 0.5f, 0.30f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7525 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7526
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The 1f in the third position is exact. 0.65f widens to about 0.64999998, just
                // under its decimal value.
                func.C1 = new double[] { 0, 0.65f, 1f, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7526 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7527
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.02f, 0.06f, 0.07f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7527 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7528
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.1f appears here in both the third and fourth positions. Both elements hold the
                // same double, about 0.1000000015.
                func.C1 = new double[] { 0, 0.03f, 0.1f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7528 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7529
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.04f, 0.12f, 0.17f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7529 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7530
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.08f, 0.21f, 0.32f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7530 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7531
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.1f, 0.27f, 0.50f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7531 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7532
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The second through fourth values rise here (0.17f, 0.5f, 0.65f), but the next
                // entry shows this is not a general rule across the block.
                func.C1 = new double[] { 0, 0.17f, 0.5f, 0.65f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7532 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7533
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The third and fourth values are both 0.85f, so they widen to the same double,
                // about 0.85000002, and compare equal.
                func.C1 = new double[] { 0, 0.22f, 0.85f, 0.85f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7533 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7534
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.02f, 0.08f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7534 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7535
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.03f, 0.15f, 0.20f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7535 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7536
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0, 0.04f, 0.22f, 0.32f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7536 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7537
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // From 7537 through 7543 the layout flips again: the second component is 0 and the
                // first is nonzero, except PANTONE7540, where the first is also 0.
                func.C1 = new double[] { 0.03f, 0, 0.1f, 0.20f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7537 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7538
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.09f, 0, 0.13f, 0.3f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7538 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7539
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.02f, 0, 0.09f, 0.36f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7539 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7540
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // Only the fourth entry is nonzero. At full tint the first three outputs are
                // exactly 0, and the fourth is about 0.72000003 after 0.72f is widened.
                func.C1 = new double[] { 0, 0, 0, 0.72f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7540 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7541
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // The third value is 0 here and in most entries from 7541 onward. PANTONE7542,
                // with 0.03f, is the one exception.
                func.C1 = new double[] { 0.02f, 0, 0, 0.05f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7541 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7542
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.1f, 0, 0.03f, 0.16f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7542 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7543
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.07f, 0, 0, 0.3f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7543 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7544
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // From 7544 through 7547 all four components follow one layout: small nonzero
                // first and second values, a third of exactly 0, and a fourth that grows from
                // 0.40f to 0.94f.
                func.C1 = new double[] { 0.1f, 0.01f, 0, 0.40f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7544 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7545
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                func.C1 = new double[] { 0.23f, 0.02f, 0, 0.63f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7545 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7546
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.72f appears here as the fourth value and also in PANTONE7540, so both colors
                // share the same full-tint fourth output, about 0.72000003.
                func.C1 = new double[] { 0.33f, 0.04f, 0, 0.72f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7546 C", TintTransform = func });
            }
        }

        public static PDFPantoneColor PANTONE7547
        {
            get
            {
                PDFType2Function func = new PDFType2Function(true);
                // 0.94f is the largest fourth value in the block and widens to about
                // 0.93999999762, slightly below 0.94. 0.35f likewise lands just under its decimal.
                func.C1 = new double[] { 0.35f, 0.04f, 0, 0.94f };
                // Like every getter here, this returns a new PDFPantoneColor on each read. A
                // caller that needs the same instance twice must keep the first result instead of
                // reading the property again.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 7547 C", TintTransform = func });
            }
        }
    }
}
