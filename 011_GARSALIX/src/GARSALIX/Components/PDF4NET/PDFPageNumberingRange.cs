/*
 * Wraps one page-label range: the start number, prefix, suffix and numbering style live in a
 * dictionary under /St, /P, /Suffix and /S. The starting page index lives in a field because in
 * the /Nums array it sits next to the dictionary, not inside it. The numbering range collection
 * writes that index and the dictionary into /Nums as a pair when a range is inserted or set. The
 * public constructor fills in defaults, while the internal one adopts a parsed dictionary without
 * changing it.
 */
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a range in the numbering range collection of document. 
    /// </summary>
    public sealed class PDFPageNumberingRange
    {
        /// <summary>
        /// Property writes go to this dictionary, which the collection places in the /Nums array.
        /// </summary>
        private PDFDictionary mNumberingRangeDictionary;
        /// <summary>
        /// Written to /Nums only when the collection inserts or sets this range, so changing it
        /// afterwards does not update an array entry that is already stored.
        /// </summary>
        private int mStartPageIndex;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFPageNumberingRange()
        {
            mNumberingRangeDictionary = new PDFDictionary();
            // The defaults give plain arabic numbers starting at 1 with no prefix or suffix; the
            // property setters write /St, /P, /Suffix and /S into the new dictionary.
            StartPageIndex = 0;
            StartPageNumber = 1;
            PageNumberPrefix = "";
            PageNumberSuffix = "";
            NumberingStyle = PDFNumberingStyle.Arabic;
        }

        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFPageNumberingRange(PDFDictionary numberingRangeDictionary)
        {
            // StartPageIndex is not set here; the collection assigns it from the number that
            // precedes this dictionary in /Nums.
            mNumberingRangeDictionary = numberingRangeDictionary;
        }

        /// <summary>
        /// Gets or sets the numbering range dictionary.
        /// </summary>
        internal PDFDictionary NumberingRangeDictionary
        {
            get
            {
                return this.mNumberingRangeDictionary;
            }
            set
            {
                this.mNumberingRangeDictionary = value;
            }
        }
        /// <summary>
        /// Gets or sets the StartPageIndex of range.
        /// </summary>
        public int StartPageIndex
        {
            get
            {
                return mStartPageIndex;
            }
            set
            {
                mStartPageIndex = value;
            }
        }
        /// <summary>
        /// Gets or sets the StartPageNumber of range.
        /// </summary>
        public int StartPageNumber
        {
            get
            {
                // A missing /St reads as 1, which matches the constructor's default.
                return mNumberingRangeDictionary.GetInt("/St", 1);
            }
            set
            {
                mNumberingRangeDictionary.SetInt("/St", value);
            }
        }
        /// <summary>
        /// Gets or sets the PageNumberPrefix of range.
        /// </summary>
        public string PageNumberPrefix
        {
            get
            {
                return mNumberingRangeDictionary.GetString("/P", "");
            }
            set
            {
                mNumberingRangeDictionary.SetString("/P", value);
            }
        }
        /// <summary>
        /// Gets or sets the PageNumberSuffix of range.
        /// </summary>
        public string PageNumberSuffix
        {
            get
            {
                return mNumberingRangeDictionary.GetString("/Suffix", "");
            }
            set
            {
                mNumberingRangeDictionary.SetString("/Suffix", value);
            }
        }
        /// <summary>
        /// Gets or sets the numbering style of range.
        /// </summary>
        public PDFNumberingStyle NumberingStyle
        {
            get
            {
                // Reads as None when /S is missing or holds a name not matched below.
                PDFNumberingStyle style = PDFNumberingStyle.None;
                string numberingStyleString = mNumberingRangeDictionary.GetString("/S", "");
                switch (numberingStyleString)
                {
                    // Letter case selects the variant: /R and /A are upper case, /r and /a are
                    // lower case.
                    case "/D":
                        style = PDFNumberingStyle.Arabic;
                        break;
                    case "/R":
                        style = PDFNumberingStyle.UpperCaseRoman;
                        break;
                    case "/r":
                        style = PDFNumberingStyle.LowerCaseRoman;
                        break;
                    case "/A":
                        style = PDFNumberingStyle.UpperCaseLetter;
                        break;
                    case "/a":
                        style = PDFNumberingStyle.LowerCaseLetter;
                        break;
                }
                return style;
            }
            set
            {
                // Each style maps to the name the getter recognises, so setting LowerCaseRoman
                // writes /r and reads back as LowerCaseRoman.
                string numberingStyleString = "";
                switch (value)
                {
                    case PDFNumberingStyle.Arabic:
                        numberingStyleString = "/D";
                        break;
                    case PDFNumberingStyle.UpperCaseRoman:
                        numberingStyleString = "/R";
                        break;
                    case PDFNumberingStyle.LowerCaseRoman:
                        numberingStyleString = "/r";
                        break;
                    case PDFNumberingStyle.UpperCaseLetter:
                        numberingStyleString = "/A";
                        break;
                    case PDFNumberingStyle.LowerCaseLetter:
                        numberingStyleString = "/a";
                        break;
                    case PDFNumberingStyle.None:
                    default:
                        numberingStyleString = "";
                        break;
                }
                mNumberingRangeDictionary.SetName("/S", numberingStyleString);
            }
        }
    }
}
