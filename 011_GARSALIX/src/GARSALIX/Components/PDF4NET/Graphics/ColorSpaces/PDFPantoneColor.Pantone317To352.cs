/*
 * Supplies ready-made spot colours as static properties of PDFPantoneColor, each one built on
 * demand from a tint transform and a separation colour space. Every getter takes the same three
 * steps: create a PDFType2Function, give it a four-entry C1 array as the full-tint process values,
 * then put that function and an ink name into a new PDFSeparationColorSpace and wrap that in a new
 * PDFPantoneColor. The properties share no field or cache, so they can be read in any order, and a
 * caller can change a returned colour without affecting later reads. Only the ink name and the C1
 * numbers differ from one property to the next.
 */
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// Each public static property yields one spot colour: a Separation colour space whose colorant
    /// is the ink name and whose tint transform maps a tint from 0 to 1 to four process values,
    /// read in order as cyan, magenta, yellow and black. A device that has an ink of exactly that
    /// name prints the separation, and any other device uses the transform output instead. The
    /// magenta entry is 0 in every colour listed here.
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        /// <summary>
        /// Each property name is the ink number with the space and the " C" suffix removed. Keep
        /// the name in step with the colorant string when adding or renaming a colour.
        /// </summary>
        public static PDFPantoneColor PANTONE317
        {
            // Only a getter is declared, so the property cannot be assigned, and callers get
            // colours only through this body.
            get
            {
                // The getter builds a new function and colour space on every read, so two reads of
                // the same property produce separate objects rather than one shared instance.
                PDFType2Function interpol = new PDFType2Function(true);
                // C1 is the transform output at full tint, because a Type 2 function returns C1 at
                // input 1 whatever its exponent. So 317 at 100% maps to C 0.18, M 0, Y 0.08, K 0.
                // Keep exactly four entries in every colour, since a tint transform has to produce
                // one value per component of its alternate space.
                interpol.C1 = new double[] { 0.18f, 0, 0.08f, 0 };
                
                // The colorant string has to stay the exact ink name, including the trailing " C",
                // because output devices match separations by name. A changed spelling makes the
                // ink unknown to the device, which then prints the CMYK values without warning.
                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 317 C", TintTransform = interpol });
            }
        }

        /// <summary>
        /// 318 continues the run that starts at 317. Black stays 0 while cyan and yellow both grow,
        /// from C 0.18, Y 0.08 to C 0.38, Y 0.15 at full tint.
        /// </summary>
        public static PDFPantoneColor PANTONE318
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.38f, 0, 0.15f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 318 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE319
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 319 ends the first run of three. Cyan rises 0.18, 0.38, 0.52 from 317 to 319
                // while black stays 0, and the next property switches to full cyan.
                interpol.C1 = new double[] { 0.52f, 0, 0.19f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 319 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE320
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // With start values of zero and an exponent of 1, a 50% tint of 320 gives C 0.5, M
                // 0, Y 0.155, K 0.035. The start values and exponent are not set in this getter,
                // so intermediate tints depend on what PDFType2Function uses when they are left
                // unset.
                interpol.C1 = new double[] { 1, 0, 0.31f, 0.07f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 320 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE321
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // From 320 to 323 cyan stays at 1 and only yellow and black change. Black climbs
                // 0.07, 0.23, 0.35, 0.47, so these four differ mostly in how much black darkens
                // the same cyan and yellow mix.
                interpol.C1 = new double[] { 1, 0, 0.31f, 0.23f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 321 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE322
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.33f, 0.35f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 322 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE323
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 323 has the most black of the 320 to 323 run. At full tint it maps to C 1, M 0,
                // Y about 0.38 and K about 0.47.
                interpol.C1 = new double[] { 1, 0, 0.38f, 0.47f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 323 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE324
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 324 starts again at a light value right after the dark 323. The property order
                // follows the ink numbers, not the strength of the colour, so neighbouring
                // properties need not have similar values when copying or editing them.
                interpol.C1 = new double[] { 0.28f, 0, 0.12f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 324 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE325
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.56f, 0, 0.26f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 325 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE326
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 326 is the last of its run with black at 0. If the unset start values are zero
                // and the exponent is 1, a 40% tint gives C 0.348, M 0, Y 0.152, K 0, since each
                // output is the tint times its C1 entry.
                interpol.C1 = new double[] { 0.87f, 0, 0.38f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 326 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE327
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 327 to 330 keep cyan at 1 and raise black 0.17, 0.32, 0.46, 0.60, while yellow
                // creeps only from 0.44 to 0.48.
                interpol.C1 = new double[] { 1, 0, 0.44f, 0.17f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 327 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE328
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // At full tint 328 is C 1, M 0, Y about 0.45, K about 0.32. It differs from 327 by
                // just 0.01 more yellow and 0.15 more black.
                interpol.C1 = new double[] { 1, 0, 0.45f, 0.32f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 328 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE329
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // Yellow and black are both 0.46 here. No code depends on the two entries being
                // equal, so either can be changed on its own.
                interpol.C1 = new double[] { 1, 0, 0.46f, 0.46f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 329 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE330
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.48f, 0.60f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 330 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3242
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // The four-digit names from here on come in runs by their last digit: 3242 to
                // 3302, 3245 to 3305 and 3248 to 3308. Each run starts with no black and ends at
                // cyan 1 with growing black, the same shape as 324 to 330.
                interpol.C1 = new double[] { 0.37f, 0, 0.18f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3242 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3252
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3252 sits between 3242 and 3262 in both channels. Cyan goes 0.37, 0.47, 0.71 and
                // yellow goes 0.18, 0.24, 0.33, so each step of the run deepens both.
                interpol.C1 = new double[] { 0.47f, 0, 0.24f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3252 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3262
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.71f, 0, 0.33f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3262 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3272
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3272 is the first colour in the 3242 run to reach full cyan, yet its black is
                // still 0. A 100% tint therefore yields C 1, M 0, Y about 0.44, K 0.
                interpol.C1 = new double[] { 1, 0, 0.44f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3272 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3282
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // From 3282 to 3302 cyan is fixed at 1, so the darker members of this run differ
                // only in yellow, 0.46 to 0.54, and black, 0.15 to 0.69.
                interpol.C1 = new double[] { 1, 0, 0.46f, 0.15f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3282 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3292
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.49f, 0.46f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3292 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3302
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3302 puts black at 0.69, the most in its run. In this file only 3308, at 0.72,
                // and 350, at 0.75, use more.
                interpol.C1 = new double[] { 1, 0, 0.54f, 0.69f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3302 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3245
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.34f, 0, 0.19f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3245 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3255
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.49f, 0, 0.28f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3255 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3265
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.69f, 0, 0.37f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3265 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3275
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3275 has cyan 0.95 and no black, so it sits just short of the full-cyan colours
                // that follow it in the same run.
                interpol.C1 = new double[] { 0.95f, 0, 0.47f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3275 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3285
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // Entries written with an f suffix are float literals widened to double, so they
                // carry a small binary error: 0.18f is stored as about 0.1800000072. The 0.5 here
                // has no suffix, so it is a double and exact. Either form changes the resulting
                // ink amount by far less than one percent.
                interpol.C1 = new double[] { 1, 0, 0.5, 0.07f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3285 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3295
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.53f, 0.21f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3295 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3305
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // Yellow and black are both 0.61 here, as they are both 0.46 in 329. The black of
                // 3305 is far above the 0.21 of 3295 just before it.
                interpol.C1 = new double[] { 1, 0, 0.61f, 0.61f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3305 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3248
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.43f, 0, 0.24f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3248 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3258
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // If the start values are zero and the exponent is 1, a 25% tint of 3258 gives C
                // 0.1475, M 0, Y 0.0825, K 0, each output being the tint times its C1 entry.
                interpol.C1 = new double[] { 0.59f, 0, 0.33f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3258 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3268
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 0.90f and 0.9f are the same float literal, so trailing zeros in entries like
                // this one, or 0.60f in 334, do not change the stored value.
                interpol.C1 = new double[] { 0.90f, 0, 0.49f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3268 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3278
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.55f, 0.05f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3278 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3288
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.54f, 0.20f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3288 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3298
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.57f, 0.42f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3298 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3308
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 0.6f without a trailing zero equals the 0.60f form used elsewhere. At full tint
                // 3308 gives C 1, M 0, Y about 0.6, K about 0.72, the heaviest black of the 3248
                // run.
                interpol.C1 = new double[] { 1, 0, 0.6f, 0.72f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3308 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE331
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 331 to 333 form a short light run with black 0. Then 334 to 336 move to full
                // cyan with black 0.03, 0.30 and 0.47, and yellow rises across all six colours.
                interpol.C1 = new double[] { 0.24f, 0, 0.16f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 331 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE332
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.30f, 0, 0.20f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 332 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE333
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.43f, 0, 0.27f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 333 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE334
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.60f, 0.03f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 334 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE335
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 335 adds 0.05 yellow and 0.27 black to 334, the largest black step between
                // neighbours in the 331 to 336 group.
                interpol.C1 = new double[] { 1, 0, 0.65f, 0.30f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 335 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE336
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.67f, 0.47f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 336 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE337
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 337 to 343 have the same shape as 331 to 336 with one more step: three light
                // colours with no black, then four at or near full cyan with black growing from
                // 0.09 to 0.61.
                interpol.C1 = new double[] { 0.31f, 0, 0.20f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 337 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE338
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.47f, 0, 0.32f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 338 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE339
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.84f, 0, 0.56f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 339 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE340
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.66f, 0.09f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 340 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE341
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 341 at full tint maps to C 1, M 0, Y about 0.67, K about 0.29. That is the same
                // yellow as 336, with less black.
                interpol.C1 = new double[] { 1, 0, 0.67f, 0.29f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 341 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE342
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.71f, 0.43f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 342 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE343
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // Cyan is 0.98 here instead of the 1 used by the darker colours near it, so at
                // full tint none of this colour's four channels reaches 100%.
                interpol.C1 = new double[] { 0.98f, 0, 0.72f, 0.61f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 343 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3375
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // The 0.25 has no suffix, so it is an exact double, while the 0.35f beside it is a
                // widened float. If the start values are zero and the exponent is 1, a 20% tint
                // would give yellow 0.05.
                interpol.C1 = new double[] { 0.35f, 0, 0.25, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3375 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3385
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3385 raises cyan from 0.35 to 0.45 and yellow from 0.25 to 0.33 over 3375. With
                // zero start values and an exponent of 1, a 60% tint would give C 0.27, M 0, Y
                // 0.198, K 0.
                interpol.C1 = new double[] { 0.45f, 0, 0.33f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3385 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3395
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.61f, 0, 0.45f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3395 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3405
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3405 is the strongest of the colours without black in its run, at C 0.85 and Y
                // 0.65. 3415 to 3435 then fix cyan at 1 and add black 0.22, 0.42 and 0.66.
                interpol.C1 = new double[] { 0.85f, 0, 0.65f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3405 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3415
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.77f, 0.22f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3415 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3425
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 1, 0, 0.78f, 0.42f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3425 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE3435
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 3435 reaches Y 0.81, the highest yellow among the full-cyan colours of the 3375
                // run. With K 0.66 it is also the darkest step there.
                interpol.C1 = new double[] { 1, 0, 0.81f, 0.66f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 3435 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE344
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 344 to 346 keep black at 0, with yellow closer to cyan than in the earlier runs,
                // 0.23 against 0.27 here. From 347 to 349 cyan is 1 and yellow is at least 0.85.
                interpol.C1 = new double[] { 0.27f, 0, 0.23f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 344 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE345
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.38f, 0, 0.32f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 345 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE346
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                interpol.C1 = new double[] { 0.55f, 0, 0.47f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 346 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE347
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // At full tint 347 gives C 1, M 0, Y about 0.86, K about 0.03, so it is almost a
                // plain cyan and yellow mix.
                interpol.C1 = new double[] { 1, 0, 0.86f, 0.03f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 347 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE348
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 348 has slightly less yellow than 347, 0.85 against 0.86, while black rises from
                // 0.03 to 0.24. Yellow does not always grow within a run, so no code should assume
                // the entries are ordered.
                interpol.C1 = new double[] { 1, 0, 0.85f, 0.24f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 348 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE349
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 349 has cyan 1 and yellow 0.91. The next colour, 350, reverses this, with yellow
                // as the full channel and cyan below 1.
                interpol.C1 = new double[] { 1, 0, 0.91f, 0.42f };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 349 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE350
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 350 is the only colour here whose yellow reaches 1 while cyan stays below 1. Its
                // 0.75 is a plain double literal, unlike the f-suffixed values around it.
                interpol.C1 = new double[] { 0.79f, 0, 1, 0.75 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 350 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE351
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // 351 and 352 are light colours with black at 0 and cyan and yellow nearly equal,
                // 0.17 and 0.16 in this one.
                interpol.C1 = new double[] { 0.17f, 0, 0.16f, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 351 C", TintTransform = interpol });
            }
        }

        public static PDFPantoneColor PANTONE352
        {
            get
            {
                PDFType2Function interpol = new PDFType2Function(true);
                // The 0.25 is again a plain double. With zero start values and an exponent of 1, a
                // 50% tint of 352 would give C 0.135, M 0, Y 0.125, K 0.
                interpol.C1 = new double[] { 0.27f, 0, 0.25, 0 };

                return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 352 C", TintTransform = interpol });
            }
        }
    }
}
