/*
 * Works out which codeword bit goes in each cell of a rows by cols DataMatrix mapping matrix.
 * Place walks the matrix in alternating diagonal sweeps, and at each free cell Utah lays down the
 * eight bits of the next codeword in a fixed shape. Corner1 to Corner4 give the special corner
 * layouts, each chosen by the matrix size. Module writes into the shared items array and wraps
 * off-edge coordinates. Place resets symbolRows, symbolColumns and items on each call.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class DataMatrixPlacement
	{
		private int symbolRows;
		private int symbolColumns;
		private int[] items;

		public DataMatrixPlacement()
		{
		}

		/// <summary>
		/// A cell holds 10*codeword + bit, so bit 3 of codeword 12 is stored as 123, and 0 means
		/// the cell is still free. A row above the top wraps to the bottom and shifts the column by
		/// 4 - ((rows + 4) mod 8). A column left of the edge wraps to the right and shifts the row
		/// the same way by the column count.
		/// </summary>
		private void Module(int row, int col, int codeword, int bitNumberInCodeword)
		{
			if (row < 0) 
			{ 
				row += symbolRows;
				col += 4 - ((symbolRows + 4) % 8);
			}

			if (col < 0) 
			{ 
				col += symbolColumns; 
				row += 4 - ((symbolColumns + 4) % 8);
			}

			int i = row * symbolColumns + col;
			items[i] = 10*codeword + bitNumberInCodeword;
		}

		/// <summary>
		/// Bits 1 to 8 fill the cells up to two rows above and two columns left of (row, col),
		/// ending with bit 8 at (row, col) itself; the cell (row-2, col) is not used.
		/// </summary>
		private void Utah(int row, int col, int codeword)
		{
			Module(row-2, col-2, codeword, 1); 
			Module(row-2, col-1, codeword, 2); 
			Module(row-1, col-2, codeword, 3); 
			Module(row-1, col-1, codeword, 4); 
			Module(row-1, col-0, codeword, 5); 
			Module(row-0, col-2, codeword, 6); 
			Module(row-0, col-1, codeword, 7); 
			Module(row-0, col-0, codeword, 8); 
		}

		private void Corner1(int codeword)
		{
			Module(symbolRows-1, 0, codeword, 1);
			Module(symbolRows-1, 1, codeword, 2);
			Module(symbolRows-1, 2, codeword, 3);
			Module(0, symbolColumns-2, codeword, 4);
			Module(0, symbolColumns-1, codeword, 5);
			Module(1, symbolColumns-1, codeword, 6);
			Module(2, symbolColumns-1, codeword, 7);
			Module(3, symbolColumns-1, codeword, 8);
		}

		private void Corner2(int codeword)
		{
			Module(symbolRows-3, 0, codeword, 1);
			Module(symbolRows-2, 0, codeword, 2);
			Module(symbolRows-1, 0, codeword, 3);
			Module(0, symbolColumns-4, codeword, 4);
			Module(0, symbolColumns-3, codeword, 5);
			Module(0, symbolColumns-2, codeword, 6);
			Module(0, symbolColumns-1, codeword, 7);
			Module(1, symbolColumns-1, codeword, 8);
		}

		private void Corner3(int codeword)
		{
			Module(symbolRows-3, 0, codeword, 1);
			Module(symbolRows-2, 0, codeword, 2);
			Module(symbolRows-1, 0, codeword, 3);
			Module(0, symbolColumns-2, codeword, 4);
			Module(0, symbolColumns-1, codeword, 5);
			Module(1, symbolColumns-1, codeword, 6);
			Module(2, symbolColumns-1, codeword, 7);
			Module(3, symbolColumns-1, codeword, 8);
		}

		private void Corner4(int codeword)
		{
			Module(symbolRows-1, 0, codeword, 1);
			Module(symbolRows-1, symbolColumns-1, codeword, 2);
			Module(0, symbolColumns-3, codeword, 3);
			Module(0, symbolColumns-2, codeword, 4);
			Module(0, symbolColumns-1, codeword, 5);
			Module(1, symbolColumns-3, codeword, 6);
			Module(1, symbolColumns-2, codeword, 7);
			Module(1, symbolColumns-1, codeword, 8);
		}

		public int[] Place(int rows, int cols)
		{
			symbolRows = rows;
			symbolColumns = cols;
			items = new int[rows*cols];
			for(int r = 0; r < rows; r++)
			{
				for(int c = 0; c < cols; c++)
				{
					items[r * cols + c] = 0;
				}
			}

			// Codewords are numbered from 1, and the first sweep starts at row 4, column 0.
			int codeword = 1;
			int row = 4, col = 0;
			do 
			{
				// A corner layout is placed only when the sweep is at exactly this start point and
				// the size condition holds.
				if (row == rows && col == 0) 
				{ 
					Corner1(codeword++);
				}

				if (row == rows-2 && col == 0 && (cols % 4) != 0) 
				{
					Corner2(codeword++);
				}

				if (row == rows-2 && col == 0 && (cols % 8) == 4) 
				{
					Corner3(codeword++);
				}

				if (row == rows+4 && col == 2 && (cols % 8) == 0) 
				{
					Corner4(codeword++);
				}
			
				// Sweep up and to the right, placing a codeword at every in-bounds cell that is
				// still free.
				do 
				{
					
					if (row < rows && col >= 0 && items[row * cols + col] == 0) 
					{
						Utah(row, col, codeword++);
					}
					row -= 2; 
					col += 2;
				} 
				while (row >= 0 && col < cols);

				// Step to the start of the down-left sweep.
				row++; col += 3;

				do 
				{
					if (row >= 0 && col < cols && items[row * cols + col] == 0) 
					{
						Utah(row, col, codeword++);
					}
					row += 2; 
					col -= 2;
				}
				while (row < rows && col >= 0);

				row += 3; 
				col++;
			} while (row < rows || col < cols);

			// If the bottom-right cell is still free, it and the cell at (rows-2, cols-2) are set
			// to 1.
			if (items[rows * cols - 1] == 0) 
			{
				items[rows * cols - 1] = 1;
				items[rows * cols - cols - 2] = 1;
			}

			return items;
		}
	}
}
