using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    /// <summary>
    /// Represents image objects.
    /// </summary>
    public class PDFImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="fileName">The name of the image file containing bitmap data.</param>
        public PDFImage(string fileName)
            : this(fileName, 0)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="fileName">The name of the image file containing bitmap data.</param>
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        public PDFImage(string fileName, int activeFrame)
            : this(fileName, activeFrame, PDFImageCompression.Default)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="fileName">The name of the image file containing bitmap data.</param>
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        /// <param name="imageCompression">Flags which specify various types of image compression.</param>
        public PDFImage(string fileName, int activeFrame, PDFImageCompression imageCompression)
        {
            // The bitmap is disposed right after the image object is built, so the result must not
            // depend on it afterwards.
            Bitmap bmp = new Bitmap(fileName);
            this.m_imageObject = PDFImageConverter.GetImageXObject(bmp, activeFrame, imageCompression);
            bmp.Dispose();

            // Every image gets a unique name of the form /Image_ followed by 32 upper-case hex
            // digits.
            Guid uid = Guid.NewGuid();
            string sUid = uid.ToString("N").ToUpper();
            m_imageObject.Dictionary.SetName("/Name", string.Format("/Image_{0}", sUid));
            // The key is built from the file name and frame. For example, a.png with frame 0 gives
            // "F:a.png_0", so the same file and frame give the same key.
            this.CacheKey = string.Format("F:{0}_{1}", fileName, activeFrame);
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from an image file where the image is stored.</param>
        public PDFImage(Stream stream)
            : this(stream, 0)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from an image file where the image is stored.</param>
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        public PDFImage(Stream stream, int activeFrame)
            : this(stream, activeFrame, PDFImageCompression.Default)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> from an image file where the image is stored.</param>
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        /// <param name="imageCompression">Flags which specify various types of image compression.</param>
        public PDFImage(Stream stream, int activeFrame, PDFImageCompression imageCompression)
        {
            // The stream is only read here and is not disposed; it stays owned by the caller.
            Bitmap bmp = new Bitmap(stream);
            this.m_imageObject = PDFImageConverter.GetImageXObject(bmp, activeFrame, imageCompression);
            bmp.Dispose();

            Guid uid = Guid.NewGuid();
            string sUid = uid.ToString("N").ToUpper();
            m_imageObject.Dictionary.SetName("/Name", string.Format("/Image_{0}", sUid));
            // The key uses the stream's hash code, length and frame. For example, hash 42 with
            // length 1000 and frame 0 gives "S:42_1000_0".
            this.CacheKey = string.Format("S:{0}_{1}_{2}", stream.GetHashCode(), stream.Length, activeFrame);
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="image">The <see cref="System.Drawing.Bitmap"/> by which the image will be created.</param>
        public PDFImage(Bitmap image)
            : this(image, 0)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="image">The <see cref="System.Drawing.Bitmap"/> by which the image will be created.</param>
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        public PDFImage(Bitmap image, int activeFrame)
            : this(image, activeFrame, PDFImageCompression.Default)
        {
        }
        /// <summary>
        /// Initializes a new instance of <see cref="PDFImage"/>.
        /// </summary>
        /// <param name="image">The <see cref="System.Drawing.Bitmap"/> by which the image will be created.</param>    
        /// <param name="activeFrame">The zero-based index of the active frame including only image frames
        /// with the same physical dimension in pixels.</param>
        /// <param name="imageCompression">Flags which specify various types of image compression.</param>
        public PDFImage(Bitmap image, int activeFrame, PDFImageCompression imageCompression)
        {
            // The caller's bitmap is not disposed here, because the caller still owns it.
            this.m_imageObject = PDFImageConverter.GetImageXObject(image, activeFrame, imageCompression);
            Guid uid = Guid.NewGuid();
            string sUid = uid.ToString("N").ToUpper();
            m_imageObject.Dictionary.SetName("/Name", string.Format("/Image_{0}", sUid));
            // The key joins hash, width, height and frame. For example, hash 7 with a 640 by 480
            // image and frame 0 gives "B:7_640_480_0".
            this.CacheKey = string.Format("B:{0}_{1}_{2}_{3}", image.GetHashCode(), image.Width, image.Height, activeFrame);
        }

        /// <summary>
        /// This constructor sets only /Subtype, with no name or cache key, so Name and CacheKey
        /// read as empty until set.
        /// </summary>
        internal PDFImage()
        {
            this.m_imageObject = new PDFCosObject();
            m_imageObject.Dictionary.SetName("/Subtype", "/Image");
        }

        internal PDFCosObject ImageObject
        {
            get { return m_imageObject; }
            set { m_imageObject = value; }
        }

        private PDFCosObject m_imageObject;

        /// <summary>
        /// The key is kept as /Src inside the image dictionary, so it travels with the object and
        /// is not held in a field.
        /// </summary>
        internal string CacheKey
        {
            get
            {
                return this.m_imageObject.Dictionary.GetString("/Src", "");
            }
            set
            {
                this.m_imageObject.Dictionary.SetString("/Src", value);
            }
        }

        internal string Name
        {
            get
            {
                return m_imageObject.Dictionary.GetString("/Name", "");
            }
        }
        /// <summary>
        /// Gets the instance of <see cref="PDFDictionary"/> of <see cref="PDFImage"/>.
        /// </summary>
        public PDFDictionary Dictionary
        {
            get
            {
                return this.m_imageObject.Dictionary;
            }
        }

        #region Image properties
        /// <summary>
        /// Gets or sets the width in pixels of image.
        /// </summary>
        public virtual int Width
        {
            get
            {
                return this.m_imageObject.Dictionary.GetInt("/Width", 0);
            }
            // Width and Height come from the image data; setting them does nothing unless a
            // subclass overrides them.
            set
            {
            }
        }
        /// <summary>
        /// Gets or sets the height in pixels of image.
        /// </summary>
        public virtual int Height
        {
            get
            {
                return this.m_imageObject.Dictionary.GetInt("/Height", 0);
            }
            set
            {
            }
        }
        /// <summary>
        /// Gets or sets a flag indicating whether in-terpolation should be performed while drawing an image.
        /// </summary>
        public bool Interpolate
        {
            get
            {
                return this.m_imageObject.Dictionary.GetBoolean("/Interpolate", false);
            }
            set
            {
                this.m_imageObject.Dictionary.SetBoolean("/Interpolate", value);
            }
        }
        private PDFBaseImageMask m_mask;
        /// <summary>
        /// Gets or sets specifies image with which to mask this image or stencil mask.
        /// </summary>
        public PDFBaseImageMask Mask
        {
            get { return this.m_mask; }
            set
            {
                // Both mask keys are cleared first, so only one kind is present and a null value
                // removes the mask completely.
                this.m_imageObject.Dictionary.RemoveObject("/Mask");
                this.m_imageObject.Dictionary.RemoveObject("/SMask");
                this.m_mask = value;
                if (m_mask != null)
                {
                    Cos.PDFObject mask = m_mask.CreateMaskObject();
                    if (mask != null)
                    {
                        // An alpha-channel mask is written as /SMask; any other mask goes under
                        // /Mask.
                        if (this.m_mask is PDFAlphaChannelMask)
                        {
                            this.m_imageObject.Dictionary.SetObject("/SMask", mask);
                        }
                        else
                        {
                            PDFCosObject dictObject = mask as PDFCosObject;
                            if (dictObject != null)
                            {
                                // A non-alpha mask dictionary is marked as a stencil mask, so its
                                // /ColorSpace is removed, as a stencil mask must not carry one.
                                dictObject.Dictionary.SetBoolean("/ImageMask", true);
                                dictObject.Dictionary.RemoveObject("/ColorSpace");
                            }
                            this.m_imageObject.Dictionary.SetObject("/Mask", mask);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
