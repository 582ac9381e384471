/*
 * Encodes digits and upper-case letters as an RM4SCC height-modulated barcode framed by '(' and
 * ')'. Each character's check value packs two small numbers into its high and low bytes.
 * GetCheckSumSymbols sums each part separately over the data, reduces both sums modulo 6 and uses
 * them as row and column in checkSymbolTable to pick one check character. PDFKixBarcode derives
 * from this class and reuses its table.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System.Drawing;
	
	public class PDFRM4SCCBarcode : PDFHeightModulatedBarcode
	{
		/// <summary>
		/// A 6x6 grid indexed [high-byte sum % 6][low-byte sum % 6]. Each cell holds the character
		/// whose own check value is (row &lt;&lt; 8) | column. For example, [3][0] is 'H', whose
		/// check value is 0x300.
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
			// base.Initialize runs first so the symbol table and settings below replace its
			// defaults.
			base.Initialize();
			this.startSymbol = '(';
			this.stopSymbol = ')';
			this.enableCheckSum = true;
			this.allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

			// Built on every Initialize call rather than at declaration, so it exists before
			// GetCheckSumSymbols is first used.
			this.checkSymbolTable = new char[6][];
			this.checkSymbolTable[0] = new char[] {'Z','U','V','W','X','Y'};
			this.checkSymbolTable[1] = new char[] {'5','0','1','2','3','4'};
			this.checkSymbolTable[2] = new char[] {'B','6','7','8','9','A'};
			this.checkSymbolTable[3] = new char[] {'H','C','D','E','F','G'};
			this.checkSymbolTable[4] = new char[] {'N','I','J','K','L','M'};
			this.checkSymbolTable[5] = new char[] {'T','O','P','Q','R','S'};

            // In every check value, the high byte (0 to 5) and the low byte (0 to 5) are both
            // valid indexes into checkSymbolTable, which keeps the lookup within its bounds.
            barcodeSymbols['0'] = new Barcode128Symbols.Barcode128Symbol('0', 0x101, new byte[] { 0, 0, 2, 2 });
			
            barcodeSymbols['1'] = new Barcode128Symbols.Barcode128Symbol('1', 0x102, new byte[] { 0, 6, 3, 2 });
            barcodeSymbols['2'] = new Barcode128Symbols.Barcode128Symbol('2', 0x103, new byte[] { 0, 6, 2, 3 });
            barcodeSymbols['3'] = new Barcode128Symbols.Barcode128Symbol('3', 0x104, new byte[] { 6, 0, 3, 2 });
            barcodeSymbols['4'] = new Barcode128Symbols.Barcode128Symbol('4', 0x105, new byte[] { 6, 0, 2, 3 });
            barcodeSymbols['5'] = new Barcode128Symbols.Barcode128Symbol('5', 0x100, new byte[] { 6, 6, 3, 3 });
            barcodeSymbols['6'] = new Barcode128Symbols.Barcode128Symbol('6', 0x201, new byte[] { 0, 3, 6, 2 });
            barcodeSymbols['7'] = new Barcode128Symbols.Barcode128Symbol('7', 0x202, new byte[] { 0, 2, 0, 2 });
            barcodeSymbols['8'] = new Barcode128Symbols.Barcode128Symbol('8', 0x203, new byte[] { 0, 2, 6, 3 });
            barcodeSymbols['9'] = new Barcode128Symbols.Barcode128Symbol('9', 0x204, new byte[] { 6, 3, 0, 2 });
            barcodeSymbols['A'] = new Barcode128Symbols.Barcode128Symbol('A', 0x205, new byte[] { 6, 3, 6, 3 });
            barcodeSymbols['B'] = new Barcode128Symbols.Barcode128Symbol('B', 0x200, new byte[] { 6, 2, 0, 3 });
            barcodeSymbols['C'] = new Barcode128Symbols.Barcode128Symbol('C', 0x301, new byte[] { 0, 3, 2, 6 });
            barcodeSymbols['D'] = new Barcode128Symbols.Barcode128Symbol('D', 0x302, new byte[] { 0, 2, 3, 6 });
            barcodeSymbols['E'] = new Barcode128Symbols.Barcode128Symbol('E', 0x303, new byte[] { 0, 2, 2, 0 });
            barcodeSymbols['F'] = new Barcode128Symbols.Barcode128Symbol('F', 0x304, new byte[] { 6, 3, 3, 6 });
            barcodeSymbols['G'] = new Barcode128Symbols.Barcode128Symbol('G', 0x305, new byte[] { 6, 3, 2, 0 });
            barcodeSymbols['H'] = new Barcode128Symbols.Barcode128Symbol('H', 0x300, new byte[] { 6, 2, 3, 0 });
            barcodeSymbols['I'] = new Barcode128Symbols.Barcode128Symbol('I', 0x401, new byte[] { 3, 0, 6, 2 });
            barcodeSymbols['J'] = new Barcode128Symbols.Barcode128Symbol('J', 0x402, new byte[] { 3, 6, 0, 2 });
            barcodeSymbols['K'] = new Barcode128Symbols.Barcode128Symbol('K', 0x403, new byte[] { 3, 6, 6, 3 });
            barcodeSymbols['L'] = new Barcode128Symbols.Barcode128Symbol('L', 0x404, new byte[] { 2, 0, 0, 2 });
            barcodeSymbols['M'] = new Barcode128Symbols.Barcode128Symbol('M', 0x405, new byte[] { 2, 0, 6, 3 });
            barcodeSymbols['N'] = new Barcode128Symbols.Barcode128Symbol('N', 0x400, new byte[] { 2, 6, 0, 3 });
            barcodeSymbols['O'] = new Barcode128Symbols.Barcode128Symbol('O', 0x501, new byte[] { 3, 0, 2, 6 });
            barcodeSymbols['P'] = new Barcode128Symbols.Barcode128Symbol('P', 0x502, new byte[] { 3, 6, 3, 6 });
            barcodeSymbols['Q'] = new Barcode128Symbols.Barcode128Symbol('Q', 0x503, new byte[] { 3, 6, 2, 0 });
            barcodeSymbols['R'] = new Barcode128Symbols.Barcode128Symbol('R', 0x504, new byte[] { 2, 0, 3, 6 });
            barcodeSymbols['S'] = new Barcode128Symbols.Barcode128Symbol('S', 0x505, new byte[] { 2, 0, 2, 0 });
            barcodeSymbols['T'] = new Barcode128Symbols.Barcode128Symbol('T', 0x500, new byte[] { 2, 6, 3, 0 });
            barcodeSymbols['U'] = new Barcode128Symbols.Barcode128Symbol('U', 0x001, new byte[] { 3, 3, 6, 6 });
            barcodeSymbols['V'] = new Barcode128Symbols.Barcode128Symbol('V', 0x002, new byte[] { 3, 2, 0, 6 });
            barcodeSymbols['W'] = new Barcode128Symbols.Barcode128Symbol('W', 0x003, new byte[] { 3, 2, 6, 0 });
            barcodeSymbols['X'] = new Barcode128Symbols.Barcode128Symbol('X', 0x004, new byte[] { 2, 3, 0, 6 });
            barcodeSymbols['Y'] = new Barcode128Symbols.Barcode128Symbol('Y', 0x005, new byte[] { 2, 3, 6, 0 });
            barcodeSymbols['Z'] = new Barcode128Symbols.Barcode128Symbol('Z', 0x000, new byte[] { 2, 2, 0, 0 });

            // The frame characters have check value 0 and are not in allowedSymbols, so they never
            // contribute to the checksum.
            barcodeSymbols['('] = new Barcode128Symbols.Barcode128Symbol('(', 0, new byte[] { 3 });
            barcodeSymbols[')'] = new Barcode128Symbols.Barcode128Symbol(')', 0, new byte[] { 2 });			
		}
		
		protected internal override char[] GetCheckSumSymbols()
		{
            if (this.enableCheckSum)
            {
                BarcodeSymbols.BarcodeSymbolElement symbol;
                char[] checkSymbols = new char[1];
                int mod = 0;
                int div = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    // Each data character must have an entry in barcodeSymbols; the lookup has no
                    // fallback for characters outside the table.
                    symbol = (BarcodeSymbols.BarcodeSymbolElement)barcodeSymbols[data[i]];
                    // The high byte accumulates into mod and the low byte into div.
                    mod += symbol.CheckValue >> 8;
                    div += symbol.CheckValue & 0xFF;
                }
                // Example for data 1A: '1' (0x102) gives 1 and 2, and 'A' (0x205) gives 2 and 5.
                // The sums are 3 and 7, reduced to 3 and 1, so the check character is
                // checkSymbolTable[3][1] = 'C'.
                mod = mod % 6;
                div = div % 6;
                checkSymbols[0] = this.checkSymbolTable[mod][div];
                return checkSymbols;
            }
            // With enableCheckSum false, null is returned and no check character is produced.
            return null;
		}
    }
}
