/*
 * Supplies Pantone spot colors 2748 through 3165 as static read-only properties of the partial
 * PDFPantoneColor class. Each getter builds a PDFType2Function whose C1 array holds the four
 * output values the colorant reaches at full tint. It sets that function as the TintTransform of a
 * PDFSeparationColorSpace named after the Pantone color, then passes the space to the
 * PDFPantoneColor constructor. No state is shared between properties: every read allocates new
 * objects, so call order does not matter and changing one returned color never affects another
 * read.
 */
using System.Resources;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// The PDFPantoneColor class derives from PDFSeparationColor to represent
    /// a Pantone named color. Pantone colors are named colors, with each spot color able
    /// to lay claim to a unique name and representation in CMYK values. Each color
    /// is provided as a static property.
    /// </summary>
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        #region -->> properties
        /// <summary>
        /// In a PDF Type 2 function, C1 is the output at input 1, so a full tint of this color
        /// yields 1, 0.88, 0, 0.14. If the function's C0 is zero and its exponent is 1, a tint of
        /// 0.5 yields 0.5, 0.44, 0, 0.07.
        /// </summary>
        public static PDFPantoneColor PANTONE2748 { get{
			// Every color in this region passes true here. Whatever that flag controls lives in
			// PDFType2Function, so changing it would change all of these colors together.
			PDFType2Function fn2 = new PDFType2Function(true);
			// The f-suffixed literals are float values widened to double when the array is built.
			// So 0.88f is stored as about 0.8799999952 and 0.14f as about 0.1400000006, not as the
			// exact decimals.
			fn2.C1 = new double[] {1, 0.88f, 0f, 0.14f};
            // The Colorant string keeps the space and the trailing " C" that the property name
            // drops. The separation is identified by this string, so it must be spelled exactly.
            // The object initializer sets both members after the parameterless constructor runs
            // and before the space reaches PDFPantoneColor.
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2748 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Follows the same pattern as 2748. Only C1 (second value 0.80, fourth 0.26) and the
		/// Colorant string differ.
		/// </summary>
		public static PDFPantoneColor PANTONE2758 { get{
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1, 0.80f, 0f, 0.26f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2758 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its fourth value, 0.44, is the largest in the 2748–2768 run, while the first stays at 1
		/// and the third at 0.
		/// </summary>
		public static PDFPantoneColor PANTONE2768 { get{
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1, 0.78f, 0f, 0.44f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2768 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// The int literals 0 in the array convert implicitly to 0.0, so C1 becomes 0.27, 0.07, 0,
		/// 0, with the float entries widened as usual.
		/// </summary>
		public static PDFPantoneColor PANTONE277 { get{
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.27f, 0.07f, 0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 277 C", TintTransform = fn2 });
		}}


		/// <summary>
		/// Only the first two outputs are nonzero at full tint: 0.39 and 0.14.
		/// </summary>
		public static PDFPantoneColor PANTONE278 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.39f, 0.14f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 278 C", TintTransform = fn2 });
		}}


		/// <summary>
		/// If C0 is zero and the exponent is 1, a tint of 0.5 gives 0.34, 0.17, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE279 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.68f,0.34f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 279 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// At full tint this gives 1, 0.72, 0, 0.18. The tab before the brace has no effect on the
		/// declaration.
		/// </summary>
		public static PDFPantoneColor PANTONE280	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.72f,0,0.18f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 280 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Differs from 280 only in the fourth value (0.32 instead of 0.18), so the two produce the
		/// same first three outputs at any tint.
		/// </summary>
		public static PDFPantoneColor PANTONE281	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.72f,0,0.32f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 281 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Keeps the first value at 1 with a fourth value of 0.54, the darkest in the 280–282
		/// group.
		/// </summary>
		public static PDFPantoneColor PANTONE282	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.68f,0,0.54f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 282 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// The last two values are zero. From 283 through 285 the first two values rise: 0.35/0.09,
		/// then 0.55/0.19, then 0.89/0.43.
		/// </summary>
		public static PDFPantoneColor PANTONE283		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.35f,0.09f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 283 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.55, 0.19, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE284		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.55f,0.19f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 284 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.89, 0.43, 0, 0, the strongest of the 283–285 group.
		/// </summary>
		public static PDFPantoneColor PANTONE285		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.89f,0.43f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 285 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its fourth value is 0.02f, stored as about 0.0199999996 once widened to double.
		/// </summary>
		public static PDFPantoneColor PANTONE286	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.66f,0,0.02f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 286 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.68, 0, 0.12.
		/// </summary>
		public static PDFPantoneColor PANTONE287		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.68f,0,0.12f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 287 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.67, 0, 0.23.
		/// </summary>
		public static PDFPantoneColor PANTONE288		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.67f,0,0.23f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 288 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its fourth value 0.6f widens to about 0.6000000238. At a tint of 0.25, assuming zero C0
		/// and exponent 1, it contributes about 0.15.
		/// </summary>
		public static PDFPantoneColor PANTONE289		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.64f,0,0.6f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 289 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.25, 0.02, 0, 0, the lightest first value among the 290–296 colors.
		/// </summary>
		public static PDFPantoneColor PANTONE290		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.25f,0.02f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 290 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.33, 0.03, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE291		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.33f,0.03f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 291 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.49, 0.11, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE292		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.49f,0.11f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 292 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.57, 0, 0.02.
		/// </summary>
		public static PDFPantoneColor PANTONE293		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.57f,0,0.02f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 293 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.58, 0, 0.21.
		/// </summary>
		public static PDFPantoneColor PANTONE294		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.58f,0,0.21f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 294 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.57, 0, 0.4. The second value matches 293, and only the fourth differs.
		/// </summary>
		public static PDFPantoneColor PANTONE295		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.57f,0,0.4f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 295 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its fourth value 0.70f widens to about 0.6999999881 in the double array.
		/// </summary>
		public static PDFPantoneColor PANTONE296		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.46f,0,0.70f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 296 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Four-digit names ending in 5 sit among the three-digit ones instead of in numeric order,
		/// so find a color by its name rather than by its position here.
		/// </summary>
		public static PDFPantoneColor PANTONE2905	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.41f,0.02f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2905 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.59, 0.07, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE2915	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.59f,0.07f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2915 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.85, 0.24, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE2925	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.85f,0.24f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2925 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// The first value is 1 and the second 0.46, with no third or fourth value.
		/// </summary>
		public static PDFPantoneColor PANTONE2935	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.46f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2935 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.45, 0, 0.14.
		/// </summary>
		public static PDFPantoneColor PANTONE2945	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.45f,0,0.14f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2945 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.45, 0, 0.37, which shares its first two values with 2945.
		/// </summary>
		public static PDFPantoneColor PANTONE2955	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.45f,0,0.37f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2955 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.38, 0, 0.64.
		/// </summary>
		public static PDFPantoneColor PANTONE2965	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.38f,0,0.64f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2965 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its second value is 0.01, the smallest nonzero second value in this region.
		/// </summary>
		public static PDFPantoneColor PANTONE297		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.49f,0.01f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 297 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.69, 0.07, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE298		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.69f,0.07f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 298 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.85, 0.19, 0, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE299		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.85f,0.19f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 299 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.44, 0, 0. Its first value is an int literal 1, widened to 1.0.
		/// </summary>
		public static PDFPantoneColor PANTONE300 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.44f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 300 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.45, 0, 0.18.
		/// </summary>
		public static PDFPantoneColor PANTONE301		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.45f,0,0.18f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 301 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.25, 0, 0.50.
		/// </summary>
		public static PDFPantoneColor PANTONE302		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.25f,0,0.50f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 302 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.11, 0, 0.74, the highest fourth value in this region.
		/// </summary>
		public static PDFPantoneColor PANTONE303		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.11f,0,0.74f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 303 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Unlike the colors above it, the second value is 0 and the third is nonzero (0.05).
		/// </summary>
		public static PDFPantoneColor PANTONE2975	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.30f,0,0.05f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2975 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.59, 0, 0.06, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE2985	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.59f,0,0.06f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2985 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.90, 0.11, 0, 0. The nonzero position returns to the second value.
		/// </summary>
		public static PDFPantoneColor PANTONE2995	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.90f,0.11f,0,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 2995 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.34, 0, 0.02.
		/// </summary>
		public static PDFPantoneColor PANTONE3005	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.34f,0,0.02f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3005 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.30, 0, 0.20.
		/// </summary>
		public static PDFPantoneColor PANTONE3015	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.30f,0,0.20f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3015 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.17, 0, 0.51.
		/// </summary>
		public static PDFPantoneColor PANTONE3025	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.17f,0,0.51f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3025 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.05, 0.72. With zero C0 and exponent 1, a tint of 0.5 gives 0.5, 0, 0.025,
		/// 0.36.
		/// </summary>
		public static PDFPantoneColor PANTONE3035	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.05f,0.72f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3035 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.30, 0, 0.08, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE304	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.30f,0,0.08f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 304 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.51, 0, 0.09, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE305		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.51f,0,0.09f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 305 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.75, 0, 0.07, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE306		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.75f,0,0.07f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 306 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.16, 0, 0.27. Here the second value is nonzero again, not the third.
		/// </summary>
		public static PDFPantoneColor PANTONE307		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.16f,0,0.27f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 307 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0.05, 0, 0.47.
		/// </summary>
		public static PDFPantoneColor PANTONE308		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0.05f,0,0.47f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 308 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Shares the fourth value 0.72 with 3035 but has 0.09 as its third value instead of 0.05.
		/// </summary>
		public static PDFPantoneColor PANTONE309		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.09f,0.72f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 309 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.43, 0, 0.10, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE310	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.43f,0,0.10f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 310 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.63, 0, 0.12, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE311		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.63f,0,0.12f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 311 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.96, 0, 0.11, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE312		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.96f,0,0.11f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 312 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.08, 0.13.
		/// </summary>
		public static PDFPantoneColor PANTONE313		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.08f,0.13f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 313 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.09, 0.30.
		/// </summary>
		public static PDFPantoneColor PANTONE314		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.09f,0.30f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 314 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.12, 0.43.
		/// </summary>
		public static PDFPantoneColor PANTONE315		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.12f,0.43f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 315 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.27, 0.68, with the second-largest third value in this region.
		/// </summary>
		public static PDFPantoneColor PANTONE316		 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.27f,0.68f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 316 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Shares the first value 0.43 with 310 but has 0.12 as its third value instead of 0.10.
		/// </summary>
		public static PDFPantoneColor PANTONE3105	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.43f,0,0.12f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3105 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Shares the first value 0.63 with 311 but has 0.18 as its third value instead of 0.12.
		/// </summary>
		public static PDFPantoneColor PANTONE3115	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.63f,0,0.18f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3115 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 0.83, 0, 0.21, 0.
		/// </summary>
		public static PDFPantoneColor PANTONE3125	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {0.83f,0,0.21f,0};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3125 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.16, 0.09.
		/// </summary>
		public static PDFPantoneColor PANTONE3135	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.16f,0.09f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3135 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.19, 0.23.
		/// </summary>
		public static PDFPantoneColor PANTONE3145	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.19f,0.23f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3145 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// C1 is 1, 0, 0.24, 0.38.
		/// </summary>
		public static PDFPantoneColor PANTONE3155	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.24f,0.38f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3155 C", TintTransform = fn2 });
		}}

		/// <summary>
		/// Its third value, 0.28, is the largest in this region. C1 is 1, 0, 0.28, 0.65.
		/// </summary>
		public static PDFPantoneColor PANTONE3165	 {get {
			PDFType2Function fn2 = new PDFType2Function(true);
			fn2.C1 = new double[] {1,0,0.28f,0.65f};
            return new PDFPantoneColor(new PDFSeparationColorSpace { Colorant = "PANTONE 3165 C", TintTransform = fn2 });
        }}
		#endregion
	}
}
