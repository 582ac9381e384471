// ============================================================
// CLASS - IScanToPDFPlugIn
// Extension API - Interface for the interface layer between the PlugIn and the BPO
// ============================================================

namespace ScanToPDF.Plugin
{
    // This interface is the main interface for Scan To PDF binaries.
    public interface IScanToPDFPlugIn
    {
        #region Public properties

        /// <summary>
        /// The public property for the plugin name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The detailed plugin comment
        /// </summary>
        string Comment { get; }
        #endregion

        /// <summary>
        /// Performs any plugin initialisation required
        /// </summary>
        void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs);

        /// <summary>
        /// Provides an event at this point to tidy up a plugin so it can exit cleanly
        /// </summary>
        void Unload(object sender, PlugInUnloadEventArgs plugInLoadEventArgs);
    }
}
