/*
 * Rendition wraps one COS object whose dictionary holds all of a media rendition's settings, and
 * each property reads or writes that dictionary directly. The parameterless constructor builds a
 * new rendition. It marks the rendition as a media rendition and attaches a fresh MediaClip. The
 * other constructor only wraps an existing object. ShowPlayerControls and Duration both live in
 * the nested /P then /BE dictionaries. Their getters return defaults when any level is missing,
 * and their setters create missing levels only when the value actually changes.
 */
using System;
using System.Collections.Generic;

namespace Renditions
{
    /// <summary>
    /// The rendition dictionary.
    /// </summary>
    /// <remarks>
    /// A rendition is a choice of how to present media, from the set of renditions available.
    /// </remarks>
    internal class Rendition
    {
        /// <summary>
        /// The dictionary of this object is the only store for every property except MediaClip,
        /// whose wrapper is also kept in the mediaClip field.
        /// </summary>
        GARSALIX.Components.PDF4NET.Cos.PDFCosObject renditionObject;
        Multimedia.MediaClip mediaClip;

        /// <summary>
        /// The chained constructor runs first, so renditionObject is already set when the entries
        /// below are written.
        /// </summary>
        internal Rendition()
            : this(new GARSALIX.Components.PDF4NET.Cos.PDFCosObject())
        {
            renditionObject.Dictionary.SetName("/Type", "/Rendition");
            renditionObject.Dictionary.SetName("/S", "/MR");

            // Assigning through the property, not the field, also stores the clip's object under
            // /C.
            MediaClip = new Multimedia.MediaClip();
            // The getter already returns false when /P is absent, so the setter sees no change and
            // writes nothing; a new rendition therefore has no /P entry.
            ShowPlayerControls = false;
        }

        /// <summary>
        /// Only the reference is stored: no entries are added, and mediaClip is not built from an
        /// existing /C entry, so MediaClip returns null for a wrapped object.
        /// </summary>
        internal Rendition(GARSALIX.Components.PDF4NET.Cos.PDFCosObject renditionObject)
        {
            this.renditionObject = renditionObject;
        }

        /// <summary>
        /// Gets rendition object.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Cos.PDFCosObject RenditionObject
        {
            get
            {
                return renditionObject;
            }
        }

        /// <summary>
        /// Gets or set rendition name. 
        /// </summary>
        internal string Name
        {
            get
            {
                // Returns an empty string when /N is absent.
                return renditionObject.Dictionary.GetString("/N", "");
            }
            set
            {
                // A null name removes the /N entry instead of storing a null value.
                if (value != null)
                {
                    renditionObject.Dictionary.SetName("/N", value);
                }
                else
                {
                    renditionObject.Dictionary.RemoveObject("/N");
                }
            }
        }

        internal Multimedia.MediaClip MediaClip
        {
            get
            {
                return mediaClip;
            }
            set
            {
                // The cached wrapper and the /C entry are updated together, so assigning null also
                // removes /C.
                mediaClip = value;
                if (mediaClip != null)
                {
                    renditionObject.Dictionary.SetValue("/C", mediaClip.MediaClipObject);
                }
                else
                {
                    renditionObject.Dictionary.RemoveObject("/C");
                }
            }
        }

        internal bool ShowPlayerControls
        {
            get
            {
                // False is returned when /P, /BE or the /C flag is missing.
                bool showControls = false;

                GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerDictionary = renditionObject.Dictionary.GetDictionary("/P", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                if (mediaPlayerDictionary != null)
                {
                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerRenditionDict = mediaPlayerDictionary.GetDictionary("/BE", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerRenditionDict != null)
                    {
                        showControls = mediaPlayerRenditionDict.GetBoolean("/C", false);
                    }
                }
                return showControls;
            }
            set
            {
                // Skipping unchanged values means that assigning the default never creates empty
                // /P or /BE dictionaries.
                if (value != ShowPlayerControls)
                {
                    // Missing /P and /BE levels are created and linked before the flag is written.
                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerDictionary = renditionObject.Dictionary.GetDictionary("/P", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerDictionary == null)
                    {
                        mediaPlayerDictionary = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                        renditionObject.Dictionary.SetValue("/P", mediaPlayerDictionary);
                    }

                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerRenditionDict = mediaPlayerDictionary.GetDictionary("/BE", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerRenditionDict == null)
                    {
                        mediaPlayerRenditionDict = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                        mediaPlayerDictionary.SetValue("/BE", mediaPlayerRenditionDict);
                    }
                    mediaPlayerRenditionDict.SetBoolean("/C", value);
                }
            }
        }

        internal double Duration
        {
            get
            {
                // -1 means no duration, 0 means the entire file, and a positive value is a time in
                // seconds.
                double duration = -1;
                GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerDictionary = renditionObject.Dictionary.GetDictionary("/P", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                if (mediaPlayerDictionary != null)
                {
                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerRenditionDict = mediaPlayerDictionary.GetDictionary("/BE", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerRenditionDict != null)
                    {
                        //duration is either a time span or the entire file
                        GARSALIX.Components.PDF4NET.Cos.PDFDictionary documentationDic = mediaPlayerRenditionDict.GetDictionary("/D", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                        if (documentationDic != null)
                        {
                            string durationType = documentationDic.GetString("/S", "");
                            // For /T, the seconds come from /V inside a nested /T dictionary; if
                            // that dictionary is missing, or /S has any other value, the result
                            // stays -1.
                            if (durationType == "/T")
                            {
                                //time in second
                                GARSALIX.Components.PDF4NET.Cos.PDFDictionary durationDic = documentationDic.GetDictionary("/T", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                                if (durationDic != null)
                                {
                                    duration = durationDic.GetDouble("/V", -1);
                                }
                            }
                            else if (durationType == "/F")
                            {
                                //entire file
                                duration = 0;
                            }
                        }
                    }
                }
                return duration;
            }
            set
            {
                // -1 is allowed as the value that clears the duration, and every other negative
                // throws; for example, -0.5 throws, while -1 removes /D.
                if((value < 0) && (value != -1))
                {
                    throw new ArgumentOutOfRangeException("Duration", "Duration cannot be less than 0.");
                }

                // Comparing with the current value avoids creating /P and /BE when nothing
                // changes, such as assigning -1 to a rendition that has no duration.
                if (value != Duration)
                {
                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerDictionary = renditionObject.Dictionary.GetDictionary("/P", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerDictionary == null)
                    {
                        mediaPlayerDictionary = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                        renditionObject.Dictionary.SetValue("/P", mediaPlayerDictionary);
                    }

                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary mediaPlayerRenditionDict = mediaPlayerDictionary.GetDictionary("/BE", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (mediaPlayerRenditionDict == null)
                    {
                        mediaPlayerRenditionDict = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                        mediaPlayerDictionary.SetValue("/BE", mediaPlayerRenditionDict);
                    }

                    GARSALIX.Components.PDF4NET.Cos.PDFDictionary documentationDic = mediaPlayerRenditionDict.GetDictionary("/D", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                    if (documentationDic == null)
                    {
                        // A /D dictionary is created only for a real duration; assigning -1 when
                        // /D is absent leaves it absent.
                        if (value != -1)
                        {
                            documentationDic = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                            mediaPlayerRenditionDict.SetValue("/D", documentationDic);
                        }
                    }
                    else if (value == -1)
                    {
                        // Clearing the local reference makes the block below skip, so nothing is
                        // rewritten after /D is removed.
                        documentationDic = null;
                        mediaPlayerRenditionDict.RemoveObject("/D");
                    }

                    if (documentationDic != null)
                    {
                        // 0 switches the type to entire file and drops /T, so stale seconds cannot
                        // stay beside /F.
                        if (value == 0)
                        {
                            documentationDic.SetName("/S", "/F");
                            documentationDic.RemoveObject("/T");
                        }
                        else
                        {
                            // An existing /T dictionary is reused and only /V is replaced; for
                            // example, 12.5 sets /S to /T and /V to 12.5.
                            documentationDic.SetName("/S", "/T");
                            GARSALIX.Components.PDF4NET.Cos.PDFDictionary durationDic = documentationDic.GetDictionary("/T", null) as GARSALIX.Components.PDF4NET.Cos.PDFDictionary;
                            if (durationDic == null)
                            {
                                durationDic = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
                                // A newly created time dictionary gets its own /S entry before it
                                // is linked under /T.
                                durationDic.SetName("/S", "/S");
                                documentationDic.SetValue("/T", durationDic);
                            }

                            durationDic.SetDouble("/V", value);
                        }
                    }
                }
            }
        }
    }
}
