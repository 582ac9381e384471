using System;
using System.Globalization;
using Vallator.Core.Localisation;

namespace ScanToPDF
{
    /// <summary>
    /// Language helpers, extends the .NET's <see cref="CultureInfo"/> class and implements <see cref="ILanguage"/>.
    /// </summary>
    public class Language : CultureInfo, ILanguage
    {
        #region Constructors

        ///<overloads>The default constructor for the Language class.</overloads>
        ///<summary>Creates a new instance of <see cref="Language"/></summary>
        ///<param name="languageName">Language name in Language-Culture format.<example>For example, "en-US" for English (United States).</example></param>
        ///<exception cref="CultureNotFoundException">languageName is invalid.</exception>
        public Language(string languageName) : base(languageName) { }
        ///<summary>Creates a new instance of <see cref="Language"/></summary>
        ///<param name="LCID">An LCID referring to a Language-Culture pair.-or-4096 to create a culture-insensitive CultureInfo.</param>
        ///<exception cref="CultureNotFoundException">locale is invalid.</exception>
        public Language(int LCID) : base(LCID) { }
        ///<summary>Creates a new instance of <see cref="Language"/></summary>
        ///<param name="ci">The language already constructed.</param>
        ///<exception cref="CultureNotFoundException">locale is invalid.</exception>
        public Language(CultureInfo ci) : base(ci.LCID) { }

        #endregion

        #region ILanguage 
        /// <summary>
        /// Specify if it is a custom language.
        /// </summary>
        public bool IsCustomLanguage
        {
            // 0x7F is the invariant culture's LCID, so this is true exactly for the invariant
            // language.
            get { return this.LCID == 0x7F; }
        }
        /// <summary>
        /// Gets the display name and English name - for example, "French (France) - Français (France)".
        /// <remarks>
        /// Override from <see cref="CultureInfo"/><example>French (France) = NativeName + " - " + EnglishName</example>.
        /// </remarks>
        /// </summary>
        /// <value>The display name and English name.</value>
        public string NativeDisplayName
        {
            get
            {
                const string nativeDisplayNameFormat = "{0} - {1}";

                // Indexing [0] throws if the native name is empty.
                string nativeName = this.NeutralNativeName;
                // The name always starts with a lowercase letter although the first letter is capitalized 
                // when it is displayed in the operating system's installation language. 
                // Because we can't tell which part is the language name and which part is the country/region name, 
                // we capitalize all the name(s) we get.                    
                if (char.IsLower(nativeName[0]))
                {
                    nativeName = char.ToUpper(nativeName[0]) + nativeName.Substring(1);
                }
                return string.Format(nativeDisplayNameFormat, nativeName, this.EnglishName);
            }
        }
        /// <summary>
        /// Gets the <see cref="CultureInfo.NativeName"/> removing country name.
        /// </summary>
        /// <example>If NativeName is French (France) result is (French).</example>
        private string NeutralNativeName
        {
            get
            {
                var nativeName = this.NativeName;
                if (!this.IsNeutralCulture)
                {
                    // Remove the part in parenthesis
                    nativeName = nativeName.Split('(')[0].TrimEnd(' ');
                }
                return nativeName;
            }
        }

        /// <summary>
        /// Specify the language resource suffix.
        /// </summary>
        /// <value>Language resource suffix.</value>
        public string ResourceSuffix
        {
            get
            {
                // Embedded and custom languages use the base resources and get no suffix; any
                // other language gets "." followed by its decimal LCID.
                if (this.IsEmbeddedLanguage || this.IsCustomLanguage)
                    return string.Empty;
                return "." + this.LCID.ToString();
            }
        }
        /// <summary>
        /// Return <see langword="true" /> if current language is the demo default.
        /// </summary>
        /// <example>Demo default language is <see cref="InvariantCulture"/>.</example>
        /// <returns><see langword="true" /> if current language is the demo default</returns>
        public bool IsDefaultLanguage
        {
            get { return this.IsEmbeddedLanguage; }
        }
        /// <summary>
        /// Gets a value indicating whether current culture is one of the embedded.
        /// <remarks>
        /// <see cref="InvariantCulture"/> is embedded language.
        /// <see cref="CultureInfo"/> for Great Britain and French are no specific language. 
        /// </remarks>
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if current culture is one of the embedded; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsEmbeddedLanguage
        {
            get
            {
                // Embedded means invariant or one of the three IDs listed; the invariant check
                // builds a new Language on every call.
                return this.LanguageID == DefaultLanguage.LanguageID ||
                       this.LanguageID == 0x9 || this.LanguageID == 0x809 || this.LanguageID == 0x409;
            }
        }

        public int LanguageID {
            get { return this.LCID; } 
        }
        #endregion

        #region Static Properties
        /// <summary>
        /// Gets the <see cref="ILanguage">Language</see> representing the default language.   
        /// For example, the embedded language is used as default language.
        /// </summary>
        /// <value><see cref="ILanguage">Language</see> representing the default language.</value>
        public static ILanguage DefaultLanguage
        {
            get { return new Language(CultureInfo.InvariantCulture); }
        }
        /// <summary>
        /// Gets the <see cref="ILanguage">Language</see> representing the current language.
        /// </summary>
        /// <value><see cref="ILanguage">Language</see> representing the current language.</value>
        public static ILanguage CurrentLanguage
        {
            get { return new Language(CultureInfo.CurrentUICulture); }
        }
        #endregion

        internal static ILanguage GetLanguageFromXMLID(string languageXMLID)
        {
            ILanguage language = null; ;
            // Numeric IDs are taken as LCIDs. Values outside short range, zero or negative, and
            // unknown cultures all fall back to the current UI language.
            if (IsACustomLanguageId(languageXMLID)) // Language is the LCID of a custom language
            {
                short LCID = 0;
                try { LCID = Convert.ToInt16(languageXMLID); }
                catch { }

                if (LCID > 0)
                {
                    try { language = new Language((int)LCID); }
                    catch { language = CurrentLanguage; }
                }
                else
                {
                    language = CurrentLanguage;
                }
            }
            else
            {
                // Non-numeric IDs are read as culture names; an invalid name also falls back to
                // the current UI language.
                try { language = new Language(languageXMLID); }
                catch { language = CurrentLanguage; }
            }
            return language;
        }

        private static bool IsACustomLanguageId(string id)
        {
            return IsNumeric(id);
        }

        private static bool IsNumeric(object value)
        {
            int n = 0;
            try
            {
                // A null value throws in ToString and is reported as not numeric.
                return int.TryParse(value.ToString(), out n);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
