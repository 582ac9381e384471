/*
 * Wraps a list of text runs as a read-only collection that only library code can construct.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Text;

namespace GARSALIX.Components.PDF4NET.Text
{
	public class PDFTextRunCollection : ReadOnlyCollection<PDFTextRun>
	{
          internal PDFTextRunCollection(IList<PDFTextRun> textRuns) : base(textRuns){}      
           
    }
}
