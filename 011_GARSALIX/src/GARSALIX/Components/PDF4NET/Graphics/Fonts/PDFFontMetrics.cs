namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Represents PDF font metrics
    /// </summary>
    public class PDFFontMetrics
    {
        /// <summary>
        /// All fields are set once in the constructor and only exposed through read-only
        /// properties, so an instance does not change after construction.
        /// </summary>
        private string m_name;								// Internal PDF name
        private double m_ascent;								// Ascent
        private double m_descent;								// Descent
        private double m_leading;								// Leading
        private double m_capHeight;							// Cap height
        private double m_xHeight;								// X height
        private double m_stemV;								// Stem V
        private double m_stemH;								// Stem H
        private double m_avgWidth;							// Average width
        private double m_maxWidth;							// Maximum width
        /// <summary>
        /// This is the only field that may be left unassigned by the constructor, so readers of
        /// BoundingBox must allow for its default value.
        /// </summary>
        private PDFRectangle m_boundingBox;		// Bounding box (could be empty)

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFFontMetrics"/> class.
        /// </summary>
        /// <param name="name">The internalPDF name of the font</param>
        /// <param name="ascent">The maximum distance above the baseline reached by characters in the font</param>
        /// <param name="descent">Descent</param>
        /// <param name="leading">The desired vertical distance between the baselines of adjacent lines of text</param>
        /// <param name="capHeight">Height of the upper-case 'H'</param>
        /// <param name="xHeight">Height of the lower-case 'x'</param>
        /// <param name="stemV">Requested dominant vertical stem width</param>
        /// <param name="stemH">Requested dominant horizontal stem width</param>
        /// <param name="avgWidth">Average width</param>
        /// <param name="maxWidth">Maximum width</param>
        /// <param name="bBox">Bounding box</param>
        internal PDFFontMetrics(string name,
            double ascent, double descent, double leading,
            double capHeight, double xHeight,
            double stemV, double stemH,
            double avgWidth, double maxWidth, string bBox)
        {
            // The numeric metrics are stored exactly as passed, with no range or sign checks. A
            // caller that passes zero or a negative value gets it back unchanged from the
            // properties.
            m_name = name;
            m_ascent = ascent;
            m_descent = descent;
            m_leading = leading;
            m_capHeight = capHeight;
            m_xHeight = xHeight;
            m_stemV = stemV;
            m_stemH = stemH;
            m_avgWidth = avgWidth;
            m_maxWidth = maxWidth;

            // The bounding box is the only metric that can fail to load. Any exception from
            // parsing or indexing is swallowed, so the object is still built and m_boundingBox
            // keeps its default value. This covers a null bBox, which makes
            // Encoding.ASCII.GetBytes throw, and a string with fewer than four numbers.
            try
            {
                // The text is handed to the parser as ASCII bytes. Any non-ASCII character becomes
                // '?' before parsing.
                float[] rawBBox = Cos.CosParserHelper.UnpackFloatArray(System.Text.Encoding.ASCII.GetBytes(bBox));
                // Only the first four parsed values are used, in order, as the rectangle's
                // arguments. Any extra values are ignored.
                m_boundingBox = new PDFRectangle(rawBBox[0], rawBBox[1], rawBBox[2], rawBBox[3]);
            }
            catch{}
        }

        /// <summary>
        /// Gets the internal PDF name of the font
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Gets the maximum distance above the baseline reached by characters in the font
        /// </summary>
        public double Ascent
        {
            get { return m_ascent; }
        }

        /// <summary>
        /// Gets the maximum distance below the baseline reached by characters in the font
        /// </summary>
        public double Descent
        {
            get { return m_descent; }
        }

        /// <summary>
        /// Gets the desired vertical distance between the baselines of adjacent lines of text
        /// </summary>
        public double Leading
        {
            get { return m_leading; }
        }

        /// <summary>
        /// Gets the height of the uppe-case "H" in the font.
        /// </summary>
        public double CapHeight
        {
            get { return m_capHeight; }
        }

        /// <summary>
        /// Gets the height of the lower-case "x" in the font.
        /// </summary>
        public double XHeight
        {
            get { return m_xHeight; }
        }

        /// <summary>
        /// Gets the vertical stem width
        /// </summary>
        public double StemV
        {
            get { return m_stemV; }
        }

        /// <summary>
        /// Gets the horizontal stem width
        /// </summary>
        public double StemH
        {
            get { return m_stemH; }
        }

        /// <summary>
        /// Gets the average width
        /// </summary>
        public double AverageWidth
        {
            get { return m_avgWidth; }
        }

        /// <summary>
        /// Gets the maximum width
        /// </summary>
        public double MaxWidth
        {
            get { return m_maxWidth; }
        }

        /// <summary>
        /// Gets the bounding box. Could be empty.
        /// </summary>
        public PDFRectangle BoundingBox
        {
            get { return m_boundingBox; }
        }
    }
}
