/*
 * Base for one-dimensional barcodes. The constructor sets defaults and then calls the subclass's
 * Initialize, which fills the symbol table, the start and stop symbols and the allowed characters.
 * GetBarcodeSymbols builds the encoded string: start symbol, data, check characters, then stop
 * symbol. GetBarcodeWidth sums that string's module widths, gaps and quiet zones, and
 * GetActualWidth scales the sum by xDimension. Render fills the background, draws bars from left
 * to right through RenderCharacter, and then draws the text from GetBarcodeText. Check characters
 * are recomputed on each call to GetBarcodeSymbols and GetBarcodeText.
 */
using PDFFontFace = GARSALIX.Components.PDF4NET.Graphics.FontFace;
using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using PDF4NETSymbolShell = BarcodeSymbols.BarcodeSymbolElement;
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    #region using

    using GARSALIX.Components.PDF4NET.Graphics.Fonts;

    using System.Collections;

    #endregion

	public abstract class PDFUnidimensionalBarcode : PDFBarcode
	{
		/// <summary>
		/// Subtracted from each bar's drawn width, split evenly on both sides; bar positions do not
		/// move, and bars no wider than this are not drawn.
		/// </summary>
		protected double barWidthReduction;
		protected bool enableCheckSum;


		// parameters
		protected PDFFontBase font;
		protected BarcodeTextLocation dataDisplayLocation;
		protected bool displayCheckSum;
		protected bool displayStartStopSymbols;
		/// <summary>
		/// Null accepts any length; otherwise the data length must equal one of the entries.
		/// </summary>
		protected int[] requiredLength;
		protected char startSymbol;
		protected char stopSymbol;
		/// <summary>
		/// In modules; multiplied by xDimension when drawing.
		/// </summary>
		protected double intercharacterGapSize;
		protected string allowedSymbols;
		/// <summary>
		/// Keyed by character, with symbol elements as values.
		/// </summary>
		protected Hashtable barcodeSymbols;

		public PDFUnidimensionalBarcode()
		{
			this.enableCheckSum = false;
			this.xDimension = 0.8640000224113464;
			this.font = new PDFFont(PDFFontFace.Helvetica, 10);
			this.dataDisplayLocation = BarcodeTextLocation.Below;
			this.displayCheckSum = false;
			this.displayStartStopSymbols = true;
			this.intercharacterGapSize = 1;
			// Quiet zones are in modules and are scaled by xDimension wherever they become drawing
			// units.
			this.leftQuietZone = this.rightQuietZone = 2.0;
			this.requiredLength = null;
			this.startSymbol = '\0';
			this.stopSymbol = '\0';
			this.allowedSymbols = "";
			this.barcodeSymbols = new Hashtable();
			this.barWidthReduction = 0;
			// Called last so the subclass can override the defaults above; it runs before any
			// derived constructor body.
			this.Initialize();
		}

		public PDFUnidimensionalBarcode(string data, double left, double top)
			: this()
		{
			// Assigned after Initialize, so the subclass's symbol table is already in place.
			this.Data = data;
			this.left = left;
			this.top = top;
		}

		public double BarWidthReduction
		{
			get
			{
				return this.barWidthReduction;
			}
			set
			{
				this.barWidthReduction = value;
			}
		}

		public bool EnableCheckSum
		{
			get
			{
				return this.enableCheckSum;
			}
			set
			{
				this.enableCheckSum = value;
			}
		}

		public PDFFontBase Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}

		public BarcodeTextLocation DataDisplayLocation
		{
			get
			{
				return this.dataDisplayLocation;
			}
			set
			{
				this.dataDisplayLocation = value;
			}
		}

		public bool DisplayCheckSum
		{
			get
			{
				return this.displayCheckSum;
			}
			set
			{
				this.displayCheckSum = value;
			}
		}

		public bool DisplayStartStopSymbols
		{
			get
			{
				return this.displayStartStopSymbols;
			}
			set
			{
				this.displayStartStopSymbols = value;
			}
		}

		internal int[] RequiredLength
		{
			get
			{
				return this.requiredLength;
			}
			set
			{
				this.requiredLength = value;
			}
		}

		internal char StartSymbol
		{
			get
			{
				return this.startSymbol;
			}
			set
			{
				this.startSymbol = value;
			}
		}

		internal char StopSymbol
		{
			get
			{
				return this.stopSymbol;
			}
			set
			{
				this.stopSymbol = value;
			}
		}

		internal double IntercharacterGapSize
		{
			get
			{
				return this.intercharacterGapSize;
			}
			set
			{
				this.intercharacterGapSize = value;
			}
		}

		internal string AllowedSymbols
		{
			get
			{
				return this.allowedSymbols;
			}
			set
			{
				this.allowedSymbols = value;
			}
		}

		internal Hashtable BarcodeSymbols
		{
			get
			{
				return this.barcodeSymbols;
			}
			set
			{
				this.barcodeSymbols = value;
			}
		}

		protected override void Initialize() {
			/* empty */
		}

		/// <summary>
		/// For example, a 2-module left quiet zone, two 9-module symbols, a 1-module gap and a
		/// 2-module right quiet zone give 23 modules, and 23 × 0.864 ≈ 19.87.
		/// </summary>
		protected override double GetActualWidth()
		{
			return this.GetBarcodeWidth() * this.xDimension;
		}

		protected override double GetActualHeight()
		{
			// yDimension is the bar height and is not scaled, unlike the top and bottom quiet
			// zones.
			double result = this.yDimension + (this.topQuietZone + this.bottomQuietZone) * this.xDimension;

			// Only text placed outside the bars adds height; embedded text overlaps the bars.
			if (this.dataDisplayLocation == BarcodeTextLocation.Above ||
				this.dataDisplayLocation == BarcodeTextLocation.Below)
			{
				if (this.font != null)
				{
					result += this.font.Size;
				}
			}


			return result;
		}

		protected internal override bool ValidateData(string rawData)
		{
			// Empty or null data is accepted.
			if (rawData == null || rawData.Length == 0)
			{
				return true;
			}

			// check valid characters
			for (int i = 0; i < rawData.Length; i++)
			{
				// Start and stop characters missing from allowedSymbols are rejected here.
				if (this.allowedSymbols.IndexOf(rawData[i]) == -1)
				{
					return false;
				}
			}

			// check valid length
			if (this.requiredLength != null)
			{
				for (int i = 0; i < this.requiredLength.Length; i++)
				{
					if (rawData.Length == this.requiredLength[i])
					{
						return true;
					}
				}

				return false;
			}

			return true;
		}

		protected internal override void Render()
		{
			// get barcode symbols... data and check sum
			string barcodeSymbols = this.GetBarcodeSymbols();

			double actualBarcodeWidth = this.GetBarcodeWidth() * this.xDimension;
			// A zero total means nothing is drawn.
			if (actualBarcodeWidth == 0)
			{
				return;
			}

			// determine data measures relative to left corner
			double actualDataWidth = 0;
			double actualDataHeight = 0;

			double extraHeight = this.Height;
			double extraWidth = this.Width;

			// Bars start below the top quiet zone.
			double actualTop = this.top + this.topQuietZone * this.xDimension;


			string barcodeData = this.GetBarcodeText();
			if (this.dataDisplayLocation != BarcodeTextLocation.None)
			{
				// Font must be set whenever a text location is chosen.
				actualDataWidth = this.font.MeasureString(barcodeData);
				actualDataHeight = this.font.Size;
			}

			if (this.backColor != null)
			{
				this.barcodeRenderer.FillRectangle(this.left, this.top, extraWidth, extraHeight, this.backColor);
			}

			// remove quiet top/bottom spaces
			extraHeight -= (this.topQuietZone + this.bottomQuietZone) * this.xDimension;

			double actualBarcodeHeight = extraHeight;

			if (this.dataDisplayLocation != BarcodeTextLocation.None)
			{
				if (this.dataDisplayLocation == BarcodeTextLocation.Above ||
					this.dataDisplayLocation == BarcodeTextLocation.Below)
				{
					// Bars are shortened by the text height plus one unit of spacing; for Above
					// they are also moved down, so the text sits over them.
					actualBarcodeHeight = extraHeight - actualDataHeight - 1;

					if (this.dataDisplayLocation == BarcodeTextLocation.Above ||
						this.dataDisplayLocation == BarcodeTextLocation.AboveEmbedded)
					{
						actualTop = actualTop + actualDataHeight + 1;
					}
				}
			}



			// start printing barcode symbols
			double barcodeSymbolsLeftPos = this.leftQuietZone * this.xDimension;
			// Positions are relative to left, because RenderCharacter adds left itself. Each step
			// advances by the symbol width plus one gap.
			for (int i = 0; i < barcodeSymbols.Length; i++)
			{
				double symbolWidth = this.RenderCharacter(
					barcodeSymbols[i],
					barcodeSymbolsLeftPos,
					actualTop,
					actualBarcodeHeight,
					this.xDimension);

				barcodeSymbolsLeftPos = barcodeSymbolsLeftPos + symbolWidth + this.intercharacterGapSize * this.xDimension;
			}

			if (this.dataDisplayLocation != BarcodeTextLocation.None)
			{
				// Text is centred at the top for the Above locations and at the bottom otherwise,
				// within the bar area between the quiet zones.
				PDFTextAlign textAlign = (this.dataDisplayLocation == BarcodeTextLocation.Above ||
					this.dataDisplayLocation == BarcodeTextLocation.AboveEmbedded) ?
					PDFTextAlign.TopCenter : PDFTextAlign.BottomCenter;
				

				this.barcodeRenderer.DrawText(
					barcodeData,
					this.font,
					this.left,
					this.top + this.topQuietZone * this.xDimension,
					actualBarcodeWidth,
					extraHeight,
					actualDataWidth,
					textAlign,
					textColor,
					backColor);
			}
		}

		/// <summary>
		/// Returns the width drawn, which is the sum of the symbol's widths times xDimension. For
		/// {1,1,2,2,1} at 0.864 it draws three bars and returns 7 × 0.864 = 6.048. Unknown symbols
		/// draw nothing and return 0.
		/// </summary>
		internal override double RenderCharacter(char symbol, double symbolLeftPosition, double top, double extraHeight, double xDimension) {
			double result = symbolLeftPosition;

			symbolLeftPosition = this.left + symbolLeftPosition;

			PDF4NETSymbolShell barcodeSymbol = (PDF4NETSymbolShell)this.barcodeSymbols[symbol];
			if (barcodeSymbol != null)
			{
				for (int i = 0; i < barcodeSymbol.Bars.Length; i++)
				{
					if (i % 2 == 0)
					{
						// bar
						if (barcodeSymbol.Bars[i] * xDimension - this.barWidthReduction > 0)
						{
							// Shifted right by half the reduction to keep the narrower bar centred
							// in its slot.
							this.barcodeRenderer.FillRectangle(
								symbolLeftPosition + this.barWidthReduction / 2,
								top,
								barcodeSymbol.Bars[i] * xDimension - this.barWidthReduction,
								extraHeight,
								this.barColor);
						}
					}

					symbolLeftPosition = symbolLeftPosition + barcodeSymbol.Bars[i] * xDimension;
				}
			}

			return symbolLeftPosition - this.left - result;
		}

		/// <summary>
		/// Draws nothing; returns the symbol's width at an xDimension of 1, or 0 for unknown
		/// symbols, for use by GetBarcodeWidth.
		/// </summary>
		internal virtual double RenderBarcodeSymbol(char symbol) {
			PDF4NETSymbolShell barcodeSymbol = (PDF4NETSymbolShell)this.barcodeSymbols[symbol];
			if (barcodeSymbol == null)
			{
				return 0;
			}

			return barcodeSymbol.GetWidth(1);
		}


		protected internal virtual double GetBarcodeWidth() {
			double result = this.leftQuietZone;

			string barcodeSymbols = this.GetBarcodeSymbols();
			for (int i = 0; i < barcodeSymbols.Length; i++)
			{
				result += this.RenderBarcodeSymbol(barcodeSymbols[i]);

				// Gaps are counted only between symbols, not after the last one.
				if (i != barcodeSymbols.Length - 1)
				{
					result += this.intercharacterGapSize;
				}
			}

			result += this.rightQuietZone;
			return result;
		}

		/// <summary>
		/// Returns '\0' when nothing matches. Hashtable order is unspecified, so if two eligible
		/// symbols share a value, which one is returned is not fixed.
		/// </summary>
		protected char GetSymbolByValue(int checkValue) {
			foreach (DictionaryEntry entry in this.barcodeSymbols)
			{
				PDF4NETSymbolShell barcodeSymbol = (PDF4NETSymbolShell)entry.Value;
				if (barcodeSymbol.CheckValue == checkValue &&
					barcodeSymbol.Symbol != this.startSymbol &&
					barcodeSymbol.Symbol != this.stopSymbol)
				{
					return barcodeSymbol.Symbol;
				}
			}

			return '\0';
		}

		/// <summary>
		/// Null means no check characters are encoded or shown.
		/// </summary>
		protected internal virtual char[] GetCheckSumSymbols()
		{
			return null;
		}

		protected virtual string GetBarcodeSymbols() {
			char[] checkSumSymbols = null;
			string checkSumSymbolsAsString = "";


			checkSumSymbols = this.GetCheckSumSymbols();
			if (checkSumSymbols != null)
			{
				for (int i = 0; i < checkSumSymbols.Length; i++)
				{
					checkSumSymbolsAsString = checkSumSymbolsAsString + checkSumSymbols[i];
				}
			}

			// When start and stop symbols are hidden they are also left out of the width
			// calculation.
			string startSymbolAsString = (this.startSymbol == '\0' || !this.displayStartStopSymbols) ? "" : new string(startSymbol, 1);
			string stopSymbolAsString = (this.stopSymbol == '\0' || !this.displayStartStopSymbols) ? "" : new string(stopSymbol, 1);

			// Check characters are computed from the raw data, not from the GetDataToEncode
			// output.
			string result = startSymbolAsString +
				this.GetDataToEncode(this.data) +
				checkSumSymbolsAsString +
				stopSymbolAsString;
			return result;
		}

		/// <summary>
		/// Start and stop symbols never appear in the text, and check characters appear only with
		/// DisplayCheckSum.
		/// </summary>
		protected virtual string GetBarcodeText() {
			string barcodeData = this.data;

			char[] checkSumSymbols = this.GetCheckSumSymbols();
			if (this.displayCheckSum && checkSumSymbols != null)
			{
				for (int i = 0; i < checkSumSymbols.Length; i++)
				{
					barcodeData = barcodeData + checkSumSymbols[i];
				}
			}

			return barcodeData;
		}

		/// <summary>
		/// Hook for subclasses; by default the data is encoded unchanged.
		/// </summary>
		protected virtual string GetDataToEncode(string originalData)
		{
			return originalData;
		}
	}
}
