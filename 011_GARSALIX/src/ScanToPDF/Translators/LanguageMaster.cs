using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using Vallator.Core.Localisation;

namespace ScanToPDF
{
    /// <summary>
    /// The application's localiser: strings come from ScanToPDF.Resources.Strings (English, in the
    /// program), from the language pack of the current language when there is one, and from the
    /// resource managers the plug-ins add. A licence may fix the languages that can be used.
    /// </summary>
    public class LanguageMaster : ILocaliser
    {
        private const string StringsBaseName = "ScanToPDF.Resources.Strings";
        private const string LanguagePackName = "stplp";

        private readonly List<ResourceManager> extraResourceManagers = new List<ResourceManager>();
        private ResourceManager stringResources;
        private List<ILanguage> fixedLanguages;

        public LanguageMaster(ILanguage language)
        {
            SetLanguage(language ?? ScanToPDF.Language.CurrentLanguage);
        }

        public ILanguage Language { get; private set; }

        /// <summary>
        /// Makes the language current: its pack (ScanToPDF.Resources.Strings.&lt;LCID&gt;) when it
        /// is found beside the program, otherwise the English strings of the program.
        /// </summary>
        public void SetLanguage(ILanguage language)
        {
            Language = language;
            Assembly assembly = null;
            if (language != null && !string.IsNullOrEmpty(language.ResourceSuffix))
                assembly = GetLanguageAssembly(language, LanguagePackName);
            stringResources = (assembly != null)
                ? new ResourceManager(StringsBaseName + language.ResourceSuffix, assembly)
                : new ResourceManager(StringsBaseName, typeof(LanguageMaster).Assembly);
        }

        /// <summary>
        /// The language pack assembly: &lt;packName&gt;&lt;suffix&gt;.dll in the program folder, or
        /// null when there is none.
        /// </summary>
        public Assembly GetLanguageAssembly(ILanguage language, string languagePackName)
        {
            if (language == null || string.IsNullOrEmpty(language.ResourceSuffix))
                return null;
            string path = Path.Combine(ScanToPDF.Core.ScanToPDFCore.StaticApplicationFolder, languagePackName + language.ResourceSuffix + ".dll");
            if (!File.Exists(path))
                return null;
            try
            {
                return Assembly.LoadFile(path);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Restricts the languages to the licensed ones; switches to the first of them when the
        /// current language is not among them. Returns false when the language then in use has no
        /// strings.
        /// </summary>
        public bool SetFixedLanguage(List<ILanguage> languages)
        {
            fixedLanguages = languages;
            if (languages == null || languages.Count == 0)
                return true;
            if (!languages.Exists(l => Language != null && l.LanguageID == Language.LanguageID))
                SetLanguage(languages[0]);
            try
            {
                return stringResources.GetResourceSet(CultureInfo.InvariantCulture, true, true) != null;
            }
            catch (MissingManifestResourceException)
            {
                return false;
            }
        }

        public bool SetFixedLanguage(List<Language> languages)
        {
            return SetFixedLanguage(languages == null ? null : languages.ConvertAll(l => (ILanguage)l));
        }

        public void AddExtraResourceManagers(List<ResourceManager> resourceManagers)
        {
            foreach (ResourceManager resourceManager in resourceManagers)
            {
                if (resourceManager != null && !extraResourceManagers.Contains(resourceManager))
                    extraResourceManagers.Add(resourceManager);
            }
        }

        public void LoadLanguageDependentResources(LanguageEventArgs languageEventArgs)
        {
            SetLanguage(Language);
        }

        public string ResourceString(string key)
        {
            return ResourceString(key, null);
        }

        /// <summary>
        /// The string of the key, formatted with the arguments; "\n" written in the text becomes a
        /// new line. Null when no resource holds it (as ResourceManager.GetString).
        /// </summary>
        public string ResourceString(string key, params object[] args)
        {
            string text = Lookup(stringResources, key);
            for (int i = extraResourceManagers.Count - 1; text == null && i >= 0; i--)
                text = Lookup(extraResourceManagers[i], key);
            if (text == null)
                return null;
            text = text.Replace("\\n", "\n");
            if (args != null && args.Length > 0)
                text = string.Format(text, args);
            return text;
        }

        private static string Lookup(ResourceManager resourceManager, string key)
        {
            try
            {
                return resourceManager.GetString(key, CultureInfo.InvariantCulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
