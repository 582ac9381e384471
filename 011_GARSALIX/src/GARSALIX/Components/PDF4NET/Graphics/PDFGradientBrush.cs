/*
 * Describes a gradient brush by a start color, an end color and a graphic, and gives it a base
 * pattern object built from the brush itself.
 */
namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Class grouping information about a gradient brush
	/// </summary>
    public class PDFGradientBrush:PDFCustomBrush
	{
        protected GARSALIX.Components.PDF4NET.Graphics.PDFGraphic graphic = null;
        protected PDFColor startColor = null;
        protected PDFColor endColor = null;
        
        internal GARSALIX.Components.PDF4NET.Graphics.PDFGraphic GetGraphic() { return graphic; }
        internal void SetGraphic(GARSALIX.Components.PDF4NET.Graphics.PDFGraphic value) { graphic = value; } 

        public PDFGradientBrush(): base()
		{
			basePattern = new global::pdf4net_symbol021.pdf4net_symbol09(this);
		}
		public PDFGradientBrush(PDFGradientBrush gradientBrush) : this()
		{
			// The copy keeps the same graphic and color references as the source brush instead of
			// cloning them, so both brushes share those objects.
			this.graphic = gradientBrush.GetGraphic();
            this.startColor = gradientBrush.StartColor;
            this.endColor = gradientBrush.EndColor;

            // Replaces the pattern that this() created with a new one made after the fields have
            // been copied.
            basePattern = new global::pdf4net_symbol021.pdf4net_symbol09(this);
		}

        public PDFColor StartColor
        {
            get { return startColor; }
            set { startColor = value; }
        }

        public PDFColor EndColor
        {
            get { return endColor; }
            set { endColor = value; }
        }
	}    
}
