using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// This class provides basic actions with RGB color
	/// </summary>
	public class PDFRgbColor : PDFDeviceColor
	{
		#region Declarations

		private byte r;
		private byte g;
		private byte b;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="PDFRgbColor"/> class
		/// with black color 
		/// </summary>
		public PDFRgbColor()
			: base(new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB))
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFRgbColor"/> class
		/// with specified RGB values
		/// </summary>
		/// <param name="r">Red value</param>
		/// <param name="g">Green value</param>
		/// <param name="b">Blue value</param>
		public PDFRgbColor(byte r, byte g, byte b)
			: this()
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFRgbColor"/> class
		/// with specified <see cref="System.Drawing.Color"/>
		/// </summary>
		/// <param name="color">Color</param>
		public PDFRgbColor(System.Drawing.Color color)
			: this()
		{
			this.r = color.R;
			this.g = color.G;
			this.b = color.B;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets Red value
		/// </summary>
		public byte R
		{
			get { return r; }
			set { r = value; }
		}

		/// <summary>
		/// Gets or sets Green value
		/// </summary>
		public byte G
		{
			get { return g; }
			set { g = value; }
		}

		/// <summary>
		/// Gets or sets Blue value
		/// </summary>
		public byte B
		{
			get { return b; }
			set { b = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns string representation of <see cref="PDFRgbColor"/> in 0..1 range
		/// </summary>
		public override string ToString()
		{
			// Invariant culture keeps the decimal point a dot on every machine; for example 128
			// gives 0.50196078 after rounding to at most eight decimals.
			return string.Format(
				System.Globalization.CultureInfo.InvariantCulture,
				"{0:0.########} {1:0.########} {2:0.########}",
				r / 255.0,
				g / 255.0,
				b / 255.0
				);
		}

		#region
		public override bool Equals(object obj)
		{
			PDFRgbColor other = (obj as PDFRgbColor);
			if (other == null)
				return false;
			// Only the three channels are compared, so two colors with equal R, G and B are equal
			// whatever object they are.
			return other.R == r && other.G == g && other.B == b;
		}

		public override int GetHashCode()
		{
			// In C# the + operators bind tighter than the shifts, so this is r << (16 + g) << (8 +
			// b); equal colors still give equal hashes.
			return (r << 16 + g << 8 + b).GetHashCode();
		}
		#endregion

		/// <summary>
		/// Clones current <see cref="PDFRgbColor"/>
		/// </summary>
		/// <returns>Cloned PDFRgbColor</returns>
		public override object Clone()
		{
			PDFRgbColor copyColor = new PDFRgbColor(this.R, this.G, this.B);
			return copyColor;
		}

		internal override double[] GetColorValues()
		{
			// Each byte is mapped to 0..1, so 255 gives 1.0 and 0 gives 0.0.
			return new double[] { r / 255.0, g / 255.0, b / 255.0 };
		}

		internal override PDFRgbColor GetRgb()
		{
			// The instance itself is returned, not a copy, so changes through the result affect
			// this color.
			return this;
		}

		#endregion
	}
}
