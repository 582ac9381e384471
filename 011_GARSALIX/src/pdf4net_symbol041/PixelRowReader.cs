/*
 * Walks one row of a bitmap from a position given to SetPosition, returning the value at each
 * column in turn and 0 outside the bitmap.
 */
using pdf4net_symbol061;
namespace pdf4net_symbol041
{
	internal class PixelRowReader
	{
		internal PixelRowReader(pdf4net_symbol031 bitmap)
		{
			this.bitmap = bitmap;
			this.height = bitmap.Height;
			this.width = bitmap.Width;
		}
		internal void SetPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		internal int ReadNext()
		{
			if (this.y < 0 || this.y >= this.height || this.x >= this.width)
			{
				return 0;
			}
			// Negative x still advances: from x = -2, two zeros come before column 0.
			if (this.x < 0)
			{
				this.x++;
				return 0;
			}
			int result = this.bitmap.pdf4net_symbol00(this.x, this.y);
			this.x++;
			return result;
		}
		private int x;
		private int y;
		private int width;
		private int height;
		private pdf4net_symbol031 bitmap;
	}
}
