#region Usings
using GARSALIX.Components.PDF4NET.Functions;
#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// PANTONE is a standardized color matching system, primarily used in the printing, plastics, coating, and textile industries. The system is based on an international set of numbered inks,
    /// which colormen can reproduce by mixing in different percentages of a certain set of component colors.
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        #region Public properties
        /// <summary>
        /// Gets the PANTONE 5315 C color.
        /// </summary>
        /// <value>The PANTONE 5315 C color.</value>
        public static PDFPantoneColor PANTONE5315
        {
            // Each read builds a new function, colour space and colour, so callers never share one
            // instance, and changing the object returned here does not change what later reads
            // return.
            get
            {
                // The function maps a single tint input to four output components. By the PDF Type
                // 2 rule, its output at full tint (input 1.0) is C1. Its output at zero tint and
                // its interpolation exponent come from whatever the constructor sets.
                PDFType2Function function = new PDFType2Function(true);
                // The four entries are the cyan, magenta, yellow and black amounts used for this
                // ink. Each lies in the 0 to 1 range, where 1.0 means a solid component. Here
                // yellow is 0.0, so the substitute mix carries no yellow at all.
                function.C1 = new double[] { 0.06f, 0.06f, 0.0, 0.05f };
                // The colorant string is written into the PDF as the separation name. A device
                // that has this ink prints it directly. Otherwise the tint transform supplies the
                // substitute mix. Two colours with the same name are the same ink, so the name and
                // the four values must stay paired.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5315 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 532 C color.
        /// </summary>
        /// <value>The PANTONE 532 C color.</value>
        public static PDFPantoneColor PANTONE532
        {
            // Same construction as the other getters. Only the colorant name and the C1 mix
            // differ.
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Literals with an f suffix are float values widened to double, so an entry such
                // as 0.8f is stored as the nearest float, not exactly 0.8. Literals without the
                // suffix, such as 1.0 and 0.25, are exact doubles. Keep this in mind when
                // comparing these entries for equality.
                function.C1 = new double[] { 1.0, 0.8f, 0.7f, 0.25 };
                // The name must stay exactly as written, spaces and trailing C included, for a
                // matching ink to be found.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 532 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 533 C color.
        /// </summary>
        /// <value>The PANTONE 533 C color.</value>
        public static PDFPantoneColor PANTONE533
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Cyan at 1.0 is a solid component. The other three entries scale from the
                // zero-tint output toward these values as the tint rises.
                function.C1 = new double[] { 1.0, 0.83f, 0.46f, 0.13f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 533 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 534 C color.
        /// </summary>
        /// <value>The PANTONE 534 C color.</value>
        public static PDFPantoneColor PANTONE534
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 1.0, 0.8f, 0.3f, 0.05f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 534 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 535 C color.
        /// </summary>
        /// <value>The PANTONE 535 C color.</value>
        public static PDFPantoneColor PANTONE535
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Black is 0.0 here, so the substitute mix uses only cyan, magenta and yellow.
                function.C1 = new double[] { 0.42f, 0.27f, 0.07f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 535 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 536 C color.
        /// </summary>
        /// <value>The PANTONE 536 C color.</value>
        public static PDFPantoneColor PANTONE536
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.31f, 0.2f, 0.05f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 536 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 537 C color.
        /// </summary>
        /// <value>The PANTONE 537 C color.</value>
        public static PDFPantoneColor PANTONE537
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // This light mix is small in every component. At full tint the substitute stays
                // pale, and at lower tints it moves further toward the zero-tint output.
                function.C1 = new double[] { 0.22f, 0.12f, 0.03f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 537 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 538 C color.
        /// </summary>
        /// <value>The PANTONE 538 C color.</value>
        public static PDFPantoneColor PANTONE538
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.12f, 0.07f, 0.02f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 538 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 539 C color.
        /// </summary>
        /// <value>The PANTONE 539 C color.</value>
        public static PDFPantoneColor PANTONE539
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Entry order is cyan, magenta, yellow, black: cyan is 1.0, magenta 0.49, yellow
                // 0.0 and black 0.7.
                function.C1 = new double[] { 1.0, 0.49f, 0.0, 0.7f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 539 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 540 C color.
        /// </summary>
        /// <value>The PANTONE 540 C color.</value>
        public static PDFPantoneColor PANTONE540
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 1.0, 0.55f, 0.0, 0.55f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 540 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 541 C color.
        /// </summary>
        /// <value>The PANTONE 541 C color.</value>
        public static PDFPantoneColor PANTONE541
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 1.0, 0.57f, 0.0, 0.38f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 541 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 542 C color.
        /// </summary>
        /// <value>The PANTONE 542 C color.</value>
        public static PDFPantoneColor PANTONE542
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Yellow is 0.0 and black is 0.03, so nearly all of this mix is carried by cyan
                // and magenta.
                function.C1 = new double[] { 0.62f, 0.22f, 0.0, 0.03f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 542 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 543 C color.
        /// </summary>
        /// <value>The PANTONE 543 C color.</value>
        public static PDFPantoneColor PANTONE543
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.41f, 0.11f, 0.0, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 543 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 544 C color.
        /// </summary>
        /// <value>The PANTONE 544 C color.</value>
        public static PDFPantoneColor PANTONE544
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.3f, 0.06f, 0.0, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 544 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 545 C color.
        /// </summary>
        /// <value>The PANTONE 545 C color.</value>
        public static PDFPantoneColor PANTONE545
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.22f, 0.03f, 0.0, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 545 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5395 C color.
        /// </summary>
        /// <value>The PANTONE 5395 C color.</value>
        public static PDFPantoneColor PANTONE5395
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // A dark mix: solid cyan with black at 0.76.
                function.C1 = new double[] { 1.0, 0.44f, 0.0, 0.76f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5395 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5405 C color.
        /// </summary>
        /// <value>The PANTONE 5405 C color.</value>
        public static PDFPantoneColor PANTONE5405
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.58f, 0.17f, 0.0, 0.46f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5405 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5415 C color.
        /// </summary>
        /// <value>The PANTONE 5415 C color.</value>
        public static PDFPantoneColor PANTONE5415
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.42f, 0.08f, 0.0, 0.4f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5415 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5425 C color.
        /// </summary>
        /// <value>The PANTONE 5425 C color.</value>
        public static PDFPantoneColor PANTONE5425
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.3f, 0.04f, 0.0, 0.31f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5425 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5435 C color.
        /// </summary>
        /// <value>The PANTONE 5435 C color.</value>
        public static PDFPantoneColor PANTONE5435
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.13f, 0.03f, 0.0, 0.17f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5435 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5445 C color.
        /// </summary>
        /// <value>The PANTONE 5445 C color.</value>
        public static PDFPantoneColor PANTONE5445
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.08f, 0.01f, 0.0, 0.13f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5445 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5455 C color.
        /// </summary>
        /// <value>The PANTONE 5455 C color.</value>
        public static PDFPantoneColor PANTONE5455
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Magenta and yellow are both 0.0, so only cyan at 0.06 and black at 0.09
                // contribute at full tint.
                function.C1 = new double[] { 0.06f, 0.0, 0.0, 0.09f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5455 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 546 C color.
        /// </summary>
        /// <value>The PANTONE 546 C color.</value>
        public static PDFPantoneColor PANTONE546
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.95f, 0.09f, 0.0, 0.83f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 546 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 547 C color.
        /// </summary>
        /// <value>The PANTONE 547 C color.</value>
        public static PDFPantoneColor PANTONE547
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // The black entry 0.75 is written without the f suffix, so it is an exact double,
                // unlike the neighbouring float entries.
                function.C1 = new double[] { 1.0, 0.19f, 0.0, 0.75 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 547 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 548 C color.
        /// </summary>
        /// <value>The PANTONE 548 C color.</value>
        public static PDFPantoneColor PANTONE548
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 1.0, 0.24f, 0.0, 0.64f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 548 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 549 C color.
        /// </summary>
        /// <value>The PANTONE 549 C color.</value>
        public static PDFPantoneColor PANTONE549
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.52f, 0.06f, 0.0, 0.25 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 549 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 550 C color.
        /// </summary>
        /// <value>The PANTONE 550 C color.</value>
        public static PDFPantoneColor PANTONE550
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.38f, 0.04f, 0.0, 0.19f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 550 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 551 C color.
        /// </summary>
        /// <value>The PANTONE 551 C color.</value>
        public static PDFPantoneColor PANTONE551
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.27f, 0.03f, 0.0, 0.13f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 551 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 552 C color.
        /// </summary>
        /// <value>The PANTONE 552 C color.</value>
        public static PDFPantoneColor PANTONE552
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // As with the colour before it, only cyan and black are non-zero in this mix.
                function.C1 = new double[] { 0.15f, 0.0, 0.0, 0.09f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 552 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5463 C color.
        /// </summary>
        /// <value>The PANTONE 5463 C color.</value>
        public static PDFPantoneColor PANTONE5463
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // From here the mixes move to cyan plus yellow: magenta is 0.0 and yellow is
                // non-zero.
                function.C1 = new double[] { 1.0, 0.0, 0.18f, 0.83f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5463 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5473 C color.
        /// </summary>
        /// <value>The PANTONE 5473 C color.</value>
        public static PDFPantoneColor PANTONE5473
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.82f, 0.0, 0.28f, 0.52f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5473 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5483 C color.
        /// </summary>
        /// <value>The PANTONE 5483 C color.</value>
        public static PDFPantoneColor PANTONE5483
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.62f, 0.0, 0.21f, 0.31f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5483 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5493 C color.
        /// </summary>
        /// <value>The PANTONE 5493 C color.</value>
        public static PDFPantoneColor PANTONE5493
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.43f, 0.0, 0.14f, 0.21f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5493 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5503 C color.
        /// </summary>
        /// <value>The PANTONE 5503 C color.</value>
        public static PDFPantoneColor PANTONE5503
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.29f, 0.0, 0.1f, 0.14f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5503 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5513 C color.
        /// </summary>
        /// <value>The PANTONE 5513 C color.</value>
        public static PDFPantoneColor PANTONE5513
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.18f, 0.0, 0.07f, 0.05f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5513 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5523 C color.
        /// </summary>
        /// <value>The PANTONE 5523 C color.</value>
        public static PDFPantoneColor PANTONE5523
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.11f, 0.0, 0.05f, 0.03f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5523 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5467 C color.
        /// </summary>
        /// <value>The PANTONE 5467 C color.</value>
        public static PDFPantoneColor PANTONE5467
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Black at 0.94 with solid cyan gives the darkest mix in this run.
                function.C1 = new double[] { 1.0, 0.0, 0.33f, 0.94f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5467 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5477 C color.
        /// </summary>
        /// <value>The PANTONE 5477 C color.</value>
        public static PDFPantoneColor PANTONE5477
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.55f, 0.0, 0.27f, 0.73f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5477 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5487 C color.
        /// </summary>
        /// <value>The PANTONE 5487 C color.</value>
        public static PDFPantoneColor PANTONE5487
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.35f, 0.0, 0.16f, 0.54f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5487 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5497 C color.
        /// </summary>
        /// <value>The PANTONE 5497 C color.</value>
        public static PDFPantoneColor PANTONE5497
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.17f, 0.0, 0.09f, 0.36f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5497 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5507 C color.
        /// </summary>
        /// <value>The PANTONE 5507 C color.</value>
        public static PDFPantoneColor PANTONE5507
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // 0.10f is the same float as 0.1f. The trailing zero does not change the stored
                // value.
                function.C1 = new double[] { 0.10f, 0.0, 0.06f, 0.27f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5507 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5517 C color.
        /// </summary>
        /// <value>The PANTONE 5517 C color.</value>
        public static PDFPantoneColor PANTONE5517
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.08f, 0.0, 0.05f, 0.17f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5517 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5527 C color.
        /// </summary>
        /// <value>The PANTONE 5527 C color.</value>
        public static PDFPantoneColor PANTONE5527
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.06f, 0.0, 0.04f, 0.11f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5527 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 553 C color.
        /// </summary>
        /// <value>The PANTONE 553 C color.</value>
        public static PDFPantoneColor PANTONE553
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // 0.80f and 0.8f are the same float value. Writing one or the other changes
                // nothing.
                function.C1 = new double[] { 0.59f, 0.0, 0.53f, 0.80f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 553 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 554 C color.
        /// </summary>
        /// <value>The PANTONE 554 C color.</value>
        public static PDFPantoneColor PANTONE554
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.78f, 0.0, 0.63f, 0.67f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 554 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 555 C color.
        /// </summary>
        /// <value>The PANTONE 555 C color.</value>
        public static PDFPantoneColor PANTONE555
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Cyan is 0.75 with no suffix, so it is an exact double, while the yellow and
                // black entries are widened floats.
                function.C1 = new double[] { 0.75, 0.0, 0.6f, 0.55f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 555 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 556 C color.
        /// </summary>
        /// <value>The PANTONE 556 C color.</value>
        public static PDFPantoneColor PANTONE556
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.42f, 0.0, 0.33f, 0.27f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 556 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 557 C color.
        /// </summary>
        /// <value>The PANTONE 557 C color.</value>
        public static PDFPantoneColor PANTONE557
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.3f, 0.0, 0.2f, 0.15f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 557 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 558 C color.
        /// </summary>
        /// <value>The PANTONE 558 C color.</value>
        public static PDFPantoneColor PANTONE558
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.19f, 0.0, 0.14f, 0.09f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 558 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 559 C color.
        /// </summary>
        /// <value>The PANTONE 559 C color.</value>
        public static PDFPantoneColor PANTONE559
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.14f, 0.0, 0.1f, 0.06f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 559 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5535 C color.
        /// </summary>
        /// <value>The PANTONE 5535 C color.</value>
        public static PDFPantoneColor PANTONE5535
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.66f, 0.0, 0.57f, 0.82f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5535 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5545 C color.
        /// </summary>
        /// <value>The PANTONE 5545 C color.</value>
        public static PDFPantoneColor PANTONE5545
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Yellow at 0.5 is exact in both float and double, so this entry is stored exactly
                // either way.
                function.C1 = new double[] { 0.59f, 0.0, 0.5, 0.52f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5545 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5555 C color.
        /// </summary>
        /// <value>The PANTONE 5555 C color.</value>
        public static PDFPantoneColor PANTONE5555
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.43f, 0.0, 0.34f, 0.38f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5555 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5565 C color.
        /// </summary>
        /// <value>The PANTONE 5565 C color.</value>
        public static PDFPantoneColor PANTONE5565
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.3f, 0.0, 0.24f, 0.26f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5565 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5575 C color.
        /// </summary>
        /// <value>The PANTONE 5575 C color.</value>
        public static PDFPantoneColor PANTONE5575
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.20f, 0.0, 0.16f, 0.17f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5575 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5585 C color.
        /// </summary>
        /// <value>The PANTONE 5585 C color.</value>
        public static PDFPantoneColor PANTONE5585
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.12f, 0.0, 0.11f, 0.10f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5585 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5595 C color.
        /// </summary>
        /// <value>The PANTONE 5595 C color.</value>
        public static PDFPantoneColor PANTONE5595
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.07f, 0.0, 0.08f, 0.07f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5595 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 560 C color.
        /// </summary>
        /// <value>The PANTONE 560 C color.</value>
        public static PDFPantoneColor PANTONE560
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // The black entry 0.75 is an exact double, and the other three entries are widened
                // floats.
                function.C1 = new double[] { 0.80f, 0.0, 0.63f, 0.75 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 560 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 561 C color.
        /// </summary>
        /// <value>The PANTONE 561 C color.</value>
        public static PDFPantoneColor PANTONE561
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.85f, 0.0, 0.54f, 0.52f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 561 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 562 C color.
        /// </summary>
        /// <value>The PANTONE 562 C color.</value>
        public static PDFPantoneColor PANTONE562
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Cyan 0.85, magenta 0.0, yellow 0.5, black 0.31 at full tint.
                function.C1 = new double[] { 0.85f, 0.0, 0.5, 0.31f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 562 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 563 C color.
        /// </summary>
        /// <value>The PANTONE 563 C color.</value>
        public static PDFPantoneColor PANTONE563
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.52f, 0.0, 0.32f, 0.01f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 563 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 564 C color.
        /// </summary>
        /// <value>The PANTONE 564 C color.</value>
        public static PDFPantoneColor PANTONE564
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Black is 0.0 here, so the substitute mix uses only cyan and yellow.
                function.C1 = new double[] { 0.37f, 0.0, 0.20f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 564 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 565 C color.
        /// </summary>
        /// <value>The PANTONE 565 C color.</value>
        public static PDFPantoneColor PANTONE565
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.23f, 0.0, 0.13f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 565 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 566 C color.
        /// </summary>
        /// <value>The PANTONE 566 C color.</value>
        public static PDFPantoneColor PANTONE566
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Magenta and black are both zero, leaving a light cyan and yellow mix.
                function.C1 = new double[] { 0.14f, 0.0, 0.10f, 0.0 };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 566 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5605 C color.
        /// </summary>
        /// <value>The PANTONE 5605 C color.</value>
        public static PDFPantoneColor PANTONE5605
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // A dark mix: black is 0.94 with cyan 0.65 and yellow 0.56, and magenta is 0.0.
                function.C1 = new double[] { 0.65f, 0.0, 0.56f, 0.94f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5605 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5615 C color.
        /// </summary>
        /// <value>The PANTONE 5615 C color.</value>
        public static PDFPantoneColor PANTONE5615
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                function.C1 = new double[] { 0.49f, 0.0, 0.44f, 0.64f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5615 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5625 C color.
        /// </summary>
        /// <value>The PANTONE 5625 C color.</value>
        public static PDFPantoneColor PANTONE5625
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Yellow 0.29 is slightly higher than cyan 0.28 in this mix.
                function.C1 = new double[] { 0.28f, 0.0, 0.29f, 0.48f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5625 C", TintTransform = function });
            }
        }

        /// <summary>
        /// Gets the PANTONE 5635 C color.
        /// </summary>
        /// <value>The PANTONE 5635 C color.</value>
        public static PDFPantoneColor PANTONE5635
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Yellow 0.18 exceeds cyan 0.13, and black 0.33 is the largest entry in this mix.
                function.C1 = new double[] { 0.13f, 0.0, 0.18f, 0.33f };
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 5635 C", TintTransform = function });
            }
        }
        #endregion
    } // End public class PDFPantoneColor
} // End namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
