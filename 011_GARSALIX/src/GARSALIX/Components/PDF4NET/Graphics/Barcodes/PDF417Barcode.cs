using System;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Data compaction mode of a PDF417 symbol.
	/// </summary>
	public enum PDF417DataCompactionMode
	{
		Auto = 0,
		Text = 1,
		Binary = 2,
		Numeric = 3,
	}

	/// <summary>
	/// Error correction level of a PDF417 symbol: level n adds 2^(n+1) error correction codewords.
	/// </summary>
	public enum PDF417ErrorCorrectionLevel
	{
		Level0 = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
		Level4 = 4,
		Level5 = 5,
		Level6 = 6,
		Level7 = 7,
		Level8 = 8,
	}

	/// <summary>
	/// PDF417 two-dimensional barcode. The codewords and their bar patterns come from the ZXing.Net
	/// PDF417 encoder; each row is drawn XDimension wide per module and YDimension high.
	/// Rows or Columns of 0 let the encoder choose them (3 to 90 rows, 1 to 30 data columns).
	/// </summary>
	public class PDF417Barcode : PDFBidimensionalBarcode
	{
		private PDF417DataCompactionMode compactionMode;
		private PDF417ErrorCorrectionLevel errorCorrectionLevel;
		private int rows;
		private int columns;

		public PDF417Barcode()
		{
			this.compactionMode = PDF417DataCompactionMode.Auto;
			this.errorCorrectionLevel = PDF417ErrorCorrectionLevel.Level2;
			this.rows = 0;
			this.columns = 0;
			this.leftQuietZone = this.rightQuietZone = this.topQuietZone = this.bottomQuietZone = 2;
		}

		public PDF417DataCompactionMode CompactionMode
		{
			get { return this.compactionMode; }
			set { this.compactionMode = value; }
		}

		public PDF417ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get { return this.errorCorrectionLevel; }
			set { this.errorCorrectionLevel = value; }
		}

		/// <summary>
		/// Number of rows, 3 to 90, or 0 for automatic.
		/// </summary>
		public int Rows
		{
			get { return this.rows; }
			set
			{
				if (value != 0 && (value < 3 || value > 90))
				{
					throw new ArgumentOutOfRangeException("Rows", "Rows must be 0 (automatic) or between 3 and 90.");
				}
				this.rows = value;
			}
		}

		/// <summary>
		/// Number of data columns, 1 to 30, or 0 for automatic.
		/// </summary>
		public int Columns
		{
			get { return this.columns; }
			set
			{
				if (value != 0 && (value < 1 || value > 30))
				{
					throw new ArgumentOutOfRangeException("Columns", "Columns must be 0 (automatic) or between 1 and 30.");
				}
				this.columns = value;
			}
		}

		/// <summary>
		/// The symbol as rows of modules, true for a bar; null when there is no data.
		/// </summary>
		private bool[][] GetModules()
		{
			if (this.data == null && this.alternateData == null)
			{
				return null;
			}
			ZXing.PDF417.Internal.Compaction compaction;
			switch (this.compactionMode)
			{
				case PDF417DataCompactionMode.Text:
					compaction = ZXing.PDF417.Internal.Compaction.TEXT;
					break;
				case PDF417DataCompactionMode.Binary:
					compaction = ZXing.PDF417.Internal.Compaction.BYTE;
					break;
				case PDF417DataCompactionMode.Numeric:
					compaction = ZXing.PDF417.Internal.Compaction.NUMERIC;
					break;
				default:
					compaction = ZXing.PDF417.Internal.Compaction.AUTO;
					break;
			}
			Dictionary<ZXing.EncodeHintType, object> hints = new Dictionary<ZXing.EncodeHintType, object>();
			hints[ZXing.EncodeHintType.PDF417_COMPACTION] = compaction;
			hints[ZXing.EncodeHintType.ERROR_CORRECTION] = (ZXing.PDF417.Internal.PDF417ErrorCorrectionLevel)(int)this.errorCorrectionLevel;
			hints[ZXing.EncodeHintType.MARGIN] = 0;
			// One pixel per module and per row; the row height is applied when drawing.
			hints[ZXing.EncodeHintType.PDF417_ASPECT_RATIO] = ZXing.PDF417.Internal.PDF417AspectRatio.A1;
			hints[ZXing.EncodeHintType.PDF417_DIMENSIONS] = new ZXing.PDF417.Internal.Dimensions(
				this.columns == 0 ? 1 : this.columns, this.columns == 0 ? 30 : this.columns,
				this.rows == 0 ? 3 : this.rows, this.rows == 0 ? 90 : this.rows);
			// The bytes go through ISO-8859-1, so each byte of GetData becomes one character.
			hints[ZXing.EncodeHintType.CHARACTER_SET] = "ISO-8859-1";
			string text = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(this.GetData());

			ZXing.Common.BitMatrix matrix = new ZXing.PDF417.PDF417Writer().encode(text, ZXing.BarcodeFormat.PDF_417, 0, 0, hints);
			bool[][] modules = new bool[matrix.Height][];
			for (int y = 0; y < matrix.Height; y++)
			{
				modules[y] = new bool[matrix.Width];
				for (int x = 0; x < matrix.Width; x++)
				{
					modules[y][x] = matrix[x, y];
				}
			}
			// A row is 17 modules per column plus 69 for start, stop and row indicators, so a
			// matrix narrower than it is tall came back turned by 90 degrees.
			if (modules.Length > 0 && (modules[0].Length - 69) % 17 != 0 && (modules.Length - 69) % 17 == 0)
			{
				bool[][] turned = new bool[modules[0].Length][];
				for (int y = 0; y < turned.Length; y++)
				{
					turned[y] = new bool[modules.Length];
					for (int x = 0; x < modules.Length; x++)
					{
						turned[y][x] = modules[modules.Length - 1 - x][y];
					}
				}
				modules = turned;
			}
			return modules;
		}

		protected override double GetActualWidth()
		{
			bool[][] modules = this.GetModules();
			if (modules == null || modules.Length == 0)
			{
				return 0;
			}
			return (modules[0].Length + this.leftQuietZone + this.rightQuietZone) * this.xDimension;
		}

		protected override double GetActualHeight()
		{
			bool[][] modules = this.GetModules();
			if (modules == null || modules.Length == 0)
			{
				return 0;
			}
			return modules.Length * this.yDimension + (this.topQuietZone + this.bottomQuietZone) * this.xDimension;
		}

		protected internal override void Render()
		{
			bool[][] modules = this.GetModules();
			if (modules == null || modules.Length == 0)
			{
				return;
			}
			if (this.backColor != null)
			{
				this.barcodeRenderer.FillRectangle(this.left, this.top,
					(modules[0].Length + this.leftQuietZone + this.rightQuietZone) * this.xDimension,
					modules.Length * this.yDimension + (this.topQuietZone + this.bottomQuietZone) * this.xDimension,
					this.backColor);
			}
			double x0 = this.left + this.leftQuietZone * this.xDimension;
			double y = this.top + this.topQuietZone * this.xDimension;
			for (int row = 0; row < modules.Length; row++)
			{
				// Runs of dark modules are drawn as one bar each.
				int x = 0;
				while (x < modules[row].Length)
				{
					if (!modules[row][x])
					{
						x++;
						continue;
					}
					int start = x;
					while (x < modules[row].Length && modules[row][x])
					{
						x++;
					}
					this.barcodeRenderer.FillRectangle(x0 + start * this.xDimension, y, (x - start) * this.xDimension, this.yDimension, this.barColor);
				}
				y += this.yDimension;
			}
		}
	}
}
