/*
 * PDF names for the keys and values of annotation dictionaries, kept as string constants in one
 * place. Each value carries its leading slash, the same form as the literal keys PDFAnnotation
 * passes to the dictionary, such as "/AP".
 */
namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Keys and values of annotation dictionaries, as the PDF names the raw annotation dictionary takes.
    /// </summary>
    internal static class PDFCosName
    {
        internal const string A = "/A";

        internal const string AP = "/AP";

        internal const string BS = "/BS";

        internal const string Border = "/Border";

        internal const string CreationDate = "/CreationDate";

        internal const string D = "/D";

        internal const string Dest = "/Dest";

        internal const string H = "/H";

        internal const string I = "/I";

        internal const string IRT = "/IRT";

        internal const string Link = "/Link";

        internal const string MK = "/MK";

        internal const string Matrix = "/Matrix";

        /// <summary>
        /// Normal appearance entry inside /AP; PDFAnnotation builds its Appearance from the object
        /// stored here.
        /// </summary>
        internal const string N = "/N";

        internal const string Name = "/Name";

        internal const string Open = "/Open";

        internal const string R = "/R";

        internal const string RT = "/RT";

        internal const string Square = "/Square";

        internal const string Stamp = "/Stamp";

        internal const string State = "/State";

        internal const string StateModel = "/StateModel";

        internal const string Subj = "/Subj";

        /// <summary>
        /// CreateAnnotation switches on this entry; Link, Square, Stamp and Text below are among
        /// the values it matches.
        /// </summary>
        internal const string Subtype = "/Subtype";

        internal const string T = "/T";

        internal const string Text = "/Text";
    }
}
