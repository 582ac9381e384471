/*
 * Holds the PFM header that PfmFontReader.ReadHeader fills in file order; the reader then seeks to
 * dfExtMetricsOffset, dfDriverInfo and dfExtentTable for the extension, face name and widths.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Flat holder of unsigned fields and one byte array. dfCopyright stays null until it is assigned.
    /// </summary>
    internal class PfmHeader
	{
        public ushort dfVersion;

        /// <summary>
        /// Declared ulong but filled by a 32-bit read, so the reader's reads, not these types, fix
        /// the layout.
        /// </summary>
        public ulong dfSize;

        public byte[] dfCopyright;

        public ushort dfType;

        public ushort dfPoints;

        public ushort dfVertRes;

        public ushort dfHorizRes;

        public ushort dfAscent;

        public ushort dfInternalLeading;

        public ushort dfExternalLeading;

        public byte dfItalic;

        public byte dfUnderline;

        public byte dfStrikeOut;

        public ushort dfWeight;

        public byte dfCharSet;


        public ushort dfPixWidth;

        public ushort dfPixHeight;

        /// <summary>
        /// A clear low bit makes the reader treat the font as fixed pitch.
        /// </summary>
        public byte dfPitchAndFamily;

        public ushort dfAvgWidth;

        public ushort dfMaxWidth;

        /// <summary>
        /// With dfLastChar this gives an inclusive range, so 32 to 255 reads 224 widths.
        /// </summary>
        public byte dfFirstChar;

        public byte dfLastChar;

        public byte dfDefaultChar;

        public byte dfBreakChar;

        public ushort dfWidthBytes;

        public ulong dfDevice;

        public ulong dfFace;

        public ulong dfBitsPointer;

        public ulong dfBitsOffset;

        public ushort dfSizeFields;

        public ulong dfExtMetricsOffset;

        public ulong dfExtentTable;

        public ulong dfOriginTable;

        public ulong dfPairKernTable;

        public ulong dfTrackKernTable;

        public ulong dfDriverInfo;

	}
}
