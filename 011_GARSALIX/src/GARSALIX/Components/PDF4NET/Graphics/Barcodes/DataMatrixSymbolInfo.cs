/*
 * Holds the fixed sizes of one DataMatrix symbol form and derives the sizes of its data regions
 * and mapping matrix from them. Two rows and two columns per region are taken out before dividing,
 * so a 32 by 32 symbol with 2 regions each way has regions of (32 - 4) / 2 = 14. Its mapping
 * matrix is 14 * 2 = 28 on a side.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class DataMatrixSymbolInfo
	{
		private int symbolRows;
		private int symbolColumns;
		private int horizontalDataRegions;
		private int verticalDataRegions;
		private int dataCodewords;
		private int errorCorrectionCodewords;
		private int interleavedBlocks;
		private int interleavedDataBlock;

		/// <summary>
		/// Values are stored as given, unchecked; all arguments are ints, so swapping rows and
		/// columns, or horizontal and vertical counts, is not caught.
		/// </summary>
		public DataMatrixSymbolInfo(int symbolRows, int symbolColumns, int horizontalDataRegions, int verticalDataRegions, int dataCodewords, int errorCorrectionCodewords, int interleavedBlocks, int interleavedDataBlock)
		{
			this.symbolRows = symbolRows;
			this.symbolColumns = symbolColumns;
			this.horizontalDataRegions = horizontalDataRegions;
			this.verticalDataRegions = verticalDataRegions;
			this.dataCodewords = dataCodewords;
			this.errorCorrectionCodewords = errorCorrectionCodewords;
			this.interleavedBlocks = interleavedBlocks;
			this.interleavedDataBlock = interleavedDataBlock;
		}

		public int SymbolRows
		{
			get
			{
				return symbolRows;
			}
		}

		public int SymbolColumns
		{
			get
			{
				return symbolColumns;
			}
		}

		/// <summary>
		/// Vertical regions split the rows and horizontal regions split the columns; a region count
		/// of zero throws DivideByZeroException.
		/// </summary>
		public int DataRegionRows
		{
			get
			{
				return (symbolRows - 2 * verticalDataRegions) / verticalDataRegions;
			}
		}

		public int DataRegionColumns
		{
			get
			{
				return (symbolColumns - 2 * horizontalDataRegions) / horizontalDataRegions;
			}
		}

		public int HorizontalDataRegions
		{
			get
			{
				return horizontalDataRegions;
			}
		}

		public int VerticalDataRegions
		{
			get
			{
				return verticalDataRegions;
			}
		}

		/// <summary>
		/// The data regions joined into one grid, without the rows taken out per region.
		/// </summary>
		public int MappingMatrixRows
		{
			get
			{
				return DataRegionRows * verticalDataRegions;
			}
		}

		public int MappingMatrixColumns
		{
			get
			{
				return DataRegionColumns * horizontalDataRegions;
			}
		}

		public int DataCodewords
		{
			get
			{
				return dataCodewords;
			}
		}

		public int ErrorCorrectionCodewords
		{
			get
			{
				return errorCorrectionCodewords;
			}
		}

		public int InterleavedBlocks
		{
			get
			{
				return interleavedBlocks;
			}
		}

		public int InterleavedDataBlock
		{
			get
			{
				return interleavedDataBlock;
			}
		}
	}
}
