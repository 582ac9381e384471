/*
 * Defines the bar patterns for a barcode whose data may hold digits and the characters -$:/.+ and
 * which is framed by 'A' as start symbol and 'B' as stop symbol. The base constructor calls
 * Initialize, which fills the symbol table. The base class's width, rendering and validation
 * methods then look up each character in that table. Every entry has check value 0, and checksums
 * stay disabled, so only data plus start and stop symbols are drawn.
 */
using PDF4NETSymbolShell = BarcodeSymbols.BarcodeSymbolElement;
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    public class PDFCodabarBarcode : PDFUnidimensionalBarcode
    {
        public PDFCodabarBarcode()
        {
            /* empty */
        }

        /// <summary>
        /// Chaining to this() runs the base constructor, and with it Initialize, so the symbol
        /// table is filled before Data, left and top are assigned.
        /// </summary>
        public PDFCodabarBarcode(string data, double left, double top)
            : this()
        {
            this.Data = data;
            this.left = left;
            this.top = top;
        }


        /// <summary>
        /// Places the barcode at the origin.
        /// </summary>
        public PDFCodabarBarcode(string data) : this(data, 0, 0)
        {
            /* empty*/
        }

        /// <summary>
        /// Runs from the base constructor before this class's constructor bodies, so it must not
        /// rely on anything those constructors set.
        /// </summary>
        protected override void Initialize() {
            this.startSymbol = 'A';
            this.stopSymbol = 'B';
            // 'A' and 'B' are left out, so ValidateData rejects data containing them; they are
            // added only by GetBarcodeSymbols.
            this.allowedSymbols = "0123456789-$:/.+";

            #region Barcode symbols
            // The arguments are symbol, check value and widths in modules; RenderCharacter draws
            // even indices as bars and skips odd ones as spaces, scaling each by xDimension.
            this.barcodeSymbols['0'] = new PDF4NETSymbolShell('0', 0,
                new byte[] { 1, 1, 1, 1, 1, 2, 2 });

            this.barcodeSymbols['1'] = new PDF4NETSymbolShell('1', 0,
                new byte[] { 1, 1, 1, 1, 2, 2, 1 });

            this.barcodeSymbols['2'] = new PDF4NETSymbolShell('2', 0,
                new byte[] { 1, 1, 1, 2, 1, 1, 2 });

            this.barcodeSymbols['3'] = new PDF4NETSymbolShell('3', 0,
                new byte[] { 2, 2, 1, 1, 1, 1, 1 });

            this.barcodeSymbols['4'] = new PDF4NETSymbolShell('4', 0,
                new byte[] { 1, 1, 2, 1, 1, 2, 1 });

            this.barcodeSymbols['5'] = new PDF4NETSymbolShell('5', 0,
                new byte[] { 2, 1, 1, 1, 1, 2, 1 });

            this.barcodeSymbols['6'] = new PDF4NETSymbolShell('6', 0,
                new byte[] { 1, 2, 1, 1, 1, 1, 2 });

            this.barcodeSymbols['7'] = new PDF4NETSymbolShell('7', 0,
                new byte[] { 1, 2, 1, 1, 2, 1, 1 });

            this.barcodeSymbols['8'] = new PDF4NETSymbolShell('8', 0,
                new byte[] { 1, 2, 2, 1, 1, 1, 1 });

            this.barcodeSymbols['9'] = new PDF4NETSymbolShell('9', 0,
                new byte[] { 2, 1, 1, 2, 1, 1, 1 });

            this.barcodeSymbols['-'] = new PDF4NETSymbolShell('-', 0,
                new byte[] { 1, 1, 1, 2, 2, 1, 1 });

            this.barcodeSymbols['$'] = new PDF4NETSymbolShell('$', 0,
                new byte[] { 1, 1, 2, 2, 1, 1, 1 });

            this.barcodeSymbols[':'] = new PDF4NETSymbolShell(':', 0,
                new byte[] { 2, 1, 1, 1, 2, 1, 2 });

            this.barcodeSymbols['/'] = new PDF4NETSymbolShell('/', 0,
                new byte[] { 2, 1, 2, 1, 1, 1, 2 });

            this.barcodeSymbols['.'] = new PDF4NETSymbolShell('.', 0,
                new byte[] { 2, 1, 2, 1, 2, 1, 1 });

            this.barcodeSymbols['+'] = new PDF4NETSymbolShell('+', 0,
                new byte[] { 1, 1, 2, 1, 2, 1, 2 });

            // The start and stop symbols need entries here, otherwise RenderCharacter draws
            // nothing for them and they add no width.
            this.barcodeSymbols['A'] = new PDF4NETSymbolShell('A', 0,
                new byte[] { 1, 1, 2, 2, 1, 2, 1 });

            this.barcodeSymbols['B'] = new PDF4NETSymbolShell('B', 0,
                new byte[] { 1, 2, 1, 2, 1, 1, 2 });
            #endregion
        }
    }
}
