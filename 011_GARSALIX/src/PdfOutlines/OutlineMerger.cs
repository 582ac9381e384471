/*
 * Appends one document's outline item chain to another's. MergeOutlines first points the source
 * items' page targets at the imported page objects, then links the source chain onto the
 * destination's /First and /Last. RemapDestinations runs a depth-first walk with an explicit
 * stack, and RemapSiblings handles one /Next chain, pushing each item's /First child for later.
 */
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace PdfOutlines
{
    class OutlineMerger
    {
        /// <summary>
        /// Copies the outline items to the destination.
        /// </summary>
        /// <param name="destination">the destination Outlines</param>
        /// <param name="source">the source Outlines</param>
        /// <param name="pages">the document's pages.</param>
        internal static void MergeOutlines(PDFDictionary destination, PDFDictionary source, PDFImportedPage[] pages)
        {
            PDFCosObject destFirst = destination.GetValue("/First", (PDFCosObject)null);
            PDFCosObject destLast = destination.GetValue("/Last", (PDFCosObject)null);

            PDFCosObject sourceFirst = source.GetValue("/First", (PDFCosObject)null);
            PDFCosObject sourceLast = source.GetValue("/Last", (PDFCosObject)null);

            // A source without both /First and /Last leaves everything unchanged.
            if (sourceFirst == null || sourceLast == null)
                return;

            RemapDestinations(sourceFirst, pages);

            // An empty destination takes the source chain as its own; otherwise the chain is
            // linked after the destination's last item through /Next and /Prev. In both cases only
            // the first and last source items lose /Parent.
            if (destFirst == null || destLast == null)
            {
                destination["/First"] = sourceFirst;
                sourceFirst.Dictionary.RemoveObject("/Parent");

                destination["/Last"] = sourceLast;
                sourceLast.Dictionary.RemoveObject("/Parent");
            }
            else
            {
                destLast.Dictionary["/Next"] = sourceFirst;
                sourceFirst.Dictionary["/Prev"] = destLast;
                sourceFirst.Dictionary.RemoveObject("/Parent");
                sourceLast.Dictionary.RemoveObject("/Parent");
                destination["/Last"] = sourceLast;
            }
        }




        private static void RemapDestinations(PDFCosObject item, PDFImportedPage[] pages)
        {
            HashSet<PDFCosObject> visited = new HashSet<PDFCosObject>();
            Stack<PDFCosObject> pending = new Stack<PDFCosObject>();
            pending.Push(item);

            while (pending.Count > 0)
            {
                item = pending.Pop();
                RemapSiblings(item, pages, visited, pending);
            }
        }

        private static void RemapSiblings(PDFCosObject item, PDFImportedPage[] pages, HashSet<PDFCosObject> visited, Stack<PDFCosObject> pending)
        {
            // The walk ends at an item already in the visited set.
            while (item != null && visited.Add(item))
            {
                // The target comes from /Dest, or from the /D of a /GoTo action when /Dest is not
                // an array.
                PDFArray dest = item.Dictionary["/Dest"] as PDFArray;

                if (dest == null)
                {
                    PDFDictionary action = item.Dictionary.GetValue("/A", (PDFDictionary)null);
                    if (action != null && action.GetValue("/S", "") == "/GoTo")
                        dest = action["/D"] as PDFArray;
                }
                if (dest != null)
                {
                    // Entry 0 is the page; it is replaced by the imported page whose source object
                    // ID matches, and kept when none matches.
                    PDFCosObject targetPage = dest.GetItem(0) as PDFCosObject;
                    if (targetPage != null)
                        for (int i = 0; i < pages.Length; i++)
                            if (targetPage.SourceObjectID == pages[i].GraphicsContainerObject.SourceObjectID)
                            {
                                dest[0] = pages[i].GraphicsContainerObject;
                                break;
                            }
                }

                // Children are pushed for RemapDestinations to process later, avoiding recursion.
                PDFCosObject firstChild = item.Dictionary.GetValue("/First", (PDFCosObject)null);
                if (firstChild != null)
                    pending.Push(firstChild);

                item = item.Dictionary.GetValue("/Next", (PDFCosObject)null);
            }
        }
    }
}
