using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a USPS Horizontal Barcode
    /// </summary>
    public class PDFUSPSHorizontalBarcode : PDFUnidimensionalBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSHorizontalBarcode"/>.
        /// </summary>
        public PDFUSPSHorizontalBarcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSHorizontalBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFUSPSHorizontalBarcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSHorizontalBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFUSPSHorizontalBarcode(string data, double left, double top)
            : this()
        {
            this.Data = data;
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// Initializes this object and its dependent member variables. Inherited classes that 
        /// override members should also should override this method to ensure custom properties 
        /// are set correctly.
        /// </summary>
        protected override void Initialize()
        {
            // Here the quiet zones count in xDimension units and are applied along both axes.
            this.leftQuietZone = this.rightQuietZone = this.topQuietZone = this.bottomQuietZone = 1;
            this.stopSymbol = 'E';
            this.dataDisplayLocation = BarcodeTextLocation.None;
            this.allowedSymbols = "1";
            this.xDimension = 9;
            this.yDimension = 72;
            this.intercharacterGapSize = 0;
            this.barcodeSymbols['1'] = new PDFBarcodeSymbol('1', 1, new byte[] { 1, 1 });
            this.barcodeSymbols['E'] = new PDFBarcodeSymbol('E', 1, new byte[] { 1 });
        }

        protected override double GetActualWidth()
        {

            // Bars are drawn vertically stacked, so the width is the bar length (yDimension) plus
            // the top and bottom quiet zones, which are reused on the horizontal axis.
            double width = yDimension + (topQuietZone + bottomQuietZone) * xDimension;
            if (this.dataDisplayLocation == BarcodeTextLocation.Above
                || this.dataDisplayLocation == BarcodeTextLocation.Below)
            {

                if (this.font != null)
                {
                    width += this.font.Size;
                }
            }
            return width;
        }

        protected override double GetActualHeight()
        {
            // The height is the barcode's width in modules, since the symbol runs down the page.
            return GetBarcodeWidth() * xDimension;
        }

        /// <summary>
        /// Core rendering logic for child types
        /// </summary>
        internal protected override void Render()
        {
            string barcodeSymbols = GetBarcodeSymbols();
            double width = GetActualWidth();
            // A width of zero is the signal that nothing should be drawn.
            if (width == 0) //Exit silently; this is fine - it was an invalid length/char
            {
                return;
            }

            double totalWidth = 0;
            double textHeight = 0;
            double currentHeight = this.Height;
            double currentWith = this.Width;
            double currentTop = this.top + (this.topQuietZone * this.xDimension);
            string barcodeOriginalText = this.GetBarcodeText();

            if (this.dataDisplayLocation != BarcodeTextLocation.None)
            {
                totalWidth = this.font.MeasureString(barcodeOriginalText);
                textHeight = this.font.Size;
            }

            //If background color was specified, draw it 
            if (this.backColor != null)
            {
                this.barcodeRenderer.FillRectangle(this.left, this.top, currentWith, currentHeight, this.backColor);
            }

            // The quiet zones are removed from the height before the text is placed.
            currentHeight -= (this.topQuietZone + this.bottomQuietZone) * this.xDimension;

            if (dataDisplayLocation != BarcodeTextLocation.None)
            {
                if (dataDisplayLocation == BarcodeTextLocation.Above
                    || dataDisplayLocation == BarcodeTextLocation.Below)
                {
                    if (this.dataDisplayLocation == BarcodeTextLocation.Above)
                    {
                        currentTop = currentTop + textHeight + 1;
                    }
                }
            }

            double currentLeft = this.left + this.leftQuietZone * this.xDimension;
            // Each symbol draws one bar xDimension thick and then steps 2 * xDimension, leaving a
            // gap of the same size.
            for (int i = 0; i < barcodeSymbols.Length; i++)
            {
                //2 units
                this.barcodeRenderer.FillRectangle(currentLeft, currentTop, this.yDimension, this.xDimension, this.barColor);
                currentTop += 2 * this.xDimension;
            }

            if (this.dataDisplayLocation != BarcodeTextLocation.None)
            {
                PDFTextAlign textAlignment = (this.dataDisplayLocation == BarcodeTextLocation.Above
                    || this.dataDisplayLocation == BarcodeTextLocation.AboveEmbedded ? PDFTextAlign.TopRight : PDFTextAlign.BottomRight);
                this.barcodeRenderer.DrawText(barcodeOriginalText, this.font, this.left, this.top + (this.topQuietZone * this.xDimension), width, currentHeight, totalWidth, textAlignment, this.textColor, this.backColor);
            }
        }

        /// <summary>
        /// Gets the data to encode.
        /// </summary>
        /// <param name="originalData">The original data.</param>
        /// <returns></returns>
        protected override string GetDataToEncode(string originalData)
        {
            // The output has one fewer '1' than the input has characters, and the stop symbol
            // makes up the difference in bars. An empty input would give a negative length and
            // throw.
            return "".PadLeft(originalData.Length - 1, '1');
        }
    }
}
