/*
 * Wraps one page dictionary of a PDF and keeps its typed view (boxes, rotation, canvas,
 * annotations, fields, background, page actions) in step with the raw entries. The page's
 * /Contents is kept as an array of content streams. Streams the library adds carry a type marker
 * (canvas, envelope, page-number canvas, form-fields layer, background), so later calls can find,
 * replace or remove them again. An opened page is loaded by the internal constructor, then by
 * SetAnnotations, and then by SetFields, which rebuilds the widget annotations into fields. Close
 * releases the cached state and can leave only a reference to the page object in its parent's
 * /Kids.
 */
namespace GARSALIX.Components.PDF4NET {
	using System;
    using System.Globalization;
	using GARSALIX.Components.PDF4NET.Annotations;
	using GARSALIX.Components.PDF4NET.Actions;
    using GARSALIX.Components.PDF4NET.Graphics;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes;
	using GARSALIX.Components.PDF4NET.Cos;
	using GARSALIX.Components.PDF4NET.Forms;
	using System.Collections;
    using System.Collections.Generic;
    using System.IO;
using System.Reflection;

	/// <summary>
	/// Summary description for PDFPage.
	/// </summary>
	public class PDFPage: PDFGraphicsContainer {
        private bool isPartialSaved = false;
        /// <summary>
        /// Holds the layer count once Close has released the canvas: the canvas layers, plus one
        /// when a background was set.
        /// </summary>
        private int layerCount = 0;
        private PDFDocument document;
        private PDFPageNumber pageNumber;
		private PDFFieldCollection fieldsCol;
		private PDFAnnotationCollection annotationsCol;
		/// <summary>
		/// The canvas's raw stream is itself an entry of /Contents, so drawing on the canvas adds
		/// page content.
		/// </summary>
		private Graphics.PDFCanvas canvas;
		/// <summary>
		/// Cached page boxes. The setters also write them to the page dictionary; any box other
		/// than the media box stays null when the dictionary lacks it.
		/// </summary>
		private PDFRectangle mediaBox;
		private PDFRectangle cropBox;
		private PDFRectangle artBox;
		private PDFRectangle trimBox;
		private PDFRectangle bleedBox;
        protected PDFPageSize pageSize;
        private PDFPageBackground background;
        protected PDFAction openAction;
        protected PDFAction closeAction;
        private PDFSeparationInfo separationInfo;


        /// <summary>
        /// Wraps an existing page object. With createPageCanvas false the page gets no canvas, and
        /// every member that reads Canvas.Layers needs one.
        /// </summary>
        internal PDFPage(PDFCosObject rawPage, bool createPageCanvas)
            : base(rawPage) {

			//Get Rectangles
			this.GetRectangles(this.GraphicsContainerObject);

			//Create content array
			PDFArray cArray = null;
			// A page with no content at all gets an empty /Contents array, so the steps below can
			// always work on an array.
			if (this.GraphicsContainerObject.Dictionary.GetObject("/Contents") == null) {
				cArray = new PDFArray();
				this.GraphicsContainerObject.Dictionary.SetValue("/Contents", cArray);
			}
			else {
				// GetArray gives null when /Contents holds a single stream or a reference instead
				// of an array; the block below covers that case.
				cArray = this.GraphicsContainerObject.Dictionary.GetArray("/Contents", null);
			}

            //Array could be inderect reference, i.e. a single PDFReference object
            if (cArray == null) {
                // Wraps the single stream, or the indirect reference, into a new one-element array
                // and stores it back, so that streams can be inserted before and after it.
                cArray = new PDFArray();
                PDFCosObject cosObj = this.GraphicsContainerObject.Dictionary.GetCosObject("/Contents", null);
                if (cosObj != null) {
                    cArray.Add(cosObj);
                }
                else {
                    PDFReference pdfReference = this.GraphicsContainerObject.Dictionary["/Contents"] as PDFReference;
                    if (pdfReference != null) {
                        cArray.Add(pdfReference);
                    }
                }

                this.GraphicsContainerObject.Dictionary.SetValue("/Contents", cArray);
            }

			//Create canvas; if exists don't create
			if (createPageCanvas) {
				// The new canvas draws after the existing content, so the existing streams are
				// enclosed in a q/Q pair below.
				this.canvas = new Graphics.PDFCanvas(this);

				//Render the page with save and restore operators
				PDFCosObject cosObjSaveGset = new PDFCosObject();
                // Marks the save stream so it can be told apart from the page's own content
                // streams.
                cosObjSaveGset.Dictionary.SetValue("/PDF4NET:Type", "/PageEnvelope");
				cosObjSaveGset.Stream = System.Text.Encoding.ASCII.GetBytes(" q \n");
				// q at the front and Q after the old content restore the graphics state before the
				// canvas draws. Transforms or colours left by the existing content therefore do
				// not apply to new drawing: [A, B] becomes [q, A, B, Q, canvas].
				cArray.Insert(0, cosObjSaveGset);

				PDFCosObject cosObjRestoreGset = new PDFCosObject();
				cosObjRestoreGset.Stream = System.Text.Encoding.ASCII.GetBytes(" Q \n");
				cArray.Add(cosObjRestoreGset);

				// The canvas stream is appended after the restore, so its output is painted on top
				// of the existing content.
				cArray.Add(this.canvas.RawStream);

				//Adjust anchor position acording to the MediaBox
				if (this.cropBox != null)
					this.canvas.BoundingRectangle = this.cropBox.ToArray();
				else
					this.canvas.BoundingRectangle = this.mediaBox.ToArray();
			}

			//Add Annotations
			this.annotationsCol = new PDFAnnotationCollection(this);

			//Create Fields collection.
			this.fieldsCol = new PDFFieldCollection(null);
            // The field collection is linked to this page through its Page property instead of the
            // constructor argument.
            this.fieldsCol.Page = this;
            // The SetValue calls above changed the dictionary. Clearing the flag keeps the page
            // from counting as modified only because it was wrapped.
            rawPage.Dictionary.SetModified(false);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPage"/> class.
		/// Default page size is 8.5'' x 11'' (US Letter)
		/// </summary>
		public PDFPage():
			base(new PDFCosObject()) {
                
			// The canvas must exist before MediaBox is set below, since that setter copies the box
			// into the canvas bounds.
			this.canvas = new Graphics.PDFCanvas(this);
            this.GraphicsContainerObject.Dictionary.SetValue("/Type", "/Page");

			PDFArray cArray = new PDFArray();
			this.GraphicsContainerObject.Dictionary.SetValue("/Contents", cArray);

			// A new page's content is only the canvas stream. No q/Q envelope is needed, as there
			// is no earlier content.
			cArray.Add(this.canvas.RawStream);

			// 612 x 792 points is 8.5 x 11 inches at 72 points per inch. The property setter also
			// writes /MediaBox into the dictionary.
			this.MediaBox = new PDFRectangle(0, 0, 612, 792);
			// The crop box is always null at this point, so the bounds are the media box.
			this.canvas.BoundingRectangle = this.cropBox != null? this.cropBox.ToArray() : this.mediaBox.ToArray();

			//Set the annotations and the fields
			this.annotationsCol = new PDFAnnotationCollection(this);
			this.fieldsCol = new PDFFieldCollection(null);
			this.fieldsCol.Page = this;
		}
		/// <summary>
		/// Returns low level PDF Dictionary Object which contains the PDF Page
		/// </summary>
		internal Cos.PDFObject RawPage {
			get{return this.GraphicsContainerObject;}
		}

        internal bool IsPartialSaved {
            get { return this.isPartialSaved; }
            set { this.isPartialSaved = value; }
        }

		/// <summary>
		/// Returns whether the page is rotated 90 or 270 degrees
		/// </summary>
		internal bool IsRotated {
			// Rotation folds negative values first, so a stored /Rotate of -90 reads as 270 and
			// counts as rotated; 180 does not.
			get {
				PDFRotationMode rotate = this.Rotation;
				return (rotate == PDFRotationMode.Rotate90Degrees || rotate == PDFRotationMode.Rotate270Degrees);
			}
		}

        internal virtual int LayerCount
        {
            // Reads the live layer count while the canvas exists. Once Close has dropped the
            // canvas, it reads the value Close cached.
            get {
                if (this.Canvas != null)
                    return this.Canvas.Layers.Count;

                return this.layerCount;
            }
        }
        #region Public Read Only Properties
        /// <summary>
        /// Gets the document in wich the page has been created if is a page of a
        /// <see cref="PDFOpenedDocument"/> or if the page has been added to a
        /// <see cref="PDFDocument"/> by using <see cref="PDFDocument.AddPage(PDFPage)"/>
        /// method.
        /// Returns <see langword="null"/> if the page is not in a document.
        /// </summary>
        public PDFDocument Document {
            get { return this.document; }
            internal set { this.document = value; }
        }
        #endregion

                /// <summary>
                /// Loads the five page boxes from the raw dictionary into the cached fields and
                /// folds a negative /Rotate into the 0..359 range.
                /// </summary>
                private void GetRectangles(PDFCosObject rawPage) {
			PDFArray rectangleArray = rawPage.Dictionary.GetArray("/MediaBox", null);
			if (rectangleArray != null) {
				this.mediaBox = new PDFRectangle(rawPage.Dictionary.GetArray("/MediaBox", null));
			}
			else {
				//Set as US letter
				this.MediaBox = new PDFRectangle(0, 0, 612, 792);
			}

			PDFArray cropBoxArray = rawPage.Dictionary.GetArray("/CropBox", null);
			if (cropBoxArray != null) {
				this.cropBox = new PDFRectangle(cropBoxArray);
			}

			PDFArray artBoxArray = rawPage.Dictionary.GetArray("/ArtBox", null);
			if (artBoxArray != null) {
				this.artBox = new PDFRectangle(artBoxArray);
			}

			PDFArray traimBoxArray = rawPage.Dictionary.GetArray("/TrimBox", null);
			if (traimBoxArray != null) {
				this.trimBox = new PDFRectangle(traimBoxArray);
			}

			PDFArray bleedBoxArray = rawPage.Dictionary.GetArray("/BleedBox", null);
			if (bleedBoxArray != null) {
				this.bleedBox = new PDFRectangle(bleedBoxArray);
			}
            // A negative rotation is rewritten in place: -90 becomes 270 and is stored back.
            // Values below -360 stay negative after a single addition, for example -450 gives -90.
            int rotationValue = rawPage.Dictionary.GetInt("/Rotate", 0);
            if (rotationValue < 0)
            {
                rotationValue = 360 + rotationValue;
                rawPage.Dictionary.SetInt("/Rotate", rotationValue);
            }
		}

        /// <summary>
        /// Keeps one entry of the page's /AA dictionary in sync with an action. /AA is created on
        /// the first action and dropped when its last entry is removed.
        /// </summary>
        private void SetActionDictionary(string name, PDFAction action) {
            if (action != null) {
                PDFDictionary dic = this.Dictionary.GetDictionary("/AA", null);
                if (dic == null) {
                    dic = new PDFDictionary();
                    this.Dictionary.SetValue("/AA", dic);
                }

                // Stores the action's dictionary itself, so later changes to the action object
                // show in the page.
                dic.SetValue(name, action.Dictionary);
            }
            else {
                PDFDictionary dic = this.Dictionary.GetDictionary("/AA", null);
                if (dic != null) {
                    dic.RemoveObject(name);
                    // Removing the last action also removes the empty /AA, so the page carries no
                    // empty additional-actions dictionary.
                    if (dic.Count == 0)
                        this.Dictionary.RemoveObject("/AA");
                }
            }
        }

		/// <summary>
		/// Resolves the page resources with the resolver, then calls Flatten on each annotation in
		/// collection order.
		/// </summary>
		internal void Flat() {
			PDFDictionary resDic = this.Dictionary.GetDictionary("/Resources", null);
			if (resDic != null) {
				PDFResourcesResolver.Resolve(resDic);
			}

			for (int i = 0; i < this.annotationsCol.Count; i++) {
				this.annotationsCol[i].Flatten();
			}
		}

		/// <summary>
		/// Embeds the programs (subsets) of the TrueType fonts the page uses into their font
		/// descriptors, forms included. Called when the page is complete, before it is compressed and saved.
		/// </summary>
		internal void EmbedFontSubsets() {
			PDFDictionary resources = this.Dictionary.GetDictionary("/Resources", null);
			if (resources != null) {
				// A page without /Resources has no fonts to embed, so the call is skipped.
				PageGeometry.EmbedFontSubsets(resources);
			}
		}

		/// <summary>
		/// These four layer queries delegate to the canvas layers and need a canvas; pages built
		/// without one, or already closed, have none.
		/// </summary>
		internal virtual PDFArray GetRenderableLayers() {
            return this.Canvas.Layers.GetArrayOfOCGroups();
		}
		
		internal virtual PDFArray GetBookmarksLayers() {
            return this.Canvas.Layers.GetGroupsHierarchy();
		}

		internal virtual PDFArray GetTransitionsLayers() {
			return this.Canvas.Layers.GetInitialArrayOfOpenLayers();
		}
		
		internal virtual PDFArray GetThumbnailsLayers() {
            return this.Canvas.Layers.GetInitialArrayOfCloseLayers();
		}

        /// <summary>
        /// Releases the page's in-memory state. With discardContent false, the page stays
        /// referenced from its parent by object ID only.
        /// </summary>
        internal virtual void Close(bool discardContent) {
			//Update the text info page
			if (this.Canvas != null)
				this.layerCount = this.Canvas.Layers.Count;

            //Update the background info
            if (this.background != null)
                this.layerCount++;    

			if (this.annotationsCol != null) {
				this.annotationsCol.Clear();
				this.annotationsCol = null;
			}
				
			if (this.fieldsCol != null) {
				for (int i = 0; i < this.fieldsCol.Count; i++) {
					// Each field is disposed before the collection reference is dropped.
					this.fieldsCol[i].Dispose();
				}
				this.fieldsCol = null;
			}

            if (this.canvas != null) {
                // Clears the raw stream first, so the canvas no longer holds the content stream.
                this.canvas.RawStream = null;
                this.canvas = null;
            }

            this.openAction = null;
            this.closeAction = null;
            this.background = null;
            this.mediaBox = null;
            this.cropBox = null;
            this.trimBox = null;
            this.bleedBox = null;
            this.artBox = null;

			if (!discardContent) {
				// The page's entry in the parent's /Kids is swapped for a reference to the same
				// object ID, and the wrapper itself then holds only that reference.
				long rObjID = this.GraphicsContainerObject.ObjectID;
				PDFReference refPData = new PDFReference();
				refPData.RefObjectId = rObjID;

				PDFDictionary parent = this.GraphicsContainerObject.Dictionary.GetDictionary("/Parent", null);
				PDFArray kids = parent.GetArray("/Kids", null);
                // This assumes the page's index in the document's Pages list equals its position
                // in the parent's /Kids. It needs Document set and a /Parent with /Kids.
                int index = this.document.Pages.IndexOf(this);
				kids[index] = refPData;

				this.rawGraphicsContainer = refPData;
			}
		}
        /// <summary>
        /// Replaces each canvas stream in /Contents by a reference to its object ID, then opens a
        /// fresh empty canvas stream just after the last of them.
        /// </summary>
        internal virtual void SetCanvas() {
            PDFArray contents = this.Dictionary.GetArray("/Contents", null);
            int refIndex = -1;
            if (contents != null) {
                for (int i = 0; i < contents.Length; i++) {

                    PDFCosObject cosObj = contents[i] as PDFCosObject;
                    if (cosObj != null) {
                        string pdf4netType = cosObj.Dictionary.GetString("/PDF4NET:Type", "");
                        if (pdf4netType == "/Canvas") {
                            PDFReference refObj = new PDFReference();
                            refObj.RefObjectId = cosObj.ObjectID;
                            // Only the entry changes to an indirect reference, and refIndex ends
                            // on the last canvas found.
                            contents[i] = refObj;
                            refIndex = i;
                        }
                    }
                }
            }
            if (this.canvas != null && refIndex != -1) {
                // The canvas now writes into a new stream, while earlier output stays in the
                // referenced object. Example: [q, A, Canvas#5] becomes [q, A, ref 5, newCanvas].
                this.canvas.RawStream = new PDFCosObject();
                this.canvas.RawStream.InternalStream = new MemoryStream();
                this.canvas.RawStream.Dictionary.SetValue("/PDF4NET:Type", "/Canvas");
                contents.Insert(refIndex + 1, this.canvas.RawStream);
            }
        }
        
        /// <summary>
        /// Draws numStr on its own canvas at a spot taken from the Number settings. Returns false,
        /// and draws nothing, when no Number is set.
        /// </summary>
        internal bool WriteNumber(string numStr) {
            bool hasNumber = false;
            
            if (this.pageNumber != null) {
                double numPosX = 0;
                double numPosY = 0;

                // Vertical align
                if ((this.pageNumber.Align & TextAlign.Top) == TextAlign.Top)
                    numPosY = this.pageNumber.VerticalOffset;

                // The checks are independent ifs, so when several vertical flags are set, the last
                // matching one wins: Bottom over Middle over Top.
                if ((this.pageNumber.Align & TextAlign.Middle) == TextAlign.Middle)
                    numPosY = this.Height / 2;
                
                // Example: Height 792 and VerticalOffset 20 give y = 772 for Bottom, and y = 20
                // for Top.
                if ((this.pageNumber.Align & TextAlign.Bottom) == TextAlign.Bottom)
                    numPosY = this.Height - this.pageNumber.VerticalOffset;
                
                // Horizontal align
                if ((this.pageNumber.Align & TextAlign.Left) == TextAlign.Left)
                    numPosX = this.pageNumber.HorizontalOffset;
                
                // Width and Height follow rotation, so Center on a page rotated by 90 uses half of
                // the media box height.
                if ((this.pageNumber.Align & TextAlign.Center) == TextAlign.Center)
                    numPosX = this.Width / 2;
                
                // Example: Width 612 and HorizontalOffset 30 give x = 582 for Right. If no
                // horizontal flag matches, x stays 0.
                if ((this.pageNumber.Align & TextAlign.Right) == TextAlign.Right)
                    numPosX = this.Width - this.pageNumber.HorizontalOffset;
                
                Graphics.PDFCanvas pageNumCanvas = new Graphics.PDFCanvas(this);
                // The marker lets DeleteNumber find this stream again.
                pageNumCanvas.RawStream.Dictionary.SetValue("/PDF4NET:Type", "/PageNumberCanvas");
                
                if (this.cropBox != null)
                    pageNumCanvas.BoundingRectangle = this.cropBox.ToArray();
                else
                    pageNumCanvas.BoundingRectangle = this.mediaBox.ToArray();
                

                // The same Align value is passed to DrawText, so the text is also aligned against
                // the point worked out above.
                pageNumCanvas.DrawText(numStr, this.pageNumber.Font, this.pageNumber.Pen, this.pageNumber.Brush, numPosX, numPosY, 0, this.pageNumber.Align);

                //Add the canvas to page
                PDFArray contents = this.GraphicsContainerObject.Dictionary.GetArray("/Contents", null);

                // Appended last, so the number paints over all other content. The page needs a
                // /Contents array.
                contents.Add(pageNumCanvas.RawStream);
                hasNumber = true;            

        }     
            
            return hasNumber;
        }

		/// <summary>
		/// Removes one page-number canvas, the last one in /Contents, searching from the end. Other
		/// page-number canvases stay.
		/// </summary>
		internal void DeleteNumber() {
			
			//Remove the canvas
			PDFArray content = this.GraphicsContainerObject.Dictionary.GetArray("/Contents", null);
			for (int i = content.Length - 1; i >= 0; i--) {
				// Each content entry must resolve to an object, since its dictionary is read
				// without a null check.
				PDFCosObject cosObj = content.cosObjectItem(i);
				if (cosObj.Dictionary.GetString("/PDF4NET:Type", "") == "/PageNumberCanvas") {
					content.RemoveAt(i);
					break;
				}
			}
        }

        /// <summary>
        /// Encloses the page content in q ... Q and then writes the evaluation-version text twice
        /// in red 16-point Helvetica: near the bottom-left and near the top-left corner of the crop
        /// box, or of the media box when there is none.
        /// </summary>
        internal void InsertTrialMessage()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            // The invariant culture keeps the version string free of any culture-specific
            // formatting.
            string semVer = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);

            double[] box = mediaBox.ToArray();
            if (this.cropBox != null)
                box = cropBox.ToArray();

            PDFCosObject cosObjSaveGState = new PDFCosObject();
            string stringSaveGState = "q ";
            cosObjSaveGState.Stream = System.Text.Encoding.ASCII.GetBytes(stringSaveGState);

            PDFCosObject cosObjRestoreGState = new PDFCosObject();
            // Positions are box[0]+2, box[1]+2 and box[0]+2, box[3]-16. For a 0 0 612 792 box that
            // is (2, 2) and (2, 776). The Q first resets any state the page content changed.
            string stringRestoreGState = string.Format(CultureInfo.InvariantCulture, " Q /DeviceRGB cs 1 w 1 0 0 sc BT 0 Tr /Helv 16 Tf 1 0 0 1 {0:0.#####} {1:0.#####} Tm (PDF4NET evaluation version {3}) Tj 1 0 0 1 {0:0.#####} {2:0.#####} Tm (PDF4NET evaluation version {3}) Tj ET", box[0] + 2, box[1] + 2, box[3] - 16, semVer);
            cosObjRestoreGState.Stream = System.Text.Encoding.ASCII.GetBytes(stringRestoreGState);

            PDFArray contents = this.Dictionary.GetArray("/Contents", null);
            // The save goes first and the restore plus text goes last, so the text is drawn after
            // all content and is not affected by it.
            contents.Insert(0, cosObjSaveGState);
            contents.Add(cosObjRestoreGState);
            this.Dictionary.SetValue("/Contents", contents);

            PDFDictionary resources = this.Dictionary.GetDictionary("/Resources", null);
            // /Resources and /Font are created when missing, so the /Helv name used in the text
            // stream always resolves.
            if (resources == null) {
                resources = new PDFDictionary();
                this.Dictionary.SetValue("/Resources", resources);
            }

            PDFDictionary font = resources.GetDictionary("/Font", null);
            if (font == null) {
                font = new PDFDictionary();
                resources.SetValue("/Font", font);
            }

            PDFCosObject helvCosObj = new PDFCosObject();
            helvCosObj.Dictionary.SetValue("/Type", "/Font");
            helvCosObj.Dictionary.SetValue("/Subtype", "/Type1");
            helvCosObj.Dictionary.SetValue("/Encoding", "/WinAnsiEncoding");
            helvCosObj.Dictionary.SetValue("/BaseFont", "/Helvetica");
            // Any existing /Helv font on the page is replaced by this Type1 Helvetica with WinAnsi
            // encoding.
            font.SetValue("/Helv", helvCosObj);
        }

        /// <summary>
        /// Flattens the page's visible and hidden form-field widgets into one content stream, then
        /// drops every widget annotation and clears the page's fields.
        /// </summary>
        internal void ImportFormFields()
        {
            PDFCosObject fieldCanvas = null;
            bool first = true;

            if (this.GraphicsContainerObject != null)
            {
                PDFArray content = this.GraphicsContainerObject.Dictionary.GetArray("/Contents", null);
                for (int j = 0; j < content.Length; j++)
                {
                    PDFCosObject cosObj = content.cosObjectItem(j);
                    // When several form-fields layers exist, the last one found is reused. first
                    // then records that it is already in /Contents.
                    if (cosObj.Dictionary.GetString("/PDF4NET:Type", "") == "/FormFieldsLayer")
                    {
                        fieldCanvas = cosObj;
                        first = false;
                    }

                }

                if (fieldCanvas == null)
                {
                    fieldCanvas = new PDFCosObject();
                    fieldCanvas.Dictionary.SetValue("/PDF4NET:Type", "/FormFieldsLayer");
                    fieldCanvas.InternalStream = new MemoryStream();

                }

                bool hasAnyFields = false;
                int i = 0;

                // The index only advances past annotations that are not widgets, because removing
                // a widget shifts the next item into position i.
                while(i < annotationsCol.Count)
                {
                    PDFAnnotation annot = (this.annotationsCol[i]);

                    PDFFieldWidget widget = annot as PDFFieldWidget;
                    if (widget != null)
                    {
                        // Only Visible and Hidden widgets are drawn into the layer. Widgets in any
                        // other visibility state are removed without being drawn.
                        if (widget.VisibilityStatus == PDFFieldWidgetVisibilityStatus.Visible || widget.VisibilityStatus == PDFFieldWidgetVisibilityStatus.Hidden)
                        {
                            widget.Flat(fieldCanvas.InternalStream);
                            hasAnyFields = true;
                        }

                        this.annotationsCol.Remove(widget);
                    }
                    else
                    {
                        i++;
                    }
                }

                // The fields are cleared because their widgets are no longer on the page.
                this.fieldsCol.Clear();

                if (hasAnyFields)
                {
                    // A new layer is appended only if something was drawn into it. A reused layer
                    // is already in /Contents.
                    if (first)
                        content.Add(fieldCanvas);
                }
            }
        }

        /// <summary>
        /// Looks up a resource in the page and returns its object.
        /// </summary>
        internal override PDFCosObject GetResourceObject(PDFDictionary t_pResDic, PDFCosObject resourceType)
        {
            // The base lookup returns resourceType itself when nothing is found. That sentinel
            // triggers a search of the /Resources of each entry in the parent node's /Kids, which
            // are this page and its siblings.
            PDFCosObject resObj = base.GetResourceObject(t_pResDic, resourceType);
            if (resObj == resourceType)
            {
                PDFDictionary pageDic = this.Dictionary.GetDictionary("/Parent", null); //Parent node

                if (pageDic != null)
                {
                    // The parent is expected to have a /Kids array. Entries that resolve to no
                    // object are skipped, and the first lookup that returns something else wins.
                    PDFArray parentKids = pageDic.GetArray("/Kids", null);
                    for (int i = 0; i < parentKids.Length; i++) 
                    {
                        PDFCosObject parentDic = parentKids.cosObjectItem(i);
                        if (parentDic != null) 
                        {
                            t_pResDic = parentDic.Dictionary.GetDictionary("/Resources", null);
                            resObj = base.GetResourceObject(t_pResDic, resourceType);
                            if (resObj != resourceType)
                                break;
                        }
                    }
                }
            }

            return resObj;

        }

        internal override PDFCosObject GetResourceObjectByValue(PDFDictionary t_pResDic, PDFCosObject resourceType)
        {
            // Same fallback as GetResourceObject, but it uses the base lookup by value: first this
            // page's resources, then those of each /Kids entry of the parent, stopping at the
            // first hit.
            PDFCosObject resObj = base.GetResourceObjectByValue(t_pResDic, resourceType);
            if (resObj == resourceType)
            {
                PDFDictionary pageDic = this.Dictionary.GetDictionary("/Parent", null);

                if(pageDic!=null)
                {
                    PDFArray parentKids = pageDic.GetArray("/Kids", null);
                    for (int i = 0; i < parentKids.Length; i++) 
                    {
                        PDFCosObject parentDic = parentKids.cosObjectItem(i);
                        if (parentDic != null) 
                        {
                            t_pResDic = parentDic.Dictionary.GetDictionary("/Resources", null);
                            resObj = base.GetResourceObjectByValue(t_pResDic, resourceType);
                            if (resObj != resourceType)
                                break;
                        }
                    }
                }     
            }

            return resObj;

        }

		/// <summary>
		/// Sets annotations (inks, highlights, underlines, free texts, etc) 
		/// </summary>
		internal void SetAnnotations(bool newSave) {
			PDFArray anots = this.GraphicsContainerObject.Dictionary.GetArray("/Annots", null);
            if (anots == null) {
                return;
            }

			PDFArray newAnots = new PDFArray();
			if (newSave) {
				// With newSave, /Annots is replaced by a new empty array at once. The loop still
				// reads the old array held in anots.
				this.GraphicsContainerObject.Dictionary.SetValue("/Annots", newAnots);
			}

			for (int i = 0; i < anots.Length; i++) {
				PDFAnnotation annot = null;
				PDFCosObject annotObj = anots.GetItem(i) as PDFCosObject;
				if (annotObj == null) {
					PDFDictionary annotDic = anots.GetItem(i) as PDFDictionary;
					if (annotDic != null) {
						// Direct annotation dictionaries are wrapped in COS objects and written
						// back, so every entry that follows is an object.
						annotObj = new PDFCosObject(annotDic);
						anots[i] = annotObj;
					}
				}

				if (annotObj != null) {
					// /P is pointed at this page, so copied annotations refer to the page they now
					// belong to.
					annotObj.Dictionary["/P"] = RawPage;
					
					if (newSave) {
                        // Popup links are dropped from every annotation. A popup also loses
                        // /Parent, since the annotation it pointed to may not be the same object
                        // after the copy.
                        annotObj.Dictionary.RemoveObject("/Popup");
						string subtype = annotObj.Dictionary.GetString("/Subtype", "");
						if (subtype == "/Popup")
							annotObj.Dictionary.RemoveObject("/Parent");

                        // Remove the appearance streams resources
                        PDFDictionary apDic = annotObj.Dictionary.GetDictionary("/AP", null);
                        if (apDic != null)
                        {
                            //Remove Resources
                            apDic = apDic.CloneDictionary(new Hashtable(), new string[] { "/Resources" });
                            annotObj.Dictionary.RemoveObject("/AP");
                        }

                        PDFCosObject newAnnotObj = new PDFCosObject(annotObj.Dictionary.CopyObject() as PDFDictionary);
                        if (apDic != null)
                        {
                            // The original and the copy then share the one trimmed /AP dictionary.
                            annotObj.Dictionary["/AP"] = apDic;
                            newAnnotObj.Dictionary["/AP"] = apDic;
                        }

                        annotObj = newAnnotObj;
                    }
                    else
                    {
                        // When loading without newSave, the annotation is marked unmodified, and a
                        // widget is first looked for among the page's fields.
                        annotObj.Dictionary.Modified = false;
                        string subtype = annotObj.Dictionary.GetString("/Subtype", "");
                        if (subtype == "/Widget")
                        {
                            annot = this.fieldsCol.GetWidget(annotObj);
                        }
                    }

					// Anything that was not matched to an existing widget becomes a new annotation
					// through the factory, based on its dictionary.
					if (annot == null)
						annot = PDFAnnotation.CreateAnnotation(annotObj);

					this.annotationsCol.Add(annot);
				}
			}

			//Link replied texts
			for (int i = 0; i < this.annotationsCol.Count; i++) {
				PDFBaseMarkupAnnotation annot = this.annotationsCol[i] as PDFBaseMarkupAnnotation;
				if (annot != null) {
					// /IRT is matched by object identity against the other annotations' objects,
					// and the loop stops at the first match.
					PDFCosObject irtCosObj = annot.RawAnnotation.GetCosObject("/IRT", null);
					if (irtCosObj != null) {
						for (int j = 0; j < this.annotationsCol.Count; j++) {
							if (this.annotationsCol[j].AnnotationObject == irtCosObj) {
								// Flags are read before setting InReplyTo and written back
								// afterwards, so the link leaves the flags as loaded.
								PDFAnnotationFlags flags = annot.Flags;
								annot.InReplyTo = this.annotationsCol[j];
								annot.Flags = flags;
								break;
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Set fields in widgets
        /// </summary>
        internal void SetFields(PDFDictionary t_pAcroFormDic)
        {
            if(t_pAcroFormDic!=null)
            {
                // An /XFA entry in the AcroForm dictionary marks every field built here with /XFld
                // true.
                bool xfaForms = t_pAcroFormDic["/XFA"] != null;
                for (int i = 0; i < this.annotationsCol.Count; i++)
                {
                    string subtype = this.annotationsCol[i].RawAnnotation.GetString("/Subtype", "");
                    if (subtype == "/Widget")
                    {
                        // A widget without its own /DR receives the AcroForm's default resources,
                        // so its field can resolve the fonts it names.
                        PDFDictionary fieldDict = this.annotationsCol[i].AnnotationObject.Dictionary.GetDictionary("/DR", null);
                        if (fieldDict == null)
                        {
                            PDFDictionary acroDicResources = t_pAcroFormDic.GetDictionary("/DR", null);
                            if (acroDicResources != null)
                            {
                                fieldDict = PDFResourcesResolver.AppendResources(fieldDict, acroDicResources);
                                this.annotationsCol[i].AnnotationObject.Dictionary["/DR"] = fieldDict;
                            }
                        }

                        // The field is built from a clone of the widget's object. If no clone is
                        // returned, the annotation stays as it is.
                        PDFCosObject fCosObj = global::PdfForms.FieldHelper.CloneField(this.annotationsCol[i].AnnotationObject);
                        if (fCosObj != null)
                        {
                            PDFField field = global::PdfForms.FieldHelper.CreateField(fCosObj, true);

                            if (xfaForms) {
                                field.FieldObject.Dictionary["/XFld"] = new PDFBoolean(true);
                            }

                            // The raw widget annotation is replaced by the first widget of the
                            // field that was built. The collection then holds field widgets that
                            // stay linked to fieldsCol. A further widget of a field already listed
                            // (a radio group) is split from its copy of the field and moves to it.
                            this.annotationsCol[i] = field.Widgets[0];
                            PDFField pageField = fieldsCol[field.Name];
                            if (pageField != null)
                            {
                                field.ReplaceAnnotationObject();
                                field.Widgets[0].Field = null;
                                pageField.Widgets.Add(field.Widgets[0]);
                            }
                            else
                            {
                                fieldsCol.InternalAdd(field);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the background stream that draws the background form over the visible page area.
        /// Nothing is drawn unless the background's location and size are all positive.
        /// </summary>
        internal void SetBackground()
        {
            if (this.background.Location != null && this.background.Location.Width > 0 && this.background.Location.Height > 0 && this.background.Width > 0 && this.background.Height > 0)
            {
                #region BackgroundCanvas

                PDFCosObject cosObj = null;
                // The background stream is reused if one exists, so repeated calls rewrite one
                // stream instead of stacking more.
                PDFArray contents = this.Dictionary.GetArray("/Contents", null);
                for (int i = 0; i < contents.Length; i++)
                {
                    PDFCosObject contentObj = contents.cosObjectItem(i);
                    string pdf4netType = contentObj.Dictionary.GetString("/PDF4NET:Type", "");
                    if (pdf4netType == "/Background")
                    {
                        cosObj = contentObj;
                        break;
                    }
                }

                if (cosObj == null)
                {
                    cosObj = new PDFCosObject();
                    cosObj.Dictionary.SetValue("/PDF4NET:Type", "/Background");
                    // Inserted at the front, so the background is painted first and all other
                    // content lands on top of it.
                    contents.Insert(0, cosObj);

                    PDFDictionary resources = this.Dictionary.GetDictionary("/Resources", null);
                    if (resources == null)
                    {
                        resources = new PDFDictionary();
                        this.Dictionary.SetValue("/Resources", resources);
                    }

                    PDFDictionary xObject = resources.GetDictionary("/XObject", null);
                    if (xObject == null)
                    {
                        xObject = new PDFDictionary();
                        resources.SetValue("/XObject", xObject);
                    }

                    // The form is registered under its Name in /Resources /XObject, and that is
                    // the name the drawing command refers to. It is only registered when the
                    // stream is first created.
                    xObject.SetValue(this.background.Name, ((PDFGraphicsContainer)this.background).GraphicsContainerObject);
                }

                // The stream stores the XObject name, so RemoveBackground knows which resource
                // entry to drop.
                cosObj.Dictionary.SetValue("/PDF4NET:BackgroundXObject", this.background.Name);
                // A new stream replaces the old bytes, so the background commands below appear
                // once.
                cosObj.InternalStream = new MemoryStream();
                
                // Clipping uses the crop box, or the media box when there is none, so the
                // background cannot paint outside the visible page.
                PDFRectangle clipBox = this.CropBox;
                if (clipBox == null)
                    clipBox = this.MediaBox;

                PdfContent.ContentStreamWriter.SaveGraphicsState(cosObj.InternalStream);
                PdfContent.ContentStreamWriter.Rectangle(cosObj.InternalStream, clipBox.LLX, clipBox.LLY, clipBox.URX - clipBox.LLX, clipBox.URY - clipBox.LLY, 0);
                PdfContent.ContentStreamWriter.Clip(cosObj.InternalStream);
                PdfContent.ContentStreamWriter.WriteRotationTransform(cosObj.InternalStream, clipBox.LLX, clipBox.LLY, clipBox.URX, clipBox.URY, 0);
                // Scale is target size over form size: a 612-wide form placed 306 wide gives 0.5.
                double dScaleX = background.Location.Width / background.Width;
                double dScaleY = background.Location.Height / background.Height;
                PdfContent.ContentStreamWriter.DrawXObject(cosObj.InternalStream, this.background.Name, background.Location.Left, background.Location.Top, background.Location.Width, background.Location.Height, background.Orientation, dScaleX, dScaleY, 1, 1);
                PdfContent.ContentStreamWriter.RestoreGraphicsState(cosObj.InternalStream);
            
                #endregion
            }
        }

        /// <summary>
        /// Removes the first background stream from /Contents and the XObject entry named in it; it
        /// stops after that first stream.
        /// </summary>
        internal void RemoveBackground()
        {
            PDFArray contents = this.Dictionary.GetArray("/Contents", null);
            for (int i = 0; i < contents.Length; i++)
            {
                PDFCosObject cosObj = contents.cosObjectItem(i);
                string pdf4netType = cosObj.Dictionary.GetString("/PDF4NET:Type", "");
                if (pdf4netType == "/Background")
                {
                    contents.RemoveAt(i);
                        
                    string backgroundObjRef = cosObj.Dictionary.GetString("/PDF4NET:BackgroundXObject", "");
                    // A stream without a stored name, or a page without resources or /XObject,
                    // still loses the stream; only the resource clean-up is skipped.
                    if (backgroundObjRef == "")
                        break;

                    PDFDictionary resources = this.Dictionary.GetDictionary("/Resources", null);
                    if (resources == null)
                        break;

                    PDFDictionary xObject = resources.GetDictionary("/XObject", null);
                    if (xObject == null)
                        break;

                    xObject.RemoveObject(backgroundObjRef);
                    break;
                }
            }
        }

        internal override double[] TransformCoordinates(double x, double y, double width, double height) {
			// The area is translated through the resolver against this page, so its boxes and
			// rotation decide the result.
			DisplayRectangle pageArea = new DisplayRectangle(x, y, width, height);
			PDFRectangle pdfArea = PDFResourcesResolver.TranslateDisplayRectangleToPDFRectangle(pageArea, this);

			return pdfArea.ToArray();
		}

        #region Public Properties
        /// <summary>
        /// Gets the low level PDF dictionary object that represents the page.
        /// </summary>
        public PDFDictionary Dictionary {
            get { return this.GraphicsContainerObject.Dictionary; }
        }

        /// <summary>
        /// Gets or sets the page number properties.
        /// </summary>
        public PDFPageNumber Number
        {
            get { return this.pageNumber; }
            set { this.pageNumber = value; }
        }

        /// <summary>
		/// Gets the form fields collection
		/// </summary>
		public PDFFieldCollection Fields {
			get { return this.fieldsCol;}
		}

        public PDFAnnotationCollection Annotations {
			get { return this.annotationsCol;}
		}

        /// <summary>
        /// Gets the canvas available in the page. Use canvas properties to insert custom contents, 
        /// graphic primitives, texts or to insert already created images (i.e. jpegs, pngs, gifs, etc.)
        /// </summary>
        public Graphics.PDFCanvas Canvas {
			get { return this.canvas;}
		}

        /// <summary>
        /// Gets or sets the page media rectangle
        /// </summary>
        public PDFRectangle MediaBox {
			// The media box is required: null throws, while the other boxes accept null.
			get {
				return this.mediaBox;
			}
            set {
                if (value == null) {
                    throw new ArgumentNullException("MediaBox", "MediaBox cannot be null.");
                }

                // Compares references: assigning the same instance again skips the dictionary
                // write, but still refreshes the canvas bounds below when there is no crop box.
                if (this.mediaBox != value) {
                    this.mediaBox = value;
                    this.GraphicsContainerObject.Dictionary.SetValue("/MediaBox", this.mediaBox.RawRectangle);
                }

                // The crop box takes priority for the canvas bounds, so the media box only counts
                // when no crop box is set.
                if (this.cropBox == null && this.canvas != null) {
                    this.canvas.BoundingRectangle = this.mediaBox.ToArray();
                }
			}
		}

        /// <summary>
        /// Gets or sets the page visible rectangle
        /// </summary>
        public PDFRectangle CropBox {
			get {
				return this.cropBox;
			}
			set {
                // null removes /CropBox, after which the canvas bounds fall back to the media box.
                if (value == null) {
                    this.GraphicsContainerObject.Dictionary.RemoveObject("/CropBox");
                    this.cropBox = value;
                }
                else if (this.cropBox != value) {
                    this.cropBox = value;
                    this.GraphicsContainerObject.Dictionary.SetValue("/CropBox", this.cropBox.RawRectangle);
                }

                // The bounds are refreshed on every assignment, including re-assigning the same
                // instance after it was changed.
                if (this.canvas != null) {
                    this.canvas.BoundingRectangle = (this.cropBox != null) ? this.cropBox.ToArray() : this.mediaBox.ToArray();
                }
			}
		}

        /// <summary>
        /// Gets or sets the page art rectangle
        /// </summary>
        public PDFRectangle ArtBox {
			get {
				return this.artBox;
			}
			set {
                // null removes the entry. This box, like the trim and bleed boxes, has no effect
                // on the canvas.
                if (value == null) {
                    this.GraphicsContainerObject.Dictionary.RemoveObject("/ArtBox");
                    this.artBox = value;
                    return;
                }

                if (this.artBox != value) {
                    this.artBox = value;
                    this.GraphicsContainerObject.Dictionary.SetValue("/ArtBox", this.artBox.RawRectangle);
                }
			}
		}

        /// <summary>
        /// Gets or sets the page trim rectangle
        /// </summary>
        public PDFRectangle TrimBox {
			get {
				return this.trimBox;
			}
			set {
                if (value == null) {
                    this.GraphicsContainerObject.Dictionary.RemoveObject("/TrimBox");
                    this.trimBox = value;
                    return;
                }

                if (this.trimBox != value) {
                    this.trimBox = value;
                    this.GraphicsContainerObject.Dictionary.SetValue("/TrimBox", this.trimBox.RawRectangle);
                }
			}
		}

        /// <summary>
        /// Gets or sets the page bleed rectangle
        /// </summary>
        public PDFRectangle BleedBox {
			get {
				return this.bleedBox;
			}
			set {
                if (value == null) {
                    this.GraphicsContainerObject.Dictionary.RemoveObject("/BleedBox");
                    this.bleedBox = value;
                    return;
                }

                if (this.bleedBox != value) {
                    this.bleedBox = value;
                    this.GraphicsContainerObject.Dictionary.SetValue("/BleedBox", this.bleedBox.RawRectangle);
                }
			}
		}
        #endregion

        #region Public Page size and orientation properties
        /// <summary>
		/// Gets or Set the page width
		/// </summary>
		public double Width {
			// Width is the visible width: on a page rotated by 90 or 270 it is the media box
			// height. A rotated letter page gives 792.
			get {
				if (IsRotated) {//Rotated
					return mediaBox.Height;
				} else {
					return mediaBox.Width; //Portrait
				}

			}
            set {
                // The setter changes the media box side that shows as width, and the crop box side
                // too when one is set.
                bool portrait = !this.IsRotated;

                if (portrait) { //Portrait
                    this.mediaBox.Width = value;
                } else {//Rotated
                    this.mediaBox.Height = value;
                }

                if (this.cropBox != null) {
                    if (portrait) { //Portrait
                        this.cropBox.Width = value;
                    }
                    else {//Rotated
                        this.cropBox.Height = value;
                    }

                    // Re-assigning the same instance skips the dictionary write but refreshes the
                    // canvas bounds through the setter.
                    this.CropBox = this.cropBox;
                }
                else {
                    this.MediaBox = mediaBox;
                }
            }
		}

        /// <summary>
        /// Gets or Set the page height
        /// </summary>
        public double Height {
            // Mirrors Width: on a page rotated by 90 or 270 the visible height is the media box
            // width.
            get  {
                if (this.IsRotated) { //Rotated
                    return mediaBox.Width;
                } else { //Portrait
                    return mediaBox.Height;
                }

            }
            set  {
                bool portrait = !this.IsRotated;
                if (portrait)  {//Portrait
                    this.mediaBox.Height = value;
                } else {//Rotated
                    this.mediaBox.Width = value;
                }

                if (this.cropBox != null) {
                    if (portrait) { //Portrait
                        this.cropBox.Height = value;
                    }
                    else {//Rotated
                        this.cropBox.Width = value;
                    }

                    this.CropBox = this.cropBox;
                }
                else {
                    this.MediaBox = mediaBox;
                }
            }
		}

		/// <summary>
		/// Gets or sets the page size
		/// </summary>
		public PDFPageSize Size {
			get {
                return this.pageSize;
			}
            // Sets Width and then Height in points, so on a rotated page the values are applied to
            // the swapped media box sides. A value with no branch here is stored but leaves the
            // boxes unchanged.
            set {
                this.pageSize = value;

                if (pageSize == PDFPageSize.A0) {
                    this.Width = 2380;// 33.062
                    this.Height = 3368;// 46.812
                }

                if (pageSize == PDFPageSize.A1) {
                    this.Width = 1684;// 23.406
                    this.Height = 2380;// 33.062
                }

                if (pageSize == PDFPageSize.A2) {
                    this.Width = 1190;// 16.531
                    this.Height = 1684;// 23.406
                }

                if (pageSize == PDFPageSize.A3) {
                    this.Width = 842;// 11.687
                    this.Height = 1190;// 16.531
                }

                if (pageSize == PDFPageSize.A4) {
                    // A4 in points: 595 x 842, which is about 210 x 297 mm at 72 points per inch.
                    this.Width = 595;// 8.264
                    this.Height = 842;// 11.687
                }

                if (pageSize == PDFPageSize.A5) {
                    this.Width = 420;// 5.833
                    this.Height = 595;// 8.264
                }

                if (pageSize == PDFPageSize.B4) {
                    this.Width = 729;// 10.125
                    this.Height = 1032;//14.333
                }

                if (pageSize == PDFPageSize.B5) {
                    this.Width = 516;// 7.1634
                    this.Height = 729;// 10.125
                }

                if (pageSize == PDFPageSize.Letter) {
                    this.Width = 612;// 8.5
                    this.Height = 792;// 11
                }

                if (pageSize == PDFPageSize.Legal) {
                    this.Width = 612;// 8.5
                    this.Height = 1008;// 14
                }

                if (pageSize == PDFPageSize.Tabloid) {
                    this.Width = 792;// 11
                    this.Height = 1224;// 17
                }

                if (pageSize == PDFPageSize.Ledger) {
                    // Ledger is tabloid turned sideways: the width is larger than the height.
                    this.Width = 1224;// 17
                    this.Height = 792;// 11
                }

                if (pageSize == PDFPageSize.Statement) {
                    this.Width = 396;// 5.5
                    this.Height = 612;// 8.5
                }

                if (pageSize == PDFPageSize.Executive) {
                    this.Width = 540;// 7.5
                    this.Height = 720;// 10
                }

                if (pageSize == PDFPageSize.Folio) {
                    this.Width = 612;// 8.5
                    this.Height = 936;// 13
                }

                if (pageSize == PDFPageSize.Quarto) {
                    this.Width = 610;// 8.4667
                    this.Height = 780;// 10.8333
                }

                if (pageSize == PDFPageSize.Size10x14) {
                    this.Width = 720;// 10
                    this.Height = 1008;// 14
                }
            }
		}

        /// <summary>
        /// Gets or sets page rotation.
        /// </summary>
        public PDFRotationMode Rotation {
            get {
                // A negative stored value is folded for reading only here, for example -90 gives
                // 270. Any other integer is cast to the enum as it is.
                int rotate = this.Dictionary.GetInt("/Rotate", 0);
                if (rotate < 0) {
                    rotate = 360 + rotate;
                }
                return (PDFRotationMode)rotate;
            }
            set {
                PDFRotationMode currentRotation = this.Rotation;

                // Writes /Rotate only on a real change and refreshes the canvas bounds, since
                // Width and Height swap with the rotation.
                if (currentRotation != value) {
                    this.Dictionary.SetInt("/Rotate", (int)value);

                    if (this.canvas != null) {
                        this.canvas.BoundingRectangle = (this.cropBox != null) ? this.cropBox.ToArray() : this.mediaBox.ToArray();
                    }
                }
            }
		}


		/// <summary>
		/// Gets or sets the page orientation
		/// </summary>
		public PDFPageOrientation Orientation {
			get {
				// 180 degrees counts as Portrait, since IsRotated only treats 90 and 270 as
				// rotated.
				if (!IsRotated)
					return PDFPageOrientation.Portrait;
				else
					return PDFPageOrientation.Landscape;
			}

            set {
                // Landscape always maps to 90 degrees and Portrait to 0, so a page at 180 or 270
                // set to Portrait ends at 0.
                if (value == PDFPageOrientation.Portrait)
                    this.Rotation = PDFRotationMode.Rotate0Degrees;
                else
                    this.Rotation = PDFRotationMode.Rotate90Degrees;
            }
		}
		#endregion

        #region Pdf Content properties
        /// <summary>
		/// Gets the page objects' size (in bytes) if this page was imported or saved.
		/// </summary>
		public long ByteCount {
			get {				
                // A new map of processed objects is passed to ComputeLength, and it is cleared
                // once the total is taken.
                Dictionary<Cos.PDFObject, bool> processed = new Dictionary<Cos.PDFObject,bool>();
                long totalBytes = this.Dictionary.ComputeLength(processed);
                processed.Clear();
                return totalBytes;
			}
        }

        /// <summary>
        /// Gets or sets the page background.
        /// </summary>
        public PDFPageBackground Background
        {
            get
            {
                return this.background;
            }
            set
            {
                // Assigning the same background again does nothing, so its stream is not
                // rewritten.
                if (this.background != value)
                {
                    if (this.background != null)
                    {
                        // The old background forgets this page, and its stream and XObject entry
                        // are removed from the page.
                        this.background.Pages.Remove(this);
                        this.RemoveBackground();
                    }

                    this.background = value;

                    if (this.background != null)
                    {
                        // The new background records this page and writes its stream through
                        // SetBackground.
                        this.background.Pages.Add(this);
                        this.SetBackground();
                    }
                }
            }
        }
        #endregion

        #region Page Actions
        /// <summary>
		/// Get or Set an action to be performed when the page is opened.
		/// </summary>
		public PDFAction OpenAction {
			get {
				return this.openAction;
			}
            set {
                this.openAction = value;
                // Stored under /O in the page's /AA dictionary; null removes the entry.
                this.SetActionDictionary("/O", this.openAction);
			}
		}

		/// <summary>
		/// Get or Set an action to be performed when the page is closed.
		/// </summary>
		public PDFAction CloseAction {
			get {
				return this.closeAction;
			}
            set {
                this.closeAction = value;
                // Stored under /PC in the page's /AA dictionary; null removes the entry.
                this.SetActionDictionary("/PC", this.closeAction);
			}
		}
        #endregion

        #region Separation Info Properties

        public PDFSeparationInfo SeparationInfo
        {
            get
            {
                return this.separationInfo;
            }
            set
            {
                this.separationInfo = value;

                // null removes /SeparationInfo. Otherwise the value's own dictionary is stored in
                // the page.
                if (this.separationInfo == null)
                {
                    this.Dictionary.RemoveObject("/SeparationInfo");
                }
                else
                {
                    this.Dictionary["/SeparationInfo"] = value.SeparationInfoDictionary;
                }
            }
        }
        #endregion

    }
}
