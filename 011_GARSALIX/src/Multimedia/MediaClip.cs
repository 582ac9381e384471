using System.Collections.Generic;

namespace Multimedia
{
    /// <summary>
    /// Media clip object represents a reference to the pdf file, containing media (e.g. video) that can be embedded in the pdf document.
    /// </summary>
    /// <remarks>
    /// Complete description of all the properties of this object can be found in the 13.2 "Multimedia" section of PDF reference.
    /// </remarks>
    internal class MediaClip
    {
        GARSALIX.Components.PDF4NET.Cos.PDFCosObject mediaClipObject; 
        GARSALIX.Components.PDF4NET.PDFFileSpecification fileSpecification;

        internal MediaClip()
        {
            //Create media clip object.
            mediaClipObject = new GARSALIX.Components.PDF4NET.Cos.PDFCosObject();
            // /S /MCD makes this a media clip data dictionary, the form that names the media file
            // in /D and its content type in /CT.
            mediaClipObject.Dictionary.SetName("/S", "/MCD");
            
            //Create temp data file access object
            GARSALIX.Components.PDF4NET.Cos.PDFDictionary tempFileAccessDictionary = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
            // The /TF value TEMPACCESS in the /P permissions entry lets a viewer write the media
            // to a temporary file when its player needs one.
            tempFileAccessDictionary.SetName("/TF", "TEMPACCESS");
            
            //Add data file access object to the media clip object.
            mediaClipObject.Dictionary.SetValue("/P", tempFileAccessDictionary);
        }

        /// <summary>
        /// Gets or sets MediaClipObject.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Cos.PDFCosObject MediaClipObject
        {
            get
            {
                return mediaClipObject;
            }
            set
	        {
                mediaClipObject = value;
	        }
        }

        /// <summary>
        /// Gets or sets media clip name.
        /// </summary>
        internal string Name
        {
            get
            {
                return mediaClipObject.Dictionary.GetString("/N", "");
            }
            set
            {
                mediaClipObject.Dictionary.SetName("/N", value);
            }
        }

        public string MediaType
        {
            get
            {
                return mediaClipObject.Dictionary.GetString("/CT", "");
            }
            set
            {
                mediaClipObject.Dictionary.SetName("/CT", value);
            }
        }

        /// <summary>
        /// Gets or sets file specification fo the media file
        /// </summary>
        internal GARSALIX.Components.PDF4NET.PDFFileSpecification FileSpecification
        {
            get
            {
                return fileSpecification;
            }
            set
            {
                fileSpecification = value;

                // Null removes /D rather than leaving a reference to the previous file; a non-null
                // value points /D at the new file's object by indirect reference.
                if (fileSpecification != null)
                {
                    mediaClipObject.Dictionary.SetValue("/D", fileSpecification.FileSpecificationObject);
                }
                else
                {
                    mediaClipObject.Dictionary.RemoveObject("/D");
                }
            }
        }
    }
}
