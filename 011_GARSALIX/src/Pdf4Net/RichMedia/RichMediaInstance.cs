/*
 * Wraps a rich media instance dictionary, tying a RichMediaParameters object to /Params and a file
 * specification to /Asset. A new instance is typed with a Flash subtype and gets default
 * parameters but no asset. The loading constructor reads both keys, accepting each as an indirect
 * object or a direct dictionary, and wraps what it finds.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaInstance
    {
        internal RichMediaInstance()
        {
            this.instanceObject = new PDFCosObject();
            this.instanceObject.Dictionary.SetName("/Type", "/RichMediaInstance");
            this.instanceObject.Dictionary.SetName("/Subtype", "/Flash");
            // Setting through the property rather than the field puts the new parameters
            // dictionary under /Params.
            Parameters = new RichMediaParameters();
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaInstance(PDFCosObject richMediaInstanceObject)
        {
            this.instanceObject = richMediaInstanceObject;
            PDFCosObject pdfCosObject = richMediaInstanceObject.Dictionary["/Params"] as PDFCosObject;
            if (pdfCosObject == null)
            {
                PDFDictionary pdfDictionary = richMediaInstanceObject.Dictionary["/Params"] as PDFDictionary;
                if (pdfDictionary != null)
                {
                    pdfCosObject = new PDFCosObject(pdfDictionary);
                }
            }

            if (pdfCosObject != null)
            {
                this.parameters = new RichMediaParameters(pdfCosObject);
            }

            // With no /Asset, or one of another type, Asset stays null, as it does after the
            // parameterless constructor.
            PDFCosObject pdfCosObject2 = richMediaInstanceObject.Dictionary["/Asset"] as PDFCosObject;
            if (pdfCosObject2 == null)
            {
                PDFDictionary pdfDictionary2 = richMediaInstanceObject.Dictionary["/Asset"] as PDFDictionary;
                if (pdfDictionary2 != null)
                {
                    pdfCosObject2 = new PDFCosObject(pdfDictionary2);
                }
            }

            if (pdfCosObject2 != null)
            {
                this.asset = new GARSALIX.Components.PDF4NET.PDFFileSpecification(pdfCosObject2);
            }
        }

        internal PDFCosObject RichMediaInstanceObject
        {
            get { return this.instanceObject; }
            // Swapping the object leaves Parameters and Asset wrapping the objects read before.
            set { this.instanceObject = value; }
        }

        internal RichMediaParameters Parameters
        {
            get { return this.parameters; }
            set
            {
                this.parameters = value;
                if (this.parameters != null)
                {
                    this.instanceObject.Dictionary["/Params"] = this.parameters.RichMediaParametersObject;
                }
                else
                {
                    this.instanceObject.Dictionary["/Params"] = null;
                }
            }
        }

        internal GARSALIX.Components.PDF4NET.PDFFileSpecification Asset
        {
            get { return this.asset; }
            set
            {
                this.asset = value;
                if (this.asset != null)
                {
                    this.instanceObject.Dictionary["/Asset"] = this.asset.FileSpecificationObject;
                }
                else
                {
                    // Null sets /Asset to null rather than leaving the previous specification in
                    // place.
                    this.instanceObject.Dictionary["/Asset"] = null;
                }
            }
        }

        private PDFCosObject instanceObject;

        private RichMediaParameters parameters;

        private GARSALIX.Components.PDF4NET.PDFFileSpecification asset;
    }
}
