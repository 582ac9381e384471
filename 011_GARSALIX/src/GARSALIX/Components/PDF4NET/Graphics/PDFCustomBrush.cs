using System.Drawing;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Custom derived class that work together with PDFGradientBrush
	/// </summary>
    public abstract class  PDFCustomBrush:PDFBrush
	{
        internal global::pdf4net_symbol06.pdf4net_symbol001 GetBasePattern() { return basePattern; }

        /// <summary>
        /// Each concrete brush assigns this pattern in its constructor. It stays null until then.
        /// </summary>
        internal global::pdf4net_symbol06.pdf4net_symbol001 basePattern = null;
        /// <summary>
        /// Passes no colour, because the fill comes from the pattern rather than from a solid
        /// colour.
        /// </summary>
        public PDFCustomBrush() : base((PDFColor)null) { }
	}    
}
