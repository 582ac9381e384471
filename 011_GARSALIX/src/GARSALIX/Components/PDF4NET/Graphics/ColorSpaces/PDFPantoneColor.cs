/*
 * Supplies ready-made spot colors: each static property below returns a new color object built on
 * a new PDFSeparationColorSpace that carries a fixed colorant string and a PDFType2Function tint
 * transform with four C1 values. FromName turns a colorant string back into one of these colors,
 * first through a short switch and then by reflecting over the public static properties, reading
 * each one and comparing the colorant it wrote. Nothing is cached or shared between calls. Every
 * property read and every lookup constructs fresh objects, so a caller may alter what it gets
 * without touching later results.
 */
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    public partial class PDFPantoneColor : PDFSeparationColor
    {
        /// <summary>
        /// Protected, so outside code gets instances only through the static properties, FromName
        /// or a derived type. The separation color space goes straight to the base constructor.
        /// FromName later reads it back through ColorSpace and casts it to PDFSeparationColorSpace,
        /// which holds because every getter here passes that type.
        /// </summary>
        protected PDFPantoneColor(PDFSeparationColorSpace separation) : base(separation) { }
        /// <summary>
        /// Returns a new color whose colorant string equals pantoneName exactly, or null when none
        /// does. Matching is ordinal and case-sensitive, so the name must repeat a colorant with
        /// its spacing, capitals and trailing C exactly as the WarmRed getter writes it. Each call
        /// builds fresh objects, so two lookups of the same name return two distinct instances.
        /// </summary>
        public static PDFPantoneColor FromName(string pantoneName)
        {
            // Only the two yellow names are listed here. Every other property in this class is
            // found below by reading it and comparing the colorant name it writes. A new case must
            // use the colorant string of its property character for character, or the lookup and
            // the property will disagree.
            switch (pantoneName)
            {
                case "PANTONE Yellow C":
                    return Yellow;
                case "PANTONE Yellow 012 C":
                    return Yellow012;
            }
            // Public | Static without FlattenHierarchy yields only the static properties declared
            // on this class, so inherited statics of PDFSeparationColor are not searched.
            // Reflection does not guarantee the order of the returned properties, so if two
            // properties ever shared a colorant string, which of them is returned could vary.
            foreach (System.Reflection.PropertyInfo property in typeof(PDFPantoneColor).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                // GetValue runs the getter with no target because the property is static, so each
                // pass allocates a new color and color space. A name that matches nothing
                // therefore constructs every property once. The cast requires every public static
                // property of this class to return this type; a property of any other type would
                // make the cast throw.
                PDFPantoneColor color = (PDFPantoneColor)property.GetValue(null, null);
                // Compares against the colorant the getter wrote, not the property name. Red032 is
                // therefore found by its colorant text, and passing the identifier "Red032" finds
                // nothing.
                if (((PDFSeparationColorSpace)color.ColorSpace).Colorant == pantoneName)
                    return color;
            }
            // Reached when nothing matched. This includes a null name, which hits no switch case
            // and equals none of the colorants set below.
            return null;
        }

        /// <summary>
        /// Every getter follows the same pattern: a new separation color space named by its
        /// colorant, whose tint transform is a Type 2 function holding four C1 values. Under the
        /// Type 2 rule, output = C0 + t^N × (C1 − C0), so C1 gives the four outputs at full tint t
        /// = 1. Here those outputs are 0, just under 0.01, 1 and 0.
        /// </summary>
        public static PDFPantoneColor Yellow
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Yellow C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.009999999776482582, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// Differs from Yellow only in its colorant text and its second C1 value, about 0.04
        /// against about 0.01. FromName reaches it through the switch rather than through
        /// reflection.
        /// </summary>
        public static PDFPantoneColor Yellow012
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Yellow 012 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.03999999910593033, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// Keep the long C1 literals digit for digit. Retyping 0.5299999713897705 as 0.53 stores a
        /// different double, and that changes the value the tint function holds.
        /// </summary>
        public static PDFPantoneColor Orange021
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Orange 021 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.5299999713897705, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// At full tint its function outputs 0, 0.75, about 0.9 and 0, by the Type 2 rule given at
        /// Yellow.
        /// </summary>
        public static PDFPantoneColor WarmRed
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Warm Red C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.75, 0.8999999761581421, 0.0 } } }); }
        }

        /// <summary>
        /// C1 is a new array on every read, so editing it on one returned color never leaks into
        /// another read of this property.
        /// </summary>
        public static PDFPantoneColor Red032
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Red 032 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.8999999761581421, 0.8600000143051147, 0.0 } } }); }
        }

        /// <summary>
        /// All four C1 slots are used here: 0, 1, about 0.15 and about 0.04, so even the last
        /// output is non-zero at full tint.
        /// </summary>
        public static PDFPantoneColor RubineRed
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Rubine Red C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 1.0, 0.15000000596046448, 0.03999999910593033 } } }); }
        }

        /// <summary>
        /// Unlike the reds above, the first C1 value is non-zero, about 0.03, and the third is
        /// zero.
        /// </summary>
        public static PDFPantoneColor RhodamineRed
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Rhodamine Red C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.029999999329447746, 0.8899999856948853, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// Shares the zero third and fourth slots of RhodamineRed but raises the first value to
        /// about 0.38.
        /// </summary>
        public static PDFPantoneColor Purple
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Purple C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.3799999952316284, 0.8799999952316284, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// Both leading C1 values are close to or at 1, about 0.98 and 1.0, with the last two at
        /// zero.
        /// </summary>
        public static PDFPantoneColor Violet
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Violet C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.9800000190734863, 1.0, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// The fourth slot is non-zero, about 0.05, alongside 1 and about 0.88 in the first two.
        /// </summary>
        public static PDFPantoneColor Blue072
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Blue 072 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 1.0, 0.8799999952316284, 0.0, 0.05000000074505806 } } }); }
        }

        /// <summary>
        /// Same layout as Blue072 with smaller second and fourth values, about 0.73 and about 0.02.
        /// </summary>
        public static PDFPantoneColor ReflexBlue
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Reflex Blue C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 1.0, 0.7300000190734863, 0.0, 0.019999999552965164 } } }); }
        }

        /// <summary>
        /// The second and fourth values are the same literal, about 0.1 each, with the first slot
        /// at 1.
        /// </summary>
        public static PDFPantoneColor ProcessBlue
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Process Blue C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 1.0, 0.10000000149011612, 0.0, 0.10000000149011612 } } }); }
        }

        /// <summary>
        /// The first slot is at 1 and the third at about 0.59; the second and fourth stay zero.
        /// </summary>
        public static PDFPantoneColor Green
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Green C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 1.0, 0.0, 0.5899999737739563, 0.0 } } }); }
        }

        /// <summary>
        /// The fourth slot dominates at about 0.98, with about 0.13 and about 0.49 in the second
        /// and third.
        /// </summary>
        public static PDFPantoneColor Black
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Black C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.12999999523162842, 0.49000000953674316, 0.9800000190734863 } } }); }
        }

        /// <summary>
        /// This and the next three getters each put a single 1.0 in one slot and zero elsewhere:
        /// the third slot here, then the second, the first and the fourth.
        /// </summary>
        public static PDFPantoneColor ProcessYellow
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Process Yellow C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.0, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// The single full value sits in the second slot.
        /// </summary>
        public static PDFPantoneColor ProcessMagenta
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Process Magenta C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 1.0, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// The single full value sits in the first slot.
        /// </summary>
        public static PDFPantoneColor ProcessCyan
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Process Cyan C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 1.0, 0.0, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// The single full value sits in the fourth slot.
        /// </summary>
        public static PDFPantoneColor ProcessBlack
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Process Black C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.0, 0.0, 1.0 } } }); }
        }

        /// <summary>
        /// Close to ProcessYellow but not equal: the third value is about 0.98 instead of 1, and
        /// the second is about 0.01 instead of 0. FromName keeps them apart by colorant text alone.
        /// </summary>
        public static PDFPantoneColor HexachromeYellow
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Yellow C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.009999999776482582, 0.9800000190734863, 0.0 } } }); }
        }

        /// <summary>
        /// Near Orange021, with its second value about 0.52 against about 0.53.
        /// </summary>
        public static PDFPantoneColor HexachromeOrange
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Orange C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.5199999809265137, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// Only the second slot is set, at about 0.97 rather than the 1.0 of ProcessMagenta.
        /// </summary>
        public static PDFPantoneColor HexachromeMagenta
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Magenta C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.9700000286102295, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// Only the first slot is set, at about 0.98 rather than the 1.0 of ProcessCyan.
        /// </summary>
        public static PDFPantoneColor HexachromeCyan
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Cyan C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.9800000190734863, 0.0, 0.0, 0.0 } } }); }
        }

        /// <summary>
        /// The first and third slots are set, about 0.93 and 1.0.
        /// </summary>
        public static PDFPantoneColor HexachromeGreen
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Green C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.9300000071525574, 0.0, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// Unlike ProcessBlack, the first three slots each hold about 0.01 next to the full fourth
        /// value, so at full tint no output is exactly zero.
        /// </summary>
        public static PDFPantoneColor HexachromeBlack
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE Hexachrome Black C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.009999999776482582, 0.009999999776482582, 0.009999999776482582, 1.0 } } }); }
        }

        /// <summary>
        /// The numbered getters from here on use the same construction. Only the third slot is set,
        /// at about 0.51.
        /// </summary>
        public static PDFPantoneColor PANTONE100
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 100 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.0, 0.5099999904632568, 0.0 } } }); }
        }

        /// <summary>
        /// Only the third slot is set, at about 0.79.
        /// </summary>
        public static PDFPantoneColor PANTONE101
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 101 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.0, 0.7900000214576721, 0.0 } } }); }
        }

        /// <summary>
        /// Only the third slot is set, at about 0.95.
        /// </summary>
        public static PDFPantoneColor PANTONE102
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 102 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.0, 0.949999988079071, 0.0 } } }); }
        }

        /// <summary>
        /// This and the next two getters share 0, about 0.03 and 1 in the first three slots and
        /// differ only in the fourth: about 0.18, 0.3 and 0.5.
        /// </summary>
        public static PDFPantoneColor PANTONE103
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 103 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.029999999329447746, 1.0, 0.18000000715255737 } } }); }
        }

        /// <summary>
        /// Fourth value about 0.3; the other three match the getter above.
        /// </summary>
        public static PDFPantoneColor PANTONE104
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 104 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.029999999329447746, 1.0, 0.30000001192092896 } } }); }
        }

        /// <summary>
        /// Fourth value exactly 0.5; the other three match the two getters above.
        /// </summary>
        public static PDFPantoneColor PANTONE105
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 105 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.029999999329447746, 1.0, 0.5 } } }); }
        }

        public static PDFPantoneColor PANTONE106
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 106 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.019999999552965164, 0.6899999976158142, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE107
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 107 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.03999999910593033, 0.7900000214576721, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE108
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 108 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.05999999865889549, 0.949999988079071, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE109
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 109 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.10000000149011612, 1.0, 0.0 } } }); }
        }

        /// <summary>
        /// The fourth slot turns non-zero here, about 0.07, next to a full third value.
        /// </summary>
        public static PDFPantoneColor PANTONE110
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 110 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.11999999731779099, 1.0, 0.07000000029802322 } } }); }
        }

        public static PDFPantoneColor PANTONE111
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 111 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.10999999940395355, 1.0, 0.27000001072883606 } } }); }
        }

        public static PDFPantoneColor PANTONE112
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 112 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.10000000149011612, 1.0, 0.3799999952316284 } } }); }
        }

        public static PDFPantoneColor PANTONE113
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 113 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.07000000029802322, 0.6600000262260437, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE114
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 114 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.07999999821186066, 0.7300000190734863, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE115
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 115 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.09000000357627869, 0.800000011920929, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE116
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 116 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.1599999964237213, 1.0, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE117
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 117 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.18000000715255737, 1.0, 0.15000000596046448 } } }); }
        }

        public static PDFPantoneColor PANTONE118
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 118 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.18000000715255737, 1.0, 0.27000001072883606 } } }); }
        }

        public static PDFPantoneColor PANTONE119
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 119 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.11999999731779099, 1.0, 0.49000000953674316 } } }); }
        }

        public static PDFPantoneColor PANTONE120
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 120 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.09000000357627869, 0.5799999833106995, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE121
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 121 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.10999999940395355, 0.6899999976158142, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE122
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 122 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.17000000178813934, 0.800000011920929, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE123
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 123 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.23999999463558197, 0.9399999976158142, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE124
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 124 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.2800000011920929, 1.0, 0.05999999865889549 } } }); }
        }

        /// <summary>
        /// The second and fourth values are the same literal, about 0.26 each.
        /// </summary>
        public static PDFPantoneColor PANTONE125
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 125 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.25999999046325684, 1.0, 0.25999999046325684 } } }); }
        }

        public static PDFPantoneColor PANTONE126
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 126 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.25, 1.0, 0.3700000047683716 } } }); }
        }

        /// <summary>
        /// The properties are declared in this order, but FromName does not rely on declaration
        /// order when it scans them.
        /// </summary>
        public static PDFPantoneColor PANTONE1205
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1205 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.05000000074505806, 0.3100000023841858, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE1215
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1215 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.09000000357627869, 0.44999998807907104, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE1225
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1225 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.17000000178813934, 0.6200000047683716, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE1235
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1235 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.28999999165534973, 0.9100000262260437, 0.0 } } }); }
        }

        /// <summary>
        /// This and the next two getters keep a full third value and a second value near 0.28,
        /// while the fourth rises from about 0.18 to about 0.34 and then about 0.51.
        /// </summary>
        public static PDFPantoneColor PANTONE1245
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1245 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.2800000011920929, 1.0, 0.18000000715255737 } } }); }
        }

        public static PDFPantoneColor PANTONE1255
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1255 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.27000001072883606, 1.0, 0.3400000035762787 } } }); }
        }

        public static PDFPantoneColor PANTONE1265
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 1265 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.27000001072883606, 1.0, 0.5099999904632568 } } }); }
        }

        public static PDFPantoneColor PANTONE127
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 127 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.07000000029802322, 0.5, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE128
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 128 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.10999999940395355, 0.6499999761581421, 0.0 } } }); }
        }

        public static PDFPantoneColor PANTONE129
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 129 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.1599999964237213, 0.7699999809265137, 0.0 } } }); }
        }

        /// <summary>
        /// The last getter here: about 0.3 in the second slot and a full third value. Any property
        /// added after it is also scanned by FromName and must return this type.
        /// </summary>
        public static PDFPantoneColor PANTONE130
        {
            get { return new PDFPantoneColor(new PDFSeparationColorSpace() { Colorant = "PANTONE 130 C", TintTransform = new PDFType2Function(true) { C1 = new double[] { 0.0, 0.30000001192092896, 1.0, 0.0 } } }); }
        }
    }
}
