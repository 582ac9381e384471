/*
 * Holds one lighting-scheme dictionary and maps its /Subtype name to and from the
 * PDF3DLightingStyle enum. Public constructors create a new dictionary set to Artwork; the
 * internal constructor adopts an existing dictionary unchanged.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Defines lighting schemes for 3D interactive assets.
    /// </summary>
    public class PDF3DLightingScheme
    {
        private PDFDictionary lightingSchemeDictionary;

        /// <summary>
        /// Create new instance for PDF3DLightingScheme class.
        /// </summary>
        public PDF3DLightingScheme()
        {
            // The dictionary has to exist before Style is assigned, because the setter writes into
            // it.
            this.lightingSchemeDictionary = new PDFDictionary();
            this.Style = PDF3DLightingStyle.Artwork;
        }

        public PDF3DLightingScheme(PDF3DLightingStyle style) : this()
        {
            this.Style = style;
        }

        /// <summary>
        /// No style is written here, so a dictionary without /Subtype reads as Artwork.
        /// </summary>
        internal PDF3DLightingScheme(PDFDictionary lightingSchemeDictionary)
        {
            this.lightingSchemeDictionary = lightingSchemeDictionary;
        }

        internal PDFDictionary LightingSchemeDictionary
        {
            get
            {
                return this.lightingSchemeDictionary;
            }
            set
            {
                this.lightingSchemeDictionary = value;
            }
        }

        /// <summary>
        /// Gets or sets lighting style.
        /// </summary>
        public PDF3DLightingStyle Style
        {
            get
            {
                string styleValue = this.lightingSchemeDictionary.GetValue("/Subtype", "/Artwork");

                // The leading slash is removed and the rest is matched to an enum name, ignoring
                // case, e.g. "/Artwork" becomes Artwork. A name with no matching member makes
                // Enum.Parse throw.
                return (PDF3DLightingStyle)Enum.Parse(typeof(PDF3DLightingStyle), styleValue.Substring(1), true);
            }
            set
            {
                this.lightingSchemeDictionary.SetValue("/Subtype", new PDFName("/" + value.ToString()));
            }
        }
    }
}
