/*
 * Works out where each bit of each codeword goes in a Data Matrix data region of the given size
 * and returns the result as a flat, row-major int array. GenerateDiagram walks the region in
 * alternating up-right and down-left diagonal sweeps starting at row 4, column 0. It places an
 * eight-module codeword block wherever the target cell is still 0, and adds one of four corner
 * patterns when a sweep starts at particular positions. WriteDiagram stores each module and wraps
 * coordinates that fall off the top or left edge.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Generates a 2d diagram for a data matrix barcode
	/// </summary>
	public class DataMatrixDiagramGenerator
	{
		private int rows;
		private int cols;
		private int[] diagram;

		public DataMatrixDiagramGenerator()
		{
		}

		/// <summary>
		/// A negative row wraps to the bottom and shifts the column by 4 - (rows + 4) % 8; with 10
		/// rows, (-1, 5) becomes (9, 3). A negative column is then wrapped the same way using cols.
		/// </summary>
		private void WriteDiagram(int row, int col, int place, int weight)
		{
			if (row < 0)
			{
				row += rows;
				col = col + 4 - (rows + 4) % 8;
			}
			if	(col < 0)
			{
				col += cols;
				row = row + 4 - (cols + 4) %8;
			}
			// Stores 10 * place + weight, so bit 5 of codeword 3 becomes 35; 0 marks a cell that
			// is not yet placed.
			diagram[row * cols + col] = 10 * place + weight;
		}

		private void WriteCodeWord(int row, int col, int place)
		{
			WriteDiagram(row - 2, col - 2, place, 1);
			WriteDiagram(row - 2, col - 1, place, 2);
			WriteDiagram(row - 1, col - 2, place, 3);
			WriteDiagram(row - 1, col - 1, place, 4);
			WriteDiagram(row - 1, col, place, 5);
			WriteDiagram(row, col - 2, place, 6);
			WriteDiagram(row, col - 1, place, 7);
			WriteDiagram(row, col, place, 8);
		}

		private void WriteCornerA(int place)
		{
			WriteDiagram(rows - 1, 0, place, 1);
			WriteDiagram(rows - 1, 1, place, 2);
			WriteDiagram(rows - 1, 2, place, 3);
			WriteDiagram(0, cols - 2, place, 4);
			WriteDiagram(0, cols - 1, place, 5);
			WriteDiagram(1, cols - 1, place, 6);
			WriteDiagram(2, cols - 1, place, 7);
			WriteDiagram(3, cols - 1, place, 8);
		}

		private void WriteCornerB(int place)
		{
			WriteDiagram(rows - 3, 0, place, 1);
			WriteDiagram(rows - 2, 0, place, 2);
			WriteDiagram(rows - 1, 0, place, 3);
			WriteDiagram(0, cols - 4, place, 4);
			WriteDiagram(0, cols - 3, place, 5);
			WriteDiagram(0, cols - 2, place, 6);
			WriteDiagram(0, cols - 1, place, 7);
			WriteDiagram(1, cols - 1, place, 8);
		}

		private void WriteCornerC(int place)
		{
			WriteDiagram(rows - 3, 0, place, 1);
			WriteDiagram(rows - 2, 0, place, 2);
			WriteDiagram(rows - 1, 0, place, 3);
			WriteDiagram(0, cols - 2, place, 4);
			WriteDiagram(0, cols - 1, place, 5);
			WriteDiagram(1, cols - 1, place, 6);
			WriteDiagram(2, cols - 1, place, 7);
			WriteDiagram(3, cols - 1, place, 8);
		}

		private void WriteCornerD(int place)
		{
			WriteDiagram(rows - 1, 0, place, 1);
			WriteDiagram(rows - 1, cols - 1, place, 2);
			WriteDiagram(0, cols - 3, place, 3);
			WriteDiagram(0, cols - 2, place, 4);
			WriteDiagram(0, cols - 1, place, 5);
			WriteDiagram(1, cols - 3, place, 6);
			WriteDiagram(1, cols - 2, place, 7);
			WriteDiagram(1, cols - 1, place, 8);
		}


		public int[] GenerateDiagram(int rowCount, int colCount)
		{
			this.rows = rowCount;
			this.cols = colCount;
			this.diagram = new int[rowCount * colCount];
			int row;
			int col;

			for (row = 0; row < rowCount; row++)
			{
				for (col = 0; col < colCount; col++)
					diagram[row * colCount + col] = 0;
			}

			int place = 1;
         
			row = 4;
			col = 0;
			
			do
			{
				// The corner patterns depend on the column count: with 10 columns corner B is
				// used, with 12 columns (12 % 8 == 4) corner C, and with 16 columns corner D at
				// row rows + 4, column 2.
				if (row == rowCount && col == 0) WriteCornerA(place++); 
				if (row == rowCount - 2 && col == 0 && colCount % 4 != 0) WriteCornerB(place++); 
				if (row == rowCount - 2 && col == 0 && colCount % 8 == 4) WriteCornerC(place++); 
				if (row == rowCount + 4 && col == 2 && colCount % 8 == 0) WriteCornerD(place++);

				//Up/right
				do
				{
					if (row < rowCount && col >= 0 && diagram[row * colCount + col] == 0)
						WriteCodeWord(row, col, place++);
					row -= 2;
					col += 2;
				} while (row >= 0 && col < colCount); 
				row += 1;
				col += 3;

				//Down/left
				do
				{
					if (row >= 0 && col < colCount && diagram[row * colCount + col] == 0)
						WriteCodeWord(row, col, place++);
					row += 2;
					col -= 2;
				} while (row < rowCount && col >= 0);
				row += 3;
				col += 1;

			} while (row < rowCount || col < colCount );


			// If the sweeps left the bottom-right cell empty, it and the cell at (rows - 2, cols -
			// 2) are set to 1, a value no codeword cell can hold, since placed cells are at least
			// 11.
			if (diagram[rowCount * colCount - 1] == 0) 
			{
				diagram[rowCount * colCount - 1] = 1;
				diagram[rowCount * colCount - colCount - 2] = 1;
			}

			return diagram;
		}
	}
}
