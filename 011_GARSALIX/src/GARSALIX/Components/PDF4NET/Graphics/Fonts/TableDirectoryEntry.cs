using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// One table directory entry. aem is the tag packed big-endian, and aen holds the table bytes
    /// when they come from GDI.
    /// </summary>
    internal class TableDirectoryEntry
    {
        internal uint aem;
        internal uint pdf4net_symbol01;
        internal uint pdf4net_symbol02;
        internal uint pdf4net_symbol03;
        internal byte[] aen;

        internal string TagName
        {
            get
            {
                // Unpacks the tag high byte first; for example, 0x676C7966 gives "glyf".
                return string.Format("{0}{1}{2}{3}", (char)((aem >> 24) & 0xFF), (char)((aem >> 16) & 0xFF),
                    (char)((aem >> 8) & 0xFF), (char)(aem & 0xFF));
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}; Tag: {1}; Offset: {2}; Length: {3}", 
                this.TagName, aem, pdf4net_symbol02, pdf4net_symbol03);
        }
    }

}
