/*
 * Encodes a string of decimal digits as a barcode by turning each pair of digits into one symbol
 * character and looking up that character's bar pattern in a table. Initialize fills the table
 * with one element for every pair value 0..99, plus one start entry and one stop entry.
 * GetBarcodeSymbols appends any checksum characters to the data and has GetDataToEncode pad and
 * pair the digits. It then wraps the result in the start and stop characters when they are shown.
 * The start and stop characters chosen in Initialize must equal the keys of their table entries,
 * because the symbol string refers to those entries only by character.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Interleaved 2 of 5 barcode.
	/// </summary>
    public class PDFCode25InterleavedBarcode : PDFCode25Barcode
    {
        #region ctor
        /// <summary>
        /// Constructor.
        /// </summary>
		public PDFCode25InterleavedBarcode()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="left"></param>
		/// <param name="top"></param>
		public PDFCode25InterleavedBarcode(string data, double left, double top) : base(data, left, top)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="data"></param>
		public PDFCode25InterleavedBarcode(string data) : this(data, 0, 0)
		{
		}
        #endregion

        #region custom methods
        /// <see cref="PDFBarcode.Initialize"/>
        protected override void  Initialize()
		{
			// The start and stop characters are set to codes 254 and 255, which no digit pair can
			// produce, since pairs only reach 99. This keeps them apart from the data symbols in
			// the same table, and they must stay equal to the keys used for the start and stop
			// entries below.
			this.startSymbol = (char) 254;
			this.stopSymbol = (char) 255;
			// Only the ten decimal digits are listed here, while the table below is keyed by pair
			// codes. A key such as '5' therefore stands for the pair "53" (code 53), not for the
			// digit five.
			this.allowedSymbols = "0123456789";
			// These settings are fixed for this variant and are set before the table is filled, so
			// every instance starts with the same gap and wide-to-narrow values whatever the base
			// class defaults are.
			this.intercharacterGapSize = 0.0;
			this.wideToNarrowRatio = 3.0;

			// Each element is keyed by the character whose code equals its second argument, from 0
			// up to 99. GetDataToEncode emits exactly such characters, one per digit pair, so all
			// hundred keys must be present. Removing or rekeying one breaks the lookup for that
			// pair, for example "07" becomes '\x0007'. Each data element carries ten pattern
			// entries.
			this.barcodeSymbols['\x0000'] = new BarcodeSymbols.BarcodeSymbolElement('\x0000', 0, new byte[]{1, 1, 1, 1, 2, 2, 2, 2, 1, 1});
			this.barcodeSymbols['\x0001'] = new BarcodeSymbols.BarcodeSymbolElement('\x0001', 1, new byte[]{1, 2, 1, 1, 2, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x0002'] = new BarcodeSymbols.BarcodeSymbolElement('\x0002', 2, new byte[]{1, 1, 1, 2, 2, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x0003'] = new BarcodeSymbols.BarcodeSymbolElement('\x0003', 3, new byte[]{1, 2, 1, 2, 2, 1, 2, 1, 1, 1});
			this.barcodeSymbols['\x0004'] = new BarcodeSymbols.BarcodeSymbolElement('\x0004', 4, new byte[]{1, 1, 1, 1, 2, 2, 2, 1, 1, 2});
			this.barcodeSymbols['\x0005'] = new BarcodeSymbols.BarcodeSymbolElement('\x0005', 5, new byte[]{1, 2, 1, 1, 2, 2, 2, 1, 1, 1});
			this.barcodeSymbols['\x0006'] = new BarcodeSymbols.BarcodeSymbolElement('\x0006', 6, new byte[]{1, 1, 1, 2, 2, 2, 2, 1, 1, 1});
			this.barcodeSymbols['\x0007'] = new BarcodeSymbols.BarcodeSymbolElement('\x0007', 7, new byte[]{1, 1, 1, 1, 2, 1, 2, 2, 1, 2});
			this.barcodeSymbols['\x0008'] = new BarcodeSymbols.BarcodeSymbolElement('\x0008', 8, new byte[]{1, 2, 1, 1, 2, 1, 2, 2, 1, 1});
			this.barcodeSymbols['\x0009'] = new BarcodeSymbols.BarcodeSymbolElement('\x0009', 9, new byte[]{1, 1, 1, 2, 2, 1, 2, 2, 1, 1});
			this.barcodeSymbols['\x000a'] = new BarcodeSymbols.BarcodeSymbolElement('\x000a', 10, new byte[]{2, 1, 1, 1, 1, 2, 1, 2, 2, 1});
			this.barcodeSymbols['\x000b'] = new BarcodeSymbols.BarcodeSymbolElement('\x000b', 11, new byte[]{2, 2, 1, 1, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x000c'] = new BarcodeSymbols.BarcodeSymbolElement('\x000c', 12, new byte[]{2, 1, 1, 2, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x000d'] = new BarcodeSymbols.BarcodeSymbolElement('\x000d', 13, new byte[]{2, 2, 1, 2, 1, 1, 1, 1, 2, 1});
			this.barcodeSymbols['\x000e'] = new BarcodeSymbols.BarcodeSymbolElement('\x000e', 14, new byte[]{2, 1, 1, 1, 1, 2, 1, 1, 2, 2});
			this.barcodeSymbols['\x000f'] = new BarcodeSymbols.BarcodeSymbolElement('\x000f', 15, new byte[]{2, 2, 1, 1, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x0010'] = new BarcodeSymbols.BarcodeSymbolElement('\x0010', 16, new byte[]{2, 1, 1, 2, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x0011'] = new BarcodeSymbols.BarcodeSymbolElement('\x0011', 17, new byte[]{2, 1, 1, 1, 1, 1, 1, 2, 2, 2});
			this.barcodeSymbols['\x0012'] = new BarcodeSymbols.BarcodeSymbolElement('\x0012', 18, new byte[]{2, 2, 1, 1, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x0013'] = new BarcodeSymbols.BarcodeSymbolElement('\x0013', 19, new byte[]{2, 1, 1, 2, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x0014'] = new BarcodeSymbols.BarcodeSymbolElement('\x0014', 20, new byte[]{1, 1, 2, 1, 1, 2, 1, 2, 2, 1});
			this.barcodeSymbols['\x0015'] = new BarcodeSymbols.BarcodeSymbolElement('\x0015', 21, new byte[]{1, 2, 2, 1, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x0016'] = new BarcodeSymbols.BarcodeSymbolElement('\x0016', 22, new byte[]{1, 1, 2, 2, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x0017'] = new BarcodeSymbols.BarcodeSymbolElement('\x0017', 23, new byte[]{1, 2, 2, 2, 1, 1, 1, 1, 2, 1});
			this.barcodeSymbols['\x0018'] = new BarcodeSymbols.BarcodeSymbolElement('\x0018', 24, new byte[]{1, 1, 2, 1, 1, 2, 1, 1, 2, 2});
			this.barcodeSymbols['\x0019'] = new BarcodeSymbols.BarcodeSymbolElement('\x0019', 25, new byte[]{1, 2, 2, 1, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x001a'] = new BarcodeSymbols.BarcodeSymbolElement('\x001a', 26, new byte[]{1, 1, 2, 2, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x001b'] = new BarcodeSymbols.BarcodeSymbolElement('\x001b', 27, new byte[]{1, 1, 2, 1, 1, 1, 1, 2, 2, 2});
			this.barcodeSymbols['\x001c'] = new BarcodeSymbols.BarcodeSymbolElement('\x001c', 28, new byte[]{1, 2, 2, 1, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x001d'] = new BarcodeSymbols.BarcodeSymbolElement('\x001d', 29, new byte[]{1, 1, 2, 2, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x001e'] = new BarcodeSymbols.BarcodeSymbolElement('\x001e', 30, new byte[]{2, 1, 2, 1, 1, 2, 1, 2, 1, 1});
			this.barcodeSymbols['\x001f'] = new BarcodeSymbols.BarcodeSymbolElement('\x001f', 31, new byte[]{2, 2, 2, 1, 1, 1, 1, 1, 1, 2});
			// Printable characters appear as keys from here on only because their codes fall in
			// the 32..99 range of pair values. A space is the pair "32" and 'A' is the pair "65";
			// letters and punctuation in the input data are not encodable through this table.
			this.barcodeSymbols[' '] = new BarcodeSymbols.BarcodeSymbolElement(' ', 32, new byte[]{2, 1, 2, 2, 1, 1, 1, 1, 1, 2});
			this.barcodeSymbols['!'] = new BarcodeSymbols.BarcodeSymbolElement('!', 33, new byte[]{2, 2, 2, 2, 1, 1, 1, 1, 1, 1});
			this.barcodeSymbols['"'] = new BarcodeSymbols.BarcodeSymbolElement('"', 34, new byte[]{2, 1, 2, 1, 1, 2, 1, 1, 1, 2});
			this.barcodeSymbols['#'] = new BarcodeSymbols.BarcodeSymbolElement('#', 35, new byte[]{2, 2, 2, 1, 1, 2, 1, 1, 1, 1});
			this.barcodeSymbols['$'] = new BarcodeSymbols.BarcodeSymbolElement('$', 36, new byte[]{2, 1, 2, 2, 1, 2, 1, 1, 1, 1});
			this.barcodeSymbols['%'] = new BarcodeSymbols.BarcodeSymbolElement('%', 37, new byte[]{2, 1, 2, 1, 1, 1, 1, 2, 1, 2});
			this.barcodeSymbols['&'] = new BarcodeSymbols.BarcodeSymbolElement('&', 38, new byte[]{2, 2, 2, 1, 1, 1, 1, 2, 1, 1});
			this.barcodeSymbols['\''] = new BarcodeSymbols.BarcodeSymbolElement('\'', 39, new byte[]{2, 1, 2, 2, 1, 1, 1, 2, 1, 1});
			this.barcodeSymbols['('] = new BarcodeSymbols.BarcodeSymbolElement('(', 40, new byte[]{1, 1, 1, 1, 2, 2, 1, 2, 2, 1});
			this.barcodeSymbols[')'] = new BarcodeSymbols.BarcodeSymbolElement(')', 41, new byte[]{1, 2, 1, 1, 2, 1, 1, 1, 2, 2});
			this.barcodeSymbols['*'] = new BarcodeSymbols.BarcodeSymbolElement('*', 42, new byte[]{1, 1, 1, 2, 2, 1, 1, 1, 2, 2});
			this.barcodeSymbols['+'] = new BarcodeSymbols.BarcodeSymbolElement('+', 43, new byte[]{1, 2, 1, 2, 2, 1, 1, 1, 2, 1});
			this.barcodeSymbols[','] = new BarcodeSymbols.BarcodeSymbolElement(',', 44, new byte[]{1, 1, 1, 1, 2, 2, 1, 1, 2, 2});
			this.barcodeSymbols['-'] = new BarcodeSymbols.BarcodeSymbolElement('-', 45, new byte[]{1, 2, 1, 1, 2, 2, 1, 1, 2, 1});
			this.barcodeSymbols['.'] = new BarcodeSymbols.BarcodeSymbolElement('.', 46, new byte[]{1, 1, 1, 2, 2, 2, 1, 1, 2, 1});
			this.barcodeSymbols['/'] = new BarcodeSymbols.BarcodeSymbolElement('/', 47, new byte[]{1, 1, 1, 1, 2, 1, 1, 2, 2, 2});
			this.barcodeSymbols['0'] = new BarcodeSymbols.BarcodeSymbolElement('0', 48, new byte[]{1, 2, 1, 1, 2, 1, 1, 2, 2, 1});
			this.barcodeSymbols['1'] = new BarcodeSymbols.BarcodeSymbolElement('1', 49, new byte[]{1, 1, 1, 2, 2, 1, 1, 2, 2, 1});
			this.barcodeSymbols['2'] = new BarcodeSymbols.BarcodeSymbolElement('2', 50, new byte[]{2, 1, 1, 1, 2, 2, 1, 2, 1, 1});
			this.barcodeSymbols['3'] = new BarcodeSymbols.BarcodeSymbolElement('3', 51, new byte[]{2, 2, 1, 1, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['4'] = new BarcodeSymbols.BarcodeSymbolElement('4', 52, new byte[]{2, 1, 1, 2, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['5'] = new BarcodeSymbols.BarcodeSymbolElement('5', 53, new byte[]{2, 2, 1, 2, 2, 1, 1, 1, 1, 1});
			this.barcodeSymbols['6'] = new BarcodeSymbols.BarcodeSymbolElement('6', 54, new byte[]{2, 1, 1, 1, 2, 2, 1, 1, 1, 2});
			this.barcodeSymbols['7'] = new BarcodeSymbols.BarcodeSymbolElement('7', 55, new byte[]{2, 2, 1, 1, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['8'] = new BarcodeSymbols.BarcodeSymbolElement('8', 56, new byte[]{2, 1, 1, 2, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['9'] = new BarcodeSymbols.BarcodeSymbolElement('9', 57, new byte[]{2, 1, 1, 1, 2, 1, 1, 2, 1, 2});
			this.barcodeSymbols[':'] = new BarcodeSymbols.BarcodeSymbolElement(':', 58, new byte[]{2, 2, 1, 1, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols[';'] = new BarcodeSymbols.BarcodeSymbolElement(';', 59, new byte[]{2, 1, 1, 2, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['<'] = new BarcodeSymbols.BarcodeSymbolElement('<', 60, new byte[]{1, 1, 2, 1, 2, 2, 1, 2, 1, 1});
			this.barcodeSymbols['='] = new BarcodeSymbols.BarcodeSymbolElement('=', 61, new byte[]{1, 2, 2, 1, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['>'] = new BarcodeSymbols.BarcodeSymbolElement('>', 62, new byte[]{1, 1, 2, 2, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['?'] = new BarcodeSymbols.BarcodeSymbolElement('?', 63, new byte[]{1, 2, 2, 2, 2, 1, 1, 1, 1, 1});
			this.barcodeSymbols['@'] = new BarcodeSymbols.BarcodeSymbolElement('@', 64, new byte[]{1, 1, 2, 1, 2, 2, 1, 1, 1, 2});
			this.barcodeSymbols['A'] = new BarcodeSymbols.BarcodeSymbolElement('A', 65, new byte[]{1, 2, 2, 1, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['B'] = new BarcodeSymbols.BarcodeSymbolElement('B', 66, new byte[]{1, 1, 2, 2, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['C'] = new BarcodeSymbols.BarcodeSymbolElement('C', 67, new byte[]{1, 1, 2, 1, 2, 1, 1, 2, 1, 2});
			this.barcodeSymbols['D'] = new BarcodeSymbols.BarcodeSymbolElement('D', 68, new byte[]{1, 2, 2, 1, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['E'] = new BarcodeSymbols.BarcodeSymbolElement('E', 69, new byte[]{1, 1, 2, 2, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['F'] = new BarcodeSymbols.BarcodeSymbolElement('F', 70, new byte[]{1, 1, 1, 1, 1, 2, 2, 2, 2, 1});
			this.barcodeSymbols['G'] = new BarcodeSymbols.BarcodeSymbolElement('G', 71, new byte[]{1, 2, 1, 1, 1, 1, 2, 1, 2, 2});
			this.barcodeSymbols['H'] = new BarcodeSymbols.BarcodeSymbolElement('H', 72, new byte[]{1, 1, 1, 2, 1, 1, 2, 1, 2, 2});
			this.barcodeSymbols['I'] = new BarcodeSymbols.BarcodeSymbolElement('I', 73, new byte[]{1, 2, 1, 2, 1, 1, 2, 1, 2, 1});
			this.barcodeSymbols['J'] = new BarcodeSymbols.BarcodeSymbolElement('J', 74, new byte[]{1, 1, 1, 1, 1, 2, 2, 1, 2, 2});
			this.barcodeSymbols['K'] = new BarcodeSymbols.BarcodeSymbolElement('K', 75, new byte[]{1, 2, 1, 1, 1, 2, 2, 1, 2, 1});
			this.barcodeSymbols['L'] = new BarcodeSymbols.BarcodeSymbolElement('L', 76, new byte[]{1, 1, 1, 2, 1, 2, 2, 1, 2, 1});
			this.barcodeSymbols['M'] = new BarcodeSymbols.BarcodeSymbolElement('M', 77, new byte[]{1, 1, 1, 1, 1, 1, 2, 2, 2, 2});
			this.barcodeSymbols['N'] = new BarcodeSymbols.BarcodeSymbolElement('N', 78, new byte[]{1, 2, 1, 1, 1, 1, 2, 2, 2, 1});
			this.barcodeSymbols['O'] = new BarcodeSymbols.BarcodeSymbolElement('O', 79, new byte[]{1, 1, 1, 2, 1, 1, 2, 2, 2, 1});
			this.barcodeSymbols['P'] = new BarcodeSymbols.BarcodeSymbolElement('P', 80, new byte[]{2, 1, 1, 1, 1, 2, 2, 2, 1, 1});
			this.barcodeSymbols['Q'] = new BarcodeSymbols.BarcodeSymbolElement('Q', 81, new byte[]{2, 2, 1, 1, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['R'] = new BarcodeSymbols.BarcodeSymbolElement('R', 82, new byte[]{2, 1, 1, 2, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['S'] = new BarcodeSymbols.BarcodeSymbolElement('S', 83, new byte[]{2, 2, 1, 2, 1, 1, 2, 1, 1, 1});
			this.barcodeSymbols['T'] = new BarcodeSymbols.BarcodeSymbolElement('T', 84, new byte[]{2, 1, 1, 1, 1, 2, 2, 1, 1, 2});
			this.barcodeSymbols['U'] = new BarcodeSymbols.BarcodeSymbolElement('U', 85, new byte[]{2, 2, 1, 1, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['V'] = new BarcodeSymbols.BarcodeSymbolElement('V', 86, new byte[]{2, 1, 1, 2, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['W'] = new BarcodeSymbols.BarcodeSymbolElement('W', 87, new byte[]{2, 1, 1, 1, 1, 1, 2, 2, 1, 2});
			this.barcodeSymbols['X'] = new BarcodeSymbols.BarcodeSymbolElement('X', 88, new byte[]{2, 2, 1, 1, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['Y'] = new BarcodeSymbols.BarcodeSymbolElement('Y', 89, new byte[]{2, 1, 1, 2, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['Z'] = new BarcodeSymbols.BarcodeSymbolElement('Z', 90, new byte[]{1, 1, 2, 1, 1, 2, 2, 2, 1, 1});
			this.barcodeSymbols['['] = new BarcodeSymbols.BarcodeSymbolElement('[', 91, new byte[]{1, 2, 2, 1, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x005c'] = new BarcodeSymbols.BarcodeSymbolElement('\x005c', 92, new byte[]{1, 1, 2, 2, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols[']'] = new BarcodeSymbols.BarcodeSymbolElement(']', 93, new byte[]{1, 2, 2, 2, 1, 1, 2, 1, 1, 1});
			this.barcodeSymbols['^'] = new BarcodeSymbols.BarcodeSymbolElement('^', 94, new byte[]{1, 1, 2, 1, 1, 2, 2, 1, 1, 2});
			this.barcodeSymbols['_'] = new BarcodeSymbols.BarcodeSymbolElement('_', 95, new byte[]{1, 2, 2, 1, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['`'] = new BarcodeSymbols.BarcodeSymbolElement('`', 96, new byte[]{1, 1, 2, 2, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['a'] = new BarcodeSymbols.BarcodeSymbolElement('a', 97, new byte[]{1, 1, 2, 1, 1, 1, 2, 2, 1, 2});
			this.barcodeSymbols['b'] = new BarcodeSymbols.BarcodeSymbolElement('b', 98, new byte[]{1, 2, 2, 1, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['c'] = new BarcodeSymbols.BarcodeSymbolElement('c', 99, new byte[]{1, 1, 2, 2, 1, 1, 2, 2, 1, 1});

			// This is the start entry, keyed by the same character as startSymbol, with four
			// pattern entries and a value of 0. If startSymbol changes, this key has to change
			// with it, or the start character in the symbol string will have no table entry.
			this.barcodeSymbols['\u00fe'] = new BarcodeSymbols.BarcodeSymbolElement('\u00fe', 0, new byte[]{1, 1, 1, 1});

			// This is the stop entry, keyed to match stopSymbol, with three pattern entries and a
			// value of 0. Like the start entry, it lies outside the 0..99 pair range, so it cannot
			// collide with a data symbol.
			this.barcodeSymbols['\u00ff'] = new BarcodeSymbols.BarcodeSymbolElement('\u00ff', 0, new byte[]{2, 1, 1});
		}
		
		/// <see cref="PDFCode25Barcode.GetBarcodeSymbols"/>
		protected override string GetBarcodeSymbols()
		{
			// The start character is left out either when displayStartStopSymbols is false or when
			// startSymbol is the zero character. The zero character is also the key for the pair
			// "00", so it cannot double as a start marker.
			string start, stop;
			if (this.startSymbol == '\x0000' || this.displayStartStopSymbols == false)
				start = "";
			else
				start = new string(this.startSymbol, 1);

			// The same rule applies to the stop character. The two checks are independent, so a
			// zero startSymbol with a non-zero stopSymbol yields a stop character without a start
			// one.
			if (this.stopSymbol == '\x0000' || this.displayStartStopSymbols == false)
				stop = "";
			else
				stop = new string(this.stopSymbol, 1);

			// A null result from GetCheckSumSymbols means no checksum, and the checksum string
			// then stays empty. Any characters it returns must be decimal digits, because they are
			// paired and parsed together with the data.
			char[] checkSymbols = null;
			string checkSymbolsStr = "";

			checkSymbols = this.GetCheckSumSymbols();
			if (checkSymbols != null)
			{
				// The checksum characters are concatenated in array order; an empty array gives
				// the same result as null.
				for (int i = 0; i < checkSymbols.Length; i ++)
					checkSymbolsStr += checkSymbols[i];
			}
			
			// The checksum is appended before pairing, so padding and pairing cover data and
			// checksum together. For example, data "1234" with checksum '5' becomes "12345", which
			// is padded to "012345" and gives the symbols \x01, \x17 and '-' (codes 1, 23, 45),
			// placed between the start and stop characters. If data is null, C# concatenation
			// treats it as empty, so only the checksum digits are encoded.
			string result = start + this.GetDataToEncode(this.data + checkSymbolsStr) + stop;
			
			return result;
		}

		/// <see cref="PDFCode25Barcode.GetDataToEncode"/>
		protected override string GetDataToEncode(string originalData)
		{
			// The method turns a digit string into one character per pair of digits, and the code
			// of each character equals the two-digit number. An empty input gives an empty result.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string dataToEncode = originalData;
			// An odd number of digits gets a leading "0" so every character has a partner. For
			// example, "123" becomes "0123", giving codes 1 and 23. The zero is added in front, so
			// the numeric value is unchanged.
			if (dataToEncode.Length % 2 == 1)
				dataToEncode = "0" + dataToEncode;
			for (int i = 0; i < dataToEncode.Length; i +=2)
			{
				// Each two-character slice is read as a base-ten number from 0 to 99. A non-digit
				// character makes int.Parse throw a FormatException, and no partial result is
				// returned.
				string charSubstring = dataToEncode.Substring(i, 2);
				// Casting the number to char gives the table key directly. The pair "45" becomes
				// the character with code 45 ('-'), whose table element has value 45.
				char symbol = (char)int.Parse(charSubstring);
				sb.Append(symbol);
			}
			// The returned string holds only characters with codes 0..99; GetBarcodeSymbols adds
			// the start and stop characters around it.
			return sb.ToString();
		}
        #endregion
    }
}
