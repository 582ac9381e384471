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
        private string aga;
        private string agb;
        private string agc;
        private string agd;
        private double age;
        private bool agf;
        private string agg;
        private double[] agh;
        private double agi;
        private double agj;
        private string agk = "FontSpecific";
        private double agl;
        private double agm;
        private double agn;
        private double ago;
        private double agp;
        private double agq;
        private Dictionary<int, double> agr;
        private double ags;
        private double agt;
        private int agu;
        private int agv;

        internal Type1FontMetrics()
        {
            // Strings start empty rather than null, so Flags can test FontName and Weight
            // directly.
            aga = "";
            agb = "";
            agc = "";
            agd = "";
            age = 0;
            agf = false;
            agg = "";
            // Default box as left, bottom, right and top in 1000-unit glyph space.
            agh = new double[] { -50, -200, 1000, 900 };
            agi = -100;
            agj = 50;
            agk = "FontSpecific";
            agl = 700;
            agm = 480;
            agn = 800;
            ago = -200;
            agp = 0;
            agq = 80;

            agr = new Dictionary<int, double>();
        }

        internal string FontName
        {
            get
            {
                return aga;
            }
            set
            {
                aga = value;
            }
        }

        internal string FullName
        {
            get
            {
                return agb;
            }
            set
            {
                agb = value;
            }
        }

        internal string FamilyName
        {
            get
            {
                return agc;
            }
            set
            {
                agc = value;
            }
        }

        internal string Weight
        {
            get
            {
                return agd;
            }
            set
            {
                agd = value;
            }
        }

        internal double ItalicAngle
        {
            get
            {
                return age;
            }
            set
            {
                age = value;
            }
        }

        internal bool IsFixedPitch
        {
            get
            {
                return agf;
            }
            set
            {
                agf = value;
            }
        }

        internal string CharacterSet
        {
            get
            {
                return agg;
            }
            set
            {
                agg = value;
            }
        }

        internal double[] FontBBox
        {
            get
            {
                return agh;
            }
            set
            {
                agh = value;
            }
        }

        internal double UnderlinePosition
        {
            get
            {
                return agi;
            }
            set
            {
                agi = value;
            }
        }

        internal double UnderlineThickness
        {
            get
            {
                return agj;
            }
            set
            {
                agj = value;
            }
        }

        internal string EncodingScheme
        {
            get
            {
                return agk;
            }
            set
            {
                agk = value;
            }
        }

        internal double CapHeight
        {
            get
            {
                return agl;
            }
            set
            {
                agl = value;
            }
        }

        internal double XHeight
        {
            get
            {
                return agm;
            }
            set
            {
                agm = value;
            }
        }

        internal double Ascender
        {
            get
            {
                return agn;
            }
            set
            {
                agn = value;
            }
        }

        internal double Descender
        {
            get
            {
                return ago;
            }
            set
            {
                ago = value;
            }
        }

        internal double StdHW
        {
            get
            {
                return agp;
            }
            set
            {
                agp = value;
            }
        }

        internal double StdVW
        {
            get
            {
                return agq;
            }
            set
            {
                agq = value;
            }
        }

        /// <summary>
        /// Has no setter, so callers fill the dictionary it returns.
        /// </summary>
        internal Dictionary<int, double> CharMetrics
        {
            get
            {
                return agr;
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
                int retval = 0;
                if(this.IsFixedPitch)
                    retval |= 0x01;
                // Any other scheme, including the default FontSpecific, is treated as symbolic.
                if (this.EncodingScheme == "AdobeStandardEncoding" ||
                    this.EncodingScheme == "StandardEncoding")
                    retval |= 0x20;
                else
                    retval |= 0x04;
                if(this.ItalicAngle < 0.0)
                    retval |= 0x40;
                if(this.FontName.IndexOf("Caps") >= 0 || this.FontName.EndsWith("SC"))
                    retval |= 0x00020000;	// assume all upper case test
                // Only the exact string "Bold" sets the bit.
                if(this.Weight == "Bold")
                    retval |= 0x40000;
                return retval;
            }
        }

        internal double AverageWidth
        {
            get
            {
                return ags;
            }
            set
            {
                ags = value;
            }
        }

        internal double MaxWidth
        {
            get
            {
                return agt;
            }
            set
            {
                agt = value;
            }
        }

        /// <summary>
        /// FirstChar and LastChar stay 0 until they are set.
        /// </summary>
        internal int FirstChar
        {
            get
            {
                return agu;
            }
            set
            {
                agu = value;
            }
        }

        internal int LastChar
        {
            get
            {
                return agv;
            }
            set
            {
                agv = value;
            }
        }
    }
}
