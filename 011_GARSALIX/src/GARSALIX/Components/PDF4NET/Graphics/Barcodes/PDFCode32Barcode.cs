using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Code 32 (Italian pharmacode): eight digits and a check digit, written as a base-32 number of
	/// six characters in Code 39. The text shows the nine digits after an "A".
	/// </summary>
	public class PDFCode32Barcode : PDFCode39Barcode
	{
		/// <summary>
		/// Base-32 digits: 0-9 and the capital letters without A, E, I and O.
		/// </summary>
		private const string Base32Digits = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

		public PDFCode32Barcode()
		{
		}

		public PDFCode32Barcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		public PDFCode32Barcode(string data)
			: this(data, 0, 0)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.allowedSymbols = "0123456789";
			this.requiredLength = new int[] { 8 };
		}

		/// <summary>
		/// Check digit of the eight digits: digits in even places (2nd, 4th...) are doubled and the
		/// digits of every product are added; the check digit is the sum modulo 10.
		/// </summary>
		private static char GetCheckDigit(string digits)
		{
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				int value = digits[i] - '0';
				if (i % 2 == 1)
				{
					value *= 2;
					value = value / 10 + value % 10;
				}
				sum += value;
			}
			return (char)('0' + sum % 10);
		}

		/// <summary>
		/// The nine digits (data and check digit) as a six-character base-32 number.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			if (originalData == null || originalData.Length == 0)
			{
				return "";
			}
			long number = long.Parse(originalData + GetCheckDigit(originalData), System.Globalization.CultureInfo.InvariantCulture);
			char[] result = new char[6];
			for (int i = 5; i >= 0; i--)
			{
				result[i] = Base32Digits[(int)(number % 32)];
				number /= 32;
			}
			return new string(result);
		}

		protected override string GetBarcodeText()
		{
			if (this.data == null || this.data.Length == 0)
			{
				return "";
			}
			return "A" + this.data + GetCheckDigit(this.data);
		}
	}
}
