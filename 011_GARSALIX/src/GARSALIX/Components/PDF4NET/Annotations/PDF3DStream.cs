/*
 * Wraps a 3D artwork stream: its compressed content, its list of views, the default view index,
 * the script run at instantiation and an optional animation. The view collection is bound to the
 * stream's /VA array, so changes made through Views are written into the dictionary. Content is
 * Flate-compressed on write and returned decoded on read. For a loaded stream, the internal
 * constructor makes sure /VA exists and turns an inline /AN dictionary into an object before
 * wrapping it.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDF3DStream : PDF3DEntity
    {
        private PDFJavaScript onInstantiate;
        private PDF3DViewCollection views;
        private PDF3DAnimation animation;

        public PDF3DStream()
        {
            this.EntityObject.Dictionary.SetValue("/Type", new PDFName("/3D"));
            this.EntityObject.Dictionary.SetValue("/Subtype", new PDFName("/U3D"));

            // The same array object is stored under /VA and given to the collection, so both refer
            // to one array.
            PDFArray viewsArray = new PDFArray();
            this.EntityObject.Dictionary.SetValue("/VA", viewsArray);

            this.views = new PDF3DViewCollection(viewsArray);
        }

        internal PDF3DStream(PDFCosObject entityObject) : base(entityObject)
        {
            // A loaded stream without /VA gets an empty array, so Views is never null.
            PDFArray viewsArray = this.EntityObject.Dictionary.GetValue("/VA", (PDFArray)null);
            if (viewsArray == null)
            {
                viewsArray = new PDFArray();
                this.EntityObject.Dictionary.SetValue("/VA", viewsArray);
            }
            this.views = new PDF3DViewCollection(viewsArray);

            PDFCosObject animationObject = this.EntityObject.Dictionary.GetValue("/AN", (PDFCosObject)null);
            if (animationObject == null)
            {
                // An inline /AN dictionary is wrapped in a new object and written back under /AN,
                // so the dictionary and the Animation wrapper refer to the same object.
                PDFDictionary animationDictionary = this.EntityObject.Dictionary.GetValue("/AN", (PDFDictionary)null);
                if (animationDictionary != null)
                {
                    animationObject = new PDFCosObject(animationDictionary);
                    this.EntityObject.Dictionary.SetValue("/AN", animationObject);
                }
            }
            if (animationObject != null)
            {
                this.animation = new PDF3DAnimation(animationObject);
            }
        }

        /// <summary>
        /// Contains the uncompressed contents of the stream.
        /// </summary>
        public byte[] Content
        {
            get
            {
                // Returns the decoded stream bytes rather than the stored encoded ones.
                return this.EntityObject.DecodedStream;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Content", "Content canot be null.");
                }

                // The bytes are compressed before storing, and /Filter is set to match, so readers
                // decode them on read.
                byte[] encodedBytes = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(value);
                this.EntityObject.Stream = encodedBytes;
                this.EntityObject.Dictionary.SetValue("/Filter", new PDFName("/FlateDecode"));
            }
        }

        /// <summary>
        /// An action to be performed when the annotation’s activation is triggered and its associated asset is instantiated.
        /// </summary>
        public PDFJavaScript OnInstantiate
        {
            get
            {
                return this.onInstantiate;
            }
            set
            {
                this.onInstantiate = value;

                if (this.onInstantiate != null)
                {
                    // Only the script's /JS object is copied into /OnInstantiate. The JavaScript
                    // wrapper itself is kept in the field.
                    PDFCosObject actionCosObject = this.onInstantiate.JavaScriptObject.Dictionary.GetValue("/JS", (PDFCosObject)null);
                    this.EntityObject.Dictionary.SetValue("/OnInstantiate", actionCosObject);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/OnInstantiate");
                }
            }
        }

        /// <summary>
        /// Gets collection for 3D views associated with artwork.
        /// </summary>
        public PDF3DViewCollection Views
        {
            get
            {
                return this.views;
            }
        }

        /// <summary>
        /// Gets or sets index of the default view in <see cref="Views"/> property.
        /// </summary>
        public int DefaultView
        {
            get
            {
                // An absent /DV reads as 0. The value is not checked against the number of views.
                return this.EntityObject.Dictionary.GetValue("/DV", 0);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/DV", value);
            }
        }

        /// <summary>
        /// Gets or sets animation specified for 3D model.
        /// </summary>
        public PDF3DAnimation Animation
        {
            get
            {
                return this.animation;
            }
            set
            {
                this.animation = value;

                // The animation's object is stored under /AN, so later edits to it appear in this
                // stream; null removes the entry.
                if (this.animation != null)
                {
                    this.EntityObject.Dictionary.SetValue("/AN", this.animation.EntityObject);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/AN");
                }
            }
        }
    }
}
