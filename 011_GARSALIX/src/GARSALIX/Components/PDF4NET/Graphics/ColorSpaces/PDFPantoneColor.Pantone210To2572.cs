/*
 * Exposes a fixed set of named spot colors as static read-only properties of the partial
 * PDFPantoneColor class. Each getter builds a PDF Type 2 (exponential interpolation) function,
 * sets its C1 to a four-value array, and wraps it with a colorant name in a
 * PDFSeparationColorSpace, which is passed to the PDFPantoneColor constructor. The Colorant string
 * names the separation. The tint transform maps a single tint value to four output components and
 * reaches exactly C1 at full tint. No state is kept between getters or between calls, and no call
 * has to come before another.
 */
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    public partial class PDFPantoneColor:PDFSeparationColor
    {
        /// <summary>
        /// Returns the PANTONE 210 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE210
        {
            // Each read runs this body again, so every caller gets a new PDFPantoneColor with its
            // own function and color space. Two reads are never the same object by reference, and
            // changing one result does not affect later reads.
            get 
            {
                // The function is created and filled before the color space exists. Every getter
                // in this file passes the same constructor flag, true, so the only thing that
                // varies between getters is the C1 array and the colorant name.
                PDFType2Function type2Func = new PDFType2Function(true);
                // C1 is the function's output at tint 1.0, because a Type 2 function returns C0 +
                // x^N × (C1 − C0) and x^N is 1 there. Its four entries fix the number of outputs.
                // The f suffix makes each literal a float that widens to double, so .39f is stored
                // as about 0.38999998569 rather than exactly 0.39.
                type2Func.C1 = new double[] { 0, .39f, .06f, .0f };

                // The object initializer assigns Colorant and TintTransform after the
                // PDFSeparationColorSpace constructor runs and before PDFPantoneColor receives the
                // space, so the color constructor already sees both set.
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 210 C",
                        TintTransform = type2Func
                    });
            }

        }

        /// <summary>
        /// Returns the PANTONE 211 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE211
        {
            // Same construction as PANTONE210. The colorant name and the C1 array are the only
            // values that change from one getter to the next.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The nonzero entries 0.55f and 0.08f are floats widened to double, while the
                // integer 0 entries convert exactly. Compared with PANTONE210, the second and
                // third entries are larger and the first and fourth stay zero.
                type2Func.C1 = new double[] { 0, 0.55f, 0.08f, 0 };

                // The Colorant string names the separation, so any change in spelling, spacing or
                // the trailing letter produces a separation with a different name.
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 211 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 212 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE212
        {
            // Getter for the next step in the same series, rebuilt on each read like the others.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // With N = 1, tint 0.5 gives C0 + 0.5 × (C1 − C0), so the second output falls
                // midway between C0's second entry and about 0.72. At tint 1 the outputs are this
                // array exactly.
                type2Func.C1 = new double[] { 0, 0.72f, 0.11f, 0 };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 212 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 213 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE213
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Second entry .95f and third entry .27f. The first and fourth stay zero, like
                // PANTONE210 to PANTONE212.
                type2Func.C1 = new double[] { 0, .95f, .27f, 0 };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 213 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 214 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE214
        {
            // Rebuilt on every read. The color space returned here shares nothing with the one
            // from PANTONE213.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The second entry is the integer 1, which converts to exactly 1.0 with no float
                // rounding. The fourth entry .08f is the first nonzero last entry in this run of
                // getters.
                type2Func.C1 = new double[] { 0, 1, .34f, .08f };
                
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 214 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 215 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE215
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Differs from PANTONE214 only in the third and fourth entries: .35f instead of
                // .34f, and .27f instead of .08f.
                type2Func.C1 = new double[] { 0, 1, .35f, .27f };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 215 C",
                        TintTransform = type2Func
                    });
            }

        }

        /// <summary>
        /// Returns the PANTONE 216 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE216
        {
            // Same pattern again. Only the array and the name string are specific to this color.
            get
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // All three of the last entries are nonzero here: .95f, .40f and .49f. Because
                // these are float literals, each stored double is the nearest float value and not
                // the exact decimal.
                type2Func.C1 = new double[] { 0, .95f, .40f, .49f };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 216 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 217 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE217
        {
            // Each getter is independent, so removing or editing one leaves every other property
            // unchanged.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Only the second entry is nonzero. At full tint the outputs are 0, about 0.28, 0
                // and 0, and the other three outputs never move away from C0's entries by more
                // than zero as the tint changes.
                type2Func.C1 = new double[] { 0, .28f, 0, 0 };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 217 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 218 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE218
        {
            // Rebuilt on each read like its neighbours.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The first entry is nonzero here (.02f) for the first time in this file. The
                // fourth is zero.
                type2Func.C1 = new double[] { .02f, .61f, 0, 0 };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 218 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 219 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE219
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Follows PANTONE218 with a larger second entry: .88f against .61f, first entry
                // .01f.
                type2Func.C1 = new double[] { .01f, .88f, 0, 0 };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 219 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 220 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE220
        {
            // Fresh objects per read. Callers that need one shared instance have to keep the
            // returned value themselves.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The integer 1 in the second position gives an exact 1.0, and .13f and .17f fill
                // the third and fourth entries.
                type2Func.C1 = new double[] { 0, 1, .13f, .17f };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 220 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 221 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE221
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same first two entries as PANTONE220. Only the third (.15f) and fourth (.30f)
                // change.
                type2Func.C1 = new double[] { 0, 1, .15f, .30f };

                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 221 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 222 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE222
        {
            // Same construction steps as the getters above.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The return follows the assignment directly. The array is already set when the
                // function is placed in the color space, so the color never sees a function
                // without C1.
                type2Func.C1 = new double[] { 0, 1, .10f, .59f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 222 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 223 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE223
        {
            // New function and color space per read.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Only the second entry is set, at .46f, like PANTONE217 at .28f.
                type2Func.C1 = new double[] { 0, .46f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 223 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 224 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE224
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .01f and second entry .63f. The remaining two are zero.
                type2Func.C1 = new double[] { .01f, .63f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 224 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 225 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE225
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same first entry as PANTONE224, with the second raised to .83f.
                type2Func.C1 = new double[] { .01f, .83f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 225 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 226 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE226
        {
            // Built fresh on each read, like all properties in this class part.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // .99f is a float widened to double, so the second output at full tint is close
                // to, but not exactly, 0.99.
                type2Func.C1 = new double[] { 0, .99f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 226 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 227 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE227
        {
            // The same shape as every getter: function, C1, separation space, color.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The extra spaces inside the initializer do not affect the four stored values: 0,
                // 1, about .07 and about .19.
                type2Func.C1 = new double[] { 0, 1 , .07f, .19f  };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 227 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 228 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE228
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The second entry is exactly 1, with a small third entry (.04f) and a larger
                // fourth entry (.41f).
                type2Func.C1 = new double[] { 0, 1, .04f, .41f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 228 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 229 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE229
        {
            // Rebuilt per read, so changing TintTransform on one returned color does not affect
            // the next read.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same layout as PANTONE228, with a third entry of .15f and a fourth of .60f.
                type2Func.C1 = new double[] { 0, 1, .15f, .60f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 229 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 230 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE230
        {
            // Another independent getter. Its name, colorant string and array must stay consistent
            // with each other by hand.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Only the second entry is nonzero (.34f), like PANTONE217 and PANTONE223.
                type2Func.C1 = new double[] { 0, .34f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 230 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 231 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE231
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Small first entry .01f and second entry .52f. The last two are zero.
                type2Func.C1 = new double[] { .01f, .52f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 231 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 232 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE232
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .03f and second entry .67f. Zeros follow.
                type2Func.C1 = new double[] { .03f, .67f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 232 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 233 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE233
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .11f with the integer 1 in second place, which is exact, and zeros
                // after.
                type2Func.C1 = new double[] { .11f, 1, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 233 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 234 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE234
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Unlike PANTONE233, the fourth entry is nonzero (.26f), and the first is .06f.
                type2Func.C1 = new double[] { .06f, 1, 0, .26f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 234 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 235 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE235
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same second entry as PANTONE234. The fourth grows to .40f.
                type2Func.C1 = new double[] { .05f, 1, 0, .40f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 235 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 236 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE236
        {
            // Each read allocates again, so repeated use in a loop creates one color per
            // iteration.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The uppercase F in .30F is the same float suffix as f, and 0f is the float zero.
                // All four still widen to double.
                type2Func.C1 = new double[] { .01f, .30F, 0f, 0f  };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 236 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 237 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE237
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .03f and second entry .49f. Third and fourth are explicit float
                // zeros.
                type2Func.C1 = new double[] { .03f, .49f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 237 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 238 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE238
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .06f and second entry .63f. The last two are zero.
                type2Func.C1 = new double[] { .06f, .63f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 238 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 239 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE239
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .11f and second entry .79f.
                type2Func.C1 = new double[] { .11f, .79f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 239 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 240 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE240
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .18f and second entry .94f. The third and fourth are zero.
                type2Func.C1 = new double[] { .18f, .94f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 240 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 241 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE241
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The second entry is exactly 1. The first is .27f and the fourth a small .02f.
                type2Func.C1 = new double[] { .27f, 1, 0f, .02f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 241 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 242 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE242
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .10f, the exact integer 1, a zero, then .49f in the fourth position.
                type2Func.C1 = new double[] { .10f, 1, 0f, .49f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 242 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2365 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2365
        {
            // These four-digit properties sit between PANTONE242 and PANTONE243. Their place in
            // the file has no effect on behaviour, since each property stands alone.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .02f and second entry .27f. The last two are zero.
                type2Func.C1 = new double[] { .02f, .27f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2365 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2375 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2375
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .10f and second entry .57f, with zeros after.
                type2Func.C1 = new double[] { .10f, .57f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2375 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2385 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2385
        {
            // Same construction as the rest. Only the colorant and C1 differ.
            get
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The last entry is written as the integer 0 rather than 0f. Both convert to the
                // same double 0.0.
                type2Func.C1 = new double[] { .19f, .79f, 0f, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2385 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2395 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2395
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .27f and second entry .95f. Zeros in the remaining positions.
                type2Func.C1 = new double[] { .27f, .95f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2395 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2405 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2405
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // The integer 1 in second place gives an exact 1.0. The first entry is .34f.
                type2Func.C1 = new double[] { .34f, 1, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2405 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2415 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2415
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Like PANTONE2405, but with a first entry of .33f and a nonzero fourth entry of
                // .08f.
                type2Func.C1 = new double[] { .33f, 1, 0f, .08f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2415 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2425 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2425
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .37f and fourth entry .26f around the exact 1 in second place.
                type2Func.C1 = new double[] { .37f, 1, 0f, .26f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2425 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 243 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE243
        {
            // Back to the three-digit numbering. Built fresh on every read.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .05f and second entry .29f. The last two are zero.
                type2Func.C1 = new double[] { .05f, .29f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 243 C",
                        TintTransform = type2Func
                    });
            }

        }

        /// <summary>
        /// Returns the PANTONE 244 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE244
        {
            get
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .09f and second entry .38f.
                type2Func.C1 = new double[] { .09f, .38f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 244 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 245 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE245
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .14f and second entry .53f, with zeros after.
                type2Func.C1 = new double[] { .14f, .53f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 245 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 246 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE246
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .29f and second entry .90f. The float .90f widens to a double that
                // is close to, but not exactly, 0.9.
                type2Func.C1 = new double[] { .29f, .90f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 246 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 247 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE247
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .36f and the exact 1 in second place. The last two are zero.
                type2Func.C1 = new double[] { .36f, 1, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 247 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 248 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE248
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Like PANTONE247, but with the first entry at .40f and a small fourth entry of
                // .02f.
                type2Func.C1 = new double[] { .40f, 1, 0f, .02f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 248 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 249 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE249
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same first two entries as PANTONE248, with the fourth raised to .28f.
                type2Func.C1 = new double[] { .40f, 1, 0f, .28f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 249 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 250 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE250
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .05f and second entry .18f. Zeros follow.
                type2Func.C1 = new double[] { .05f, .18f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 250 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 251 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE251
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .13f and second entry .39f.
                type2Func.C1 = new double[] { .13f, .39f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 251 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 252 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE252
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .24f and second entry .56f.
                type2Func.C1 = new double[] { .24f, .56f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 252 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 253 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE253
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .43f and second entry .95f. The last two are zero.
                type2Func.C1 = new double[] { .43f, .95f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 253 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 254 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE254
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .50f, which is exactly representable as a float, so it widens to
                // exactly 0.5. The integer 1 in second place is also exact.
                type2Func.C1 = new double[] { .50f, 1, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 254 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 255 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE255
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Like PANTONE254, but with .51f first and a fourth entry of .25f. The value .25f
                // is exact in binary, so it widens without rounding.
                type2Func.C1 = new double[] { .51f, 1, 0f, .25f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 255 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 256 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE256
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .07f and second entry .20f. The last two are zero.
                type2Func.C1 = new double[] { .07f, .20f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 256 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 257 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE257
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .14f and second entry .34f.
                type2Func.C1 = new double[] { .14f, .34f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 257 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 258 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE258
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Integer zeros in the last two places give the same doubles as 0f would.
                type2Func.C1 = new double[] { .43f, .76f, 0, 0 };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 258 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 259 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE259
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .55f, the exact 1, then zero and .15f.
                type2Func.C1 = new double[] { .55f, 1, 0f, .15f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 259 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 260 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE260
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .52f, the exact 1, then zero and .26f.
                type2Func.C1 = new double[] { .52f, 1, 0f, .26f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 260 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 261 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE261
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // Same exact 1 in second place. The fourth entry rises to .40f.
                type2Func.C1 = new double[] { .48f, 1, 0f, .40f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 261 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 262 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE262
        {
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .45f and a fourth entry of .55f, the largest fourth entry in this
                // file.
                type2Func.C1 = new double[] { .45f, 1, 0f, .55f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 262 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2562 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2562
        {
            // Four-digit name placed after PANTONE262. Order in the file does not matter, because
            // each property is separate.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .19f and second entry .35f. The last two are zero.
                type2Func.C1 = new double[] { .19f, .35f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2562 C",
                        TintTransform = type2Func
                    });
            }

        }
        /// <summary>
        /// Returns the PANTONE 2572 C color.
        /// </summary>

        public static PDFPantoneColor PANTONE2572
        {
            // Last getter in this part of the class. Like all the others, it returns a new
            // PDFPantoneColor on each read.
            get 
            {
                PDFType2Function type2Func = new PDFType2Function(true);
                // First entry .30f and second entry .47f, with zeros after. At tint 1 these
                // float-rounded values are the exact outputs of the tint transform.
                type2Func.C1 = new double[] { .30f, .47f, 0f, 0f };
                return new PDFPantoneColor(
                    new PDFSeparationColorSpace
                    {
                        Colorant = "PANTONE 2572 C",
                        TintTransform = type2Func
                    });
            }

        }
    }
}
