/*
 * Wraps a rich media parameters dictionary and exposes its /FlashVars string. A new one is typed,
 * bound to /Background, and given a /Settings dictionary with /Length 0 and an empty /FlashVars.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaParameters
    {
        internal RichMediaParameters()
        {
            PDFDictionary pdfDictionary = new PDFDictionary();
            pdfDictionary.SetInt("/Length", 0);
            this.parametersObject = new PDFCosObject();
            this.parametersObject.Dictionary.SetName("/Type", "/RichMediaParams");
            this.parametersObject.Dictionary.SetName("/Binding", "/Background");
            this.parametersObject.Dictionary.SetDictionary("/Settings", pdfDictionary);
            this.parametersObject.Dictionary.SetString("/FlashVars", "");
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaParameters(PDFCosObject richMediaParametersObject)
        {
            // A loaded dictionary is used as is, with no defaults added.
            this.parametersObject = richMediaParametersObject;
        }

        internal PDFCosObject RichMediaParametersObject
        {
            get { return this.parametersObject; }
            set { this.parametersObject = value; }
        }

        internal string FlashVariables
        {
            // A missing key reads as an empty string, and the setter stores null as an empty
            // string, so null is never written.
            get { return this.parametersObject.Dictionary.GetValue("/FlashVars", ""); }
            set { this.parametersObject.Dictionary.SetString("/FlashVars", (value != null) ? value : ""); }
        }

        private PDFCosObject parametersObject;
    }
}
