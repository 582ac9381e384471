/*
 * Carries one plug-in's answer when the host asks which licence modules are required: its
 * assembly, the plug-in object, the module ID flags and an optional comment. It also derives a
 * short name, a lower-case id and the assembly file path and name from the assembly. Both
 * constructors set the trigger to DetermineModulesToLicense. ModuleInternalEventArgs adds a test
 * for the API flag among the requested modules.
 */
using System;
using System.IO;
using System.Reflection;

using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    public class ModuleEventArgs : ScanToPDFJobBaseEventArgs {
        public Assembly Assembly { get; set; }
        public IScanToPDFPlugIn PlugIn { get; set; }
        public ScanToPDFModule.ScanToPDFModuleID LicenseRequirementModuleIDs { get; set; }
        public string Comment { get; set; }

        public ModuleEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance) {
            EventTriggerId = EventTriggerId.DetermineModulesToLicense;
            Assembly = null;
            LicenseRequirementModuleIDs = ScanToPDFModule.ScanToPDFModuleID.None;
            Comment = null;
        }

        /// <summary>
        /// The copy constructor copies Assembly, LicenseRequirementModuleIDs and Comment, but not
        /// PlugIn, which stays unset on the copy.
        /// </summary>
        public ModuleEventArgs(ModuleEventArgs module) : base(module.ScanToPDFInstance) {
            EventTriggerId = EventTriggerId.DetermineModulesToLicense;
            Assembly = module.Assembly;
            LicenseRequirementModuleIDs = module.LicenseRequirementModuleIDs;
            Comment = module.Comment;
        }

        public bool HasComment {
            get {
                return !string.IsNullOrEmpty(Comment);
            }
        }

        /// <summary>
        /// Assembly.ToString gives the full display name, so the simple name is the text before the
        /// first comma. For example, "Foo, Culture=neutral" gives "Foo". When the comma is at index
        /// 0 or there is no comma, the whole string is returned, and with no assembly the result is
        /// empty.
        /// </summary>
        public string Name {
            get {
                if (Assembly != null) {
                    string name = Assembly.ToString();
                    int commaIndex = name.IndexOf(',');
                    if (commaIndex > 0) {
                        name = name.Substring(0, commaIndex);
                   }
                    return name;
                } else {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Lower-cased file name of the assembly with its last extension removed. For example,
        /// "C:\Plugins\Foo.Bar.dll" gives "foo.bar".
        /// </summary>
        public string Id {
            get {
                return Path.GetFileNameWithoutExtension(AssemblyFilePath).ToLowerInvariant();
            }
        }

        public string AssemblyFilePath {
            get {
                return ScanToPDFCore.GetPathFromAssembly(Assembly);
            }
        }

        public string AssemblyFileName {
            get {
                return Path.GetFileName(AssemblyFilePath);
            }
        }
    }

    internal class ModuleInternalEventArgs : ModuleEventArgs {
        internal ModuleInternalEventArgs(ModuleEventArgs moduleEventArgs) : base(moduleEventArgs) {}

        /// <summary>
        /// LicenseRequirementModuleIDs is tested as bit flags: the result is true whenever the
        /// ScanToPDFAPI bit is set, whatever other bits are present.
        /// </summary>
        internal bool IsAPIEnabled {
            get {
                return ((LicenseRequirementModuleIDs & ScanToPDFModule.ScanToPDFModuleID.ScanToPDFAPI) != 0);
            }
        }
    }
}
