using System;
using System.Collections.Generic;

namespace ScanToPDF.Core
{
    /// <summary>
    /// Wrapper for a list of ScanToPDF Modules
    /// </summary>
    internal class ScanToPDFModuleCollection : Dictionary<string, ScanToPDFModule>
    {
        private ScanToPDFCore scanToPDFCore { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanToPDFModuleCollection"/> class.
        /// </summary>
        /// <param name="internalScanToPDFInstance">The internal scan to PDF instance.</param>
        internal ScanToPDFModuleCollection(ScanToPDFCore internalScanToPDFInstance)
        {
            scanToPDFCore = internalScanToPDFInstance;
        }

        /// <summary>
        /// Gets the product module.
        /// </summary>
        /// <returns></returns>
        internal ScanToPDFModule GetProductModule()
        {
            // When IsScanToEmail is set, the email module is returned or null, and the ScanToPDF
            // search is skipped.
            if (scanToPDFCore.IsScanToEmail)
            {
                return GetModule(ScanToPDFModule.ScanToPDFModuleID.ScanToEmail);
            }
            // Returns the first module holding the ScanToPDF id, in the dictionary's enumeration
            // order.
            foreach (ScanToPDFModule m in this.Values)
            {
                if (m.ContainsModuleId(ScanToPDFModule.ScanToPDFModuleID.ScanToPDF))
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <returns></returns>
        internal ScanToPDFModule GetModule(ScanToPDFModule.ScanToPDFModuleID moduleID)
        {
            // Returns the first module holding the id, or null when none does.
            foreach (ScanToPDFModule module in this.Values)
            {
                if (module.ContainsModuleId(moduleID))
                {
                    return module;
                }
            }
            return null;
        }

        internal string LicenceeName
        {
            get
            {
                // Returns the first non-empty licensee name found, so with several licensed
                // modules the result depends on enumeration order; empty string when none has one.
                foreach (ScanToPDFModule m in this.Values)
                {
                    if (String.IsNullOrEmpty(m.LicenseeName) == false)
                    {
                        return m.LicenseeName;
                    }
                }
                return String.Empty;
            }
        }
    }
}
