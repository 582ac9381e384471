/*
 * Exposes named spot colors as static properties of PDFPantoneColor, and every read builds a new
 * object. Each getter creates a PDFType2Function, sets its C1 array to four fixed component
 * values, and makes it the TintTransform of a new PDFSeparationColorSpace. That color space's
 * Colorant holds the colorant name, such as "PANTONE 448 C". The finished color space goes to the
 * PDFPantoneColor constructor, so the name and its tint transform always travel together. No
 * static state is shared, so two reads of the same property give two separate objects, and no
 * getter depends on another or on call order.
 */
#region * Using directives *
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Functions;
#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	public partial class PDFPantoneColor : PDFSeparationColor
	{
		#region * Properties *

        /// <summary>
        /// Yields the colorant "PANTONE Black 6 C". The last C1 entry is the int literal 1, which
        /// widens to 1.0 just like the float entries beside it. Under the PDF Type 2 rule, output =
        /// C0 + tint^N × (C1 − C0), so at tint 1.0 the transform returns exactly C1, whatever C0
        /// and N hold.
        /// </summary>
        static public PDFPantoneColor Black6
        {
            // Runs on every access and caches nothing. A caller that changes the returned color or
            // its color space therefore cannot affect what later reads of Black6 return.
            get
            {
                // The constructor's true argument is handled inside PDFType2Function, not here.
                // Every getter in this partial passes the same value, so they all share one
                // function setup and differ only in C1 and Colorant.
                PDFType2Function tintTransform = new PDFType2Function(true);
                // Float literals such as 0.35f are widened to double, so the stored value is the
                // nearest float, about 0.3499999940, rather than exactly 0.35. The values 1f, 0f
                // and 1 convert exactly.
                tintTransform.C1 = new double[] { 1f, 0.35f, 0f, 1 };
                // The object initializer sets Colorant and TintTransform after the parameterless
                // PDFSeparationColorSpace constructor runs. This happens before the color space
                // reaches PDFPantoneColor, so that constructor receives it already filled in.
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE Black 6 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Yields "PANTONE Black 7 C". Only the last two C1 entries are non-zero (0.15 and 0.82),
        /// so at full tint the first two outputs are 0.
        /// </summary>
        static public PDFPantoneColor Black7
        {
            // Same fresh-object behavior as Black6: a new function, color space and color on each
            // read.
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0f, 0.15f, 0.82f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE Black 7 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The property name drops the space and the trailing " C" that the Colorant string
        /// carries, so PANTONE448 yields "PANTONE 448 C". Full-tint outputs are 0.65, 0.58, 1 and
        /// 0.35.
        /// </summary>
        static public PDFPantoneColor PANTONE448
        {
            get
            {
                // Each numbered property below follows the Black6 pattern; only the C1 values and
                // the Colorant text change.
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.65f, 0.58f, 1f, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 448 C",
                    TintTransform = tintTransform
                });
            }
        }

        
        /// <summary>
        /// Keeps PANTONE448's first and third entries (0.65 and 1) but lowers the second to 0.55
        /// and the fourth to 0.28.
        /// </summary>
        static public PDFPantoneColor PANTONE449
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.65f, 0.55f, 1f, 0.28f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 449 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third C1 entry stays at 1, while the fourth falls to 0.22, the lowest of the 448–450
        /// run.
        /// </summary>
        static public PDFPantoneColor PANTONE450
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.6f, 0.5f, 1f, 0.22f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 450 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// First property in the 451–454 run whose fourth C1 entry is 0. The other three entries
        /// (0.33, 0.28, 0.58) shrink at each later step of that run.
        /// </summary>
        static public PDFPantoneColor PANTONE451
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.33f, 0.28f, 0.58f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 451 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Every non-zero entry is smaller than in PANTONE451: 0.24 against 0.33, 0.18 against
        /// 0.28, and 0.42 against 0.58.
        /// </summary>
        static public PDFPantoneColor PANTONE452
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.24f, 0.18f, 0.42f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 452 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.14, 0.1, 0.27 and 0. The literal 0.1f widens to about
        /// 0.1000000015 rather than 0.1.
        /// </summary>
        static public PDFPantoneColor PANTONE453
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.14f, 0.1f, 0.27f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 453 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Has the smallest entries of the 451–454 run, none above 0.17. At tint 1 the transform
        /// returns these four values as they stand.
        /// </summary>
        static public PDFPantoneColor PANTONE454
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.09f, 0.06f, 0.17f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 454 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Four-digit numbers follow the same naming rule, so PANTONE4485 yields "PANTONE 4485 C".
        /// The first C1 entry is 0 here and in every property through PANTONE4545.
        /// </summary>
        static public PDFPantoneColor PANTONE4485
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.26f, 1f, 0.69f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4485 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third entry drops from 1 in PANTONE4485 to 0.95, and the fourth from 0.69 to 0.46.
        /// </summary>
        static public PDFPantoneColor PANTONE4495
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.2f, 0.95f, 0.46f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4495 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.15, 0.78 and 0.36.
        /// </summary>
        static public PDFPantoneColor PANTONE4505
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.15f, 0.78f, 0.36f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4505 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third entry, 0.5, is exactly representable as a float, so it picks up no rounding
        /// when widened to double.
        /// </summary>
        static public PDFPantoneColor PANTONE4515
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.09f, 0.5f, 0.24f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4515 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The fourth entry is 0.17 here, 0.11 in PANTONE4535 and 0.06 in PANTONE4545, falling at
        /// each step.
        /// </summary>
        static public PDFPantoneColor PANTONE4525
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.07f, 0.39f, 0.17f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4525 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.04, 0.3 and 0.11.
        /// </summary>
        static public PDFPantoneColor PANTONE4535
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.04f, 0.3f, 0.11f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4535 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 4485–4545 run. None of its four entries is above 0.19.
        /// </summary>
        static public PDFPantoneColor PANTONE4545
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.03f, 0.19f, 0.06f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4545 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Pairs a first entry of 0 with a third entry of 1, a pattern PANTONE456 and PANTONE457
        /// share. Across those three, only the second and fourth entries vary.
        /// </summary>
        static public PDFPantoneColor PANTONE455
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.17f, 1f, 0.65f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 455 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Matches PANTONE457 in the first three entries (0, 0.15, 1) and differs only in the
        /// fourth: 0.43 against 0.28.
        /// </summary>
        static public PDFPantoneColor PANTONE456
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.15f, 1f, 0.43f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 456 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Shares 0, 0.15 and 1 with PANTONE456, with the fourth entry at 0.28.
        /// </summary>
        static public PDFPantoneColor PANTONE457
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.15f, 1f, 0.28f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 457 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Starts the 458–461 run, where the fourth entry is 0. The first and second entries are
        /// equal here, both 0.1.
        /// </summary>
        static public PDFPantoneColor PANTONE458
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.1f, 0.1f, 0.73f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 458 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.06, 0.07, 0.55 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE459
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.06f, 0.07f, 0.55f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 459 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third entry, 0.44, is the largest output; the first two stay at 0.05 or below.
        /// </summary>
        static public PDFPantoneColor PANTONE460
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.04f, 0.05f, 0.44f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 460 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The first two entries are both 0.03, the smallest pair in the 458–461 run.
        /// </summary>
        static public PDFPantoneColor PANTONE461
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.03f, 0.03f, 0.35f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 461 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Opens a run where the third entry is 1 for PANTONE462 through PANTONE464, while the
        /// first entry falls from 0.5 to 0.3 to 0.1.
        /// </summary>
        static public PDFPantoneColor PANTONE462
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.5f, 0.58f, 1f, 0.45f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 462 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.3, 0.56, 1 and 0.37.
        /// </summary>
        static public PDFPantoneColor PANTONE463
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.3f, 0.56f, 1f, 0.37f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 463 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The first entry, 0.1, is the lowest of the 462–464 run; the fourth sits at 0.35.
        /// </summary>
        static public PDFPantoneColor PANTONE464
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.1f, 0.49f, 1f, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 464 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Starts the 465–468 run, where the fourth entry is 0. Full-tint outputs are 0.2, 0.32,
        /// 0.58 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE465
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.2f, 0.32f, 0.58f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 465 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Each non-zero entry is below its PANTONE465 counterpart: 0.12, 0.22 and 0.43.
        /// </summary>
        static public PDFPantoneColor PANTONE466
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.12f, 0.22f, 0.43f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 466 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.09, 0.15, 0.34 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE467
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.09f, 0.15f, 0.34f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 467 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 465–468 run. Its largest entry is the third, 0.23.
        /// </summary>
        static public PDFPantoneColor PANTONE468
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.06f, 0.09f, 0.23f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 468 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The second entry (0.6) and the fourth (0.79) are the largest in the 4625–4685 run. The
        /// first entry is 0 throughout that run.
        /// </summary>
        static public PDFPantoneColor PANTONE4625
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.6f, 1f, 0.79f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4625 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third entry is 0.96 rather than the 1 of PANTONE4625; the fourth drops to 0.44.
        /// </summary>
        static public PDFPantoneColor PANTONE4635
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.48f, 0.96f, 0.44f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4635 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.37, 0.68 and 0.28.
        /// </summary>
        static public PDFPantoneColor PANTONE4645
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.37f, 0.68f, 0.28f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4645 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.26, 0.45 and 0.18.
        /// </summary>
        static public PDFPantoneColor PANTONE4655
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.26f, 0.45f, 0.18f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4655 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The fourth entry, 0.1f, widens to about 0.1000000015, as in PANTONE453.
        /// </summary>
        static public PDFPantoneColor PANTONE4665
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.18f, 0.32f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4665 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.11, 0.21 and 0.06.
        /// </summary>
        static public PDFPantoneColor PANTONE4675
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.11f, 0.21f, 0.06f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4675 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 4625–4685 run. None of its four entries is above 0.14.
        /// </summary>
        static public PDFPantoneColor PANTONE4685
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.07f, 0.14f, 0.04f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4685 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Begins the 469–471 run, where the first entry is 0 and the third is 1. Its fourth entry,
        /// 0.62, is the largest of the three.
        /// </summary>
        static public PDFPantoneColor PANTONE469
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.52f, 1f, 0.62f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 469 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Differs from PANTONE471 mainly in the fourth entry, 0.33 against 0.18; the second
        /// entries are 0.58 and 0.59.
        /// </summary>
        static public PDFPantoneColor PANTONE470
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.58f, 1f, 0.33f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 470 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.59, 1 and 0.18.
        /// </summary>
        static public PDFPantoneColor PANTONE471
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.59f, 1f, 0.18f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 471 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Starts the 472–475 run, where both the first and fourth entries are 0, leaving two
        /// non-zero outputs.
        /// </summary>
        static public PDFPantoneColor PANTONE472
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.34f, 0.52f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 472 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.23, 0.36 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE473
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.23f, 0.36f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 473 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.15, 0.26 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE474
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.15f, 0.26f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 474 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 472–475 run, with second and third entries of 0.11 and 0.2.
        /// </summary>
        static public PDFPantoneColor PANTONE475
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.11f, 0.2f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 475 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The second entry, 0.81, is the largest in the 4695–4755 run; the third is 1 and the
        /// fourth 0.77.
        /// </summary>
        static public PDFPantoneColor PANTONE4695
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.81f, 1f, 0.77f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4695 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.62, 0.71 and 0.49.
        /// </summary>
        static public PDFPantoneColor PANTONE4705
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.62f, 0.71f, 0.49f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4705 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The second and third entries sit close together, 0.42 and 0.45, and the fourth is 0.34.
        /// </summary>
        static public PDFPantoneColor PANTONE4715
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.42f, 0.45f, 0.34f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4715 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.32, 0.35 and 0.25.
        /// </summary>
        static public PDFPantoneColor PANTONE4725
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.32f, 0.35f, 0.25f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4725 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The second and third entries differ by only 0.01 (0.22 and 0.23).
        /// </summary>
        static public PDFPantoneColor PANTONE4735
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.22f, 0.23f, 0.15f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4735 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.17, 0.18 and 0.1.
        /// </summary>
        static public PDFPantoneColor PANTONE4745
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.17f, 0.18f, 0.1f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4745 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 4695–4755 run. None of its entries is above 0.12.
        /// </summary>
        static public PDFPantoneColor PANTONE4755
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.1f, 0.12f, 0.06f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 4755 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// All four entries are non-zero: 0.57, 0.8, 1 and 0.45.
        /// </summary>
        static public PDFPantoneColor PANTONE476
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.57f, 0.8f, 1f, 0.45f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 476 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Compared with PANTONE476, the first entry drops to 0.5 and the second rises to 0.85,
        /// while the third stays at 1.
        /// </summary>
        static public PDFPantoneColor PANTONE477
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.5f, 0.85f, 1f, 0.35f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 477 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.4, 0.86, 1 and 0.3.
        /// </summary>
        static public PDFPantoneColor PANTONE478
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.4f, 0.86f, 1f, 0.3f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 478 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Starts the 479–482 run, where the fourth entry is 0. Full-tint outputs are 0.3, 0.48,
        /// 0.57 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE479
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.3f, 0.48f, 0.57f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 479 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.15, 0.29, 0.33 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE480
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.15f, 0.29f, 0.33f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 480 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0.09, 0.19, 0.23 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE481
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.09f, 0.19f, 0.23f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 481 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 479–482 run. None of its entries is above 0.15.
        /// </summary>
        static public PDFPantoneColor PANTONE482
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0.05f, 0.11f, 0.15f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 482 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The second entry, 0.91, is high, the third is 1 and the fourth 0.6, with the first at 0.
        /// </summary>
        static public PDFPantoneColor PANTONE483
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.91f, 1f, 0.6f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 483 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Shares a second entry of 0.95 with PANTONE485. The two differ only in the fourth entry,
        /// 0.29 here against 0.
        /// </summary>
        static public PDFPantoneColor PANTONE484
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.95f, 1f, 0.29f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 484 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Has only two non-zero entries, the second (0.95) and the third (1). At tint 1 the first
        /// and fourth outputs are both 0.
        /// </summary>
        static public PDFPantoneColor PANTONE485
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.95f, 1f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 485 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Starts the 486–489 run, where the first and fourth entries are 0 and the second exceeds
        /// the third: 0.47 against 0.41.
        /// </summary>
        static public PDFPantoneColor PANTONE486
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.47f, 0.41f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 486 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.35, 0.28 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE487
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.35f, 0.28f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 487 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.26, 0.19 and 0.
        /// </summary>
        static public PDFPantoneColor PANTONE488
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.26f, 0.19f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 488 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Last of the 486–489 run, with second and third entries of 0.15 and 0.11.
        /// </summary>
        static public PDFPantoneColor PANTONE489
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.15f, 0.11f, 0f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 489 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The third entry is 1 and the fourth 0.72, with the second at 0.74.
        /// </summary>
        static public PDFPantoneColor PANTONE490
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.74f, 1f, 0.72f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 490 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// Full-tint outputs are 0, 0.79, 1 and 0.52.
        /// </summary>
        static public PDFPantoneColor PANTONE491
        {
            get
            {
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.79f, 1f, 0.52f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 491 C",
                    TintTransform = tintTransform
                });
            }
        }

        /// <summary>
        /// The last property in this partial. Its third entry, 0.66, is the only one below 1 in the
        /// 490–492 run, and the fourth is 0.3.
        /// </summary>
        static public PDFPantoneColor PANTONE492
        {
            get
            {
                // Like every getter here, it builds a separate function instance, so changing this
                // C1 array affects only the object this read returns.
                PDFType2Function tintTransform = new PDFType2Function(true);
                tintTransform.C1 = new double[] { 0f, 0.7f, 0.66f, 0.3f };
                return new PDFPantoneColor(new PDFSeparationColorSpace()
                {
                    Colorant = "PANTONE 492 C",
                    TintTransform = tintTransform
                });
            }
        }

        #endregion

    }
}
