/*
 * Wraps a rich media assets dictionary whose /Names array holds one pair: an asset name string at
 * index 0 and its file specification at index 1. The parameterless constructor starts with an
 * empty /Names array, while the other reads an existing dictionary and builds FileAsset from index
 * 1. Setting FileAsset rewrites the whole pair, and AssetName can then rename it.
 */
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaAssets
    {
        internal RichMediaAssets()
        {
            this.assetsObject = new PDFCosObject();
            this.assetsObject.Dictionary["/Names"] = new PDFArray();
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaAssets(PDFCosObject richMediaAssetsObject)
        {
            this.assetsObject = richMediaAssetsObject;
            PDFArray arrayObject = richMediaAssetsObject.Dictionary["/Names"] as PDFArray;
            if (arrayObject != null && arrayObject.Length > 1)
            {
                // Index 1 may be an indirect object or a direct dictionary, and the direct form is
                // wrapped so both give a PDFFileSpecification. Anything else leaves FileAsset
                // null.
                PDFCosObject pdfCosObject = arrayObject[1] as PDFCosObject;
                if (pdfCosObject == null)
                {
                    PDFDictionary pdfDictionary = arrayObject[1] as PDFDictionary;
                    if (pdfDictionary != null)
                    {
                        pdfCosObject = new PDFCosObject(pdfDictionary);
                    }
                }

                if (pdfCosObject != null)
                {
                    this.fileAsset = new GARSALIX.Components.PDF4NET.PDFFileSpecification(pdfCosObject);
                }
            }
        }

        internal PDFCosObject RichMediaAssetsObject
        {
            get { return this.assetsObject; }
            // Replacing the object does not reread it, so FileAsset keeps describing the earlier
            // one.
            set { this.assetsObject = value; }
        }

        internal GARSALIX.Components.PDF4NET.PDFFileSpecification FileAsset
        {
            get { return this.fileAsset; }
            set
            {
                this.fileAsset = value;
                if (this.fileAsset != null)
                {
                    PDFArray arrayObject = this.assetsObject.Dictionary["/Names"] as PDFArray;
                    // An array with fewer than two entries, including the empty one from the
                    // parameterless constructor, is swapped for a new one before being cleared and
                    // refilled with the file name and specification.
                    if (arrayObject == null || arrayObject.Length < 2)
                    {
                        arrayObject = new PDFArray();
                        this.assetsObject.Dictionary["/Names"] = arrayObject;
                    }

                    arrayObject.Clear();
                    arrayObject.Add(new PDFString(this.fileAsset.FileName));
                    arrayObject.Add(this.fileAsset.FileSpecificationObject);
                }
                else
                {
                    this.assetsObject.Dictionary["/Names"] = null;
                }
            }
        }

        internal string AssetName
        {
            // The getter returns an empty string whatever /Names holds.
            get { return ""; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    PDFArray arrayObject = this.assetsObject.Dictionary["/Names"] as PDFArray;
                    // Renaming only works once FileAsset has filled the pair; on a shorter array
                    // the value is dropped.
                    if (arrayObject != null && arrayObject.Length > 1)
                    {
                        arrayObject[0] = new PDFString(value);
                    }
                }
            }
        }

        private PDFCosObject assetsObject;

        private GARSALIX.Components.PDF4NET.PDFFileSpecification fileAsset;
    }
}
