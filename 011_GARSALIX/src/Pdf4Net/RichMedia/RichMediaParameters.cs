using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    /// <summary>
    /// Wraps a Flash parameters dictionary.
    /// </summary>
    internal class RichMediaParameters
    {
        internal RichMediaParameters()
        {
            PDFDictionary pdfDictionary = new PDFDictionary();
            // /Settings starts as an empty dictionary whose /Length is 0.
            pdfDictionary.enk("/Length", 0);
            this.parametersObject = new PDFCosObject();
            this.parametersObject.Dictionary.enl("/Type", "/RichMediaParams");
            this.parametersObject.Dictionary.enl("/Binding", "/Background");
            this.parametersObject.Dictionary.enn("/Settings", pdfDictionary);
            // /FlashVars starts empty rather than absent so the getter's default and the stored
            // value agree.
            this.parametersObject.Dictionary.pdf4net_symbol05("/FlashVars", "");
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaParameters(PDFCosObject richMediaParametersObject)
        {
            this.parametersObject = richMediaParametersObject;
        }

        internal PDFCosObject RichMediaParametersObject
        {
            get { return this.parametersObject; }
            set { this.parametersObject = value; }
        }

        internal string FlashVariables
        {
            get { return this.parametersObject.Dictionary.pdf4net_symbol01("/FlashVars", ""); }
            // Null is stored as an empty string, so the key is always present after a set.
            set { this.parametersObject.Dictionary.pdf4net_symbol05("/FlashVars", (value != null) ? value : ""); }
        }

        private PDFCosObject parametersObject;
    }
}
