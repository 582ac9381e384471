/*
 * Builds named Pantone spot colors on demand, one static read-only property per color, all
 * following the same steps inside the getter. A getter creates a separation color space and sets
 * its colorant to the Pantone name string. It then attaches a Type 2 function whose C1 array holds
 * the four output values for full tint, and wraps the finished space in a new PDFPantoneColor. The
 * properties share no state, and every read allocates new objects, so a caller can change what it
 * gets back without affecting later reads. Only the colorant string, not the property name, is
 * written into the color space.
 */
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// Represents the Pantone® color in PDF document
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        /// <summary>
        /// Represents PANTONE 409 C color
        /// </summary>
        public static PDFPantoneColor PANTONE409
        {
            // Runs on every read and returns a new instance, so two reads of PANTONE409 never give
            // the same reference; keep the result in a variable when one shared object is wanted.
            get
            {
                // A new separation space per call keeps this color's colorant and tint transform
                // apart from those of every other property.
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                // In a PDF separation space the colorant name is what output devices match to
                // choose a spot plate, so its exact spelling, spaces included, decides where the
                // ink goes.
                pdfSeparationColorSpace.Colorant = "PANTONE 409 C";
                // The same Boolean is passed in every getter; its meaning is defined by
                // PDFType2Function, not by this class.
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Under the PDF Type 2 rule y = C0 + x^N × (C1 − C0), a tint x of 1 gives exactly
                // C1, so 409 at full tint yields {0.0, 0.13, 0.15, 0.45} whatever C0 and N are.
                // The f suffix makes these float literals that are widened to double, so 0.13f is
                // stored as about 0.1299999952.
                pdfType2Function.C1 = new double[] { 0.0f,0.13f,0.15f,0.45f };
                // The function maps a single tint value to the four-component output used when the
                // named colorant has no plate of its own.
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                // The space is fully filled in before the constructor receives it, so the new
                // color starts from a complete name and transform.
                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 410 C color
        /// </summary>
        public static PDFPantoneColor PANTONE410
        {
            // Same steps as PANTONE409, with its own colorant name and C1 values; each read
            // allocates a new color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 410 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Compared with 409, every non-zero component is larger (0.18, 0.21, 0.56 against
                // 0.13, 0.15, 0.45), while the first stays 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.18f, 0.21f, 0.56f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 411 C color
        /// </summary>
        public static PDFPantoneColor PANTONE411
        {
            // Follows the common pattern; only the name string and the four C1 numbers set this
            // color apart.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 411 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.27, 0.36, 0.72}; the first C1 component stays 0 for
                // every color from 409 through 416.
                pdfType2Function.C1 = new double[] { 0.0f, 0.27f, 0.36f, 0.72f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 412 C color
        /// </summary>
        public static PDFPantoneColor PANTONE412
        {
            // Each read builds a fresh space, function and color, so a change to one returned
            // object leaves later reads unchanged.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 412 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The fourth value, 0.98, is the largest fourth value from 409 to 418; all four
                // values lie between 0 and 1.
                pdfType2Function.C1 = new double[] { 0.0f, 0.3f, 0.66f, 0.98f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 413 C color
        /// </summary>
        public static PDFPantoneColor PANTONE413
        {
            // Same construction; the name in the colorant string, not the property name, is what
            // the document carries.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 413 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Values drop back to small numbers here, {0.0, 0.0, 0.09, 0.20}; the second
                // component is 0 for every color from 413 through 430.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.09f, 0.20f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 414 C color
        /// </summary>
        public static PDFPantoneColor PANTONE414
        {
            // Same pattern as the properties above, with a new instance on each access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 414 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.0, 0.1, 0.3}; only the last two components are non-zero,
                // as in 413 and 415.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.1f, 0.3f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 415 C color
        /// </summary>
        public static PDFPantoneColor PANTONE415
        {
            // Same construction, giving a new color each time it is read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 415 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Compared with 414, the third value rises from 0.1 to 0.12 and the fourth from
                // 0.3 to 0.41.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.12f, 0.41f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 416 C color
        /// </summary>
        public static PDFPantoneColor PANTONE416
        {
            // Same steps; the colorant string must match the name a press expects for the plate.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 416 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.0, 0.16, 0.5}; the fourth value keeps rising from 413
                // (0.20) to 418 (0.75).
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.16f, 0.5f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 417 C color
        /// </summary>
        public static PDFPantoneColor PANTONE417
        {
            // Same construction, with a new instance per read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 417 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // This is the first color in the run where the first component leaves 0, at 0.01.
                pdfType2Function.C1 = new double[] { 0.01f, 0.0f, 0.25f, 0.65f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 418 C color
        /// </summary>
        public static PDFPantoneColor PANTONE418
        {
            // Same pattern, producing a new color each time.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 418 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.03, 0.0, 0.31, 0.75}.
                pdfType2Function.C1 = new double[] { 0.03f,0.0f,0.31f,0.75f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 419 C color
        /// </summary>
        public static PDFPantoneColor PANTONE419
        {
            // Same construction; returns a separate object on every access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 419 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The fourth value is 1f, the top of the 0 to 1 range, so at full tint this
                // component is at its maximum.
                pdfType2Function.C1 = new double[] { 0.29f, 0.0f, 0.36f, 1f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 420 C color
        /// </summary>
        public static PDFPantoneColor PANTONE420
        {
            // Same steps, creating a new space and function on each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 420 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The first three components are 0 for every color from 420 through 427, so only
                // the fourth value tells these colors apart; here it is 0.15.
                pdfType2Function.C1 = new double[] { 0.0f,0.0f,0.0f,0.15f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 421 C color
        /// </summary>
        public static PDFPantoneColor PANTONE421
        {
            // Same pattern with its own name string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 421 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Only the fourth value varies: 0.26 at full tint.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.26f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 422 C color
        /// </summary>
        public static PDFPantoneColor PANTONE422
        {
            // Same construction, a new instance each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 422 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.33, the others 0, continuing the 420–427 run.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.33f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 423 C color
        /// </summary>
        public static PDFPantoneColor PANTONE423
        {
            // Same pattern as the properties above.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 423 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.44 at full tint; the other three stay 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.44f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 424 C color
        /// </summary>
        public static PDFPantoneColor PANTONE424
        {
            // Same construction, returning a new color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 424 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.61, the others 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.61f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 425 C color
        /// </summary>
        public static PDFPantoneColor PANTONE425
        {
            // Same pattern, with a fresh object per read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 425 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.77, the others 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.77f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 426 C color
        /// </summary>
        public static PDFPantoneColor PANTONE426
        {
            // Same construction; nothing is cached between reads.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 426 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.99, the highest in the 420–427 run.
                pdfType2Function.C1 = new double[] { 0.0f,0.0f,0.0f,0.99f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 427 C color
        /// </summary>
        public static PDFPantoneColor PANTONE427
        {
            // Same pattern with its own colorant name.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 427 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.11, which drops back below 420's 0.15 after 426's 0.99; the first
                // three stay 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f, 0.0f, 0.11f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 428 C color
        /// </summary>
        public static PDFPantoneColor PANTONE428
        {
            // Same construction, a new color each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 428 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // From 428 through 433 the third component is 0 and the first rises: 0.02 here,
                // then 0.03, 0.05, 0.11, 0.23 and 0.33.
                pdfType2Function.C1 = new double[] { 0.02f, 0.0f, 0.0f, 0.18f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 429 C color
        /// </summary>
        public static PDFPantoneColor PANTONE429
        {
            // Same pattern as the other getters.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 429 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.03, 0.0, 0.0, 0.32}.
                pdfType2Function.C1 = new double[] { 0.03f,0.0f,0.0f,0.32f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 430 C color
        /// </summary>
        public static PDFPantoneColor PANTONE430
        {
            // Same construction with its own name and values.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 430 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.05, 0.0, 0.0, 0.45}; the second component is still 0 here,
                // the last color in the 413–430 run where it is.
                pdfType2Function.C1 = new double[] { 0.05f, 0.0f, 0.0f, 0.45f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 431 C color
        /// </summary>
        public static PDFPantoneColor PANTONE431
        {
            // Same pattern, a fresh instance each access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 431 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The second component becomes non-zero at 0.01; it then rises to 0.02 for 432 and
                // 0.03 for 433.
                pdfType2Function.C1 = new double[] { 0.11f, 0.01f, 0.0f, 0.64f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 432 C color
        /// </summary>
        public static PDFPantoneColor PANTONE432
        {
            // Same construction, new objects on each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 432 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.23, 0.02, 0.0, 0.77}.
                pdfType2Function.C1 = new double[] { 0.23f,0.02f,0.0f,0.77f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 433 C color
        /// </summary>
        public static PDFPantoneColor PANTONE433
        {
            // Same pattern with its own colorant string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 433 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.33, 0.03, 0.0, 0.95}, the largest first and fourth values in
                // the 428–433 run.
                pdfType2Function.C1 = new double[] { 0.33f, 0.03f,0.0f,0.95f};
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 434 C color
        /// </summary>
        public static PDFPantoneColor PANTONE434
        {
            // Same construction, returning a new color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 434 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // From 434 through 437 the fourth component is 0, so only the first three values
                // carry this color; here they are {0.07, 0.09, 0.1}.
                pdfType2Function.C1 = new double[] {0.07f,0.09f,0.1f,0f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 435 C color
        /// </summary>
        public static PDFPantoneColor PANTONE435
        {
            // Same pattern as the properties above.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 435 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.13, 0.15, 0.15, 0}.
                pdfType2Function.C1 = new double[] { 0.13f, 0.15f, 0.15f,0f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 436 C color
        /// </summary>
        public static PDFPantoneColor PANTONE436
        {
            // Same construction, a new instance per read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 436 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.24, 0.25, 0.26, 0}, with the fourth value still 0.
                pdfType2Function.C1 = new double[] { 0.24f, 0.25f, 0.26f, 0f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 437 C color
        /// </summary>
        public static PDFPantoneColor PANTONE437
        {
            // Same pattern with its own name string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 437 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.46, 0.45, 0.49, 0}, the last color with a 0 fourth value.
                pdfType2Function.C1 = new double[] { 0.46f,0.45f, 0.49f,0f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 438 C color
        /// </summary>
        public static PDFPantoneColor PANTONE438
        {
            // Same construction, a fresh color each access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 438 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The third component is 1f for 438, 439 and 440, while the fourth rises 0.1, 0.2,
                // 0.3.
                pdfType2Function.C1 = new double[] { 0.75f, 0.68f, 1f,0.1f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 439 C color
        /// </summary>
        public static PDFPantoneColor PANTONE439
        {
            // Same pattern as the other getters.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 439 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.8, 0.73, 1, 0.2}.
                pdfType2Function.C1 = new double[] {0.8f, 0.73f ,1f,0.2f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 440 C color
        /// </summary>
        public static PDFPantoneColor PANTONE440
        {
            // Same construction with its own colorant name.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 440 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.82, 0.76, 1, 0.3}.
                pdfType2Function.C1 = new double[] { 0.82f, 0.76f,1f,0.3f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 441 C color
        /// </summary>
        public static PDFPantoneColor PANTONE441
        {
            // Same pattern, a new object each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 441 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // From 441 through 447 the second component is 0; here the full-tint values are
                // {0.06, 0, 0.07, 0.09}.
                pdfType2Function.C1 = new double[] { 0.06f,0f,0.07f,0.09f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 442 C color
        /// </summary>
        public static PDFPantoneColor PANTONE442
        {
            // Same construction, returning a separate color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 442 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.08, 0.0, 0.09, 0.19}.
                pdfType2Function.C1 = new double[] { 0.08f, 0.0f,0.09f,0.19f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 443 C color
        /// </summary>
        public static PDFPantoneColor PANTONE443
        {
            // Same pattern as the properties above.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 443 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The first and third values are equal at 0.12; 444 and 445 also have equal first
                // and third values.
                pdfType2Function.C1 = new double[] { 0.12f, 0.0f,0.12f,0.3f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 444 C color
        /// </summary>
        public static PDFPantoneColor PANTONE444
        {
            // Same construction with its own name and values.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 444 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.15, 0, 0.15, 0.42}.
                pdfType2Function.C1 = new double[] { 0.15f, 0f, 0.15f,0.42f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 445 C color
        /// </summary>
        public static PDFPantoneColor PANTONE445
        {
            // Same pattern, new instance per access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 445 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.2, 0.0, 0.2, 0.65}.
                pdfType2Function.C1 = new double[] { 0.2f, 0.0f,0.2f,0.65f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 446 C color
        /// </summary>
        public static PDFPantoneColor PANTONE446
        {
            // Same construction, a fresh color each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 446 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.21, 0.0, 0.23, 0.75}.
                pdfType2Function.C1 = new double[] { 0.21f, 0.0f,0.23f,0.75f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents PANTONE 447 C color
        /// </summary>
        public static PDFPantoneColor PANTONE447
        {
            // Same pattern; this is the last numbered color here before the named grays.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE 447 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The first value falls to 0.16 while the third and fourth reach 0.31 and 0.82,
                // the highest in the 441–447 run.
                pdfType2Function.C1 = new double[] { 0.16f,0.0f,0.31f,0.82f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray1 color
        /// </summary>
        public static PDFPantoneColor WarmGray1
        {
            // The property is WarmGray1, but the colorant written is "PANTONE Warm Gray 1 C";
            // renaming the property leaves the PDF output the same, while editing the string
            // changes which plate devices look for.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 1 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // In every warm gray the first component is 0 and the other three never decrease
                // from 1 to 11; here they start at {0.02, 0.03, 0.06}.
                pdfType2Function.C1 = new double[] { 0.0f,0.02f,0.03f,0.06f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray2 color
        /// </summary>
        public static PDFPantoneColor WarmGray2
        {
            // Same construction as WarmGray1, with a new color each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 2 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Only the third and fourth values move from WarmGray1: 0.05 and 0.09.
                pdfType2Function.C1 = new double[] { 0.0f, 0.02f,0.05f,0.09f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray3 color
        /// </summary>
        public static PDFPantoneColor WarmGray3
        {
            // Same pattern with its own colorant string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 3 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.04, 0.08, 0.17}.
                pdfType2Function.C1 = new double[] { 0.0f,0.04f,0.08f,0.17f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray4 color
        /// </summary>
        public static PDFPantoneColor WarmGray4
        {
            // Same construction, a fresh instance per access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 4 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.04, 0.09, 0.24}; the second value is unchanged from
                // WarmGray3.
                pdfType2Function.C1 = new double[] { 0.0f, 0.04f,0.09f,0.24f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray5 color
        /// </summary>
        public static PDFPantoneColor WarmGray5
        {
            // Same pattern as the other gray getters.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 5 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.05, 0.1, 0.29}.
                pdfType2Function.C1 = new double[] { 0.0f,0.05f, 0.1f,0.29f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray6 color
        /// </summary>
        public static PDFPantoneColor WarmGray6
        {
            // Same construction, returning a separate color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 6 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.06, 0.12, 0.31}.
                pdfType2Function.C1 = new double[] { 0.0f,0.06f,0.12f,0.31f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray7 color
        /// </summary>
        public static PDFPantoneColor WarmGray7
        {
            // Same pattern with its own colorant name.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 7 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.08, 0.14, 0.38}.
                pdfType2Function.C1 = new double[] { 0.0f, 0.08f,0.14f,0.38f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray8 color
        /// </summary>
        public static PDFPantoneColor WarmGray8
        {
            // Same construction, a new object each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 8 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.09, 0.16, 0.43}.
                pdfType2Function.C1 = new double[] { 0.0f,0.09f,0.16f,0.43f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray9 color
        /// </summary>
        public static PDFPantoneColor WarmGray9
        {
            // Same pattern, with a fresh color on each access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 9 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.11, 0.2, 0.47}.
                pdfType2Function.C1 = new double[] { 0.0f,0.11f,0.2f,0.47f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray10 color
        /// </summary>
        public static PDFPantoneColor WarmGray10
        {
            // Same construction; the colorant string carries the two-digit number "10".
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 10 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.14, 0.28, 0.55}.
                pdfType2Function.C1 = new double[] { 0.0f,0.14f,0.28f,0.55f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents WarmGray11 color
        /// </summary>
        public static PDFPantoneColor WarmGray11
        {
            // Same pattern, the last warm gray.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Warm Gray 11 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.17, 0.34, 0.62}, the largest value in each component
                // among the warm grays.
                pdfType2Function.C1 = new double[] { 0.0f,0.17f,0.34f,0.62f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray1 color
        /// </summary>
        public static PDFPantoneColor CoolGray1
        {
            // The property is CoolGray1, while the colorant written into the document is "PANTONE
            // Cool Gray 1 C".
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 1 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // For Cool Gray 1 to 7 only the fourth component is non-zero; 0.06 here matches
                // WarmGray1's fourth value, so the two differ only in the second and third.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.06f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray2 color
        /// </summary>
        public static PDFPantoneColor CoolGray2
        {
            // Same construction, a new color each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 2 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.1; the other three are 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.1f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray3 color
        /// </summary>
        public static PDFPantoneColor CoolGray3
        {
            // Same pattern with its own colorant string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 3 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.17, the same as WarmGray3's fourth value.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.17f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray4 color
        /// </summary>
        public static PDFPantoneColor CoolGray4
        {
            // Same construction, a fresh instance per access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 4 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.24, the others 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.24f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray5 color
        /// </summary>
        public static PDFPantoneColor CoolGray5
        {
            // Same pattern as the other cool grays.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 5 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.29, the others 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.29f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray6 color
        /// </summary>
        public static PDFPantoneColor CoolGray6
        {
            // Same construction, returning a separate color.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 6 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.31, the others 0.
                pdfType2Function.C1 = new double[] { 0.0f, 0.0f,0.0f,0.31f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray7 color
        /// </summary>
        public static PDFPantoneColor CoolGray7
        {
            // Same pattern with its own name string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 7 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Fourth value 0.37, the last cool gray with the first three all 0.
                pdfType2Function.C1 = new double[] { 0.0f,0.0f,0.0f,0.37f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray8 color
        /// </summary>
        public static PDFPantoneColor CoolGray8
        {
            // Same construction, a new object each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 8 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // From Cool Gray 8 onward the second component is non-zero: 0.01 here, with a
                // fourth value of 0.43.
                pdfType2Function.C1=new double[]{0.0f, 0.01f,0.0f,0.43f};
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray9 color
        /// </summary>
        public static PDFPantoneColor CoolGray9
        {
            // Same pattern, with a fresh color on each access.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 9 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.01, 0.0, 0.51}.
                pdfType2Function.C1 = new double[] { 0.0f, 0.01f, 0.0f, 0.51f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray10 color
        /// </summary>
        public static PDFPantoneColor CoolGray10
        {
            // Same construction with its own colorant name.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 10 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.02, 0.0, 0.6}.
                pdfType2Function.C1 = new double[] { 0.0f, 0.02f,0.0f,0.6f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents CoolGray11 color
        /// </summary>
        public static PDFPantoneColor CoolGray11
        {
            // Same pattern, the last cool gray.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Cool Gray 11 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.02, 0.0, 0.68}, the highest fourth value among the cool
                // grays.
                pdfType2Function.C1 = new double[] { 0.0f, 0.02f,0.0f,0.68f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents Black2 color
        /// </summary>
        public static PDFPantoneColor Black2
        {
            // The property is Black2 and the colorant is "PANTONE Black 2 C"; as with the grays,
            // only the string reaches the color space.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Black 2 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0, 0.03, 0.55, 0.87}; all of the Black colors have fourth
                // values between 0.87 and 0.91.
                pdfType2Function.C1 = new double[] { 0f, 0.03f,0.55f,0.87f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents Black3 color
        /// </summary>
        public static PDFPantoneColor Black3
        {
            // Same construction, a new color each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Black 3 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The first and third values are both 0.6 and the second is 0; the fourth value of
                // 0.91 is the highest of the Black colors.
                pdfType2Function.C1 = new double[] { 0.6f, 0f,0.6f,0.91f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents Black4 color
        /// </summary>
        public static PDFPantoneColor Black4
        {
            // Same pattern with its own colorant string.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Black 4 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // The third value is 1f, its maximum, with {0.0, 0.22, 1, 0.89} at full tint.
                pdfType2Function.C1 = new double[] { 0.0f,0.22f,1f,0.89f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }

        /// <summary>
        /// Represents Black5 color
        /// </summary>
        public static PDFPantoneColor Black5
        {
            // Same construction, the last property, again giving a new instance on each read.
            get
            {
                PDFSeparationColorSpace pdfSeparationColorSpace = new PDFSeparationColorSpace();
                pdfSeparationColorSpace.Colorant = "PANTONE Black 5 C";
                PDFType2Function pdfType2Function = new PDFType2Function(true);
                // Full tint gives {0.0, 0.4, 0.22, 0.87}, the largest second value among the Black
                // colors.
                pdfType2Function.C1 = new double[] { 0.0f,0.4f,0.22f,0.87f };
                pdfSeparationColorSpace.TintTransform = pdfType2Function;

                return new PDFPantoneColor(pdfSeparationColorSpace);
            }
        }
    }
}
