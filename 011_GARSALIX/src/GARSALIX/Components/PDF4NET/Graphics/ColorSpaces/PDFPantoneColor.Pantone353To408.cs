/*
 * Exposes spot colors as static read-only properties, each named PANTONE plus a number. Every
 * getter builds a new PDFType2Function constructed with true and gives it a four-element C1 array.
 * It wraps that function as the TintTransform of a new PDFSeparationColorSpace whose Colorant text
 * is "PANTONE", the property's digits and " C", then passes that space to the PDFPantoneColor
 * constructor. No field is read or written, so the properties share no state, can be read in any
 * order, and each read allocates fresh objects that a caller may change without affecting any
 * other result.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    using GARSALIX.Components.PDF4NET.Functions;

    public partial class PDFPantoneColor : PDFSeparationColor
    {
        /// <summary>
        /// Reading this property twice yields two distinct PDFPantoneColor instances, each with its
        /// own function and array, because the getter keeps no cache. Compare results by their
        /// values, never by reference.
        /// </summary>
        public static PDFPantoneColor PANTONE353
        {
            get
            {
                // The array initializer writes all four C1 slots explicitly. The stored first
                // value is 0.3799999952316284, so an exact equality test against the literal 0.38
                // is false and comparisons need a tolerance.
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.3799999952316284, 0.0, 0.36000001430511475, 0.0 }
                };
                // The nested object initializer sets Colorant and TintTransform before the color
                // space is passed as the constructor argument, so PDFPantoneColor never receives a
                // space with those two properties unset.
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 353 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE354 differs from PANTONE353 only in its C1 values and colorant text. Index 1 and
        /// index 3 stay 0.0, as in most entries up to PANTONE3975.
        /// </summary>
        public static PDFPantoneColor PANTONE354
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.800000011920929, 0.0, 0.8999999761581421, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 354 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 2 is exactly 1.0 here, and no slot anywhere in this file holds a larger value.
        /// Index 0 is 0.9399999976158142.
        /// </summary>
        public static PDFPantoneColor PANTONE355
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.9399999976158142, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 355 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This getter writes selected slots of a zeroed array instead of using an initializer.
        /// Both styles end with a four-element C1, so they are interchangeable as long as every
        /// zero slot stays zero.
        /// </summary>
        public static PDFPantoneColor PANTONE356
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // new double[4] fills every slot with 0.0, so index 1, which is never assigned,
                // keeps that value. After the three writes the array is {0.949999988079071, 0.0,
                // 1.0, 0.27000001072883606}.
                double[] numArray1 = new double[4];
                numArray1[0] = 0.949999988079071;
                numArray1[2] = 1.0;
                numArray1[3] = 0.27000001072883606;
                // The array is attached only after its nonzero slots are written, and numArray1 is
                // not used again in this getter.
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 356 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This has the same shape as PANTONE356, written as an initializer: index 1 is 0.0, index
        /// 2 is 1.0 and index 3 is 0.5600000023841858.
        /// </summary>
        public static PDFPantoneColor PANTONE357
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.800000011920929, 0.0, 1.0, 0.5600000023841858 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 357 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// From PANTONE358 through PANTONE361, index 1 and index 3 stay 0.0. Index 0 rises 0.27,
        /// 0.36, 0.58, 0.69 and index 2 rises 0.38, 0.49, 0.8, 1.0, each value shown rounded from
        /// its stored double.
        /// </summary>
        public static PDFPantoneColor PANTONE358
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.27000001072883606, 0.0, 0.3799999952316284, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 358 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Each call builds a new array literal, so changing the array held by one returned color
        /// cannot alter what the next read of this property returns.
        /// </summary>
        public static PDFPantoneColor PANTONE359
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.36000001430511475, 0.0, 0.49000000953674316, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 359 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE360
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.5799999833106995, 0.0, 0.800000011920929, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 360 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE361
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.6899999976158142, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 361 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 1 is never assigned, so the finished array is {0.699999988079071, 0.0, 1.0,
        /// 0.09000000357627869}.
        /// </summary>
        public static PDFPantoneColor PANTONE362
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.699999988079071;
                numArray1[2] = 1.0;
                numArray1[3] = 0.09000000357627869;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 362 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The zeroed array ends as {0.6800000071525574, 0.0, 1.0, 0.23999999463558197}. Only
        /// indexes 0, 2 and 3 are written.
        /// </summary>
        public static PDFPantoneColor PANTONE363
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.6800000071525574;
                numArray1[2] = 1.0;
                numArray1[3] = 0.23999999463558197;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 363 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This uses an initializer even though index 1 is 0.0 and index 3 is nonzero, a pattern
        /// that the indexed style also produces for PANTONE356 and PANTONE363.
        /// </summary>
        public static PDFPantoneColor PANTONE364
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.6499999761581421, 0.0, 1.0, 0.41999998688697815 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 364 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE365 through PANTONE368 keep index 1 and index 3 at 0.0. Index 0 climbs 0.12, 0.2,
        /// 0.32, 0.57 and index 2 climbs 0.29, 0.44, 0.59, 1.0 (rounded).
        /// </summary>
        public static PDFPantoneColor PANTONE365
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.11999999731779099, 0.0, 0.28999999165534973, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 365 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE366
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.20000000298023224, 0.0, 0.4399999976158142, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 366 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE367
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.3199999928474426, 0.0, 0.5899999737739563, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 367 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE368
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.5699999928474426, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 368 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Unassigned index 1 stays 0.0, leaving {0.5899999737739563, 0.0, 1.0,
        /// 0.07000000029802322}.
        /// </summary>
        public static PDFPantoneColor PANTONE369
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.5899999737739563;
                numArray1[2] = 1.0;
                numArray1[3] = 0.07000000029802322;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 369 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// After the writes the array is {0.5600000023841858, 0.0, 1.0, 0.27000001072883606}.
        /// </summary>
        public static PDFPantoneColor PANTONE370
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.5600000023841858;
                numArray1[2] = 1.0;
                numArray1[3] = 0.27000001072883606;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 370 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The array ends as {0.4300000071525574, 0.0, 1.0, 0.5600000023841858}. Here index 3 is
        /// larger than index 0, unlike PANTONE369 and PANTONE370.
        /// </summary>
        public static PDFPantoneColor PANTONE371
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.4300000071525574;
                numArray1[2] = 1.0;
                numArray1[3] = 0.5600000023841858;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 371 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE372 through PANTONE376 keep index 1 and index 3 at 0.0. Index 0 goes 0.1, 0.16,
        /// 0.24, 0.41, 0.5 and index 2 goes 0.33, 0.46, 0.57, 0.78, 1.0 (rounded).
        /// </summary>
        public static PDFPantoneColor PANTONE372
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.10000000149011612, 0.0, 0.33000001311302185, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 372 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE373
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.1599999964237213, 0.0, 0.46000000834465027, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 373 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE374
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.23999999463558197, 0.0, 0.5699999928474426, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 374 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE375
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.4099999964237213, 0.0, 0.7799999713897705, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 375 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Both nonzero values, 0.5 and 1.0, are exact in binary floating point, so unlike most
        /// values in this file they compare equal to their literals.
        /// </summary>
        public static PDFPantoneColor PANTONE376
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.5, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 376 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 2 is 1.0 and index 3 is 0.23999999463558197. This pair of nonzero slots also
        /// appears in PANTONE378, PANTONE383 and PANTONE384 with other numbers.
        /// </summary>
        public static PDFPantoneColor PANTONE377
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.44999998807907104, 0.0, 1.0, 0.23999999463558197 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 377 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 3 is 0.6000000238418579, a little above 0.6, so a check such as value &lt;= 0.6 is
        /// false for it.
        /// </summary>
        public static PDFPantoneColor PANTONE378
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.3400000035762787, 0.0, 1.0, 0.6000000238418579 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 378 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE379 through PANTONE382 keep index 1 and index 3 at 0.0, with index 0 rising 0.09,
        /// 0.13, 0.2, 0.29 and index 2 rising 0.58, 0.72, 0.91, 1.0 (rounded).
        /// </summary>
        public static PDFPantoneColor PANTONE379
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.09000000357627869, 0.0, 0.5799999833106995, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 379 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Only index 0 and index 2 are assigned in this getter.
        /// </summary>
        public static PDFPantoneColor PANTONE380
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Indexes 1 and 3 keep the 0.0 from allocation, so C1 becomes
                // {0.12999999523162842, 0.0, 0.7200000286102295, 0.0}, the same shape that
                // PANTONE379 writes out in full.
                double[] numArray1 = new double[4];
                numArray1[0] = 0.12999999523162842;
                numArray1[2] = 0.7200000286102295;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 380 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE381
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.20000000298023224, 0.0, 0.9100000262260437, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 381 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE382
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.28999999165534973, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 382 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 0 is 0.20000000298023224, the same stored value used in PANTONE366, PANTONE381 and
        /// PANTONE389. Here it is paired with index 2 at 1.0 and index 3 at 0.1899999976158142.
        /// </summary>
        public static PDFPantoneColor PANTONE383
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.20000000298023224, 0.0, 1.0, 0.1899999976158142 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 383 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE384
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.18000000715255737, 0.0, 1.0, 0.3100000023841858 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 384 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The zeroed array ends as {0.029999999329447746, 0.0, 1.0, 0.5799999833106995}. Index 0
        /// is small while index 3 is large.
        /// </summary>
        public static PDFPantoneColor PANTONE385
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.029999999329447746;
                numArray1[2] = 1.0;
                numArray1[3] = 0.5799999833106995;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 385 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE386 through PANTONE389 keep index 1 and index 3 at 0.0. Index 0 goes 0.06, 0.1,
        /// 0.14, 0.2 and index 2 goes 0.56, 0.74, 0.79, 0.85 (rounded).
        /// </summary>
        public static PDFPantoneColor PANTONE386
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.05999999865889549, 0.0, 0.5600000023841858, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 386 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE387
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.10000000149011612, 0.0, 0.7400000095367432, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 387 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE388
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.14000000059604645, 0.0, 0.7900000214576721, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 388 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE389
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.20000000298023224, 0.0, 0.8500000238418579, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 389 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The writes leave {0.2199999988079071, 0.0, 1.0, 0.07999999821186066}.
        /// </summary>
        public static PDFPantoneColor PANTONE390
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.2199999988079071;
                numArray1[2] = 1.0;
                numArray1[3] = 0.07999999821186066;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 390 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE391
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.12999999523162842, 0.0, 1.0, 0.33000001311302185 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 391 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The result is {0.07000000029802322, 0.0, 1.0, 0.49000000953674316}. Index 0 matches
        /// PANTONE398, which differs only at index 3.
        /// </summary>
        public static PDFPantoneColor PANTONE392
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.07000000029802322;
                numArray1[2] = 1.0;
                numArray1[3] = 0.49000000953674316;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 392 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// PANTONE393 through PANTONE395 keep index 1 and index 3 at 0.0. Index 0 goes 0.03, 0.06,
        /// 0.08 and index 2 goes 0.55, 0.76, 0.85 (rounded).
        /// </summary>
        public static PDFPantoneColor PANTONE393
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.029999999329447746, 0.0, 0.550000011920929, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 393 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE394
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.05999999865889549, 0.0, 0.7599999904632568, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 394 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE395
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.07999999821186066, 0.0, 0.8500000238418579, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 395 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 3 is left unassigned, so C1 becomes {0.10999999940395355, 0.0, 0.9399999976158142,
        /// 0.0}.
        /// </summary>
        public static PDFPantoneColor PANTONE396
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.10999999940395355;
                numArray1[2] = 0.9399999976158142;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 396 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE397
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.10000000149011612, 0.0, 1.0, 0.10999999940395355 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 397 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The zeroed array ends as {0.07000000029802322, 0.0, 1.0, 0.2800000011920929}. Compare it
        /// with PANTONE392, where index 3 is 0.49000000953674316.
        /// </summary>
        public static PDFPantoneColor PANTONE398
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.07000000029802322;
                numArray1[2] = 1.0;
                numArray1[3] = 0.2800000011920929;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 398 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 0 is written as 0.0 explicitly here, so only index 2 and index 3 carry nonzero
        /// values.
        /// </summary>
        public static PDFPantoneColor PANTONE399
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.0, 0.0, 1.0, 0.4300000071525574 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 399 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The four-digit properties PANTONE3935 to PANTONE3995 come between PANTONE399 and
        /// PANTONE400. Each Colorant string repeats the property's digits unchanged, followed by "
        /// C".
        /// </summary>
        public static PDFPantoneColor PANTONE3935
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.009999999776482582, 0.0, 0.6800000071525574, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3935 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE3945
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.029999999329447746, 0.0, 0.8500000238418579, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3945 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Only index 0 and index 2 are written, so C1 becomes {0.05999999865889549, 0.0, 1.0,
        /// 0.0}.
        /// </summary>
        public static PDFPantoneColor PANTONE3955
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[0] = 0.05999999865889549;
                numArray1[2] = 1.0;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3955 C",
                    TintTransform = function
                });
            }
        }

        public static PDFPantoneColor PANTONE3965
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.07999999821186066, 0.0, 1.0, 0.0 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3965 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// Index 0 is 0.0 and index 2 is 1.0, the same pattern as PANTONE399, but with
        /// 0.28999999165534973 at index 3.
        /// </summary>
        public static PDFPantoneColor PANTONE3975
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.0, 0.0, 1.0, 0.28999999165534973 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3975 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This is the first entry in the file with a nonzero index 1. From here through
        /// PANTONE408, every property sets index 1.
        /// </summary>
        public static PDFPantoneColor PANTONE3985
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.0, 0.029999999329447746, 1.0, 0.4099999964237213 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3985 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This differs from PANTONE3985 only at index 3, 0.6399999856948853 instead of
        /// 0.4099999964237213.
        /// </summary>
        public static PDFPantoneColor PANTONE3995
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.0, 0.029999999329447746, 1.0, 0.6399999856948853 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 3995 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// In each of PANTONE400 to PANTONE408, index 0 is 0.0: it is left unassigned in the
        /// indexed getters and written explicitly in PANTONE405.
        /// </summary>
        public static PDFPantoneColor PANTONE400
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                // Index 0 keeps its allocated 0.0, giving {0.0, 0.029999999329447746,
                // 0.05999999865889549, 0.1599999964237213}.
                double[] numArray1 = new double[4];
                numArray1[1] = 0.029999999329447746;
                numArray1[2] = 0.05999999865889549;
                numArray1[3] = 0.1599999964237213;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 400 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This is the second step of a run where all three written slots grow. It gives {0.0,
        /// 0.05000000074505806, 0.10999999940395355, 0.23000000417232513}.
        /// </summary>
        public static PDFPantoneColor PANTONE401
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.05000000074505806;
                numArray1[2] = 0.10999999940395355;
                numArray1[3] = 0.23000000417232513;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 401 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The result is {0.0, 0.05999999865889549, 0.14000000059604645, 0.3100000023841858}. Index
        /// 3 again exceeds the other slots.
        /// </summary>
        public static PDFPantoneColor PANTONE402
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.05999999865889549;
                numArray1[2] = 0.14000000059604645;
                numArray1[3] = 0.3100000023841858;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 402 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The result is {0.0, 0.07000000029802322, 0.17000000178813934, 0.4300000071525574}.
        /// </summary>
        public static PDFPantoneColor PANTONE403
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.07000000029802322;
                numArray1[2] = 0.17000000178813934;
                numArray1[3] = 0.4300000071525574;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 403 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The result is {0.0, 0.07999999821186066, 0.2199999988079071, 0.5600000023841858}.
        /// </summary>
        public static PDFPantoneColor PANTONE404
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.07999999821186066;
                numArray1[2] = 0.2199999988079071;
                numArray1[3] = 0.5600000023841858;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 404 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This ends the run from PANTONE400 with the largest values in it: index 1 0.1, index 2
        /// 0.33 and index 3 0.72 (rounded). It uses an initializer, so its index 0 is written out
        /// as 0.0.
        /// </summary>
        public static PDFPantoneColor PANTONE405
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true) {
                    C1 = new double[] { 0.0, 0.10000000149011612, 0.33000001311302185, 0.7200000286102295 }
                };
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 405 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// This starts a second run through PANTONE408 that also leaves index 0 unassigned. It
        /// differs from PANTONE400 only at index 1, 0.05000000074505806 instead of
        /// 0.029999999329447746.
        /// </summary>
        public static PDFPantoneColor PANTONE406
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.05000000074505806;
                numArray1[2] = 0.05999999865889549;
                numArray1[3] = 0.1599999964237213;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 406 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The result is {0.0, 0.07999999821186066, 0.09000000357627869, 0.25999999046325684}.
        /// </summary>
        public static PDFPantoneColor PANTONE407
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.07999999821186066;
                numArray1[2] = 0.09000000357627869;
                numArray1[3] = 0.25999999046325684;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 407 C",
                    TintTransform = function
                });
            }
        }

        /// <summary>
        /// The zeroed array ends as {0.0, 0.10000000149011612, 0.10999999940395355,
        /// 0.3400000035762787}, the largest values in the run from PANTONE406.
        /// </summary>
        public static PDFPantoneColor PANTONE408
        {
            get
            {
                PDFType2Function function = new PDFType2Function(true);
                double[] numArray1 = new double[4];
                numArray1[1] = 0.10000000149011612;
                numArray1[2] = 0.10999999940395355;
                numArray1[3] = 0.3400000035762787;
                function.C1 = numArray1;
                return new PDFPantoneColor(new PDFSeparationColorSpace { 
                    Colorant = "PANTONE 408 C",
                    TintTransform = function
                });
            }
        }
    }
}
