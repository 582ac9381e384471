using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// One table directory entry. tag is the tag packed big-endian, and data holds the table bytes
    /// when they come from GDI.
    /// </summary>
    internal class TableDirectoryEntry
    {
        internal uint tag;
        internal uint checkSum;
        internal uint offset;
        internal uint length;
        internal byte[] data;

        internal string TagName
        {
            get
            {
                // Unpacks the tag high byte first; for example, 0x676C7966 gives "glyf".
                return string.Format("{0}{1}{2}{3}", (char)((tag >> 24) & 0xFF), (char)((tag >> 16) & 0xFF),
                    (char)((tag >> 8) & 0xFF), (char)(tag & 0xFF));
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}; Tag: {1}; Offset: {2}; Length: {3}", 
                this.TagName, tag, offset, length);
        }
    }

}
