/*
 * Holds process-wide state and helpers for the scanning core. Init stores the host instance, reads
 * the "foreground" and "delaythumb" command-line flags, creates AppSettings and loads it from
 * AppConfig.xml beside the executable when that file exists. The path properties build the
 * settings, preferences, licence and plugin locations from the executable folder or from the
 * common and per-user application data folders named by ResourceMaster.ProductNameAndVersion.
 * Several of them cache their result in a static field on first read. Until Init runs, AppSettings
 * returns null, and SaveSettings then skips the app settings write because the resulting exception
 * is swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Win32API;
using System.Xml;
using System.Collections.Generic;

namespace ScanToPDF.Core
{
    public static class ScanToPDFStaticCore
    {
        private const string AppConfigXMLFile = "AppConfig.xml";
        private const string OptionsConfigXMLFile = "OptionsConfig.xml";
        /// <summary>
        /// Init sets this to the inverse of the "foreground" argument; it stays true until Init
        /// runs.
        /// </summary>
        internal static bool backgroundDibs = true;
        internal static bool delayThumbnail = false;

        //the object under which the core uses for access to stuff external to the core, 
        //for example it uses the object to write trace or raise events
        private static ScanToPDF.Plugin.IScanToPDF scanToPDFInternalInstance = null;

        /// <summary>
        /// The instance must be non-null because its TraceSwitch is read at once; it reaches
        /// AppSettings cast with "as", so an IScanToPDF that is not a ScanToPDFCore arrives there
        /// as null.
        /// </summary>
        internal static void Init(ScanToPDF.Plugin.IScanToPDF scanToPDFInstance)
        {
            scanToPDFInternalInstance = scanToPDFInstance;

            if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInternalInstance.WriteLine("appSettings=new AppSettings();");
            }

            // A null argument value converts to false, so a missing "foreground" flag leaves
            // background DIB work on, and a missing "delaythumb" flag leaves thumbnails undelayed.
            backgroundDibs = !Convert.ToBoolean(MainFrame.StaticCommandLineArguments["foreground"]);
            delayThumbnail = Convert.ToBoolean(MainFrame.StaticCommandLineArguments["delaythumb"]);

            appSettings = new AppSettings(scanToPDFInternalInstance as ScanToPDFCore);

            if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
            {
                scanToPDFInternalInstance.WriteLine("LoadSettings();");
            }

            // Reading the property also caches the path for every later caller.
            string strSettingsFile = AppSettingsFilePath;
            if (scanToPDFInternalInstance.TraceSwitch.TraceInfo)
            {
                scanToPDFInternalInstance.WriteLine("AppSettingsFilePath=" + strSettingsFile);
            }
            if (File.Exists(strSettingsFile))
            {
                if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
                {
                    scanToPDFInternalInstance.WriteLine("after File.Exists" + strSettingsFile);
                }
                if (appSettings == null)
                {
                    appSettings = new AppSettings(scanToPDFInternalInstance as ScanToPDFCore);
                }
                // A load failure is only traced at error level and is not rethrown, so startup
                // continues with the AppSettings instance as it stands after the failed load.
                try
                {
                    appSettings.LoadFromXMLFile(strSettingsFile);
                }
                catch (System.Exception anEx)
                {
                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                    {
                        scanToPDFInternalInstance.WriteLine("An unhandled exception has been thrown by trying to load file " + strSettingsFile + "\n" + anEx.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the app settings to AppConfig.xml, ignoring any failure, then writes
        /// userPreferences to the per-user OptionsConfig.xml, creating its folder first when the
        /// file is missing.
        /// </summary>
        public static void SaveSettings(CoreSettings userPreferences)
        {
            try
            {
                AppSettings.SaveToXMLFile(AppSettingsFilePath);
            }
            catch
            {
            }
            FileInfo fileInfo = new FileInfo(UserPreferencesFilePath);
            if (!fileInfo.Exists)
            {
                try
                {
                    Directory.CreateDirectory(fileInfo.DirectoryName);
                }
                catch
                {
                }
            }
            // Re-checking the folder turns a failed CreateDirectory into a silent skip; exceptions
            // thrown by userPreferences.SaveToXMLFile itself are not caught and reach the caller.
            if (Directory.Exists(fileInfo.DirectoryName))
            {
                userPreferences.SaveToXMLFile(UserPreferencesFilePath);
            }
        }

        /// <summary>
        /// Hands the string to Process.Start and swallows any exception, so the caller gets no sign
        /// of whether anything opened.
        /// </summary>
        internal static void VisitLink(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The dialog starts at the text box's current path, and the text box changes only when the
        /// user confirms with OK.
        /// </summary>
        internal static void BrowseForFolder(IWin32Window owner, string caption, TextBox textBox)
        {
            FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog();
            folderBrowserDlg.SelectedPath = textBox.Text;
            folderBrowserDlg.Description = caption;
            if (folderBrowserDlg.ShowDialog(owner) == DialogResult.OK)
            {
                textBox.Text = folderBrowserDlg.SelectedPath;
            }
        }

        //this functions return null when attribute not found
        public static string ReadXmlAttribute(XmlElement element, string attrName, bool defaultToEmpty)
        {
            // With defaultToEmpty true, a missing attribute gives string.Empty instead of null; a
            // present but empty attribute gives its empty text either way.
            string s = ReadXmlAttribute(element, attrName);
            if (s != null || !defaultToEmpty)
            {
                return s;
            }
            return string.Empty;
        }

        /// <summary>
        /// The lookup is by exact attribute name, and element must not be null.
        /// </summary>
        public static string ReadXmlAttribute(XmlElement element, string attrName)
        {
            XmlAttribute xA = element.Attributes[attrName];
            if (xA == null)
            {
                return null;
            }
            return xA.InnerText;
        }

        /// <summary>
        /// Resolves relativePath against the executable folder by switching the process current
        /// directory to it for the call and restoring it afterwards. For example, "Plugins\a.dll"
        /// with the executable in C:\App gives C:\App\Plugins\a.dll, and a rooted path keeps its
        /// root. Null or empty input, or a path that GetFullPath rejects, gives string.Empty.
        /// </summary>
        public static string ExpandPathRelativeToApplicationFolder(string relativePath)
        {
            string aFullPath = string.Empty;
            if (!string.IsNullOrEmpty(relativePath))
            {
                string curDir = Directory.GetCurrentDirectory();
                // The case-insensitive compare avoids changing the directory when it already
                // matches, and the same test below decides whether to restore it.
                if (string.Compare(curDir, ApplicationFolder, true) != 0)
                {
                    Directory.SetCurrentDirectory(ApplicationFolder);
                }
                try
                {
                    //the returned string is the combined from the AppfirstDir and RelativePath(if it is not rooted)
                    aFullPath = Path.GetFullPath(relativePath);
                }
                catch
                {
                }
                // GetFullPath errors are caught above, so the restore still runs after a rejected
                // path.
                if (string.Compare(curDir, ApplicationFolder, true) != 0)
                {
                    Directory.SetCurrentDirectory(curDir);
                }
            }
            return aFullPath;
        }

        /// <summary>
        /// Recomputed on every read: the executable's directory, or string.Empty if the executable
        /// path is empty.
        /// </summary>
        public static string ApplicationFolder
        {
            get
            {
                string appPath = Application.ExecutablePath;
                if (!string.IsNullOrEmpty(appPath))
                {
                    return Path.GetDirectoryName(appPath);
                }
                return string.Empty;
            }
        }

        public static string PluginsFolder
        {
            get
            {
                return Path.Combine(ApplicationFolder, "Plugins");
            }
        }

        private static string SystematicPluginsFolder
        {
            get
            {
                return Path.Combine(ApplicationFolder, "SysPlugins");
            }
        }

        /// <summary>
        /// Collects the files that match ExternalPluginFilter directly in the executable folder,
        /// then those in its Plugins subfolder if it exists. Executable-folder files come first,
        /// and subfolders of Plugins are not searched. Only Plugins is checked for existence before
        /// listing.
        /// </summary>
        public static List<FileInfo> GetInvisiblePluginsFileInfos()
        {
            List<FileInfo> allFileInfos = new List<FileInfo>();

            DirectoryInfo thisDir = new DirectoryInfo(ApplicationFolder);

            FileInfo[] fileInfos = thisDir.GetFiles(ResourceMaster.ExternalPluginFilter);
            if (fileInfos != null)
            {
                allFileInfos.AddRange(fileInfos);
            }

            thisDir = new DirectoryInfo(PluginsFolder);
            if (thisDir.Exists)
            {
                FileInfo[] pluginsFolderFileInfos = thisDir.GetFiles(ResourceMaster.ExternalPluginFilter);
                if (pluginsFolderFileInfos != null)
                {
                    allFileInfos.AddRange(pluginsFolderFileInfos);
                }
            }

            return allFileInfos;
        }

        /// <summary>
        /// Lists the files that match InternalPluginFilter in the SysPlugins folder, or returns an
        /// empty list when that folder does not exist.
        /// </summary>
        public static List<FileInfo> GetSystematicPluginsFileInfos()
        {
            List<FileInfo> allFileInfos = new List<FileInfo>();

            DirectoryInfo thisDir = new DirectoryInfo(SystematicPluginsFolder);
            if (thisDir.Exists)
            {
                FileInfo[] fileInfos = thisDir.GetFiles(ResourceMaster.InternalPluginFilter);
                if (fileInfos != null)
                {
                    allFileInfos.AddRange(fileInfos);
                }
            }

            return allFileInfos;

        }

        //All users data path folder
        public static string ScanToPDFCommonApplicationData
        {
            get
            {
                // The product name and version become the folder name, so each version keeps its
                // own shared data folder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ResourceMaster.ProductNameAndVersion); ;
            }
        }

        //add to the file name to form the full config file path.
        public static string ScanToPDFUserApplicationData
        {
            get
            {
                // The per-user twin of the shared folder; UserPreferencesFilePath is built on it.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ResourceMaster.ProductNameAndVersion); ;
            }
        }

        /// <summary>
        /// Returns the shared licence path when that file exists. Otherwise it returns the path
        /// beside the executable, whether or not a file is there. Reading GlobalLicenceFilePath can
        /// create the shared data folder as a side effect.
        /// </summary>
        internal static string ChooseLicenceFilePath()
        {
            //read from global licence file if it exists otherwise read from local licence file
            string licenceFilePath = GlobalLicenceFilePath;

            if (ScanToPDFCore.StaticTraceSwitch.TraceInfo)
            {
                ScanToPDFCore.StaticWriteLine("globalLicenceFilePath=" + licenceFilePath);
            }
            if (!File.Exists(licenceFilePath))
            {
                //if local exists then use local licence otherwise use external licence
                licenceFilePath = LocalLicenceFilePath;

                if (ScanToPDFCore.StaticTraceSwitch.TraceInfo)
                {
                    ScanToPDFCore.StaticWriteLine("userlicenceFilePath=" + licenceFilePath);
                }
            }
            return licenceFilePath;
        }

        private static string localLicenceFilePath = null;
        internal static string LocalLicenceFilePath
        {
            get
            {
                if (localLicenceFilePath == null)
                {
                    string applicationFolder = ApplicationFolder;
                    localLicenceFilePath = Path.Combine(applicationFolder, ResourceMaster.StaticProductName + ".lic");
                }
                return localLicenceFilePath;
            }
        }

        private static string globalLicenceFilePath = null;
        /// <summary>
        /// The first read creates the shared data folder if needed. If CreateDirectory throws, the
        /// exception reaches the caller and the cache stays null, so the next read tries again.
        /// </summary>
        internal static string GlobalLicenceFilePath
        {

            get
            {
                if (globalLicenceFilePath == null)
                {
                    string commonDataPath = ScanToPDFCommonApplicationData;
                    if (!Directory.Exists(commonDataPath))
                    {
                        Directory.CreateDirectory(commonDataPath);
                    }
                    globalLicenceFilePath = Path.Combine(commonDataPath, ResourceMaster.StaticProductName + ".lic");
                }
                return globalLicenceFilePath;
            }
        }

        private static string appSettingsFilePath = null;
        /// <summary>
        /// When the executable folder cannot be found, or is empty, the cached value is the bare
        /// file name, which resolves against whatever the current directory is when it is used.
        /// </summary>
        public static string AppSettingsFilePath
        {
            get
            {
                if (appSettingsFilePath == null)
                {
                    string applicationFolder = null;
                    try
                    {
                        applicationFolder = ApplicationFolder;
                    }
                    catch
                    {
                    }

                    if (!string.IsNullOrEmpty(applicationFolder))
                    {
                        appSettingsFilePath = Path.Combine(applicationFolder, AppConfigXMLFile);
                    }
                    else
                    {
                        appSettingsFilePath = AppConfigXMLFile;
                    }
                }
                return appSettingsFilePath;
            }
        }

        private static string allUsersPreferencesFilePath = null;
        /// <summary>
        /// Shared across users: OptionsConfig.xml in the common data folder, cached on first read.
        /// </summary>
        public static string AllUsersPreferencesFilePath
        {
            get
            {
                if (allUsersPreferencesFilePath == null)
                {
                    allUsersPreferencesFilePath = Path.Combine(ScanToPDFCommonApplicationData, OptionsConfigXMLFile);
                }
                return allUsersPreferencesFilePath;
            }
        }


        private static string userPreferencesFilePath = null;
        /// <summary>
        /// SaveSettings writes user preferences here and creates the per-user folder when the file
        /// is missing.
        /// </summary>
        public static string UserPreferencesFilePath
        {
            get
            {
                if (userPreferencesFilePath == null)
                {
                    userPreferencesFilePath = Path.Combine(ScanToPDFUserApplicationData, OptionsConfigXMLFile);
                }
                return userPreferencesFilePath;
            }
        }

        public static System.Version ProductVersion
        {
            get
            {
                // The version of the assembly that contains this class.
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// True when AppConfig.xml is absent beside the executable, and also when the existence
        /// check throws; it turns false once SaveSettings has written that file.
        /// </summary>
        internal static bool FirstTimeRun
        {
            get
            {
                bool bFirstTimeRun = true;
                try
                {
                    bFirstTimeRun = !File.Exists(ScanToPDFStaticCore.AppSettingsFilePath);
                }
                catch
                {
                }
                return bFirstTimeRun;
            }
        }

        /// <summary>
        /// Uses the creation time of AppConfig.xml; a missing file or any error gives the current
        /// time, so the app then looks freshly installed.
        /// </summary>
        internal static System.DateTime InstallDate
        {
            get
            {
                //return the app config file created time as the install date
                try
                {
                    FileInfo fileInfo = new FileInfo(AppSettingsFilePath);
                    if (fileInfo.Exists)
                    {
                        return fileInfo.CreationTime;
                    }
                    else
                    {
                        return System.DateTime.Now;
                    }
                }
                catch
                {
                    return System.DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Stays null until Init assigns it.
        /// </summary>
        private static AppSettings appSettings = null;
        internal static AppSettings AppSettings
        {
            get
            {
                return appSettings;
            }
        }

        /// <summary>
        /// Sets the process error mode so that general-protection-fault dialogs are not shown; any
        /// exception from the native call is swallowed.
        /// </summary>
        internal static void RemoveGPFErrMsgForWin98()
        {
            try
            {
                //remove the GPF err msg window on win98
                Kernel32Dll.SetErrorMode(Kernel32Dll.SEM_NOGPFAULTERRORBOX);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null or empty paths are ignored. Double quotes are stripped and the whole path is
        /// wrapped in quotes, so spaces survive as one argument: C:\My "Scans" becomes "C:\My
        /// Scans". Exceptions from Process.Start are not caught here.
        /// </summary>
        internal static void ShellFolder(string folderPath)
        {
            if (!string.IsNullOrEmpty(folderPath))
            {
                // Outside Windows the desktop's opener, xdg-open, shows the folder.
                Process.Start(EnvironmentHelper.IsWindows() ? "explorer.exe" : "xdg-open", "\"" + folderPath.Replace("\"", string.Empty) + "\"");
            }
        }
    }
}
