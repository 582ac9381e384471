namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Reads what a PDF image dictionary needs from the markers of a JPEG file: the size and the
	/// number of colour components from the start-of-frame marker, and whether an Adobe APP14
	/// marker is present (Adobe CMYK JPEGs store inverted values).
	/// </summary>
	internal class JpegHeader
	{
		private byte[] data;
		private int length;
		private int width;
		private int height;
		private int colorComponents;
		private bool isAdobeMarkerPresent;

		/// <summary>
		/// A negative length reads the whole array.
		/// </summary>
		public JpegHeader(byte[] data, int length)
		{
			this.data = data;
			this.length = length < 0 || length > data.Length ? data.Length : length;
		}

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}

		public int ColorComponents
		{
			get { return colorComponents; }
		}

		public bool IsAdobeMarkerPresent
		{
			get { return isAdobeMarkerPresent; }
		}

		/// <summary>
		/// Walks the marker segments up to the start of the scan. Throws when the data does not
		/// start with the JPEG SOI marker or no frame header is found.
		/// </summary>
		public void Parse()
		{
			if (length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			{
				throw new System.ArgumentException("The image data is not a JPEG image.");
			}
			int pos = 2;
			bool frameFound = false;
			while (pos + 4 <= length)
			{
				if (data[pos] != 0xFF)
				{
					pos++;
					continue;
				}
				byte marker = data[pos + 1];
				// Fill bytes and markers without a length field.
				if (marker == 0xFF)
				{
					pos++;
					continue;
				}
				if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
				{
					pos += 2;
					continue;
				}
				// Start of scan or end of image: no more header segments.
				if (marker == 0xDA || marker == 0xD9)
				{
					break;
				}
				int segmentLength = (data[pos + 2] << 8) | data[pos + 3];
				int segment = pos + 4;
				// SOF0-SOF15 except DHT (C4), JPG (C8) and DAC (CC).
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC && segment + 6 <= length)
				{
					height = (data[segment + 1] << 8) | data[segment + 2];
					width = (data[segment + 3] << 8) | data[segment + 4];
					colorComponents = data[segment + 5];
					frameFound = true;
				}
				else if (marker == 0xEE && segment + 5 <= length &&
					data[segment] == 'A' && data[segment + 1] == 'd' && data[segment + 2] == 'o' && data[segment + 3] == 'b' && data[segment + 4] == 'e')
				{
					isAdobeMarkerPresent = true;
				}
				pos += 2 + segmentLength;
			}
			if (!frameFound)
			{
				throw new System.ArgumentException("The JPEG image has no frame header.");
			}
		}
	}
}
