/*
 * Wraps an Indexed color space array laid out as the family name, the base color space, the
 * highest index and the lookup table, which this class keeps as a stream object at item 3.
 * ConvertToRGB reads one index, takes the matching entry from the decoded table in the layout of
 * the base space, and converts that entry to RGB. GetTable calls ConvertToRGB for every index to
 * build a palette of System.Drawing colors. Out-of-range indices, tables too short for the index
 * and unsupported base spaces all give black.
 */
using System;
using System.Drawing;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
    /// <summary>
    /// PDF Indexed color space
    /// </summary>
    public class PDFIndexedColorSpace : PDFColorSpace
    {
        private PDFColorSpace baseColorSpace;
        public PDFIndexedColorSpace(PDFArray rawColorSpace)
            : base(rawColorSpace)
        {
            PDFObject pdfo = this.RawIndexedColorSpace.GetItem(1);
            this.baseColorSpace = PDFColorSpace.CreateColorSpace(pdfo);
            // A lookup table stored as a string is moved into a new stream object and written
            // back, so ColorTable can always read item 3 as a stream; a table that is already a
            // stream is left unchanged.
            PDFString s = this.RawIndexedColorSpace.GetItem(3) as PDFString;
            if (s != null)
            {
                PDFCosObject cos = new PDFCosObject();
                cos.Stream = s.BinaryValue;
                this.RawIndexedColorSpace[3] = cos;
            }
            this.type = PDFColorSpaceType.Indexed;
        }

        /// <summary>
        /// Initializes a new instance of the PDFIndexedColorSpace class.
        /// </summary>
        public PDFIndexedColorSpace() : base(new PDFArray())
        {
            this.RawIndexedColorSpace.Add(new PDFName("/Indexed"));
            this.baseColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
            this.RawIndexedColorSpace.Add(this.baseColorSpace.RawColorSpace);
            // The default is a one-entry palette: MaxIndex 0 with three zero bytes, which is a
            // single black DeviceRGB entry.
            this.RawIndexedColorSpace.Add(new PDFNumber(0));
            PDFCosObject cos = new PDFCosObject();
            cos.Stream = new byte[3];
            this.RawIndexedColorSpace.Add(cos);
            this.type = PDFColorSpaceType.Indexed;
        }

        internal PDFArray RawIndexedColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }

        /// <summary>
        /// Gets or sets the base color space
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if value is set to null.</exception>
        public PDFColorSpace BaseColorSpace
        {
            get
            {
                return this.baseColorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("BaseColorSpace", "BaseColorSpace cannot be null");
                }
                this.baseColorSpace = value;
                this.RawIndexedColorSpace[1] = this.baseColorSpace.RawColorSpace;
            }
        }

        /// <summary>
        /// Gets or sets highest valid index number
        /// </summary>
        public int MaxIndex
        {
            get
            {
                // MaxIndex is read from the array on each access, so a value set through the
                // setter is used at once by ConvertToRGB and GetTable.
                return this.RawIndexedColorSpace.intItem(2);
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("MaxIndex", "MaxIndex cannot be less than zero.");
                }
                this.RawIndexedColorSpace[2] = new PDFNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets color table decoded stream.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if value is set to null.</exception>
        public byte[] ColorTable
        {
            get
            {
                PDFCosObject cos = this.RawIndexedColorSpace.cosObjectItem(3);
                // The getter returns the decoded stream, while the setter stores the given bytes
                // as the stream content.
                return cos.DecodedStream;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorTable", "ColorTable cannot be null");
                }
                PDFCosObject cos = this.RawIndexedColorSpace.cosObjectItem(3);
                cos.Stream = value;
            }
        }

        internal Color[] GetTable()
        {
            // Indexed color spaces only have one component:
            // index value into color table
            // index values are bytes, so at most 256 distinct entries can be looked up
            int entries = Math.Max(0, Math.Min(this.MaxIndex, 255) + 1);
            // For example, MaxIndex 3 gives four entries, MaxIndex 300 is capped at 256 entries,
            // and any negative MaxIndex gives an empty table.
            Color[] table = new Color[entries];
            double[] indexValue = new double[1];
            for (int i = 0; i < table.Length; ++i)
            {
                // Each entry goes through ConvertToRGB, so indices that the color table is too
                // short to cover come out black, like any other failed lookup.
                indexValue[0] = (byte)i;
                PDFRgbColor color = this.ConvertToRGB(indexValue);
                table[i] = Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
            }

            return table;
        }

        internal override PDFRgbColor ConvertToRGB(double[] values)
        {
            PDFColor color = null;
            if (values.Length > 0)
            {
                // The value is truncated to an int, so 2.7 looks up entry 2.
                int index = (int)values[0];
                // if the value exceeds the max, return default color
                if ((index >= 0) && (index <= this.MaxIndex))
                {
                    byte[] table = this.ColorTable;
                    if (table == null)
                    {
                        table = new byte[0];
                    }
                    // RGB entries take three bytes each, so index 2 reads bytes 6 to 8. The guard
                    // divides the length by 3, so a 7-byte table holds only entries 0 and 1.
                    if ((this.baseColorSpace.Type == PDFColorSpaceType.DeviceRGB) && (index < table.Length / 3))
                    {
                        int actualIndex = index * 3;
                        byte r = table[actualIndex++];
                        byte g = table[actualIndex++];
                        byte b = table[actualIndex++];
                        color = new PDFRgbColor(r, g, b);
                    }
                    // CMYK entries take four bytes each, and each byte is scaled from 0..255 to
                    // 0..1 before conversion.
                    if ((this.baseColorSpace.Type == PDFColorSpaceType.DeviceCMYK) && (index < table.Length / 4))
                    {
                        int actualIndex = index * 4;
                        byte c = table[actualIndex++];
                        byte m = table[actualIndex++];
                        byte y = table[actualIndex++];
                        byte k = table[actualIndex++];
                        color = new PDFCmykColor((c / 255.0f), (m / 255.0f), (y / 255.0f), (k / 255.0f));
                    }
                    // Gray entries take one byte each. Only one of the three branches can match,
                    // since each tests a different base type; any other base type leaves the color
                    // null.
                    if ((this.baseColorSpace.Type == PDFColorSpaceType.DeviceGray) && (index < table.Length))
                    {
                        byte g = table[index];
                        color = new PDFGrayColor((g / 255.0f));
                    }
                }
            }
            // if anything goes wrong, return default color
            if (color == null)
            {
                color = new PDFRgbColor(0, 0, 0);
            }
            return color.GetRgb();
        }
    }
}
