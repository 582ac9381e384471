/*
 * Wraps a PDF developer-extension dictionary that records a base PDF version and an extension
 * level. All state lives in the wrapped dictionary; the properties read and write its
 * /ExtensionLevel and /BaseVersion entries directly. The public constructor starts from an empty
 * dictionary set to level 3 on version 1.7. The internal constructor wraps a dictionary that
 * already exists.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a description of extensions to a base version of the PDF specification.
    /// </summary>
    public class PDFVersionExtension
    {
        /// <summary>
        /// This dictionary is the only state; swapping it through Dictionary changes what every
        /// property reads and writes.
        /// </summary>
        private PDFDictionary m_extensionDictionary;
        /// <summary>
        /// Wraps an existing dictionary as it is, without adding any defaults.
        /// </summary>
        internal PDFVersionExtension(PDFDictionary extensionDictionary)
        {
            m_extensionDictionary = extensionDictionary;
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFVersionExtension"/>.
        /// </summary>
        public PDFVersionExtension()
            : this(new PDFDictionary())
        {
            // A new extension defaults to level 3 on base version 1.7.
            Level = 3;
            this.PDFVersion = PDFVersion.Version17;
        }

        internal PDFDictionary Dictionary
        {
            get
            {
                return m_extensionDictionary;
            }
            set
            {
                // Replacing the dictionary redirects later Level and PDFVersion calls to the new
                // one; nothing is copied across.
                m_extensionDictionary = value;
            }
        }

        #region Public Members
        /// <summary>
        /// Gets or sets the extension level.
        /// </summary>
        public int Level
        {
            set
            {
                // The level is written as an integer with no range check.
                m_extensionDictionary.SetInt("/ExtensionLevel", value);
            }
            get
            {
                // Reads as 0 when /ExtensionLevel is absent.
                return m_extensionDictionary.GetInt("/ExtensionLevel", 0);
            }
        }

        /// <summary>
        /// Gets or sets the base PDF version.
        /// </summary>
        public PDFVersion PDFVersion
        {
            get
            {
                // Starts as Unknown, which is returned whenever the stored name matches no case
                // below.
                PDFVersion version = PDF4NET.PDFVersion.Unknown;

                // The version is held as a PDF name, so the string read back keeps its leading
                // slash, such as "/1.7".
                string sVersion = m_extensionDictionary.GetString("/BaseVersion", "");
                switch (sVersion)
                {
                    case "/1.0":
                        version = PDF4NET.PDFVersion.Version10;
                        break;
                    case "/1.1":
                        version = PDF4NET.PDFVersion.Version11;
                        break;
                    case "/1.2":
                        version = PDF4NET.PDFVersion.Version12;
                        break;
                    case "/1.3":
                        version = PDF4NET.PDFVersion.Version13;
                        break;
                    case "/1.4":
                        version = PDF4NET.PDFVersion.Version14;
                        break;
                    case "/1.5":
                        version = PDF4NET.PDFVersion.Version15;
                        break;
                    case "/1.6":
                        version = PDF4NET.PDFVersion.Version16;
                        break;
                    case "/1.7":
                        version = PDF4NET.PDFVersion.Version17;
                        break;
                    // A missing entry reads as an empty string and, like any unlisted value such
                    // as "/2.0", ends up as Unknown.
                    default:
                        break;
                }
                return version;
            }
            set
            {
                // Unknown is rejected so that the getter only ever returns Unknown for a missing
                // or unrecognised entry.
                if (value == PDF4NET.PDFVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PDFVersion", "PDFVersion cannot be set to unknown.");
                }
                // An enum value not listed in the switch below falls back to "/1.4".
                string versionString = "/1.4";
                switch (value)
                {
                    case PDF4NET.PDFVersion.Version10:
                        versionString = "/1.0";
                        break;
                    case PDF4NET.PDFVersion.Version11:
                        versionString = "/1.1";
                        break;
                    case PDF4NET.PDFVersion.Version12:
                        versionString = "/1.2";
                        break;
                    case PDF4NET.PDFVersion.Version13:
                        versionString = "/1.3";
                        break;
                    case PDF4NET.PDFVersion.Version14:
                        versionString = "/1.4";
                        break;
                    case PDF4NET.PDFVersion.Version15:
                        versionString = "/1.5";
                        break;
                    case PDF4NET.PDFVersion.Version16:
                        versionString = "/1.6";
                        break;
                    case PDF4NET.PDFVersion.Version17:
                        versionString = "/1.7";
                        break;
                    default:
                        break;
                }
                // The chosen string is written as a name, for example Version15 becomes /1.5,
                // replacing any earlier /BaseVersion.
                m_extensionDictionary.SetName("/BaseVersion", versionString);
            }
        }
        #endregion
    }
}
