using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Walks the field tree of the interactive form.
    /// </summary>
    internal static class XFAFieldHelper
    {
        /// <summary>
        /// Returns the top-level field of the tree that holds <paramref name="fieldObject"/>: the last
        /// ancestor below the form dictionary (the one with /Fields).
        /// </summary>
        internal static PDFCosObject GetTopParent(PDFCosObject fieldObject)
        {
            PDFCosObject obj = fieldObject;
            while (true)
            {
                PDFCosObject parent = obj.Dictionary.GetCosObject("/Parent", null);
                if (parent == null || parent.Dictionary.GetArray("/Fields", null) != null)
                {
                    break;
                }
                obj = parent;
            }
            return obj;
        }
    }
}
