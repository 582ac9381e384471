/*
 * Builds and draws EAN barcodes with an optional 2- or 5-digit supplement. The EAN-13 and EAN-8
 * subclasses set lengths and grouping in their Initialize overrides. Initialize fills the symbol
 * dictionary and parity tables. GetBarcodeText appends a computed check digit to the data,
 * GetDataToEncode turns that text into symbol characters using the first digit's parity row, and
 * GetBarcodeSymbols wraps them in start and stop symbols. Render either defers to the base class
 * or, for embedded text, draws each symbol through RenderCharacter, places the digit groups beside
 * the bars and then draws the supplement at the right edge.
 */
using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using BarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
using System;
using System.Diagnostics.CodeAnalysis;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
	/// Defines the common functionality for EAN barcodes.
	/// </summary>
	public abstract class PDFEANBarcode : PDFUnidimensionalBarcode
	{
		/// <summary>
		/// Null or empty means no supplement is measured or drawn.
		/// </summary>
		protected string supplement;
		protected BarcodeTextLocation supplementDisplayLocation;
		/// <summary>
		/// Initialize does not assign this field, so it stays 0 until the SupplementYDimension
		/// setter runs.
		/// </summary>
		protected double supplementYDimension;
		/// <summary>
		/// Backs the public BarReductionFactor property; RenderCharacter multiplies it by
		/// xDimension to widen or narrow the bars of selected symbols.
		/// </summary>
		private double barWidthReductionFactor;
		/// <summary>
		/// Symbols per half, used to size each text box in Render as barWidth * xDimension *
		/// groupEncodeCount.
		/// </summary>
		protected int groupEncodeCount;
		/// <summary>
		/// Number of digits taken from the barcode text for each group when splitData is set.
		/// </summary>
		protected int groupDisplayCount;
		/// <summary>
		/// Modules per symbol, used only to size the text boxes in Render.
		/// </summary>
		private int barWidth;
		/// <summary>
		/// When true, the check digit is drawn as text right of the bars and is dropped from the
		/// right-hand text group.
		/// </summary>
		protected bool separateCheckDigit;
		/// <summary>
		/// When true, the text is drawn as two groups around the middle symbol, and the middle
		/// symbol's bars keep full height.
		/// </summary>
		protected bool splitData;
		protected char middleSymbol;
		/// <summary>
		/// Indexed by the first digit; each entry is added to one of the next six digit values, so
		/// 16 selects a key from '\x0010'..'\x0019' and 0 a key from '\x0000'..'\x0009'.
		/// </summary>
		private byte[][] parityTable;
		/// <summary>
		/// Indexed by GetSupplementChecksum, whose 2-digit result is value % 4, so four rows
		/// suffice.
		/// </summary>
		private byte[][] supplement2Parity;
		/// <summary>
		/// Indexed by the 5-digit supplement checksum, which is taken % 10.
		/// </summary>
		private byte[][] supplement5Parity;
		/// <summary>
		/// Fixed gap, in modules, between the main bars and the supplement; this is a separate
		/// field from the one behind the public BarReductionFactor.
		/// </summary>
		private double barReductionFactor;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PDFEANBarcode()
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEANBarcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <param name="left">Left position of the barcode</param>
		/// <param name="top">Top position of the barcode</param>
		public PDFEANBarcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEANBarcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		public PDFEANBarcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Gets or sets the supplement (2 or 5 digits).
		/// </summary>
		public string Supplement
		{
			get
			{
				return supplement;
			}
			set
			{
				// Null or empty clears the supplement with no checks; otherwise characters are
				// tested before the length, so "3a" fails on its character and "123" fails on its
				// length.
				if (value != null && value.Length > 0)
				{
					for (int i = 0; i < value.Length; i++)
					{
						if (allowedSymbols.IndexOf(value[i]) == -1)
						{
							throw new ArgumentOutOfRangeException("Supplement", value, "Supplement contains characters that are not accepted by the barcode specification");
						}
					}
					if (value.Length != 2 && value.Length != 5)
					{
						throw new ArgumentOutOfRangeException("Supplement", value, "Supplement length must be 2 or 5 digits.");
					}
				}
				supplement = value;
			}
		}

		/// <summary>
		/// Gets or sets the location of the supplement text.
		/// </summary>
		public BarcodeTextLocation SupplementDisplayLocation
		{
			get
			{
				return supplementDisplayLocation;
			}
			set
			{
				supplementDisplayLocation = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the supplement bars.
		/// </summary>
		public double SupplementYDimension
		{
			get
			{
				return supplementYDimension;
			}
			set
			{
				// Zero is rejected along with negatives, so any height assigned here is positive.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("SupplementYDimension", "SupplementYDimension can not be less than or equal to zero.");
				}
				supplementYDimension = value;
			}
		}

		/// <summary>
		/// Gets or sets the bar reduction factor.
		/// </summary>
		public double BarReductionFactor
		{
			get
			{
				return barWidthReductionFactor;
			}
			set
			{
				// Writes barWidthReductionFactor, not the fixed barReductionFactor that sets the
				// supplement gap.
				barWidthReductionFactor = value;
			}
		}

		#region Protected members

		/// <summary>
		/// Initializes all barcode symbols.
		/// </summary>
		protected override void Initialize()
		{
            // barWidth and barReductionFactor are private and are set only here.
            this.barWidth = 7;
            this.barReductionFactor = 10;
			this.font.Size = 8;
			// Start, middle and stop use 'ý', 'þ' and 'ÿ', which lie outside the digit and
			// parity-shifted keys added below.
			this.startSymbol = 'ý';
			this.middleSymbol = 'þ';
			this.stopSymbol = 'ÿ';
			this.allowedSymbols = "0123456789";
			this.intercharacterGapSize = 0;
			// GetBarcodeText appends the check digit only while enableCheckSum is true.
			this.enableCheckSum = true;
			this.displayCheckSum = true;
			this.dataDisplayLocation = BarcodeTextLocation.BelowEmbedded;
			this.supplementDisplayLocation = BarcodeTextLocation.Above;

			#region Symbol tables

			// Ten rows, one for each possible first digit, each with six entries for the left-half
			// digits.
			this.parityTable = new byte[10][];
			this.parityTable[0] = new byte[] { 0, 0, 0, 0, 0, 0 };
			this.parityTable[1] = new byte[] { 0, 0, 16, 0, 16, 16 };
			this.parityTable[2] = new byte[] { 0, 0, 16, 16, 0, 16 };
			this.parityTable[3] = new byte[] { 0, 0, 16, 16, 16, 0 };
			this.parityTable[4] = new byte[] { 0, 16, 0, 0, 16, 16 };
			this.parityTable[5] = new byte[] { 0, 16, 16, 0, 0, 16 };
			this.parityTable[6] = new byte[] { 0, 16, 16, 16, 0, 0 };
			this.parityTable[7] = new byte[] { 0, 16, 0, 16, 0, 16 };
			this.parityTable[8] = new byte[] { 0, 16, 0, 16, 16, 0 };
			this.parityTable[9] = new byte[] { 0, 16, 16, 0, 16, 0 };

			this.supplement2Parity = new byte[4][];
			this.supplement2Parity[0] = new byte[] { 0, 0 };
			this.supplement2Parity[1] = new byte[] { 0, 16 };
			this.supplement2Parity[2] = new byte[] { 16, 0 };
			this.supplement2Parity[3] = new byte[] { 16, 16 };

			this.supplement5Parity = new byte[10][];
			this.supplement5Parity[0] = new byte[] { 16, 16, 0, 0, 0 };
			this.supplement5Parity[1] = new byte[] { 16, 0, 16, 0, 0 };
			this.supplement5Parity[2] = new byte[] { 16, 0, 0, 16, 0 };
			this.supplement5Parity[3] = new byte[] { 16, 0, 0, 0, 16 };
			this.supplement5Parity[4] = new byte[] { 0, 16, 16, 0, 0 };
			this.supplement5Parity[5] = new byte[] { 0, 0, 16, 16, 0 };
			this.supplement5Parity[6] = new byte[] { 0, 0, 0, 16, 16 };
			this.supplement5Parity[7] = new byte[] { 0, 16, 0, 16, 0 };
			this.supplement5Parity[8] = new byte[] { 0, 16, 0, 0, 16 };
			this.supplement5Parity[9] = new byte[] { 0, 0, 16, 0, 16 };

			#endregion

			#region Symbols

			// Each pattern here begins with a 0 entry. RenderCharacter neither draws nor advances
			// for it, so entries 1 and 3 become spaces and entries 2 and 4 become bars, and the
			// symbol starts with a space.
			base.barcodeSymbols['\x0000'] = new BarcodeSymbol(
				'\x0000', 0, new byte[5] { 0, 3, 2, 1, 1 });
			base.barcodeSymbols['\x0001'] = new BarcodeSymbol(
				'\x0001', 1, new byte[5] { 0, 2, 2, 2, 1 });
			base.barcodeSymbols['\x0002'] = new BarcodeSymbol(
				'\x0002', 2, new byte[5] { 0, 2, 1, 2, 2 });
			base.barcodeSymbols['\x0003'] = new BarcodeSymbol(
				'\x0003', 3, new byte[5] { 0, 1, 4, 1, 1 });
			base.barcodeSymbols['\x0004'] = new BarcodeSymbol(
				'\x0004', 4, new byte[5] { 0, 1, 1, 3, 2 });
			base.barcodeSymbols['\x0005'] = new BarcodeSymbol(
				'\x0005', 5, new byte[5] { 0, 1, 2, 3, 1 });
			base.barcodeSymbols['\x0006'] = new BarcodeSymbol(
				'\x0006', 6, new byte[5] { 0, 1, 1, 1, 4 });
			base.barcodeSymbols['\x0007'] = new BarcodeSymbol(
				'\x0007', 7, new byte[5] { 0, 1, 3, 1, 2 });
			base.barcodeSymbols['\x0008'] = new BarcodeSymbol(
				'\x0008', 8, new byte[5] { 0, 1, 2, 1, 3 });
			base.barcodeSymbols['\x0009'] = new BarcodeSymbol(
				'\x0009', 9, new byte[5] { 0, 3, 1, 1, 2 });
			// These keys carry the same digit values with 16 added to the key; GetDataToEncode
			// selects them when a parity entry is 16.
			base.barcodeSymbols['\x0010'] = new BarcodeSymbol(
				'\x0010', 0, new byte[5] { 0, 1, 1, 2, 3 });
			base.barcodeSymbols['\x0011'] = new BarcodeSymbol(
				'\x0011', 1, new byte[5] { 0, 1, 2, 2, 2 });
			base.barcodeSymbols['\x0012'] = new BarcodeSymbol(
				'\x0012', 2, new byte[5] { 0, 2, 2, 1, 2 });
			base.barcodeSymbols['\x0013'] = new BarcodeSymbol(
				'\x0013', 3, new byte[5] { 0, 1, 1, 4, 1 });
			base.barcodeSymbols['\x0014'] = new BarcodeSymbol(
				'\x0014', 4, new byte[5] { 0, 2, 3, 1, 1 });
			base.barcodeSymbols['\x0015'] = new BarcodeSymbol(
				'\x0015', 5, new byte[5] { 0, 1, 3, 2, 1 });
			base.barcodeSymbols['\x0016'] = new BarcodeSymbol(
				'\x0016', 6, new byte[5] { 0, 4, 1, 1, 1 });
			base.barcodeSymbols['\x0017'] = new BarcodeSymbol(
				'\x0017', 7, new byte[5] { 0, 2, 1, 3, 1 });
			base.barcodeSymbols['\x0018'] = new BarcodeSymbol(
				'\x0018', 8, new byte[5] { 0, 3, 1, 2, 1 });
			base.barcodeSymbols['\x0019'] = new BarcodeSymbol(
				'\x0019', 9, new byte[5] { 0, 2, 1, 1, 3 });
			// Plain digit keys with four entries, where entries 0 and 2 are drawn as bars; the
			// right half of the data is encoded with these characters.
			base.barcodeSymbols['0'] = new BarcodeSymbol(
				'0', 0, new byte[4] { 3, 2, 1, 1 });
			base.barcodeSymbols['1'] = new BarcodeSymbol(
				'1', 1, new byte[4] { 2, 2, 2, 1 });
			base.barcodeSymbols['2'] = new BarcodeSymbol(
				'2', 2, new byte[4] { 2, 1, 2, 2 });
			base.barcodeSymbols['3'] = new BarcodeSymbol(
				'3', 3, new byte[4] { 1, 4, 1, 1 });
			base.barcodeSymbols['4'] = new BarcodeSymbol(
				'4', 4, new byte[4] { 1, 1, 3, 2 });
			base.barcodeSymbols['5'] = new BarcodeSymbol(
				'5', 5, new byte[4] { 1, 2, 3, 1 });
			base.barcodeSymbols['6'] = new BarcodeSymbol(
				'6', 6, new byte[4] { 1, 1, 1, 4 });
			base.barcodeSymbols['7'] = new BarcodeSymbol(
				'7', 7, new byte[4] { 1, 3, 1, 2 });
			base.barcodeSymbols['8'] = new BarcodeSymbol(
				'8', 8, new byte[4] { 1, 2, 1, 3 });
			base.barcodeSymbols['9'] = new BarcodeSymbol(
				'9', 9, new byte[4] { 3, 1, 1, 2 });
			// These are the supplement's lead-in and separator symbols, which GetSupplementSymbols
			// appends as (char)240 and (char)241.
			base.barcodeSymbols['\x00f0'] = new BarcodeSymbol(
				'\x00f0', 0, new byte[3] { 1, 1, 2 });
			base.barcodeSymbols['\x00f1'] = new BarcodeSymbol(
				'\x00f1', 1, new byte[3] { 0, 1, 1 });
			base.barcodeSymbols['ý'] = new BarcodeSymbol(
				'ý', 0, new byte[3] { 1, 1, 1 });
			// Middle symbol: the leading 0 is skipped, leaving space, bar, space, bar, space.
			base.barcodeSymbols['þ'] = new BarcodeSymbol(
				'þ', 0, new byte[6] { 0, 1, 1, 1, 1, 1 });
			base.barcodeSymbols['ÿ'] = new BarcodeSymbol(
				'ÿ', 0, new byte[3] { 1, 1, 1 });

			#endregion
		}

		/// <summary>
		/// Gets the first digit of the data.
		/// </summary>
		/// <returns>Returns the first digit.</returns>
		protected virtual string GetFirstDigit()
		{
			// The leading digit is drawn as text left of the bars and is not encoded as its own
			// symbol; this recomputes the check digit through GetBarcodeText.
			string barcodeText = GetBarcodeText();
			return barcodeText.Substring(0, 1);
		}

		/// <summary>
		/// Gets the width of the barcode.
		/// </summary>
		/// <returns>Returns the barcode width.</returns>
		protected override double GetActualWidth()
		{
			double actualWidth = base.GetActualWidth();
			// Only embedded text needs extra horizontal room, because it sits beside the bars
			// rather than above or below them.
			if (dataDisplayLocation == BarcodeTextLocation.AboveEmbedded || dataDisplayLocation == BarcodeTextLocation.BelowEmbedded)
			{
				string firstDigit = this.GetFirstDigit();
				if (firstDigit.Length > 0)
				{
					actualWidth += font.MeasureString(firstDigit);
				}
				// With a separate check digit, its width is reserved; otherwise the first digit's
				// width is added a second time.
				if (separateCheckDigit)
				{
					char[] csym = GetCheckSumSymbols();
					actualWidth += font.MeasureString(new string(csym));
				}
				else
				{
					if (firstDigit.Length > 0)
					{
						actualWidth += font.MeasureString(firstDigit);
					}
				}
			}
            // The supplement width is added for every text location and is 0 when there is no
            // supplement.
            actualWidth += this.GetSupplementWidth();
            return actualWidth;
		}

		/// <summary>
		/// Gets the height of the barcode.
		/// </summary>
		/// <returns>Returns the height of the barcode.</returns>
		protected override double GetActualHeight()
		{
			// For example, yDimension 50, zero quiet zones, a font of size 8 and BelowEmbedded
			// give 50 + 8 / 2 = 54.
			double actualHeight = yDimension + (topQuietZone + bottomQuietZone) * xDimension;
			if (dataDisplayLocation != BarcodeTextLocation.None)
			{
				double fontSize = font.Size;
				if (dataDisplayLocation == BarcodeTextLocation.Above || dataDisplayLocation == BarcodeTextLocation.Below)
				{
					actualHeight += fontSize;
				}
				if (dataDisplayLocation == BarcodeTextLocation.AboveEmbedded || dataDisplayLocation == BarcodeTextLocation.BelowEmbedded)
				{
					actualHeight += fontSize / 2;
				}
			}
			return actualHeight;
		}

		/// <summary>
		/// Gets the checksum.
		/// </summary>
		/// <returns>Returns an array containing the checksum symbol.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			return GetCheckSumSymbols(data);
		}

		/// <summary>
		/// Gets the checksum.
		/// </summary>
		/// <param name="data"></param>
		/// <returns>Returns an array containing the checksum symbol.</returns>
		protected char[] GetCheckSumSymbols(string data)
		{
			char[] retVal = new char[1];
			int sum = 0;
			bool isOdd = true;
			string barcodeText = GetDataPrefix() + data;
			// Weights alternate 3 and 1 from the rightmost digit over prefix plus data. For
			// "123456789012" the sum is 92, 92 % 10 = 2 and the check is 10 - 2 = 8; a sum ending
			// in 0 yields '0' rather than 10.
			for (int i = barcodeText.Length - 1; i >= 0; i--)
			{
				int multi = (isOdd ? 3 : 1);
				int digit = (int)(barcodeText[i] - '0');
				sum += digit * multi;
				isOdd = !isOdd;
			}
			if (sum % 10 == 0)
			{
				retVal[0] = '0';
			}
			else
			{
				retVal[0] = (char)((int)'0' + (10 - sum % 10));
			}
			return retVal;
		}

		/// <summary>
		/// Gets the barcode text.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeText()
		{
			// The result is prefix + data + check, for example "1234567890128" for data
			// "123456789012".
			char[] checkSymbols = null;
			string cs = "";
			if (enableCheckSum)
			{
				checkSymbols = GetCheckSumSymbols();
				for (int i = 0; i < checkSymbols.Length; i++)
				{
					cs += checkSymbols[i];
				}
			}
			return GetDataPrefix() + data + cs;
		}

		/// <summary>
		/// Gets the data prefix.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetDataPrefix()
		{
			return "";
		}

		/// <summary>
		/// Gets the symbols of the barcode.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeSymbols()
		{
			// Start and stop symbols are omitted when they are '\x0000' or when
			// displayStartStopSymbols is false.
			string startSymbolText = (this.startSymbol == '\x0000' || !displayStartStopSymbols ? "" : new string(this.startSymbol, 1));
			string stopSymbolText = (this.stopSymbol == '\x0000' || !displayStartStopSymbols ? "" : new string(this.stopSymbol, 1));
			string barcodeText = GetBarcodeText();
			// The full text goes through GetDataToEncode, including the first digit and the check
			// digit.
			string symbols = startSymbolText + GetDataToEncode(barcodeText) + stopSymbolText;
			return symbols;
		}

		/// <summary>
		/// Gets the text translated into barcode symbols.
		/// </summary>
		/// <param name="originalData"></param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The first character only selects a parity row and is not emitted; anything other
			// than '0'..'9' indexes outside the ten rows and throws.
			int firstDigit = (int)(originalData[0] - '0');
			byte[] parityVector = this.parityTable[firstDigit];
			// The left half takes (Length - 1) / 2 characters, so 13 characters give 6.
			int length = (originalData.Length - 1) / 2;

			// For "1234567890128", row 1 is {0,0,16,0,16,16}, so digits 2..7 become 2, 3, 0x14, 5,
			// 0x16 and 0x17, followed by 'þ' and "890128".
			for (int i = 1; i <= length; i++)
			{
				int digit = (int)(originalData[i] - '0');
				digit += parityVector[i - 1];
				sb.Append((char)digit);
			}

			sb.Append(middleSymbol);

			// The right half is copied as plain digit characters, which map to the '0'..'9'
			// symbols.
			sb.Append(originalData.Substring(length + 1));
			return sb.ToString();
		}

		/// <summary>
		/// Returns the parity-table row for the supplement; any length other than 2 or 5 yields 0.
		/// </summary>
		private int GetSupplementChecksum()
		{
			int result = 0;
			if (supplement.Length == 2)
			{
				// For example, "34" gives 34 % 4 = 2, which picks supplement2Parity[2].
				int value = int.Parse(supplement);
				result = value % 4;
			}
			else if (supplement.Length == 5)
			{
				int digit0 = (int)(supplement[0] - '0');
				int digit1 = (int)(supplement[1] - '0');
				int digit2 = (int)(supplement[2] - '0');
				int digit3 = (int)(supplement[3] - '0');
				int digit4 = (int)(supplement[4] - '0');
				// Positions 1, 3 and 5 are weighted 3 and positions 2 and 4 are weighted 9. For
				// "52495" this is 14 * 3 + 11 * 9 = 141, and 141 % 10 = 1.
				int sum1 = (digit0 + digit2 + digit4) * 3;
				int sum2 = (digit1 + digit3) * 9;
				result = (sum1 + sum2) % 10;
			}
			return result;
		}

		private string GetSupplementSymbols()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// The lead-in symbol comes first, then each digit shifted by its parity entry, with a
			// separator between digits but none after the last, so "34" yields 4 characters.
			sb.Append((char)240);
			int xi = this.GetSupplementChecksum();
			// Any length other than 2 uses the 5-digit table.
			byte[] parityVector = (supplement.Length == 2 ? this.supplement2Parity[xi] : this.supplement5Parity[xi]);

			for (int i = 0; i < supplement.Length; i++)
			{
				int digit = (int)(supplement[i] - '0');
				digit += parityVector[i];
				sb.Append((char)digit);
				if (i != supplement.Length - 1)
				{
					sb.Append((char)241);
				}
			}
			return sb.ToString();
		}

		private double GetSupplementWidth()
		{
			double i = 0;
			// Sums each supplement symbol's GetWidth(1) times xDimension, then adds the fixed gap
			// and the right quiet zone. RenderSupplement subtracts the gap again to find where the
			// bars start.
			if (supplement != null && supplement.Length > 0)
			{
				string supplementSymbols = GetSupplementSymbols();
				for (int y = 0; y < supplementSymbols.Length; y++)
				{
					BarcodeSymbol symbol = (BarcodeSymbol)barcodeSymbols[supplementSymbols[y]];
					i += symbol.GetWidth(1) * xDimension;
				}
				i = i + barReductionFactor * xDimension + rightQuietZone * xDimension;
			}
			return i;

		}

		/// <summary>
		/// Renders the barcode.
		/// </summary>
		protected internal override void Render()
		{
			// cs is the module width and scs the full bar height; both are used throughout.
			double cs = xDimension;
			double scs = yDimension;
			double actualHeight = GetActualHeight();
			double actualWidth = this.Width;
			double textWidth = 0;
			double fontSize = 0;

			string barcodeText = GetBarcodeText();
			textWidth = font.MeasureString(barcodeText);
			fontSize = font.Size;

			// Non-embedded text is laid out by the base class, and only the supplement is added
			// here.
			if (dataDisplayLocation != BarcodeTextLocation.AboveEmbedded && dataDisplayLocation != BarcodeTextLocation.BelowEmbedded)
			{
				base.Render();
				this.RenderSupplement(actualHeight - (topQuietZone + bottomQuietZone) * cs, fontSize);
				return;
			}

			string text = GetBarcodeSymbols();
			double barcodeWidth = GetBarcodeWidth();
			// Zero width means there is nothing to draw, so neither the background nor the text is
			// rendered.
			if (barcodeWidth == 0)
			{
				return;
			}
			double offsetTop = top + topQuietZone * cs;
			if (backColor != null)
			{
				barcodeRenderer.FillRectangle(left, top, actualWidth, actualHeight, backColor);
			}
			// From here on, actualHeight is the area inside the quiet zones that the text is
			// aligned in.
			actualHeight -= (topQuietZone + bottomQuietZone) * cs;

			double firstDigitWidth = font.MeasureString(this.GetFirstDigit());
			double checkDigitWidth = 0;
			if (separateCheckDigit)
			{
				char[] csym = GetCheckSumSymbols();
				checkDigitWidth = font.MeasureString(new string(csym));
			}

			double offsetLeft = 0;
			// Bars start after the left quiet zone and the column reserved for the first digit.
			offsetLeft = firstDigitWidth + leftQuietZone * cs;
			double symbolWidth = 0;
			double symbolFontHeight = 0;
			double symbolOffsetTop = 0;

			for (int i = 0; i < text.Length; i++)
			{
				// With start and stop shown, EAN-13 has 15 symbols: start, 6 digits, middle at 15
				// / 2 = 7, 6 digits and stop. Those three keep full height, and the others lose
				// fontSize / 2 to leave room for text.
				if (i == 0 || i == text.Length - 1 || (splitData && i == text.Length / 2))
				{
					symbolFontHeight = 0;
				}
				else
				{
					symbolFontHeight = fontSize / 2;
				}
				// For text above, each bar moves down by fontSize / 2 plus its own shortening, so
				// all bars share a bottom edge; for text below, all bars share a top edge instead.
				if (dataDisplayLocation == BarcodeTextLocation.AboveEmbedded)
				{
					symbolOffsetTop = symbolFontHeight + fontSize / 2;
				}
				// RenderCharacter returns the advance actually used, which includes the per-bar width
				// adjustments. Accumulating it keeps later symbols aligned.
				symbolWidth = RenderCharacter(text[i], offsetLeft, offsetTop + symbolOffsetTop, scs - symbolFontHeight, cs);
				offsetLeft += symbolWidth;
			}
			PDFTextAlign align;
			if (firstDigitWidth > 0)
			{
				// The first digit is right-aligned in its column, close to the bars.
				align = dataDisplayLocation == BarcodeTextLocation.AboveEmbedded ? PDFTextAlign.TopRight : PDFTextAlign.BottomRight;
				barcodeRenderer.DrawText(GetFirstDigit(), font, left + leftQuietZone * cs, offsetTop + fontSize / 2,
					firstDigitWidth, actualHeight - fontSize, firstDigitWidth, align, textColor, null);
			}

			align = dataDisplayLocation == BarcodeTextLocation.AboveEmbedded ? PDFTextAlign.TopCenter : PDFTextAlign.BottomCenter;
			// Three modules, added before the left group and again between the two groups.
			double topBottomMargin = 3 * cs;
			if (splitData)
			{
				// offset skips the first digit when it is drawn separately, so "1234567890128"
				// gives the left group "234567" and the right group "890128".
				int offset = firstDigitWidth > 0 ? 1 : 0;
				// Each group box is barWidth * groupEncodeCount modules wide, which is 7 * 6 = 42
				// modules for EAN-13.
				double barcodeWidth1 = barWidth * cs * groupEncodeCount;
				string leftSymbols = barcodeText.Substring(offset, groupDisplayCount);
				textWidth = font.MeasureString(leftSymbols);
				barcodeRenderer.DrawText(leftSymbols, font, left + leftQuietZone * cs + firstDigitWidth + topBottomMargin,
					offsetTop, barcodeWidth1, actualHeight, textWidth, align, textColor, null);

				// The right group starts after the displayed left digits; a separate check digit
				// is removed here and drawn beyond the bars below.
				string rightSymbols = barcodeText.Substring(groupDisplayCount + offset);
				if (separateCheckDigit)
				{
					rightSymbols = rightSymbols.Substring(0, rightSymbols.Length - 1);
				}
				textWidth = font.MeasureString(rightSymbols);
				barcodeRenderer.DrawText(rightSymbols, font, left + leftQuietZone * cs + firstDigitWidth + topBottomMargin +
					barcodeWidth1 + topBottomMargin + cs, offsetTop, barcodeWidth1, actualHeight, textWidth, align, textColor, null);
			}
			else
			{
				// Unsplit text is boxed as barWidth * requiredLength[0] modules plus the margin.
				textWidth = barWidth * cs * requiredLength[0] + topBottomMargin;
				string textToDraw = barcodeText;
				if (firstDigitWidth > 0)
				{
					textToDraw = textToDraw.Substring(1);
				}
				if (separateCheckDigit)
				{
					textToDraw = textToDraw.Substring(0, textToDraw.Length - 1);
				}
				barcodeRenderer.DrawText(textToDraw, font, left + leftQuietZone * cs + firstDigitWidth + 1 + topBottomMargin, offsetTop,
					textWidth, actualHeight, textWidth, align, textColor, null);
			}

			if (separateCheckDigit)
			{
				// The base width minus both quiet zones gives the width of the bars, so the check
				// digit is placed right after them.
				double actualWidth1 = base.GetActualWidth() - (leftQuietZone + rightQuietZone) * cs;
				string cd = barcodeText.Substring(barcodeText.Length - 1);
				barcodeRenderer.DrawText(cd, font, left + leftQuietZone * cs + firstDigitWidth + actualWidth1, offsetTop + fontSize / 2,
					checkDigitWidth, actualHeight - fontSize, checkDigitWidth, align, textColor, null);
			}
			this.RenderSupplement(actualHeight - (topQuietZone + bottomQuietZone) * cs, fontSize);
		}

		internal override double RenderCharacter(char text, double left, double top, double height, double cs)
		{
			// delta is the sign of the first per-element adjustment, and currentBarWidth is the
			// amount, in modules, taken from every drawn bar; symbols not listed keep both
			// neutral.
			int delta = 1;
			double currentBarWidth = 0;

			switch (text)
			{
				// Bars narrow by the factor for '\x0001', '\x0002', '\x0017', '\x0018', '7' and
				// '8'; they widen for '\x0007', '\x0008', '\x0011', '\x0012', '1' and '2', whose
				// amount is negative.
				case '\x0001':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				case '\x0002':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				case '\x0007':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '\x0008':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '\x0011':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '\x0012':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '\x0017':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				case '\x0018':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				case '1':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '2':
					currentBarWidth = -barWidthReductionFactor;
					delta = 1;
					break;
				case '7':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				case '8':
					currentBarWidth = barWidthReductionFactor;
					delta = -1;
					break;
				default:
					break;
			}
			BarcodeSymbol symbol = (BarcodeSymbol)barcodeSymbols[text];
			double oldLeft = left;
			// The incoming left is relative to the barcode; it is made absolute here, and the
			// return value converts it back.
			left = this.left + left;
			if (symbol != null)
			{
				double realBarWidthReductionFactor = cs * currentBarWidth;
				for (int i = 0; i < symbol.Bars.Length; i++)
				{
					if (i % 2 == 0)
					{
						// A bar is drawn only when its width exceeds barWidthReduction, so zero
						// entries produce nothing.
						if ((symbol.Bars[i] * cs - barWidthReduction) > 0)
						{
							barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top, symbol.Bars[i] * cs - barWidthReduction - realBarWidthReductionFactor, height, barColor);
						}
					}
					// Zero entries neither advance nor flip delta, so the adjustments alternate
					// over the non-zero elements only. With four such elements they cancel: '1' at
					// factor f advances 2cs - fcs, 2cs + fcs, 2cs - fcs and cs + fcs, a total of 7
					// modules.
					if (symbol.Bars[i] > 0)
					{
						left += symbol.Bars[i] * cs + delta * realBarWidthReductionFactor;
						delta = -delta;
					}
				}
			}
			// Returns the advance taken, which callers add to their running x offset.
			return left - this.left - oldLeft;
		}

		/// <summary>
		/// Renders the supplement of the barcode.
		/// </summary>
		/// <param name="offsetTop"></param>
		/// <param name="fontHeight"></param>
		private void RenderSupplement(double offsetTop, double fontHeight)
		{
			if (supplement != null && supplement.Length > 0)
			{
				double cs = xDimension;
				double supTop = supplementYDimension;
				// realHeight is the bar height plus one text line when the text is shown; it is
				// centred vertically within offsetTop.
				double realHeight = supTop;
				if (supplementDisplayLocation != BarcodeTextLocation.None)
				{
					realHeight = realHeight + fontHeight;
				}

				// supLeft is the supplement's width (symbols plus right quiet zone), so supWidth
				// is the x offset at which its bars begin.
				double supLeft = GetSupplementWidth() - barReductionFactor * cs;
				double supWidth = Width - supLeft;

				double charWidth = 0;
				double top = this.top + topQuietZone * cs + (offsetTop - realHeight) / 2;
				double offsetTop1 = top;
				// With text above, the bars move down by one text line so the text fits over them.
				if (supplementDisplayLocation == BarcodeTextLocation.Above || supplementDisplayLocation == BarcodeTextLocation.AboveEmbedded)
				{
					offsetTop1 = offsetTop1 + fontHeight;
				}

				string supText = GetSupplementSymbols();
				for (int i = 0; i < supText.Length; i++)
				{
					charWidth = RenderCharacter(supText[i], supWidth, offsetTop1, supTop, cs);
					supWidth += charWidth;
				}

				if (supplementDisplayLocation != BarcodeTextLocation.None)
				{
					PDFTextAlign align = (supplementDisplayLocation == BarcodeTextLocation.AboveEmbedded ||
						supplementDisplayLocation == BarcodeTextLocation.Above ? PDFTextAlign.TopCenter : PDFTextAlign.BottomCenter);

					double supWidth1 = font.MeasureString(supplement);
					// The text is centred across the same span, starting at Width - supLeft.
					barcodeRenderer.DrawText(supplement, font, left + Width - supLeft, top,
						supLeft, realHeight, supWidth1, align, textColor, null);
				}
			}
		}
		#endregion Protected members
	}
}
