/*
 * Holds the metrics of one Type 1 font as plain settable values, which the constructor seeds with
 * generic defaults. Callers assign each property and fill the per-character table through
 * CharMetrics. Nothing here validates a value or recomputes one when another changes. The only
 * derived member is Flags, which is rebuilt on every read from IsFixedPitch, EncodingScheme,
 * ItalicAngle, FontName and Weight, so it reflects whatever those hold at that moment. No call
 * order is required, but Flags read before the name and weight are set sees the empty defaults.
 */
using System;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Metrics of a Type 1 font. The constructor values remain in effect for any field that is
    /// never set.
    /// </summary>
    internal class Type1FontMetrics
    {
        private string fontName;
        private string fullName;
        private string familyName;
        private string weight;
        private double italicAngle;
        private bool isFixedPitch;
        private string characterSet;
        /// <summary>
        /// Four numbers in the order left, bottom, right, top; the getter returns this array
        /// itself, so a caller that changes its elements changes this object.
        /// </summary>
        private double[] fontBBox;
        private double underlinePosition;
        private double underlineThickness;
        private string encodingScheme = "FontSpecific";
        private double capHeight;
        private double xHeight;
        private double ascender;
        private double descender;
        private double stdHW;
        private double stdVW;
        /// <summary>
        /// Created once in the constructor and never reassigned, so every reader of CharMetrics
        /// shares the same dictionary.
        /// </summary>
        private Dictionary<int, double> charMetrics;
        /// <summary>
        /// Unlike most fields, these two get no value in the constructor and read 0 until a caller
        /// assigns them; nothing here derives them from charMetrics.
        /// </summary>
        private double averageWidth;
        private double maxWidth;
        private int firstChar;
        private int lastChar;

        internal Type1FontMetrics()
        {
            // Strings start empty rather than null, so Flags can test FontName and Weight
            // directly.
            fontName = "";
            fullName = "";
            familyName = "";
            weight = "";
            italicAngle = 0;
            isFixedPitch = false;
            characterSet = "";
            // Default box as left, bottom, right and top in 1000-unit glyph space.
            fontBBox = new double[] { -50, -200, 1000, 900 };
            // The negative position places the underline below the baseline, and the thickness is
            // measured in the same 1000-unit space as the box.
            underlinePosition = -100;
            underlineThickness = 50;
            encodingScheme = "FontSpecific";
            // These defaults keep descender < 0 < xHeight < capHeight < ascender (-200 < 0 < 480 <
            // 700 < 800), and all of them lie within the default box's bottom of -200 and top of
            // 900.
            capHeight = 700;
            xHeight = 480;
            ascender = 800;
            descender = -200;
            stdHW = 0;
            stdVW = 80;

            charMetrics = new Dictionary<int, double>();
        }

        internal string FontName
        {
            get
            {
                return fontName;
            }
            set
            {
                fontName = value;
            }
        }

        internal string FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                fullName = value;
            }
        }

        internal string FamilyName
        {
            get
            {
                return familyName;
            }
            set
            {
                familyName = value;
            }
        }

        internal string Weight
        {
            get
            {
                return weight;
            }
            set
            {
                weight = value;
            }
        }

        internal double ItalicAngle
        {
            get
            {
                return italicAngle;
            }
            set
            {
                italicAngle = value;
            }
        }

        internal bool IsFixedPitch
        {
            get
            {
                return isFixedPitch;
            }
            set
            {
                isFixedPitch = value;
            }
        }

        internal string CharacterSet
        {
            get
            {
                return characterSet;
            }
            set
            {
                characterSet = value;
            }
        }

        internal double[] FontBBox
        {
            get
            {
                return fontBBox;
            }
            set
            {
                // Stores the given array as is, with no check on its length or contents.
                fontBBox = value;
            }
        }

        internal double UnderlinePosition
        {
            get
            {
                return underlinePosition;
            }
            set
            {
                underlinePosition = value;
            }
        }

        internal double UnderlineThickness
        {
            get
            {
                return underlineThickness;
            }
            set
            {
                underlineThickness = value;
            }
        }

        internal string EncodingScheme
        {
            get
            {
                return encodingScheme;
            }
            set
            {
                encodingScheme = value;
            }
        }

        internal double CapHeight
        {
            get
            {
                return capHeight;
            }
            set
            {
                capHeight = value;
            }
        }

        internal double XHeight
        {
            get
            {
                return xHeight;
            }
            set
            {
                xHeight = value;
            }
        }

        internal double Ascender
        {
            get
            {
                return ascender;
            }
            set
            {
                ascender = value;
            }
        }

        internal double Descender
        {
            get
            {
                return descender;
            }
            set
            {
                descender = value;
            }
        }

        internal double StdHW
        {
            get
            {
                return stdHW;
            }
            set
            {
                stdHW = value;
            }
        }

        internal double StdVW
        {
            get
            {
                return stdVW;
            }
            set
            {
                stdVW = value;
            }
        }

        /// <summary>
        /// Has no setter, so callers fill the dictionary it returns.
        /// </summary>
        internal Dictionary<int, double> CharMetrics
        {
            get
            {
                return charMetrics;
            }
        }

        /// <summary>
        /// Flags
        /// </summary>
        internal int Flags
        {
            // Builds the PDF font descriptor flag bits: 0x01 fixed pitch, 0x20 nonsymbolic for
            // standard encodings, otherwise 0x04 symbolic, 0x40 italic for a negative angle,
            // 0x20000 small caps and 0x40000 force bold. For example, a bold italic font with
            // StandardEncoding gives 0x20 | 0x40 | 0x40000 = 0x40060.
            get
            {
                // Each test below ORs in a separate bit, so reordering the tests does not change
                // the result.
                int retval = 0;
                if(this.IsFixedPitch)
                    retval |= 0x01;
                // Any other scheme, including the default FontSpecific, is treated as symbolic.
                if (this.EncodingScheme == "AdobeStandardEncoding" ||
                    this.EncodingScheme == "StandardEncoding")
                    retval |= 0x20;
                else
                    retval |= 0x04;
                // A forward-slanted italic has a negative angle, so a zero or positive angle
                // leaves bit 0x40 clear.
                if(this.ItalicAngle < 0.0)
                    retval |= 0x40;
                // The match is case-sensitive: Caps may appear anywhere in the name, or SC must be
                // its last two characters, so NameCaps and NameSC set the bit while NameSc does
                // not. FontName must be non-null here, because IndexOf is called on it directly.
                if(this.FontName.IndexOf("Caps") >= 0 || this.FontName.EndsWith("SC"))
                    retval |= 0x00020000;	// assume all upper case test
                // Only the exact string "Bold" sets the bit.
                if(this.Weight == "Bold")
                    retval |= 0x40000;
                // With every constructor default except IsFixedPitch set to true, the result is
                // 0x01 | 0x04 = 0x05, since FontSpecific counts as symbolic and the angle, name
                // and weight add nothing.
                return retval;
            }
        }

        internal double AverageWidth
        {
            get
            {
                return averageWidth;
            }
            set
            {
                averageWidth = value;
            }
        }

        internal double MaxWidth
        {
            get
            {
                return maxWidth;
            }
            set
            {
                maxWidth = value;
            }
        }

        /// <summary>
        /// FirstChar and LastChar stay 0 until they are set.
        /// </summary>
        internal int FirstChar
        {
            get
            {
                return firstChar;
            }
            set
            {
                firstChar = value;
            }
        }

        internal int LastChar
        {
            get
            {
                return lastChar;
            }
            set
            {
                lastChar = value;
            }
        }
    }
}
