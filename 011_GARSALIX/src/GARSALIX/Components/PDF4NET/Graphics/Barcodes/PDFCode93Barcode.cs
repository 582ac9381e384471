/*
 * Describes Code 93 for the shared one-dimensional barcode code. Initialize sets the start and
 * stop characters, the accepted characters, checksum on and a zero inter-character gap, and fills
 * barcodeSymbols with each character's check value and byte array. GetCheckSumSymbols computes two
 * check characters over the string returned by GetDataToEncode. The first uses weights that cycle
 * from 1 to 20; the second uses weights that cycle from 1 to 15 and runs over the data plus that
 * first character. Both passes read values from barcodeSymbols, so Initialize must have filled it
 * before checksums are requested.
 */
using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
using System.Drawing;
using System.Drawing.Drawing2D;

using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Code 93 barcode.
	/// </summary>
	public class PDFCode93Barcode : PDFUnidimensionalBarcode
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PDFCode93Barcode()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor first. It then stores the data through the Data
        /// property and writes the position directly into the left and top fields.
        /// </summary>
        public PDFCode93Barcode(string data, double left, double top)
            : this()
        {
            this.Data = data;
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// Places the barcode at (0, 0).
        /// </summary>
        public PDFCode93Barcode(string data) : this(data, 0, 0)
        {
        }

        #region Method(s)

        /// <summary>
        /// Initialize the barcode generator with predefined characters
        /// </summary>
        protected override void Initialize()
        {
            // '*' is the start character and (char)255 is the stop character. Both have table
            // entries further down with check value 0.
            startSymbol = '*';
            stopSymbol = (char)255;

            // Only digits, uppercase letters and the seven characters - . space $ / + % are
            // accepted. That makes 43 characters in all, matching check values 0 to 42 below.
            allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
            // Checksums are on by default, so GetCheckSumSymbols returns a two-slot array unless a
            // caller turns this off.
            enableCheckSum = true;
            intercharacterGapSize = 0;

            // Each entry pairs a character with its check value, which GetCheckSumSymbols
            // multiplies by a weight, and with a byte array passed as-is to the symbol element.
            // Data characters are numbered 0 to 42 in the same order as allowedSymbols.
            barcodeSymbols['0'] = new PDFBarcodeSymbol('0', 0, new byte[] { 1, 3, 1, 1, 1, 2 });
            barcodeSymbols['1'] = new PDFBarcodeSymbol('1', 1, new byte[] { 1, 1, 1, 2, 1, 3 });
            barcodeSymbols['2'] = new PDFBarcodeSymbol('2', 2, new byte[] { 1, 1, 1, 3, 1, 2 });
            barcodeSymbols['3'] = new PDFBarcodeSymbol('3', 3, new byte[] { 1, 1, 1, 4, 1, 1 });
            barcodeSymbols['4'] = new PDFBarcodeSymbol('4', 4, new byte[] { 1, 2, 1, 1, 1, 3 });
            barcodeSymbols['5'] = new PDFBarcodeSymbol('5', 5, new byte[] { 1, 2, 1, 2, 1, 2 });
            barcodeSymbols['6'] = new PDFBarcodeSymbol('6', 6, new byte[] { 1, 2, 1, 3, 1, 1 });
            barcodeSymbols['7'] = new PDFBarcodeSymbol('7', 7, new byte[] { 1, 1, 1, 1, 1, 4 });
            barcodeSymbols['8'] = new PDFBarcodeSymbol('8', 8, new byte[] { 1, 3, 1, 2, 1, 1 });
            barcodeSymbols['9'] = new PDFBarcodeSymbol('9', 9, new byte[] { 1, 4, 1, 1, 1, 1 });
            barcodeSymbols['A'] = new PDFBarcodeSymbol('A', 10, new byte[] { 2, 1, 1, 1, 1, 3 });
            barcodeSymbols['B'] = new PDFBarcodeSymbol('B', 11, new byte[] { 2, 1, 1, 2, 1, 2 });
            barcodeSymbols['C'] = new PDFBarcodeSymbol('C', 12, new byte[] { 2, 1, 1, 3, 1, 1 });
            barcodeSymbols['D'] = new PDFBarcodeSymbol('D', 13, new byte[] { 2, 2, 1, 1, 1, 2 });
            barcodeSymbols['E'] = new PDFBarcodeSymbol('E', 14, new byte[] { 2, 2, 1, 2, 1, 1 });
            barcodeSymbols['F'] = new PDFBarcodeSymbol('F', 15, new byte[] { 2, 3, 1, 1, 1, 1 });
            barcodeSymbols['G'] = new PDFBarcodeSymbol('G', 16, new byte[] { 1, 1, 2, 1, 1, 3 });
            barcodeSymbols['H'] = new PDFBarcodeSymbol('H', 17, new byte[] { 1, 1, 2, 2, 1, 2 });
            barcodeSymbols['I'] = new PDFBarcodeSymbol('I', 18, new byte[] { 1, 1, 2, 3, 1, 1 });
            barcodeSymbols['J'] = new PDFBarcodeSymbol('J', 19, new byte[] { 1, 2, 2, 1, 1, 2 });
            barcodeSymbols['K'] = new PDFBarcodeSymbol('K', 20, new byte[] { 1, 3, 2, 1, 1, 1 });
            barcodeSymbols['L'] = new PDFBarcodeSymbol('L', 21, new byte[] { 1, 1, 1, 1, 2, 3 });
            barcodeSymbols['M'] = new PDFBarcodeSymbol('M', 22, new byte[] { 1, 1, 1, 2, 2, 2 });
            barcodeSymbols['N'] = new PDFBarcodeSymbol('N', 23, new byte[] { 1, 1, 1, 3, 2, 1 });
            barcodeSymbols['O'] = new PDFBarcodeSymbol('O', 24, new byte[] { 1, 2, 1, 1, 2, 2 });
            barcodeSymbols['P'] = new PDFBarcodeSymbol('P', 25, new byte[] { 1, 3, 1, 1, 2, 1 });
            barcodeSymbols['Q'] = new PDFBarcodeSymbol('Q', 26, new byte[] { 2, 1, 2, 1, 1, 2 });
            barcodeSymbols['R'] = new PDFBarcodeSymbol('R', 27, new byte[] { 2, 1, 2, 2, 1, 1 });
            barcodeSymbols['S'] = new PDFBarcodeSymbol('S', 28, new byte[] { 2, 1, 1, 1, 2, 2 });
            barcodeSymbols['T'] = new PDFBarcodeSymbol('T', 29, new byte[] { 2, 1, 1, 2, 2, 1 });
            barcodeSymbols['U'] = new PDFBarcodeSymbol('U', 30, new byte[] { 2, 2, 1, 1, 2, 1 });
            barcodeSymbols['V'] = new PDFBarcodeSymbol('V', 31, new byte[] { 2, 2, 2, 1, 1, 1 });
            barcodeSymbols['W'] = new PDFBarcodeSymbol('W', 32, new byte[] { 1, 1, 2, 1, 2, 2 });
            barcodeSymbols['X'] = new PDFBarcodeSymbol('X', 33, new byte[] { 1, 1, 2, 2, 2, 1 });
            barcodeSymbols['Y'] = new PDFBarcodeSymbol('Y', 34, new byte[] { 1, 2, 2, 1, 2, 1 });
            barcodeSymbols['Z'] = new PDFBarcodeSymbol('Z', 35, new byte[] { 1, 2, 3, 1, 1, 1 });
            barcodeSymbols['-'] = new PDFBarcodeSymbol('-', 36, new byte[] { 1, 2, 1, 1, 3, 1 });
            barcodeSymbols['.'] = new PDFBarcodeSymbol('.', 37, new byte[] { 3, 1, 1, 1, 1, 2 });
            barcodeSymbols[' '] = new PDFBarcodeSymbol(' ', 38, new byte[] { 3, 1, 1, 2, 1, 1 });
            barcodeSymbols['$'] = new PDFBarcodeSymbol('$', 39, new byte[] { 3, 2, 1, 1, 1, 1 });
            barcodeSymbols['/'] = new PDFBarcodeSymbol('/', 40, new byte[] { 1, 1, 2, 1, 3, 1 });
            barcodeSymbols['+'] = new PDFBarcodeSymbol('+', 41, new byte[] { 1, 1, 3, 1, 2, 1 });
            barcodeSymbols['%'] = new PDFBarcodeSymbol('%', 42, new byte[] { 2, 1, 1, 1, 3, 1 });
            // Start and stop both carry check value 0, the same value as '0'. The stop entry's
            // array has seven elements, while every other entry has six.
            barcodeSymbols['*'] = new PDFBarcodeSymbol('*', 0, new byte[] { 1, 1, 1, 1, 4, 1 });
            barcodeSymbols[(char)0xFF] = new PDFBarcodeSymbol((char)0xFF, 0, new byte[] { 1, 1, 1, 1, 4, 1, 1 });
            // Characters 0xFB to 0xFE carry values 43 to 46. Together with 0 to 42, every
            // remainder of a sum modulo 47 therefore has an entry in this table.
            barcodeSymbols[(char)0xFB] = new PDFBarcodeSymbol((char)0xFB, 43, new byte[] { 1, 2, 1, 2, 2, 1 });
            barcodeSymbols[(char)0xFC] = new PDFBarcodeSymbol((char)0xFC, 44, new byte[] { 3, 1, 2, 1, 1, 1 });
            barcodeSymbols[(char)0xFD] = new PDFBarcodeSymbol((char)0xFD, 45, new byte[] { 3, 1, 1, 1, 2, 1 });
            barcodeSymbols[(char)0xFE] = new PDFBarcodeSymbol((char)0xFE, 46, new byte[] { 1, 2, 2, 2, 1, 1 });
        }


        /// <summary>
        /// Computes the check sum symbols of the barcode
        /// </summary>
        /// <returns>The sum symbols of the barcode</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Returns null, not an empty array, when checksums are off.
            if (enableCheckSum == false)
                return null;

            // Both slots start as '\0' and stay that way when no character is found for a computed
            // value.
            char[] checkSumSymbols = new char[2];
            int checkSum = 0;
            // Both sums run over the prepared string from GetDataToEncode, not over the raw data
            // field.
            string dataToEncode = GetDataToEncode(data);

            // Computing the C symbol of the code
            int numberOfSymbols = dataToEncode.Length;
            int weightIndex;

            for (int i = 0; i < numberOfSymbols; i++)
            {
                // Weights count from 1 at the rightmost character and wrap after 20. The modulo
                // gives 0 at every twentieth position, which is then set to 20. For "AB" (values
                // 10 and 11) the weights are 2 and 1, so the sum is 10*2 + 11*1 = 31.
                weightIndex = (numberOfSymbols - i) % 20;

                if (weightIndex == 0)
                    weightIndex = 20;
                
                // A character missing from barcodeSymbols comes back as null here and adds nothing
                // to the sum.
                PDFBarcodeSymbol barcodeSymbol = (PDFBarcodeSymbol)barcodeSymbols[dataToEncode[i]];

                if (barcodeSymbol != null)
                    checkSum += barcodeSymbol.CheckValue * weightIndex;
            }

            // Keeps the sum in the range 0 to 46. In the "AB" example, 31 stays 31, which is the
            // check value of 'V' in this table.
            checkSum %= 47;

            // GetSymbolByValue turns the value back into a character. A returned 0 is treated as
            // no match, so the slot stays '\0'.
            char symbol = GetSymbolByValue(checkSum);

            if (symbol != 0)
            {
                checkSumSymbols[0] = symbol;
                // The first check character is appended to the string so that the second sum
                // covers it too.
                dataToEncode += symbol;
            }

            // Computing the k symbol of the code
            checkSum = 0;
            numberOfSymbols = dataToEncode.Length;

            for (int i = 0; i < numberOfSymbols; i++)
            {
                // Uses the same weighting as the first pass but wraps after 15. For "ABV" the
                // weights are 3, 2 and 1, so the sum is 10*3 + 11*2 + 31*1 = 83.
                weightIndex = (numberOfSymbols - i) % 15;

                if (weightIndex == 0)
                    weightIndex = 15;

                PDFBarcodeSymbol barcodeSymbol = (PDFBarcodeSymbol)barcodeSymbols[dataToEncode[i]];

                if (barcodeSymbol != null)
                    checkSum += barcodeSymbol.CheckValue * weightIndex;
            }

            // In the example, 83 % 47 = 36, and the table gives that check value to '-'.
            checkSum %= 47;

            symbol = GetSymbolByValue(checkSum);

            // As with the first slot, a 0 from GetSymbolByValue leaves this slot as '\0'.
            if (symbol != 0)
                checkSumSymbols[1] = symbol;

            // Slot 0 holds the first check character and slot 1 holds the second.
            return checkSumSymbols;
        }
        #endregion
    }
}
