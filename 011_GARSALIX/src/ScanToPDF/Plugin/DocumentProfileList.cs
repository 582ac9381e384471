/*
 * Holds the document profiles read from a settings folder, together with a keyed set of selector
 * objects that display them. Load rebuilds the profile list from the folder's XML files.
 * RefreshAttachedFramesListOfValues pushes the current list into every attached selector, and
 * SetFramesToSpecificValue makes them select one profile. The refresh calls read whatever List
 * holds when they run, so they reflect a Load only if run after it. Selectors are added and
 * removed by key through AttachFrame and DetachFrame.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ScanToPDF.Plugin
{
    public class DocumentProfileList
    {
        /// <summary>
        /// Each caller-chosen key maps to exactly one selector.
        /// </summary>
        Dictionary<string, IDocumentProfileSelector> listOfSelectors;
        public List<DocumentProfile> List;
        /// <summary>
        /// Passed unchanged to each selector's LoadValues for ordering the profiles.
        /// </summary>
        public IComparer<DocumentProfile> Comparer { get; set; }

        public int MaxProfiles { get; private set; }
        public string SettingsFolder { get; private set; }

        public bool IsSelectorAvailable {get; set; }


        internal DocumentProfileList()
        {
            listOfSelectors = new Dictionary<string, IDocumentProfileSelector>();
            List = new List<DocumentProfile>();
        }

        internal void Load(string documentProfileSettingsFolder)
        {
            SettingsFolder = documentProfileSettingsFolder;

            // Clearing first makes a reload replace the profiles rather than append to them.
            List.Clear();

            var filePaths = GetXmlSettingsFilePaths(documentProfileSettingsFolder);
            if (filePaths.Length != 0)
            {
                foreach (string filePath in filePaths)
                {
                    var profile = new DocumentProfile(filePath);
                    // A profile marked as default is skipped unless it came from the only file
                    // found; three files with one default yield two profiles.
                    if (!profile.IsDefault || filePaths.Length == 1)
                    {
                        List.Add(profile);
                    }
                }
            }
        }

        string[] GetXmlSettingsFilePaths(string documentProfileSettingsFolder)
        {
            string[] xmlFilePaths = null;
            if (Directory.Exists(documentProfileSettingsFolder))
            {
                xmlFilePaths = Directory.GetFiles(documentProfileSettingsFolder, "*.xml");
            }
            // A missing folder, or one with no XML files, falls back to the bare name
            // "Default.xml", which resolves against the working directory, so Load always
            // constructs at least one profile.
            if (xmlFilePaths == null || xmlFilePaths.Length == 0)
                xmlFilePaths =
                    new string[] { "Default.xml" };
            return xmlFilePaths;
        }

        public IDocumentProfileSelector GetFrame(string key)
        {
            IDocumentProfileSelector frame = null;
            if (listOfSelectors.ContainsKey(key))
                frame = listOfSelectors[key];
            return frame;
        }

        /// <summary>
        /// Returns false and keeps the existing selector when the key is already in use.
        /// </summary>
        public bool AttachFrame(string key, IDocumentProfileSelector frame)
        {
            if (!listOfSelectors.ContainsKey(key))
            {
                listOfSelectors.Add(key, frame);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the removed selector, or null if the key was not attached.
        /// </summary>
        public IDocumentProfileSelector DetachFrame(string key)
        {
            IDocumentProfileSelector frame = null;
            if (listOfSelectors.ContainsKey(key))
            {
                frame = listOfSelectors[key];
                listOfSelectors.Remove(key);
            }
            return frame;
        }
        /// <summary>
        /// Return list of DocumentProfile names.
        /// </summary>
        public List<string> Names
        {
            get
            {
                List<string> list = new List<string>();
                foreach (DocumentProfile profile in List)
                    list.Add(profile.Name);
                return list;
            }
        }

        /// <summary>
        /// Return the list of DocumentProfile names, separated by a passed-in seperator.
        /// </summary>
        public string NamesSeparatedBy(string separator)
        {
            List<string> list = new List<string>();
            foreach (DocumentProfile profile in List)
                list.Add(profile.Name);
            // The result comes from Names; with no profiles the empty string is returned instead
            // of a join.
            List<string> names = Names;
            if (names.Count > 0)
                return string.Join(separator, names.ToArray());
            return string.Empty;
        }

        public DocumentProfile GetProfileFromName(string profileName)
        {
            foreach (DocumentProfile profile in List)
            {
                // Case-insensitive comparison; when names differ only in case, the first in list
                // order wins.
                if (string.Compare(profile.Name, profileName, true) == 0)
                    return profile;
            }
            return null;
        }


        /// <summary>
        /// Built from SettingsFolder, which only Load sets, and without checking that the file
        /// exists.
        /// </summary>
        public string GetProfilePathFromName(string profileName)
        {
            return Path.Combine(SettingsFolder, string.Format("{0}.xml", profileName));
        }


        public void RefreshAttachedFramesListOfValues()
        {
            foreach (IDocumentProfileSelector item in listOfSelectors.Values)
                RefreshAttachedFrameListOfValues(item);
        }

        public void RefreshAttachedFrameListOfValues(IDocumentProfileSelector iDocumentProfileSelector)
        {
            // "Name" is handed to the selector as the member to show for each profile.
            iDocumentProfileSelector.LoadValues(List, "Name", Comparer);
        }

        public void SetFramesToSpecificValue(string profileName)
        {
            // An unknown name is ignored, leaving every selector unchanged.
            DocumentProfile profile = GetProfileFromName(profileName);
            if (profile != null)
                SetFramesToSpecificValue(profile);
        }

        public void SetFramesToSpecificValue(DocumentProfile profile)
        {
            SetFramesToSpecificValue(profile, null);
        }

        public void SetFramesToSpecificValue(DocumentProfile profile, IDocumentProfileSelector except)
        {
            foreach (IDocumentProfileSelector item in listOfSelectors.Values)
            {
                // The excepted selector is skipped by reference; passing null updates every
                // attached selector.
                if (except == null || item != except)
                    item.SetSelectedValue(profile);
            }
        }
    }
}
