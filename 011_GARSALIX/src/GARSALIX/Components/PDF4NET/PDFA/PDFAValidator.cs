/*
 * Checks a loaded PDF document against PDF/A rules and gathers every violation into one shared
 * error list. Validate resets state, records encryption, then ValidateCatalog runs the catalog
 * checks in a fixed order. CheckOutputIntents has to run before CheckPages, because the page
 * content, annotation colour, colour space and shading checks read the RGB and CMYK profile flags
 * it sets. Pages are reached by walking the page tree, and each page has its annotations and
 * content streams checked. Resource dictionaries reached from annotation appearances are searched
 * recursively through XObjects, fonts, graphics states, colour spaces, patterns and shadings, and
 * errors are appended as found, with repeats allowed.
 */
namespace GARSALIX.Components.PDF4NET.PDFA
{
    using System;
    using System.Collections.Generic;
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using GARSALIX.Components.PDF4NET.PDFA;

    /// <summary>
    /// An instance keeps its error list, profile flags and in-progress set between calls, so one
    /// instance must not validate two documents at the same time.
    /// </summary>
    class PDFAValidator
    {
        /// <summary>
        /// The single list that every Check method appends to and that Validate returns; it is
        /// created once and cleared at the start of each validation rather than replaced.
        /// </summary>
        private List<PDFAValidationError> errors;
        /// <summary>
        /// Resource dictionaries currently being searched further up the CheckResources call stack.
        /// It breaks cycles, such as a form XObject whose resources name the form itself. Entries
        /// are removed on the way back out, so a dictionary shared by two siblings is checked each
        /// time it is reached.
        /// </summary>
        private HashSet<PDFDictionary> resourcesInProgress = new HashSet<PDFDictionary>();
        /// <summary>
        /// Set by CheckOutputIntents and reset at the start of each validation, so on a reused
        /// instance a profile found in an earlier document does not count for the next one.
        /// </summary>
        private bool hasRgbOutputProfile;
        /// <summary>
        /// CMYK counterpart of the flag above: set when a /GTS_PDFA1 output intent's profile
        /// declares four components.
        /// </summary>
        private bool hasCmykOutputProfile;

        internal PDFAValidator()
        {
            // Because the same list object is returned by every Validate call, a list a caller
            // holds from an earlier call is emptied and refilled by the next one.
            errors = new List<PDFAValidationError>();
        }

        /// <summary>
        /// Errors come back in discovery order: encryption first, then the catalog checks in the
        /// order ValidateCatalog calls them, with page errors in page-tree order.
        /// </summary>
        internal List<PDFAValidationError> Validate(PDFDocument document)
        {
            errors.Clear();
            hasRgbOutputProfile = false;
            hasCmykOutputProfile = false;

            // Any security manager at all counts as encryption; the check records the error and
            // continues, so the other catalog errors are still collected.
            if (document.SecurityManager != null)
            {
                errors.Add(PDFAValidationError.DocumentIsEncrypted);
            }

            // The document's root dictionary is handed over as the catalog from which every other
            // check starts.
            ValidateCatalog(document.Dictionary);

            return errors;
        }

        internal List<PDFAValidationError> Validate(PDFFile file)
        {
            errors.Clear();

            return errors;
        }

        /// <summary>
        /// The order matters only for CheckOutputIntents and CheckPages. Moving CheckPages first
        /// would leave both profile flags false, and every page using RGB or CMYK would then report
        /// a missing profile. The other checks are independent and only change the order of errors.
        /// </summary>
        private void ValidateCatalog(PDFDictionary catalog)
        {
            CheckEmbeddedFiles(catalog);
            CheckLayers(catalog);
            CheckDocumentActions(catalog);
            CheckMetadata(catalog);
            CheckAcroForm(catalog);
            CheckOutputIntents(catalog);
            CheckPages(catalog);
        }

        /// <summary>
        /// An error is added only when a /Names dictionary exists and holds an /EmbeddedFiles
        /// dictionary; if /Names is missing, nothing is reported.
        /// </summary>
        private void CheckEmbeddedFiles(PDFDictionary catalog)
        {
            PDFDictionary names = 
                catalog.GetValue("/Names", (PDFDictionary)null);
            if (names != null)
            {
                PDFDictionary embeddedFiles =
                    names.GetValue("/EmbeddedFiles", (PDFDictionary)null);
                if (embeddedFiles != null)
                {
                    errors.Add(PDFAValidationError.DocumentAttachmentsArePresent);
                }
            }
        }

        /// <summary>
        /// The mere presence of an /OCProperties dictionary is reported, even if it defines no
        /// groups.
        /// </summary>
        private void CheckLayers(PDFDictionary catalog)
        {
            PDFDictionary ocProperties =
                catalog.GetValue("/OCProperties", (PDFDictionary)null);


            if (ocProperties != null)
            {
                errors.Add(PDFAValidationError.LayersArePresent);
            }
        }

        /// <summary>
        /// Any catalog /AA dictionary is an error whatever its entries. An /OpenAction dictionary
        /// is judged only by its /S name. A missing /S gives the empty string, which
        /// IsProhibitedAction does not list, so it adds nothing.
        /// </summary>
        private void CheckDocumentActions(PDFDictionary catalog)
        {
            PDFDictionary additionalActions =
                catalog.GetValue("/AA", (PDFDictionary)null);

            if (additionalActions != null)
            {
                errors.Add(PDFAValidationError.DocumentAdditionalActionsArePresent);
            }

            PDFDictionary openAction =
                catalog.GetValue("/OpenAction", (PDFDictionary)null);
            if (openAction != null)
            {
                string actionType = openAction.GetValue("/S", "");

                if (IsProhibitedAction(actionType))
                {
                    errors.Add(PDFAValidationError.DocumentOpenActionTypeIsProhibited);
                }
            }
        }

        /// <summary>
        /// Only the presence of a /Metadata object is tested; its XMP content is never parsed.
        /// </summary>
        private void CheckMetadata(PDFDictionary catalog)
        {
            // Flags whether the document has metadata or not.
            PDFCosObject metadata =
                catalog.GetValue("/Metadata", (PDFCosObject)null);

            // If the document has no metadata, consider this as an error.
            if (metadata == null)
            {
                errors.Add(PDFAValidationError.DocumentMetadataIsNotPresent);
            }
        }

        /// <summary>
        /// /NeedAppearances defaults to false when missing, so only an explicit true is reported.
        /// </summary>
        private void CheckAcroForm(PDFDictionary catalog)
        {
            PDFDictionary acroForm =
                catalog.GetValue("/AcroForm", (PDFDictionary)null);

            if (acroForm != null)
            {
                bool needAppearances =
                    acroForm.GetValue("/NeedAppearances", false);

                if (needAppearances)
                {
                    errors.Add(PDFAValidationError.NeedAppearancesIsPresentInDocumentAcroForm);
                }
            }
        }

        /// <summary>
        /// Adds no errors itself. It only sets the profile flags that later checks depend on.
        /// Several intents can set both flags, and intents with another /S are ignored.
        /// </summary>
        private void CheckOutputIntents(PDFDictionary catalog)
        {
            PDFArray outputIntents =
                catalog.GetValue("/OutputIntents", (PDFArray)null);

            if (outputIntents != null)
            {
                for (int i = 0; i < outputIntents.Length; i++)
                {
                    // Extracts the 'i'th output intent.
                    PDFDictionary intent =
                        outputIntents.dictItem(i);

                    // Entries that cannot be read as dictionaries are skipped without an error.
                    if (intent != null)
                    {
                        // Extract the subtype of the output intent.
                        string subtype =
                            intent.GetValue("/S", "");

                        // Find a PDF/A-1 output intent.
                        if (subtype == "/GTS_PDFA1")
                        {
                            // Extracts the 'i'th output intent destination profile.
                            PDFCosObject profile =
                                intent.GetValue("/DestOutputProfile", (PDFCosObject)null);

                            if (profile != null)
                            {
                                // A missing /N reads as 0 and sets neither flag. Likewise a
                                // one-component gray profile (N = 1) sets neither, so it does not
                                // satisfy the RGB or CMYK requirements.
                                int componentCount =
                                    profile.Dictionary.GetValue("/N", 0);

                                if (componentCount == 3)
                                {
                                    hasRgbOutputProfile = true;
                                }
                                if (componentCount == 4)
                                {
                                    hasCmykOutputProfile = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CheckPages(PDFDictionary catalog)
        {
            PDFDictionary pages =
                catalog.GetValue("/Pages", (PDFDictionary)null);

            if (pages != null)
            {
                // Page tree nodes are walked from the root: a kid of type /Pages is queued and its
                // own kids visited in turn (once, should a node list an ancestor), every other kid
                // is checked as a page. An entry that is not a stream object is skipped.
                List<PDFDictionary> nodes = new List<PDFDictionary>();
                nodes.Add(pages);
                // The loop bound is re-read on every pass, so nodes appended during the walk are
                // visited too. This makes it a breadth-first traversal without recursion.
                for (int n = 0; n < nodes.Count; n++)
                {
                    PDFArray kidsArray = nodes[n].GetValue("/Kids", (PDFArray)null);

                    if (kidsArray != null)
                    {
                        for (int i = 0; i < kidsArray.Length; i++)
                        {
                            PDFCosObject page = kidsArray[i] as PDFCosObject;

                            if (page != null)
                            {
                                // Any kid whose /Type is not exactly /Pages is checked as a page,
                                // including a kid with no /Type at all.
                                if (page.Dictionary.GetValue("/Type", "") != "/Pages")
                                {
                                    CheckPage(page.Dictionary);
                                }
                                else if (!nodes.Contains(page.Dictionary))
                                {
                                    nodes.Add(page.Dictionary);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Annotations are checked before content; the order only changes where each page's errors
        /// appear in the list.
        /// </summary>
        private void CheckPage(PDFDictionary page)
        {
            CheckAnnotations(page);
            CheckPageContent(page);
        }

        /// <summary>
        /// Colour usage is judged per page: RGB on page one and CMYK on page two does not produce
        /// RgbAndCmykAreMixed, though each page can still report its own missing profile.
        /// </summary>
        private void CheckPageContent(PDFDictionary page)
        {
            PDFArray contents =
                page.GetValue("/Contents", (PDFArray)null);

            // /Contents may be a single stream rather than an array. In that case it is wrapped in
            // a temporary array so one loop handles both forms. A missing /Contents gives an empty
            // array, no colour usage and no errors.
            if (contents == null)
            {
                contents = new PDFArray();
                PDFCosObject singleContent = page.GetValue("/Contents", (PDFCosObject)null);
                if (singleContent != null)
                {
                    contents.Add(singleContent);
                }
            }

            bool rgbUsed = false;
            bool cmykUsed = false;
            bool grayUsed = false;

            // The page's resources go to the detector together with each decoded stream, and may
            // be null.
            PDFDictionary resources =
                page.GetValue("/Resources", (PDFDictionary)null);

            for (int i = 0; i < contents.Length; i++)
            {
                PDFCosObject content = contents[i] as PDFCosObject;
                PDF.NET.Contents.Analysis.PageOriginalColorSpaceUsageDetector parser = new PDF.NET.Contents.Analysis.PageOriginalColorSpaceUsageDetector(content.DecodedStream, resources);
                // Detect has to run before the IsRgbUsed, IsCmykUsed and IsGrayUsed properties are
                // read.
                parser.Detect();

                // The flags are ORed across streams, so colour usage split over several content
                // streams of one page still counts as used together.
                rgbUsed = rgbUsed || parser.IsRgbUsed;
                cmykUsed = cmykUsed || parser.IsCmykUsed;
                grayUsed = grayUsed || parser.IsGrayUsed;

                // The detector is released only after all three of its flags have been copied.
                parser.Dispose();
            }

            // One mixing error per offending page, so three such pages give three identical
            // entries.
            if (rgbUsed)
            {
                if (cmykUsed)
                {
                    errors.Add(PDFAValidationError.RgbAndCmykAreMixed);
                }
            }

            // Each page using RGB without an RGB output profile adds its own entry, and the same
            // holds for CMYK just below.
            if (rgbUsed && !hasRgbOutputProfile)
            {
                errors.Add(PDFAValidationError.RgbOutputProfileIsMissing);
            }
            if (cmykUsed && !hasCmykOutputProfile)
            {
                errors.Add(PDFAValidationError.CmykOutputProfileIsMissing);
            }
        }

        /// <summary>
        /// Every annotation gets the generic checks, and widgets then get extra field checks as
        /// well. A widget's prohibited /A can therefore be reported twice, once by each check.
        /// </summary>
        private void CheckAnnotations(PDFDictionary page)
        {
            PDFArray annotations =
                page.GetValue("/Annots", (PDFArray)null);

            if (annotations != null)
            {
                for (int i = 0; i < annotations.Length; i++)
                {
                    /// Annnotation Dictionary.
                    PDFDictionary annots =
                        annotations.dictItem(i);

                    /// Annnotation Type.
                    string subtype =
                        annots.GetValue("/Subtype", "");

                    // Runs before the widget test so widgets are also held to the allowed-subtype,
                    // flag, colour and appearance rules.
                    CheckAnnotation(annots);

                    if (subtype == "/Widget")
                    {
                        CheckWidget(annots);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the rules common to all annotation types. Each failed rule adds its own error,
        /// and the method returns early only when the normal appearance is missing.
        /// </summary>
        private void CheckAnnotation(PDFDictionary annotation)
        {
            string subtype =
                annotation.GetValue("/Subtype", "");

            bool isAllowedType =
                subtype == "/Text" ||
                subtype == "/Link" ||
                subtype == "/FreeText" ||
                subtype == "/Line" ||
                subtype == "/Square" ||
                subtype == "/Circle" ||
                subtype == "/Highlight" ||
                subtype == "/Underline" ||
                subtype == "/Squiggly" ||
                subtype == "/StrikeOut" ||
                subtype == "/Stamp" ||
                subtype == "/Ink" ||
                subtype == "/Popup" ||
                subtype == "/Widget" ||
                subtype == "/PrinterMark" ||
                subtype == "/TrapNet";

            // Any subtype outside the list is reported, including a missing /Subtype, which reads
            // as the empty string.
            if (!isAllowedType)
            {
                errors.Add(PDFAValidationError.AnnotationTypeIsProhibited);
            }

            PDFDictionary additionalActions =
                annotation.GetValue("/AA", (PDFDictionary)null);

            if (additionalActions != null)
            {
                errors.Add(PDFAValidationError.AnnotationAdditionalActionsArePresent);
            }

            // Uses the same prohibited-action list as the catalog /OpenAction check.
            PDFDictionary action =
                annotation.GetValue("/A", (PDFDictionary)null);

            if (action != null)
            {
                string actionType = 
                    action.GetValue("/S", "");

                if (IsProhibitedAction(actionType))
                {
                    errors.Add(PDFAValidationError.AnnotationActionTypeIsProhibited);
                }
            }

            double opacity =
                annotation.GetValue("/CA", 1.0);

            // Only values below 1 are reported. A missing /CA defaults to 1.0 and passes, as does
            // a value above 1.
            if (opacity < 1.0)
            {
                errors.Add(PDFAValidationError.AnnotationOpacityIsPresent);
            }

            // A missing /F is its own error and skips the bit tests. A present /F of 0 fails the
            // print test instead. For example, /F 4 sets only the print bit, so a /Text annotation
            // with /F 4 still gets the zoom and rotate errors; it needs /F 28 (4+8+16) to pass.
            if (annotation["/F"] == null)
            {
                errors.Add(PDFAValidationError.AnnotationFlagsAreNotPresent);
            }
            else
            {
                int annotationFlags = annotation.GetValue("/F", 0);

                // Bits 0x01, 0x02 and 0x04 are the standard annotation flags Invisible, Hidden and
                // Print.
                if ((annotationFlags & 0x01) == 0x01)
                {
                    errors.Add(PDFAValidationError.AnnotationIsInvisible);
                }
                if ((annotationFlags & 0x02) == 0x02)
                {
                    errors.Add(PDFAValidationError.AnnotationIsHidden);
                }
                if ((annotationFlags & 0x04) == 0)
                {
                    errors.Add(PDFAValidationError.AnnotationIsNotPrintable);
                }

                if (subtype == "/Text")
                {
                    // Bits 0x08 and 0x10 are the standard NoZoom and NoRotate flags, which text
                    // annotations must set.
                    if ((annotationFlags & 0x08) == 0)
                    {
                        errors.Add(PDFAValidationError.TextAnnotationCanZoom);
                    }
                    if ((annotationFlags & 0x10) == 0)
                    {
                        errors.Add(PDFAValidationError.TextAnnotationCanRotate);
                    }
                }
            }

            // /C passes only as a three-entry array with an RGB output profile present. For
            // example, [1 0 0] passes with an RGB profile. A four-entry CMYK colour, a one-entry
            // gray colour or an empty array is always reported, even with a CMYK profile.
            if (annotation["/C"] != null)
            {
                PDFArray color =
                    annotation["/C"] as PDFArray;

                if (color == null || color.Length != 3 || !hasRgbOutputProfile)
                {
                    errors.Add(PDFAValidationError.AnnotationColorIsPresent);
                }
            }

            // Same rule as /C, applied to the interior colour.
            if (annotation["/IC"] != null)
            {
                PDFArray color =
                    annotation["/IC"] as PDFArray;

                if (color == null || color.Length != 3 || !hasRgbOutputProfile)
                {
                    errors.Add(PDFAValidationError.AnnotationInteriorColorIsPresent);
                }
            }

            PDFDictionary appearance =
                annotation.GetValue("/AP", (PDFDictionary)null);

            if (appearance != null)
            {
                // Without /N there is no appearance stream to search, so the method stops before
                // the resource checks.
                if (appearance["/N"] == null)
                {
                    errors.Add(PDFAValidationError.AnnotationNormalAppearanceIsNotDefined);
                    return;
                }

                // /N is known to exist here, so any count above 1 means a /R or /D appearance sits
                // beside it.
                if (appearance.Count != 1)
                {
                    errors.Add(PDFAValidationError.AnnotationHasMultipleAppearances);
                }

                PDFDictionary normalAppearance =
                    appearance.GetValue("/N", (PDFDictionary)null);

                // If /N cannot be read as a dictionary, the check also stops without searching
                // resources.
                if (normalAppearance == null)
                {
                    errors.Add(PDFAValidationError.AnnotationNormalAppearanceIsNotDefined);
                    return;
                }

                // A /BBox key marks /N as a single form XObject, whose own resources are searched.
                // Without it, /N is taken as a subdictionary keyed by appearance state (for
                // example /On and /Off), and each value must be a stream object.
                if (normalAppearance["/BBox"] != null)
                {
                    PDFDictionary resources =
                        normalAppearance.GetValue("/Resources", (PDFDictionary)null);

                    CheckResources(resources);
                }
                else
                {
                    string[] keys =
                        normalAppearance.Keys;

                    foreach (string key in keys)
                    {
                        PDFCosObject normal =
                            normalAppearance[key] as PDFCosObject;

                        // A non-stream entry adds one error per entry, and the remaining states
                        // are still checked.
                        if (normal == null)
                        {
                            errors.Add(
                                PDFAValidationError.AnnotationAppearanceIsNotAFormXObject);
                        }
                        else
                        {
                            PDFDictionary resources =
                                normal.Dictionary.GetValue("/Resources", (PDFDictionary)null);

                            CheckResources(resources);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any /A on a widget is reported, whatever its action type, which is stricter than the
        /// generic annotation rule.
        /// </summary>
        private void CheckWidget(PDFDictionary widget)
        {
            PDFDictionary action =
                widget.GetValue("/A", (PDFDictionary)null);

            if (action != null)
            {
                errors.Add(PDFAValidationError.FieldWidgetActionIsPresent);
            }

            PDFDictionary appearance =
                widget.GetValue("/AP", (PDFDictionary)null);

            // An /AP dictionary with no entries counts the same as a missing one.
            if (appearance == null || appearance.Count == 0)
            {
                errors.Add(PDFAValidationError.FieldWidgetAppearanceIsNotPresent);
            }

            // Walks up the field hierarchy and adds one error per ancestor that carries /AA; the
            // widget's own /AA was already handled in CheckAnnotation.
            PDFDictionary parent = widget.GetValue("/Parent", (PDFDictionary)null);
            HashSet<PDFDictionary> visitedParents = new HashSet<PDFDictionary>();
            // HashSet.Add returns false for a dictionary already seen, which ends the walk if
            // /Parent links form a loop.
            while (parent != null && visitedParents.Add(parent))
            {
                PDFDictionary additionalActions =
                    parent.GetValue("/AA", (PDFDictionary)null);

                if (additionalActions != null)
                {
                    errors.Add(PDFAValidationError.FieldAdditionalActionsArePresent);
                }

                parent = parent.GetValue("/Parent", (PDFDictionary)null);
            }
        }

        private void CheckResources(PDFDictionary resources)
        {
            // Null resources and a dictionary already being searched further up the stack both
            // return at once. This is what stops infinite recursion through self-referencing forms
            // or tiling patterns.
            if (resources == null || !resourcesInProgress.Add(resources))
            {
                return;
            }

            // The finally clause removes the dictionary even if a nested check throws. Otherwise
            // it would stay in the set and be silently skipped on later calls to this instance.
            try
            {
                // Each resource category is optional; missing ones are just not checked.
                PDFDictionary xObjects = resources.GetValue("/XObject", (PDFDictionary)null);
                if (xObjects != null)
                {
                    CheckXObjects(xObjects);
                }

                PDFDictionary fonts = resources.GetValue("/Font", (PDFDictionary)null);
                if (fonts != null)
                {
                    CheckFonts(fonts);
                }

                PDFDictionary extGStates = resources.GetValue("/ExtGState", (PDFDictionary)null);
                if (extGStates != null)
                {
                    CheckExtGStates(extGStates);
                }

                PDFDictionary colorSpaces = resources.GetValue("/ColorSpace", (PDFDictionary)null);
                if (colorSpaces != null)
                {
                    CheckColorSpaces(colorSpaces);
                }

                PDFDictionary patterns = resources.GetValue("/Pattern", (PDFDictionary)null);
                if (patterns != null)
                {
                    CheckPatterns(patterns);
                }

                PDFDictionary shadings = resources.GetValue("/Shading", (PDFDictionary)null);
                if (shadings != null)
                {
                    CheckShadings(shadings);
                }
            }
            finally
            {
                resourcesInProgress.Remove(resources);
            }
        }

        /// <summary>
        /// Each named XObject gets the generic soft-mask and group checks, then the check for its
        /// subtype, and then has its own resources searched.
        /// </summary>
        private void CheckXObjects(PDFDictionary xObjects)
        {
            string[] keys =
                xObjects.Keys;

            foreach (string key in keys)
            {
                PDFCosObject xObject =
                    xObjects.GetValue(key, (PDFCosObject)null);

                CheckXObject(xObject);

                string subtype =
                    xObject.Dictionary.GetValue("/Subtype", "");

                // The subtype tests are independent, so an XObject matching none of /Image, /Form
                // or /PS still has its resources searched.
                if (subtype == "/Image")
                {
                    CheckImage(xObject);
                }
                if (subtype == "/Form")
                {
                    CheckFormXObject(xObject);
                }
                if (subtype == "/PS")
                {
                    errors.Add(PDFAValidationError.PostScriptFormXObjectIsPresent);
                }

                // A form's resources are searched here, so nested forms are reached through
                // CheckResources and CheckXObjects in turn.
                PDFDictionary resources =
                    xObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
                if (resources != null)
                {
                    CheckResources(resources);
                }
            }
        }

        private void CheckXObject(PDFCosObject xObject)
        {
            // A missing /SMask reads as /None and passes; any other value is reported.
            string softMask =
                xObject.Dictionary.GetValue("/SMask", "/None");

            if (softMask != "/None")
            {
                errors.Add(PDFAValidationError.XObjectSoftMaskIsPresent);
            }

            PDFDictionary group =
                xObject.Dictionary.GetValue("/Group", (PDFDictionary)null);

            // Only groups whose /S is /Transparency are reported; other group types pass.
            if (group != null)
            {
                string groupType =
                    group.GetValue("/S", "");

                if (groupType == "/Transparency")
                {
                    errors.Add(PDFAValidationError.XObjectTransparencyGroupIsPresent);
                }
            }
        }

        /// <summary>
        /// /Alternates, /OPI, a true /Interpolate, and a rendering intent outside the four standard
        /// ones each add a separate error.
        /// </summary>
        private void CheckImage(PDFCosObject image)
        {
            if (image.Dictionary["/Alternates"] != null)
            {
                errors.Add(PDFAValidationError.ImageHasAlternatesKey);
            }
            if (image.Dictionary["/OPI"] != null)
            {
                errors.Add(PDFAValidationError.ImageHasOPIKey);
            }

            bool interpolate =
                 image.Dictionary.GetValue("/Interpolate", false);

            if (interpolate)
            {
                errors.Add(PDFAValidationError.ImageHasInterpolateKey);
            }

            // A missing /Intent defaults to /RelativeColorimetric and passes.
            string intent =
                image.Dictionary.GetValue("/Intent", "/RelativeColorimetric");

            if (intent != "/RelativeColorimetric" 
                && intent != "/AbsoluteColorimetric" 
                && intent != "/Perceptual"
                && intent != "/Saturation")
            {
                errors.Add(PDFAValidationError.ImageRenderingIntentIsProhibited);
            }
        }

        /// <summary>
        /// The mere presence of each of the four keys is reported, each with its own error.
        /// </summary>
        private void CheckFormXObject(PDFCosObject form)
        {
            if (form.Dictionary["/OPI"] != null)
            {
                errors.Add(PDFAValidationError.FormXObjectHasOPIKey);
            }
            if (form.Dictionary["/Subtype2"] != null)
            {
                errors.Add(PDFAValidationError.FormXObjectHasSubtype2Key);
            }
            if (form.Dictionary["/PS"] != null)
            {
                errors.Add(PDFAValidationError.FormXObjectHasPSKey);
            }
            if (form.Dictionary["/Ref"] != null)
            {
                errors.Add(PDFAValidationError.ReferenceFormXObjectIsPresent);
            }
        }

        private void CheckFonts(PDFDictionary fonts)
        {
            string[] keys =
                fonts.Keys;

            foreach (string key in keys)
            {
                PDFDictionary font =
                    fonts.GetValue(key, (PDFDictionary)null);

                CheckFont(font);
            }
        }

        /// <summary>
        /// Requires a font descriptor, found directly or through the first descendant font, and an
        /// embedded font file of the kind the subtype calls for.
        /// </summary>
        private void CheckFont(PDFDictionary font)
        {
            // A Type 3 font draws its glyphs with procedures in the file and has no descriptor or
            // font file to check.
            if (font.GetValue("/Subtype", "") == "/Type3")
            {
                return;
            }

            PDFDictionary fontDescriptor =
                font.GetValue("/FontDescriptor", (PDFDictionary)null);

            if (fontDescriptor == null)
            {
                PDFArray descendantFonts =
                    font.GetValue("/DescendantFonts", (PDFArray)null);

                if (descendantFonts != null)
                {
                    // Only the first descendant is used. The font variable is replaced, so the
                    // subtype read below is the descendant's. For example, a /Type0 font over a
                    // /CIDFontType2 descendant is judged by /FontFile2.
                    font = descendantFonts.dictItem(0);
                    if (font != null)
                    {
                        fontDescriptor =
                            font.GetValue("/FontDescriptor", (PDFDictionary)null);
                    }
                }
            }

            // Reached when neither the font nor its first descendant yields a descriptor; the file
            // checks are skipped.
            if (fontDescriptor == null)
            {
                errors.Add(PDFAValidationError.FontDescriptorIsMissing);
                return;
            }

            // A font file counts only when it is a stream object; any other value is treated as
            // absent.
            bool hasFontFile = !(fontDescriptor["/FontFile"] as PDFCosObject == null);
            bool hasFontFile2 = !(fontDescriptor["/FontFile2"] as PDFCosObject == null);
            bool hasFontFile3 = !(fontDescriptor["/FontFile3"] as PDFCosObject == null);

            string subtype =
                font.GetValue("/Subtype", "");

            // /Type1 accepts /FontFile or /FontFile3. Subtypes not named in these tests, such as
            // /MMType1, pass once a descriptor exists.
            if ((subtype == "/Type1") && (!hasFontFile3 && !hasFontFile))
            {
                errors.Add(PDFAValidationError.Type1FontIsNotEmbedded);
            }

            if (subtype == "/TrueType" || subtype == "/CIDFontType2")
            {
                if (!hasFontFile2)
                {
                    errors.Add(PDFAValidationError.TrueTypeFontIsNotEmbedded);
                }
            }

            if ((subtype == "/CIDFontType0") && (!hasFontFile3))
            {
                errors.Add(PDFAValidationError.Type0FontIsNotEmbedded);
            }
        }

        private void CheckExtGStates(PDFDictionary extGStates)
        {
            string[] keys =
                extGStates.Keys;

            foreach (string key in keys)
            {
                PDFDictionary extGState =
                    extGStates.GetValue(key, (PDFDictionary)null);

                CheckExtGState(extGState);
            }
        }

        /// <summary>
        /// Reports each prohibited graphics-state setting separately, so one state can add several
        /// errors.
        /// </summary>
        private void CheckExtGState(PDFDictionary extGState)
        {
            if (extGState["/TR"] != null)
            {
                errors.Add(PDFAValidationError.ExtGStateHasTRKey);
            }

            // Only the name /Default is accepted for /TR2, and a missing key defaults to it.
            string transferFunction =
                extGState.GetValue("/TR2", "/Default");

            if (transferFunction != "/Default")
            {
                errors.Add(PDFAValidationError.ExtGStateHasTR2Key);
            }

            // A missing /RI defaults to /RelativeColorimetric and passes.
            string renderingIntent =
                extGState.GetValue("/RI", "/RelativeColorimetric");

            if (renderingIntent != "/RelativeColorimetric" 
                && renderingIntent != "/AbsoluteColorimetric"
                && renderingIntent != "/Perceptual"
                && renderingIntent != "/Saturation")
            {
                errors.Add(PDFAValidationError.ExtGStateRenderingIntentIsProhibited);
            }

            string softMask =
                extGState.GetValue("/SMask", "/None");

            if (softMask != "/None")
            {
                errors.Add(PDFAValidationError.ExtGStateSoftMaskIsPresent);
            }

            string blendMode =
                extGState.GetValue("/BM", "/Normal");

            // Only /Normal and /Compatible blend modes pass, and a missing /BM defaults to
            // /Normal.
            if (blendMode != "/Normal" && blendMode != "/Compatible")
            {
                errors.Add(PDFAValidationError.ExtGStateBlendModeIsProhibited);
            }

            double alpha =
                extGState.GetValue("/CA", 1.0);

            // Any value other than exactly 1 is reported, for example 0.5 or 1.2. /CA and /ca are
            // tested separately, so both below 1 gives two identical errors.
            if ((alpha < 1) || (alpha > 1))
            {
                errors.Add(PDFAValidationError.ExtGStateTransparencyLevelIsProhibited);
            }

            alpha =
                extGState.GetValue("/ca", 1.0);

            if ((alpha < 1) || (alpha > 1))
            {
                errors.Add(PDFAValidationError.ExtGStateTransparencyLevelIsProhibited);
            }
        }

        /// <summary>
        /// Looks only at array-form colour spaces whose family is /Separation or /DeviceN. Their
        /// alternate space at index 2 is noted when it is the name /DeviceRGB or /DeviceCMYK.
        /// </summary>
        private void CheckColorSpaces(PDFDictionary colorSpaces)
        {
            /// RGB color space encountered
            bool rgbUsed = false;
            /// CMYK color space encountered
            bool cmykUsed = false;
            /// Gray color space encountered
            bool grayUsed = false;

            string[] keys =
                colorSpaces.Keys;

            // Only Separation and DeviceN color spaces are handled.
            foreach (string key in keys)
            {
                // Entries given as a plain name rather than an array cannot be read as arrays here
                // and are skipped.
                PDFArray colorSpace =
                    colorSpaces.GetValue(key, (PDFArray)null);

                if (colorSpace != null)
                {
                    PDFName family =
                        colorSpace[0] as PDFName;

                    if (family != null)
                    {
                        if (family.Value == "/Separation")
                        {
                            PDFName alternateSpace =
                                colorSpace[2] as PDFName;

                            // Alternates given as arrays rather than names, such as ICC-based
                            // spaces, are not counted.
                            if (alternateSpace != null)
                            {
                                if (alternateSpace.Value == "/DeviceRGB")
                                {
                                    rgbUsed = true;
                                }
                                if (alternateSpace.Value == "/DeviceCMYK")
                                {
                                    cmykUsed = true;
                                }
                            }
                        }
                        if (family.Value == "/DeviceN")
                        {
                            PDFName alternateSpace =
                                colorSpace[2] as PDFName;

                            if (alternateSpace != null)
                            {
                                if (alternateSpace.Value == "/DeviceRGB")
                                {
                                    rgbUsed = true;
                                }
                                if (alternateSpace.Value == "/DeviceCMYK")
                                {
                                    cmykUsed = true;
                                }
                            }
                        }
                    }
                }
            }

            // Mixing is judged within one /ColorSpace dictionary, so RGB and CMYK alternates in
            // different resource dictionaries are not reported as mixed.
            if (rgbUsed && cmykUsed)
            {
                errors.Add(PDFAValidationError.RgbAndCmykAreMixed);
            }

            if ((grayUsed || rgbUsed) && !hasRgbOutputProfile)
            {
                errors.Add(PDFAValidationError.RgbOutputProfileIsMissing);
            }

            if ((grayUsed || cmykUsed) && !hasCmykOutputProfile)
            {
                errors.Add(PDFAValidationError.CmykOutputProfileIsMissing);
            }
        }

        /// <summary>
        /// /PatternType defaults to 1. Tiling patterns (type 1) have their resources searched, and
        /// shading patterns (type 2) have their graphics state and shading checked. Any other type
        /// is ignored.
        /// </summary>
        private void CheckPatterns(PDFDictionary patterns)
        {
            string[] keys =
                patterns.Keys;

            foreach (string key in keys)
            {
                PDFDictionary pattern =
                    patterns.GetValue(key, (PDFDictionary)null);

                int patternType = 
                    pattern.GetValue("/PatternType", 1);

                switch (patternType)
                {
                    // Tiling.
                    case 1:
                        {
                            PDFDictionary resources = 
                                pattern.GetValue("/Resources", (PDFDictionary)null);

                            if (resources != null)
                            {
                                // Goes through CheckResources, so a tiling pattern whose resources
                                // lead back to themselves is caught by the in-progress set.
                                CheckResources(resources);
                            }

                            break;
                        }
                    // Shading.
                    case 2:
                        {
                            PDFDictionary extGState =
                                pattern.GetValue("/ExtGState", (PDFDictionary)null);

                            if (extGState != null)
                            {
                                // The pattern's graphics state gets the same rules as one named in
                                // a resource dictionary.
                                CheckExtGState(extGState);
                            }

                            PDFDictionary shading =
                                pattern.GetValue("/Shading", (PDFDictionary)null);

                            if (shading != null)
                            {
                                CheckShading(shading);
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Each named shading is checked for its device colour space against the output profiles
        /// found earlier.
        /// </summary>
        private void CheckShadings(PDFDictionary shadings)
        {
            string[] keys =
                shadings.Keys;

            foreach (string key in keys)
            {
                PDFDictionary shading =
                    shadings.GetValue(key, (PDFDictionary)null);

                CheckShading(shading);
            }
        }

        /// <summary>
        /// Any /ColorSpace other than the three device names, including one that does not read as a
        /// name, adds nothing.
        /// </summary>
        private void CheckShading(PDFDictionary shading)
        {
            string colorSpace =
                shading.GetValue("/ColorSpace", "");

            // DeviceGray needs one output profile, RGB or CMYK: with neither, it reports both
            // missing.
            if ((colorSpace == "/DeviceGray" && !hasCmykOutputProfile) || colorSpace == "/DeviceRGB")
            {
                if (!hasRgbOutputProfile)
                {
                    errors.Add(PDFAValidationError.RgbOutputProfileIsMissing);
                }
            }
            // With only a CMYK profile, /DeviceGray fails the first test because that profile
            // exists. It passes the second test's condition, but the CMYK profile is present, so
            // no error is added.
            if ((colorSpace == "/DeviceGray" && !hasRgbOutputProfile) || colorSpace == "/DeviceCMYK")
            {
                if (!hasCmykOutputProfile)
                {
                    errors.Add(PDFAValidationError.CmykOutputProfileIsMissing);
                }
            }
        }

        /// <summary>
        /// Shared by the catalog open action and annotation actions. The match is exact and
        /// case-sensitive, including the leading slash, so a missing type (the empty string) is
        /// never prohibited.
        /// </summary>
        private bool IsProhibitedAction(string actionType)
        {
            return 
                actionType == "/Launch" || 
                actionType == "/Sound" || 
                actionType == "/Movie" || 
                actionType == "/ResetForm" || 
                actionType == "/ImportData" || 
                actionType == "/JavaScript";
        }
    }
}
