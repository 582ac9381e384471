/*
 * Holds the metrics of one font, such as its names, bounding box, vertical measures and
 * per-character widths, starting from fixed defaults that the setters replace. Flags derives PDF
 * font descriptor flag bits from the fixed-pitch setting, encoding scheme, italic angle, name and
 * weight. GetGlyphWidth looks widths up in the CharMetrics list and falls back to MissingWidth.
 */
using System.Collections;

internal class FontMetrics {
    private string fontName;

    private string fullName;

    private string familyName;

    private string weight;

    private float italicAngle;

    private bool isFixedPitch;

    private string characterSet;

    private BoundingBox fontBBox;

    private float underlinePosition;

    private float underlineThickness;

    private string encodingScheme = "FontSpecific";

    private float capHeight;

    private float xHeight;

    private float ascender;

    private float descender;

    private float stdHW;

    private float stdVW;

    private ArrayList charMetrics;

    private float missingWidth;

    private float averageWidth;

    private int firstChar;

    private int lastChar;

    /// <summary>
    /// Until setters run, these are the values the properties and Flags report. missingWidth,
    /// averageWidth, firstChar and lastChar keep their zero defaults, so GetGlyphWidth returns 0
    /// for unknown codes unless MissingWidth is set.
    /// </summary>
    internal FontMetrics() {
        fontName = "";
        fullName = "";
        familyName = "";
        weight = "";
        italicAngle = 0f;
        isFixedPitch = false;
        characterSet = "";
        fontBBox = new BoundingBox(-50f, -200f, 1000f, 900f);
        underlinePosition = -100f;
        underlineThickness = 50f;
        encodingScheme = "FontSpecific";
        capHeight = 700f;
        xHeight = 480f;
        ascender = 800f;
        descender = -200f;
        stdHW = 0f;
        stdVW = 80f;
        // The capacity of 256 only presizes the list; it starts empty.
        charMetrics = new ArrayList(256);
    }

    public string FontName {
        get {
            return fontName;
        }
        set {
            fontName = value;
        }
    }

    public string FullName {
        get {
            return fullName;
        }
        set {
            fullName = value;
        }
    }

    public string FamilyName {
        get {
            return familyName;
        }
        set {
            familyName = value;
        }
    }

    public string Weight {
        get {
            return weight;
        }
        set {
            weight = value;
        }
    }

    public float ItalicAngle {
        get {
            return italicAngle;
        }
        set {
            italicAngle = value;
        }
    }

    public bool IsFixedPitch {
        get {
            return isFixedPitch;
        }
        set {
            isFixedPitch = value;
        }
    }

    public string CharacterSet {
        get {
            return characterSet;
        }
        set {
            characterSet = value;
        }
    }

    public BoundingBox FontBBox {
        get {
            return fontBBox;
        }
        set {
            fontBBox = value;
        }
    }

    public float UnderlinePosition {
        get {
            return underlinePosition;
        }
        set {
            underlinePosition = value;
        }
    }

    public float UnderlineThickness {
        get {
            return underlineThickness;
        }
        set {
            underlineThickness = value;
        }
    }

    public string EncodingScheme {
        get {
            return encodingScheme;
        }
        set {
            encodingScheme = value;
        }
    }

    public float CapHeight {
        get {
            return capHeight;
        }
        set {
            capHeight = value;
        }
    }

    public float XHeight {
        get {
            return xHeight;
        }
        set {
            xHeight = value;
        }
    }

    public float Ascender {
        get {
            return ascender;
        }
        set {
            ascender = value;
        }
    }

    public float Descender {
        get {
            return descender;
        }
        set {
            descender = value;
        }
    }

    public float StdHW {
        get {
            return stdHW;
        }
        set {
            stdHW = value;
        }
    }

    public float StdVW {
        get {
            return stdVW;
        }
        set {
            stdVW = value;
        }
    }

    /// <summary>
    /// Returns the live list: callers add CharMetric items to it directly, and any other item type
    /// breaks the cast in GetGlyphWidth.
    /// </summary>
    public ArrayList CharMetrics {
        get {
            return charMetrics;
        }
    }

    /// <summary>
    /// Bits follow the PDF descriptor flags: 1 fixed pitch, 4 symbolic, 32 nonsymbolic, 64 italic,
    /// 131072 small caps, 262144 force bold. Example: a fixed-pitch font with StandardEncoding,
    /// italic angle -12 and weight Bold gives 1 | 32 | 64 | 262144 = 262241.
    /// </summary>
    public int Flags {
        get {
            int flags = 0;
            if (IsFixedPitch) {
                flags |= 1;
            }
            // Exactly one of 32 or 4 is set. Any encoding other than these two names, including
            // the default FontSpecific, counts as symbolic.
            if (EncodingScheme == "AdobeStandardEncoding" || EncodingScheme == "StandardEncoding") {
                flags |= 32;
            }
            else {
                flags |= 4;
            }
            if (ItalicAngle < 0f) {
                flags |= 64;
            }
            // Case-sensitive test: a FontName containing Caps anywhere or ending in SC sets the
            // small-caps bit.
            if (FontName.IndexOf("Caps") >= 0 || FontName.EndsWith("SC")) {
                flags |= 131072;
            }
            // Only the exact string Bold sets the bit, so Semibold or bold do not.
            if (Weight == "Bold") {
                flags |= 262144;
            }
            return flags;
        }
    }

    public float MissingWidth {
        get {
            return missingWidth;
        }
        set {
            missingWidth = value;
        }
    }

    public float AverageWidth {
        get {
            return averageWidth;
        }
        set {
            averageWidth = value;
        }
    }

    public int FirstChar {
        get {
            return firstChar;
        }
        set {
            firstChar = value;
        }
    }

    public int LastChar {
        get {
            return lastChar;
        }
        set {
            lastChar = value;
        }
    }

    /// <summary>
    /// Scans the list in order and returns the Scale of the first entry with a matching code, so
    /// among duplicates the earliest added wins; codes with no entry get MissingWidth.
    /// </summary>
    public float GetGlyphWidth(int charCode) {
        for (int i = 0; i < CharMetrics.Count; i++) {
            CharMetric metric = (CharMetric)CharMetrics[i];
            if (metric.CharCode == charCode) {
                return metric.Scale;
            }
        }
        return missingWidth;
    }
}
