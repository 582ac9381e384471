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
			// 254 and 255 lie above the highest pair key, 99, so the start and stop entries can
			// never collide with a digit pair.
			this.startSymbol = (char) 254;
			this.stopSymbol = (char) 255;
			// Input digits are limited to 0-9. The pair keys 0-99 built below are internal, not
			// characters a caller types.
			this.allowedSymbols = "0123456789";
			// Pairs are drawn edge to edge. The first and last elements of each pair pattern
			// already serve as the separation, so no extra gap is added.
			this.intercharacterGapSize = 0.0;
			// A wide element is drawn at three times the narrow width.
			this.wideToNarrowRatio = 3.0;

			// Every pair entry holds ten widths, with 1 for a narrow element and 2 for a wide one.
			// The even positions are the five bars of the first digit and the odd positions are
			// the five spaces of the second digit. For example, pair 00 reads bars 1,1,2,2,1 and
			// spaces 1,1,2,2,1. Each digit has exactly two wide elements, so any change to one row
			// must keep both digits' patterns consistent with the other rows.
			this.barcodeSymbols['\x0000'] = new pdf4net_symbol01.pdf4net_symbol08('\x0000', 0, new byte[]{1, 1, 1, 1, 2, 2, 2, 2, 1, 1});
			this.barcodeSymbols['\x0001'] = new pdf4net_symbol01.pdf4net_symbol08('\x0001', 1, new byte[]{1, 2, 1, 1, 2, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x0002'] = new pdf4net_symbol01.pdf4net_symbol08('\x0002', 2, new byte[]{1, 1, 1, 2, 2, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x0003'] = new pdf4net_symbol01.pdf4net_symbol08('\x0003', 3, new byte[]{1, 2, 1, 2, 2, 1, 2, 1, 1, 1});
			this.barcodeSymbols['\x0004'] = new pdf4net_symbol01.pdf4net_symbol08('\x0004', 4, new byte[]{1, 1, 1, 1, 2, 2, 2, 1, 1, 2});
			this.barcodeSymbols['\x0005'] = new pdf4net_symbol01.pdf4net_symbol08('\x0005', 5, new byte[]{1, 2, 1, 1, 2, 2, 2, 1, 1, 1});
			this.barcodeSymbols['\x0006'] = new pdf4net_symbol01.pdf4net_symbol08('\x0006', 6, new byte[]{1, 1, 1, 2, 2, 2, 2, 1, 1, 1});
			this.barcodeSymbols['\x0007'] = new pdf4net_symbol01.pdf4net_symbol08('\x0007', 7, new byte[]{1, 1, 1, 1, 2, 1, 2, 2, 1, 2});
			this.barcodeSymbols['\x0008'] = new pdf4net_symbol01.pdf4net_symbol08('\x0008', 8, new byte[]{1, 2, 1, 1, 2, 1, 2, 2, 1, 1});
			this.barcodeSymbols['\x0009'] = new pdf4net_symbol01.pdf4net_symbol08('\x0009', 9, new byte[]{1, 1, 1, 2, 2, 1, 2, 2, 1, 1});
			this.barcodeSymbols['\x000a'] = new pdf4net_symbol01.pdf4net_symbol08('\x000a', 10, new byte[]{2, 1, 1, 1, 1, 2, 1, 2, 2, 1});
			this.barcodeSymbols['\x000b'] = new pdf4net_symbol01.pdf4net_symbol08('\x000b', 11, new byte[]{2, 2, 1, 1, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x000c'] = new pdf4net_symbol01.pdf4net_symbol08('\x000c', 12, new byte[]{2, 1, 1, 2, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x000d'] = new pdf4net_symbol01.pdf4net_symbol08('\x000d', 13, new byte[]{2, 2, 1, 2, 1, 1, 1, 1, 2, 1});
			this.barcodeSymbols['\x000e'] = new pdf4net_symbol01.pdf4net_symbol08('\x000e', 14, new byte[]{2, 1, 1, 1, 1, 2, 1, 1, 2, 2});
			this.barcodeSymbols['\x000f'] = new pdf4net_symbol01.pdf4net_symbol08('\x000f', 15, new byte[]{2, 2, 1, 1, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x0010'] = new pdf4net_symbol01.pdf4net_symbol08('\x0010', 16, new byte[]{2, 1, 1, 2, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x0011'] = new pdf4net_symbol01.pdf4net_symbol08('\x0011', 17, new byte[]{2, 1, 1, 1, 1, 1, 1, 2, 2, 2});
			this.barcodeSymbols['\x0012'] = new pdf4net_symbol01.pdf4net_symbol08('\x0012', 18, new byte[]{2, 2, 1, 1, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x0013'] = new pdf4net_symbol01.pdf4net_symbol08('\x0013', 19, new byte[]{2, 1, 1, 2, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x0014'] = new pdf4net_symbol01.pdf4net_symbol08('\x0014', 20, new byte[]{1, 1, 2, 1, 1, 2, 1, 2, 2, 1});
			this.barcodeSymbols['\x0015'] = new pdf4net_symbol01.pdf4net_symbol08('\x0015', 21, new byte[]{1, 2, 2, 1, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x0016'] = new pdf4net_symbol01.pdf4net_symbol08('\x0016', 22, new byte[]{1, 1, 2, 2, 1, 1, 1, 1, 2, 2});
			this.barcodeSymbols['\x0017'] = new pdf4net_symbol01.pdf4net_symbol08('\x0017', 23, new byte[]{1, 2, 2, 2, 1, 1, 1, 1, 2, 1});
			this.barcodeSymbols['\x0018'] = new pdf4net_symbol01.pdf4net_symbol08('\x0018', 24, new byte[]{1, 1, 2, 1, 1, 2, 1, 1, 2, 2});
			this.barcodeSymbols['\x0019'] = new pdf4net_symbol01.pdf4net_symbol08('\x0019', 25, new byte[]{1, 2, 2, 1, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x001a'] = new pdf4net_symbol01.pdf4net_symbol08('\x001a', 26, new byte[]{1, 1, 2, 2, 1, 2, 1, 1, 2, 1});
			this.barcodeSymbols['\x001b'] = new pdf4net_symbol01.pdf4net_symbol08('\x001b', 27, new byte[]{1, 1, 2, 1, 1, 1, 1, 2, 2, 2});
			this.barcodeSymbols['\x001c'] = new pdf4net_symbol01.pdf4net_symbol08('\x001c', 28, new byte[]{1, 2, 2, 1, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x001d'] = new pdf4net_symbol01.pdf4net_symbol08('\x001d', 29, new byte[]{1, 1, 2, 2, 1, 1, 1, 2, 2, 1});
			this.barcodeSymbols['\x001e'] = new pdf4net_symbol01.pdf4net_symbol08('\x001e', 30, new byte[]{2, 1, 2, 1, 1, 2, 1, 2, 1, 1});
			this.barcodeSymbols['\x001f'] = new pdf4net_symbol01.pdf4net_symbol08('\x001f', 31, new byte[]{2, 2, 2, 1, 1, 1, 1, 1, 1, 2});
			this.barcodeSymbols[' '] = new pdf4net_symbol01.pdf4net_symbol08(' ', 32, new byte[]{2, 1, 2, 2, 1, 1, 1, 1, 1, 2});
			this.barcodeSymbols['!'] = new pdf4net_symbol01.pdf4net_symbol08('!', 33, new byte[]{2, 2, 2, 2, 1, 1, 1, 1, 1, 1});
			this.barcodeSymbols['"'] = new pdf4net_symbol01.pdf4net_symbol08('"', 34, new byte[]{2, 1, 2, 1, 1, 2, 1, 1, 1, 2});
			this.barcodeSymbols['#'] = new pdf4net_symbol01.pdf4net_symbol08('#', 35, new byte[]{2, 2, 2, 1, 1, 2, 1, 1, 1, 1});
			this.barcodeSymbols['$'] = new pdf4net_symbol01.pdf4net_symbol08('$', 36, new byte[]{2, 1, 2, 2, 1, 2, 1, 1, 1, 1});
			this.barcodeSymbols['%'] = new pdf4net_symbol01.pdf4net_symbol08('%', 37, new byte[]{2, 1, 2, 1, 1, 1, 1, 2, 1, 2});
			this.barcodeSymbols['&'] = new pdf4net_symbol01.pdf4net_symbol08('&', 38, new byte[]{2, 2, 2, 1, 1, 1, 1, 2, 1, 1});
			this.barcodeSymbols['\''] = new pdf4net_symbol01.pdf4net_symbol08('\'', 39, new byte[]{2, 1, 2, 2, 1, 1, 1, 2, 1, 1});
			this.barcodeSymbols['('] = new pdf4net_symbol01.pdf4net_symbol08('(', 40, new byte[]{1, 1, 1, 1, 2, 2, 1, 2, 2, 1});
			this.barcodeSymbols[')'] = new pdf4net_symbol01.pdf4net_symbol08(')', 41, new byte[]{1, 2, 1, 1, 2, 1, 1, 1, 2, 2});
			this.barcodeSymbols['*'] = new pdf4net_symbol01.pdf4net_symbol08('*', 42, new byte[]{1, 1, 1, 2, 2, 1, 1, 1, 2, 2});
			this.barcodeSymbols['+'] = new pdf4net_symbol01.pdf4net_symbol08('+', 43, new byte[]{1, 2, 1, 2, 2, 1, 1, 1, 2, 1});
			this.barcodeSymbols[','] = new pdf4net_symbol01.pdf4net_symbol08(',', 44, new byte[]{1, 1, 1, 1, 2, 2, 1, 1, 2, 2});
			this.barcodeSymbols['-'] = new pdf4net_symbol01.pdf4net_symbol08('-', 45, new byte[]{1, 2, 1, 1, 2, 2, 1, 1, 2, 1});
			this.barcodeSymbols['.'] = new pdf4net_symbol01.pdf4net_symbol08('.', 46, new byte[]{1, 1, 1, 2, 2, 2, 1, 1, 2, 1});
			this.barcodeSymbols['/'] = new pdf4net_symbol01.pdf4net_symbol08('/', 47, new byte[]{1, 1, 1, 1, 2, 1, 1, 2, 2, 2});
			this.barcodeSymbols['0'] = new pdf4net_symbol01.pdf4net_symbol08('0', 48, new byte[]{1, 2, 1, 1, 2, 1, 1, 2, 2, 1});
			this.barcodeSymbols['1'] = new pdf4net_symbol01.pdf4net_symbol08('1', 49, new byte[]{1, 1, 1, 2, 2, 1, 1, 2, 2, 1});
			this.barcodeSymbols['2'] = new pdf4net_symbol01.pdf4net_symbol08('2', 50, new byte[]{2, 1, 1, 1, 2, 2, 1, 2, 1, 1});
			this.barcodeSymbols['3'] = new pdf4net_symbol01.pdf4net_symbol08('3', 51, new byte[]{2, 2, 1, 1, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['4'] = new pdf4net_symbol01.pdf4net_symbol08('4', 52, new byte[]{2, 1, 1, 2, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['5'] = new pdf4net_symbol01.pdf4net_symbol08('5', 53, new byte[]{2, 2, 1, 2, 2, 1, 1, 1, 1, 1});
			this.barcodeSymbols['6'] = new pdf4net_symbol01.pdf4net_symbol08('6', 54, new byte[]{2, 1, 1, 1, 2, 2, 1, 1, 1, 2});
			this.barcodeSymbols['7'] = new pdf4net_symbol01.pdf4net_symbol08('7', 55, new byte[]{2, 2, 1, 1, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['8'] = new pdf4net_symbol01.pdf4net_symbol08('8', 56, new byte[]{2, 1, 1, 2, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['9'] = new pdf4net_symbol01.pdf4net_symbol08('9', 57, new byte[]{2, 1, 1, 1, 2, 1, 1, 2, 1, 2});
			this.barcodeSymbols[':'] = new pdf4net_symbol01.pdf4net_symbol08(':', 58, new byte[]{2, 2, 1, 1, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols[';'] = new pdf4net_symbol01.pdf4net_symbol08(';', 59, new byte[]{2, 1, 1, 2, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['<'] = new pdf4net_symbol01.pdf4net_symbol08('<', 60, new byte[]{1, 1, 2, 1, 2, 2, 1, 2, 1, 1});
			this.barcodeSymbols['='] = new pdf4net_symbol01.pdf4net_symbol08('=', 61, new byte[]{1, 2, 2, 1, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['>'] = new pdf4net_symbol01.pdf4net_symbol08('>', 62, new byte[]{1, 1, 2, 2, 2, 1, 1, 1, 1, 2});
			this.barcodeSymbols['?'] = new pdf4net_symbol01.pdf4net_symbol08('?', 63, new byte[]{1, 2, 2, 2, 2, 1, 1, 1, 1, 1});
			this.barcodeSymbols['@'] = new pdf4net_symbol01.pdf4net_symbol08('@', 64, new byte[]{1, 1, 2, 1, 2, 2, 1, 1, 1, 2});
			this.barcodeSymbols['A'] = new pdf4net_symbol01.pdf4net_symbol08('A', 65, new byte[]{1, 2, 2, 1, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['B'] = new pdf4net_symbol01.pdf4net_symbol08('B', 66, new byte[]{1, 1, 2, 2, 2, 2, 1, 1, 1, 1});
			this.barcodeSymbols['C'] = new pdf4net_symbol01.pdf4net_symbol08('C', 67, new byte[]{1, 1, 2, 1, 2, 1, 1, 2, 1, 2});
			this.barcodeSymbols['D'] = new pdf4net_symbol01.pdf4net_symbol08('D', 68, new byte[]{1, 2, 2, 1, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['E'] = new pdf4net_symbol01.pdf4net_symbol08('E', 69, new byte[]{1, 1, 2, 2, 2, 1, 1, 2, 1, 1});
			this.barcodeSymbols['F'] = new pdf4net_symbol01.pdf4net_symbol08('F', 70, new byte[]{1, 1, 1, 1, 1, 2, 2, 2, 2, 1});
			this.barcodeSymbols['G'] = new pdf4net_symbol01.pdf4net_symbol08('G', 71, new byte[]{1, 2, 1, 1, 1, 1, 2, 1, 2, 2});
			this.barcodeSymbols['H'] = new pdf4net_symbol01.pdf4net_symbol08('H', 72, new byte[]{1, 1, 1, 2, 1, 1, 2, 1, 2, 2});
			this.barcodeSymbols['I'] = new pdf4net_symbol01.pdf4net_symbol08('I', 73, new byte[]{1, 2, 1, 2, 1, 1, 2, 1, 2, 1});
			this.barcodeSymbols['J'] = new pdf4net_symbol01.pdf4net_symbol08('J', 74, new byte[]{1, 1, 1, 1, 1, 2, 2, 1, 2, 2});
			this.barcodeSymbols['K'] = new pdf4net_symbol01.pdf4net_symbol08('K', 75, new byte[]{1, 2, 1, 1, 1, 2, 2, 1, 2, 1});
			this.barcodeSymbols['L'] = new pdf4net_symbol01.pdf4net_symbol08('L', 76, new byte[]{1, 1, 1, 2, 1, 2, 2, 1, 2, 1});
			this.barcodeSymbols['M'] = new pdf4net_symbol01.pdf4net_symbol08('M', 77, new byte[]{1, 1, 1, 1, 1, 1, 2, 2, 2, 2});
			this.barcodeSymbols['N'] = new pdf4net_symbol01.pdf4net_symbol08('N', 78, new byte[]{1, 2, 1, 1, 1, 1, 2, 2, 2, 1});
			this.barcodeSymbols['O'] = new pdf4net_symbol01.pdf4net_symbol08('O', 79, new byte[]{1, 1, 1, 2, 1, 1, 2, 2, 2, 1});
			this.barcodeSymbols['P'] = new pdf4net_symbol01.pdf4net_symbol08('P', 80, new byte[]{2, 1, 1, 1, 1, 2, 2, 2, 1, 1});
			this.barcodeSymbols['Q'] = new pdf4net_symbol01.pdf4net_symbol08('Q', 81, new byte[]{2, 2, 1, 1, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['R'] = new pdf4net_symbol01.pdf4net_symbol08('R', 82, new byte[]{2, 1, 1, 2, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['S'] = new pdf4net_symbol01.pdf4net_symbol08('S', 83, new byte[]{2, 2, 1, 2, 1, 1, 2, 1, 1, 1});
			this.barcodeSymbols['T'] = new pdf4net_symbol01.pdf4net_symbol08('T', 84, new byte[]{2, 1, 1, 1, 1, 2, 2, 1, 1, 2});
			this.barcodeSymbols['U'] = new pdf4net_symbol01.pdf4net_symbol08('U', 85, new byte[]{2, 2, 1, 1, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['V'] = new pdf4net_symbol01.pdf4net_symbol08('V', 86, new byte[]{2, 1, 1, 2, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['W'] = new pdf4net_symbol01.pdf4net_symbol08('W', 87, new byte[]{2, 1, 1, 1, 1, 1, 2, 2, 1, 2});
			this.barcodeSymbols['X'] = new pdf4net_symbol01.pdf4net_symbol08('X', 88, new byte[]{2, 2, 1, 1, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['Y'] = new pdf4net_symbol01.pdf4net_symbol08('Y', 89, new byte[]{2, 1, 1, 2, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['Z'] = new pdf4net_symbol01.pdf4net_symbol08('Z', 90, new byte[]{1, 1, 2, 1, 1, 2, 2, 2, 1, 1});
			this.barcodeSymbols['['] = new pdf4net_symbol01.pdf4net_symbol08('[', 91, new byte[]{1, 2, 2, 1, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols['\x005c'] = new pdf4net_symbol01.pdf4net_symbol08('\x005c', 92, new byte[]{1, 1, 2, 2, 1, 1, 2, 1, 1, 2});
			this.barcodeSymbols[']'] = new pdf4net_symbol01.pdf4net_symbol08(']', 93, new byte[]{1, 2, 2, 2, 1, 1, 2, 1, 1, 1});
			this.barcodeSymbols['^'] = new pdf4net_symbol01.pdf4net_symbol08('^', 94, new byte[]{1, 1, 2, 1, 1, 2, 2, 1, 1, 2});
			this.barcodeSymbols['_'] = new pdf4net_symbol01.pdf4net_symbol08('_', 95, new byte[]{1, 2, 2, 1, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['`'] = new pdf4net_symbol01.pdf4net_symbol08('`', 96, new byte[]{1, 1, 2, 2, 1, 2, 2, 1, 1, 1});
			this.barcodeSymbols['a'] = new pdf4net_symbol01.pdf4net_symbol08('a', 97, new byte[]{1, 1, 2, 1, 1, 1, 2, 2, 1, 2});
			this.barcodeSymbols['b'] = new pdf4net_symbol01.pdf4net_symbol08('b', 98, new byte[]{1, 2, 2, 1, 1, 1, 2, 2, 1, 1});
			this.barcodeSymbols['c'] = new pdf4net_symbol01.pdf4net_symbol08('c', 99, new byte[]{1, 1, 2, 2, 1, 1, 2, 2, 1, 1});

			// The start mark is four narrow elements, bar-space-bar-space. It sits under key 254
			// to match startSymbol.
			this.barcodeSymbols['\u00fe'] = new pdf4net_symbol01.pdf4net_symbol08('\u00fe', 0, new byte[]{1, 1, 1, 1});

			// The stop mark is a wide bar, a narrow space and a narrow bar. It sits under key 255
			// to match stopSymbol.
			this.barcodeSymbols['\u00ff'] = new pdf4net_symbol01.pdf4net_symbol08('\u00ff', 0, new byte[]{2, 1, 1});
		}
		
		/// <see cref="PDFCode25Barcode.GetBarcodeSymbols"/>
		protected override string GetBarcodeSymbols()
		{
			// A start char of zero, or display turned off, leaves the start mark out entirely.
			string start, stop;
			if (this.startSymbol == '\x0000' || this.displayStartStopSymbols == false)
				start = "";
			else
				start = new string(this.startSymbol, 1);

			// The same rule applies to the stop mark: a zero char or display turned off leaves it
			// out.
			if (this.stopSymbol == '\x0000' || this.displayStartStopSymbols == false)
				stop = "";
			else
				stop = new string(this.stopSymbol, 1);

			char[] checkSymbols = null;
			string checkSymbolsStr = "";

			// A null result means no check symbols, and the data is encoded alone.
			checkSymbols = this.GetCheckSumSymbols();
			if (checkSymbols != null)
			{
				for (int i = 0; i < checkSymbols.Length; i ++)
					checkSymbolsStr += checkSymbols[i];
			}
			
			// The check symbols are appended before pairing, so the odd-length padding counts them
			// too. For example, data "12" with one check symbol "3" becomes "0123". The start and
			// stop chars are added after pairing because they are single marks, not digit pairs,
			// and int.Parse would fail on them.
			string result = start + this.GetDataToEncode(this.data + checkSymbolsStr) + stop;
			
			return result;
		}

		/// <see cref="PDFCode25Barcode.GetDataToEncode"/>
		protected override string GetDataToEncode(string originalData)
		{
			// The output holds one char per digit pair. For example, 6 digits give 3 chars, and 7
			// digits are padded to 8, giving 4 chars.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			string dataToEncode = originalData;
			// Each symbol encodes two digits, so an odd count gets a leading zero. For example,
			// "123" becomes "0123", which encodes as the pairs 01 and 23. The value read by a
			// scanner keeps that extra zero.
			if (dataToEncode.Length % 2 == 1)
				dataToEncode = "0" + dataToEncode;
			for (int i = 0; i < dataToEncode.Length; i +=2)
			{
				string charSubstring = dataToEncode.Substring(i, 2);
				// Each two-digit pair becomes the char whose code equals its value, so "07" gives
				// '\x0007' and "12" gives '\x000c'. These chars are the keys of the table built in
				// Initialize, so every pair maps to keys 0 to 99. int.Parse throws a
				// FormatException if a pair is not two digits.
				char symbol = (char)int.Parse(charSubstring);
				sb.Append(symbol);
			}
			return sb.ToString();
		}
        #endregion
    }
}
