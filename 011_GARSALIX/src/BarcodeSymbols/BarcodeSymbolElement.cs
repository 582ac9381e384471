/*
 * Holds one barcode symbol's character, check value and bar array, and measures the symbol's width
 * from its bars.
 */
namespace BarcodeSymbols
{
	/// <summary>
	/// Summary description for BarcodeSymbolElement.
	/// </summary>
	internal class BarcodeSymbolElement
	{
		#region private member variables
		protected char _symbol;
		protected int _checkValue;
		protected byte[] _bars = null;
		#endregion
		
		#region constructors
		
		public BarcodeSymbolElement() {}
		public BarcodeSymbolElement(char symbol, int checkValue, byte[] bars)
		{
			_symbol = symbol;
			_checkValue = checkValue;
			_bars = bars;
		}
		
		#endregion
		
		#region public Properties
		public char Symbol
		{
			get{return _symbol;}
			set{_symbol = value;}
		}
		
		public int CheckValue
		{
			get{return _checkValue;}
			set{_checkValue = value;}
		}
		
		public byte[] Bars
		{
			get{return _bars;}
			set{_bars = value;}
		}
		#endregion
		
		#region Functions
		/// <summary>
		/// With ratio 1 the bar values are summed. Otherwise each bar above 1 counts as ratio and
		/// every other bar as 1, so bars {1,2,1,3} give 7 at ratio 1 and 1+3+1+3 = 8 at ratio 3.
		/// Null bars give 0.
		/// </summary>
		public virtual double GetWidth(double ratio)
		{
			double l = 0.0;
			double dOldW = 1;
			if(_bars !=null)
			{
				if(ratio == 1)
				{
					for(int i = 0; i < _bars.Length; i++)
					{
						l += _bars[i];
					}
				}
				else
				{
					for(int i = 0; i < _bars.Length; i++)
					{
						if(_bars[i] > 1)
						{
							l += ratio * dOldW;
						}
						else
						{
							l += dOldW;
						}
					}
				}
			}
			return l;
		}
        #endregion
    }
}
