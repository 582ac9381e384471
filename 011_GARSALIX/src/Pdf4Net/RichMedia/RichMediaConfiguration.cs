/*
 * Wraps a rich media configuration dictionary and keeps its /Instances array in step with a single
 * RichMediaInstance. A new configuration is typed with a Flash subtype and name and gets a fresh
 * instance. A loaded one takes its instance from the first array element only.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaConfiguration
    {
        internal RichMediaConfiguration()
        {
            this.configurationObject = new PDFCosObject();
            this.configurationObject.Dictionary.SetName("/Type", "/RichMediaConfiguration");
            this.configurationObject.Dictionary.SetName("/Subtype", "/Flash");
            this.configurationObject.Dictionary.SetString("/Name", "Flash");
            // Going through the setter, after configurationObject exists, is what creates the
            // /Instances array; assigning the field would leave it unwritten.
            this.Instance = new RichMediaInstance();
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaConfiguration(PDFCosObject richMediaConfigurationObject)
        {
            this.configurationObject = richMediaConfigurationObject;
            PDFArray arrayObject = richMediaConfigurationObject.Dictionary["/Instances"] as PDFArray;
            if (arrayObject != null && arrayObject.Length > 0)
            {
                // An entry that is neither an indirect object nor a direct dictionary leaves
                // Instance null.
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
                    this.instance = new RichMediaInstance(pdfCosObject);
                }
            }
        }

        internal PDFCosObject RichMediaConfigurationObject
        {
            get { return this.configurationObject; }
            set { this.configurationObject = value; }
        }

        internal RichMediaInstance Instance
        {
            get { return this.instance; }
            set
            {
                // Earlier entries are discarded: the array is cleared and holds only the new
                // instance's object, while null sets /Instances to null.
                PDFArray instances = this.configurationObject.Dictionary["/Instances"] as PDFArray;
                this.instance = value;
                if (this.instance != null)
                {
                    if (instances == null)
                    {
                        instances = new PDFArray();
                        this.configurationObject.Dictionary["/Instances"] = instances;
                    }

                    instances.Clear();
                    instances.Add(this.instance.RichMediaInstanceObject);
                }
                else
                {
                    this.configurationObject.Dictionary["/Instances"] = null;
                }
            }
        }

        private PDFCosObject configurationObject;

        private RichMediaInstance instance;
    }
}
