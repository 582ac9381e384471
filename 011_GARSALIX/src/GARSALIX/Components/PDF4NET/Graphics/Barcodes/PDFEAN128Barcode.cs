/*
 * Builds an EAN-128 barcode on top of the Code 128 barcode class. Initialize replaces the base
 * symbol set with this class's own character table and start symbol. GetBarcodeSymbols assembles
 * the string to draw from the start symbol, the 'ð' symbol, the application identifier, the data,
 * the first checksum symbol and the stop symbol. GetBarcodeText builds the human-readable line
 * with the identifier in parentheses. The application identifier set through the property feeds
 * both outputs, so it must be set before either is produced.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Represents a EAN-128 barcode as specified in ISO/IEC 15417.
	/// EAN-128 barcode is derived from the CODE-128. EAN-128 barcodes are
	/// enhanced with certain standard reserved characters to enable
	/// manufacturers to develop application-specific identifiers.
	/// </summary>
	public class PDFEAN128Barcode : PDFCode128Barcode
	{
		#region Class Members
		/// <summary>
		/// Holds no value until ApplicationIdentifier is set; string concatenation treats null as
		/// empty, so an unset identifier adds nothing to the encoded string and gives "()" in the
		/// text.
		/// </summary>
		private string applicationIdentifier;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor. Allows programmers to create a new EAN-128
		/// barcode object.
		/// </summary>
		public PDFEAN128Barcode()
		{
			// Every constructor clears this flag, including the one that chains through this(data,
			// 0, 0).
			isMixedBarcode = false;
		}

		/// <summary>
		/// Creates an EAN-128 barcode for the specified data placed at the
		/// given postion.
		/// </summary>
		/// <param name="data">barcode data</param>
		/// <param name="left">left-top position of the barcode</param>
		/// <param name="top">top position of the barcode</param>
		public PDFEAN128Barcode(string data, double left, double top)
			: base(data, left, top)
		{
			isMixedBarcode = false;
		}

		/// <summary>
		/// Creates an EAN-128 barcode symbol with the given data placed at the
		/// default postion (0,0).
		/// </summary>
		/// <param name="data">barcode data</param>
		public PDFEAN128Barcode(string data)
			: this(data, 0, 0)
		{
			isMixedBarcode = false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get or set application specifier for the barcode.
		/// </summary>
		public string ApplicationIdentifier
		{
			get
			{
				return applicationIdentifier;
			}
			set
			{
				// Stored as given with no checks; any characters it holds must have entries in the
				// symbol table to be drawn.
				applicationIdentifier = value;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Initializes the underlying barcode library for the support of
		/// EAN-128 barcodes.
		/// </summary>
		protected override void Initialize()
		{
			// The base call runs first so the start symbol, allowed set and symbol entries below
			// are applied after it.
			base.Initialize();

			startSymbol = 'ý';
			// Printable ASCII from space to '~', then DEL, then the extra characters 'ð' to 'ô'.
			allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";

			// Each entry gives the character, its numeric value, then its bar and space widths.
			// For the ASCII run the value is the character code minus 32, e.g. 'A' is 65 - 32 =
			// 33.
			AddSymbol(' ', 0, 2, 1, 2, 2, 2, 2);
			AddSymbol('!', 1, 2, 2, 2, 1, 2, 2);
			AddSymbol('"', 2, 2, 2, 2, 2, 2, 1);
			AddSymbol('#', 3, 1, 2, 1, 2, 2, 3);
			AddSymbol('$', 4, 1, 2, 1, 3, 2, 2);
			AddSymbol('%', 5, 1, 3, 1, 2, 2, 2);
			AddSymbol('&', 6, 1, 2, 2, 2, 1, 3);
			AddSymbol('\'', 7, 1, 2, 2, 3, 1, 2);
			AddSymbol('(', 8, 1, 3, 2, 2, 1, 2);
			AddSymbol(')', 9, 2, 2, 1, 2, 1, 3);
			AddSymbol('*', 10, 2, 2, 1, 3, 1, 2);
			AddSymbol('+', 11, 2, 3, 1, 2, 1, 2);
			AddSymbol(',', 12, 1, 1, 2, 2, 3, 2);
			AddSymbol('-', 13, 1, 2, 2, 1, 3, 2);
			AddSymbol('.', 14, 1, 2, 2, 2, 3, 1);
			AddSymbol('/', 15, 1, 1, 3, 2, 2, 2);
			AddSymbol('0', 16, 1, 2, 3, 1, 2, 2);
			AddSymbol('1', 17, 1, 2, 3, 2, 2, 1);
			AddSymbol('2', 18, 2, 2, 3, 2, 1, 1);
			AddSymbol('3', 19, 2, 2, 1, 1, 3, 2);
			AddSymbol('4', 20, 2, 2, 1, 2, 3, 1);
			AddSymbol('5', 21, 2, 1, 3, 2, 1, 2);
			AddSymbol('6', 22, 2, 2, 3, 1, 1, 2);
			AddSymbol('7', 23, 3, 1, 2, 1, 3, 1);
			AddSymbol('8', 24, 3, 1, 1, 2, 2, 2);
			AddSymbol('9', 25, 3, 2, 1, 1, 2, 2);
			AddSymbol(':', 26, 3, 2, 1, 2, 2, 1);
			AddSymbol(';', 27, 3, 1, 2, 2, 1, 2);
			AddSymbol('<', 28, 3, 2, 2, 1, 1, 2);
			AddSymbol('=', 29, 3, 2, 2, 2, 1, 1);
			AddSymbol('>', 30, 2, 1, 2, 1, 2, 3);
			AddSymbol('?', 31, 2, 1, 2, 3, 2, 1);
			AddSymbol('@', 32, 2, 3, 2, 1, 2, 1);
			AddSymbol('A', 33, 1, 1, 1, 3, 2, 3);
			AddSymbol('B', 34, 1, 3, 1, 1, 2, 3);
			AddSymbol('C', 35, 1, 3, 1, 3, 2, 1);
			AddSymbol('D', 36, 1, 1, 2, 3, 1, 3);
			AddSymbol('E', 37, 1, 3, 2, 1, 1, 3);
			AddSymbol('F', 38, 1, 3, 2, 3, 1, 1);
			AddSymbol('G', 39, 2, 1, 1, 3, 1, 3);
			AddSymbol('H', 40, 2, 3, 1, 1, 1, 3);
			AddSymbol('I', 41, 2, 3, 1, 3, 1, 1);
			AddSymbol('J', 42, 1, 1, 2, 1, 3, 3);
			AddSymbol('K', 43, 1, 1, 2, 3, 3, 1);
			AddSymbol('L', 44, 1, 3, 2, 1, 3, 1);
			AddSymbol('M', 45, 1, 1, 3, 1, 2, 3);
			AddSymbol('N', 46, 1, 1, 3, 3, 2, 1);
			AddSymbol('O', 47, 1, 3, 3, 1, 2, 1);
			AddSymbol('P', 48, 3, 1, 3, 1, 2, 1);
			AddSymbol('Q', 49, 2, 1, 1, 3, 3, 1);
			AddSymbol('R', 50, 2, 3, 1, 1, 3, 1);
			AddSymbol('S', 51, 2, 1, 3, 1, 1, 3);
			AddSymbol('T', 52, 2, 1, 3, 3, 1, 1);
			AddSymbol('U', 53, 2, 1, 3, 1, 3, 1);
			AddSymbol('V', 54, 3, 1, 1, 1, 2, 3);
			AddSymbol('W', 55, 3, 1, 1, 3, 2, 1);
			AddSymbol('X', 56, 3, 3, 1, 1, 2, 1);
			AddSymbol('Y', 57, 3, 1, 2, 1, 1, 3);
			AddSymbol('Z', 58, 3, 1, 2, 3, 1, 1);
			AddSymbol('[', 59, 3, 3, 2, 1, 1, 1);
			AddSymbol('\\', 60, 3, 1, 4, 1, 1, 1);
			AddSymbol(']', 61, 2, 2, 1, 4, 1, 1);
			AddSymbol('^', 62, 4, 3, 1, 1, 1, 1);
			AddSymbol('_', 63, 1, 1, 1, 2, 2, 4);
			AddSymbol('`', 64, 1, 1, 1, 4, 2, 2);
			AddSymbol('a', 65, 1, 2, 1, 1, 2, 4);
			AddSymbol('b', 66, 1, 2, 1, 4, 2, 1);
			AddSymbol('c', 67, 1, 4, 1, 1, 2, 2);
			AddSymbol('d', 68, 1, 4, 1, 2, 2, 1);
			AddSymbol('e', 69, 1, 1, 2, 2, 1, 4);
			AddSymbol('f', 70, 1, 1, 2, 4, 1, 2);
			AddSymbol('g', 71, 1, 2, 2, 1, 1, 4);
			AddSymbol('h', 72, 1, 2, 2, 4, 1, 1);
			AddSymbol('i', 73, 1, 4, 2, 1, 1, 2);
			AddSymbol('j', 74, 1, 4, 2, 2, 1, 1);
			AddSymbol('k', 75, 2, 4, 1, 2, 1, 1);
			AddSymbol('l', 76, 2, 2, 1, 1, 1, 4);
			AddSymbol('m', 77, 4, 1, 3, 1, 1, 1);
			AddSymbol('n', 78, 2, 4, 1, 1, 1, 2);
			AddSymbol('o', 79, 1, 3, 4, 1, 1, 1);
			AddSymbol('p', 80, 1, 1, 1, 2, 4, 2);
			AddSymbol('q', 81, 1, 2, 1, 1, 4, 2);
			AddSymbol('r', 82, 1, 2, 1, 2, 4, 1);
			AddSymbol('s', 83, 1, 1, 4, 2, 1, 2);
			AddSymbol('t', 84, 1, 2, 4, 1, 1, 2);
			AddSymbol('u', 85, 1, 2, 4, 2, 1, 1);
			AddSymbol('v', 86, 4, 1, 1, 2, 1, 2);
			AddSymbol('w', 87, 4, 2, 1, 1, 1, 2);
			AddSymbol('x', 88, 4, 2, 1, 2, 1, 1);
			AddSymbol('y', 89, 2, 1, 2, 1, 4, 1);
			AddSymbol('z', 90, 2, 1, 4, 1, 2, 1);
			AddSymbol('{', 91, 4, 1, 2, 1, 2, 1);
			AddSymbol('|', 92, 1, 1, 1, 1, 4, 3);
			AddSymbol('}', 93, 1, 1, 1, 3, 4, 1);
			AddSymbol('~', 94, 1, 3, 1, 1, 4, 1);
			AddSymbol('\u007F', 95, 1, 1, 4, 1, 1, 3);
			// The extra characters take values 96 to 102 out of character order; for example 'ð',
			// which GetDataToEncode prefixes to the data, has value 102.
			AddSymbol('ð', 102, 4, 1, 1, 1, 3, 1);
			AddSymbol('ñ', 97, 4, 1, 1, 1, 1, 3);
			AddSymbol('ò', 96, 1, 1, 4, 3, 1, 1);
			AddSymbol('ó', 100, 1, 1, 4, 1, 3, 1);
			AddSymbol('ô', 98, 4, 1, 1, 3, 1, 1);
			AddSymbol('õ', 99, 1, 1, 3, 1, 4, 1);
			AddSymbol('ö', 101, 3, 1, 1, 1, 4, 1);
			// Registers the start symbol assigned above with value 104.
			AddSymbol('ý', 104, 2, 1, 1, 2, 1, 4);
			// Unlike the other entries, this one has value -1 and seven widths instead of six.
			AddSymbol('ÿ', -1, 2, 3, 3, 1, 1, 1, 2);
		}

		/// <summary>
		/// Places 'ð' and the application identifier in front of the data. For example, identifier
		/// "01" and data "123" give "ð01123".
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			return "ð" + applicationIdentifier + originalData;
		}

		protected override string GetBarcodeText()
		{
			// Stays empty unless the checksum is displayed and GetCheckSumSymbols returns an
			// array.
			string checkSum = "";

			if (displayCheckSum)
			{
				char[] sums = GetCheckSumSymbols();

				if (sums != null)
				{
					checkSum = new string(sums[0], 1);
				}
			}

			// With identifier "01", data "123" and no displayed checksum, the text is "(01)123".
			return "(" + applicationIdentifier + ")" + data + checkSum;
		}

		protected override string GetBarcodeSymbols()
		{
			string start = "";
			string end = "";
			char[] cs;
			string checkSum;
			string symbols;

			// A start or stop character of zero counts as unset. Either one is added only when it
			// is set and displayStartStopSymbols is on.
			if (startSymbol != 0 && displayStartStopSymbols)
				start = new string(startSymbol, 1);

			if (stopSymbol != 0 && displayStartStopSymbols)
				end = new string(stopSymbol, 1);

			cs = GetCheckSumSymbols();

			checkSum = new string(cs[0], 1);

			// The checksum is appended to the data before the prefix is added, so the order is
			// start, 'ð', identifier, data, checksum, stop.
			symbols = start + GetDataToEncode(data + checkSum) + end;

			return symbols;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Registers the bar pattern and value of a symbol.
		/// </summary>
		private void AddSymbol(char symbol, int value, params byte[] bars)
		{
			// Entries are stored under their character, which is how each character of the data is
			// looked up.
			barcodeSymbols[symbol] = new BarcodeSymbols.BarcodeSymbolElement(symbol, value, bars);
		}
		#endregion
	}
}
