/*
 * Base for objects that own a PDF content container, with helpers that look up resources so that
 * an equivalent XObject, font, extended graphics state or colour space already registered is
 * reused instead of being added again. The XObject, font and ExtGState lookups search a resources
 * dictionary passed in by the caller and return their argument unchanged when nothing matches. The
 * colour-space lookup instead works on the container's own /Resources: it creates that dictionary
 * and its /ColorSpace or /Pattern sub-dictionary on demand and registers new entries. Coordinate
 * conversion goes from TransformCoordinates to ComputeCoordinates, which PDFFormXObject overrides.
 */
namespace GARSALIX.Components.PDF4NET
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

    /// <summary>
    /// Base class for <see cref="Graphics.Shapes.PDFFormXObject"/> objects. 
    /// </summary>
    public abstract class PDFGraphicsContainer
    {
        /// <summary>
        /// <see cref="PDFCosObject"/> representing the current PDF graphics container.
        /// </summary>
        protected Cos.PDFObject rawGraphicsContainer;

        #region Constructor

        internal PDFGraphicsContainer(PDFCosObject rawGraphicsContainer)
        {
            this.rawGraphicsContainer = rawGraphicsContainer;
        }

        #endregion

        #region Public properties

        internal PDFCosObject GraphicsContainerObject
        {
            get
            {
                // Returns null when the stored object is not a PDFCosObject.
                return this.rawGraphicsContainer as PDFCosObject;
            }

            set
            {
                this.rawGraphicsContainer = value;
            }
        }

        internal Cos.PDFObject RawGraphicsContainer
        {
            get
            {
                return this.rawGraphicsContainer;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Looks through the caller's /XObject resources and returns the first entry, in key order,
        /// that matches by /Name or, for images, by source; otherwise it returns xObject unchanged.
        /// </summary>
        internal virtual PDFCosObject RetrieveCachedXObject(PDFDictionary globalResources, PDFCosObject xObject)
        {
            if (null != globalResources)
            {
                PDFDictionary objectsDictionary = globalResources.GetValue("/XObject", (PDFDictionary)null);

                if (objectsDictionary != null)
                {
                    string[] Keys = objectsDictionary.Keys;

                    foreach (string key in Keys)
                    {
                        PDFCosObject imageObject = objectsDictionary.GetValue(key, (PDFCosObject)null);

                        string inName = imageObject.Dictionary.GetValue("/Name", "");
                        string rnName = xObject.Dictionary.GetValue("/Name", "");


                        // Entries match when both names are equal and not empty; two objects with
                        // no /Name never match by name.
                        if (inName == rnName && inName != "")
                        {
                            return imageObject;
                        }

                        //check duplicated images by name and by source
                        string imSubtype = imageObject.Dictionary.GetValue("/Subtype", "");
                        string imSrc = imageObject.Dictionary.GetValue("/Src", "");
                        string xobjSrc = xObject.Dictionary.GetValue("/Src", "");

                        // An image is reused by source only when neither the stored image nor the
                        // candidate has a /Mask or /SMask entry.
                        bool hasAMask = (imageObject.Dictionary.GetValue("/Mask") != null);
                        bool hasASMask = (imageObject.Dictionary.GetValue("/SMask") != null);

                        bool xObjectHasMask = (xObject.Dictionary.GetValue("/Mask") != null);
                        bool xObjectHasSMask = (xObject.Dictionary.GetValue("/SMask") != null);

                        // Needs a stored /Subtype of /Image and equal, non-empty /Src values; for
                        // example, a form with /Src "XO:/Form_..." never matches through this
                        // rule.
                        if ((imSubtype == "/Image")
                            && (imSrc == xobjSrc)
                            && (imSrc != "")
                            && (!hasAMask && !xObjectHasMask && !hasASMask && !xObjectHasSMask))
                        {
                            return imageObject;
                        }
                    }

                }
            }

            return xObject;
        }

        /// <summary>
        /// Returns the first font in the caller's /Font resources whose /Subtype, /BaseFont and
        /// /Encoding all equal the candidate's; missing entries compare as empty strings.
        /// </summary>
        internal virtual PDFCosObject RetrieveCachedFont(PDFDictionary globalResources, PDFCosObject font)
        {

            if (null != globalResources)
            {
                PDFDictionary fontsDictionary = globalResources.GetValue("/Font", (PDFDictionary)null);
                string[] fontKeys = fontsDictionary.Keys;

                foreach (string key in fontKeys)
                {
                    PDFCosObject fontObject = fontsDictionary.GetValue(key, (PDFCosObject)null);

                    string fontType = fontObject.Dictionary.GetValue("/Subtype", "");
                    string testType = font.Dictionary.GetValue("/Subtype", "");
                    string fontName = fontObject.Dictionary.GetValue("/BaseFont", "");
                    string testName = font.Dictionary.GetValue("/BaseFont", "");
                    string fontEncoding = fontObject.Dictionary.GetValue("/Encoding", "");
                    string testEncoding = font.Dictionary.GetValue("/Encoding", "");

                    if (fontType == testType && fontName == testName && fontEncoding == testEncoding)
                    {
                        // Records the resource key under /ResName on the matched font if it lacks
                        // one, so the name it is registered under travels with the object.
                        if (fontObject.Dictionary["/ResName"] == null)
                        {
                            fontObject.Dictionary.SetValue("/ResName", key);
                        }
                        return fontObject;
                    }
                }
            }

            // When nothing matches, the candidate font is returned as given.
            return font;
        }

        internal virtual Cos.PDFObject RetrieveCachedColorSpace(PDFColorSpace colorSpace, out String colorSpaceName)
        {
            // colorSpaceName stays null unless an equal colour space is found under a different
            // key.
            colorSpaceName = null;

            if ((colorSpace.Type == PDFColorSpaceType.DeviceRGB)
                    || (colorSpace.Type == PDFColorSpaceType.DeviceCMYK)
                    || (colorSpace.Type == PDFColorSpaceType.DeviceGray))
            {
                // Device RGB, CMYK and Gray spaces are returned directly and never added to the
                // resources.
                return colorSpace.RawColorSpace;
            }

            //retreive resources
            PDFDictionary localResources = this.GraphicsContainerObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);

            // Creates /Resources on the container when it is missing, so the registration below
            // always has a place to write.
            if (localResources == null) //resources dictionary is not initialized
            {
                localResources = new PDFDictionary();
                this.GraphicsContainerObject.Dictionary.SetValue("/Resources", localResources);
            }

            Cos.PDFObject retVal = null;

            //lookup ColorSpace
            if (colorSpace.Type != PDFColorSpaceType.Pattern)
            {
                PDFDictionary localCSResources = localResources.GetValue("/ColorSpace", (PDFDictionary)null);

                if (localCSResources == null) //ColorSpace dictionary is not initialized
                {
                    localCSResources = new PDFDictionary();
                    localResources.SetValue("/ColorSpace", localCSResources);
                }

                //this is shared colorspace
                if (localCSResources.GetValue(colorSpace.Name) != null)
                {
                    // A colour space already registered under its own name is returned as is, and
                    // colorSpaceName stays null.
                    return colorSpace.RawColorSpace;
                }

                string[] csKeys = localCSResources.Keys;
                // Defaults to the raw colour space taken as an array; the result is null if that
                // object is not a PDFArray.
                retVal = colorSpace.RawColorSpace as PDFArray;

                foreach (string key in csKeys)
                {
                    PDFArray csValue = localCSResources.GetValue(key, (PDFArray)null);

                    // The first stored array that logically matches is returned together with its
                    // key, so the caller can refer to the existing entry.
                    if (csValue.IsLogicalMatch(colorSpace.RawColorSpace))
                    {
                        retVal = csValue;
                        colorSpaceName = key;
                        break;
                    }
                }

                // When no match was found, the colour space is registered under its own name.
                if (colorSpaceName == null)
                {
                    localCSResources.SetValue(colorSpace.Name, colorSpace.RawColorSpace);
                }
            }
            else
            {
                // Pattern spaces are always returned as given and are registered in /Pattern under
                // the pattern's name.
                retVal = colorSpace.RawColorSpace;
                PDFDictionary localCSResources = localResources.GetValue("/Pattern", (PDFDictionary)null);

                if (localCSResources == null) //Pattern dictionary is not initialized
                {
                    localCSResources = new PDFDictionary();
                    localResources.SetValue("/Pattern", localCSResources);
                }

                //this is shared pattern color space
                if (localCSResources.GetValue(colorSpace.Name) != null)
                {
                    return colorSpace.RawColorSpace;
                }

                localCSResources.SetValue(((PDFPatternColorSpace)colorSpace).Pattern.Name, colorSpace.RawColorSpace);
            }
            return retVal;
        }

        /// <summary>
        /// Matches an extended graphics state only by a non-empty /Name key present in the caller's
        /// /ExtGState; otherwise it returns the state unchanged.
        /// </summary>
        internal virtual PDFCosObject RetrieveCachedExtState(PDFDictionary globalResources, PDFCosObject state)
        {
            if (globalResources != null)
            {
                PDFDictionary extStatesResources = globalResources.GetValue("/ExtGState", (PDFDictionary)null);

                if (extStatesResources != null)
                {
                    string stateName = state.Dictionary.GetValue("/Name", "");
                    if (stateName != "" && extStatesResources.GetValue(stateName) != null)
                    {
                        return extStatesResources.GetValue(stateName, (PDFCosObject)null);
                    }

                }

            }

            return state;
        }

        /// <summary>
        /// Looks for resourceType in the resource dictionary (in each of its category
        /// dictionaries: /Font, /XObject, /ExtGState ...) and returns the object stored there;
        /// resourceType itself when it is not found. The match is by reference.
        /// </summary>
        internal virtual PDFCosObject GetResourceObject(PDFDictionary t_pResDic, PDFCosObject resourceType)
        {
            return FindResourceObject(t_pResDic, resourceType, false);
        }

        /// <summary>
        /// As GetResourceObject, but an object with the same content matches too.
        /// </summary>
        internal virtual PDFCosObject GetResourceObjectByValue(PDFDictionary t_pResDic, PDFCosObject resourceType)
        {
            return FindResourceObject(t_pResDic, resourceType, true);
        }

        /// <summary>
        /// A null dictionary or object returns resourceType. Each category that is not a
        /// dictionary, such as a /ProcSet array, is skipped. Same-reference matches always count,
        /// logical matches count only when byValue is true, and the first match in key order wins.
        /// </summary>
        private static PDFCosObject FindResourceObject(PDFDictionary resources, PDFCosObject resourceType, bool byValue)
        {
            if (resources == null || resourceType == null)
            {
                return resourceType;
            }
            foreach (string category in resources.Keys)
            {
                PDFDictionary entries = resources.GetDictionary(category, null);
                if (entries == null)
                {
                    continue;
                }
                foreach (string key in entries.Keys)
                {
                    PDFCosObject item = entries.GetCosObject(key, null);
                    if (item != null && (item == resourceType || (byValue && item.IsLogicalMatch(resourceType))))
                    {
                        return item;
                    }
                }
            }
            return resourceType;
        }

        /// <summary>
        /// Turns a canvas rectangle (left, top, width, height; Y down from the top) into the
        /// container's PDF space as llx, lly, urx, ury. Containers without their own rule use
        /// ComputeCoordinates.
        /// </summary>
        internal virtual double[] TransformCoordinates(double x, double y, double width, double height)
        {
            // By default this delegates to ComputeCoordinates, so a subclass need override only
            // that method.
            return ComputeCoordinates(x, y, width, height);
        }

        internal virtual double[] ComputeCoordinates(double xPos, double yPos, double shapeW, double shapeH)
        {
            // The base container has no coordinate rule; calling this method on a subclass that
            // does not override it throws NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion

    }
}
