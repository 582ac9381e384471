/*
 * Wraps the top-level rich media content dictionary, linking one RichMediaConfiguration through a
 * /Configurations array and one RichMediaAssets through /Assets. A new content object is typed and
 * built with a default configuration and empty assets. Those in turn build a Flash instance with
 * parameters, so one constructor call yields the whole nested tree. The loading constructor walks
 * the same keys in an existing dictionary and wraps what it finds. Where an entry is missing or of
 * another type, the matching property is left null.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaContent
    {
        internal RichMediaContent()
        {
            this.contentObject = new PDFCosObject();
            this.contentObject.Dictionary.SetName("/Type", "/RichMediaContent");
            // Both go through their setters so the child objects are written into the dictionary,
            // not only held in fields.
            this.Configuration = new RichMediaConfiguration();
            this.Assets = new RichMediaAssets();
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaContent(PDFCosObject richMediaContentObject)
        {
            this.contentObject = richMediaContentObject;
            PDFArray arrayObject = richMediaContentObject.Dictionary["/Configurations"] as PDFArray;
            if (arrayObject != null && arrayObject.Length > 0)
            {
                // Only the first configuration is loaded; later array entries stay in the
                // dictionary but get no wrapper.
                PDFCosObject pdfCosObject = arrayObject[0] as PDFCosObject;
                if (pdfCosObject == null)
                {
                    PDFDictionary pdfDictionary = arrayObject[0] as PDFDictionary;
                    if (pdfDictionary != null)
                    {
                        pdfCosObject = new PDFCosObject(pdfDictionary);
                    }
                }

                if (pdfCosObject != null)
                {
                    this.configuration = new RichMediaConfiguration(pdfCosObject);
                }
            }

            // Like the configuration entry, /Assets is accepted as an indirect object or as a
            // direct dictionary, which is wrapped.
            PDFCosObject dictObj = richMediaContentObject.Dictionary["/Assets"] as PDFCosObject;
            if (dictObj == null)
            {
                PDFDictionary pdfDictionary2 = richMediaContentObject.Dictionary["/Assets"] as PDFDictionary;
                if (pdfDictionary2 != null)
                {
                    dictObj = new PDFCosObject(pdfDictionary2);
                }
            }

            if (dictObj != null)
            {
                this.assets = new RichMediaAssets(dictObj);
            }
        }

        internal PDFCosObject RichMediaContentObject
        {
            get { return this.contentObject; }
            set { this.contentObject = value; }
        }

        internal RichMediaConfiguration Configuration
        {
            get { return this.configuration; }
            set
            {
                PDFArray configurations = this.contentObject.Dictionary["/Configurations"] as PDFArray;
                this.configuration = value;
                if (this.configuration != null)
                {
                    if (configurations == null)
                    {
                        configurations = new PDFArray();
                        this.contentObject.Dictionary["/Configurations"] = configurations;
                    }

                    // Clearing first makes the array hold exactly the current configuration, so
                    // setting it twice does not leave two entries.
                    configurations.Clear();
                    configurations.Add(this.configuration.RichMediaConfigurationObject);
                }
                else
                {
                    this.contentObject.Dictionary["/Configurations"] = null;
                }
            }
        }

        internal RichMediaAssets Assets
        {
            get { return this.assets; }
            set
            {
                this.assets = value;
                if (this.assets != null)
                {
                    this.contentObject.Dictionary["/Assets"] = this.assets.RichMediaAssetsObject;
                }
                else
                {
                    this.contentObject.Dictionary["/Assets"] = null;
                }
            }
        }

        private PDFCosObject contentObject;

        private RichMediaConfiguration configuration;

        private RichMediaAssets assets;
    }
}
