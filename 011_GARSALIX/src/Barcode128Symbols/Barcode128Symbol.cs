/*
 * Reuses the base element's symbol, check value and bar array, replacing only how the width is
 * measured.
 */
namespace Barcode128Symbols
{
    /// <summary>
    /// Summary description for Barcode128Symbol.
    /// </summary>
    internal class Barcode128Symbol : BarcodeSymbols.BarcodeSymbolElement
    {
        #region constructor functions ------------------------				
        public Barcode128Symbol() {}
        public Barcode128Symbol(char symbol, int checkValue, byte[] bars) : base(symbol, checkValue, bars)
		{
			
		}
        #endregion

        #region Functions ------------------------
        /// <summary>
        /// Width ignores ratio and depends only on bar count: six bars give 2*6-1 = 11, and null
        /// bars give 0.
        /// </summary>
        public override double GetWidth(double ratio)
		{
			double dW = 0;
			if(_bars !=null)
			{
				dW = 2*_bars.Length -1 ;
			}
			return dW;
		}
        #endregion
    }
}
