/*
 * Holds the application's shared state: the scanned image list, user preferences, app settings,
 * the licence, the scanning flag and the loaded plug-ins. The constructor fixes the order: default
 * preferences are built, the licence object is created, LoadSettings reads the licence, settings
 * and preferences files over those defaults, JPEG quality is copied from the loaded preferences,
 * plug-ins named in the settings are loaded, and the unlicensed list is computed from them.
 * Plug-ins live in one ListDictionary keyed by assembly path, or by an API id with the "->"
 * prefix, and the lookup, unload, menu and name methods all walk that dictionary. LoadPlugIns only
 * loads assemblies; Load(mainFrame) runs later through LoadPlugInterfaces or when a plug-in is
 * added by AddAssemblyAsPlugIn or AddAPIAsPlugIn. SaveSettings writes settings and preferences
 * back to the paths worked out during construction.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using Vallator.Core;

namespace ScanToPDF.Core
{
	public class ScanToPDFCoreSingleton 
	{
		/// <summary>
		/// Marks API entries in the plug-in dictionary so PlugInIsAPI can tell them apart from path
		/// keys; an API id "Mail" is stored under the key "-&gt;Mail".
		/// </summary>
		private const string				apiPrefix = "->";

		/// <summary>
		/// Stays null until LoadUserPreferences runs during construction; SaveSettings writes to it
		/// whether or not the file existed at load time.
		/// </summary>
		private string						userPreferencesFilePath = null;
		private UserPreferences				userPreferences = null;
		/// <summary>
		/// Left null when the licence constructor throws, because the constructor swallows that
		/// exception; LoadSettings checks for null before loading the licence file.
		/// </summary>
		private ScanToPDFLicence			scanToPDFLicence = null;
		private string						appSettingsFilePath = null;
		private AppSettings					appSettings = null;
		private Vallator.Images.ImageArrayList.ImageArrayList				imageArrayList = null;
		/// <summary>
		/// Only stored here and exposed through ScanStateRunning; nothing in this class changes it
		/// by itself.
		/// </summary>
		private bool						scanning = false;
		/// <summary>
		/// Maps a plug-in key (assembly path, or apiPrefix plus API id) to its ScanToPDFPlugIn;
		/// null until LoadPlugIns runs, which is why the walking methods below test for null.
		/// </summary>
		private ListDictionary				plugInAssemblies = null;
		/// <summary>
		/// File names of non-API plug-ins that report themselves unlicensed, computed once at
		/// construction; plug-ins added or removed later do not update it.
		/// </summary>
		private string[]					unlicencedPlugIns = null;

		private bool						multiplePDFFilePerBatchFacilityEnabled = false;
		private bool						saveModeSettingInPreferencesFormEnabled = false;

		#region Construction
		/// <summary>
		/// Constructs a ScanToPDFCoreSingleton object.
		/// </summary>
		internal ScanToPDFCoreSingleton()
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "ScanToPDFCore();");
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "imageArrayList=new ImageArrayList();");
			imageArrayList = new Vallator.Images.ImageArrayList.ImageArrayList();
			// The settings file sits in the startup folder and is named after the product, e.g.
			// <startup>\<ProductName>.xml; FirstTimeRun, InstallDate and SaveSettings all use this
			// same path.
			appSettingsFilePath = MainFrame.StartupFolder +
								  Path.DirectorySeparatorChar +
								  ResourceMaster.ProductName + ".xml";
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "appSettingsFilePath=" + appSettingsFilePath);

			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "userPreferences=new UserPreferences();");
			// Defaults must exist before LoadSettings so that values read from a file overwrite
			// them and a missing or unreadable file leaves the defaults in place.
			InitialiseUserPreferences();
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "appSettings=new AppSettings();");
			appSettings = new AppSettings();
			try
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "scanToPDFLicence=new ScanToPDFLicence();");
				scanToPDFLicence = new ScanToPDFLicence(MainFrame.IsScanToEmail);
			}
			catch
			{}
			// Must follow the creation of appSettings and the licence, since LoadSettings loads
			// into those existing objects.
			LoadSettings();
			// The quality is taken from the preferences after LoadSettings has read the saved
			// ones.
			imageArrayList.JpegQuality = this.UserPreferences.ScanPreferences.JpegQuality;
			// Reads appSettings.plugInPaths, so it has to come after LoadSettings has filled the
			// settings from disk.
			LoadPlugIns();
			// after loading required plugins query the plugins for an array of
			// plugins which are not licenced.
			unlicencedPlugIns = GetListOfUnlicencedPlugIns();
		}
		#endregion

		#region Public Properties

		internal UserPreferences UserPreferences
		{
			get
			{
				return userPreferences;
			}
			set 
			{
				userPreferences = value;
			}
		}

		internal ScanToPDFLicence ScanToPDFLicence
		{
			get
			{
				return scanToPDFLicence;
			}
			set
			{
				scanToPDFLicence = value;
			}
		}

		internal AppSettings AppSettings
		{
			get 
			{
				return appSettings; 
			}
			set 
			{
				appSettings = value; 
			}
		}

		internal Vallator.Images.ImageArrayList.ImageArrayList ImageArrayList
		{
			get
			{
				return imageArrayList;
			}
			set
			{
				imageArrayList = value;
			}
		}

		/// <summary>
		/// Returns every image when pagesToSave is null, empty or contains -1; otherwise builds an
		/// array in the order of pagesToSave, where an int entry is an index into the image list
		/// and a string entry is copied through unchanged. For example [2, "x.jpg", 0] gives
		/// {images[2], "x.jpg", images[0]}; an index outside the list throws
		/// IndexOutOfRangeException.
		/// </summary>
		internal object[] GetImageArrayList(ArrayList pagesToSave)
		{
			if (pagesToSave==null || pagesToSave.Contains(-1) || pagesToSave.Count==0)
			{
				return imageArrayList.GetArray();
			}
			else
			{
				int pageCount = pagesToSave.Count;
				object[] bmpListArray = imageArrayList.GetArray();
				object[] resultA = new object[pageCount];
				int i = 0;
				foreach(object itemno in pagesToSave)
				{
					if(itemno is string)
					{
						resultA[i] = (string)itemno;
					}					
					else
					{
						resultA[i] = bmpListArray[(int)itemno];
					}
					i++;
				}
				return resultA;
			}			
		}

		/// <summary>
		/// True while the settings file does not exist yet; once SaveSettings has written it this
		/// turns false. If the existence check throws, the default true is kept.
		/// </summary>
		internal bool FirstTimeRun
		{
			get
			{
				bool firstTime = true;
				try
				{
					firstTime = !File.Exists(appSettingsFilePath);
				}
				catch
				{}
				return firstTime;
			}
		}

		/// <summary>
		/// Uses the settings file's creation time as the install date; without the file, or on any
		/// error, the current time is returned, so the value moves with every call until the first
		/// save.
		/// </summary>
		internal DateTime InstallDate
		{
			get
			{
				try
				{
					FileInfo appSettingsFileInfo = new FileInfo(appSettingsFilePath);
					if(appSettingsFileInfo.Exists)
					{
						return appSettingsFileInfo.CreationTime;
					}
					else
					{
						return DateTime.Now;
					}
				}
				catch
				{
					return DateTime.Now;
				}
			}
		}

		internal string[] UnlicencedPlugIns
		{
			get
			{
				return unlicencedPlugIns;
			}
		}

		internal bool MultiplePDFFilePerBatchFacilityEnabled
		{
			get
			{
				return multiplePDFFilePerBatchFacilityEnabled;
			}
			set
			{
				multiplePDFFilePerBatchFacilityEnabled = value;
			}
		}

		internal bool SaveModeSettingInPreferencesFormEnabled
		{
			get
			{
				return saveModeSettingInPreferencesFormEnabled;
			}
			set
			{
				saveModeSettingInPreferencesFormEnabled = value;
			}
		}

		#endregion

		#region Loading and Saving Settings
		/// <summary>
		/// Order is licence, app settings, then user preferences; a missing file is skipped and a
		/// failing load is traced and skipped, leaving the object with the values it already had.
		/// </summary>
		private void LoadSettings()
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "LoadSettings();");						
			
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "licenceFilePath=" + MainFrame.LicenceFilePath);
			if(File.Exists(MainFrame.LicenceFilePath))
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "scanToPDFLicence.LoadFromXMLFile(MainFrame.LicenceFilePath);");
				try
				{
					if(scanToPDFLicence!=null)
					{
						scanToPDFLicence.LoadFromXMLFile(MainFrame.LicenceFilePath);
					}
				}
				catch(Exception e)
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceError,
						"An unhandled exception has been thrown by trying to load file " +
						MainFrame.LicenceFilePath + "\n" + e.Message);
				}
			}
			if(File.Exists(appSettingsFilePath))
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "appSettings.LoadFromXMLFile(appSettingsFilePath);");
				try
				{
					appSettings.LoadFromXMLFile(appSettingsFilePath);
				}
				catch(Exception e)
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceError,
						"An unhandled exception has been thrown by trying to load file " +
						appSettingsFilePath + "\n" + e.Message);
				}
			}
			LoadUserPreferences();
		}

		/// <summary>
		/// Constructs a default user preferences object.
		/// </summary>
		private void InitialiseUserPreferences()
		{
			userPreferences = new UserPreferences();
			// Produces a creator string such as "<ProductName> <version> (<url>)", written into
			// each PDF unless the loaded preferences replace it.
			userPreferences.PDFPreferences.creator = ResourceMaster.ProductName + " " +
													 Application.ProductVersion + " (" +
													 ResourceMaster.enProductUrl + ")";
			userPreferences.PDFPreferences.productionStamp = "Produced with " + 
				ResourceMaster.ProductName;
			userPreferences.PDFPreferences.productionUrlStamp = ResourceMaster.ProductUrlText;
			userPreferences.PDFPreferences.productionUrlLink = ResourceMaster.enProductUrl;
		}

		/// <summary>
		/// This property gets the path to the XML preferences file that contains those
		/// preferences which are shared among all the users of the machine.
		/// </summary>
		private string AllUsersPreferencesFilePath
		{
			get
			{
				// Shared path <CommonApplicationData>\<ProductName>\<ProductName>.xml; this class
				// only reads it, as a fallback, and never writes it.
				return 
					System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToString() +
					Path.DirectorySeparatorChar +
					ResourceMaster.ProductName +
					Path.DirectorySeparatorChar +
					ResourceMaster.ProductName + ".xml";
			}
		}

		/// <summary>
		/// Loads the preferences data for this user from an XML file. If the XML file
		/// does not exist then it attempts to load the shared preferences XML file and 
		/// this is loaded instead. If the preferences XML file is absent and the
		/// shared preferences XML file is absent then then the preferences will be left
		/// with whatever their current setting is.
		/// </summary>
		private void LoadUserPreferences()
		{
			// Per-user path with the same folder and file layout as the shared one under
			// ApplicationData; it is stored in the field even when the file is missing because
			// SaveSettings later writes there.
			userPreferencesFilePath = 
				System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToString() +
				Path.DirectorySeparatorChar +
				ResourceMaster.ProductName +
				Path.DirectorySeparatorChar +
				ResourceMaster.ProductName + ".xml";
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceInfo, "userPreferencesFilePath=" + userPreferencesFilePath);
			string xmlFile = userPreferencesFilePath;
			if(!System.IO.File.Exists(xmlFile))
			{
				// this user has no preferences set. Check the shared preferences.
				xmlFile = this.AllUsersPreferencesFilePath;
			}
			// even if xmlFile is now the shared preferences filepath it might still not
			// exist so check
			if(!System.IO.File.Exists(xmlFile))
			{
				xmlFile = string.Empty;
			}
			// if xmlFile now contains either the filepath for the Data for the 
			// preferences or the filepath for the 
			// shared preferences and this path exists load this data. 
			// Otherwise (ie. xmlFile is string.Empty) the preferences data is
			// left untouched.
			LoadUserPreferencesFromFile(xmlFile);
		}

		/// <summary>
		/// Loads the preferences data from an XML file. Particularly useful for loading
		/// user preferences without modifying the settings of this user. ie. for 
		/// changing preferences to a shared pool.
		/// </summary>
		/// <param name="xmlFile">The filepath of the XML file.</param>
		private void LoadUserPreferencesFromFile(string xmlFile)
		{
			// The existence check is repeated here, so a file removed after LoadUserPreferences
			// looked for it is simply skipped and the preferences stay as they were.
			if(xmlFile!=string.Empty && System.IO.File.Exists(xmlFile))
			{
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "userPreferences.LoadFromXMLFile(userPreferencesFilePath);");
				try
				{
					userPreferences.LoadFromXMLFile(xmlFile);
				}
				catch(Exception e)
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceError,
						"An unhandled exception has been thrown by trying to load file " +
						xmlFile + "\n" + e.Message);
				}
			}
		}

		/// <summary>
		/// Writes app settings first, swallowing any failure, then writes user preferences to the
		/// per-user path, creating its folder when the file is absent. Preferences are written only
		/// if the folder exists afterwards; an exception from the preferences save itself is not
		/// caught here.
		/// </summary>
		public void SaveSettings()
		{
			try
			{
				appSettings.SaveToXMLFile(appSettingsFilePath);
			}
			catch
			{}
			FileInfo fileInfo = new FileInfo(userPreferencesFilePath);
			if(!fileInfo.Exists)
			{
				try
				{
					Directory.CreateDirectory(fileInfo.DirectoryName);
				}
				catch
				{}
			}
			if(Directory.Exists(fileInfo.DirectoryName))
			{
				userPreferences.SaveToXMLFile(userPreferencesFilePath);
			}
		}
		#endregion
		#region Scanning and Saving
		internal bool ScanStateRunning
		{
			get
			{
				return scanning;
			}
			set
			{
				scanning = value;
			}
		}
		#endregion
		#region PlugIn Management
		/// <summary>
		/// True for entries added through AddAPIAsPlugIn, whose keys begin with apiPrefix; the key
		/// is cast to string, so every key must be a string.
		/// </summary>
		private bool PlugInIsAPI(IDictionaryEnumerator plugInEntry)
		{
			return ((string)plugInEntry.Key).StartsWith(apiPrefix);
		}

		private string InternalAPIName(string externalApiName)
		{
			return apiPrefix + externalApiName;
		}

		/// <summary>
		/// Replaces the dictionary with an empty one before loading, so earlier entries are
		/// dropped; UnloadPlugIns is the method that calls Unload on them. Paths that repeat or
		/// fail to load are skipped inside AddPlugIn, and no Load(mainFrame) is called here.
		/// </summary>
		internal void LoadPlugIns()
		{
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "LoadPlugIns();");
			plugInAssemblies = new ListDictionary();
			if (appSettings.plugInPaths!=null)
			{
				// attempt to load everything.
				foreach(string usedPlugInPath in appSettings.plugInPaths)
				{
					this.AddPlugIn(usedPlugInPath);
				}
			}
		}

		/// <summary>
		/// Registers an already created plug-in under its key, calls its Load through
		/// LoadPlugInterface, and when that reports the base interface appends the key to
		/// appSettings.plugInPaths, so LoadPlugIns restores it at a later start once SaveSettings
		/// has run. Returns false for null or for a key already registered.
		/// </summary>
		internal bool AddAssemblyAsPlugIn(MainFrame mainFrame, ScanToPDFPlugIn apiAssembly)
		{
			if (apiAssembly==null)
			{
				return false;
			}
			NameValueCouple nvCouple = new NameValueCouple(apiAssembly.AbsolutePath, apiAssembly);
			// A duplicate key returns before anything is added, so Load is not run a second time
			// for the same assembly.
			if (plugInAssemblies.Contains(nvCouple.Name))
			{
				return false;
			}
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "AddAssemblyAsPlugIn(" + nvCouple.Name + ");");
			plugInAssemblies.Add(nvCouple.Name, nvCouple.Value);
			bool result = LoadPlugInterface(mainFrame, nvCouple);
			if(result)
			{
				// This appends this assembly to the path list, keeping any earlier paths.
				// The method returns true even when Load did not run.
				if (appSettings.plugInPaths==null)
				{
					appSettings.plugInPaths = new string[] {nvCouple.Name};
				}
				else
				{
					int oldLength = appSettings.plugInPaths.Length;
					// Grows the array by one: two stored paths become a new array of three with
					// the old two copied and the new key placed at index 2.
					string[] newPaths = (string[])ResizeArray(appSettings.plugInPaths, oldLength + 1);
					newPaths[oldLength] = nvCouple.Name;
					appSettings.plugInPaths = newPaths;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates the plug-in for plugInPath and registers it only when LoadAssembly succeeds; a
		/// path already present, or one that fails to load, returns false and leaves the dictionary
		/// unchanged. Load(mainFrame) is not called.
		/// </summary>
		internal bool AddPlugIn(string plugInPath)
		{
			if (!plugInAssemblies.Contains(plugInPath))
			{
				ScanToPDFPlugIn plugInAssembly = 
					new ScanToPDFPlugIn(plugInPath);
				Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "LoadAssembly(" + plugInPath + ");");
				if(plugInAssembly.LoadAssembly())
				{
					plugInAssemblies.Add(plugInPath, plugInAssembly);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates an array with the same element type and copies the first min(old, new) elements;
		/// growing leaves default values at the end and shrinking drops the tail. E.g. a string
		/// array of length 3 resized to 5 keeps three items and has null at indices 3 and 4.
		/// </summary>
		public static Array ResizeArray(Array oldArray, int newSize)
		{
			int oldSize = oldArray.Length;
			Type elementType = oldArray.GetType().GetElementType();
			Array newArray = Array.CreateInstance(elementType,newSize);
			int preserveLength = Math.Min(oldSize,newSize);
			if (preserveLength > 0)
				Array.Copy (oldArray,newArray,preserveLength);
			return newArray; 
		}

		/// <summary>
		/// Registers an API under "-&gt;" plus apiId and calls its Load; unlike AddAssemblyAsPlugIn
		/// it does not touch plugInPaths, so API entries are not restored by LoadPlugIns. Returns
		/// true once registered, whatever LoadPlugInterface reports.
		/// </summary>
		internal bool AddAPIAsPlugIn(MainFrame mainFrame, string apiId, ScanToPDFPlugIn apiAssembly)
		{
			NameValueCouple nvCouple = new NameValueCouple(InternalAPIName(apiId), apiAssembly);
			if (apiAssembly==null || plugInAssemblies.Contains(nvCouple.Name))
			{
				return false;
			}
			Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "LoadAPIAssembly(" + apiId + ");");
			plugInAssemblies.Add(nvCouple.Name, nvCouple.Value);
			LoadPlugInterface(mainFrame, nvCouple);
			return true;
		}

		internal bool RemoveAPIFromPlugInList(string apiId)
		{
			// the UnloadPlugIn method calls the Unload() method of 
			// the plugin.
			return UnloadPlugIn(InternalAPIName(apiId));
		}

		/// <summary>
		/// Matches the exact key, so an API entry is found only by its prefixed name, as
		/// RemoveAPIFromPlugInList builds it.
		/// </summary>
		internal ScanToPDFPlugIn GetPlugIn(string plugInPath)
		{
			if(plugInAssemblies.Contains(plugInPath))
			{
				return (ScanToPDFPlugIn)plugInAssemblies[plugInPath];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Walks non-API entries and collects the file name, without folder, of each whose licence
		/// interface reports IsLicenced false; plug-ins without that interface, or whose check
		/// throws, are left out. Returns null only when no dictionary exists yet; otherwise an
		/// array, possibly empty.
		/// </summary>
		internal string[] GetListOfUnlicencedPlugIns()
		{
			if (plugInAssemblies==null)
			{
				return null;
			}
			ArrayList unlicencedPlugInNames = new ArrayList();
			IDictionaryEnumerator plugIns = plugInAssemblies.GetEnumerator();
			while(plugIns.MoveNext())
			{
				if(!PlugInIsAPI(plugIns))
				{
					object pluginLicenceInterface = null;
					if(((ScanToPDFPlugIn)plugIns.Value).GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugInLicence), out pluginLicenceInterface))
					{
						try
						{
							if (!((Plugin.IScanToPDFPlugInLicence)pluginLicenceInterface).IsLicenced)
							{
								string assemblyName = Path.GetFileName((string)plugIns.Key);
								unlicencedPlugInNames.Add(assemblyName);
							}
						}
						catch
						{}
					}
				}
			}
			if (unlicencedPlugInNames!=null)
			{
				string[] result = new string[unlicencedPlugInNames.Count];
				unlicencedPlugInNames.CopyTo(result);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Counts configured paths in the settings, not plug-ins actually loaded; 0 when no paths
		/// are configured.
		/// </summary>
		private int GetNumberOfAvailablePlugIns()
		{
			if(AppSettings.plugInPaths == null)
			{
				return 0;
			}
			return AppSettings.plugInPaths.GetLength(0);
		}

		/// <summary>
		/// Returns the implementation from the first plug-in, in dictionary order, that reports one
		/// for interfaceType; null when no dictionary exists.
		/// </summary>
		internal object GetRequiredPlugInInterface(Type interfaceType)
		{
			object plugInInterface = null;
			if (plugInAssemblies==null)
			{
				return null;
			}
			IDictionaryEnumerator plugIns = plugInAssemblies.GetEnumerator();
			while(plugIns.MoveNext())
			{
				if(((ScanToPDFPlugIn)plugIns.Value).GetActivatedPlugTypeImplementation(interfaceType, out plugInInterface))
				{
					break;
				}
			}
			return plugInInterface;
		}

		/// <summary>
		/// Calls Unload on each plug-in exposing the base interface, tracing an exception and
		/// ignoring a second failure while reading the name for that trace, then empties the
		/// dictionary; the field stays non-null afterwards.
		/// </summary>
		internal void UnloadPlugIns()
		{
			if (plugInAssemblies==null)
			{
				return;
			}
			IDictionaryEnumerator plugIns = plugInAssemblies.GetEnumerator();
			while(plugIns.MoveNext())
			{
				object baseActivatedPlugType = null;
				if(((ScanToPDFPlugIn)plugIns.Value).GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugIn), out baseActivatedPlugType))
				{
					try
					{
						Trace.WriteLineIf(MainFrame.traceSwitch.TraceVerbose, "unload " + ((Plugin.IScanToPDFPlugIn)baseActivatedPlugType).Name);
						((Plugin.IScanToPDFPlugIn)baseActivatedPlugType).Unload();
					}
					catch(Exception e)
					{
						try
						{
							Trace.WriteLineIf(MainFrame.traceSwitch.TraceError, ((Plugin.IScanToPDFPlugIn)baseActivatedPlugType).Name + " Exception: " + e.Message);
						}
						catch
						{}
					}
				}
			}
			plugInAssemblies.Clear();
		}

		/// <summary>
		/// Calls Unload, ignoring its exceptions, and then removes the entry; returns false when
		/// the key is not registered.
		/// </summary>
		internal bool UnloadPlugIn(string plugInId)
		{
			ScanToPDFPlugIn plugIn = GetPlugIn(plugInId);
			if(plugIn==null)
			{
				return false;
			}
			object baseActivatedPlugType = null;
			if(plugIn.GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugIn), out baseActivatedPlugType))
			{
				try
				{
					((Plugin.IScanToPDFPlugIn)baseActivatedPlugType).Unload();
				}
				catch(Exception)
				{}
			}			
			if(plugInAssemblies.Contains(plugInId))
			{
				plugInAssemblies.Remove(plugInId);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gathers menu items from each plug-in offering the menus interface, in dictionary order;
		/// an invalid cast shows an error box and any other exception skips that plug-in. Returns
		/// null, not an empty array, when no plug-in contributed an item.
		/// </summary>
		internal MenuItem[] GetPluginMenus()
		{
			if(plugInAssemblies==null)
			{
				return null;
			}
			ArrayList allPlugInMenus = new ArrayList();
			IDictionaryEnumerator plugIns = plugInAssemblies.GetEnumerator();
			while(plugIns.MoveNext())
			{
				object plugInMenusInterface = null;
				if(((ScanToPDFPlugIn)plugIns.Value).GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugInMenus), out plugInMenusInterface))
				{
					MenuItem[] plugInMenus = null;
					try
					{
						Plugin.IScanToPDFPlugInMenus plugInMenusInterfaceType =
							(Plugin.IScanToPDFPlugInMenus)plugInMenusInterface;
						plugInMenus = plugInMenusInterfaceType.GetPlugInMenus();
					}
					catch(System.InvalidCastException e)
					{
						string moreInformation = "";
						MainFrame.StaticMessageBoxError(
							ResourceMaster.StaticResourceString(
							"Error.PlugIn.Interface",
							ResourceMaster.ProductName,
							moreInformation,
							typeof(Plugin.IScanToPDFPlugInMenus).Name,
							e.Message));
					}
					catch(Exception)
					{}
					if(plugInMenus != null)
					{
						allPlugInMenus.AddRange(plugInMenus);
					}
				}
			}
			if(allPlugInMenus.Count>0)
			{
				MenuItem[] plugInMenusArray = new MenuItem[allPlugInMenus.Count];
				allPlugInMenus.CopyTo(plugInMenusArray);
				return plugInMenusArray;
			}
			return null;
		}

		/// <summary>
		/// Names from plug-ins exposing the base interface, in dictionary order; failures are only
		/// traced. Null when the dictionary is missing or no name was collected.
		/// </summary>
		internal string[] PlugInNames
		{
			get
			{
				if(plugInAssemblies==null)
				{
					return null;
				}
				ArrayList allPlugInNames = new ArrayList();
				IDictionaryEnumerator plugIns = plugInAssemblies.GetEnumerator();
				while(plugIns.MoveNext())
				{
					object pluInBaseInterface = null;
					if(((ScanToPDFPlugIn)plugIns.Value).GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugIn), out pluInBaseInterface))
					{
						try
						{
							Plugin.IScanToPDFPlugIn plugInInterface =
								(Plugin.IScanToPDFPlugIn)pluInBaseInterface;
							allPlugInNames.Add(plugInInterface.Name);
						}
						catch(System.InvalidCastException e)
						{
							Trace.WriteLineIf(MainFrame.traceSwitch.TraceError,
								ResourceMaster.StaticResourceString(
								"Error.PlugIn.Interface",
								ResourceMaster.ProductName,
								"",
								typeof(Plugin.IScanToPDFPlugIn).Name,
								e.Message));
						}
						catch(Exception e)
						{
							Trace.WriteLineIf(MainFrame.traceSwitch.TraceError, "LoadPlugInterface Exception " + e.Message);
						}
					}
				}
				if(allPlugInNames.Count>0)
				{
					string[] plugInNames = new string[allPlugInNames.Count];
					allPlugInNames.CopyTo(plugInNames);
					return plugInNames;
				}
				return null;
			}
		}

		/// <summary>
		/// Calls Load(mainFrame) on every registered plug-in, which LoadPlugIns cannot do at
		/// construction since it has no main frame; entries already loaded through
		/// AddAssemblyAsPlugIn or AddAPIAsPlugIn get Load again.
		/// </summary>
		internal void LoadPlugInterfaces(MainFrame mainFrame)
		{
			if(plugInAssemblies==null || plugInAssemblies.Count==0)
			{
				return;
			}
			foreach(DictionaryEntry de in plugInAssemblies)
			{
				LoadPlugInterface(mainFrame, new NameValueCouple((string)de.Key, de.Value));
			}
		}

		/// <summary>
		/// Returns true whenever the plug-in exposes the base interface, even if Load then threw:
		/// an invalid cast shows an error box and any other exception is only traced. False means
		/// the interface is absent, and AddAssemblyAsPlugIn uses that to decide whether to record
		/// the path.
		/// </summary>
		internal bool LoadPlugInterface(MainFrame mainFrame, NameValueCouple nvCouple)
		{
			object plugInInterface = null;
			if(((ScanToPDFPlugIn)nvCouple.Value).GetActivatedPlugTypeImplementation(typeof(Plugin.IScanToPDFPlugIn), out plugInInterface))
			{
				try
				{
					Plugin.IScanToPDFPlugIn pluginInterfaceType =
						(Plugin.IScanToPDFPlugIn)plugInInterface;
					pluginInterfaceType.Load(mainFrame);
				}
				catch(System.InvalidCastException e)
				{
					string moreInformation = "";
					MainFrame.StaticMessageBoxError(
						ResourceMaster.StaticResourceString(
						"Error.PlugIn.Interface",
						ResourceMaster.ProductName,
						moreInformation,
						typeof(Plugin.IScanToPDFPlugIn).Name,
						e.Message));
				}
				catch(Exception e)
				{
					Trace.WriteLineIf(MainFrame.traceSwitch.TraceError, "LoadPlugInterface Exception " + e.Message);
				}
				return true;
			}
			return false;
		}
		#endregion
	}
}
