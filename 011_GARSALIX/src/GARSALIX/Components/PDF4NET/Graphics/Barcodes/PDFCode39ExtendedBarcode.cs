/*
 * Turns 7-bit text into a string made only of digits, uppercase letters, space and the prefix
 * characters $, %, / and +. Initialize runs the base setup, then widens the accepted characters to
 * all 128 codes from 0x00 to 0x7F and fills a lookup table that maps each of those codes to one or
 * two replacement characters. GetDataToEncode walks the input and appends each character's
 * replacement in order. The table is shared state that Initialize must fill before any data is
 * encoded.
 */
using System.Collections;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Code 39 extended (full ASCII) barcode.
	/// </summary>
	public class PDFCode39ExtendedBarcode : PDFCode39Barcode
	{
        /// <summary>
        /// Maps each char key, boxed by the Hashtable, to a char[] of one or two output characters.
        /// It is filled only in Initialize, so it stays null until that method has run.
        /// </summary>
        private Hashtable extendedSymbols;

		public PDFCode39ExtendedBarcode()
		{			
		}

        /// <summary>
        /// Hands the data and the top-left position straight to the Code 39 base constructor and
        /// does no extra setup here.
        /// </summary>
        public PDFCode39ExtendedBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Places the barcode at (0, 0).
        /// </summary>
        public PDFCode39ExtendedBarcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// Builds the full 7-bit character set and the substitution table. GetDataToEncode reads
        /// that table, so this method has to run before any data is encoded.
        /// </summary>
        protected override void Initialize()
        {
            // Base setup runs first, so the allowedSymbols assignment below is the value left in
            // place when this method returns.
            base.Initialize();

            // Lists every code from 0x00 to 0x7F exactly once, in ascending order: the control
            // codes first, then space through DEL.
            allowedSymbols = "\x00\x01\x02\x03\x04\x05\x06\x07\x08\x09\x0A\x0B\x0C\x0D\x0E\x0F\x10\x11\x12\x13\x14" +
            "\x15\x16\x17\x18\x19\x1A\x1B\x1C\x1D\x1E\x1F !\"#$%&'()*+,-./" +
            "0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
            "[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x7F";

            // A new table is created on each call, so running Initialize again replaces the
            // earlier entries instead of adding to them.
            extendedSymbols = new Hashtable();
            // Control codes 0x01 to 0x1A become '$' plus the letters A to Z in order, so 0x01
            // gives "$A" and 0x0A gives "$J". Code 0x00 and codes 0x1B to 0x1F use '%' prefixes
            // instead.
            extendedSymbols['\x00'] = new char[] { '%', 'U' };
            extendedSymbols['\x01'] = new char[] { '$', 'A' };
            extendedSymbols['\x02'] = new char[] { '$', 'B' };
            extendedSymbols['\x03'] = new char[] { '$', 'C' };
            extendedSymbols['\x04'] = new char[] { '$', 'D' };
            extendedSymbols['\x05'] = new char[] { '$', 'E' };
            extendedSymbols['\x06'] = new char[] { '$', 'F' };
            extendedSymbols['\x07'] = new char[] { '$', 'G' };
            extendedSymbols['\x08'] = new char[] { '$', 'H' };
            extendedSymbols['\x09'] = new char[] { '$', 'I' };
            extendedSymbols['\x0A'] = new char[] { '$', 'J' };
            extendedSymbols['\x0B'] = new char[] { '$', 'K' };
            extendedSymbols['\x0C'] = new char[] { '$', 'L' };
            extendedSymbols['\x0D'] = new char[] { '$', 'M' };
            extendedSymbols['\x0E'] = new char[] { '$', 'N' };
            extendedSymbols['\x0F'] = new char[] { '$', 'O' };
            extendedSymbols['\x10'] = new char[] { '$', 'P' };
            extendedSymbols['\x11'] = new char[] { '$', 'Q' };
            extendedSymbols['\x12'] = new char[] { '$', 'R' };
            extendedSymbols['\x13'] = new char[] { '$', 'S' };
            extendedSymbols['\x14'] = new char[] { '$', 'T' };
            extendedSymbols['\x15'] = new char[] { '$', 'U' };
            extendedSymbols['\x16'] = new char[] { '$', 'V' };
            extendedSymbols['\x17'] = new char[] { '$', 'W' };
            extendedSymbols['\x18'] = new char[] { '$', 'X' };
            extendedSymbols['\x19'] = new char[] { '$', 'Y' };
            extendedSymbols['\x1A'] = new char[] { '$', 'Z' };
            extendedSymbols['\x1B'] = new char[] { '%', 'A' };
            extendedSymbols['\x1C'] = new char[] { '%', 'B' };
            extendedSymbols['\x1D'] = new char[] { '%', 'C' };
            extendedSymbols['\x1E'] = new char[] { '%', 'D' };
            extendedSymbols['\x1F'] = new char[] { '%', 'E' };
            // Space, digits and uppercase letters map to one-element arrays of themselves, so they
            // pass through unchanged.
            extendedSymbols[' '] = new char[] { ' ' };
            // Punctuation from '!' to '/' takes the '/' prefix with the letters A to O. The ':'
            // entry further down also uses this prefix, as "/Z".
            extendedSymbols['!'] = new char[] { '/', 'A' };
            extendedSymbols['"'] = new char[] { '/', 'B' };
            extendedSymbols['#'] = new char[] { '/', 'C' };
            extendedSymbols['$'] = new char[] { '/', 'D' };
            extendedSymbols['%'] = new char[] { '/', 'E' };
            extendedSymbols['&'] = new char[] { '/', 'F' };
            extendedSymbols['\''] = new char[] { '/', 'G' };
            extendedSymbols['('] = new char[] { '/', 'H' };
            extendedSymbols[')'] = new char[] { '/', 'I' };
            extendedSymbols['*'] = new char[] { '/', 'J' };
            extendedSymbols['+'] = new char[] { '/', 'K' };
            extendedSymbols[','] = new char[] { '/', 'L' };
            extendedSymbols['-'] = new char[] { '/', 'M' };
            extendedSymbols['.'] = new char[] { '/', 'N' };
            extendedSymbols['/'] = new char[] { '/', 'O' };
            extendedSymbols['0'] = new char[] { '0' };
            extendedSymbols['1'] = new char[] { '1' };
            extendedSymbols['2'] = new char[] { '2' };
            extendedSymbols['3'] = new char[] { '3' };
            extendedSymbols['4'] = new char[] { '4' };
            extendedSymbols['5'] = new char[] { '5' };
            extendedSymbols['6'] = new char[] { '6' };
            extendedSymbols['7'] = new char[] { '7' };
            extendedSymbols['8'] = new char[] { '8' };
            extendedSymbols['9'] = new char[] { '9' };
            extendedSymbols[':'] = new char[] { '/', 'Z' };
            // The remaining punctuation and DEL use the '%' prefix, so ';' gives "%F", '@' gives
            // "%V" and DEL gives "%T".
            extendedSymbols[';'] = new char[] { '%', 'F' };
            extendedSymbols['<'] = new char[] { '%', 'G' };
            extendedSymbols['='] = new char[] { '%', 'H' };
            extendedSymbols['>'] = new char[] { '%', 'I' };
            extendedSymbols['?'] = new char[] { '%', 'J' };
            extendedSymbols['@'] = new char[] { '%', 'V' };
            extendedSymbols['A'] = new char[] { 'A' };
            extendedSymbols['B'] = new char[] { 'B' };
            extendedSymbols['C'] = new char[] { 'C' };
            extendedSymbols['D'] = new char[] { 'D' };
            extendedSymbols['E'] = new char[] { 'E' };
            extendedSymbols['F'] = new char[] { 'F' };
            extendedSymbols['G'] = new char[] { 'G' };
            extendedSymbols['H'] = new char[] { 'H' };
            extendedSymbols['I'] = new char[] { 'I' };
            extendedSymbols['J'] = new char[] { 'J' };
            extendedSymbols['K'] = new char[] { 'K' };
            extendedSymbols['L'] = new char[] { 'L' };
            extendedSymbols['M'] = new char[] { 'M' };
            extendedSymbols['N'] = new char[] { 'N' };
            extendedSymbols['O'] = new char[] { 'O' };
            extendedSymbols['P'] = new char[] { 'P' };
            extendedSymbols['Q'] = new char[] { 'Q' };
            extendedSymbols['R'] = new char[] { 'R' };
            extendedSymbols['S'] = new char[] { 'S' };
            extendedSymbols['T'] = new char[] { 'T' };
            extendedSymbols['U'] = new char[] { 'U' };
            extendedSymbols['V'] = new char[] { 'V' };
            extendedSymbols['W'] = new char[] { 'W' };
            extendedSymbols['X'] = new char[] { 'X' };
            extendedSymbols['Y'] = new char[] { 'Y' };
            extendedSymbols['Z'] = new char[] { 'Z' };
            extendedSymbols['['] = new char[] { '%', 'K' };
            extendedSymbols['\\'] = new char[] { '%', 'L' };
            extendedSymbols[']'] = new char[] { '%', 'M' };
            extendedSymbols['^'] = new char[] { '%', 'N' };
            extendedSymbols['_'] = new char[] { '%', 'O' };
            extendedSymbols['`'] = new char[] { '%', 'W' };
            // Lowercase letters become '+' followed by the matching uppercase letter, so 'q' gives
            // "+Q".
            extendedSymbols['a'] = new char[] { '+', 'A' };
            extendedSymbols['b'] = new char[] { '+', 'B' };
            extendedSymbols['c'] = new char[] { '+', 'C' };
            extendedSymbols['d'] = new char[] { '+', 'D' };
            extendedSymbols['e'] = new char[] { '+', 'E' };
            extendedSymbols['f'] = new char[] { '+', 'F' };
            extendedSymbols['g'] = new char[] { '+', 'G' };
            extendedSymbols['h'] = new char[] { '+', 'H' };
            extendedSymbols['i'] = new char[] { '+', 'I' };
            extendedSymbols['j'] = new char[] { '+', 'J' };
            extendedSymbols['k'] = new char[] { '+', 'K' };
            extendedSymbols['l'] = new char[] { '+', 'L' };
            extendedSymbols['m'] = new char[] { '+', 'M' };
            extendedSymbols['n'] = new char[] { '+', 'N' };
            extendedSymbols['o'] = new char[] { '+', 'O' };
            extendedSymbols['p'] = new char[] { '+', 'P' };
            extendedSymbols['q'] = new char[] { '+', 'Q' };
            extendedSymbols['r'] = new char[] { '+', 'R' };
            extendedSymbols['s'] = new char[] { '+', 'S' };
            extendedSymbols['t'] = new char[] { '+', 'T' };
            extendedSymbols['u'] = new char[] { '+', 'U' };
            extendedSymbols['v'] = new char[] { '+', 'V' };
            extendedSymbols['w'] = new char[] { '+', 'W' };
            extendedSymbols['x'] = new char[] { '+', 'X' };
            extendedSymbols['y'] = new char[] { '+', 'Y' };
            extendedSymbols['z'] = new char[] { '+', 'Z' };
            extendedSymbols['{'] = new char[] { '%', 'P' };
            extendedSymbols['|'] = new char[] { '%', 'Q' };
            extendedSymbols['}'] = new char[] { '%', 'R' };
            extendedSymbols['~'] = new char[] { '%', 'S' };
            extendedSymbols['\x7F'] = new char[] { '%', 'T' };
        }

        /// <summary>
        /// Replaces each input character with its table entry, so the result can be up to twice as
        /// long as the input. For example, "a1" becomes "+A1", three characters.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder sb = new StringBuilder();

            // A null originalData throws when Length is read. An empty string yields an empty
            // result.
            for (int i = 0; i < originalData.Length; i++)
            {
                // Hashtable returns null for a missing key, so any character above 0x7F comes back
                // as null here.
                char[] newS = (char[]) extendedSymbols[originalData[i]];

                // Characters that have no entry are skipped silently, so they drop out of the
                // encoded output without raising an error.
                if (newS != null)
                    for (int j = 0; j < newS.Length; j++)
                    {
                        // Replacement characters are appended in array order, which keeps each
                        // prefix ahead of its letter.
                        sb.Append(newS[j]);
                    }
            }
            
            return sb.ToString();
        }
    }
}
