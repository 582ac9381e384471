/*
 * Event arguments that pass a localiser along with the ScanToPDF instance, which goes to the base
 * event-argument class.
 */
using ScanToPDF.Plugin;

namespace Vallator.Core.Localisation
{
    public class LanguageEventArgs : ScanToPDFBaseEventArgs
    {
        public ILocaliser Localiser { get; private set; }

        public LanguageEventArgs(IScanToPDF scanToPDFInstance, ILocaliser localiser)
            : base(scanToPDFInstance)
        {
            Localiser = localiser;
        }
    }
}
