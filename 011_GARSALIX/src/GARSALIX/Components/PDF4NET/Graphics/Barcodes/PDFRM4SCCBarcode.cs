namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System.Drawing;
	
	/// <summary>
	/// RM4SCC is a four-state height-modulated code with a '(' start bar, a ')' stop bar and one
	/// check character taken from a 6×6 table.
	/// </summary>
	public class PDFRM4SCCBarcode : PDFHeightModulatedBarcode
	{
		/// <summary>
		/// The table is indexed as [row sum % 6][column sum % 6]. Its contents must match the row
		/// and column values packed into each CheckValue below.
		/// </summary>
		private char[][] checkSymbolTable;

		public PDFRM4SCCBarcode():base()
		{
		}

		public PDFRM4SCCBarcode(string data, double left, double top):base(data, left, top)
		{
		}

		public PDFRM4SCCBarcode(string data):this(data,0, 0)
		{
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			this.startSymbol = '(';
			this.stopSymbol = ')';
			this.enableCheckSum = true;
			this.allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

			// Row r, column c holds the character whose CheckValue is (r << 8) | c, with the row
			// and column values 1..5 and then 0.
			this.checkSymbolTable = new char[6][];
			this.checkSymbolTable[0] = new char[] {'Z','U','V','W','X','Y'};
			this.checkSymbolTable[1] = new char[] {'5','0','1','2','3','4'};
			this.checkSymbolTable[2] = new char[] {'B','6','7','8','9','A'};
			this.checkSymbolTable[3] = new char[] {'H','C','D','E','F','G'};
			this.checkSymbolTable[4] = new char[] {'N','I','J','K','L','M'};
			this.checkSymbolTable[5] = new char[] {'T','O','P','Q','R','S'};

            // The check value packs the row value into the high byte and the column value into the
            // low byte. For '0', 0x101 means row 1, column 1. The four bytes set each bar's height
            // state.
            barcodeSymbols['0'] = new pdf4net_symbol011.pdf4net_symbol051('0', 0x101, new byte[] { 0, 0, 2, 2 });
			
            barcodeSymbols['1'] = new pdf4net_symbol011.pdf4net_symbol051('1', 0x102, new byte[] { 0, 6, 3, 2 });
            barcodeSymbols['2'] = new pdf4net_symbol011.pdf4net_symbol051('2', 0x103, new byte[] { 0, 6, 2, 3 });
            barcodeSymbols['3'] = new pdf4net_symbol011.pdf4net_symbol051('3', 0x104, new byte[] { 6, 0, 3, 2 });
            barcodeSymbols['4'] = new pdf4net_symbol011.pdf4net_symbol051('4', 0x105, new byte[] { 6, 0, 2, 3 });
            barcodeSymbols['5'] = new pdf4net_symbol011.pdf4net_symbol051('5', 0x100, new byte[] { 6, 6, 3, 3 });
            barcodeSymbols['6'] = new pdf4net_symbol011.pdf4net_symbol051('6', 0x201, new byte[] { 0, 3, 6, 2 });
            barcodeSymbols['7'] = new pdf4net_symbol011.pdf4net_symbol051('7', 0x202, new byte[] { 0, 2, 0, 2 });
            barcodeSymbols['8'] = new pdf4net_symbol011.pdf4net_symbol051('8', 0x203, new byte[] { 0, 2, 6, 3 });
            barcodeSymbols['9'] = new pdf4net_symbol011.pdf4net_symbol051('9', 0x204, new byte[] { 6, 3, 0, 2 });
            barcodeSymbols['A'] = new pdf4net_symbol011.pdf4net_symbol051('A', 0x205, new byte[] { 6, 3, 6, 3 });
            barcodeSymbols['B'] = new pdf4net_symbol011.pdf4net_symbol051('B', 0x200, new byte[] { 6, 2, 0, 3 });
            barcodeSymbols['C'] = new pdf4net_symbol011.pdf4net_symbol051('C', 0x301, new byte[] { 0, 3, 2, 6 });
            barcodeSymbols['D'] = new pdf4net_symbol011.pdf4net_symbol051('D', 0x302, new byte[] { 0, 2, 3, 6 });
            barcodeSymbols['E'] = new pdf4net_symbol011.pdf4net_symbol051('E', 0x303, new byte[] { 0, 2, 2, 0 });
            barcodeSymbols['F'] = new pdf4net_symbol011.pdf4net_symbol051('F', 0x304, new byte[] { 6, 3, 3, 6 });
            barcodeSymbols['G'] = new pdf4net_symbol011.pdf4net_symbol051('G', 0x305, new byte[] { 6, 3, 2, 0 });
            barcodeSymbols['H'] = new pdf4net_symbol011.pdf4net_symbol051('H', 0x300, new byte[] { 6, 2, 3, 0 });
            barcodeSymbols['I'] = new pdf4net_symbol011.pdf4net_symbol051('I', 0x401, new byte[] { 3, 0, 6, 2 });
            barcodeSymbols['J'] = new pdf4net_symbol011.pdf4net_symbol051('J', 0x402, new byte[] { 3, 6, 0, 2 });
            barcodeSymbols['K'] = new pdf4net_symbol011.pdf4net_symbol051('K', 0x403, new byte[] { 3, 6, 6, 3 });
            barcodeSymbols['L'] = new pdf4net_symbol011.pdf4net_symbol051('L', 0x404, new byte[] { 2, 0, 0, 2 });
            barcodeSymbols['M'] = new pdf4net_symbol011.pdf4net_symbol051('M', 0x405, new byte[] { 2, 0, 6, 3 });
            barcodeSymbols['N'] = new pdf4net_symbol011.pdf4net_symbol051('N', 0x400, new byte[] { 2, 6, 0, 3 });
            barcodeSymbols['O'] = new pdf4net_symbol011.pdf4net_symbol051('O', 0x501, new byte[] { 3, 0, 2, 6 });
            barcodeSymbols['P'] = new pdf4net_symbol011.pdf4net_symbol051('P', 0x502, new byte[] { 3, 6, 3, 6 });
            barcodeSymbols['Q'] = new pdf4net_symbol011.pdf4net_symbol051('Q', 0x503, new byte[] { 3, 6, 2, 0 });
            barcodeSymbols['R'] = new pdf4net_symbol011.pdf4net_symbol051('R', 0x504, new byte[] { 2, 0, 3, 6 });
            barcodeSymbols['S'] = new pdf4net_symbol011.pdf4net_symbol051('S', 0x505, new byte[] { 2, 0, 2, 0 });
            barcodeSymbols['T'] = new pdf4net_symbol011.pdf4net_symbol051('T', 0x500, new byte[] { 2, 6, 3, 0 });
            barcodeSymbols['U'] = new pdf4net_symbol011.pdf4net_symbol051('U', 0x001, new byte[] { 3, 3, 6, 6 });
            barcodeSymbols['V'] = new pdf4net_symbol011.pdf4net_symbol051('V', 0x002, new byte[] { 3, 2, 0, 6 });
            barcodeSymbols['W'] = new pdf4net_symbol011.pdf4net_symbol051('W', 0x003, new byte[] { 3, 2, 6, 0 });
            barcodeSymbols['X'] = new pdf4net_symbol011.pdf4net_symbol051('X', 0x004, new byte[] { 2, 3, 0, 6 });
            barcodeSymbols['Y'] = new pdf4net_symbol011.pdf4net_symbol051('Y', 0x005, new byte[] { 2, 3, 6, 0 });
            barcodeSymbols['Z'] = new pdf4net_symbol011.pdf4net_symbol051('Z', 0x000, new byte[] { 2, 2, 0, 0 });

            // The start and stop bars are single bars, and their check value of 0 does not affect
            // the sum.
            barcodeSymbols['('] = new pdf4net_symbol011.pdf4net_symbol051('(', 0, new byte[] { 3 });
            barcodeSymbols[')'] = new pdf4net_symbol011.pdf4net_symbol051(')', 0, new byte[] { 2 });			
		}
		
		protected internal override char[] GetCheckSumSymbols()
		{
            if (this.enableCheckSum)
            {
                pdf4net_symbol01.pdf4net_symbol08 symbol;
                char[] checkSymbols = new char[1];
                int mod = 0;
                int div = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    // Every data character must have a table entry. This relies on validation
                    // against allowedSymbols having run first.
                    symbol = (pdf4net_symbol01.pdf4net_symbol08)barcodeSymbols[data[i]];
                    mod += symbol.CheckValue >> 8;
                    div += symbol.CheckValue & 0xFF;
                }
                // Example: "01" gives row sum 1 + 1 = 2 and column sum 1 + 2 = 3, so the check
                // character is table[2][3] = '8'.
                mod = mod % 6;
                div = div % 6;
                checkSymbols[0] = this.checkSymbolTable[mod][div];
                return checkSymbols;
            }
            // A null result means no check character is added.
            return null;
		}
    }
}
