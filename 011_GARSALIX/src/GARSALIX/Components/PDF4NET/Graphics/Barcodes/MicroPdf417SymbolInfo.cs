/*
 * Describes one MicroPDF417 symbol form: columns, rows, error-correction codeword count, the left,
 * center and right RAP start indexes, the start cluster index and EccIndex, all stored as bytes.
 * DataCodewords is derived from these, not stored.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class MicroPdf417SymbolInfo
	{
		private byte symbolRows;
		private byte symbolColumns;
		private byte errorCorrectionCodewords;
		private byte leftRAPStartIndex;
		private byte centerRAPStartIndex;
		private byte rightRAPStartIndex;
		private byte startClusterIndex;
		private byte eccIndex;

		/// <summary>
		/// Columns come before rows in the parameters, the reverse of the field order.
		/// </summary>
		public MicroPdf417SymbolInfo(byte symbolColumns, byte symbolRows, byte errorCorrectionCodewords, byte leftRAPStartIndex, byte centerRAPStartIndex, byte rightRAPStartIndex, byte startClusterIndex, byte eccIndex)
		{
			this.symbolRows = symbolRows;
			this.symbolColumns = symbolColumns;
			this.errorCorrectionCodewords = errorCorrectionCodewords;
			this.leftRAPStartIndex = leftRAPStartIndex;
			this.centerRAPStartIndex = centerRAPStartIndex;
			this.rightRAPStartIndex = rightRAPStartIndex;
			this.startClusterIndex = startClusterIndex;
			this.eccIndex = eccIndex;
		}
	
		public byte SymbolRows
		{
			get
			{
				return symbolRows;
			}
		}

		public byte SymbolColumns
		{
			get
			{
				return symbolColumns;
			}
		}

		/// <summary>
		/// For example, 4 columns by 12 rows with 21 error-correction codewords gives 48 - 21 = 27.
		/// The result is cast to a byte, so a difference above 255 wraps.
		/// </summary>
		public byte DataCodewords
		{
			get
			{
				return (byte)(symbolRows * symbolColumns - errorCorrectionCodewords);
			}
		}

		public byte ErrorCorrectionCodewords
		{
			get
			{
				return errorCorrectionCodewords;
			}
		}

		public byte LeftRAPStartIndex
		{
			get
			{
				return leftRAPStartIndex;
			}
		}

		public byte CenterRAPStartIndex
		{
			get
			{
				return centerRAPStartIndex;
			}
		}

		public byte RightRAPStartIndex
		{
			get
			{
				return rightRAPStartIndex;
			}
		}

		public byte StartClusterIndex
		{
			get
			{
				return startClusterIndex;
			}
		}

		public byte EccIndex
		{
			get
			{
				return eccIndex;
			}
		}
	}
}
