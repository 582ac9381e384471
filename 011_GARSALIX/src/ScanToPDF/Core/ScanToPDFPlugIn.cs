using System;
using System.IO;
using System.Reflection;

using Vallator;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
    /// <summary>
    /// Wraps one plugin assembly: path and Id, the loaded Assembly and the activated
    /// IScanToPDFPlugIn instance.
    /// </summary>
    public class ScanToPDFPlugIn
    {
        internal bool IsAPI { get; private set; }
        /// <summary>
        /// Gets the ScanToPDF instance hosting the plugin.
        /// </summary>
        /// <value>
        /// The scan to PDF instance.
        /// </value>
        public IScanToPDF ScanToPDFInstance { get; private set; }
        /// <summary>
        /// Plugin unique Id.
        /// 
        /// This is the lower case version of the filename with no extension.
        /// Lower case is used as this helps avoid issues in sorting, comparisons, and  Dictionary issues relative to case.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string Id => GetIdFromPath(this.AssemblyPath);
        /// <summary>
        /// Gets the file path.
        /// If null or only set to a filename without path, the ScanToPDF application will run from it's current folder.
        /// You can also set an absolute path.
        /// </summary>
        /// <value>
        /// The assembly path.
        /// </value>
        public string AssemblyPath { get; private set; }
        /// <summary>
        /// Gets the effective plugin absolute path.
        /// This is a resolved version of <see cref="AssemblyPath"/> which will usually result from an absolute path or a relative path from the ScanToPDF application folder.
        /// </summary>
        public string AbsolutePath => ScanToPDFCore.ExpandPathRelativeToApplicationFolder(AssemblyPath);
        /// <summary>
        /// Gets the name of the plugin.
        /// The plugin name is only not null if the plugin is loaded.
        /// </summary>
        /// <value>
        /// The name of the plugin.
        /// </value>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the assembly for the plugin.
        /// This property will only be non-null when the assembly is loaded into memory.
        /// </summary>
        /// <value>
        /// The assembly.
        /// </value>
        public Assembly Assembly { get; private set; }
        public IScanToPDFPlugIn ActivatedInstance { get; private set; }
        /// <summary>
        /// Set when the instance was activated by the API plugin constructor; its Load is then not called.
        /// </summary>
        private bool LoadExecuted;
        /// <summary>
        /// All API plugins and plugins beginning stpe- will not appear in the list in the UI.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible { get { return (IsAPI || Path.GetFileName(AbsolutePath).StartsWith("stpe-")) ? false : true; } }
        /// <summary>
        /// Property to know if plugin is running in 32 or 64 bit process.
        /// </summary>
        /// <value>
        /// <c>true</c> if [runs in64 bit]; otherwise, <c>false</c>.
        /// </value>
        public bool RunsIn64Bit => true;
        /// <summary>
        /// A plugin is loaded if an attempt to load the assembly in memory has been successfully executed.
        /// Note that the assembly Loaded flag doesn't mean it has also been activated.
        /// </summary>
        /// <value>
        /// <c>true</c> if loaded; otherwise, <c>false</c>.
        /// </value>
        public bool Loaded { get { return (Assembly != null); } }
        /// <summary>
        /// A plugin version according to it's assembly version info.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version
        {
            // Reads the version from the file's metadata without loading it; an empty path or any
            // failure gives an empty string.
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(AssemblyPath))
                    {
                        AssemblyName aName = AssemblyName.GetAssemblyName(AssemblyPath);
                        if (aName != null)
                            return aName.Version.ToString();
                    }
                }
                catch { }
                return string.Empty;
            }
        }

        private ScanToPDFPlugIn(IScanToPDF scanToPDFInstance)
        {
            ScanToPDFInstance = scanToPDFInstance;
            AssemblyPath = string.Empty;
            IsAPI = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanToPDFPlugIn"/> class.
        /// This constructor doesn't load assembly.
        /// </summary>
        /// <param name="scanToPDFInstance">The scan to PDF instance.</param>
        /// <param name="plugInPath">The plug in path.</param>
        public ScanToPDFPlugIn(IScanToPDF scanToPDFInstance, string plugInPath)
            : this(scanToPDFInstance)
        {
            Name = string.Empty;
            AssemblyPath = plugInPath;
            Assembly = null;
            ActivatedInstance = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanToPDFPlugIn"/> class.
        /// This constructor will activate the API plugin.
        /// </summary>
        internal ScanToPDFPlugIn(IScanToPDF scanToPDFInstance, Assembly assembly)
            : this(scanToPDFInstance)
        {
            // API plugins are activated at construction and LoadExecuted is set, so
            // ActivateInstance later never calls their Load.
            AssemblyPath = assembly.Location;
            Assembly = assembly;
            IsAPI = true;
            try
            {
                Type plugType = GetPlugTypeImplementation(assembly.CodeBase, assembly, typeof(IScanToPDFPlugIn), true);
                ActivatedInstance = (IScanToPDFPlugIn)ActivateTypeClass(typeof(IScanToPDFPlugIn), plugType);
                LoadExecuted = true;
                if (ActivatedInstance != null)
                {
                    Name = ActivatedInstance.Name;
                }
            }
            catch { }
        }

        /// <summary>
        /// Id is the lower-cased file name without extension, e.g. "C:\Plugins\MyPlug.DLL" gives
        /// "myplug"; paths in different folders with the same file name collide.
        /// </summary>
        public static string GetIdFromPath(string plugInPath)
        {
            return Path.GetFileNameWithoutExtension(plugInPath).ToLower();
        }

        /// <summary>
        /// Loads the plugin in memory and retreives it's name.
        /// </summary>
        /// <returns><c>true</c> if assembly was successfully loaded</returns>
        public bool LoadAssembly()
        {
            Assembly = LoadAssembly(AbsolutePath);
            return (Assembly != null);
        }

        /// <summary>
        /// A missing file or a load failure shows an error box and returns null; the type lookup is
        /// done here only to report bad plugins early.
        /// </summary>
        private Assembly LoadAssembly(string plugInPath)
        {
            if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                ScanToPDFInstance.WriteLine("LoadAssembly(" + plugInPath + ");");
            Assembly assemblyLoaded = null;
            try
            {
                if (File.Exists(plugInPath))
                {
                    // LoadFile loads from the exact path, so the plugin's own dependencies are
                    // found through the AssemblyResolve handler hooked in
                    // GetPlugTypeImplementation.
                    assemblyLoaded = Assembly.LoadFile(plugInPath);
                }
                else
                {
                    ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, ScanToPDFInstance.Localiser.ResourceString("Error.PlugIn.Missing", ScanToPDFInstance.VallatorProductName, plugInPath, string.Empty), null);
                    return null;
                }
                if (assemblyLoaded != null)
                {
                    if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                        ScanToPDFInstance.WriteLine("GetPlugTypeImplementationStart(" + plugInPath + ");");
                    GetPlugTypeImplementation(plugInPath, assemblyLoaded, typeof(IScanToPDFPlugIn), true);
                    if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                        ScanToPDFInstance.WriteLine("GetPlugTypeImplementationEnd(" + plugInPath + ");");
                }
            }
            catch (FileNotFoundException exc)
            {
                ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, ScanToPDFInstance.Localiser.ResourceString("Error.PlugIn.Missing", ScanToPDFInstance.VallatorProductName, plugInPath, exc.Message), null);
            }
            catch (Exception exc)
            {
                ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, ScanToPDFInstance.Localiser.ResourceString("Error.InvalidAssembly", plugInPath, exc.Message), null);
                if (ScanToPDFInstance.TraceSwitch.TraceError)
                    ScanToPDFInstance.WriteLine(plugInPath + " " + exc.Message);
            }
            finally
            {
                if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                    ScanToPDFInstance.WriteLine("Finished Assembly Load(" + plugInPath + ");");
            }
            return assemblyLoaded;
        }

        /// <summary>
        /// Does nothing if an instance is already activated. A PluginLoadException returns its own
        /// ErrorAction; all other failures fall through to evArgs.ErrorAction.
        /// </summary>
        public PlugInLoadErrorAction ActivateInstance(IScanToPDF scanToPDFInstance, PlugInLoadEventArgs evArgs)
        {
            if (ActivatedInstance == null)
            {
                // Uses the already loaded Assembly; if LoadAssembly was never called, Assembly is
                // null and no type is found.
                Type plugType = GetPlugTypeImplementation(AssemblyPath, Assembly, typeof(IScanToPDFPlugIn), false);
                if (plugType != null)
                {
                    ActivatedInstance = (IScanToPDFPlugIn)ActivateTypeClass(typeof(IScanToPDFPlugIn), plugType);
                    if (ActivatedInstance != null)
                    {
                        if (!LoadExecuted)
                        {
                            Name = ActivatedInstance.Name;
                            try
                            {
                                ActivatedInstance.Load(scanToPDFInstance
                                    , evArgs
                                    );
                            }
                            catch (PluginLoadException e)
                            {
                                return e.ErrorAction;
                            }
                            catch (InvalidCastException eInvalidCastException)
                            {
                                //wrong version of DLL
                                string failedDLLPath = "";
                                ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, ScanToPDFInstance.Localiser.ResourceString("Error.PlugIn.Interface", ScanToPDFInstance.VallatorProductName, failedDLLPath, typeof(IScanToPDFPlugIn).Name, eInvalidCastException.Message), null);
                            }
                            catch (Exception e)
                            {
                                if (ScanToPDFInstance.TraceSwitch.TraceError)
                                    ScanToPDFInstance.WriteLine(string.Format("LoadPlugInterface Exception {0}", e.Message));
                            }
                        }
                    }
                }
            }
            return evArgs.ErrorAction;
        }

        /// <summary>
        /// Exceptions thrown by a plugin's Unload are swallowed so one plugin cannot stop the
        /// others from unloading.
        /// </summary>
        public void TriggerUnload(IScanToPDF scanToPDFInstance)
        {
            if (ActivatedInstance != null)
            {
                try
                {
                    ActivatedInstance.Unload(scanToPDFInstance, new PlugInUnloadEventArgs(scanToPDFInstance));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns the first exported non-abstract type assignable to requiredType, or null; if
        /// several qualify, the order of GetExportedTypes decides which one is used.
        /// </summary>
        private Type GetPlugTypeImplementation(string assemblyPath, Assembly assembly, Type requiredType, bool displayErrors)
        {
            Type typImplementation = null;

            if (assembly != null)
            {
                // The resolve handler is process-wide and is hooked once, on the first type
                // lookup, before GetExportedTypes forces dependencies to be resolved.
                if (!CurrentDomain_AssemblyResolveHooked)
                {
                    CurrentDomain_AssemblyResolveHooked = true;
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
                }
                Type[] types = null;
                try
                {
                    types = assembly.GetExportedTypes();
                }
                catch (ReflectionTypeLoadException reflectErr)
                {
                    if (reflectErr.LoaderExceptions != null)
                    {
                        foreach (Exception ex in reflectErr.LoaderExceptions)
                        {
                            // The same message, built from the outer exception, is emitted once
                            // per loader exception.
                            string error = GetGetTypeError(reflectErr, assemblyPath, requiredType.FullName);

                            if (ScanToPDFInstance.TraceSwitch.TraceError)
                            {
                                ScanToPDFInstance.WriteLine(error);
                            }
                            if (displayErrors)
                            {
                                ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, error, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string error = GetGetTypeError(ex, assemblyPath, requiredType.FullName);

                    if (ScanToPDFInstance.TraceSwitch.TraceError)
                    {
                        ScanToPDFInstance.WriteLine(error);
                    }
                    if (displayErrors)
                    {
                        ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, error, null);
                    }
                }
                if (types != null)
                {
                    if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                        ScanToPDFInstance.WriteLine(string.Format("Looking for assignable type for {0} {1}", requiredType.Module, requiredType.Assembly));
                    foreach (Type typ in types)
                    {
                        if (!typ.IsAbstract && requiredType.IsAssignableFrom(typ))
                        {
                            typImplementation = typ;
                            break;
                        }
                    }
                    if (ScanToPDFInstance.TraceSwitch.TraceVerbose && typImplementation != null)
                        ScanToPDFInstance.WriteLine(string.Format("Found: {0}", typImplementation));
                }
            }
            return typImplementation;
        }

        /// <summary>
        /// Static so the handler is added to the AppDomain only once across all plugin instances.
        /// </summary>
        static bool CurrentDomain_AssemblyResolveHooked;
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assemblyLoaded = null;
            // Requests for the ScanToPDF assembly are answered with the executing assembly so
            // plugins bind to the host copy and not a second one.
            if (args.Name.StartsWith("ScanToPDF,"))
            {
                if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                    ScanToPDFCore.StaticWriteLine("AssemblyResolve returning ScanToPDF assembly");
                assemblyLoaded = Assembly.GetExecutingAssembly();
            }
            else if (args.Name.StartsWith("QWhale."))
            {//QWhale.Label.dll is not .net assembly (uses unmanaged API) to solve it we ignore it now and excplicitely load it later
                // Returning null leaves these assemblies unresolved by this handler.
                return null;
            }
            else
            {
                // A full-name match with an assembly already in the domain avoids loading a second
                // copy through LoadFile.
                assemblyLoaded = FindInAlreadyLoaded(args.Name);
                if (assemblyLoaded == null)
                {
                    var assembly = new AssemblyName(args.Name);
                    var assemblyName = assembly.Name;
                    if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                        ScanToPDFCore.StaticWriteLine("CurrentDomain_AssemblyResolve + " + args.Name + " " + assemblyName);
                    string requestedAssemblyPath = null;
                    if (string.Compare(assemblyName, "DTK.BarReader", true) == 0)
                    {
                        if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                            ScanToPDFCore.StaticWriteLine("Find DTK.BarReader!");
                        // This assembly is taken from a subfolder matching the process bitness,
                        // e.g. a 64-bit process uses Plugins\DTK\x64\DTK.BarReader.dll.
                        string target = System.Environment.Is64BitProcess ? Path.Combine("DTK", "x64") : Path.Combine("DTK", "x86");
                        requestedAssemblyPath = Path.Combine(Path.Combine(ScanToPDFCore.StaticPluginsFolder, target), "DTK.BarReader.dll");
                        if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                            ScanToPDFCore.StaticWriteLine("DTK.BarReader path=" + requestedAssemblyPath);
                    }
                    else
                    {
                        int index = args.Name.IndexOf(',');
                        if (index > 0)
                        {
                            var name = args.Name.Substring(0, index);
                            requestedAssemblyPath = Path.Combine(ScanToPDFCore.StaticPluginsFolder, name + ".dll");
                            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                                ScanToPDFCore.StaticWriteLine("dllPath=" + requestedAssemblyPath);
                        }
                    }
                    // File.Exists returns false for a null path, so a name without a comma
                    // resolves to null.
                    if (File.Exists(requestedAssemblyPath))
                    {
                        try
                        {
                            assemblyLoaded = Assembly.LoadFile(requestedAssemblyPath);
                            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                                ScanToPDFCore.StaticWriteLine(assemblyName + " loaded from: " + requestedAssemblyPath);
                        }
                        catch (Exception exc)
                        {
                            if (ScanToPDFCore.StaticTraceSwitch.TraceError)
                                ScanToPDFCore.StaticWriteLine("Exception loading " + assemblyName + " from " + requestedAssemblyPath + "\n" + exc.Message);
                        }
                    }
                }
            }
            return assemblyLoaded;
        }

        /// <summary>
        /// Compares full display names exactly, so a different version or public key token is not
        /// treated as a match.
        /// </summary>
        private static Assembly FindInAlreadyLoaded(string assemblyName)
        {
            foreach (var assem in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assem.FullName == assemblyName)
                {
                    if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                        ScanToPDFCore.StaticWriteLine(assemblyName + " is already loaded");
                    return assem;
                }
            }
            return null;
        }

        private string GetGetTypeError(Exception ex, string assemblyPath, string typename)
        {
            string strExceptionMessage = string.Empty;
            if (ex.InnerException != null)
            {
                strExceptionMessage += "\n" + ex.InnerException.Message;
            }
            if (ex.StackTrace != null)
            {
                strExceptionMessage += "\n" + ex.StackTrace;
            }
            return ScanToPDFInstance.Localiser.ResourceString("Error.PlugIn.Load", ScanToPDFInstance.VallatorProductName, assemblyPath, typename, ex.Message + " " + strExceptionMessage);
        }

        /// <summary>
        /// Requires a public parameterless constructor; a failure shows an error box and returns
        /// null.
        /// </summary>
        private object ActivateTypeClass(Type requiredType, Type typeClass)
        {
            object plugin = null;
            try
            {
                plugin = Activator.CreateInstance(typeClass);
            }
            catch (Exception exc)
            {
                ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Error, ScanToPDFInstance.Localiser.ResourceString("Error.PlugIn.Create", ScanToPDFInstance.VallatorProductName, AssemblyPath, requiredType.Name, exc.Message), null);
            }
            return plugin;
        }
    }




}
