#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;

using GARSALIX.Components.PDF4NET.Graphics.Shapes;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Draws Code 128 set A barcodes. Set A covers control characters 0x00-0x1F, space, digits,
	/// upper-case letters and punctuation up to '_' (0x5F). It has no lower-case letters.
	/// </summary>
	public class PDFCode128ABarcode : PDFCode128Barcode
	{
		/// <summary>
		/// The special symbols use keys above 0x7F, so they cannot collide with any data character
		/// in the 0x00-0x5F range.
		/// </summary>
		internal const char ShiftSymbol = (char) 244;
		internal const char CodeCSymbol = (char)252;
		internal const char CodeBSymbol = (char) 251;

		/// <summary>
		/// isMixedBarcode is cleared so this barcode stays a pure set A encoding.
		/// </summary>
		public PDFCode128ABarcode() : base() 
		{
			isMixedBarcode = false;
		}

		/// <summary>
		/// isMixedBarcode is set again here because this constructor chains to the base
		/// constructor, not to the parameterless one.
		/// </summary>
		public PDFCode128ABarcode(string data, double left, double top)
			: base(data, left, top)
		{
			isMixedBarcode = false;
		}

		/// <summary>
		/// Chains to the positioned constructor, so isMixedBarcode is cleared there as well.
		/// </summary>
		public PDFCode128ABarcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// base.Initialize runs first, so every entry written below is set after the base setup and
		/// overrides any entry with the same key.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize ();

			// This must be assigned before barcodeSymbols[startSymbol] is filled further down.
			// Otherwise that entry would be stored under whatever key startSymbol held before.
			this.startSymbol = 'ù';

			// Data characters are listed in value order, followed by the function symbols
			// 0xF0-0xF3 and ShiftSymbol. CodeCSymbol, CodeBSymbol, startSymbol and '\xFF' have
			// patterns below but are not listed here.
			this.allowedSymbols = 
				"\x00" + "\x01" + "\x02" + "\x03" + "\x04" + "\x05" + "\x06" + "\x07" + "\x08" + "\x09" + "\x0A" + "\x0B" + "\x0C" + "\x0D" + "\x0E" + "\x0F" + "\x10" + 
				"\x11" + "\x12" + "\x13" + "\x14" + "\x15" + "\x16" + "\x17" + "\x18" + "\x19" + "\x1A" + "\x1B" + "\x1C" + "\x1D" + "\x1E" + "\x1F" + " " + "!" + "\"" + "#" + "$" + 
				"%" + "&" + "'" + "(" + ")" + "*" + "+" + "," + "-" + "." + "/" + "0" + "1" + "2" + "3" + "4" + "5" + "6" + "7" + "8" + "9" + ":" + ";" + "<" + "=" + ">" + "?" + 
				"@" + "A" + "B" + "C" + "D" + "E" + "F" + "G" + "H" + "I" + "J" + "K" + "L" + "M" + "N" + "O" + "P" + "Q" + "R" + "S" + "T" + "U" + "V" + "W" + "X" + "Y" + "Z" + 
				"[" + "\\" + "]" + "^" + "_" + 
				"\xF0" + "\xF1" + "\xF2" + "\xF3" + ShiftSymbol;

			// Each entry holds the character, its Code 128 value and six bar/space widths in
			// modules. The widths sum to 11 modules, for example 1+1+1+4+2+2 = 11. Control
			// characters take values 64-95 in set A, so 0x00 maps to 64.
			barcodeSymbols['\x00'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x00', 64, new byte[] {1, 1, 1, 4, 2, 2});
			barcodeSymbols['\x01'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x01', 65, new byte[] {1, 2, 1, 1, 2, 4});
			barcodeSymbols['\x02'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x02', 66, new byte[] {1, 2, 1, 4, 2, 1});
			barcodeSymbols['\x03'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x03', 67, new byte[] {1, 4, 1, 1, 2, 2});
			barcodeSymbols['\x04'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x04', 68, new byte[] {1, 4, 1, 2, 2, 1});
			barcodeSymbols['\x05'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x05', 69, new byte[] {1, 1, 2, 2, 1, 4});
			barcodeSymbols['\x06'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x06', 70, new byte[] {1, 1, 2, 4, 1, 2});
			barcodeSymbols['\x07'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x07', 71, new byte[] {1, 2, 2, 1, 1, 4});
			barcodeSymbols['\x08'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x08', 72, new byte[] {1, 2, 2, 4, 1, 1});
			barcodeSymbols['\x09'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x09', 73, new byte[] {1, 4, 2, 1, 1, 2});
			barcodeSymbols['\x0A'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0A', 74, new byte[] {1, 4, 2, 2, 1, 1});
			barcodeSymbols['\x0B'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0B', 75, new byte[] {2, 4, 1, 2, 1, 1});
			barcodeSymbols['\x0C'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0C', 76, new byte[] {2, 2, 1, 1, 1, 4});
			barcodeSymbols['\x0D'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0D', 77, new byte[] {4, 1, 3, 1, 1, 1});
			barcodeSymbols['\x0E'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0E', 78, new byte[] {2, 4, 1, 1, 1, 2});
			barcodeSymbols['\x0F'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x0F', 79, new byte[] {1, 3, 4, 1, 1, 1});
			barcodeSymbols['\x10'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x10', 80, new byte[] {1, 1, 1, 2, 4, 2});
			barcodeSymbols['\x11'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x11', 81, new byte[] {1, 2, 1, 1, 4, 2});
			barcodeSymbols['\x12'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x12', 82, new byte[] {1, 2, 1, 2, 4, 1});
			barcodeSymbols['\x13'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x13', 83, new byte[] {1, 1, 4, 2, 1, 2});
			barcodeSymbols['\x14'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x14', 84, new byte[] {1, 2, 4, 1, 1, 2});
			barcodeSymbols['\x15'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x15', 85, new byte[] {1, 2, 4, 2, 1, 1});
			barcodeSymbols['\x16'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x16', 86, new byte[] {4, 1, 1, 2, 1, 2});
			barcodeSymbols['\x17'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x17', 87, new byte[] {4, 2, 1, 1, 1, 2});
			barcodeSymbols['\x18'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x18', 88, new byte[] {4, 2, 1, 2, 1, 1});
			barcodeSymbols['\x19'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x19', 89, new byte[] {2, 1, 2, 1, 4, 1});
			barcodeSymbols['\x1A'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1A', 90, new byte[] {2, 1, 4, 1, 2, 1});
			barcodeSymbols['\x1B'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1B', 91, new byte[] {4, 1, 2, 1, 2, 1});
			barcodeSymbols['\x1C'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1C', 92, new byte[] {1, 1, 1, 1, 4, 3});
			barcodeSymbols['\x1D'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1D', 93, new byte[] {1, 1, 1, 3, 4, 1});
			barcodeSymbols['\x1E'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1E', 94, new byte[] {1, 3, 1, 1, 4, 1});
			barcodeSymbols['\x1F'] = new global::pdf4net_symbol01.pdf4net_symbol08('\x1F', 95, new byte[] {1, 1, 4, 1, 1, 3});
			// Printable characters start again at value 0. Space is 0, and each following
			// character adds 1, up to '_' at 63.
			barcodeSymbols[' '] = new global::pdf4net_symbol01.pdf4net_symbol08(' ', 0, new byte[] {2, 1, 2, 2, 2, 2});
			barcodeSymbols['!'] = new global::pdf4net_symbol01.pdf4net_symbol08('!', 1, new byte[] {2, 2, 2, 1, 2, 2});
			barcodeSymbols['\"'] = new global::pdf4net_symbol01.pdf4net_symbol08('\"', 2, new byte[] {2, 2, 2, 2, 2, 1});
			barcodeSymbols['#'] = new global::pdf4net_symbol01.pdf4net_symbol08('#', 3, new byte[] {1, 2, 1, 2, 2, 3});
			barcodeSymbols['$'] = new global::pdf4net_symbol01.pdf4net_symbol08('$', 4, new byte[] {1, 2, 1, 3, 2, 2});
			barcodeSymbols['%'] = new global::pdf4net_symbol01.pdf4net_symbol08('%', 5, new byte[] {1, 3, 1, 2, 2, 2});
			barcodeSymbols['&'] = new global::pdf4net_symbol01.pdf4net_symbol08('&', 6, new byte[] {1, 2, 2, 2, 1, 3});
			barcodeSymbols['\''] = new global::pdf4net_symbol01.pdf4net_symbol08('\'', 7, new byte[] {1, 2, 2, 3, 1, 2});
			barcodeSymbols['('] = new global::pdf4net_symbol01.pdf4net_symbol08('(', 8, new byte[] {1, 3, 2, 2, 1, 2});
			barcodeSymbols[')'] = new global::pdf4net_symbol01.pdf4net_symbol08(')', 9, new byte[] {2, 2, 1, 2, 1, 3});
			barcodeSymbols['*'] = new global::pdf4net_symbol01.pdf4net_symbol08('*', 10, new byte[] {2, 2, 1, 3, 1, 2});
			barcodeSymbols['+'] = new global::pdf4net_symbol01.pdf4net_symbol08('+', 11, new byte[] {2, 3, 1, 2, 1, 2});
			barcodeSymbols[','] = new global::pdf4net_symbol01.pdf4net_symbol08(',', 12, new byte[] {1, 1, 2, 2, 3, 2});
			barcodeSymbols['-'] = new global::pdf4net_symbol01.pdf4net_symbol08('-', 13, new byte[] {1, 2, 2, 1, 3, 2});
			barcodeSymbols['.'] = new global::pdf4net_symbol01.pdf4net_symbol08('.', 14, new byte[] {1, 2, 2, 2, 3, 1});
			barcodeSymbols['/'] = new global::pdf4net_symbol01.pdf4net_symbol08('/', 15, new byte[] {1, 1, 3, 2, 2, 2});
			barcodeSymbols['0'] = new global::pdf4net_symbol01.pdf4net_symbol08('0', 16, new byte[] {1, 2, 3, 1, 2, 2});
			barcodeSymbols['1'] = new global::pdf4net_symbol01.pdf4net_symbol08('1', 17, new byte[] {1, 2, 3, 2, 2, 1});
			barcodeSymbols['2'] = new global::pdf4net_symbol01.pdf4net_symbol08('2', 18, new byte[] {2, 2, 3, 2, 1, 1});
			barcodeSymbols['3'] = new global::pdf4net_symbol01.pdf4net_symbol08('3', 19, new byte[] {2, 2, 1, 1, 3, 2});
			barcodeSymbols['4'] = new global::pdf4net_symbol01.pdf4net_symbol08('4', 20, new byte[] {2, 2, 1, 2, 3, 1});
			barcodeSymbols['5'] = new global::pdf4net_symbol01.pdf4net_symbol08('5', 21, new byte[] {2, 1, 3, 2, 1, 2});
			barcodeSymbols['6'] = new global::pdf4net_symbol01.pdf4net_symbol08('6', 22, new byte[] {2, 2, 3, 1, 1, 2});
			barcodeSymbols['7'] = new global::pdf4net_symbol01.pdf4net_symbol08('7', 23, new byte[] {3, 1, 2, 1, 3, 1});
			barcodeSymbols['8'] = new global::pdf4net_symbol01.pdf4net_symbol08('8', 24, new byte[] {3, 1, 1, 2, 2, 2});
			barcodeSymbols['9'] = new global::pdf4net_symbol01.pdf4net_symbol08('9', 25, new byte[] {3, 2, 1, 1, 2, 2});
			barcodeSymbols[':'] = new global::pdf4net_symbol01.pdf4net_symbol08(':', 26, new byte[] {3, 2, 1, 2, 2, 1});
			barcodeSymbols[';'] = new global::pdf4net_symbol01.pdf4net_symbol08(';', 27, new byte[] {3, 1, 2, 2, 1, 2});
			barcodeSymbols['<'] = new global::pdf4net_symbol01.pdf4net_symbol08('<', 28, new byte[] {3, 2, 2, 1, 1, 2});
			barcodeSymbols['='] = new global::pdf4net_symbol01.pdf4net_symbol08('=', 29, new byte[] {3, 2, 2, 2, 1, 1});
			barcodeSymbols['>'] = new global::pdf4net_symbol01.pdf4net_symbol08('>', 30, new byte[] {2, 1, 2, 1, 2, 3});
			barcodeSymbols['?'] = new global::pdf4net_symbol01.pdf4net_symbol08('?', 31, new byte[] {2, 1, 2, 3, 2, 1});
			barcodeSymbols['@'] = new global::pdf4net_symbol01.pdf4net_symbol08('@', 32, new byte[] {2, 3, 2, 1, 2, 1});
			barcodeSymbols['A'] = new global::pdf4net_symbol01.pdf4net_symbol08('A', 33, new byte[] {1, 1, 1, 3, 2, 3});
			barcodeSymbols['B'] = new global::pdf4net_symbol01.pdf4net_symbol08('B', 34, new byte[] {1, 3, 1, 1, 2, 3});
			barcodeSymbols['C'] = new global::pdf4net_symbol01.pdf4net_symbol08('C', 35, new byte[] {1, 3, 1, 3, 2, 1});
			barcodeSymbols['D'] = new global::pdf4net_symbol01.pdf4net_symbol08('D', 36, new byte[] {1, 1, 2, 3, 1, 3});
			barcodeSymbols['E'] = new global::pdf4net_symbol01.pdf4net_symbol08('E', 37, new byte[] {1, 3, 2, 1, 1, 3});
			barcodeSymbols['F'] = new global::pdf4net_symbol01.pdf4net_symbol08('F', 38, new byte[] {1, 3, 2, 3, 1, 1});
			barcodeSymbols['G'] = new global::pdf4net_symbol01.pdf4net_symbol08('G', 39, new byte[] {2, 1, 1, 3, 1, 3});
			barcodeSymbols['H'] = new global::pdf4net_symbol01.pdf4net_symbol08('H', 40, new byte[] {2, 3, 1, 1, 1, 3});
			barcodeSymbols['I'] = new global::pdf4net_symbol01.pdf4net_symbol08('I', 41, new byte[] {2, 3, 1, 3, 1, 1});
			barcodeSymbols['J'] = new global::pdf4net_symbol01.pdf4net_symbol08('J', 42, new byte[] {1, 1, 2, 1, 3, 3});
			barcodeSymbols['K'] = new global::pdf4net_symbol01.pdf4net_symbol08('K', 43, new byte[] {1, 1, 2, 3, 3, 1});
			barcodeSymbols['L'] = new global::pdf4net_symbol01.pdf4net_symbol08('L', 44, new byte[] {1, 3, 2, 1, 3, 1});
			barcodeSymbols['M'] = new global::pdf4net_symbol01.pdf4net_symbol08('M', 45, new byte[] {1, 1, 3, 1, 2, 3});
			barcodeSymbols['N'] = new global::pdf4net_symbol01.pdf4net_symbol08('N', 46, new byte[] {1, 1, 3, 3, 2, 1});
			barcodeSymbols['O'] = new global::pdf4net_symbol01.pdf4net_symbol08('O', 47, new byte[] {1, 3, 3, 1, 2, 1});
			barcodeSymbols['P'] = new global::pdf4net_symbol01.pdf4net_symbol08('P', 48, new byte[] {3, 1, 3, 1, 2, 1});
			barcodeSymbols['Q'] = new global::pdf4net_symbol01.pdf4net_symbol08('Q', 49, new byte[] {2, 1, 1, 3, 3, 1});
			barcodeSymbols['R'] = new global::pdf4net_symbol01.pdf4net_symbol08('R', 50, new byte[] {2, 3, 1, 1, 3, 1});
			barcodeSymbols['S'] = new global::pdf4net_symbol01.pdf4net_symbol08('S', 51, new byte[] {2, 1, 3, 1, 1, 3});
			barcodeSymbols['T'] = new global::pdf4net_symbol01.pdf4net_symbol08('T', 52, new byte[] {2, 1, 3, 3, 1, 1});
			barcodeSymbols['U'] = new global::pdf4net_symbol01.pdf4net_symbol08('U', 53, new byte[] {2, 1, 3, 1, 3, 1});
			barcodeSymbols['V'] = new global::pdf4net_symbol01.pdf4net_symbol08('V', 54, new byte[] {3, 1, 1, 1, 2, 3});
			barcodeSymbols['W'] = new global::pdf4net_symbol01.pdf4net_symbol08('W', 55, new byte[] {3, 1, 1, 3, 2, 1});
			barcodeSymbols['X'] = new global::pdf4net_symbol01.pdf4net_symbol08('X', 56, new byte[] {3, 3, 1, 1, 2, 1});
			barcodeSymbols['Y'] = new global::pdf4net_symbol01.pdf4net_symbol08('Y', 57, new byte[] {3, 1, 2, 1, 1, 3});
			barcodeSymbols['Z'] = new global::pdf4net_symbol01.pdf4net_symbol08('Z', 58, new byte[] {3, 1, 2, 3, 1, 1});
			barcodeSymbols['['] = new global::pdf4net_symbol01.pdf4net_symbol08('[', 59, new byte[] {3, 3, 2, 1, 1, 1});
			barcodeSymbols['\\'] = new global::pdf4net_symbol01.pdf4net_symbol08('\\', 60, new byte[] {3, 1, 4, 1, 1, 1});
			barcodeSymbols[']'] = new global::pdf4net_symbol01.pdf4net_symbol08(']', 61, new byte[] {2, 2, 1, 4, 1, 1});
			barcodeSymbols['^'] = new global::pdf4net_symbol01.pdf4net_symbol08('^', 62, new byte[] {4, 3, 1, 1, 1, 1});
			barcodeSymbols['_'] = new global::pdf4net_symbol01.pdf4net_symbol08('_', 63, new byte[] {1, 1, 1, 2, 2, 4});
			// The value column is not in key order. 0xF0 maps to 102, 0xF1 to 97, 0xF2 to 96 and
			// 0xF3 to 101. The values come from this table, not from the key codes.
			barcodeSymbols['\xF0'] = new global::pdf4net_symbol01.pdf4net_symbol08('\xF0', 102, new byte[] {4, 1, 1, 1, 3, 1});
			barcodeSymbols['\xF1'] = new global::pdf4net_symbol01.pdf4net_symbol08('\xF1', 97, new byte[] {4, 1, 1, 1, 1, 3});
			barcodeSymbols['\xF2'] = new global::pdf4net_symbol01.pdf4net_symbol08('\xF2', 96, new byte[] {1, 1, 4, 3, 1, 1});
			barcodeSymbols['\xF3'] = new global::pdf4net_symbol01.pdf4net_symbol08('\xF3', 101, new byte[] {3, 1, 1, 1, 4, 1});
			// Value 98 is shared by no other entry in this table.
			barcodeSymbols[ShiftSymbol] = new global::pdf4net_symbol01.pdf4net_symbol08(ShiftSymbol, 98, new byte[] {4, 1, 1, 3, 1, 1});
			// These two keys are mapped to patterns but are not among allowedSymbols.
			barcodeSymbols[CodeCSymbol] = new global::pdf4net_symbol01.pdf4net_symbol08(CodeCSymbol, 99, new byte[] {1, 1, 3, 1, 4, 1});
			barcodeSymbols[CodeBSymbol] = new global::pdf4net_symbol01.pdf4net_symbol08(CodeBSymbol, 100, new byte[] {1, 1, 4, 1, 3, 1});
			// The start symbol uses value 103, the highest value in this table.
			barcodeSymbols[startSymbol] = new global::pdf4net_symbol01.pdf4net_symbol08(startSymbol, 103, new byte[] {2, 1, 1, 4, 1, 2});
			// This is the only seven-element pattern: 2+3+3+1+1+1+2 = 13 modules. Its value is -1,
			// unlike every other entry, which has a value from 0 to 103.
			barcodeSymbols['\xFF'] = new global::pdf4net_symbol01.pdf4net_symbol08('\xFF', -1, new byte[] {2, 3, 3, 1, 1, 1, 2});
		}

		/// <summary>
		/// Set A needs no rewriting of the input, so the data is returned unchanged.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			return originalData;
		}
	}
}
