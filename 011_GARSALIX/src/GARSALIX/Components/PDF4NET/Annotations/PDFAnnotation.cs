using System;
using System.IO;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// Base class of all PDF annotations.
	/// </summary>
	/// <remarks>
	/// <para>An annotation wraps one annotation dictionary (/Type /Annot), held in its own indirect object that the
	/// page's /Annots array references. Every property reads and writes that dictionary, so the annotation is saved
	/// with the page.</para>
	/// </remarks>
	public class PDFAnnotation
	{
		/// <summary>
		/// The indirect object that holds the annotation dictionary.
		/// </summary>
		private PDFCosObject annotationObject;
		/// <summary>
		/// The page the annotation is placed on; null until it is added to a page.
		/// </summary>
		internal PDFPage page;
		/// <summary>
		/// The annotation kind, set by each subclass.
		/// </summary>
		internal PDFAnnotationType annotationType = PDFAnnotationType.Unknown;
		/// <summary>
		/// The normal appearance (/AP /N).
		/// </summary>
		internal PDFAnnotationAppearance appearance;
		/// <summary>
		/// True while the appearance is the one the annotation builds itself; false once a custom appearance is set
		/// or loaded.
		/// </summary>
		internal bool isStandardAppearance = true;
		/// <summary>
		/// A display rectangle set before the annotation is placed on a page; /Rect is computed from it when the page
		/// is known.
		/// </summary>
		private DisplayRectangle displayRectangle;

		/// <summary>
		/// Initializes a new annotation with an empty annotation dictionary.
		/// </summary>
		protected PDFAnnotation() : this(new PDFCosObject(), false)
		{
			RawAnnotation.SetName("/Type", "/Annot");
			RawAnnotation.SetValue("/Rect", new PDFArray(new double[] { 0, 0, 0, 0 }));
			EnsureDictionaryCreated();
		}

		/// <summary>
		/// Initializes an annotation over an annotation object loaded from a file.
		/// </summary>
		internal PDFAnnotation(PDFCosObject rawAnnotation) : this(rawAnnotation, true)
		{
		}

		private PDFAnnotation(PDFCosObject rawAnnotation, bool loaded)
		{
			this.annotationObject = rawAnnotation;
			if (loaded)
			{
				fnUpdateFromRaw();
			}
		}

		#region Internal members

		/// <summary>
		/// Gets the indirect object that holds the annotation dictionary.
		/// </summary>
		internal PDFCosObject AnnotationObject
		{
			get { return annotationObject; }
			set { annotationObject = value; }
		}

		/// <summary>
		/// Gets the annotation dictionary.
		/// </summary>
		internal PDFDictionary RawAnnotation
		{
			get { return annotationObject.Dictionary; }
		}

		/// <summary>
		/// Makes sure the entries every annotation dictionary needs are present.
		/// </summary>
		internal virtual void EnsureDictionaryCreated()
		{
			if (RawAnnotation["/Type"] == null)
			{
				RawAnnotation.SetName("/Type", "/Annot");
			}
			if (RawAnnotation["/Rect"] == null)
			{
				RawAnnotation.SetValue("/Rect", new PDFArray(new double[] { 0, 0, 0, 0 }));
			}
		}

		/// <summary>
		/// Reads the state kept outside the dictionary (the appearance) from a loaded annotation.
		/// </summary>
		internal virtual void fnUpdateFromRaw()
		{
			PDFDictionary ap = RawAnnotation.GetDictionary("/AP", null);
			if (ap != null)
			{
				PDFCosObject normal = ap.GetCosObject("/N", null);
				if (normal != null)
				{
					appearance = new PDFAnnotationAppearance(normal);
					isStandardAppearance = false;
				}
			}
		}

		/// <summary>
		/// Reads the additional actions (/AA) of a loaded annotation; subclasses that expose actions override it.
		/// </summary>
		internal virtual void fnUpdatePredefinedActions()
		{
		}

		/// <summary>
		/// Reads the action stored under <paramref name="key"/> in an additional-actions dictionary.
		/// </summary>
		internal void InitAdditionalAction(PDFDictionary aa, string key, ref PDFAction action)
		{
			action = PDFAction.GetAction(aa.GetDictionary(key, null));
		}

		/// <summary>
		/// Stores an action under <paramref name="key"/> in the /AA dictionary; null removes it, and /AA goes once empty.
		/// </summary>
		internal void WriteAdditionalAction(string key, PDFAction action)
		{
			PDFDictionary aa = RawAnnotation.GetDictionary("/AA", null);
			if (action != null)
			{
				if (aa == null)
				{
					aa = new PDFDictionary();
					RawAnnotation.SetValue("/AA", aa);
				}
				aa.SetValue(key, action.Dictionary);
			}
			else if (aa != null)
			{
				aa.RemoveObject(key);
				if (aa.Count == 0)
				{
					RawAnnotation.RemoveObject("/AA");
				}
			}
		}

		/// <summary>
		/// Called after a property that the appearance shows has changed: a standard appearance is rebuilt.
		/// </summary>
		internal virtual void OnAnnotationModified()
		{
			if (isStandardAppearance)
			{
				UpdateAppearance();
			}
		}

		/// <summary>
		/// Builds the standard appearance of the annotation; annotations that draw one override it.
		/// </summary>
		internal virtual void UpdateAppearance()
		{
		}

		/// <summary>
		/// Returns the annotation object as it is to be written; annotations that draw content of their
		/// own into it first (push buttons with an XFA image) override it.
		/// </summary>
		internal virtual PDFCosObject GetObjectToWrite()
		{
			return annotationObject;
		}

		/// <summary>
		/// Transforms the points of the annotation (line ends, quad points) with the rotation of the page
		/// they are placed on; annotations with such points override it.
		/// </summary>
		internal virtual void TransformLine(double[] linePoints, double[] baseRectangle, PDFRotationMode rotation, int height)
		{
		}

		/// <summary>
		/// Called when the annotation rectangle is moved by (deltaX, deltaY).
		/// </summary>
		internal virtual void OnMove(double deltaX, double deltaY)
		{
		}

		/// <summary>
		/// Called when the annotation rectangle changes its size to width x height.
		/// </summary>
		internal virtual void RectangleModified(double width, double height)
		{
		}

		/// <summary>
		/// Gets the annotation rectangle in the annotation's own (unrotated) space: origin 0,0, and width and height
		/// swapped when the annotation is turned by 90 or 270 degrees.
		/// </summary>
		internal PDFRectangle LogicalRectangle
		{
			get
			{
				PDFRectangle rect = PDFRectangle;
				PDFRotationMode rotation = Rotation;
				if (rotation == PDFRotationMode.Rotate90Degrees || rotation == PDFRotationMode.Rotate270Degrees)
				{
					return new PDFRectangle(0, 0, rect.Height, rect.Width);
				}
				return new PDFRectangle(0, 0, rect.Width, rect.Height);
			}
		}

		/// <summary>
		/// The /Matrix of the appearance stream that turns its bounding box (0 0 width height of the
		/// logical rectangle) to the rotation of the annotation.
		/// </summary>
		internal PDFArray GetMatrixArray()
		{
			PDFRectangle lr = LogicalRectangle;
			double w = lr.Width;
			double h = lr.Height;
			double[] matrix;
			switch (Rotation)
			{
				case PDFRotationMode.Rotate90Degrees:
					matrix = new double[] { 0, 1, -1, 0, h, 0 };
					break;
				case PDFRotationMode.Rotate180Degrees:
					matrix = new double[] { -1, 0, 0, -1, w, h };
					break;
				case PDFRotationMode.Rotate270Degrees:
					matrix = new double[] { 0, -1, 1, 0, 0, w };
					break;
				default:
					matrix = new double[] { 1, 0, 0, 1, 0, 0 };
					break;
			}
			return new PDFArray(matrix);
		}

		/// <summary>
		/// Creates the annotation object that matches the /Subtype of a loaded annotation dictionary.
		/// </summary>
		internal static PDFAnnotation CreateAnnotation(PDFCosObject rawAnnotation)
		{
			PDFAnnotation annotation = null;
			string subtype = rawAnnotation.Dictionary.GetString("/Subtype", "");
			switch (subtype)
			{
				case "/Link":
					annotation = new PDFLinkAnnotation(rawAnnotation);
					break;
				case "/Text":
					annotation = new PDFTextAnnotation(rawAnnotation);
					break;
				case "/FreeText":
					annotation = new PDFFreeTextAnnotation(rawAnnotation);
					break;
				case "/Square":
					annotation = new PDFRectangleAnnotation(rawAnnotation);
					break;
				case "/Highlight":
					annotation = new PDFHighlightAnnotation(rawAnnotation);
					break;
				case "/Underline":
					annotation = new PDFUnderlineAnnotation(rawAnnotation);
					break;
				case "/Squiggly":
					annotation = new PDFSquigglyAnnotation(rawAnnotation);
					break;
				case "/StrikeOut":
					annotation = new PDFStrikeOutAnnotation(rawAnnotation);
					break;
				case "/Stamp":
					annotation = new PDFRubberStampAnnotation(rawAnnotation);
					break;
				case "/Circle":
					annotation = new PDFEllipseAnnotation(rawAnnotation);
					break;
				case "/Ink":
					annotation = new PDFInkAnnotation(rawAnnotation);
					break;
				case "/FileAttachment":
					annotation = new PDFFileAttachmentAnnotation(rawAnnotation);
					break;
				case "/Screen":
					annotation = new PDFMovieAnnotation(rawAnnotation);
					break;
				case "/RichMedia":
					annotation = new PDFFlashAnnotation(rawAnnotation);
					break;
				case "/3D":
					annotation = new PDF3DAnnotation(rawAnnotation);
					break;
				default:
					// Kinds without a class of their own are kept as they are, so they are saved unchanged.
					annotation = new PDFAnnotation(rawAnnotation);
					break;
			}
			return annotation;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the annotation type.
		/// </summary>
		public PDFAnnotationType Type
		{
			get { return annotationType; }
		}

		/// <summary>
		/// Gets the page the annotation is placed on.
		/// </summary>
		public PDFPage Page
		{
			get
			{
				return page;
			}
			internal set
			{
				page = value;
				// A display rectangle given before the page was known is placed now.
				if (page != null && displayRectangle != null)
				{
					DisplayRectangle = displayRectangle;
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation flags (/F).
		/// </summary>
		public PDFAnnotationFlags Flags
		{
			get
			{
				return (PDFAnnotationFlags)RawAnnotation.GetInt("/F", 0);
			}
			set
			{
				if ((int)value == 0)
				{
					RawAnnotation.RemoveObject("/F");
				}
				else
				{
					RawAnnotation.SetInt("/F", (int)value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation color (/C): the border of a link, the background of a note icon, the title bar
		/// of a pop-up. Null removes it.
		/// </summary>
		public PDFDeviceColor Color
		{
			get
			{
				return PDFDeviceColor.Create(RawAnnotation.GetArray("/C", null));
			}
			set
			{
				if (value == null)
				{
					RawAnnotation.RemoveObject("/C");
				}
				else
				{
					RawAnnotation.SetArray("/C", new PDFArray(value.GetColorValues()));
				}
				OnAnnotationModified();
			}
		}

		/// <summary>
		/// Gets or sets the text of the annotation (/Contents).
		/// </summary>
		public virtual string Contents
		{
			get
			{
				return RawAnnotation.GetString("/Contents", "");
			}
			set
			{
				if (value == null || value.Length == 0)
				{
					RawAnnotation.RemoveObject("/Contents");
				}
				else
				{
					RawAnnotation.SetString("/Contents", value);
				}
				OnAnnotationModified();
			}
		}

		/// <summary>
		/// Gets or sets the annotation name (/NM), unique among the annotations of its page.
		/// </summary>
		public string Name
		{
			get
			{
				return RawAnnotation.GetString("/NM", "");
			}
			set
			{
				RawAnnotation.SetString("/NM", value);
			}
		}

		/// <summary>
		/// Gets or sets the annotation rectangle (/Rect) in PDF page coordinates.
		/// </summary>
		public virtual PDFRectangle PDFRectangle
		{
			get
			{
				PDFArray rect = RawAnnotation.GetArray("/Rect", null);
				if (rect == null)
				{
					rect = new PDFArray(new double[] { 0, 0, 0, 0 });
					RawAnnotation.SetArray("/Rect", rect);
				}
				return new PDFRectangle(rect);
			}
			set
			{
				PDFRectangle oldRect = PDFRectangle;
				// /Rect is stored normalized, lower-left corner first.
				RawAnnotation.SetArray("/Rect", new PDFArray(new double[] {
					Math.Min(value.LLX, value.URX), Math.Min(value.LLY, value.URY), Math.Max(value.LLX, value.URX), Math.Max(value.LLY, value.URY) }));
				PDFRectangle newRect = PDFRectangle;

				if (newRect.Width != oldRect.Width || newRect.Height != oldRect.Height)
				{
					RectangleModified(newRect.Width, newRect.Height);
				}
				if (newRect.LLX != oldRect.LLX || newRect.LLY != oldRect.LLY)
				{
					OnMove(newRect.LLX - oldRect.LLX, newRect.LLY - oldRect.LLY);
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation rectangle in display space: origin at the top left corner of the page as it is
		/// shown (page rotation applied), y growing downwards. Set before the annotation is added to a page, the
		/// rectangle is placed when the page is known.
		/// </summary>
		public DisplayRectangle DisplayRectangle
		{
			get
			{
				if (page == null)
				{
					return displayRectangle;
				}

				PDFRectangle box = page.MediaBox;
				double x0 = Math.Min(box.LLX, box.URX), y0 = Math.Min(box.LLY, box.URY);
				double x1 = Math.Max(box.LLX, box.URX), y1 = Math.Max(box.LLY, box.URY);
				PDFRectangle rect = PDFRectangle;
				double left, top, width = rect.Width, height = rect.Height;
				switch (page.Rotation)
				{
					case PDFRotationMode.Rotate90Degrees:
						left = rect.LLY - y0;
						top = rect.LLX - x0;
						width = rect.Height;
						height = rect.Width;
						break;
					case PDFRotationMode.Rotate180Degrees:
						left = x1 - rect.URX;
						top = rect.LLY - y0;
						break;
					case PDFRotationMode.Rotate270Degrees:
						left = y1 - rect.URY;
						top = x1 - rect.URX;
						width = rect.Height;
						height = rect.Width;
						break;
					default:
						left = rect.LLX - x0;
						top = y1 - rect.URY;
						break;
				}
				return new DisplayRectangle(left, top, width, height);
			}
			set
			{
				displayRectangle = value;
				if (page == null || value == null)
				{
					return;
				}
				displayRectangle = null;

				PDFRectangle box = page.MediaBox;
				double x0 = Math.Min(box.LLX, box.URX), y0 = Math.Min(box.LLY, box.URY);
				double x1 = Math.Max(box.LLX, box.URX), y1 = Math.Max(box.LLY, box.URY);
				double[] p1 = DisplayToPDF(value.Left, value.Top, page.Rotation, x0, y0, x1, y1);
				double[] p2 = DisplayToPDF(value.Left + value.Width, value.Top + value.Height, page.Rotation, x0, y0, x1, y1);
				PDFRectangle = new PDFRectangle(p1[0], p1[1], p2[0], p2[1]);
			}
		}

		/// <summary>
		/// Gets or sets the rotation of the annotation (/Rotate).
		/// </summary>
		public virtual PDFRotationMode Rotation
		{
			get
			{
				int rotate = RawAnnotation.GetInt("/Rotate", 0);
				if (rotate < 0)
				{
					rotate = 360 + rotate;
				}
				return (PDFRotationMode)rotate;
			}
			set
			{
				if (value != Rotation)
				{
					RawAnnotation.SetInt("/Rotate", (int)value);
					if (appearance != null)
					{
						appearance.Rotation = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the normal appearance of the annotation (/AP /N).
		/// </summary>
		public virtual PDFAnnotationAppearance Appearance
		{
			get
			{
				return appearance;
			}
			set
			{
				if (!object.ReferenceEquals(appearance, value))
				{
					appearance = value;
					if (appearance != null)
					{
						isStandardAppearance = false;
						PDFDictionary ap = RawAnnotation.GetDictionary("/AP", null);
						if (ap == null)
						{
							ap = new PDFDictionary();
							RawAnnotation.SetValue("/AP", ap);
						}
						ap.SetValue("/N", appearance.GraphicsContainerObject);
					}
					else
					{
						PDFDictionary ap = RawAnnotation.GetDictionary("/AP", null);
						if (ap != null)
						{
							ap.RemoveObject("/N");
							if (ap.Count == 0)
							{
								RawAnnotation.RemoveObject("/AP");
							}
						}
					}
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Draws the annotation appearance into the page content and removes the annotation from the page.
		/// </summary>
		public virtual void Flatten()
		{
			if (page == null)
			{
				return;
			}
			PDFPage annotationPage = page;
			PDFAnnotationAppearance annotationAppearance = Appearance;
			// Hidden annotations leave no mark on the page.
			if (annotationAppearance != null && (Flags & PDFAnnotationFlags.Hidden) == 0)
			{
				// The canvas works in display space, as the display rectangle does.
				DisplayRectangle area = DisplayRectangle;
				annotationPage.Canvas.DrawFormXObject(annotationAppearance, (float)area.Left, (float)area.Top, (float)area.Width, (float)area.Height);
			}
			annotationPage.Annotations.Remove(this);
			page = null;
		}

		#endregion

		/// <summary>
		/// Maps a point of display space (top left origin, rotation applied) to PDF page space for the page box
		/// x0,y0 - x1,y1 turned clockwise by <paramref name="rotation"/>.
		/// </summary>
		private static double[] DisplayToPDF(double dx, double dy, PDFRotationMode rotation, double x0, double y0, double x1, double y1)
		{
			switch (rotation)
			{
				case PDFRotationMode.Rotate90Degrees:
					return new double[] { x0 + dy, y0 + dx };
				case PDFRotationMode.Rotate180Degrees:
					return new double[] { x1 - dx, y0 + dy };
				case PDFRotationMode.Rotate270Degrees:
					return new double[] { x1 - dy, y1 - dx };
				default:
					return new double[] { x0 + dx, y1 - dy };
			}
		}
	}
}
