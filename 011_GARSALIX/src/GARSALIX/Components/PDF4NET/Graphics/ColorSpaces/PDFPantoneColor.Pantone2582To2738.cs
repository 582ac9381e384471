/*
 * Supplies named spot colors as static properties, each of which builds a separation color for one
 * named ink. Every getter creates a Type 2 (exponential) tint transform, stores four output
 * components in its C1 array, wraps it with the ink name in a new PDFSeparationColorSpace, and
 * passes that space to the PDFPantoneColor constructor. No state is shared between properties or
 * between calls. Each read allocates fresh objects, so a caller that changes the returned color,
 * its space or its function affects only its own copy. The colorant string, not the property name,
 * names the ink inside the color space.
 */
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
public partial class PDFPantoneColor : PDFSeparationColor
{
/// <summary>
/// The getter body runs on every access, so two reads of PANTONE2582 return two distinct objects
/// and compare unequal by reference. Keeping one instance for reuse is up to the caller.
/// </summary>
public static PDFPantoneColor PANTONE2582 {
get {
// Every getter here passes true to this constructor. Changing the argument in one entry would make
// that color be built differently from all the others.
PDFType2Function tintTransform = new PDFType2Function(true);
// C1 is the function's output at full tint. Under the PDF Type 2 rule y = C0 + x^N·(C1 − C0), x =
// 1 gives y = C1, so a 100% tint of this ink maps to 0.46, 0.72, 0, 0. The long literals are
// two-decimal values widened from single precision (0.46000000834465027 is 0.46f), so they do not
// equal the plain double 0.46.
tintTransform.C1 = new double[]{((double)0.46000000834465027),((double)0.7200000286102295),((double)0),((double)0)};
// A new space is made on each call, so the function and the name belong to this one returned color
// and are not held by any other getter.
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
// The colorant carries the same number as the property with " C" appended (PANTONE2582 becomes
// "PANTONE 2582 C"). Nothing checks that the two agree, so a new entry must keep them in step by
// hand.
cs.Colorant = "PANTONE 2582 C";
cs.TintTransform = tintTransform;
// The finished space is the constructor's only argument. What sets one color apart from another
// here is therefore just the colorant string and the C1 array.
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Compared with 2582, this entry raises the first two full-tint components from 0.46 and 0.72 to
/// 0.6 and 0.9, and leaves the last two at 0.
/// </summary>
public static PDFPantoneColor PANTONE2592 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// 0.8999999761581421 is 0.9f and lies just below 0.9, so an exact equality test against the double
// 0.9 fails. Tests should compare with a tolerance.
tintTransform.C1 = new double[]{((double)0.6000000238418579),((double)0.8999999761581421),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2592 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// This series adds a nonzero fourth component as the number rises: 0.03 here, then 0.14, then
/// 0.46.
/// </summary>
public static PDFPantoneColor PANTONE2602 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this yields 0.63, 1, 0, 0.03. The value 1 is written as an exact double and carries
// no widening error.
tintTransform.C1 = new double[]{((double)0.6299999952316284),((double)1),((double)0),((double)0.029999999329447746)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2602 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// The full-tint output is 0.64, 1, 0, 0.14. Only the fourth component changes much from 2602.
/// </summary>
public static PDFPantoneColor PANTONE2612 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
tintTransform.C1 = new double[]{((double)0.6399999856948853),((double)1),((double)0),((double)0.14000000059604645)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2612 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// The fourth component jumps to 0.46 while the first falls to 0.57, giving 0.57, 0.98, 0, 0.46 at
/// full tint.
/// </summary>
public static PDFPantoneColor PANTONE2622 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
tintTransform.C1 = new double[]{((double)0.5699999928474426),((double)0.9800000190734863),((double)0),((double)0.46000000834465027)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2622 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Declaration order follows the series, not the numbers: 2563 comes after 2622. Properties are
/// reached by name, so reordering them changes nothing at run time.
/// </summary>
public static PDFPantoneColor PANTONE2563 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.22, 0.33, 0, 0, the lightest pair in this series.
tintTransform.C1 = new double[]{((double)0.2199999988079071),((double)0.33000001311302185),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2563 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2573 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.3, 0.43, 0, 0. 0.30000001192092896 is 0.3f.
tintTransform.C1 = new double[]{((double)0.30000001192092896),((double)0.4300000071525574),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2573 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Two entries in this file can share a component value: 2583's first value, 0.46, equals 2582's.
/// Only the whole colorant string identifies an entry.
/// </summary>
public static PDFPantoneColor PANTONE2583 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.46, 0.63, 0, 0.
tintTransform.C1 = new double[]{((double)0.46000000834465027),((double)0.6299999952316284),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2583 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2593 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.61, 0.89, 0, 0.
tintTransform.C1 = new double[]{((double)0.6100000143051147),((double)0.8899999856948853),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2593 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2603 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The fourth component here, 0.02, is smaller than 2602's 0.03, so the values do not rise steadily
// across neighbouring series.
tintTransform.C1 = new double[]{((double)0.6899999976158142),((double)1),((double)0),((double)0.019999999552965164)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2603 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2613 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.63, 1, 0, 0.15.
tintTransform.C1 = new double[]{((double)0.6299999952316284),((double)1),((double)0),((double)0.15000000596046448)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2613 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2623 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.59, 1, 0, 0.32.
tintTransform.C1 = new double[]{((double)0.5899999737739563),((double)1),((double)0),((double)0.3199999928474426)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2623 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// This starts the next series of four-digit inks ending in 7. It is built exactly like the others,
/// with only the numbers changed.
/// </summary>
public static PDFPantoneColor PANTONE2567 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.29, 0.36, 0, 0. 0.28999999165534973 is 0.29f and lies just below 0.29.
tintTransform.C1 = new double[]{((double)0.28999999165534973),((double)0.36000001430511475),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2567 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2577 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.4, 0.45, 0, 0.
tintTransform.C1 = new double[]{((double)0.4000000059604645),((double)0.44999998807907104),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2577 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2587 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.59, 0.66, 0, 0.
tintTransform.C1 = new double[]{((double)0.5899999737739563),((double)0.6600000262260437),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2587 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2597 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.85, 1, 0, 0.
tintTransform.C1 = new double[]{((double)0.8500000238418579),((double)1),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2597 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2607 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.81, 1, 0, 0.07.
tintTransform.C1 = new double[]{((double)0.8100000023841858),((double)1),((double)0),((double)0.07000000029802322)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2607 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2617 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.79, 1, 0, 0.15.
tintTransform.C1 = new double[]{((double)0.7900000214576721),((double)1),((double)0),((double)0.15000000596046448)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2617 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2627 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.77, 1, 0, 0.31.
tintTransform.C1 = new double[]{((double)0.7699999809265137),((double)1),((double)0),((double)0.3100000023841858)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2627 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Three-digit numbers follow the same pattern, so the colorant string is "PANTONE 263 C" with no
/// padding.
/// </summary>
public static PDFPantoneColor PANTONE263 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.1, 0.14, 0, 0. 0.10000000149011612 is 0.1f.
tintTransform.C1 = new double[]{((double)0.10000000149011612),((double)0.14000000059604645),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 263 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE264 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.26, 0.28, 0, 0.
tintTransform.C1 = new double[]{((double)0.25999999046325684),((double)0.2800000011920929),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 264 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE265 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.54, 0.56, 0, 0.
tintTransform.C1 = new double[]{((double)0.5400000214576721),((double)0.5600000023841858),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 265 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE266 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.79, 0.9, 0, 0.
tintTransform.C1 = new double[]{((double)0.7900000214576721),((double)0.8999999761581421),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 266 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE267 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.89, 1, 0, 0.
tintTransform.C1 = new double[]{((double)0.8899999856948853),((double)1),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 267 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE268 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.82, 1, 0, 0.12.
tintTransform.C1 = new double[]{((double)0.8199999928474426),((double)1),((double)0),((double)0.11999999731779099)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 268 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE269 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.78, 1, 0, 0.33.
tintTransform.C1 = new double[]{((double)0.7799999713897705),((double)1),((double)0),((double)0.33000001311302185)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 269 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Another series of four-digit inks, here ending in 5. The build steps match every other getter.
/// </summary>
public static PDFPantoneColor PANTONE2635 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.28, 0.27, 0, 0. Here the second value is the smaller one.
tintTransform.C1 = new double[]{((double)0.2800000011920929),((double)0.27000001072883606),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2635 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2645 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.4, 0.36, 0, 0.
tintTransform.C1 = new double[]{((double)0.4000000059604645),((double)0.36000001430511475),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2645 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2655 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.54, 0.49, 0, 0.
tintTransform.C1 = new double[]{((double)0.5400000214576721),((double)0.49000000953674316),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2655 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2665 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.62, 0.6, 0, 0.
tintTransform.C1 = new double[]{((double)0.6200000047683716),((double)0.6000000238418579),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2665 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2685 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.96, 1, 0, 0.1.
tintTransform.C1 = new double[]{((double)0.9599999785423279),((double)1),((double)0),((double)0.10000000149011612)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2685 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2695 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.91, 1, 0, 0.49.
tintTransform.C1 = new double[]{((double)0.9100000262260437),((double)1),((double)0),((double)0.49000000953674316)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2695 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE270 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.31, 0.27, 0, 0.
tintTransform.C1 = new double[]{((double)0.3100000023841858),((double)0.27000001072883606),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 270 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE271 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.43, 0.37, 0, 0.
tintTransform.C1 = new double[]{((double)0.4300000071525574),((double)0.3700000047683716),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 271 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE272 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.58, 0.48, 0, 0.
tintTransform.C1 = new double[]{((double)0.5799999833106995),((double)0.47999998927116394),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 272 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// In this entry the first component, rather than the second, first reaches the exact value 1.
/// </summary>
public static PDFPantoneColor PANTONE273 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.96, 0, 0.08.
tintTransform.C1 = new double[]{((double)1),((double)0.9599999785423279),((double)0),((double)0.07999999821186066)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 273 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE274 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 1, 0, 0.28.
tintTransform.C1 = new double[]{((double)1),((double)1),((double)0),((double)0.2800000011920929)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 274 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE275 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.98, 1, 0, 0.43.
tintTransform.C1 = new double[]{((double)0.9800000190734863),((double)1),((double)0),((double)0.4300000071525574)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 275 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE276 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 1, 0, 0.58.
tintTransform.C1 = new double[]{((double)1),((double)1),((double)0),((double)0.5799999833106995)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 276 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2705 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.4, 0.3, 0, 0.
tintTransform.C1 = new double[]{((double)0.4000000059604645),((double)0.30000001192092896),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2705 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2715 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.57, 0.45, 0, 0.
tintTransform.C1 = new double[]{((double)0.5699999928474426),((double)0.44999998807907104),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2715 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2725 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.77, 0.68, 0, 0.
tintTransform.C1 = new double[]{((double)0.7699999809265137),((double)0.6800000071525574),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2725 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2735 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.95, 0, 0.03. 0.949999988079071 is 0.95f.
tintTransform.C1 = new double[]{((double)1),((double)0.949999988079071),((double)0),((double)0.029999999329447746)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2735 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2745 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.95, 0, 0.15, differing from 2735 only in the fourth component.
tintTransform.C1 = new double[]{((double)1),((double)0.949999988079071),((double)0),((double)0.15000000596046448)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2745 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2755 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.97, 0, 0.3.
tintTransform.C1 = new double[]{((double)1),((double)0.9700000286102295),((double)0),((double)0.30000001192092896)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2755 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2765 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.97, 0, 0.45.
tintTransform.C1 = new double[]{((double)1),((double)0.9700000286102295),((double)0),((double)0.44999998807907104)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2765 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// The series ending in 6 begins here. Nothing depends on where it sits among the declarations.
/// </summary>
public static PDFPantoneColor PANTONE2706 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.19, 0.09, 0, 0.
tintTransform.C1 = new double[]{((double)0.1899999976158142),((double)0.09000000357627869),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2706 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2716 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.45, 0.29, 0, 0.
tintTransform.C1 = new double[]{((double)0.44999998807907104),((double)0.28999999165534973),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2716 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2726 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.79, 0.66, 0, 0.
tintTransform.C1 = new double[]{((double)0.7900000214576721),((double)0.6600000262260437),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2726 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2736 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.91, 0, 0.
tintTransform.C1 = new double[]{((double)1),((double)0.9100000262260437),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2736 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2746 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.92, 0, 0.1.
tintTransform.C1 = new double[]{((double)1),((double)0.9200000166893005),((double)0),((double)0.10000000149011612)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2746 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2756 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.94, 0, 0.29.
tintTransform.C1 = new double[]{((double)1),((double)0.9399999976158142),((double)0),((double)0.28999999165534973)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2756 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2766 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.94, 0, 0.47.
tintTransform.C1 = new double[]{((double)1),((double)0.9399999976158142),((double)0),((double)0.4699999988079071)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2766 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2707 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.17, 0.06, 0, 0.
tintTransform.C1 = new double[]{((double)0.17000000178813934),((double)0.05999999865889549),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2707 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2717 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.29, 0.12, 0, 0.
tintTransform.C1 = new double[]{((double)0.28999999165534973),((double)0.11999999731779099),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2717 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2727 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.71, 0.42, 0, 0.
tintTransform.C1 = new double[]{((double)0.7099999785423279),((double)0.41999998688697815),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2727 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2747 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.85, 0, 0.13.
tintTransform.C1 = new double[]{((double)1),((double)0.8500000238418579),((double)0),((double)0.12999999523162842)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2747 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2757 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 1, 0.82, 0, 0.3.
tintTransform.C1 = new double[]{((double)1),((double)0.8199999928474426),((double)0),((double)0.30000001192092896)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2757 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2767 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.78, 0, 0.54.
tintTransform.C1 = new double[]{((double)1),((double)0.7799999713897705),((double)0),((double)0.5400000214576721)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2767 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// The last series, ending in 8, is built the same way. New entries would follow the same five
/// steps: create the function, set C1, create the space, name it and return it.
/// </summary>
public static PDFPantoneColor PANTONE2708 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.26, 0.1, 0, 0.
tintTransform.C1 = new double[]{((double)0.25999999046325684),((double)0.10000000149011612),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2708 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2718 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 0.67, 0.41, 0, 0.
tintTransform.C1 = new double[]{((double)0.6700000166893005),((double)0.4099999964237213),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2718 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
public static PDFPantoneColor PANTONE2728 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// At full tint this gives 0.96, 0.69, 0, 0.
tintTransform.C1 = new double[]{((double)0.9599999785423279),((double)0.6899999976158142),((double)0),((double)0)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2728 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
/// <summary>
/// Every C1 array in these getters has four entries, keeps its third entry at 0 and holds values
/// from 0 to 1. Nothing here clamps or checks them, so a new entry must keep that shape by hand.
/// </summary>
public static PDFPantoneColor PANTONE2738 {
get {
PDFType2Function tintTransform = new PDFType2Function(true);
// The full-tint output is 1, 0.87, 0, 0.02. 0.019999999552965164 is 0.02f.
tintTransform.C1 = new double[]{((double)1),((double)0.8700000047683716),((double)0),((double)0.019999999552965164)};
PDFSeparationColorSpace cs = new PDFSeparationColorSpace();
cs.Colorant = "PANTONE 2738 C";
cs.TintTransform = tintTransform;
return new PDFPantoneColor(cs);
}

}
}
}
