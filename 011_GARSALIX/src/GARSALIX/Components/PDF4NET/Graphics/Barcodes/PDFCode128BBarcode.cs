/*
 * Sets up a Code 128 barcode for code set B by filling the symbol table it inherits from
 * PDFCode128Barcode. Initialize first runs the base initialization. It then sets the start
 * character and lists the characters accepted as input. Last, it maps each table key to a
 * PDFBarcodeSymbol (the alias for BarcodeSymbols.BarcodeSymbolElement) holding a character, a
 * symbol value and a run of bar and space widths. GetDataToEncode hands the caller's text on
 * unchanged. The constructors all leave isMixedBarcode false.
 */
using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
using System;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
  /// <summary>
  /// Represents Code 128 B barcode. 
  /// </summary>
  /// <remarks>
  /// <para>ASCII characters 32 to 127 (Numeric, upper and lower case alphabetics,
  /// punctuation characters, brackets, braces and a few special characters). 
  /// Code set B is capable of encoding standard ASCII characters ASCII 32
  /// through ASCII 127.</para>
  /// <para>The start symbol (StartB) informs the scanner to read using code set B
  /// and the check character (SymbolChar) is used to ensure accuracy.</para>
  /// </remarks>
  public class PDFCode128BBarcode : PDFCode128Barcode
  {
    /// <summary>
		/// Unicode character representing the shift symbol of Code 128 barcodes.
		/// </summary>
		internal const char ShiftSymbol = (char)0x00F4;
    /// <summary>
		/// Unicode character representing the switch to code set C.
		/// </summary>
    internal const char CodeCSymbol = (char) 0x00fc;
    /// <summary>
		/// Unicode character representing the switch to code set A.
		/// </summary>
    internal const char CodeASymbol = (char) 0x00fa;
    /// <summary>
		/// A new instance.
		/// </summary>
		public PDFCode128BBarcode()
		{
      // Runs after the base parameterless constructor has finished, so whatever that chain left in
      // isMixedBarcode is replaced with false for this type.
      isMixedBarcode = false;
		}
		/// <summary>
		/// A new instance.
		/// </summary>
		public PDFCode128BBarcode(String data, double left, double top)
			: base(data, left, top)
		{
      // Same reset for the positioned constructor. The data-only constructor also ends up here,
      // because it chains to this overload with left and top of 0, so all three constructors leave
      // isMixedBarcode false.
      isMixedBarcode = false;
		}
		/// <summary>
		/// A new instance.
		/// </summary>
		public PDFCode128BBarcode(String data)
			: this(data, 0, 0)
		{
		}
		/// <summary>
		/// Initializes instance members.
		/// </summary>
		protected override void Initialize()
		{
			// The base initialization runs before any assignment below. Any table entry the base
			// sets under one of these keys is therefore overwritten by the code set B entry.
			base.Initialize();
      // 'ý' is the key of the table entry with symbol value 104 further down, so the start
      // character and its bar pattern come from that entry.
      this.startSymbol = 'ý';
      // Covers every character from space (32) through '\x7f' (127), which is 96 characters, plus
      // the five keys ð, ñ, ò, ó and ô, for 101 in all. The keys ü, ú, ý and ÿ get table entries
      // below but are not part of this string.
      allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ"
        + "[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x7fðñòóô"; 
			// Each entry takes a key, the same character, a symbol value and six widths that
			// alternate bar, space, bar, space, bar, space in Code 128 modules and sum to 11 (here
			// 2+1+2+2+2+2 = 11). For printable ASCII the value is the character code minus 32, so
			// space (32) gives 0.
			barcodeSymbols[' '] = new PDFBarcodeSymbol(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			barcodeSymbols['!'] = new PDFBarcodeSymbol('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
      barcodeSymbols['"'] = new PDFBarcodeSymbol('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
      barcodeSymbols['#'] = new PDFBarcodeSymbol('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
      barcodeSymbols['$'] = new PDFBarcodeSymbol('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
      barcodeSymbols['%'] = new PDFBarcodeSymbol('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
      barcodeSymbols['&'] = new PDFBarcodeSymbol('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
      barcodeSymbols['\''] = new PDFBarcodeSymbol('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
      barcodeSymbols['('] = new PDFBarcodeSymbol('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
      barcodeSymbols[')'] = new PDFBarcodeSymbol(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
      barcodeSymbols['*'] = new PDFBarcodeSymbol('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
      barcodeSymbols['+'] = new PDFBarcodeSymbol('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
      barcodeSymbols[','] = new PDFBarcodeSymbol(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
      barcodeSymbols['-'] = new PDFBarcodeSymbol('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
      barcodeSymbols['.'] = new PDFBarcodeSymbol('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
      barcodeSymbols['/'] = new PDFBarcodeSymbol('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
      barcodeSymbols['0'] = new PDFBarcodeSymbol('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
      barcodeSymbols['1'] = new PDFBarcodeSymbol('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
      barcodeSymbols['2'] = new PDFBarcodeSymbol('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
      barcodeSymbols['3'] = new PDFBarcodeSymbol('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
      barcodeSymbols['4'] = new PDFBarcodeSymbol('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
      barcodeSymbols['5'] = new PDFBarcodeSymbol('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
      barcodeSymbols['6'] = new PDFBarcodeSymbol('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
      barcodeSymbols['7'] = new PDFBarcodeSymbol('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
      barcodeSymbols['8'] = new PDFBarcodeSymbol('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
      barcodeSymbols['9'] = new PDFBarcodeSymbol('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
      barcodeSymbols[':'] = new PDFBarcodeSymbol(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
      barcodeSymbols[';'] = new PDFBarcodeSymbol(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
      barcodeSymbols['<'] = new PDFBarcodeSymbol('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
      barcodeSymbols['='] = new PDFBarcodeSymbol('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
      barcodeSymbols['>'] = new PDFBarcodeSymbol('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
      barcodeSymbols['?'] = new PDFBarcodeSymbol('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
      barcodeSymbols['@'] = new PDFBarcodeSymbol('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
      // Same rule as above: 'A' is character code 65, so its value is 65 - 32 = 33, and its widths
      // 1+1+1+3+2+3 also total 11 modules.
      barcodeSymbols['A'] = new PDFBarcodeSymbol('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
      barcodeSymbols['B'] = new PDFBarcodeSymbol('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
      barcodeSymbols['C'] = new PDFBarcodeSymbol('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
      barcodeSymbols['D'] = new PDFBarcodeSymbol('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
      barcodeSymbols['E'] = new PDFBarcodeSymbol('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
      barcodeSymbols['F'] = new PDFBarcodeSymbol('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
      barcodeSymbols['G'] = new PDFBarcodeSymbol('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
      barcodeSymbols['H'] = new PDFBarcodeSymbol('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
      barcodeSymbols['I'] = new PDFBarcodeSymbol('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
      barcodeSymbols['J'] = new PDFBarcodeSymbol('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
      barcodeSymbols['K'] = new PDFBarcodeSymbol('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
      barcodeSymbols['L'] = new PDFBarcodeSymbol('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
      barcodeSymbols['M'] = new PDFBarcodeSymbol('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
      barcodeSymbols['N'] = new PDFBarcodeSymbol('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
      barcodeSymbols['O'] = new PDFBarcodeSymbol('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
      barcodeSymbols['P'] = new PDFBarcodeSymbol('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
      barcodeSymbols['Q'] = new PDFBarcodeSymbol('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
      barcodeSymbols['R'] = new PDFBarcodeSymbol('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
      barcodeSymbols['S'] = new PDFBarcodeSymbol('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
      barcodeSymbols['T'] = new PDFBarcodeSymbol('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
      barcodeSymbols['U'] = new PDFBarcodeSymbol('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
      barcodeSymbols['V'] = new PDFBarcodeSymbol('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
      barcodeSymbols['W'] = new PDFBarcodeSymbol('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
      barcodeSymbols['X'] = new PDFBarcodeSymbol('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
      barcodeSymbols['Y'] = new PDFBarcodeSymbol('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
      barcodeSymbols['Z'] = new PDFBarcodeSymbol('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
      barcodeSymbols['['] = new PDFBarcodeSymbol('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
      // The backslash key has to be written as the escaped literal '\\' in both places. Its
      // pattern is one of the first in the table to use a width of 4, while still totalling 11
      // modules.
      barcodeSymbols['\\'] = new PDFBarcodeSymbol('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
      barcodeSymbols[']'] = new PDFBarcodeSymbol(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
      barcodeSymbols['^'] = new PDFBarcodeSymbol('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
      barcodeSymbols['_'] = new PDFBarcodeSymbol('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 }); 
      barcodeSymbols['`'] = new PDFBarcodeSymbol('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
      barcodeSymbols['a'] = new PDFBarcodeSymbol('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
      barcodeSymbols['b'] = new PDFBarcodeSymbol('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
      barcodeSymbols['c'] = new PDFBarcodeSymbol('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
      barcodeSymbols['d'] = new PDFBarcodeSymbol('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
      barcodeSymbols['e'] = new PDFBarcodeSymbol('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
      barcodeSymbols['f'] = new PDFBarcodeSymbol('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
      barcodeSymbols['g'] = new PDFBarcodeSymbol('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
      barcodeSymbols['h'] = new PDFBarcodeSymbol('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
      barcodeSymbols['i'] = new PDFBarcodeSymbol('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
      barcodeSymbols['j'] = new PDFBarcodeSymbol('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
      barcodeSymbols['k'] = new PDFBarcodeSymbol('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
      barcodeSymbols['l'] = new PDFBarcodeSymbol('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
      barcodeSymbols['m'] = new PDFBarcodeSymbol('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
      barcodeSymbols['n'] = new PDFBarcodeSymbol('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
      barcodeSymbols['o'] = new PDFBarcodeSymbol('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
      barcodeSymbols['p'] = new PDFBarcodeSymbol('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
      barcodeSymbols['q'] = new PDFBarcodeSymbol('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
      barcodeSymbols['r'] = new PDFBarcodeSymbol('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
      barcodeSymbols['s'] = new PDFBarcodeSymbol('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
      barcodeSymbols['t'] = new PDFBarcodeSymbol('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
      barcodeSymbols['u'] = new PDFBarcodeSymbol('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
      barcodeSymbols['v'] = new PDFBarcodeSymbol('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
      barcodeSymbols['w'] = new PDFBarcodeSymbol('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
      barcodeSymbols['x'] = new PDFBarcodeSymbol('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
      barcodeSymbols['y'] = new PDFBarcodeSymbol('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
      barcodeSymbols['z'] = new PDFBarcodeSymbol('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
      barcodeSymbols['{'] = new PDFBarcodeSymbol('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
      barcodeSymbols['|'] = new PDFBarcodeSymbol('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
      barcodeSymbols['}'] = new PDFBarcodeSymbol('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
      barcodeSymbols['~'] = new PDFBarcodeSymbol('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
      // The DEL character, code 127, is the last ASCII entry: 127 - 32 = 95. All values from 0 to
      // 95 are thus tied to the character codes 32 to 127.
      barcodeSymbols['\x7F'] = new PDFBarcodeSymbol('\x7F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
      // The five keys from here on lie above the ASCII range, so they cannot clash with ordinary
      // data characters. Their values (102, 97, 96, 100, 98) are not in key order and are set one
      // by one rather than by the minus-32 rule. The 'ô' key is the same character as ShiftSymbol.
      barcodeSymbols['ð'] = new PDFBarcodeSymbol('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
      barcodeSymbols['ñ'] = new PDFBarcodeSymbol('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			barcodeSymbols['ò'] = new PDFBarcodeSymbol('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			barcodeSymbols['ó'] = new PDFBarcodeSymbol('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
      barcodeSymbols['ô'] = new PDFBarcodeSymbol('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
      // The literal key 'ü' is the same character as CodeCSymbol (0x00FC), so the key and the
      // element's character match. The next line does the same with 'ú' and CodeASymbol (0x00FA),
      // with value 101.
      barcodeSymbols['ü'] = new PDFBarcodeSymbol(CodeCSymbol, 99, new byte[] { 1, 1, 3, 1, 4, 1 });
      barcodeSymbols['ú'] = new PDFBarcodeSymbol(CodeASymbol, 101, new byte[] { 3, 1, 1, 1, 4, 1 });
      // Start entry used through startSymbol. Its value 104 is the highest value in the table, and
      // its six widths still sum to 11.
      barcodeSymbols['ý'] = new PDFBarcodeSymbol('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
      // Unlike every other entry, this one has seven widths summing to 13 (2+3+3+1+1+1+2). Its
      // value of -1 lies outside the 0 to 104 range the other entries use.
      barcodeSymbols['ÿ'] = new PDFBarcodeSymbol('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}
		/// <summary>
		/// Returns the data in the format applicable to code set B.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			// Code set B needs no change to the text, so the string is returned as received:
			// nothing is filtered, mapped or padded, and a null argument comes back as null.
			return originalData;
		}
  }
}
