/*
 * Keeps the host's plug-ins in a dictionary keyed by plug-in Id, the lower-cased file name without
 * extension taken from each path, and drives their life cycle. Paths are registered first, with
 * the assembly optionally loaded. LoadPlugInInterfaces then activates them, and the unload methods
 * notify each activated instance before the entry is dropped. Every call works through the same
 * core instance given to the constructor, which also supplies tracing, licence and profile data.
 */
using System;
using System.Collections.Generic;
using ScanToPDF.Plugin;
using Vallator;

namespace ScanToPDF.Core
{
	public class ScanToPDFPlugInCollection : Dictionary<string, ScanToPDFPlugIn>, IScanToPDFPlugInCollection
	{
        private ScanToPDFCore _InternalScanToPDFInstance { get; set; }
        /// <summary>
        /// The case-insensitive comparer lets callers look up raw names such as "Foo" even though
        /// Ids are already lower-cased.
        /// </summary>
        public ScanToPDFPlugInCollection(ScanToPDFCore internalScanToPDFInstance)
            : base(System.StringComparer.CurrentCultureIgnoreCase)
        {
            _InternalScanToPDFInstance = internalScanToPDFInstance;
        }

        #region Plugin Load

        public void LoadPlugIns(List<string> plugInPaths, bool loadAssembly)
        {
            if (plugInPaths != null)
            {
                foreach (string aPath in plugInPaths)
                {
                    LoadPlugin(aPath, loadAssembly);
                }
            }
        }

        /// <summary>
        /// Null or empty paths are ignored. The assembly is loaded only when the entry was actually
        /// added, so a duplicate path never loads a second copy.
        /// </summary>
        public void LoadPlugin(string plugInPath, bool loadAssembly)
        {
            if (!string.IsNullOrEmpty(plugInPath))
            {
                ScanToPDFPlugIn aPlugIn = new ScanToPDFPlugIn((IScanToPDF)_InternalScanToPDFInstance, plugInPath);
                if (AddPlugIn(aPlugIn))
                {
                    if (loadAssembly)
                    {
                        aPlugIn.LoadAssembly();
                    }
                }
            }
        }

        public void UnloadPlugIns()
        {
            foreach (ScanToPDFPlugIn aPlugIn in this.Values)
            {
                if (aPlugIn != null)
                {
                    aPlugIn.TriggerUnload(_InternalScanToPDFInstance);
                }
            }
            Clear();
        }



        /// <summary>
        /// Returns true only when every entry ends up activated by this call. A null entry or one
        /// already activated also counts as a failure, so a second call over the same entries
        /// returns false. Each plug-in gets its own fresh event args rather than evArgs, and the
        /// ActivateInstance return value is ignored.
        /// </summary>
        public bool LoadPlugInInterfaces(PlugInLoadEventArgs evArgs)
        {
            bool ok = true;
            bool run64Bit = System.Environment.Is64BitProcess;
            foreach (ScanToPDFPlugIn aPlugIn in this.Values)
            {
                if (aPlugIn != null && aPlugIn.ActivatedInstance == null)
                {
                    // A plug-in reporting 32-bit only is skipped in a 64-bit process and turns the
                    // result false.
                    if (run64Bit && !aPlugIn.RunsIn64Bit)
                    {
                        if (_InternalScanToPDFInstance.TraceSwitch.TraceInfo)
                            _InternalScanToPDFInstance.WriteLine(aPlugIn.Id + " cannot be loaded as it runs only in 32bit mode - Plugin ignored");

                        ok = false;
                    }
                    else
                    {
                        PlugInLoadEventArgs evPlugInLoadArgs = new PlugInLoadEventArgs(_InternalScanToPDFInstance);
                        aPlugIn.ActivateInstance(_InternalScanToPDFInstance, evPlugInLoadArgs);
                        // With &=, one failed activation keeps the result false for the rest of
                        // the loop.
                        ok &= aPlugIn.ActivatedInstance != null;
                    }
                }
                else
                {
                    ok = false;
                }

            }
            return ok;
        }

        /// <summary>
        /// Rejects a null plug-in, the same instance added twice, or a different path with the same
        /// Id. For example, C:\a\Foo.dll and D:\b\foo.DLL both give "foo", so the second is refused
        /// and false is returned.
        /// </summary>
        public bool AddPlugIn(ScanToPDFPlugIn plugIn)
        {
            if (plugIn == null || ContainsValue(plugIn) || ContainsKey(plugIn.Id))
            {
                return false;
            }
            else
            {
                Add(plugIn.Id, plugIn);
                return true;
            }
        }

        public List<string> PlugInNames
        {
            get
            {
                List<string> strReturn = new List<string>();
                foreach (ScanToPDFPlugIn aPlugIn in this.Values)
                {
                    // A loaded assembly whose type could not be activated has no instance, so it
                    // is left out of the names.
                    if (aPlugIn.Loaded && aPlugIn.ActivatedInstance != null)//is a valid assembly and recognized as a plugin
                    {
                        try
                        {
                            strReturn.Add(aPlugIn.ActivatedInstance.Name);
                        }
                        catch (Exception exp)
                        {
                            if (_InternalScanToPDFInstance.TraceSwitch.TraceError)
                                _InternalScanToPDFInstance.WriteLine("LoadPlugInterface Exception " + exp.Message + " " + exp.StackTrace);
                        }
                    }
                }
                return strReturn;
            }
        }

        /// <summary>
        /// The paths are returned as they were given, possibly relative, not resolved. API
        /// plug-ins, built from an in-memory assembly, are excluded.
        /// </summary>
        public List<string> ExplicitPluginPaths
        {
            get
            {
                List<string> strReturn = new List<string>();
                foreach (ScanToPDFPlugIn aPlugIn in this.Values)
                {
                    if (!aPlugIn.IsAPI)
                    {
                        strReturn.Add(aPlugIn.AssemblyPath);
                    }
                }
                return strReturn;
            }
        }

        public bool UnloadPlugInByPath(string plugInPath)
        {
            return UnloadPlugIn(ScanToPDFPlugIn.GetIdFromPath(plugInPath));
        }

        public bool UnloadPlugIn(string plugInId)
        {
            if (!string.IsNullOrEmpty(plugInId) && this.ContainsKey(plugInId))
            {
                ScanToPDFPlugIn aPlugIn = this[plugInId];
                if (aPlugIn != null)
                {
                    // Unload is only signalled when the assembly was loaded. The entry is removed
                    // in either case, and true means only that the Id existed.
                    if (aPlugIn.Loaded)
                    {
                        aPlugIn.TriggerUnload(_InternalScanToPDFInstance);
                    }
                    this.Remove(aPlugIn.Id);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The plug-ins (API plug-ins aside) whose licence module the licence does not hold.
        /// </summary>
        public List<ScanToPDFPlugIn> UnlicencedPlugInsCollection
        {
            get
            {
                List<ScanToPDFPlugIn> unlicensed = new List<ScanToPDFPlugIn>();
                ScanToPDFLicence licence = _InternalScanToPDFInstance.ScanToPDFLicence;
                if (licence != null)
                {
                    // Plug-ins are matched to unlicensed modules by their Assembly object, so a
                    // plug-in not yet loaded, with a null Assembly, is never listed. A null
                    // licence yields an empty list.
                    List<System.Reflection.Assembly> assemblies = new List<System.Reflection.Assembly>();
                    foreach (ModuleEventArgs module in licence.GetUnlicensedModules())
                    {
                        assemblies.Add(module.Assembly);
                    }
                    foreach (ScanToPDFPlugIn aPlugIn in this.Values)
                    {
                        if (!aPlugIn.IsAPI && aPlugIn.Assembly != null && assemblies.Contains(aPlugIn.Assembly))
                        {
                            unlicensed.Add(aPlugIn);
                        }
                    }
                }
                return unlicensed;
            }
        }

        /// <summary>
        /// A loaded module asks for the programming interface (ScanToPDFAPI) licence.
        /// </summary>
        public bool IsAPIEnabled
        {
            get { return _InternalScanToPDFInstance.ScanToPDFLicence != null && _InternalScanToPDFInstance.ScanToPDFLicence.IsAPIEnabled; }
        }

        /// <summary>
        /// A plug-in asked for the document profile selector module.
        /// </summary>
        public bool IsDocumentProfileSelectorEnabled
        {
            get { return _InternalScanToPDFInstance.DocumentProfiles != null && _InternalScanToPDFInstance.DocumentProfiles.IsSelectorAvailable; }
        }

        public ScanToPDFPlugIn GetPlugInByPath(string plugInPath)
        {
            // The path is reduced to its Id first, so any path with the same file name finds the
            // entry. Null is returned when nothing matches.
            string pluginID = ScanToPDFPlugIn.GetIdFromPath(plugInPath);
            if (this.ContainsKey(pluginID))
            {
                return this[pluginID];
            }
            return null;
        }

        #endregion

    }

}
