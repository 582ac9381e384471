/*
 * Builds a Code 128 barcode whose encodable characters are control codes 0x00 to 0x1F, space
 * through underscore, the characters 0xF0 to 0xF3 and a shift character. The constructors defer to
 * the base class and then turn off isMixedBarcode. Initialize runs base setup, picks the start
 * character, lists the allowed characters and fills barcodeSymbols. That table maps each character
 * to an integer value and a byte pattern. GetDataToEncode hands the caller's text to the base
 * class unchanged.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;

using GARSALIX.Components.PDF4NET.Graphics.Shapes;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Only the mixed-mode flag, the allowed characters, the start character and the symbol table
	/// set this class apart from PDFCode128Barcode.
	/// </summary>
	public class PDFCode128ABarcode : PDFCode128Barcode
	{
		/// <summary>
		/// Char 244 is a key in barcodeSymbols and also the final entry of allowedSymbols, so input
		/// data may contain it.
		/// </summary>
		internal const char ShiftSymbol = (char) 244;
		/// <summary>
		/// Char 252 is used only as a key in barcodeSymbols and does not appear in allowedSymbols.
		/// </summary>
		internal const char CodeCSymbol = (char)252;
		/// <summary>
		/// Char 251 is, like CodeCSymbol, present in the symbol table but not in the allowed list.
		/// </summary>
		internal const char CodeBSymbol = (char) 251;

		/// <summary>
		/// base() runs first, then isMixedBarcode is cleared, so a parameterless instance also
		/// starts with the flag false.
		/// </summary>
		public PDFCode128ABarcode() : base() 
		{
			isMixedBarcode = false;
		}

		/// <summary>
		/// The base constructor receives data and position before this body runs, so the flag is
		/// set after base construction finishes.
		/// </summary>
		public PDFCode128ABarcode(string data, double left, double top)
			: base(data, left, top)
		{
			isMixedBarcode = false;
		}

		/// <summary>
		/// Chains to the positioned constructor at (0, 0), so the flag is cleared through that path
		/// too.
		/// </summary>
		public PDFCode128ABarcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Called as an override, so it relies on the base class to invoke it. All table entries
		/// below are added after the base setup.
		/// </summary>
		protected override void Initialize()
		{
			// Runs the base setup before any of this class's values are assigned, so the
			// assignments below take effect on top of what the base prepared.
			base.Initialize ();

			// Must be set before the table is filled: the startSymbol key and element below read
			// this field, and without it they would use whatever value the base left.
			this.startSymbol = 'ù';

			// The list has 32 control characters, 64 characters from space to underscore, four
			// from 0xF0 to 0xF3 and ShiftSymbol, for 101 in all. Lowercase letters and the
			// characters above underscore are absent.
			this.allowedSymbols = 
				"\x00" + "\x01" + "\x02" + "\x03" + "\x04" + "\x05" + "\x06" + "\x07" + "\x08" + "\x09" + "\x0A" + "\x0B" + "\x0C" + "\x0D" + "\x0E" + "\x0F" + "\x10" + 
				"\x11" + "\x12" + "\x13" + "\x14" + "\x15" + "\x16" + "\x17" + "\x18" + "\x19" + "\x1A" + "\x1B" + "\x1C" + "\x1D" + "\x1E" + "\x1F" + " " + "!" + "\"" + "#" + "$" + 
				"%" + "&" + "'" + "(" + ")" + "*" + "+" + "," + "-" + "." + "/" + "0" + "1" + "2" + "3" + "4" + "5" + "6" + "7" + "8" + "9" + ":" + ";" + "<" + "=" + ">" + "?" + 
				"@" + "A" + "B" + "C" + "D" + "E" + "F" + "G" + "H" + "I" + "J" + "K" + "L" + "M" + "N" + "O" + "P" + "Q" + "R" + "S" + "T" + "U" + "V" + "W" + "X" + "Y" + "Z" + 
				"[" + "\\" + "]" + "^" + "_" + 
				"\xF0" + "\xF1" + "\xF2" + "\xF3" + ShiftSymbol;

			// Each element pairs the character with an integer value and a byte array. Control
			// characters take their char code plus 64, so 0x00 gives 64 and 0x0A gives 10 + 64 =
			// 74.
			barcodeSymbols['\x00'] = new BarcodeSymbols.BarcodeSymbolElement('\x00', 64, new byte[] {1, 1, 1, 4, 2, 2});
			barcodeSymbols['\x01'] = new BarcodeSymbols.BarcodeSymbolElement('\x01', 65, new byte[] {1, 2, 1, 1, 2, 4});
			barcodeSymbols['\x02'] = new BarcodeSymbols.BarcodeSymbolElement('\x02', 66, new byte[] {1, 2, 1, 4, 2, 1});
			barcodeSymbols['\x03'] = new BarcodeSymbols.BarcodeSymbolElement('\x03', 67, new byte[] {1, 4, 1, 1, 2, 2});
			barcodeSymbols['\x04'] = new BarcodeSymbols.BarcodeSymbolElement('\x04', 68, new byte[] {1, 4, 1, 2, 2, 1});
			barcodeSymbols['\x05'] = new BarcodeSymbols.BarcodeSymbolElement('\x05', 69, new byte[] {1, 1, 2, 2, 1, 4});
			barcodeSymbols['\x06'] = new BarcodeSymbols.BarcodeSymbolElement('\x06', 70, new byte[] {1, 1, 2, 4, 1, 2});
			barcodeSymbols['\x07'] = new BarcodeSymbols.BarcodeSymbolElement('\x07', 71, new byte[] {1, 2, 2, 1, 1, 4});
			barcodeSymbols['\x08'] = new BarcodeSymbols.BarcodeSymbolElement('\x08', 72, new byte[] {1, 2, 2, 4, 1, 1});
			barcodeSymbols['\x09'] = new BarcodeSymbols.BarcodeSymbolElement('\x09', 73, new byte[] {1, 4, 2, 1, 1, 2});
			barcodeSymbols['\x0A'] = new BarcodeSymbols.BarcodeSymbolElement('\x0A', 74, new byte[] {1, 4, 2, 2, 1, 1});
			barcodeSymbols['\x0B'] = new BarcodeSymbols.BarcodeSymbolElement('\x0B', 75, new byte[] {2, 4, 1, 2, 1, 1});
			barcodeSymbols['\x0C'] = new BarcodeSymbols.BarcodeSymbolElement('\x0C', 76, new byte[] {2, 2, 1, 1, 1, 4});
			barcodeSymbols['\x0D'] = new BarcodeSymbols.BarcodeSymbolElement('\x0D', 77, new byte[] {4, 1, 3, 1, 1, 1});
			barcodeSymbols['\x0E'] = new BarcodeSymbols.BarcodeSymbolElement('\x0E', 78, new byte[] {2, 4, 1, 1, 1, 2});
			barcodeSymbols['\x0F'] = new BarcodeSymbols.BarcodeSymbolElement('\x0F', 79, new byte[] {1, 3, 4, 1, 1, 1});
			barcodeSymbols['\x10'] = new BarcodeSymbols.BarcodeSymbolElement('\x10', 80, new byte[] {1, 1, 1, 2, 4, 2});
			barcodeSymbols['\x11'] = new BarcodeSymbols.BarcodeSymbolElement('\x11', 81, new byte[] {1, 2, 1, 1, 4, 2});
			barcodeSymbols['\x12'] = new BarcodeSymbols.BarcodeSymbolElement('\x12', 82, new byte[] {1, 2, 1, 2, 4, 1});
			barcodeSymbols['\x13'] = new BarcodeSymbols.BarcodeSymbolElement('\x13', 83, new byte[] {1, 1, 4, 2, 1, 2});
			barcodeSymbols['\x14'] = new BarcodeSymbols.BarcodeSymbolElement('\x14', 84, new byte[] {1, 2, 4, 1, 1, 2});
			barcodeSymbols['\x15'] = new BarcodeSymbols.BarcodeSymbolElement('\x15', 85, new byte[] {1, 2, 4, 2, 1, 1});
			barcodeSymbols['\x16'] = new BarcodeSymbols.BarcodeSymbolElement('\x16', 86, new byte[] {4, 1, 1, 2, 1, 2});
			barcodeSymbols['\x17'] = new BarcodeSymbols.BarcodeSymbolElement('\x17', 87, new byte[] {4, 2, 1, 1, 1, 2});
			barcodeSymbols['\x18'] = new BarcodeSymbols.BarcodeSymbolElement('\x18', 88, new byte[] {4, 2, 1, 2, 1, 1});
			barcodeSymbols['\x19'] = new BarcodeSymbols.BarcodeSymbolElement('\x19', 89, new byte[] {2, 1, 2, 1, 4, 1});
			barcodeSymbols['\x1A'] = new BarcodeSymbols.BarcodeSymbolElement('\x1A', 90, new byte[] {2, 1, 4, 1, 2, 1});
			barcodeSymbols['\x1B'] = new BarcodeSymbols.BarcodeSymbolElement('\x1B', 91, new byte[] {4, 1, 2, 1, 2, 1});
			barcodeSymbols['\x1C'] = new BarcodeSymbols.BarcodeSymbolElement('\x1C', 92, new byte[] {1, 1, 1, 1, 4, 3});
			barcodeSymbols['\x1D'] = new BarcodeSymbols.BarcodeSymbolElement('\x1D', 93, new byte[] {1, 1, 1, 3, 4, 1});
			barcodeSymbols['\x1E'] = new BarcodeSymbols.BarcodeSymbolElement('\x1E', 94, new byte[] {1, 3, 1, 1, 4, 1});
			barcodeSymbols['\x1F'] = new BarcodeSymbols.BarcodeSymbolElement('\x1F', 95, new byte[] {1, 1, 4, 1, 1, 3});
			// From space onward the value is the char code minus 32. Space (32) gives 0, 'A' (65)
			// gives 33, and '_' (95) gives 63, the last of this run.
			barcodeSymbols[' '] = new BarcodeSymbols.BarcodeSymbolElement(' ', 0, new byte[] {2, 1, 2, 2, 2, 2});
			barcodeSymbols['!'] = new BarcodeSymbols.BarcodeSymbolElement('!', 1, new byte[] {2, 2, 2, 1, 2, 2});
			barcodeSymbols['\"'] = new BarcodeSymbols.BarcodeSymbolElement('\"', 2, new byte[] {2, 2, 2, 2, 2, 1});
			barcodeSymbols['#'] = new BarcodeSymbols.BarcodeSymbolElement('#', 3, new byte[] {1, 2, 1, 2, 2, 3});
			barcodeSymbols['$'] = new BarcodeSymbols.BarcodeSymbolElement('$', 4, new byte[] {1, 2, 1, 3, 2, 2});
			barcodeSymbols['%'] = new BarcodeSymbols.BarcodeSymbolElement('%', 5, new byte[] {1, 3, 1, 2, 2, 2});
			barcodeSymbols['&'] = new BarcodeSymbols.BarcodeSymbolElement('&', 6, new byte[] {1, 2, 2, 2, 1, 3});
			barcodeSymbols['\''] = new BarcodeSymbols.BarcodeSymbolElement('\'', 7, new byte[] {1, 2, 2, 3, 1, 2});
			barcodeSymbols['('] = new BarcodeSymbols.BarcodeSymbolElement('(', 8, new byte[] {1, 3, 2, 2, 1, 2});
			barcodeSymbols[')'] = new BarcodeSymbols.BarcodeSymbolElement(')', 9, new byte[] {2, 2, 1, 2, 1, 3});
			barcodeSymbols['*'] = new BarcodeSymbols.BarcodeSymbolElement('*', 10, new byte[] {2, 2, 1, 3, 1, 2});
			barcodeSymbols['+'] = new BarcodeSymbols.BarcodeSymbolElement('+', 11, new byte[] {2, 3, 1, 2, 1, 2});
			barcodeSymbols[','] = new BarcodeSymbols.BarcodeSymbolElement(',', 12, new byte[] {1, 1, 2, 2, 3, 2});
			barcodeSymbols['-'] = new BarcodeSymbols.BarcodeSymbolElement('-', 13, new byte[] {1, 2, 2, 1, 3, 2});
			barcodeSymbols['.'] = new BarcodeSymbols.BarcodeSymbolElement('.', 14, new byte[] {1, 2, 2, 2, 3, 1});
			barcodeSymbols['/'] = new BarcodeSymbols.BarcodeSymbolElement('/', 15, new byte[] {1, 1, 3, 2, 2, 2});
			barcodeSymbols['0'] = new BarcodeSymbols.BarcodeSymbolElement('0', 16, new byte[] {1, 2, 3, 1, 2, 2});
			barcodeSymbols['1'] = new BarcodeSymbols.BarcodeSymbolElement('1', 17, new byte[] {1, 2, 3, 2, 2, 1});
			barcodeSymbols['2'] = new BarcodeSymbols.BarcodeSymbolElement('2', 18, new byte[] {2, 2, 3, 2, 1, 1});
			barcodeSymbols['3'] = new BarcodeSymbols.BarcodeSymbolElement('3', 19, new byte[] {2, 2, 1, 1, 3, 2});
			barcodeSymbols['4'] = new BarcodeSymbols.BarcodeSymbolElement('4', 20, new byte[] {2, 2, 1, 2, 3, 1});
			barcodeSymbols['5'] = new BarcodeSymbols.BarcodeSymbolElement('5', 21, new byte[] {2, 1, 3, 2, 1, 2});
			barcodeSymbols['6'] = new BarcodeSymbols.BarcodeSymbolElement('6', 22, new byte[] {2, 2, 3, 1, 1, 2});
			barcodeSymbols['7'] = new BarcodeSymbols.BarcodeSymbolElement('7', 23, new byte[] {3, 1, 2, 1, 3, 1});
			barcodeSymbols['8'] = new BarcodeSymbols.BarcodeSymbolElement('8', 24, new byte[] {3, 1, 1, 2, 2, 2});
			barcodeSymbols['9'] = new BarcodeSymbols.BarcodeSymbolElement('9', 25, new byte[] {3, 2, 1, 1, 2, 2});
			barcodeSymbols[':'] = new BarcodeSymbols.BarcodeSymbolElement(':', 26, new byte[] {3, 2, 1, 2, 2, 1});
			barcodeSymbols[';'] = new BarcodeSymbols.BarcodeSymbolElement(';', 27, new byte[] {3, 1, 2, 2, 1, 2});
			barcodeSymbols['<'] = new BarcodeSymbols.BarcodeSymbolElement('<', 28, new byte[] {3, 2, 2, 1, 1, 2});
			barcodeSymbols['='] = new BarcodeSymbols.BarcodeSymbolElement('=', 29, new byte[] {3, 2, 2, 2, 1, 1});
			barcodeSymbols['>'] = new BarcodeSymbols.BarcodeSymbolElement('>', 30, new byte[] {2, 1, 2, 1, 2, 3});
			barcodeSymbols['?'] = new BarcodeSymbols.BarcodeSymbolElement('?', 31, new byte[] {2, 1, 2, 3, 2, 1});
			barcodeSymbols['@'] = new BarcodeSymbols.BarcodeSymbolElement('@', 32, new byte[] {2, 3, 2, 1, 2, 1});
			barcodeSymbols['A'] = new BarcodeSymbols.BarcodeSymbolElement('A', 33, new byte[] {1, 1, 1, 3, 2, 3});
			barcodeSymbols['B'] = new BarcodeSymbols.BarcodeSymbolElement('B', 34, new byte[] {1, 3, 1, 1, 2, 3});
			barcodeSymbols['C'] = new BarcodeSymbols.BarcodeSymbolElement('C', 35, new byte[] {1, 3, 1, 3, 2, 1});
			barcodeSymbols['D'] = new BarcodeSymbols.BarcodeSymbolElement('D', 36, new byte[] {1, 1, 2, 3, 1, 3});
			barcodeSymbols['E'] = new BarcodeSymbols.BarcodeSymbolElement('E', 37, new byte[] {1, 3, 2, 1, 1, 3});
			barcodeSymbols['F'] = new BarcodeSymbols.BarcodeSymbolElement('F', 38, new byte[] {1, 3, 2, 3, 1, 1});
			barcodeSymbols['G'] = new BarcodeSymbols.BarcodeSymbolElement('G', 39, new byte[] {2, 1, 1, 3, 1, 3});
			barcodeSymbols['H'] = new BarcodeSymbols.BarcodeSymbolElement('H', 40, new byte[] {2, 3, 1, 1, 1, 3});
			barcodeSymbols['I'] = new BarcodeSymbols.BarcodeSymbolElement('I', 41, new byte[] {2, 3, 1, 3, 1, 1});
			barcodeSymbols['J'] = new BarcodeSymbols.BarcodeSymbolElement('J', 42, new byte[] {1, 1, 2, 1, 3, 3});
			barcodeSymbols['K'] = new BarcodeSymbols.BarcodeSymbolElement('K', 43, new byte[] {1, 1, 2, 3, 3, 1});
			barcodeSymbols['L'] = new BarcodeSymbols.BarcodeSymbolElement('L', 44, new byte[] {1, 3, 2, 1, 3, 1});
			barcodeSymbols['M'] = new BarcodeSymbols.BarcodeSymbolElement('M', 45, new byte[] {1, 1, 3, 1, 2, 3});
			barcodeSymbols['N'] = new BarcodeSymbols.BarcodeSymbolElement('N', 46, new byte[] {1, 1, 3, 3, 2, 1});
			barcodeSymbols['O'] = new BarcodeSymbols.BarcodeSymbolElement('O', 47, new byte[] {1, 3, 3, 1, 2, 1});
			barcodeSymbols['P'] = new BarcodeSymbols.BarcodeSymbolElement('P', 48, new byte[] {3, 1, 3, 1, 2, 1});
			barcodeSymbols['Q'] = new BarcodeSymbols.BarcodeSymbolElement('Q', 49, new byte[] {2, 1, 1, 3, 3, 1});
			barcodeSymbols['R'] = new BarcodeSymbols.BarcodeSymbolElement('R', 50, new byte[] {2, 3, 1, 1, 3, 1});
			barcodeSymbols['S'] = new BarcodeSymbols.BarcodeSymbolElement('S', 51, new byte[] {2, 1, 3, 1, 1, 3});
			barcodeSymbols['T'] = new BarcodeSymbols.BarcodeSymbolElement('T', 52, new byte[] {2, 1, 3, 3, 1, 1});
			barcodeSymbols['U'] = new BarcodeSymbols.BarcodeSymbolElement('U', 53, new byte[] {2, 1, 3, 1, 3, 1});
			barcodeSymbols['V'] = new BarcodeSymbols.BarcodeSymbolElement('V', 54, new byte[] {3, 1, 1, 1, 2, 3});
			barcodeSymbols['W'] = new BarcodeSymbols.BarcodeSymbolElement('W', 55, new byte[] {3, 1, 1, 3, 2, 1});
			barcodeSymbols['X'] = new BarcodeSymbols.BarcodeSymbolElement('X', 56, new byte[] {3, 3, 1, 1, 2, 1});
			barcodeSymbols['Y'] = new BarcodeSymbols.BarcodeSymbolElement('Y', 57, new byte[] {3, 1, 2, 1, 1, 3});
			barcodeSymbols['Z'] = new BarcodeSymbols.BarcodeSymbolElement('Z', 58, new byte[] {3, 1, 2, 3, 1, 1});
			barcodeSymbols['['] = new BarcodeSymbols.BarcodeSymbolElement('[', 59, new byte[] {3, 3, 2, 1, 1, 1});
			barcodeSymbols['\\'] = new BarcodeSymbols.BarcodeSymbolElement('\\', 60, new byte[] {3, 1, 4, 1, 1, 1});
			barcodeSymbols[']'] = new BarcodeSymbols.BarcodeSymbolElement(']', 61, new byte[] {2, 2, 1, 4, 1, 1});
			barcodeSymbols['^'] = new BarcodeSymbols.BarcodeSymbolElement('^', 62, new byte[] {4, 3, 1, 1, 1, 1});
			barcodeSymbols['_'] = new BarcodeSymbols.BarcodeSymbolElement('_', 63, new byte[] {1, 1, 1, 2, 2, 4});
			// These four values do not follow char order: 0xF0 gets 102, 0xF1 gets 97, 0xF2 gets
			// 96 and 0xF3 gets 101.
			barcodeSymbols['\xF0'] = new BarcodeSymbols.BarcodeSymbolElement('\xF0', 102, new byte[] {4, 1, 1, 1, 3, 1});
			barcodeSymbols['\xF1'] = new BarcodeSymbols.BarcodeSymbolElement('\xF1', 97, new byte[] {4, 1, 1, 1, 1, 3});
			barcodeSymbols['\xF2'] = new BarcodeSymbols.BarcodeSymbolElement('\xF2', 96, new byte[] {1, 1, 4, 3, 1, 1});
			barcodeSymbols['\xF3'] = new BarcodeSymbols.BarcodeSymbolElement('\xF3', 101, new byte[] {3, 1, 1, 1, 4, 1});
			// The table entries from here on are keyed by the named constants and startSymbol, so
			// changing one of those constants moves its entry with it.
			barcodeSymbols[ShiftSymbol] = new BarcodeSymbols.BarcodeSymbolElement(ShiftSymbol, 98, new byte[] {4, 1, 1, 3, 1, 1});
			// This key is registered here, but allowedSymbols does not list it.
			barcodeSymbols[CodeCSymbol] = new BarcodeSymbols.BarcodeSymbolElement(CodeCSymbol, 99, new byte[] {1, 1, 3, 1, 4, 1});
			barcodeSymbols[CodeBSymbol] = new BarcodeSymbols.BarcodeSymbolElement(CodeBSymbol, 100, new byte[] {1, 1, 4, 1, 3, 1});
			// The key is the character chosen at the top of this method. It gets value 103, the
			// highest non-negative value in the table.
			barcodeSymbols[startSymbol] = new BarcodeSymbols.BarcodeSymbolElement(startSymbol, 103, new byte[] {2, 1, 1, 4, 1, 2});
			// This is the only entry with value -1 and the only one whose byte array has seven
			// elements instead of six. Its key, 0xFF, is not in allowedSymbols.
			barcodeSymbols['\xFF'] = new BarcodeSymbols.BarcodeSymbolElement('\xFF', -1, new byte[] {2, 3, 3, 1, 1, 1, 2});
		}

		/// <summary>
		/// Overrides the hook that supplies the text to encode.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			// No mapping or filtering is done, so a null or empty input is returned exactly as
			// given.
			return originalData;
		}
	}
}
