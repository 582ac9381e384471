/// <summary>
/// Holds descriptive and sizing values for one font as get/set properties over private fields. The
/// constructor seeds defaults, and callers then assign what they know. Every property except Flags
/// stores and returns its field unchanged, with no validation. Flags is computed on each read from
/// IsFixedPitch, IsSymbolic and the low two bits of Style, so it follows later changes to those.
/// FirstChar, LastChar and Widths are set independently, and nothing checks that they agree with
/// each other.
/// </summary>
internal class FontMetrics
{
    private string fontName;
    private string fullName;
    private string familyName;
    private string weight;
    private float italicAngle;
    private bool isFixedPitch;
    private string characterSet;
    private Range fontBox;
    private float underlinePosition;
    private float underlineThickness;
    private string encodingScheme;
    private float capHeight;
    private float xHeight;
    private float ascender;
    private float descender;
    private float leading;
    private float stdHW;
    private float stdVW;
    private int style;
    private bool isSymbolic;
    private bool isEmbedded;
    private float averageWidth;
    private float maxWidth;
    private int firstChar;
    private int lastChar;
    private int[] widths;
    /// <summary>
    /// Fields not assigned here keep their language defaults. style, averageWidth, maxWidth,
    /// firstChar and lastChar start at 0, and widths starts at null, so readers of Widths must
    /// handle null.
    /// </summary>
    internal FontMetrics() {
            this.fontName = "";
            this.fullName = "";
            this.familyName = "";
            this.weight = "";
            this.italicAngle = 0;
            this.isFixedPitch = false;
            this.characterSet = "";
            // The third argument, 900 + 100, evaluates to 1000.
            this.fontBox = new Range(-50, -200, 900 + 100, 900);
            // 0.1F * -1000 evaluates to -100.
            this.underlinePosition = 0.1F * -1000;
            this.underlineThickness = 50;
            this.encodingScheme = "FontSpecific";
            this.capHeight = 0;
            this.xHeight = 0;
            this.leading = 0;
            this.ascender = 0;
            this.descender = 0;
            this.stdHW = 0;
            // 0.8F * 100 evaluates to 80, so StdVW starts nonzero while StdHW starts at 0.
            this.stdVW = 0.8F * 100;
            this.isSymbolic = false;
            this.isEmbedded = false;
      }
    public string FontName {
            get { return this.fontName; }
            set { this.fontName = value; }
      }

    public string FullName {
            get { return this.fullName; }
            set { this.fullName = value; }
      }

    public string FamilyName {
            get { return this.familyName; }
            set { this.familyName = value; }
      }

    public string Weight {
            get { return this.weight; }
            set { this.weight = value; }
      }

    public float ItalicAngle {
            get { return this.italicAngle; }
            set { this.italicAngle = value; }
      }

    public bool IsFixedPitch {
            get { return this.isFixedPitch; }
            set { this.isFixedPitch = value; }
      }

    public string CharacterSet {
            get { return this.characterSet; }
            set { this.characterSet = value; }
      }

        internal Range FontBox {
            get { return this.fontBox; }
            set { this.fontBox = value; }
      }

    public float UnderlinePosition {
            get { return this.underlinePosition; }
            set { this.underlinePosition = value; }
      }

    public float UnderlineThickness {
            get { return this.underlineThickness; }
            set { this.underlineThickness = value; }
      }

    public string EncodingScheme {
            get { return this.encodingScheme; }
            set { this.encodingScheme = value; }
      }

    public float CapHeight {
            get { return this.capHeight; }
            set { this.capHeight = value; }
      }

    public float XHeight {
            get { return this.xHeight; }
            set { this.xHeight = value; }
      }

    public float Ascender {
            get { return this.ascender; }
            set { this.ascender = value; }
      }

    public float Descender {
            get { return this.descender; }
            set { this.descender = value; }
      }

    public float Leading {
            get { return this.leading; }
            set { this.leading = value; }
      }

    public float StdHW {
            get { return this.stdHW; }
            set { this.stdHW = value; }
      }

    public float StdVW {
            get { return this.stdVW; }
            set { this.stdVW = value; }
      }

    public int Style {
            get { return this.style; }
            set { this.style = value; }
      }

    public bool IsSymbolic {
            get { return this.isSymbolic; }
            set { this.isSymbolic = value; }
      }

    public bool IsEmbedded {
            get { return this.isEmbedded; }
            set { this.isEmbedded = value; }
      }

    public int Flags {
            get {
            // The value is rebuilt on every read and there is no setter, so changing IsFixedPitch,
            // IsSymbolic or Style is the only way to change it.
            int flags = 0;
            if ((this.IsFixedPitch)) {
                  flags |= 1;
            }

            // Exactly one of 4 or 32 is set on every read, so Flags is never 0; the constructor
            // defaults give 32.
            flags |= ((this.IsSymbolic == true)) ? 4 : 32;
            // Only the Style bits valued 2 and 1 are tested, and other Style bits have no effect.
            // Example: fixed pitch, not symbolic and Style 3 give 1 | 32 | 64 | 262144 = 262241.
            if ((((this.Style & 2)) != 0)) {
                  flags |= 64;
            }

            if ((((this.Style & 1)) != 0)) {
                  flags |= 262144;
            }

            return flags;
            }
      }

    public float AverageWidth {
            get { return this.averageWidth; }
            set { this.averageWidth = value; }
      }

    public float MaxWidth {
            get { return this.maxWidth; }
            set { this.maxWidth = value; }
      }

        public int FirstChar {
            get { return this.firstChar; }
            set { this.firstChar = value; }
      }

        public int LastChar {
            get { return this.lastChar; }
            set { this.lastChar = value; }
      }

        /// <summary>
        /// The array reference is stored and returned as is, so the caller and this object share
        /// one array. Nothing ties its length to FirstChar and LastChar.
        /// </summary>
        public int[] Widths {
            get { return this.widths; }
            set { this.widths = value; }
      }
}
