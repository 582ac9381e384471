/*
 * Holds separation information for a page part, backed by a dictionary with /DeviceColorant,
 * /Pages and /ColorSpace entries. The internal constructor turns the /Pages array of page objects
 * into zero-based indexes within the document's page array, and builds a color space object from
 * /ColorSpace when it is present. DeviceColorant is read and written directly in the dictionary.
 * The ColorSpace setter writes through to the dictionary, but the Pages setter only stores the
 * array in its field.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents separation information for a page part.
    /// </summary>
    public class PDFSeparationInfo
    {
        /// <summary>
        /// Source of DeviceColorant, and the place where the ColorSpace setter writes.
        /// </summary>
        private PDFDictionary mSeparationInfoDictionary;
        /// <summary>
        /// Page indexes; they stay null after the public constructor until Pages is set.
        /// </summary>
        private int[] mPages;
        private PDFColorSpace mColorSpace;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFSeparationInfo()
        {
            // A new instance starts with the Black device colorant stored as a name.
            mSeparationInfoDictionary = new PDFDictionary();
            //set to default device colorant
            mSeparationInfoDictionary.SetName("/DeviceColorant", "/Black");
        }

        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFSeparationInfo(PDFArray pagesArray, PDFDictionary separationInfoDictionary)
        {
            this.mSeparationInfoDictionary = separationInfoDictionary;
            PDFArray pages = separationInfoDictionary.GetArray("/Pages", null);
            mPages = new int[pages.Length];
            for (int i = 0; i < mPages.Length; ++i)
            {
                // Each page object is looked up in the document's page array; if /Pages lists the
                // second and fifth pages, mPages becomes {1, 4}.
                mPages[i] = pagesArray.IndexOf(pages[i]);
            }
            PDFArray colorSpaceArray = separationInfoDictionary.GetArray("/ColorSpace", null);
            if (colorSpaceArray != null)
            {
                // Left null when /ColorSpace is absent, matching what a null ColorSpace assignment
                // produces.
                mColorSpace = PDFColorSpace.CreateColorSpace(colorSpaceArray);
            }
        }

        internal PDFDictionary SeparationInfoDictionary
        {
            get
            {
                return this.mSeparationInfoDictionary;
            }
            set
            {
                this.mSeparationInfoDictionary = value;
            }
        }
        /// <summary>
        /// Gets or sets the indexes of pages.
        /// </summary>
        public int[] Pages
        {
            get 
            { 
                return this.mPages;
            }
            set
            {
                // Null is rejected, but an empty array is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException("Pages", "Pages cannot be null.");
                }
                this.mPages = value;
            }
        }
        /// <summary>
        /// Gets or sets the name of device colorant.
        /// </summary>
        /// <remarks>It could be Cyan, Magenta, Yellow, Black or Spot1, Spot2, ... Spot255</remarks>
        /// <exception cref="System.ArgumentNullException">If DeviceColorant is null or string.Empty.</exception>
        public string DeviceColorant
        {
            get
            {
                string colorDevice = mSeparationInfoDictionary.GetString("/DeviceColorant", "");
                if (colorDevice.Length > 0)
                {
                    // A name such as /Cyan is returned as Cyan after unescaping, while a value
                    // stored as a string is returned unchanged.
                    if (colorDevice[0] == '/')
                    {
                        colorDevice = colorDevice.Substring(1);
                        colorDevice = PDFIO.UnescapeName(colorDevice);
                    }
                }
                return colorDevice;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("DeviceColorant", "DeviceColorant cannot be null or empty.");
                }
                // A leading slash stores the value as a name; any other text is stored as a
                // string, which the getter then returns as written.
                if (value.StartsWith("/"))
                {
                    mSeparationInfoDictionary.SetName("/DeviceColorant", value);
                }
                else
                {
                    mSeparationInfoDictionary.SetString("/DeviceColorant", value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the alternate color space of DeviceColorant;
        /// </summary>
        public PDFColorSpace ColorSpace
        {
            get 
            {
                return mColorSpace;
            }
            set
            {
                mColorSpace = value;
                // A null color space removes the entry instead of storing a null value.
                if (mColorSpace == null)
                {
                    mSeparationInfoDictionary.RemoveObject("/ColorSpace");
                }
                else
                {
                    mSeparationInfoDictionary["/ColorSpace"] = value.RawColorSpace;
                }
            }
        }
    }
}
