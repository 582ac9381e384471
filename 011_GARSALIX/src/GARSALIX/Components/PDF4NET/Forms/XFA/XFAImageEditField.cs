/*
 * Image field whose single internal value is either a path string or raw bytes. The canonical form
 * is the Base64 of those bytes, read from the file when only a path is set. An incoming canonical
 * value starting with "imagehref:" sets the path; any other value is decoded as Base64. The file
 * also defines XFAListItem, a name/value pair whose value may not be null and whose null name
 * becomes "".
 */
using System;

using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.PDFFile;

using System.Xml;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Defines an image field.
    /// </summary>
    public class XFAImageEditField: XFAField
    {
        #region Internal members
        /// <summary>
        /// Defaults to Link. Only the internal setter changes it.
        /// </summary>
        private XFAImageStorageMode _imageStorageMode;
        /// <summary>
        /// Defaults to Fit. Only the internal setter changes it.
        /// </summary>
        private XFAImageAspect _imageAspect;
        /// <summary>
        /// Null until set. SaveToDataset writes it as the xfa:contentType attribute.
        /// </summary>
        private string _contentType;
        #endregion

        #region Construction

        /// <summary>
        /// Constructor without parameters.
        /// </summary>
        internal XFAImageEditField()
        {
            this._imageStorageMode = XFAImageStorageMode.Link;
            this._imageAspect = XFAImageAspect.Fit;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets absolute path to the image that is inserted into the field at run-time.
        /// </summary>
        public string ImagePath
        {
            get
            {
                // Path and data share internalValue, so assigning ImageData makes ImagePath return
                // null, and the reverse.
                if (this.internalValue is string)
                {
                    return this.internalValue.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the binary data used for initializing the field's image.
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                if (this.internalValue is byte[])
                {
                    return (byte[])this.internalValue;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        /// <summary>
        /// Gets a value indicating how to exchange the image with a possible Data Module.
        /// </summary>
        public XFAImageStorageMode ImageStorageMode
        {
            get
            {
                return this._imageStorageMode;
            }
        }

        /// <summary>
        /// Sets the image storage mode. 
        /// </summary>
        internal XFAImageStorageMode _ImageStorageMode
        {
            set
            {
                this._imageStorageMode = value;
            }
        }

        /// <summary>
        /// Specifies how an image is placed into its target area.
        /// </summary>
        public XFAImageAspect ImageAspect
        {
            get
            {
                return this._imageAspect;
            }
        }

        /// <summary>
        /// Sets how an image is placed into its target area. 
        /// </summary>
        internal XFAImageAspect _ImageAspect
        {
            set
            {
                this._imageAspect = value;
            }
        }

        /// <summary>
        /// Gets or sets the content type of the image.
        /// </summary>
        public string ContentType
        {
            get
            {
                return this._contentType;
            }
            set
            {
                this._contentType = value;
            }
        }
        #endregion

        #region Override base methods

        /// <summary>
        /// Writes are dropped without error when access is ReadOnly or Protected. Null, string and
        /// byte[] are stored and pushed to the AcroForm field; any other type throws
        /// ArgumentException.
        /// </summary>
        protected override void SetInternalValue(object internalValue)
        {
            if(this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
            {
                return;
            }

            if (internalValue == null || internalValue is string || internalValue is byte[])
            {
                this.internalValue = internalValue;
                SynchronizeAcroFormField();
            }
            else
            {
                throw new ArgumentException("The field accepts only string and byte[] values.", "Value");
            }
        }

        /// <summary>
        /// Returns the Base64 text of the image bytes, for example bytes 01 02 03 give "AQID".
        /// Returns "" when there are no bytes or the file cannot be read.
        /// </summary>
        protected internal override string GetCanonicalValue()
        {
            byte[] data = this.GetData();
            if (data != null)
            {
                return Convert.ToBase64String(data);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Bytes set directly take precedence over a path. A path is read whole from disk, and any
        /// I/O failure returns null.
        /// </summary>
        internal byte[] GetData()
        {
            if(this.ImageData != null)
            {
                return this.ImageData;
            }
            else if (this.ImagePath != null)
            {
                try
                {
                    FileStream fs = new FileStream(this.ImagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, data.Length);
                    fs.Close();

                    return data;
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// "imagehref:photo.png" sets ImagePath to "photo.png". Text that is not valid Base64
        /// clears the value, and null clears both forms. All of these go through SetInternalValue,
        /// so they have no effect on read-only or protected fields.
        /// </summary>
        protected internal override void SetCanonicalValue(string canonicalValue)
        {
            if (canonicalValue != null)
            {
                if (canonicalValue.StartsWith("imagehref:"))
                {
                    this.ImagePath = canonicalValue.Substring("imagehref:".Length);
                }
                else
                {
                    try
                    {
                        this.ImageData = Convert.FromBase64String(canonicalValue);
                    }
                    catch
                    {
                        this.ImageData = null;
                    }
                }
            }
            else
            {
                this.ImageData = null;
                this.ImagePath = null;
            }
        }

        /// <summary>
        /// Fields with an empty name write nothing. includeNamespace picks the namespace-aware
        /// attribute overload instead of a literal prefixed attribute name. The element carries an
        /// empty href and the Base64 image text.
        /// </summary>
        protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
            if (this.name.Length > 0)
            {
                xtw.WriteStartElement(this.name);
                if(includeNamespace)
                {
                    xtw.WriteAttributeString("xfa", "contentType", "http://www.xfa.org/schema/xfa-data/1.0/", this._contentType);
                }
                else
                {
                    xtw.WriteAttributeString("xfa:contentType", this._contentType);
                }
                xtw.WriteAttributeString("href", "");
                xtw.WriteString(this.GetCanonicalValue());
                xtw.WriteEndElement();
            }
        }
        #endregion
    }

    /// <summary>
    /// Defines a list item.
    /// </summary>
    public class XFAListItem
    {
        #region Private members
        
        private string _name;
        private string _value;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="itemName">The item's name.</param>
        /// <param name="itemValue">The item's value.</param>
        public XFAListItem(string itemName, string itemValue)
        {
            // A null value is rejected, and a null name is stored as "", so Name and Value are
            // never null.
            if(itemValue == null)
            {
                throw new ArgumentNullException("itemValue", "Item value can not be null.");
            }
            this._name = itemName == null? "": itemName;
            this._value = itemValue;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets item's name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value == null? "": value;
            }
        }
        /// <summary>
        /// Gets or sets item's value.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Null is rejected with PDFException so the value stays non-null after
                // construction.
                if(value == null)
                {
                    throw new PDFException("Item value can not be null.");
                }
                this._value = value;
            }
        }
        #endregion
    }
}
