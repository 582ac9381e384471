/*
 * Fills the patterns for digits and '-' with check values 0 to 10, and uses '*' as both start and
 * stop symbol. Checksums are on by default. GetCheckSumSymbols computes one or two check
 * characters from weighted sums taken mod 11. The base GetBarcodeSymbols places them between the
 * data and the stop symbol, and GetBarcodeText shows them only when DisplayCheckSum is set.
 */
using PDF4NETSymbolShell = BarcodeSymbols.BarcodeSymbolElement;
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    public class PDFCode11Barcode : PDFUnidimensionalBarcode
    {
        public PDFCode11Barcode()
        {
            /* empty constructor */
        }

        /// <summary>
        /// The base constructor runs Initialize before assigning Data, left and top.
        /// </summary>
        public PDFCode11Barcode(string data, double left, double top)
            : base(data, left, top)
        {
            /* empty constructor */
        }

        public PDFCode11Barcode(string data) : this(data, 0, 0)
		{
			/* empty constructor */
		}

		protected override void Initialize()
		{
			this.startSymbol = '*';
			this.stopSymbol = '*';

			this.allowedSymbols = "0123456789-";

			// Setting EnableCheckSum to false makes GetCheckSumSymbols return null, so no check
			// characters are encoded.
			this.enableCheckSum = true;

			#region Barcode symbols
			// The second argument is the check value that GetCheckSumSymbols multiplies by a
			// position weight and that GetSymbolByValue maps back to a symbol.
			this.barcodeSymbols['0'] = new PDF4NETSymbolShell('0', 0,
				new byte[] {1, 1, 1, 1, 2});

			this.barcodeSymbols['1'] = new PDF4NETSymbolShell('1', 1,
				new byte[] {2, 1, 1, 1, 2});

			this.barcodeSymbols['2'] = new PDF4NETSymbolShell('2', 2,
				new byte[] {1, 2, 1, 1, 2});

			this.barcodeSymbols['3'] = new PDF4NETSymbolShell('3', 3,
				new byte[] {2, 2, 1, 1, 1});

			this.barcodeSymbols['4'] = new PDF4NETSymbolShell('4', 4,
				new byte[] {1, 1, 2, 1, 2});

			this.barcodeSymbols['5'] = new PDF4NETSymbolShell('5', 5,
				new byte[] {2, 1, 2, 1, 1});

			this.barcodeSymbols['6'] = new PDF4NETSymbolShell('6', 6,
				new byte[] {1, 2, 2, 1, 1});

			this.barcodeSymbols['7'] = new PDF4NETSymbolShell('7', 7,
				new byte[] {1, 1, 1, 2, 2});

			this.barcodeSymbols['8'] = new PDF4NETSymbolShell('8', 8,
				new byte[] {2, 1, 1, 2, 1});

			this.barcodeSymbols['9'] = new PDF4NETSymbolShell('9', 9,
				new byte[] {2, 1, 1, 1, 1});

			this.barcodeSymbols['-'] = new PDF4NETSymbolShell('-', 10,
				new byte[] {1, 1, 2, 1, 1});

			// '*' shares check value 0 with '0', but GetSymbolByValue skips start and stop
			// symbols, so value 0 always maps to '0'.
			this.barcodeSymbols['*'] = new PDF4NETSymbolShell('*', 0,
				new byte[] {1, 1, 2, 2, 1});
			#endregion
		}

		/// <summary>
		/// Returns null when checksums are disabled; otherwise returns the first check character,
		/// followed by a second one if the data is long enough.
		/// </summary>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (this.enableCheckSum)
			{
				char checkSumSymbol1 = '\0';
				char checkSumSymbol2 = '\0';

				int symbol1CheckSumValue = 0;
				string symbol2DataString;

				// compute symbol 1 checksum
				symbol2DataString = this.data;

				int length = symbol2DataString.Length;
				// Weights count from the right and cycle 1 to 10. For "12", '1' gets weight 2 and
				// '2' gets weight 1, giving 2 + 2 = 4, so the check character is '4'.
				for (int i = 0; i < length; i++)
				{
					// symbol 1 checksum
					int nRemainder1 = (length - i) % 10;
					if (nRemainder1 == 0)
					{
						nRemainder1 = 10;
					}

					PDF4NETSymbolShell s = (PDF4NETSymbolShell)this.barcodeSymbols[symbol2DataString[i]];
					// Characters missing from the table add nothing to the sum.
					if (s != null)
					{
						symbol1CheckSumValue += s.CheckValue * nRemainder1;
					}
				}
				// The result lies in 0 to 10, and each of these values has a non-start/stop
				// symbol; 10 maps to '-'.
				symbol1CheckSumValue %= 11;
				checkSumSymbol1 = this.GetSymbolByValue(symbol1CheckSumValue);

				if (checkSumSymbol1 != '\0')
				{
					symbol2DataString = symbol2DataString + checkSumSymbol1;
				}


				// compute symbol 2 checksum
				int symbol2CheckSumValue = 0;
				// The second check character includes the first in its sum and is computed only
				// when data plus the first check character reach 10 characters, that is when the
				// data has 9 or more. Weights here cycle 1 to 9.
				if (symbol2DataString.Length >= 10)
				{
					length = symbol2DataString.Length;
					for (int i = 0; i < length; i++)
					{
						int nRemainder = (length - i) % 9;
						if (nRemainder == 0)
						{
							nRemainder = 9;
						}

						PDF4NETSymbolShell s = (PDF4NETSymbolShell)this.barcodeSymbols[symbol2DataString[i]];
						if (s != null)
						{
							symbol2CheckSumValue += s.CheckValue * nRemainder;
						}
					}
					symbol2CheckSumValue %= 11;
					checkSumSymbol2 = this.GetSymbolByValue(symbol2CheckSumValue);
				}

				int size = 1;
				if (checkSumSymbol2 != '\0')
				{
					size++;
				}

				char[] result = new char[size];
				result[0] = checkSumSymbol1;
				if (checkSumSymbol2 != '\0')
				{
					result[1] = checkSumSymbol2;
				}

				return result;
			}

			return null;
		}
    }
}
