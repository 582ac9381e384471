// ============================================================
// CLASS - IScanToPDFPlugInSettings
// Extension API - Interface to support the creation of plugin 
//                 settings pages to expand the BPO
//
// ============================================================

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Interface to support the creation of plugin settings pages to expand the
    /// Business Process Options (BPO) UI; that is, Options.
    /// </summary>
    public interface IScanToPDFPlugInSettings
    {
        /// <summary>
        /// Each page returned here is added to the Options UI; an empty array adds no pages.
        /// </summary>
        Vallator.Gui.OptionsDialog.PropertyPage[] PropertyPages
        {
            get;
        }
    }
}
