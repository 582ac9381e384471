using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Code 93 extended (full ASCII): every ASCII character is written as one Code 93 character or
	/// as one of the four shift characters ($) (%) (/) (+) followed by a letter, with the same
	/// pairs as Code 39 extended.
	/// </summary>
	public class PDFCode93ExtendedBarcode : PDFCode93Barcode
	{
		/// <summary>
		/// Code 93 characters of the shift symbols ($), (%), (/) and (+), as keyed in the symbol table.
		/// </summary>
		private const char ShiftDollar = (char)0xFB;
		private const char ShiftPercent = (char)0xFC;
		private const char ShiftSlash = (char)0xFD;
		private const char ShiftPlus = (char)0xFE;

		public PDFCode93ExtendedBarcode()
		{
		}

		public PDFCode93ExtendedBarcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		public PDFCode93ExtendedBarcode(string data)
			: this(data, 0, 0)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			StringBuilder allowed = new StringBuilder(128);
			for (int c = 0; c < 128; c++)
			{
				allowed.Append((char)c);
			}
			this.allowedSymbols = allowed.ToString();
		}

		/// <summary>
		/// Expands the data into Code 93 characters; "a1" gives (+)A1.
		/// </summary>
		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder sb = new StringBuilder();
			if (originalData == null)
			{
				return "";
			}
			for (int i = 0; i < originalData.Length; i++)
			{
				char c = originalData[i];
				if (c == 0)
				{
					sb.Append(ShiftPercent).Append('U');
				}
				else if (c <= 0x1A)
				{
					sb.Append(ShiftDollar).Append((char)('A' + c - 1));
				}
				else if (c <= 0x1F)
				{
					sb.Append(ShiftPercent).Append((char)('A' + c - 0x1B));
				}
				else if (c == ' ' || c == '-' || c == '.' || (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'))
				{
					sb.Append(c);
				}
				else if (c >= '!' && c <= '/')
				{
					sb.Append(ShiftSlash).Append((char)('A' + c - '!'));
				}
				else if (c == ':')
				{
					sb.Append(ShiftSlash).Append('Z');
				}
				else if (c >= ';' && c <= '?')
				{
					sb.Append(ShiftPercent).Append((char)('F' + c - ';'));
				}
				else if (c == '@')
				{
					sb.Append(ShiftPercent).Append('V');
				}
				else if (c >= '[' && c <= '_')
				{
					sb.Append(ShiftPercent).Append((char)('K' + c - '['));
				}
				else if (c == '`')
				{
					sb.Append(ShiftPercent).Append('W');
				}
				else if (c >= 'a' && c <= 'z')
				{
					sb.Append(ShiftPlus).Append((char)('A' + c - 'a'));
				}
				else if (c >= '{' && c <= 0x7F)
				{
					sb.Append(ShiftPercent).Append((char)('P' + c - '{'));
				}
			}
			return sb.ToString();
		}
	}
}
