/*
 * Produces a Data Matrix symbol from the barcode's data. EncodeData chooses an encoding and
 * encoder, GetDataMatrixGridSize picks a size from a fixed table, and AddErrorCorrection pads the
 * codewords and appends Reed-Solomon check codewords. Render then draws region borders and each
 * module at the place a placement matrix assigns. GetActualWidth and GetActualHeight repeat the
 * encoding and size choice on every call, so they agree with Render only while data and settings
 * are unchanged. Render throws when no size fits, while the size methods return 0.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Summary description for PDFDataMatrixBarcode.
	/// </summary>
	public class PDFDataMatrixBarcode : PDFBidimensionalBarcode
	{
		#region Private construction elements
		
		/// <summary>
		/// Reduction polynomial handed to ReedSolomon.Encode together with a field size of 256.
		/// </summary>
		private const int k_DM_RNUM_INVERSE_POLYNOMIAL = 0x12d;
		private DataMatrixSymbolSize _symbolSize;
		private DataMatrixEncoding _encoding;
		#endregion
		
		#region constructor
		/// <summary>
		/// Defaults to the smallest fitting size and ASCII encoding, with a one-module quiet zone
		/// on each side.
		/// </summary>
		public PDFDataMatrixBarcode()
		{
			_symbolSize = DataMatrixSymbolSize.Auto;
			_encoding = DataMatrixEncoding.ASCII;
			leftQuietZone = rightQuietZone = topQuietZone = bottomQuietZone = 1;
		}
		#endregion
		
		#region Public Properties
		
		public DataMatrixSymbolSize SymbolSize
		{
			get
			{
				return _symbolSize;
			}
			set
			{
				_symbolSize = value;
			}
		}
		
		public DataMatrixEncoding Encoding
		{
			get
			{
				return _encoding;
			}
			set
			{
				_encoding = value;
			}
		}
		#endregion
		
		#region Protected methods
		/// <summary>
		/// Width is the symbol columns plus the left and right quiet zones, all in xDimension
		/// units: 10 columns, quiet zones of 1 and xDimension 2 give (10+2)*2 = 24. Returns 0 when
		/// the data fits no size.
		/// </summary>
		protected override double GetActualWidth()
		{
			double dWidth = 0;
			byte[] arrEncodeData = this.EncodeData();
			
			DataMatrixSymbolInfo tDataGridSize= this.GetDataMatrixGridSize(arrEncodeData);
			if (tDataGridSize!= null)
			{
				dWidth = tDataGridSize.SymbolColumns * this.xDimension + (this.leftQuietZone + this.rightQuietZone)*this.xDimension;
			}
			return dWidth;
		}
		
		/// <summary>
		/// Same rule as the width, using symbol rows and the top and bottom quiet zones.
		/// </summary>
		protected override double GetActualHeight()
		{
			double dHeight = 0;
			byte[] arrEncodeData = this.EncodeData();
			
			DataMatrixSymbolInfo tDataGridSize = this.GetDataMatrixGridSize(arrEncodeData);
			if (tDataGridSize != null)
			{
				dHeight = tDataGridSize.SymbolRows * this.xDimension + (this.topQuietZone + this.bottomQuietZone) * this.xDimension;
			}
			return dHeight;
		}
		
		/// <summary>
		/// Adds a position-dependent offset to a pad value, wrapping to stay within 1..254;
		/// position is the 0-based codeword index. For pad 129 at position 5: (149*6 % 253)+1 =
		/// 136, and 129+136 = 265 exceeds 254, giving 11.
		/// </summary>
		public byte Randomize253State(int padCodeword, int position)
		{
			int pseudoRandom, tempVar;
			pseudoRandom = (149 * (position + 1) % 253) + 1;
			tempVar = padCodeword + pseudoRandom;
			if (tempVar <= 254) {
				return (byte) tempVar;
			}
			return (byte) (tempVar - 254);
		}
		
		/// <summary>
		/// Returns the set encoding unless it is Auto. Under Auto, data whose every byte is an
		/// ASCII digit (48 to 57) gets Numeric, and so does empty data. Base256 is returned only if
		/// the scan set its flag, and anything else gets ASCII.
		/// </summary>
		private DataMatrixEncoding GetEncoding()
		{
			DataMatrixEncoding tEncoding = DataMatrixEncoding.ASCII;
			if (this._encoding != DataMatrixEncoding.Auto)
			{
				tEncoding = this._encoding;
			}
			else
			{
				bool bNumeric = true;
				bool bBase256 = false;
				int nNonDigitCounter = 0;
				const int _MAX_NONDIGIT = 3;
				byte[] arrData = this.GetData();
				for (int i = 0; i < arrData.Length; i++)
				{
					if ((arrData[i] < 48) || (arrData[i] > 57))
					{
						bNumeric = false;
					}
					else if (arrData[i] > 127)
					{
						nNonDigitCounter++;
						if (nNonDigitCounter > _MAX_NONDIGIT)
						{
							bBase256 = true;
							break;
						}
					}
				}
				if (bNumeric)
				{
					tEncoding = DataMatrixEncoding.Numeric;
				}
				else if (bBase256)
				{
					tEncoding = DataMatrixEncoding.Base256;
				}
				else
				{
					tEncoding = DataMatrixEncoding.ASCII;
				}
			}
			return tEncoding;
		}
		
		/// <summary>
		/// Numeric and Base256 get their own encoders; every other value, including ASCII and Auto,
		/// falls through to the ASCII encoder.
		/// </summary>
		private IDataMatrixEncoder CreateEncodeScheme(DataMatrixEncoding encoding)
		{
			IDataMatrixEncoder tEncodeScheme = null;
			
			DataMatrixEncoding tEncoding = encoding;
			
			switch (tEncoding)
			{
				case DataMatrixEncoding.Numeric:
					tEncodeScheme = new DataMatrixNumericEncoder();
					break;
				case DataMatrixEncoding.Base256:
					tEncodeScheme = new DataMatrixBase256Encoder();
					break;
				default:
					tEncodeScheme = new DataMatrixAsciiEncoder();
					break;
			}
			return tEncodeScheme;
		}
		
		/// <summary>
		/// The length of the encoded result is what the size table is checked against.
		/// </summary>
		private byte[] EncodeData()
		{
			DataMatrixEncoding tEncoding = this.GetEncoding();
			IDataMatrixEncoder tEncodeScheme = this.CreateEncodeScheme(tEncoding);
			byte[] arrEncodeData = tEncodeScheme.Encode(this.GetData());
			return arrEncodeData;
		}
		
		/// <summary>
		/// Squares come first in ascending size, then rectangles. The automatic search takes the
		/// first entry that fits, so a fitting square wins over any rectangle. A fixed SymbolSize
		/// is cast directly to an index, so entries must stay in the enum's order.
		/// </summary>
		private static DataMatrixSymbolInfo[] _gridSizes = new DataMatrixSymbolInfo[]{
			//square, 8-bit words
			new DataMatrixSymbolInfo( 10,   10,   1, 1, 3,    5,    1,  3),
			new DataMatrixSymbolInfo( 12,   12,   1, 1, 5,    7,    1,  5),
			new DataMatrixSymbolInfo( 14,   14,   1, 1, 8,    10,   1,  8),
			new DataMatrixSymbolInfo( 16,   16,   1, 1, 12,   12,   1,  12),
			new DataMatrixSymbolInfo( 18,   18,   1, 1, 18,   14,   1,  18),
			new DataMatrixSymbolInfo( 20,   20,   1, 1, 22,   18,   1,  22),
			new DataMatrixSymbolInfo( 22,   22,   1, 1, 30,   20,   1,  30),
			new DataMatrixSymbolInfo( 24,   24,   1, 1, 36,   24,   1,  32),
			new DataMatrixSymbolInfo( 26,   26,   1, 1, 44,   28,   1,  44),
			new DataMatrixSymbolInfo( 32,   32,   2, 2, 62,   36,   1,  62),
			new DataMatrixSymbolInfo( 36,   36,   2, 2, 86,   42,   1,  86),
			new DataMatrixSymbolInfo( 40,   40,   2, 2, 114,  48,   1,  114),
			new DataMatrixSymbolInfo( 44,   44,   2, 2, 144,  56,   1,  144),
			new DataMatrixSymbolInfo( 48,   48,   2, 2, 174,  68,   1,  174),
			new DataMatrixSymbolInfo( 52,   52,   2, 2, 204,  84,   2,  102),
			new DataMatrixSymbolInfo( 64,   64,   4, 4, 280,  112,  2,  140),
			new DataMatrixSymbolInfo( 72,   72,   4, 4, 368,  144,  4,  92),
			new DataMatrixSymbolInfo( 80,   80,   4, 4, 456,  192,  4,  114),
			new DataMatrixSymbolInfo( 88,   88,   4, 4, 576,  224,  4,  144),
			new DataMatrixSymbolInfo( 96,   96,   4, 4, 696,  272,  4,  174),
			new DataMatrixSymbolInfo( 104, 104,   4, 4, 816,  336,  6,  136),
			new DataMatrixSymbolInfo( 120, 120,   6, 6, 1050, 408,  6,  175),
			new DataMatrixSymbolInfo( 132, 132,   6, 6, 1304, 496,  8,  163),
			new DataMatrixSymbolInfo( 144, 144,   6, 6, 1558, 620,  10, 156),
			//rectangular, 8-bit words
			new DataMatrixSymbolInfo( 8,    18,   1, 1, 5,    7,    1,  5),
			new DataMatrixSymbolInfo( 8,    32,   2, 1, 10,   11,   1,  10),
			new DataMatrixSymbolInfo( 12,   26,   1, 1, 16,   14,   1,  16),
			new DataMatrixSymbolInfo( 12,   36,   2, 1, 22,   18,   1,  22),
			new DataMatrixSymbolInfo( 16,   36,   2, 1, 32,   24,   1,  32),
			new DataMatrixSymbolInfo( 16,   48,   2, 1, 49,   28,   1,  49)};
		/// <summary>
		/// A fixed size yields null when the encoded data exceeds its data capacity. Auto yields
		/// the first entry that fits, or null when the data exceeds every entry's capacity.
		/// </summary>
		private DataMatrixSymbolInfo GetDataMatrixGridSize(byte[] encodedData)
		{
			DataMatrixSymbolInfo tDataGridSize=null;
			if (this._symbolSize != DataMatrixSymbolSize.Auto)
			{
				tDataGridSize = _gridSizes[(int)this._symbolSize];
				if(encodedData.Length > tDataGridSize.DataCodewords)
				{
					tDataGridSize = null;
				}
			}
			else
			{
				for(int i=0;i<_gridSizes.Length;i++)
				{
					if( encodedData.Length <= _gridSizes[i].DataCodewords)
					{
						tDataGridSize = _gridSizes[i];
						break;
					}
				}
			}
			return tDataGridSize;
		}
		/// <summary>
		/// Fills unused data capacity: the first pad is 129 and later ones are scrambled from 129
		/// by position. With 3 codewords and a capacity of 5, index 3 gets 129, and index 4 gets
		/// 129 + (149*5 % 253 + 1) = 369, wrapped to 115. Data already at capacity comes back as
		/// the same array.
		/// </summary>
		private byte[] PadData(byte[] encodedData,DataMatrixSymbolInfo gridSize)
		{
			byte[] paddedData = encodedData;
			if(encodedData.Length < gridSize.DataCodewords)
			{
				paddedData = new byte[gridSize.DataCodewords];
				Array.Copy((Array)encodedData, 0, (Array)paddedData, 0, encodedData.Length);
				for (int i=encodedData.Length;i<paddedData.Length;i++)
				{
					if (i == encodedData.Length)
					{
						paddedData[i] = 129;
					}
					else
					{
						paddedData[i] = Randomize253State(129, i);
					}
				}
			}
			return paddedData;
		}
		private byte[] AddErrorCorrection(byte[] encodedData,DataMatrixSymbolInfo gridSize)
		{
			byte[] c=null;
			
			byte[] arrData = null;byte[] errorCodewords=null;
			arrData= this.PadData(encodedData,gridSize);
			
			// ReedSolomon returns one more element than requested, ending in 0, so only the first
			// ErrorCorrectionCodewords are appended.
			if (gridSize.InterleavedBlocks == 1) 
			{
				errorCodewords= BarcodeErrorCorrection.ReedSolomon.Encode(arrData,gridSize.ErrorCorrectionCodewords, 256, k_DM_RNUM_INVERSE_POLYNOMIAL);
				c =  new byte[arrData.Length + errorCodewords.Length - 1];
				Array.Copy(arrData, 0, c, 0, arrData.Length);
				Array.Copy(errorCodewords, 0, c, arrData.Length, errorCodewords.Length - 1);
			}
			else
			{
                bool isSquare144 = (gridSize.SymbolRows == 144) && (gridSize.SymbolColumns == 144);
				byte[][] interleavedDataBlocks = new byte[gridSize.InterleavedBlocks][];
				byte[][] interleavedErrorBlocks = new byte[gridSize.InterleavedBlocks][];
				int numDataCodewordsPerInterleavedBlock = gridSize.InterleavedDataBlock;
				int numErrorCodewordsPerInterleavedBlock = gridSize.ErrorCorrectionCodewords / gridSize.InterleavedBlocks;
				int i;
				for (i = 0; i < gridSize.InterleavedBlocks; i++) 
				{
					interleavedDataBlocks[i] = new byte[numDataCodewordsPerInterleavedBlock];
				}
				int j=0, k=0, index = 0;
				// The data codeword at index j*blocks+k goes to position j of block k, dealing
				// codewords round-robin. Positions past the padded data stay 0.
				for (j = 0; j < numDataCodewordsPerInterleavedBlock; j++) 
				{
					for (k = 0; k < gridSize.InterleavedBlocks; k++) 
					{
						index = j * gridSize.InterleavedBlocks + k;
						if (index < arrData.Length) 
						{
							interleavedDataBlocks[k][j] = arrData[index];
						}
					}
				}
				for (i = 0; i < gridSize.InterleavedBlocks; i++) 
				{
					int isize = interleavedDataBlocks[i].Length;
					// For 144x144 the table gives 10 blocks of 156 but only 1558 data codewords.
					// Indices 1558 and 1559 would fall in blocks 8 and 9, so those last two blocks
					// encode one fewer codeword.
					if ((isSquare144) && (i >= gridSize.InterleavedBlocks - 2)) 
					{
						isize--;
					}
					interleavedErrorBlocks[i] = BarcodeErrorCorrection.ReedSolomon.Encode(interleavedDataBlocks[i], isize, numErrorCodewordsPerInterleavedBlock, 256, k_DM_RNUM_INVERSE_POLYNOMIAL);
				}
				byte[] errorCodeBlocks = new byte[gridSize.ErrorCorrectionCodewords];
				// Check codewords are interleaved back the same way, at j*blocks+i. Only the
				// per-block count is taken, which drops each block's trailing 0.
				for (j = 0; j < numErrorCodewordsPerInterleavedBlock; j++) 
				{
					for (i = 0; i < gridSize.InterleavedBlocks; i++) 
					{
						errorCodeBlocks[j * gridSize.InterleavedBlocks + i] = interleavedErrorBlocks[i][j];
					}
				}
				
				c =  new byte[arrData.Length + errorCodeBlocks.Length];
				Array.Copy(arrData, 0, c, 0, arrData.Length);
				Array.Copy(errorCodeBlocks, 0, c, arrData.Length, errorCodeBlocks.Length);
			}

			return c;
		}
		
		/// <summary>
		/// Codewords must be sized and error-corrected before placement, so that indices from the
		/// mapping matrix point into arrBitStream.
		/// </summary>
		protected internal override void Render()
		{
			byte[] arrEncodeData = this.EncodeData();
			DataMatrixSymbolInfo tDataGridSize= this.GetDataMatrixGridSize(arrEncodeData);
			if (tDataGridSize == null)
			{
				throw (new BarcodeEncodingException("The data can not be encoded as a DataMatrix barcode."));
			}

			byte[] arrBitStream=this.AddErrorCorrection(arrEncodeData,tDataGridSize);
			
			DataMatrixPlacement tDataMM= new DataMatrixPlacement();
			// The mapping is a row-major int array of MappingMatrixRows by MappingMatrixColumns. 0
			// means nothing to draw, 1 means a filled pad module, and other values encode a
			// codeword and a bit.
			int[]   arrMappingMatrix = tDataMM.Place(tDataGridSize.MappingMatrixRows, tDataGridSize.MappingMatrixColumns);
			tDataMM= null;

			double xModuleWidth = this.xDimension;
			double xModuleHeight = this.xDimension;
			
			double left = this.left;
			double top = this.top;
			
			//Draw the background
			if (this.backColor != null)
			{
				// The background is drawn first, so every bar painted afterwards lands on top of
				// it.
				this.barcodeRenderer.FillRectangle(left, top, Width, Height, this.backColor);
			}
			
			left += xModuleWidth;
			top += xModuleHeight;
			
			// Each data region is drawn with a one-module border on every side, hence the +2.
			double dReginWidth = (tDataGridSize.DataRegionColumns + 2) * xModuleWidth;
			double dReginHeight = (tDataGridSize.DataRegionRows + 2) * xModuleHeight;
			
			for(int v=0;v<tDataGridSize.VerticalDataRegions;v++)
			{
				for(int h=0;h<tDataGridSize.HorizontalDataRegions;h++)
				{
					//left bar
					this.barcodeRenderer.FillRectangle(left+h * dReginWidth,
					                              top+v * dReginHeight,
					                              xModuleWidth,dReginHeight,
					                              this.barColor);
					//bottom
					this.barcodeRenderer.FillRectangle(left + h*dReginWidth,
					                              top+v*dReginHeight+dReginHeight-xModuleHeight,
					                              dReginWidth,xModuleHeight,
					                              this.barColor);
					//top edge, odd columns are filled
					for (int t = 0; t < tDataGridSize.DataRegionColumns; t++)
					{
						// The top border alternates starting one module right of the solid left
						// bar, filling odd offsets.
						if (t % 2 == 1)
						{
							this.barcodeRenderer.FillRectangle(left + h * dReginWidth + xModuleWidth + t * xModuleWidth,
							                              top + v * dReginHeight,
							                              xModuleWidth,xModuleHeight,
							                              this.barColor);
						}
					}
					//right edge, odd lines are filled
					for (int t = 0; t < tDataGridSize.DataRegionRows; t++)
					{
						// The right border alternates down from the region's top row, filling odd
						// rows.
						if (t % 2 == 1)
						{
							this.barcodeRenderer.FillRectangle(left + h * dReginWidth + dReginWidth - xModuleWidth,
							                              top + v * dReginHeight + t * xModuleHeight,
							                              xModuleWidth,xModuleHeight,
							                              this.barColor);
						}
					}
				}
			}
			
			// Data modules start two modules in: one for the region offset and one for the
			// region's own border.
			left = this.left + 2 * xModuleWidth;
			top = this.top + 2 * xModuleHeight;
			
			for(int t=0;t<tDataGridSize.MappingMatrixRows;t++)
			{
				for (int j = 0; j < tDataGridSize.MappingMatrixColumns; j++)
				{
					//data position
					int v = arrMappingMatrix[t*tDataGridSize.MappingMatrixColumns+j];
					if (v != 0)
					{
						// Each full region passed adds two border modules. With DataRegionColumns
						// 14, column 15 lies in the second region and shifts by 15/14*2 = 2
						// modules.
						double x = left + j * xModuleWidth;
						double y = top + t * xModuleHeight;
						
						//add intersection width
						x += j / tDataGridSize.DataRegionColumns * 2 * xModuleWidth;
						y += t / tDataGridSize.DataRegionRows * 2 * xModuleHeight;
						
						if (v == 1)//padding
						{
							this.barcodeRenderer.FillRectangle(x, y, xModuleWidth,xModuleHeight, this.barColor);
						}
						else
						{
							// v is (codeword index + 1)*10 + bit, with bit 1 the most significant.
							// For example, v = 23 reads codeword 1, shifts it right by 5 and tests
							// its 0x20 bit.
							int i = v /10 - 1;
							int bit = v % 10;
							byte d = arrBitStream[i];
							d >>= 8- bit;
							if ((d&0x01) == 0x01) //1 bit ON
							{
								this.barcodeRenderer.FillRectangle(x, y, xModuleWidth,xModuleHeight, this.barColor);
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
