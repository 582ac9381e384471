/*
 * Turns a digit string into barcode symbols by packing each pair of decimal digits into one
 * character whose code equals the pair's numeric value, so "42" becomes (char)42, and computes one
 * check symbol over the same pairs. Initialize must run before encoding: it calls the base setup,
 * then installs this class's start symbol, its allowed characters and a table mapping each
 * character to a check value and a run of bar and space widths. GetDataToEncode and
 * GetCheckSumSymbols pad and pair the data in the same way, so both see identical symbols. An odd
 * digit count gets a '0' inserted after any leading 'ð' characters, and each 'ð' stays a single
 * symbol between pairs.
 */
using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    using System;
    using System.Text;

	/// <summary>
	/// Overrides only setup, checksum calculation and data conversion; everything else is inherited
	/// from PDFCode128Barcode.
	/// </summary>
	public class PDFCode128CBarcode : PDFCode128Barcode
    {
        /// <summary>
        /// Equal to two keys of the table built in Initialize: 'ú' carries check value 0x65 (101)
        /// and 'û' carries value 100.
        /// </summary>
        internal const char CodeASymbol = 'ú';
        internal const char CodeBSymbol = 'û';

        #region constructors

        public PDFCode128CBarcode()
        {
        }

        public PDFCode128CBarcode(string data, double left, double top) : base(data, left, top)
        {
        }

        public PDFCode128CBarcode(string data) : this(data, 0d, 0d)
        {
        }

        #endregion

        /// <summary>
        /// Calling base.Initialize first lets the assignments below replace whatever it set for the
        /// start symbol, the allowed characters and any matching table keys.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.startSymbol = char.Parse("þ");
            // Only the ten digits and 'ð' are allowed; digits are consumed in pairs, while each
            // 'ð' is encoded on its own.
            allowedSymbols = "0123456789ð";

            // Keys '\0' through 'c' are the 100 characters with codes 0 to 99, one for each digit
            // pair, and each entry's check value equals its code, so the pair "07" maps to '\a'
            // with check value 7.
            this.barcodeSymbols['\0'] = new PDFBarcodeSymbol('\0', 0, new Byte[] { 2, 1, 2, 2, 2, 2 });
            this.barcodeSymbols['\x0001'] = new PDFBarcodeSymbol('\x0001', 1, new Byte[] { 2, 2, 2, 1, 2, 2 });
            this.barcodeSymbols['\x0002'] = new PDFBarcodeSymbol('\x0002', 2, new Byte[] { 2, 2, 2, 2, 2, 1 });
            this.barcodeSymbols['\x0003'] = new PDFBarcodeSymbol('\x0003', 3, new Byte[] { 1, 2, 1, 2, 2, 3 });
            this.barcodeSymbols['\x0004'] = new PDFBarcodeSymbol('\x0004', 4, new Byte[] { 1, 2, 1, 3, 2, 2 });
            this.barcodeSymbols['\x0005'] = new PDFBarcodeSymbol('\x0005', 5, new Byte[] { 1, 3, 1, 2, 2, 2 });
            this.barcodeSymbols['\x0006'] = new PDFBarcodeSymbol('\x0006', 6, new Byte[] { 1, 2, 2, 2, 1, 3 });
            this.barcodeSymbols['\a'] = new PDFBarcodeSymbol('\a', 7, new Byte[] { 1, 2, 2, 3, 1, 2 });
            this.barcodeSymbols['\b'] = new PDFBarcodeSymbol('\b', 8, new Byte[] { 1, 3, 2, 2, 1, 2 });
            this.barcodeSymbols['\t'] = new PDFBarcodeSymbol('\t', 9, new Byte[] { 2, 2, 1, 2, 1, 3 });
            this.barcodeSymbols['\n'] = new PDFBarcodeSymbol('\n', 10, new Byte[] { 2, 2, 1, 3, 1, 2 });
            this.barcodeSymbols['\v'] = new PDFBarcodeSymbol('\v', 11, new Byte[] { 2, 3, 1, 2, 1, 2 });
            this.barcodeSymbols['\f'] = new PDFBarcodeSymbol('\f', 12, new Byte[] { 1, 1, 2, 2, 3, 2 });
            this.barcodeSymbols['\r'] = new PDFBarcodeSymbol('\r', 13, new Byte[] { 1, 2, 2, 1, 3, 2 });
            this.barcodeSymbols['\x000e'] = new PDFBarcodeSymbol('\x000e', 14, new Byte[] { 1, 2, 2, 2, 3, 1 });
            this.barcodeSymbols['\x000f'] = new PDFBarcodeSymbol('\x000f', 15, new Byte[] { 1, 1, 3, 2, 2, 2 });
            this.barcodeSymbols['\x0010'] = new PDFBarcodeSymbol('\x0010', 0x10, new Byte[] { 1, 2, 3, 1, 2, 2 });
            this.barcodeSymbols['\x0011'] = new PDFBarcodeSymbol('\x0011', 0x11, new Byte[] { 1, 2, 3, 2, 2, 1 });
            this.barcodeSymbols['\x0012'] = new PDFBarcodeSymbol('\x0012', 0x12, new Byte[] { 2, 2, 3, 2, 1, 1 });
            this.barcodeSymbols['\x0013'] = new PDFBarcodeSymbol('\x0013', 0x13, new Byte[] { 2, 2, 1, 1, 3, 2 });
            this.barcodeSymbols['\x0014'] = new PDFBarcodeSymbol('\x0014', 20, new Byte[] { 2, 2, 1, 2, 3, 1 });
            this.barcodeSymbols['\x0015'] = new PDFBarcodeSymbol('\x0015', 0x15, new Byte[] { 2, 1, 3, 2, 1, 2 });
            this.barcodeSymbols['\x0016'] = new PDFBarcodeSymbol('\x0016', 0x16, new Byte[] { 2, 2, 3, 1, 1, 2 });
            this.barcodeSymbols['\x0017'] = new PDFBarcodeSymbol('\x0017', 0x17, new Byte[] { 3, 1, 2, 1, 3, 1 });
            this.barcodeSymbols['\x0018'] = new PDFBarcodeSymbol('\x0018', 0x18, new Byte[] { 3, 1, 1, 2, 2, 2 });
            this.barcodeSymbols['\x0019'] = new PDFBarcodeSymbol('\x0019', 0x19, new Byte[] { 3, 2, 1, 1, 2, 2 });
            this.barcodeSymbols['\x001a'] = new PDFBarcodeSymbol('\x001a', 0x1a, new Byte[] { 3, 2, 1, 2, 2, 1 });
            this.barcodeSymbols['\x001b'] = new PDFBarcodeSymbol('\x001b', 0x1b, new Byte[] { 3, 1, 2, 2, 1, 2 });
            this.barcodeSymbols['\x001c'] = new PDFBarcodeSymbol('\x001c', 0x1c, new Byte[] { 3, 2, 2, 1, 1, 2 });
            this.barcodeSymbols['\x001d'] = new PDFBarcodeSymbol('\x001d', 0x1d, new Byte[] { 3, 2, 2, 2, 1, 1 });
            this.barcodeSymbols['\x001e'] = new PDFBarcodeSymbol('\x001e', 30, new Byte[] { 2, 1, 2, 1, 2, 3 });
            this.barcodeSymbols['\x001f'] = new PDFBarcodeSymbol('\x001f', 0x1f, new Byte[] { 2, 1, 2, 3, 2, 1 });
            this.barcodeSymbols[' '] = new PDFBarcodeSymbol(' ', 0x20, new Byte[] { 2, 3, 2, 1, 2, 1 });
            this.barcodeSymbols['!'] = new PDFBarcodeSymbol('!', 0x21, new Byte[] { 1, 1, 1, 3, 2, 3 });
            this.barcodeSymbols['"'] = new PDFBarcodeSymbol('"', 0x22, new Byte[] { 1, 3, 1, 1, 2, 3 });
            this.barcodeSymbols['#'] = new PDFBarcodeSymbol('#', 0x23, new Byte[] { 1, 3, 1, 3, 2, 1 });
            this.barcodeSymbols['$'] = new PDFBarcodeSymbol('$', 0x24, new Byte[] { 1, 1, 2, 3, 1, 3 });
            this.barcodeSymbols['%'] = new PDFBarcodeSymbol('%', 0x25, new Byte[] { 1, 3, 2, 1, 1, 3 });
            this.barcodeSymbols['&'] = new PDFBarcodeSymbol('&', 0x26, new Byte[] { 1, 3, 2, 3, 1, 1 });
            this.barcodeSymbols['\''] = new PDFBarcodeSymbol('\'', 0x27, new Byte[] { 2, 1, 1, 3, 1, 3 });
            this.barcodeSymbols['('] = new PDFBarcodeSymbol('(', 40, new Byte[] { 2, 3, 1, 1, 1, 3 });
            this.barcodeSymbols[')'] = new PDFBarcodeSymbol(')', 0x29, new Byte[] { 2, 3, 1, 3, 1, 1 });
            this.barcodeSymbols['*'] = new PDFBarcodeSymbol('*', 0x2a, new Byte[] { 1, 1, 2, 1, 3, 3 });
            this.barcodeSymbols['+'] = new PDFBarcodeSymbol('+', 0x2b, new Byte[] { 1, 1, 2, 3, 3, 1 });
            this.barcodeSymbols[','] = new PDFBarcodeSymbol(',', 0x2c, new Byte[] { 1, 3, 2, 1, 3, 1 });
            this.barcodeSymbols['-'] = new PDFBarcodeSymbol('-', 0x2d, new Byte[] { 1, 1, 3, 1, 2, 3 });
            this.barcodeSymbols['.'] = new PDFBarcodeSymbol('.', 0x2e, new Byte[] { 1, 1, 3, 3, 2, 1 });
            this.barcodeSymbols['/'] = new PDFBarcodeSymbol('/', 0x2f, new Byte[] { 1, 3, 3, 1, 2, 1 });
            this.barcodeSymbols['0'] = new PDFBarcodeSymbol('0', 0x30, new Byte[] { 3, 1, 3, 1, 2, 1 });
            this.barcodeSymbols['1'] = new PDFBarcodeSymbol('1', 0x31, new Byte[] { 2, 1, 1, 3, 3, 1 });
            this.barcodeSymbols['2'] = new PDFBarcodeSymbol('2', 50, new Byte[] { 2, 3, 1, 1, 3, 1 });
            this.barcodeSymbols['3'] = new PDFBarcodeSymbol('3', 0x33, new Byte[] { 2, 1, 3, 1, 1, 3 });
            this.barcodeSymbols['4'] = new PDFBarcodeSymbol('4', 0x34, new Byte[] { 2, 1, 3, 3, 1, 1 });
            this.barcodeSymbols['5'] = new PDFBarcodeSymbol('5', 0x35, new Byte[] { 2, 1, 3, 1, 3, 1 });
            this.barcodeSymbols['6'] = new PDFBarcodeSymbol('6', 0x36, new Byte[] { 3, 1, 1, 1, 2, 3 });
            this.barcodeSymbols['7'] = new PDFBarcodeSymbol('7', 0x37, new Byte[] { 3, 1, 1, 3, 2, 1 });
            this.barcodeSymbols['8'] = new PDFBarcodeSymbol('8', 0x38, new Byte[] { 3, 3, 1, 1, 2, 1 });
            this.barcodeSymbols['9'] = new PDFBarcodeSymbol('9', 0x39, new Byte[] { 3, 1, 2, 1, 1, 3 });
            this.barcodeSymbols[':'] = new PDFBarcodeSymbol(':', 0x3a, new Byte[] { 3, 1, 2, 3, 1, 1 });
            this.barcodeSymbols[';'] = new PDFBarcodeSymbol(';', 0x3b, new Byte[] { 3, 3, 2, 1, 1, 1 });
            this.barcodeSymbols['<'] = new PDFBarcodeSymbol('<', 60, new Byte[] { 3, 1, 4, 1, 1, 1 });
            this.barcodeSymbols['='] = new PDFBarcodeSymbol('=', 0x3d, new Byte[] { 2, 2, 1, 4, 1, 1 });
            this.barcodeSymbols['>'] = new PDFBarcodeSymbol('>', 0x3e, new Byte[] { 4, 3, 1, 1, 1, 1 });
            this.barcodeSymbols['?'] = new PDFBarcodeSymbol('?', 0x3f, new Byte[] { 1, 1, 1, 2, 2, 4 });
            this.barcodeSymbols['@'] = new PDFBarcodeSymbol('@', 0x40, new Byte[] { 1, 1, 1, 4, 2, 2 });
            this.barcodeSymbols['A'] = new PDFBarcodeSymbol('A', 0x41, new Byte[] { 1, 2, 1, 1, 2, 4 });
            this.barcodeSymbols['B'] = new PDFBarcodeSymbol('B', 0x42, new Byte[] { 1, 2, 1, 4, 2, 1 });
            this.barcodeSymbols['C'] = new PDFBarcodeSymbol('C', 0x43, new Byte[] { 1, 4, 1, 1, 2, 2 });
            this.barcodeSymbols['D'] = new PDFBarcodeSymbol('D', 0x44, new Byte[] { 1, 4, 1, 2, 2, 1 });
            this.barcodeSymbols['E'] = new PDFBarcodeSymbol('E', 0x45, new Byte[] { 1, 1, 2, 2, 1, 4 });
            this.barcodeSymbols['F'] = new PDFBarcodeSymbol('F', 70, new Byte[] { 1, 1, 2, 4, 1, 2 });
            this.barcodeSymbols['G'] = new PDFBarcodeSymbol('G', 0x47, new Byte[] { 1, 2, 2, 1, 1, 4 });
            this.barcodeSymbols['H'] = new PDFBarcodeSymbol('H', 0x48, new Byte[] { 1, 2, 2, 4, 1, 1 });
            this.barcodeSymbols['I'] = new PDFBarcodeSymbol('I', 0x49, new Byte[] { 1, 4, 2, 1, 1, 2 });
            this.barcodeSymbols['J'] = new PDFBarcodeSymbol('J', 0x4a, new Byte[] { 1, 4, 2, 2, 1, 1 });
            this.barcodeSymbols['K'] = new PDFBarcodeSymbol('K', 0x4b, new Byte[] { 2, 4, 1, 2, 1, 1 });
            this.barcodeSymbols['L'] = new PDFBarcodeSymbol('L', 0x4c, new Byte[] { 2, 2, 1, 1, 1, 4 });
            this.barcodeSymbols['M'] = new PDFBarcodeSymbol('M', 0x4d, new Byte[] { 4, 1, 3, 1, 1, 1 });
            this.barcodeSymbols['N'] = new PDFBarcodeSymbol('N', 0x4e, new Byte[] { 2, 4, 1, 1, 1, 2 });
            this.barcodeSymbols['O'] = new PDFBarcodeSymbol('O', 0x4f, new Byte[] { 1, 3, 4, 1, 1, 1 });
            this.barcodeSymbols['P'] = new PDFBarcodeSymbol('P', 80, new Byte[] { 1, 1, 1, 2, 4, 2 });
            this.barcodeSymbols['Q'] = new PDFBarcodeSymbol('Q', 0x51, new Byte[] { 1, 2, 1, 1, 4, 2 });
            this.barcodeSymbols['R'] = new PDFBarcodeSymbol('R', 0x52, new Byte[] { 1, 2, 1, 2, 4, 1 });
            this.barcodeSymbols['S'] = new PDFBarcodeSymbol('S', 0x53, new Byte[] { 1, 1, 4, 2, 1, 2 });
            this.barcodeSymbols['T'] = new PDFBarcodeSymbol('T', 0x54, new Byte[] { 1, 2, 4, 1, 1, 2 });
            this.barcodeSymbols['U'] = new PDFBarcodeSymbol('U', 0x55, new Byte[] { 1, 2, 4, 2, 1, 1 });
            this.barcodeSymbols['V'] = new PDFBarcodeSymbol('V', 0x56, new Byte[] { 4, 1, 1, 2, 1, 2 });
            this.barcodeSymbols['W'] = new PDFBarcodeSymbol('W', 0x57, new Byte[] { 4, 2, 1, 1, 1, 2 });
            this.barcodeSymbols['X'] = new PDFBarcodeSymbol('X', 0x58, new Byte[] { 4, 2, 1, 2, 1, 1 });
            this.barcodeSymbols['Y'] = new PDFBarcodeSymbol('Y', 0x59, new Byte[] { 2, 1, 2, 1, 4, 1 });
            this.barcodeSymbols['Z'] = new PDFBarcodeSymbol('Z', 90, new Byte[] { 2, 1, 4, 1, 2, 1 });
            this.barcodeSymbols['['] = new PDFBarcodeSymbol('[', 0x5b, new Byte[] { 4, 1, 2, 1, 2, 1 });
            this.barcodeSymbols['\\'] = new PDFBarcodeSymbol('\\', 0x5c, new Byte[] { 1, 1, 1, 1, 4, 3 });
            this.barcodeSymbols[']'] = new PDFBarcodeSymbol(']', 0x5d, new Byte[] { 1, 1, 1, 3, 4, 1 });
            this.barcodeSymbols['^'] = new PDFBarcodeSymbol('^', 0x5e, new Byte[] { 1, 3, 1, 1, 4, 1 });
            this.barcodeSymbols['_'] = new PDFBarcodeSymbol('_', 0x5f, new Byte[] { 1, 1, 4, 1, 1, 3 });
            this.barcodeSymbols['`'] = new PDFBarcodeSymbol('`', 0x60, new Byte[] { 1, 1, 4, 3, 1, 1 });
            this.barcodeSymbols['a'] = new PDFBarcodeSymbol('a', 0x61, new Byte[] { 4, 1, 1, 1, 1, 3 });
            this.barcodeSymbols['b'] = new PDFBarcodeSymbol('b', 0x62, new Byte[] { 4, 1, 1, 3, 1, 1 });
            this.barcodeSymbols['c'] = new PDFBarcodeSymbol('c', 0x63, new Byte[] { 1, 1, 3, 1, 4, 1 });
            // 'ð' keeps its own character code and has check value 0x66 (102), so it cannot
            // collide with a pair character, whose codes stop at 99.
            this.barcodeSymbols['ð'] = new PDFBarcodeSymbol('ð', 0x66, new Byte[] { 4, 1, 1, 1, 3, 1 });
            this.barcodeSymbols['ú'] = new PDFBarcodeSymbol('ú', 0x65, new Byte[] { 3, 1, 1, 1, 4, 1 });
            this.barcodeSymbols['û'] = new PDFBarcodeSymbol('û', 100, new Byte[] { 1, 1, 4, 1, 3, 1 });
            // The start symbol's check value 0x69 (105) is the first term of every checksum.
            this.barcodeSymbols['þ'] = new PDFBarcodeSymbol('þ', 0x69, new Byte[] { 2, 1, 1, 2, 3, 2 });
            // 'ÿ' has seven widths instead of six and check value -1, which no sum taken modulo
            // 103 can equal.
            this.barcodeSymbols['ÿ'] = new PDFBarcodeSymbol('ÿ', -1, new Byte[] { 2, 3, 3, 1, 1, 1, 2 });
        }

        /// <summary>
        /// Returns null when checksums are disabled, otherwise a one-element array. Example: for
        /// data "1234" the start symbol gives 105, "12" adds 12×1 and "34" adds 34×2, for a total
        /// of 185; 185 % 103 = 82, which GetSymbolByValue turns into a character.
        /// </summary>
        protected internal override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                PDFBarcodeSymbol b = (PDFBarcodeSymbol) this.barcodeSymbols[this.startSymbol];
                int cSum = b.CheckValue;
                // Reads the data through the virtual hook, so a subclass can checksum a different
                // string than this.data.
                string strTemp = GetDataForChecksum();
                // Pads an odd digit count exactly as GetDataToEncode does; the insert index is the
                // number of leading 'ð' characters, so "ð123" becomes "ð0123" and "123" becomes
                // "0123".
                if ((strTemp.Replace("ð", "").Length %2) == 1)
                {
                    strTemp = strTemp.Insert(strTemp.Length - strTemp.TrimStart('ð').Length, "0");
                }
                // pos is the 1-based weight. It grows for every symbol, 'ð' included, so each 'ð'
                // raises the weight of every pair after it.
                int pos = 0;
                for (int i = 0; i < strTemp.Length; i += 2)
                {
                    pos++;
                    if (strTemp[i] == 'ð')
                    {
                        b = (PDFBarcodeSymbol)this.barcodeSymbols['ð'];
                        cSum += b.CheckValue * pos;
                        // Undoing one step of the i += 2 advance makes 'ð' consume a single
                        // character before pairing resumes.
                        i--;
                        continue;
                    }
                    string s = strTemp.Substring(i, 2);
                    // This only works for digit pairs. Any other non-digit character in the data
                    // makes int.Parse throw a FormatException.
                    int iChar = int.Parse(s);
                    // The pair value is the key. All pairs 00 to 99 have entries, and a key
                    // without an entry adds nothing.
                    b = (PDFBarcodeSymbol)this.barcodeSymbols[(char) iChar];
                    if (b != null)
                    {
                        cSum += b.CheckValue * pos;
                    }
                }
                // Reduced modulo 0x67 (103), so the result lies in 0..102. Odd data "123" is
                // padded to "0123" and gives (105 + 1×1 + 23×2) % 103 = 49.
                cSum = cSum % 0x67;
                char c = this.GetSymbolByValue(cSum);
                return new char[] { c };
            }
            return null;
        }

        /// <summary>
        /// Supplies the string the checksum is computed from: here the raw, unpadded data, which
        /// GetCheckSumSymbols pads itself.
        /// </summary>
        protected internal virtual string GetDataForChecksum()
        {
            return this.data;
        }

        /// <summary>
        /// Converts the input into one character per digit pair plus one per 'ð', the form the
        /// table keys use. For example, "ð123" is padded to "ð0123" and then yields 'ð', (char)1
        /// and (char)23. These steps must match GetCheckSumSymbols, or the check symbol would be
        /// computed over different symbols than the ones drawn.
        /// </summary>
        protected override string GetDataToEncode(string originalData)
        {
            StringBuilder sb = new StringBuilder();
            string strTemp = originalData;
            // The zero goes after the leading 'ð' run so the first pair stays two digits; the
            // odd/even count ignores every 'ð' in the string.
            if ((strTemp.Replace("ð", "").Length % 2) == 1)
            {
                strTemp = strTemp.Insert(strTemp.Length - strTemp.TrimStart('ð').Length, "0");
            }
            for (int i = 0; i < strTemp.Length; i += 2)
            {
                if (strTemp[i] == 'ð')
                {
                    sb.Append(strTemp[i]);
                    // As in the checksum loop, this makes 'ð' take one position instead of two.
                    i--;
                    continue;
                }
                string s = strTemp.Substring(i, 2);
                // The pair's numeric value becomes the character code, so "45" gives (char)45,
                // which is '-'.
                char c = (char)int.Parse(s);
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
