/*
 * Wraps one page of an opened PDF as a form XObject that can be placed and clipped in other
 * output. The constructor gathers the page's content streams into one form object, stores it under
 * /Resources /XObject /PageContent, and records the media box, the crop box and the /Rotate value.
 * SetBBox then rewrites the wrapper's own stream as a translate-and-rotate matrix followed by a
 * paint of /PageContent, with a /BBox sized to the crop box. Every clip setter edits the stored
 * /CBox array and calls SetBBox again, so the wrapper draws from the current crop.
 * ExtractColorSpaces reads back the color spaces of the wrapped page's resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;



namespace GARSALIX.Components.PDF4NET.PDFFile
{
    /// <summary>
    /// <para>Represents an imported content. Such content was imported from an existing PDF file.</para>
    /// </summary>
    public class PDFImportedContent : PDFGraphicsContainer
    {
        #region members
        /// <summary>
        /// Page /Rotate value in degrees, read once in the constructor; SetBBox picks its matrix by
        /// it.
        /// </summary>
        int rotate;
        int pageIndex;
        /// <summary>
        /// Distance from the media box top down to the crop box top, in page units; the clip
        /// setters keep it in step with /CBox.
        /// </summary>
        double clTop;
        /// <summary>
        /// Distance from the media box left edge to the crop box left edge, kept in step with /CBox
        /// like clTop.
        /// </summary>
        double clLeft;
        /// <summary>
        /// Spot color information exposed through SeparationInfo.
        /// </summary>
        PDFSeparationInfo sepInfo;
        #endregion



        #region constructor

        /// <summary>
        /// Order matters: CacheKey is built from the Name read back after /Name is set, so it must
        /// come last. The GUID in "N" format is 32 hex digits without hyphens, upper-cased, which
        /// gives each instance its own form name.
        /// </summary>
        internal PDFImportedContent(PDFDictionary pageDictionary)
            : base(new PDFCosObject())
        {
            Guid guid = Guid.NewGuid();
            string gtxt = guid.ToString("N").ToUpper();

            GraphicsContainerObject.Dictionary.SetName("/Subtype", "/Form");
            GraphicsContainerObject.Dictionary.SetName("/Name", "/Form_" + gtxt);
            PrepareImportedContentForHTMLPrint(pageDictionary);
            CacheKey = "XO:" + Name;
        }
        #endregion

        #region properties
        /// <summary>
        /// Kept in the /Src entry of the wrapper dictionary, not in a field; reads as an empty
        /// string when the entry is absent.
        /// </summary>
        internal string CacheKey
        {
            get
            {
                return this.GraphicsContainerObject.Dictionary.GetString("/Src", "");
            }
            set
            {
                this.GraphicsContainerObject.Dictionary.SetString("/Src", value);
            }
        }
        /// <summary>
        /// Gets the name of the object.
        /// </summary>
        internal string Name
        {
            get
            {
                return this.GraphicsContainerObject.Dictionary.GetString("/Name", "");
            }
        }

        #endregion

        /// <summary>
        /// Builds the page's form object and the state that SetBBox depends on. /Contents may be a
        /// single stream or an array; a lone stream is wrapped in a one-item array, and a page
        /// without contents ends with an empty array. The page must carry /MediaBox, since it is
        /// read without a fallback and is itself the fallback for a missing /CropBox.
        /// </summary>
        private void PrepareImportedContentForHTMLPrint(PDFDictionary openedPageDictionary)
        {
            PDFArray contentsArray = null;
            PDFCosObject contentsItem = openedPageDictionary.GetValue("/Contents", (PDFCosObject)null);
            if (contentsItem == null)
            {
                contentsArray = openedPageDictionary.GetValue("/Contents", (PDFArray)null);
                if (contentsArray == null)
                {
                    contentsArray = new PDFArray();
                }
            }
            else
            {
                contentsArray = new PDFArray();
                contentsArray.Add(contentsItem);
            }
            PDFArray mBox = openedPageDictionary.GetValue("/MediaBox", (PDFArray)null);
            PDFArray cBox = openedPageDictionary.GetValue("/CropBox", (PDFArray)null);
            if (cBox == null)
            {
                // Without a crop box the whole media box is visible, so a new array with its four
                // numbers is used.
                cBox = new PDFArray(new double[] { mBox.doubleItem(0), mBox.doubleItem(1), mBox.doubleItem(2), mBox.doubleItem(3) });
            }


            PDFCosObject whole = null;
            PDFDictionary resDict = null;
            // Several streams are joined into one new form XObject: each is decoded and written in
            // order with a space after it, so the last token of one stream cannot run into the
            // first token of the next; the whole is then deflated and marked /FlateDecode.
            if (contentsArray.Length > 1)
            {
                PDFFormXObject formx = new PDFFormXObject();
                formx.GraphicsContainerObject.Dictionary["/BBox"] = mBox;
                for (int i = 0; i < contentsArray.Length; i++)
                {
                    contentsItem = contentsArray.cosObjectItem(i);
                    byte[] desbarr = contentsItem.DecodedStream;
                    formx.GraphicsContainerObject.InternalStream.Write(desbarr, 0, desbarr.Length);
                    formx.GraphicsContainerObject.InternalStream.WriteByte((byte)' ');
                }
                byte[] wholearr = formx.GraphicsContainerObject.InternalStream.ToArray();
                byte[] wholedeflate = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(wholearr);
                formx.GraphicsContainerObject.Stream = wholedeflate;
                formx.GraphicsContainerObject.Dictionary.SetName("/Filter", "/FlateDecode");
                // The page resources are attached so that names used by the joined content still
                // resolve inside the form.
                resDict = openedPageDictionary.GetValue("/Resources", (PDFDictionary)null);
                if (resDict != null)
                {
                    formx.GraphicsContainerObject.Dictionary.SetValue("/Resources", resDict);
                }

                whole = formx.GraphicsContainerObject;
            }
            else
            {
                // With exactly one stream, the page's own content object becomes the form in place
                // by gaining /Type, /Subtype and /BBox; with none, a new object whose stream is a
                // single space serves as empty content.
                if (contentsArray.Length == 1)
                {
                    whole = contentsArray.cosObjectItem(0);
                }
                else
                {
                    whole = new PDFCosObject();
                    whole.Stream = new byte[] { (byte)' ' };
                }

                whole.Dictionary["/Type"] = new PDFName("/XObject");
                whole.Dictionary["/Subtype"] = new PDFName("/Form");
                whole.Dictionary["/BBox"] = mBox;

                resDict = openedPageDictionary.GetValue("/Resources", (PDFDictionary)null);
                if (resDict != null)
                {
                    whole.Dictionary.SetValue("/Resources", resDict);
                }
            }



            // The wrapper refers to the page only through this /PageContent name, which the stream
            // written by SetBBox paints with Do.
            PDFDictionary xosDict = new PDFDictionary();
            xosDict["/PageContent"] = whole;

            resDict = new PDFDictionary();
            resDict["/XObject"] = xosDict;

            GraphicsContainerObject.Dictionary["/Resources"] = resDict;


            // /Rotate defaults to 0 when absent.
            rotate = openedPageDictionary.GetValue("/Rotate", 0);

            GraphicsContainerObject.Dictionary.SetValue("/MBox", mBox);
            GraphicsContainerObject.Dictionary.SetValue("/CBox", cBox);
            // Clip offsets are measured inward from the media box edges. For a media box [0 0 612
            // 792] and a crop box [36 36 576 756], clTop is 792 - 756 = 36 and clLeft is 36 - 0 =
            // 36.
            double realUx = cBox.doubleItem(3);
            double maxUx = mBox.doubleItem(3);
            clTop = maxUx - realUx;
            double realLx = cBox.doubleItem(0);
            double maxLx = mBox.doubleItem(0);
            clLeft = realLx - maxLx;


            GraphicsContainerObject.InternalStream = new MemoryStream();
            SetBBox(cBox);
        }

        /// <summary>
        /// Sets /BBox to [0 0 w h] and replaces the stream so that the crop rectangle, turned by
        /// the page's /Rotate, lands with a corner at the origin. The box order is lx, ly, ux, uy.
        /// The stream is recreated on every call, not appended to.
        /// </summary>
        private void SetBBox(PDFArray box)
        {
            double lx = box.doubleItem(0);
            double ly = box.doubleItem(1);
            double ux = box.doubleItem(2);
            double uy = box.doubleItem(3);

            double w = 0, h = 0;

            // InvariantCulture and the 0.######## pattern give a dot as decimal separator and at
            // most eight decimals whatever the current culture, as PDF number syntax needs.
            string prepstr = "";
            switch (rotate)
            {
                // No rotation needs only a shift by the crop corner: for [36 36 576 756] the
                // stream starts with 1 0 0 1 -36 -36 cm and the box is 540 by 720.
                case 0:
                    w = ux - lx;
                    h = uy - ly;
                    prepstr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n", -lx, -ly);
                    break;
                // Width and height swap. The second matrix is applied to points first and maps (x,
                // y) to (y, -x); the shift then gives (y - ly, h + lx - x), so x from lx to ux
                // lands on h down to 0 and y from ly to uy lands on 0 up to w.
                case 90:
                    w = uy - ly;
                    h = ux - lx;
                    prepstr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n0 -1 1 0 0 0 cm\n", -ly, h + lx);
                    break;
                // A half turn maps (x, y) to (-x, -y); shifting by (w + lx, h + ly) brings the
                // crop corner (ux, uy) to the origin.
                case 180:
                    w = ux - lx;
                    h = uy - ly;
                    prepstr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n-1 0 0 -1 0 0 cm\n", w + lx, h + ly);
                    break;
                // -90 and 270 share a quarter turn that maps (x, y) to (-y, x), then a shift to (w
                // + ly - y, x - lx), so both coordinates again run from 0 to w and from 0 to h.
                case -90:
                case 270:
                    w = uy - ly;
                    h = ux - lx;
                    prepstr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n0 1 -1 0 0 0 cm\n", w + ly, -lx);
                    break;
            }

            // A /Rotate value that matches no case leaves w and h at 0 and prepstr empty.
            PDFArray arrBBox = new PDFArray(new double[] { 0.0d, 0.0d, w, h });
            GraphicsContainerObject.Dictionary.SetValue("/BBox", arrBBox);

            GraphicsContainerObject.InternalStream = new MemoryStream();
            byte[] bytPrepare = Encoding.ASCII.GetBytes(prepstr);
            GraphicsContainerObject.InternalStream.Write(bytPrepare, 0, bytPrepare.Length);
            // After the matrix, stroke and fill colors are set to black gray before the page form
            // is painted with Do.
            byte[] samearr = Encoding.ASCII.GetBytes("0 G 0 g\n/PageContent Do\n");
            GraphicsContainerObject.InternalStream.Write(samearr, 0, samearr.Length);
        }

        #region properties
        /// <summary>
        /// Gets the width of the object.
        /// </summary>
        public double Width
        {
            // Width and Height come from the stored media box, so they ignore both the crop and
            // the rotation; for [0 0 612 792] they are 612 and 792.
            get
            {
                PDFArray rectMBox = this.GraphicsContainerObject.Dictionary.GetValue("/MBox") as PDFArray;

                double lx = rectMBox.doubleItem(0);
                double ux = rectMBox.doubleItem(2);

                return ux - lx;
            }
        }

        /// <summary>
        /// Gets the height of the object.
        /// </summary>
        public double Height
        {
            // Measured from /MBox like Width, from the lower to the upper y.
            get
            {
                PDFArray rectMBox = this.GraphicsContainerObject.Dictionary.GetValue("/MBox") as PDFArray;

                double ly = rectMBox.doubleItem(1);
                double uy = rectMBox.doubleItem(3);

                return uy - ly;
            }
        }
        #endregion

        #region properties - Clip

        /// <summary>
        /// Gets or sets the top clip of the object.
        /// </summary>
        public double ClipTop
        {
            get
            {
                return clTop;
            }
            // Only the change from the current offset is applied, and the crop bottom stays put:
            // raising ClipTop from 36 to 50 moves the crop box top from 756 down to 742. The
            // edited array is passed to SetBBox so that /BBox and the stream follow.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ClipTop", "ClipTop cannot be less than zero.");

                double delta = value - ClipTop;

                clTop = value;

                PDFArray rectCBox = this.GraphicsContainerObject.Dictionary.GetValue("/CBox") as PDFArray;

                double cBox_uy = rectCBox.doubleItem(3);
                rectCBox[3] = new PDFNumber(cBox_uy - delta);

                SetBBox(rectCBox);
            }
        }

        /// <summary>
        /// Gets or sets the left clip of the object.
        /// </summary>
        public double ClipLeft
        {
            get
            {
                return clLeft;
            }
            // The crop box left edge moves right by the change in offset while the right edge
            // stays, so the visible width shrinks as the clip grows: ClipLeft from 36 to 50 moves
            // lx from 36 to 50.
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ClipLeft", "ClipLeft cannot be less than zero.");

                double delta = value - ClipLeft;

                clLeft = value;

                PDFArray rectCBox = this.GraphicsContainerObject.Dictionary.GetValue("/CBox") as PDFArray;

                double cBox_lx = rectCBox.doubleItem(0);
                rectCBox[0] = new PDFNumber(cBox_lx + delta);

                SetBBox(rectCBox);
            }
        }

        /// <summary>
        /// Gets or sets the clip width.
        /// </summary>
        public double ClipWidth
        {
            // Reads the width of /BBox, which for /Rotate 90 or 270 is the crop box's vertical
            // extent.
            get
            {
                PDFArray rectBBox = this.GraphicsContainerObject.Dictionary.GetValue("/BBox") as PDFArray;

                double bbox_lx = rectBBox.doubleItem(0);
                double bbox_ux = rectBBox.doubleItem(2);

                return bbox_ux - bbox_lx;
            }
            // Sets the crop box right edge to its left edge plus value, keeping the left edge;
            // zero is rejected as well as negatives.
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("Width", "Width cannot be less than zero.");

                PDFArray rectBBox = this.GraphicsContainerObject.Dictionary.GetValue("/CBox") as PDFArray;

                double cBox_lx = rectBBox.doubleItem(0);
                rectBBox[2] = new PDFNumber(cBox_lx + value);

                SetBBox(rectBBox);
            }
        }

        /// <summary>
        /// Gets or sets the clip height.
        /// </summary>
        public double ClipHeight
        {
            // Reads the height of /BBox, which for /Rotate 90 or 270 is the crop box's horizontal
            // extent.
            get
            {
                PDFArray rectBBox = this.GraphicsContainerObject.Dictionary.GetValue("/BBox") as PDFArray;

                double bbox_ly = rectBBox.doubleItem(1);
                double bbox_uy = rectBBox.doubleItem(3);

                return bbox_uy - bbox_ly;
            }
            // Keeps the crop box top and moves its bottom to the top minus value; zero is rejected
            // as well as negatives.
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("ClipHeight", "ClipHeight cannot be less than zero.");

                PDFArray rectBBox = this.GraphicsContainerObject.Dictionary.GetValue("/CBox") as PDFArray;

                double cBox_uy = rectBBox.doubleItem(3);
                rectBBox[1] = new PDFNumber(cBox_uy - value);

                SetBBox(rectBBox);
            }
        }

        /// <summary>
        /// Gets or sets the clip rectangle of the object.
        /// </summary>
        public DisplayRectangle ClipRectangle
        {
            get
            {
                return new DisplayRectangle(ClipLeft, ClipTop, ClipWidth, ClipHeight);
            }
            // Left and top are applied first, as deltas against the current offsets; width and
            // height are then measured from the updated left edge and top. With crop box [36 36
            // 576 756] under media box [0 0 612 792] and a rectangle (50, 40, 200, 300), lx
            // becomes 50, uy 752, ux 250 and ly 452. SetBBox runs once at the end.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ClipRectangle", "ClipRectangle cannot be null.");

                if (value.Left < 0)
                    throw new ArgumentOutOfRangeException("ClipRectangle.Left", "ClipRectangle.Left cannot be less than zero.");
                if (value.Top < 0)
                    throw new ArgumentOutOfRangeException("ClipRectangle.Top", "ClipRectangle.Top cannot be less than zero.");
                if (value.Width <= 0)
                    throw new ArgumentOutOfRangeException("ClipRectangle.Width", "ClipRectangle.Width cannot be less than zero.");
                if (value.Height <= 0)
                    throw new ArgumentOutOfRangeException("ClipRectangle.Height", "ClipRectangle.Height cannot be less than zero.");

                double delta = value.Left - ClipLeft;

                clLeft = value.Left;

                PDFArray rectCBox = this.GraphicsContainerObject.Dictionary.GetValue("/CBox") as PDFArray;


                double cBox_lx = rectCBox.doubleItem(0);
                rectCBox[0] = new PDFNumber(cBox_lx + delta);


                delta = value.Top - ClipTop;

                clTop = value.Top;

                double cBox_uy = rectCBox.doubleItem(3);
                rectCBox[3] = new PDFNumber(cBox_uy - delta);

                // Read again after the edits above, so that width and height hang off the new left
                // edge and top.
                cBox_lx = rectCBox.doubleItem(0);
                rectCBox[2] = new PDFNumber(cBox_lx + value.Width);
                cBox_uy = rectCBox.doubleItem(3);
                rectCBox[1] = new PDFNumber(cBox_uy - value.Height);

                SetBBox(rectCBox);
            }
        }
        #endregion


        #region SpotColor
        /// <summary>
        /// Gets a reference to the <see cref="PDF4NET.PDFFile.PDFSeparationInfo">PDFSeparationInfo</see> structure that contains various information about the Spot color management of the object.
        /// </summary>
        public PDFSeparationInfo SeparationInfo
        {
            get
            {
                return sepInfo;
            }
            // The setter is internal, so only code inside this assembly can assign the value.
            internal set
            {
                sepInfo = value;
            }
        }
        #endregion

        #region ColorSpaces
        /// <summary>
        /// Returns all color spaces which are used by the imported content.
        /// </summary>
        /// <returns>Imported content color spaces</returns>
        public PDFColorSpaceCollection ExtractColorSpaces()
        {
            // Follows the path the constructor built: wrapper /Resources, then /XObject, then
            // /PageContent, then that form's /Resources. One color space is made for each key of
            // its /ColorSpace dictionary. If any level is absent or not returned as a dictionary,
            // the result is an empty collection rather than null.
            List<PDFColorSpace> colSpaces = new List<PDFColorSpace>();
            PDFDictionary resDict = this.GraphicsContainerObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
            if (resDict != null)
            {
                PDFDictionary xObjectDict = resDict.GetValue("/XObject", (PDFDictionary)null);
                if (xObjectDict != null)
                {
                    PDFDictionary pageForDict = xObjectDict.GetValue("/PageContent", (PDFDictionary)null);
                    if (pageForDict != null)
                    {
                        resDict = pageForDict.GetValue("/Resources", (PDFDictionary)null);
                        if (resDict != null)
                        {
                            PDFDictionary colSpDict = resDict.GetValue("/ColorSpace", (PDFDictionary)null);
                            if (colSpDict != null)
                            {
                                string[] colSpKeys = colSpDict.Keys;
                                foreach (string colSpKey in colSpKeys)
                                {
                                    PDFColorSpace colSpace = PDFColorSpace.CreateColorSpace(colSpDict[colSpKey]);
                                    colSpaces.Add(colSpace);
                                }
                            }
                        }
                    }
                }
            }

            return new PDFColorSpaceCollection(colSpaces);
        }
        #endregion
    }
}
