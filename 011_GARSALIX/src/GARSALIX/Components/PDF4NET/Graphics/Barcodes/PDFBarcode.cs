/*
 * Base for barcode symbols drawn on a PDF canvas. It holds position, colours, quiet zones, module
 * sizes and the encoded text. Derived symbologies override ValidateData, GetActualWidth,
 * GetActualHeight and Render; the base versions accept anything, report zero size and draw
 * nothing. GetBarsArray turns a bit pattern into run widths, and RenderBars fills the bar runs as
 * rectangles through the shared renderer, on whatever canvas was assigned through Canvas.
 */
using System;
using System.Drawing;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	public abstract class PDFBarcode
	{

		/// <summary>
		/// Every rectangle drawn by RenderBars goes through this renderer, and the Canvas property
		/// reads and writes its canvas rather than a field of this class.
		/// </summary>
		internal BarcodeCanvasRenderer barcodeRenderer;

		protected double left;

		protected double top;

		protected PDFColor backColor;

		protected PDFColor barColor;

		protected PDFColor textColor;

		protected string data;

		protected double leftQuietZone;

		protected double rightQuietZone;

		protected double topQuietZone;

		protected double bottomQuietZone;

		protected double xDimension;

		protected double yDimension;

		/// <summary>
		/// Defaults are a white background, black bars and text, a bar height of 40 and a quiet
		/// zone of 2 on every side; derived constructors may replace them.
		/// </summary>
		public PDFBarcode()
		{
			this.backColor = new PDFRgbColor((byte)255, (byte)255, (byte)255);
			this.barColor = new PDFRgbColor((byte)0, (byte)0, (byte)0);
			this.textColor = new PDFRgbColor((byte)0, (byte)0, (byte)0);
			this.barcodeRenderer = new BarcodeCanvasRenderer();
			this.xDimension = 0.8640000224113464;
			this.yDimension = 40;
			this.leftQuietZone = this.rightQuietZone = this.topQuietZone = this.bottomQuietZone = 2;
		}

		internal PDFBasicCanvas Canvas
		{
			get
			{
				return this.barcodeRenderer.Canvas;
			}
			set
			{
				this.barcodeRenderer.Canvas = value;
			}
		}

		public PDFColor BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}

		public PDFColor BarColor
		{
			get
			{
				return this.barColor;
			}
			set
			{
				this.barColor = value;
			}
		}

		public double Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
			}
		}

		/// <summary>
		/// Recomputed on each read from the derived class, so Size and Rectangle stay zero-sized
		/// unless GetActualWidth and GetActualHeight are overridden.
		/// </summary>
		public double Width
		{
			get
			{
				return this.GetActualWidth();
			}
		}

		public double Height
		{
			get
			{
				return this.GetActualHeight();
			}
		}

		/// <summary>
		/// Values are narrowed to float, so a position read back may lose precision compared with
		/// Left and Top.
		/// </summary>
		public System.Drawing.PointF Position
		{
			get
			{
				return new System.Drawing.PointF((float)this.left, (float)this.top);
			}
			set
			{
				this.left = value.X;
				this.top = value.Y;
			}
		}

		public System.Drawing.SizeF Size
		{
			get
			{
				return new System.Drawing.SizeF((float)this.Width, (float)this.Height);
			}
		}

		public System.Drawing.RectangleF Rectangle
		{
			get
			{
				return new System.Drawing.RectangleF((float)this.left, (float)this.top, (float)this.Width, (float)this.Height);
			}
		}

		public PDFColor TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				this.textColor = value;
			}
		}

		public string Data
		{
			get
			{
				return this.data;
			}
			// ValidateData runs before the store, so a rejected value throws and the previous data
			// is kept.
			set
			{
				if (!this.ValidateData(value))
				{
					throw new ArgumentOutOfRangeException("Data", value, "Data contains characters that are not accepted by the barcode specification or the data does not have the required length.");
				}
				this.data = value;
			}
		}

		public double LeftQuietZone
		{
			get
			{
				return this.leftQuietZone;
			}
			set
			{
				this.leftQuietZone = value;
			}
		}

		public double RightQuietZone
		{
			get
			{
				return this.rightQuietZone;
			}
			set
			{
				this.rightQuietZone = value;
			}
		}

		public double TopQuietZone
		{
			get
			{
				return this.topQuietZone;
			}
			set
			{
				this.topQuietZone = value;
			}
		}

		public double BottomQuietZone
		{
			get
			{
				return this.bottomQuietZone;
			}
			set
			{
				this.bottomQuietZone = value;
			}
		}

		public double Top
		{
			get
			{
				return this.top;
			}
			set
			{
				this.top = value;
			}
		}

		public double XDimension
		{
			get
			{
				return this.xDimension;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("XDimension", "XDimension can not be less than or equal to zero.");
				}
				this.xDimension = value;
			}
		}

		public virtual double YDimension
		{
			get
			{
				return this.yDimension;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("YDimension", "YDimension can not be less than or equal to zero.");
				}
				this.yDimension = value;
			}
		}

		protected virtual void Initialize()
		{
		}

		protected virtual double GetActualWidth()
		{
			return 0;
		}

		protected virtual double GetActualHeight()
		{
			return 0;
		}

		protected internal virtual bool ValidateData(string rawData)
		{
			return true;
		}

		protected internal virtual void Render()
		{
		}

		internal virtual double RenderCharacter(char character, double x, double y, double width, double height)
		{
			return 0;
		}

		/// <summary>
		/// Entry i spans bars[i] * barWidth; runs alternate, starting as a bar when evenIsBar is
		/// true, and only bars are filled. With [2,1,1], barWidth 0.864 and evenIsBar true, it
		/// fills 1.728 wide, skips 0.864, fills 0.864 and returns 3.456.
		/// </summary>
		protected internal double RenderBars(byte[] bars, double left, double top, double barWidth, double barHeight, bool evenIsBar)
		{
			double startLeft = left;
			bool isBar = evenIsBar;
			for (int i = 0; i < bars.Length; i++)
			{
				if (isBar)
				{
					this.barcodeRenderer.FillRectangle(left, top, bars[i] * barWidth, barHeight, this.barColor);
				}
				left += bars[i] * barWidth;
				isBar = !isBar;
			}
			return left - startLeft;
		}

		/// <summary>
		/// Run-length encodes the low bitCount bits starting at the least significant bit, filling
		/// the array from the end so the most significant run comes first. A nonzero stopBarWidth
		/// adds a last entry. bitCode 13 (1101), bitCount 4, barCount 3 and no stop give [2,1,1].
		/// barCount must match the run count: more runs throw, fewer leave leading zeros.
		/// </summary>
		protected internal byte[] GetBarsArray(int bitCode, byte bitCount, int barCount, byte stopBarWidth)
		{
			byte[] bars = new byte[stopBarWidth > 0 ? barCount + 1 : barCount];
			int index = bars.Length - 1;
			if (stopBarWidth > 0)
			{
				bars[index] = stopBarWidth;
				index--;
			}
			byte runLength = 0;
			int previousBit = bitCode & 1;
			for (int i = 0; i < bitCount; i++)
			{
				int bit = bitCode >> i & 1;
				if (bit == previousBit)
				{
					runLength++;
				}
				else
				{
					bars[index] = runLength;
					index--;
					runLength = 1;
				}
				previousBit = bit;
			}
			// The final run meets no change of bit inside the loop, so it is stored here.
			bars[index] = runLength;
			return bars;
		}

	}
}
