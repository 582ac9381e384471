/*
 * Supplies a fixed set of spot colours as static read-only properties of the partial
 * PDFPantoneColor class. Every getter takes the same three steps. It fills a PDFType2Function
 * whose C1 array holds four component values, attaches that function as the TintTransform of a new
 * PDFSeparationColorSpace that carries the colorant name, and passes the colour space to the
 * PDFPantoneColor constructor. Each read allocates new function, array, colour space and colour
 * objects, and no getter reads another getter or any field. Apart from whether the array is
 * written inline or through a local, the getters differ only in the colorant string and the four
 * C1 values.
 */
using GARSALIX.Components.PDF4NET.Functions;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{    
    /// <summary>
	/// This class is a tool to work with PANTONE colors which are
	/// set of single ink colors used in the printing industry.<br/>
	/// Colors defined in this set are specified with a particular colorant name
	/// that represents the color of the ink. (For example, PANTONE 240 CV through PANTONE 247 CV.)<br/>
	/// The set can also contain up to two alternative designations for use on specific printers.
	/// For example, the colorants "Dark Blue C" and "Dark Blue CVU" could be used for Hewlett-Packard printers
	/// to select the appropriate ink for the printer being used.
	/// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        #region PANTONE Colors
        
        /// <summary>
        /// Gets the PANTONE 131 color.
        /// </summary>
        public static PDFPantoneColor PANTONE131
        {
            // Each access runs this whole body again, so reading PANTONE131 twice yields two
            // distinct PDFPantoneColor objects built from two distinct arrays, and a reference
            // comparison between them is false.
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // In a PDF Type 2 exponential function, C1 is the output when the input tint is
                // 1.0, whatever C0 and the exponent are. At full tint this colour therefore yields
                // the four components 0, 0.32, 1 and 0.09. The f-suffixed literals are float
                // values widened to double, so the stored second entry is the float nearest 0.32
                // (about 0.3199999928) rather than the double 0.32.
                t2Func.C1 = new double[] { 0, 0.32f, 1, 0.09f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                // The colorant string is the only thing on the colour space that ties it to a
                // named ink. It must stay in step with the property name, because nothing else in
                // the getter checks that the two agree.
                csp.Colorant = "PANTONE 131 C";
                // The function is attached after its C1 array has been filled, so the colour space
                // receives a function whose full-tint output is already set.
                csp.TintTransform = t2Func;
                // The constructor receives the finished colour space. No reference to it is kept
                // in this class, so the returned colour is the only holder created here.
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 132 color.
        /// </summary>
        public static PDFPantoneColor PANTONE132
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // At tint 1.0 this gives 0, 0.28, 1, 0.3. Compared with PANTONE 131, the second
                // value is lower and the fourth is higher, and the first and third are unchanged.
                t2Func.C1 = new double[] { 0, 0.28f, 1, 0.3f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                // The name string carries a space before the number and a trailing " C", the same
                // pattern as every other colorant in this file, so any code that looks colours up
                // by name must match it exactly.
                csp.Colorant = "PANTONE 132 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 133 color.
        /// </summary>
        public static PDFPantoneColor PANTONE133
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Full-tint output is 0, 0.2, 1, 0.56. Along 131, 132 and 133 the third value
                // stays at 1, the second falls from 0.32 to 0.2, and the fourth rises from 0.09 to
                // 0.56.
                t2Func.C1 = new double[] { 0, 0.2f, 1, 0.56f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 133 C";
                csp.TintTransform = t2Func;
                // A new PDFPantoneColor is returned on every call, so no instance is cached
                // between reads of this property.
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 134 color.
        /// </summary>
        public static PDFPantoneColor PANTONE134
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Here the last component is 0 and the third is 0.45, so at tint 1.0 the output is
                // 0, 0.11, 0.45, 0.
                t2Func.C1 = new double[] { 0, 0.11f, 0.45f, 0 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 134 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 135 color.
        /// </summary>
        public static PDFPantoneColor PANTONE135
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // The last entry is written 0.0f, a float zero, which widens to exactly 0.0 as a
                // double. At full tint the output is 0, 0.19, 0.6, 0.
                t2Func.C1 = new double[] { 0, 0.19f, 0.6f, 0.0f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 135 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 136 color.
        /// </summary>
        public static PDFPantoneColor PANTONE136
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // This array mixes float literals with the double literal 0.00, which C# allows
                // because every float widens implicitly to double. The resulting array holds the
                // float-rounded 0.27 and 0.76 next to an exact 0.0.
                t2Func.C1 = new double[] { 0, 0.27f, 0.76f, 0.00 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 136 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 137 color.
        /// </summary>
        public static PDFPantoneColor PANTONE137
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // As in PANTONE 136, the last entry is a double literal. At tint 1.0 the output is
                // 0, 0.35, 0.9, 0.
                t2Func.C1 = new double[] { 0, 0.35f, 0.9f, 0.00 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 137 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 138 color.
        /// </summary>
        public static PDFPantoneColor PANTONE138
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Full tint gives 0, 0.42, 1, 0.01. The small fourth value is stored as the float
                // nearest 0.01 widened to double, so it is not exactly 0.01.
                t2Func.C1 = new double[] { 0, 0.42f, 1, 0.01f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 138 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 139 color.
        /// </summary>
        public static PDFPantoneColor PANTONE139
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // At tint 1.0 the output is 0, 0.37, 1, 0.23.
                t2Func.C1 = new double[] { 0, 0.37f, 1, 0.23f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 139 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 140 color.
        /// </summary>
        public static PDFPantoneColor PANTONE140
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Output at full tint is 0, 0.27, 1, 0.54, the largest fourth value among the
                // three-digit colours from 131 to 140.
                t2Func.C1 = new double[] { 0, 0.27f, 1, 0.54f };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 140 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1345 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1345
        {
            get
            {
                // From here on most getters build the array in a local first. A local c1
                // initialised with a collection initializer gives the same double[] as the inline
                // new double[] form used above, with the same float-to-double widening.
                double[] c1 = { 0, 0.14f, 0.47f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                // The array is assigned by reference after it is built. Because c1 is created
                // fresh on every call, no two PDFType2Function instances made here ever share it.
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                // The colorant names run past the three-digit series into four-digit names such as
                // "PANTONE 1345 C". The property is named by the same digits without spaces.
                csp.Colorant = "PANTONE 1345 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1355 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1355
        {
            get
            {
                // At tint 1.0 this yields 0, 0.2, 0.56, 0.
                double[] c1 = { 0, 0.2f, 0.56f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1355 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1365 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1365
        {
            get
            {
                // Output at full tint is 0, 0.29, 0.72, 0.
                double[] c1 = { 0, 0.29f, 0.72f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1365 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1375 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1375
        {
            get
            {
                // Full-tint output is 0, 0.4, 0.9, 0. Across 1345, 1355, 1365 and 1375 the second
                // and third values climb, from 0.14 and 0.47 up to 0.4 and 0.9, while the fourth
                // stays 0.
                double[] c1 = { 0, 0.4f, 0.9f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1375 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1385 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1385
        {
            get
            {
                // At tint 1.0 the output is 0, 0.44, 1, 0.07. This is the first colour in the 13xx
                // run with a non-zero fourth component.
                double[] c1 = { 0, 0.44f, 1, 0.07f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1385 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1395 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1395
        {
            get
            {
                // At tint 1.0 this gives 0, 0.41, 1, 0.37.
                double[] c1 = { 0, 0.41f, 1, 0.37f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1395 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1405 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1405
        {
            get
            {
                // Full tint yields 0, 0.36, 1, 0.63, the largest fourth value in the 13xx and 1405
                // group.
                double[] c1 = { 0, 0.36f, 1, 0.63f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1405 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 141 color.
        /// </summary>
        public static PDFPantoneColor PANTONE141
        {
            get
            {
                // Unlike its neighbours, this getter goes back to the inline array form. The
                // stored values are identical to what a local array would hold.
                PDFType2Function t2Func = new PDFType2Function(true);
                // At tint 1.0 the output is 0, 0.19, 0.51, 0.
                t2Func.C1 = new double[] { 0, 0.19f, 0.51f, 0 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 141 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 142 color.
        /// </summary>
        public static PDFPantoneColor PANTONE142
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Full-tint output is 0, 0.28, 0.76, 0.
                t2Func.C1 = new double[] { 0, 0.28f, 0.76f, 0 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 142 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 143 color.
        /// </summary>
        public static PDFPantoneColor PANTONE143
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // At tint 1.0 this yields 0, 0.35, 0.85, 0.
                t2Func.C1 = new double[] { 0, 0.35f, 0.85f, 0 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 143 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 144 color.
        /// </summary>
        public static PDFPantoneColor PANTONE144
        {
            get
            {
                PDFType2Function t2Func = new PDFType2Function(true);
                // Output at full tint is 0, 0.48, 1, 0, with the third component at its maximum
                // and the fourth at zero.
                t2Func.C1 = new double[] { 0, 0.48f, 1, 0 };
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 144 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 145 color.
        /// </summary>
        public static PDFPantoneColor PANTONE145
        {
            get
            {
                // At tint 1.0 the output is 0, 0.47, 1, 0.08.
                double[] c1 = { 0, 0.47f, 1, 0.08f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 145 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 146 color.
        /// </summary>
        public static PDFPantoneColor PANTONE146
        {
            get
            {
                // Full tint gives 0, 0.43, 1, 0.33.
                double[] c1 = { 0, 0.43f, 1, 0.33f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 146 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 147 color.
        /// </summary>
        public static PDFPantoneColor PANTONE147
        {
            get
            {
                // At tint 1.0 the output is 0, 0.28, 1, 0.56. The third and fourth values are the
                // same as PANTONE 133, and only the second differs (0.28 against 0.2).
                double[] c1 = { 0, 0.28f, 1, 0.56f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 147 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 148 color.
        /// </summary>
        public static PDFPantoneColor PANTONE148
        {
            get
            {
                // Full-tint output is 0, 0.16, 0.37, 0.
                double[] c1 = { 0, 0.16f, 0.37f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 148 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 149 color.
        /// </summary>
        public static PDFPantoneColor PANTONE149
        {
            get
            {
                // At tint 1.0 this yields 0, 0.23, 0.47, 0.
                double[] c1 = { 0, 0.23f, 0.47f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 149 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 150 color.
        /// </summary>
        public static PDFPantoneColor PANTONE150
        {
            get
            {
                // Output at full tint is 0, 0.35, 0.7, 0.
                double[] c1 = { 0, 0.35f, 0.7f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 150 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 151 color.
        /// </summary>
        public static PDFPantoneColor PANTONE151
        {
            get
            {
                // At tint 1.0 the output is 0, 0.48, 0.95, 0.
                double[] c1 = { 0, 0.48f, 0.95f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 151 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 152 color.
        /// </summary>
        public static PDFPantoneColor PANTONE152
        {
            get
            {
                // Full tint gives 0, 0.51, 1, 0.01.
                double[] c1 = { 0, 0.51f, 1, 0.01f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 152 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 153 color.
        /// </summary>
        public static PDFPantoneColor PANTONE153
        {
            get
            {
                // At tint 1.0 this yields 0, 0.46, 1, 0.18.
                double[] c1 = { 0, 0.46f, 1, 0.18f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 153 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 154 color.
        /// </summary>
        public static PDFPantoneColor PANTONE154
        {
            get
            {
                // Output at full tint is 0, 0.46, 1, 0.34. It differs from PANTONE 153 only in the
                // fourth value (0.34 against 0.18).
                double[] c1 = { 0, 0.46f, 1, 0.34f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 154 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1485 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1485
        {
            get
            {
                // At tint 1.0 the output is 0, 0.27, 0.54, 0.
                double[] c1 = { 0, 0.27f, 0.54f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1485 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1495 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1495
        {
            get
            {
                // Full-tint output is 0, 0.33, 0.67, 0.
                double[] c1 = { 0, 0.33f, 0.67f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1495 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1505 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1505
        {
            get
            {
                // At tint 1.0 this yields 0, 0.42, 0.77, 0.
                double[] c1 = { 0, 0.42f, 0.77f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1505 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1525 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1525
        {
            get
            {
                // Output at full tint is 0, 0.58, 1, 0.1. There is no 1515 property between
                // PANTONE 1505 and this one.
                double[] c1 = { 0, 0.58f, 1, 0.1f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1525 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1535 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1535
        {
            get
            {
                // At tint 1.0 the output is 0, 0.53, 1, 0.38.
                double[] c1 = { 0, 0.53f, 1, 0.38f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1535 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1545 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1545
        {
            get
            {
                // Full tint gives 0, 0.53, 1, 0.72. It shares its first three values with PANTONE
                // 1535 and differs only in the fourth (0.72 against 0.38).
                double[] c1 = { 0, 0.53f, 1, 0.72f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1545 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 155 color.
        /// </summary>
        public static PDFPantoneColor PANTONE155
        {
            get
            {
                // At tint 1.0 this yields 0, 0.12, 0.28, 0, the lowest second and third values in
                // the 155 to 161 run.
                double[] c1 = { 0, 0.12f, 0.28f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 155 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 156 color.
        /// </summary>
        public static PDFPantoneColor PANTONE156
        {
            get
            {
                // Output at full tint is 0, 0.22, 0.42, 0.
                double[] c1 = { 0, 0.22f, 0.42f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 156 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 157 color.
        /// </summary>
        public static PDFPantoneColor PANTONE157
        {
            get
            {
                // At tint 1.0 the output is 0, 0.43, 0.7, 0.
                double[] c1 = { 0, 0.43f, 0.7f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 157 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 158 color.
        /// </summary>
        public static PDFPantoneColor PANTONE158
        {
            get
            {
                // Full-tint output is 0, 0.61, 0.97, 0.
                double[] c1 = { 0, 0.61f, 0.97f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 158 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 159 color.
        /// </summary>
        public static PDFPantoneColor PANTONE159
        {
            get
            {
                // At tint 1.0 this yields 0, 0.66, 1, 0.07.
                double[] c1 = { 0, 0.66f, 1, 0.07f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 159 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 160 color.
        /// </summary>
        public static PDFPantoneColor PANTONE160
        {
            get
            {
                // Output at full tint is 0, 0.62, 1, 0.32.
                double[] c1 = { 0, 0.62f, 1, 0.32f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 160 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 161 color.
        /// </summary>
        public static PDFPantoneColor PANTONE161
        {
            get
            {
                // At tint 1.0 the output is 0, 0.52, 1, 0.64. This is the largest fourth value in
                // the 155 to 161 run.
                double[] c1 = { 0, 0.52f, 1, 0.64f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 161 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1555 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1555
        {
            get
            {
                // Full tint gives 0, 0.22, 0.34, 0.
                double[] c1 = { 0, 0.22f, 0.34f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1555 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1565 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1565
        {
            get
            {
                // At tint 1.0 this yields 0, 0.34, 0.49, 0.
                double[] c1 = { 0, 0.34f, 0.49f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1565 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1575 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1575
        {
            get
            {
                // Output at full tint is 0, 0.45, 0.72, 0.
                double[] c1 = { 0, 0.45f, 0.72f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1575 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1585 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1585
        {
            get
            {
                // At tint 1.0 the output is 0, 0.56, 0.9, 0.
                double[] c1 = { 0, 0.56f, 0.9f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1585 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1595 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1595
        {
            get
            {
                // Full-tint output is 0, 0.59, 1, 0.05.
                double[] c1 = { 0, 0.59f, 1, 0.05f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1595 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1605 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1605
        {
            get
            {
                // At tint 1.0 this yields 0, 0.56, 1, 0.3.
                double[] c1 = { 0, 0.56f, 1, 0.3f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1605 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1615 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1615
        {
            get
            {
                // Output at full tint is 0, 0.56, 1, 0.43. It shares its first three values with
                // PANTONE 1605, and the fourth rises from 0.3 to 0.43.
                double[] c1 = { 0, 0.56f, 1, 0.43f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1615 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 162 color.
        /// </summary>
        public static PDFPantoneColor PANTONE162
        {
            get
            {
                // At tint 1.0 the output is 0, 0.15, 0.22, 0.
                double[] c1 = { 0, 0.15f, 0.22f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 162 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 163 color.
        /// </summary>
        public static PDFPantoneColor PANTONE163
        {
            get
            {
                // Full tint gives 0, 0.31, 0.44, 0.
                double[] c1 = { 0, 0.31f, 0.44f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 163 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 164 color.
        /// </summary>
        public static PDFPantoneColor PANTONE164
        {
            get
            {
                // At tint 1.0 this yields 0, 0.46, 0.73, 0.
                double[] c1 = { 0, 0.46f, 0.73f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 164 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 165 color.
        /// </summary>
        public static PDFPantoneColor PANTONE165
        {
            get
            {
                // Output at full tint is 0, 0.59, 0.96, 0.
                double[] c1 = { 0, 0.59f, 0.96f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 165 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 166 color.
        /// </summary>
        public static PDFPantoneColor PANTONE166
        {
            get
            {
                // At tint 1.0 the output is 0, 0.64, 1, 0.
                double[] c1 = { 0, 0.64f, 1, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 166 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 167 color.
        /// </summary>
        public static PDFPantoneColor PANTONE167
        {
            get
            {
                // Full-tint output is 0, 0.6, 1, 0.17.
                double[] c1 = { 0, 0.6f, 1, 0.17f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 167 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 168 color.
        /// </summary>
        public static PDFPantoneColor PANTONE168
        {
            get
            {
                // At tint 1.0 this yields 0, 0.57, 1, 0.59, the largest fourth value in the 162 to
                // 168 run.
                double[] c1 = { 0, 0.57f, 1, 0.59f };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 168 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1625 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1625
        {
            get
            {
                // Output at full tint is 0, 0.31, 0.37, 0.
                double[] c1 = { 0, 0.31f, 0.37f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1625 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1635 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1635
        {
            get
            {
                // At tint 1.0 the output is 0, 0.39, 0.48, 0.
                double[] c1 = { 0, 0.39f, 0.48f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1635 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1645 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1645
        {
            get
            {
                // Full tint gives 0, 0.49, 0.66, 0.
                double[] c1 = { 0, 0.49f, 0.66f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1645 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1655 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1655
        {
            get
            {
                // At tint 1.0 this yields 0, 0.63, 0.91, 0. Across 1625, 1635, 1645 and 1655 the
                // fourth value stays 0 while the second and third rise together.
                double[] c1 = { 0, 0.63f, 0.91f, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                csp.Colorant = "PANTONE 1655 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }

        /// <summary>
        /// Gets the PANTONE 1665 color.
        /// </summary>
        public static PDFPantoneColor PANTONE1665
        {
            get
            {
                // Output at full tint is 0, 0.68, 1, 0. The second value, 0.68, is the highest of
                // any colour in this file.
                double[] c1 = { 0, 0.68f, 1, 0 };
                PDFType2Function t2Func = new PDFType2Function(true);
                t2Func.C1 = c1;
                PDFSeparationColorSpace csp = new PDFSeparationColorSpace();
                // This is the last colorant defined in this part of the class. A property added
                // after it must follow the same pattern: a new function, a new colour space and a
                // new PDFPantoneColor on every read.
                csp.Colorant = "PANTONE 1665 C";
                csp.TintTransform = t2Func;
                return new PDFPantoneColor(csp);
            }
        }
        #endregion //PANTONE
    }
}
