/*
 * Declares the empty EmptyHelper class in the PdfSupport namespace.
 */
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Cos;

namespace PdfSupport
{
    class EmptyHelper
    {
    }
}
