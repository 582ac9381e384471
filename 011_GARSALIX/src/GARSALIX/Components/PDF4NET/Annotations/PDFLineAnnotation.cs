/*
 * Models a PDF line annotation by reading and writing entries of the annotation dictionary: /L
 * holds the two endpoints, /Rect the padded bounding box, /BS the border, /IC the interior fill,
 * /LE the two ending styles, /Rotate the rotation and /AP a custom appearance. Most setters write
 * their entry and then call Refresh so the drawn result follows the data. The line direction has
 * no field of its own; it is recovered from /L together with Rotation. Setting the direction or
 * the rotation rewrites /L through the per-rotation GetLinePoints tables and, for corner-to-corner
 * directions, rewrites /Rect through the matching GetBoundingBox table. Those bounding-box tables
 * read LineDirection back from /L, so /L has to be written before /Rect is rebuilt.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class implements the PDFLineAnnotation class, which represents a
	/// straight line on the page.
	/// </summary>
	public class PDFLineAnnotation : PDFBaseMarkupAnnotation
	{
		#region Private Fields

		/// <summary>
		/// Cached border object that the Border setter mirrors into /BS; it stays null when a
		/// loaded annotation has no /BS, and GetBoundingBox then pads with a line width of 1.
		/// </summary>
		private PDFAnnotationBorder border;

		#endregion

		#region Public Constructors

		/// <summary>
		/// Default PDFLineAnnotation class constructor.
		/// </summary>
		public PDFLineAnnotation()
			: base()
		{
			// The order of the steps below matters: Border and PDFRectangle are set before
			// LineDirection, because the LineDirection setter pads /Rect with the border width
			// and, while /L does not exist yet, takes its rectangle from PDFRectangle.
			RawAnnotation.SetItem("/Subtype", "/Line");
			Border = new PDFAnnotationBorder();
			Border.Width = 1;
			Color = new PDFRgbColor(255, 0, 0);
			annotationType = PDFAnnotationType.Line;
			PDFRectangle = new PDFRectangle(0, 0, 1, 1);
			// With no /L present the setter takes its forced path. If the rectangle has LLX 0, LLY
			// 0, width 1 and height 1 and Rotation is 0, /L becomes [0, 1, 1, 0], and /Rect is
			// padded by about 0.354 on each side, giving roughly [-0.354, -0.354, 1.354, 1.354].
			LineDirection = PDFLineDirection.TopLeftToBottomRight;
			Refresh();
		}

		/// <summary>
		/// PDFLineAnnotation class constructor.
		/// </summary>
		/// <param name="author">The author of the annotation.</param>
		/// <param name="contents">The contents of the annotation (e.g. the contents to 
		/// be displayed in the pop-up document).</param>
		public PDFLineAnnotation(string author, string contents)
			: this()
		{
			// The default constructor has already run through this(), so the red, 1-wide line with
			// its /L and /Rect exists before the author and contents are assigned.
			Author = author;
			Contents = contents;
		}

		#endregion

		#region Internal Constructors

		/// <summary>
		/// Driver constructor used to create instances requested by the PDF recognition logic.
		/// </summary>
		/// <param name="rawAnnotation">The raw annotation.</param>
		internal PDFLineAnnotation(PDFCosObject rawAnnotation)
			: base(rawAnnotation)
		{
			// The existing /BS is read into the field directly instead of through Border, so
			// loading writes nothing back and calls no Refresh; /L, /Rect and /LE are left exactly
			// as found in the document.
			PDFDictionary bsDictionary = RawAnnotation.GetDictionaryItem("/BS");
			if (bsDictionary != null)
			{
				border = new PDFAnnotationBorder(bsDictionary);
			}

			annotationType = PDFAnnotationType.Line;
		}

		#endregion

		#region Public Properties



		#endregion

		#region Private Properties

		/// <summary>
		/// Rectangle that the current line spans. When /L exists it is built from the four /L
		/// numbers; otherwise PDFRectangle is used. An /L of all zeros, which the layout tables
		/// return for a direction they do not match, counts as absent.
		/// </summary>
		private PDFRectangle LineBoundingRectangle
		{
			get
			{
				double[] lvalues = null;
				PDFArray larray = RawAnnotation["/L"] as PDFArray;
				if (larray != null)
				{
					// The first four entries are indexed directly, so /L is expected to hold at
					// least four numbers.
					lvalues = larray.ToRealArray();
					if (lvalues[0] == 0 && lvalues[1] == 0 && lvalues[2] == 0 && lvalues[3] == 0)
					{
						larray = null;
					}
				}

				if (larray != null)
				{
					return new PDFRectangle(lvalues);
				}
				return PDFRectangle;
			}
		}

		#endregion

		#region Abstract Methods

		/// <summary>
		/// Gets and sets the appearance for this markup annotation.
		/// </summary>
		public override PDFAnnotationAppearance Appearance
		{
			get
			{
				return appearance;
			}
			set
			{
				// Only a change of reference has any effect. A non-null appearance becomes the
				// normal (/N) entry of a fresh /AP dictionary and marks the appearance as custom;
				// null removes /AP.
				if (appearance != value)
				{
					appearance = value;
					if (appearance != null)
					{
						PDFDictionary dic = new PDFDictionary();
						dic.SetItem("/N", appearance.GraphicsContainerObject);
						RawAnnotation.SetItem("/AP", dic);

						this.isStandardAppearance = false;
					}
					else
					{
						RawAnnotation.RemoveItem("/AP");
					}
				}
			}
		}


		#endregion

		#region Special Methods

		/// <summary>
		/// Gets or sets the color of the interior of the line annotation.
		/// This color is used to fill the arrow end (e.g. points
		/// representing the arrow end) of the lines. If null then the arrow ends
		/// will not be filled.
		/// </summary>
		public PDFDeviceColor InteriorColor
		{
			get
			{
				// The colour is decoded on every read from the /IC array; no copy is cached in
				// this class.
				PDFArray dictionary = RawAnnotation.GetArrayItem("/IC");
				return PDFDeviceColor.GetDeviceColor(dictionary);
			}
			set
			{
				// The value is compared against the colour decoded from /IC. A non-null value is
				// stored as its ToRGB components, so /IC holds RGB numbers whatever colour space
				// the value came from; null removes /IC. Refresh runs only when the value differs.
				if (InteriorColor != value)
				{
					if (value == null)
					{
						RawAnnotation.RemoveItem("/IC");
					}
					else
					{
						double[] rgbColor = value.ToRGB();
						RawAnnotation.SetItem("/IC", new PDFArray(rgbColor));
					}
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets and sets the border for this annotation.
		/// </summary>
		public PDFAnnotationBorder Border
		{
			get
			{
				return border;
			}
			set
			{
				// A new border is written as its RawBorder under /BS, and null removes /BS,
				// followed by Refresh. /Rect keeps its old padding until the next LineDirection,
				// Rotation or RebuildAnnotationAppearance pass recomputes it with the new width.
				if (value != border)
				{
					border = value;
					if (border != null)
					{
						RawAnnotation.SetItem("/BS", border.RawBorder);
					}
					else
					{
						RawAnnotation.RemoveItem("/BS");
					}
					Refresh();
				}
			}
		}


		/// <summary>
		/// Gets and sets the rotation for this annotaiton.
		/// </summary>
		public override PDFRotationMode Rotation
		{
			get
			{
				return base.Rotation;
			}
			set
			{
				// LineDirection interprets /L relative to Rotation, so the direction has to be
				// captured before /Rotate is rewritten; afterwards that same direction is laid out
				// again for the rotation now in effect.
				if (value != this.Rotation)
				{
					//Saving the original line direction.
					PDFLineDirection val = LineDirection;

					RawAnnotation.SetInt("/Rotate", (int)value);

					//Rotation has changed: change the matrix of the appearance
					if (appearance != null)
					{
						appearance.Rotation = value;
					}

					// Corner-to-corner directions keep the rectangle built from the current /L,
					// while directions from LeftToRight onward are rebuilt inside PDFRectangle.
					// This relies on the enum order placing the four diagonal directions below
					// LeftToRight; the other four use the rectangle's midlines in the layout
					// tables.
					PDFRectangle tmp = LineBoundingRectangle;
					if (val >= PDFLineDirection.LeftToRight)
					{
						tmp = PDFRectangle;
					}
					// Example: TopLeftToBottomRight over a box with LLX 10, LLY 20, width 100 and
					// height 50, after turning to 90 degrees, comes out of GetLinePointsRot90 as
					// [10, 20, 110, 70].
					double[] points = GetLinePoints(val, tmp);
					RawAnnotation.SetItem("/L", new PDFArray(points));

					// Only diagonal lines get a fresh /Rect. It is computed after /L is stored
					// because GetBoundingBox reads the direction back from the new /L.
					if (val < PDFLineDirection.LeftToRight)
					{
						double[] points2 = GetBoundingBox();
						RawAnnotation.SetItem("/Rect", new PDFArray(points2));
					}
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets and sets the style of the beginning line for this annotation.
		/// </summary>
		public PDFLineEndingStyle BeginLineStyle
		{
			get
			{
				PDFLineEndingStyle ret = PDFLineEndingStyle.None;
				// /LE is a two-name array with the start style at index 0; a missing /LE means
				// None for both ends.
				PDFArray lineEndings = RawAnnotation.GetArrayItem("/LE");
				if (lineEndings != null)
				{
					PDFName name = lineEndings.GetItem(0) as PDFName;
					// The leading slash of the name value is stripped, matching the "/" prefix the
					// setter writes, and the remainder is parsed case-insensitively.
					string val = name.Value.Substring(1);
					try
					{
						// A name that matches no PDFLineEndingStyle member makes Enum.Parse throw;
						// the exception is swallowed and None is returned.
						ret = (PDFLineEndingStyle)Enum.Parse(typeof(PDFLineEndingStyle), val, true);
					}
					catch
					{
					}
				}
				return ret;
			}
			set
			{
				// The setter does nothing when the parsed current value already matches.
				if (value != this.BeginLineStyle)
				{

					PDFArray lineEndings = RawAnnotation.GetArrayItem("/LE");
					// A missing /LE is created as [/None /None] so the end style at index 1 has a
					// defined value; after that only index 0 is replaced, with "/" plus the enum
					// member name, so None is written as /None.
					if (lineEndings == null)
					{
						lineEndings = new PDFArray();
						lineEndings.Add(new PDFName("/None"));
						lineEndings.Add(new PDFName("/None"));
						RawAnnotation.SetItem("/LE", lineEndings);
					}

					lineEndings[0] = new PDFName("/" + value.ToString());
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets and sets the style of the ending line for this annotation.
		/// </summary>
		public PDFLineEndingStyle EndLineStyle
		{
			get
			{
				PDFLineEndingStyle ret = PDFLineEndingStyle.None;
				PDFArray lineEndings = RawAnnotation.GetArrayItem("/LE");
				if (lineEndings != null)
				{
					// Same scheme as BeginLineStyle, applied to index 1 of /LE.
					PDFName name = lineEndings.GetItem(1) as PDFName;
					string val = name.Value.Substring(1);
					try
					{
						ret = (PDFLineEndingStyle)Enum.Parse(typeof(PDFLineEndingStyle), val, true);
					}
					catch
					{
					}
				}
				return ret;
			}
			set
			{
				if (value != this.EndLineStyle)
				{

					PDFArray lineEndings = RawAnnotation.GetArrayItem("/LE");
					// Creates [/None /None] when needed so the start style reads as None, then
					// replaces index 1 alone.
					if (lineEndings == null)
					{
						lineEndings = new PDFArray();
						lineEndings.Add(new PDFName("/None"));
						lineEndings.Add(new PDFName("/None"));
						RawAnnotation.SetItem("/LE", lineEndings);
					}

					lineEndings[1] = new PDFName("/" + value.ToString());
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets and sets the line direction.
		/// </summary>
		public PDFLineDirection LineDirection
		{
			get
			{
				// BottomLeftToTopRight is returned when /L is missing and when the orientation
				// code matches none of the cases below.
				PDFLineDirection retVal = PDFLineDirection.BottomLeftToTopRight;

				PDFArray array = RawAnnotation.GetArrayItem("/L");
				if (array != null)
				{
					double[] values = array.ToRealArray();
					// GetLineOrientation classifies /L for the current rotation into a
					// four-character code that names the start and then the end: a corner pair
					// such as TLBR, or, for straight lines, a blank in the vertical slot (" L R")
					// or in the horizontal slot ("T B ").
					string stVal = PDFLineGeometry.GetLineOrientation(values, (int)Rotation);
					switch (stVal)
					{
						#region Match case
						case "TLBR":
							retVal = PDFLineDirection.TopLeftToBottomRight;
							break;
						case "BLTR":
							retVal = PDFLineDirection.BottomLeftToTopRight;
							break;
						case "TRBL":
							retVal = PDFLineDirection.TopRightToBottomLeft;
							break;
						case "BRTL":
							retVal = PDFLineDirection.BottomRightToTopLeft;
							break;
						case " L R":
							retVal = PDFLineDirection.LeftToRight;
							break;
						case " R L":
							retVal = PDFLineDirection.RightToLeft;
							break;
						case "T B ":
							retVal = PDFLineDirection.TopToBottom;
							break;
						case "B T ":
							retVal = PDFLineDirection.BottomToTop;
							break;
						#endregion match case
					}
				}
				return retVal;
			}
			set
			{
				// An /L of all zeros is handled like a missing /L, so the line is rewritten even
				// when the requested direction equals the one currently computed.
				PDFArray lineArray = RawAnnotation.GetArrayItem("/L");
				if (lineArray != null)
				{
					double[] val = lineArray.ToRealArray();
					if (val[0] == 0 && val[1] == 0 && val[2] == 0 && val[3] == 0)
					{
						lineArray = null;
					}
				}

				if (value != LineDirection || lineArray == null)
				{
					// The endpoints are laid out in LineBoundingRectangle, which is built from the
					// current /L when it holds a line and falls back to PDFRectangle otherwise,
					// using the table for the current Rotation.
					double[] points = GetLinePoints(value, LineBoundingRectangle);
					RawAnnotation.SetItem("/L", new PDFArray(points));

					// Diagonal directions also get /Rect rebuilt from the /L that was just
					// written; horizontal and vertical directions leave /Rect unchanged.
					if (value < PDFLineDirection.LeftToRight)
					{
						double[] points2 = GetBoundingBox();
						RawAnnotation.SetItem("/Rect", new PDFArray(points2));
					}
				}
				// Refresh runs even when neither /L nor /Rect was rewritten.
				Refresh();
			}
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Rectifies the line coordinate with respect to the specified
		/// tranformation matrix.
		/// </summary>
		/// <param name="linePoints">Points that represents the line coordinates to be transformed.</param>
		/// <param name="baseRectangle">The bounding rectangle of the line.</param>
		/// <param name="rotation">The linea annotation rotation.</param>
		/// <param name="height">The height of the page where the transformation will be performed.</param>
		internal override void TransformLine(double[] linePoints, double[] baseRectangle, PDFRotationMode rotation, int height)
		{
			// With no /L yet, the supplied points seed it, so the transform below then acts on
			// those same points.
			PDFArray larray = RawAnnotation.GetArrayItem("/L");
			if (larray == null)
			{
				larray = new PDFArray(linePoints);
				RawAnnotation.SetItem("/L", larray);
			}

			double[] lvalues = larray.ToRealArray();

			double lineBeginX1 = linePoints[0];
			double lineBeginY1 = linePoints[1];

			double lineBeginX2 = linePoints[2];
			double lineBeginY2 = linePoints[3];

			// linePoints is read as x1, y1, x2, y2. The pivot passed to GetTransformedPoint is one
			// corner of that box chosen by rotation: (x1, y2) for 0 degrees and any unmatched
			// value, (x1, y1) for 90, (x2, y1) for 180 and (x2, y2) for 270.
			double lx1 = lineBeginX1;
			double ly1 = lineBeginY2;

			switch (rotation)
			{
				case PDFRotationMode.Rotate90Degrees:
					lx1 = lineBeginX1;
					ly1 = lineBeginY1;
					break;
				case PDFRotationMode.Rotate180Degrees:
					lx1 = lineBeginX2;
					ly1 = lineBeginY1;
					break;
				case PDFRotationMode.Rotate270Degrees:
					lx1 = lineBeginX2;
					ly1 = lineBeginY2;
					break;
			}
			PDFPoint tmp;

			// Both /L endpoints are transformed with the same pivot and page height, and the
			// results replace /L as a new array; /Rect is not touched here.
			tmp = GetTransformedPoint(lx1, ly1, lvalues[0], lvalues[1], height);
			lvalues[0] = tmp.X;
			lvalues[1] = tmp.Y;

			tmp = GetTransformedPoint(lx1, ly1, lvalues[2], lvalues[3], height);
			lvalues[2] = tmp.X;
			lvalues[3] = tmp.Y;

			RawAnnotation.SetItem("/L", new PDFArray(lvalues));
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Dispatches on the current Rotation to one of four layout tables; for any other rotation
		/// value the result stays null.
		/// </summary>
		private double[] GetLinePoints(PDFLineDirection lineDirection, PDFRectangle rect)
		{
			double[] lBoundingRectangleDimensions = null;

			switch (Rotation)
			{
				case PDFRotationMode.Rotate0Degrees:
					lBoundingRectangleDimensions = GetLinePointsRot0(lineDirection, rect);
					break;

				case PDFRotationMode.Rotate90Degrees:
					lBoundingRectangleDimensions = GetLinePointsRot90(lineDirection, rect);
					break;

				case PDFRotationMode.Rotate180Degrees:
					lBoundingRectangleDimensions = GetLinePointsRot180(lineDirection, rect);
					break;

				case PDFRotationMode.Rotate270Degrees:
					lBoundingRectangleDimensions = GetLinePointsRot270(lineDirection, rect);
					break;
			}
			return lBoundingRectangleDimensions;
		}

		private double[] GetLinePointsRot0(PDFLineDirection lineDirection, PDFRectangle rect)
		{
			// Each case places the endpoints on corners of rect or, for the four straight
			// directions, on its midlines. A direction matched by no case returns [0, 0, 0, 0],
			// which LineBoundingRectangle and the LineDirection setter treat as no line. Example
			// with LLX 10, LLY 20, width 100, height 50: TopLeftToBottomRight gives [10, 70, 110,
			// 20] and LeftToRight gives [10, 45, 110, 45].
			double[] retval = new double[4];

			switch (lineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY;
					break;
				case PDFLineDirection.BottomLeftToTopRight:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height;
					break;
				case PDFLineDirection.TopRightToBottomLeft:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY;
					break;
				case PDFLineDirection.BottomRightToTopLeft:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height;
					break;
				case PDFLineDirection.LeftToRight:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height / 2;
					break;
				case PDFLineDirection.RightToLeft:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height / 2;
					break;
				case PDFLineDirection.TopToBottom:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY;
					break;
				case PDFLineDirection.BottomToTop:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY + rect.Height;
					break;
			}
			return retval;
		}

		private double[] GetLinePointsRot90(PDFLineDirection lineDirection, PDFRectangle rect)
		{
			// Quarter-turn table. TopLeftToBottomRight takes the lower-left to upper-right
			// diagonal that BottomLeftToTopRight has at 0 degrees, and LeftToRight becomes the
			// vertical midline running from bottom to top. For the same box, LeftToRight gives
			// [60, 20, 60, 70].
			double[] retval = new double[4];
			switch (lineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.LeftToRight:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.RightToLeft:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.TopToBottom:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height / 2;
					break;

				case PDFLineDirection.BottomToTop:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height / 2;
					break;
			}
			return retval;
		}

		private double[] GetLinePointsRot180(PDFLineDirection lineDirection, PDFRectangle rect)
		{
			// Every case is the 0-degree result with its two endpoints swapped. For the same box,
			// TopLeftToBottomRight gives [110, 20, 10, 70].
			double[] retval = new double[4];
			switch (lineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.LeftToRight:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height / 2;
					break;

				case PDFLineDirection.RightToLeft:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height / 2;
					break;

				case PDFLineDirection.TopToBottom:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.BottomToTop:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY;
					break;
			}
			return retval;
		}

		private double[] GetLinePointsRot270(PDFLineDirection lineDirection, PDFRectangle rect)
		{
			// Every case is the 90-degree result with its two endpoints swapped. For the same box,
			// LeftToRight gives [60, 70, 60, 20].
			double[] retval = new double[4];
			switch (lineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.LeftToRight:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY + rect.Height;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY;
					break;

				case PDFLineDirection.RightToLeft:
					retval[0] = rect.LLX + rect.Width / 2;
					retval[1] = rect.LLY;
					retval[2] = rect.LLX + rect.Width / 2;
					retval[3] = rect.LLY + rect.Height;
					break;

				case PDFLineDirection.TopToBottom:
					retval[0] = rect.LLX + rect.Width;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX;
					retval[3] = rect.LLY + rect.Height / 2;
					break;

				case PDFLineDirection.BottomToTop:
					retval[0] = rect.LLX;
					retval[1] = rect.LLY + rect.Height / 2;
					retval[2] = rect.LLX + rect.Width;
					retval[3] = rect.LLY + rect.Height / 2;
					break;
			}
			return retval;
		}

		private double[] GetBoundingBox()
		{
			// Pads by the border width, or by 1 when no border is set. /L must already exist, as
			// each caller here writes it just before.
			double lwidth = border != null ? border.Width : 1;

			PDFArray larray = RawAnnotation["/L"] as PDFArray;
			double[] lvalues = larray.ToRealArray();

			double[] retval = null;
			// Any rotation outside the four cases returns null.
			switch (Rotation)
			{
				case PDFRotationMode.Rotate0Degrees:
					retval = GetBoundingBoxRot0(lvalues, lwidth);
					break;

				case PDFRotationMode.Rotate90Degrees:
					retval = GetBoundingBoxRot90(lvalues, lwidth);
					break;

				case PDFRotationMode.Rotate180Degrees:
					retval = GetBoundingBoxRot180(lvalues, lwidth);
					break;

				case PDFRotationMode.Rotate270Degrees:
					retval = GetBoundingBoxRot270(lvalues, lwidth);
					break;
			}

			return retval;
		}

		/// <summary>
		/// Returns the bounding rectangle represented as 4 values, where
		/// the first 2 represent the coordinates of the lower left
		/// point of the bounding rectangle and the latter two represent the
		/// coordinates of the upper right point of the bounding rectangle.
		/// </summary>
		/// <param name="linePoints">The points that represents the coordinates 
		/// of the lines. The first two values represent the coordinates of
		/// the beginning of the line and the last two are the coordinates of
		/// the end of the line.</param>
		/// <param name="lineWidth">The width of the line.</param>
		/// <returns>The bounding rectangle.</returns>
		private double[] GetBoundingBoxRot0(double[] linePoints, double lineWidth)
		{
			double angle = 0;
			double hX1 = 0;
			double hY1 = 0;
			double hX2 = 0;
			double hY2 = 0;

			double lineBeginX1;
			double lineBeginY1;

			double lineBeginX2;
			double lineBeginY2;

			// Each case chooses which /L endpoint counts as first, so that the first lies at the
			// low-x end (for vertical lines, the low-y end). This makes the result come out as
			// lower-left then upper-right whatever order /L stores.
			switch (this.LineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					// For lines running down to the right, the complement of the slope angle is
					// used, so the x pad is half the width times the sine of the slope and the y
					// pad is half the width times its cosine. Example: /L [0, 10, 10, 0] with
					// width 2 gives a pad of about 0.707 on each side, so the box is [-0.707,
					// -0.707, 10.707, 10.707].
					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					// Rising lines get the same pads written with the slope angle directly. A
					// rising line with width 2 from (0, 0) to (10, 10) also gives [-0.707, -0.707,
					// 10.707, 10.707]. A slope of 0 would give an x pad of 0 and a y pad of 1.
					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				// Horizontal lines are padded only in y, and by the full width rather than half.
				// Width 2 on [10, 45, 110, 45] gives [10, 43, 110, 47].
				case PDFLineDirection.LeftToRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				case PDFLineDirection.RightToLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				// Vertical lines are padded only in x, by the full width. For TopToBottom the
				// lower endpoint, which is stored second, is taken first.
				case PDFLineDirection.TopToBottom:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.BottomToTop:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;
			}
			double[] retVal = new double[] { hX1, hY1, hX2, hY2 };
			return retVal;
		}

		private double[] GetBoundingBoxRot90(double[] linePoints, double lineWidth)
		{
			double angle = 0;
			double hX1 = 0;
			double hY1 = 0;
			double hX2 = 0;
			double hY2 = 0;

			double lineBeginX1;
			double lineBeginY1;

			double lineBeginX2;
			double lineBeginY2;

			// Same formulas as the 0-degree table, with roles moved by the quarter turn. The
			// rising-line formula serves TopLeftToBottomRight and BottomRightToTopLeft, and the
			// down-right formula serves the other two diagonals. LeftToRight and RightToLeft are
			// laid out vertically by GetLinePointsRot90 and are padded in x, while TopToBottom and
			// BottomToTop are padded in y.
			switch (this.LineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.LeftToRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.RightToLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.TopToBottom:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				case PDFLineDirection.BottomToTop:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;
			}
			double[] retVal = new double[] { hX1, hY1, hX2, hY2 };
			return retVal;
		}

		private double[] GetBoundingBoxRot180(double[] linePoints, double lineWidth)
		{
			double angle = 0;
			double hX1 = 0;
			double hY1 = 0;
			double hX2 = 0;
			double hY2 = 0;

			double lineBeginX1;
			double lineBeginY1;

			double lineBeginX2;
			double lineBeginY2;

			// The endpoint choice is the reverse of the 0-degree table, matching the swapped
			// endpoints from GetLinePointsRot180. As a result each direction gets the same formula
			// and padding axis as at 0 degrees.
			switch (this.LineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.LeftToRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				case PDFLineDirection.RightToLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				case PDFLineDirection.TopToBottom:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.BottomToTop:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;
			}
			double[] retVal = new double[] { hX1, hY1, hX2, hY2 };
			return retVal;
		}

		private double[] GetBoundingBoxRot270(double[] linePoints, double lineWidth)
		{
			double angle = 0;
			double hX1 = 0;
			double hY1 = 0;
			double hX2 = 0;
			double hY2 = 0;

			double lineBeginX1;
			double lineBeginY1;

			double lineBeginX2;
			double lineBeginY2;

			// Mirrors the 90-degree table with each endpoint choice reversed, matching the swapped
			// endpoints from GetLinePointsRot270. Formulas and padding axes per direction stay as
			// at 90 degrees.
			switch (this.LineDirection)
			{
				case PDFLineDirection.TopLeftToBottomRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.BottomRightToTopLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY2 - lineBeginY1, lineBeginX2 - lineBeginX1);

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY1 = lineBeginY1 - lineWidth / 2 * Math.Cos(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(Math.PI / 2 - angle);
					hY2 = lineBeginY2 + lineWidth / 2 * Math.Cos(angle);
					break;

				case PDFLineDirection.BottomLeftToTopRight:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.TopRightToBottomLeft:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					angle = Math.Atan2(lineBeginY1 - lineBeginY2, lineBeginX2 - lineBeginX1);
					angle = Math.PI / 2 - angle;

					hX1 = lineBeginX1 - lineWidth / 2 * Math.Cos(angle);
					hY1 = lineBeginY2 - lineWidth / 2 * Math.Sin(angle);

					hX2 = lineBeginX2 + lineWidth / 2 * Math.Cos(angle);
					hY2 = lineBeginY1 + lineWidth / 2 * Math.Sin(angle);
					break;

				case PDFLineDirection.LeftToRight:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.RightToLeft:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1 - lineWidth;
					hY1 = lineBeginY1;

					hX2 = lineBeginX2 + lineWidth;
					hY2 = lineBeginY2;
					break;

				case PDFLineDirection.TopToBottom:
					lineBeginX1 = linePoints[2];
					lineBeginY1 = linePoints[3];

					lineBeginX2 = linePoints[0];
					lineBeginY2 = linePoints[1];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;

				case PDFLineDirection.BottomToTop:
					lineBeginX1 = linePoints[0];
					lineBeginY1 = linePoints[1];

					lineBeginX2 = linePoints[2];
					lineBeginY2 = linePoints[3];

					hX1 = lineBeginX1;
					hY1 = lineBeginY1 - lineWidth;

					hX2 = lineBeginX2;
					hY2 = lineBeginY2 + lineWidth;
					break;
			}

			double[] retVal = new double[] { hX1, hY1, hX2, hY2 };
			return retVal;
		}

		/// <summary>
		/// Rebuilds this annotation's appearance.
		/// </summary>
		internal override void RebuildAnnotationAppearance(double lineWidth, double rectHeight)
		{
			// The direction is read from /L as it stands before this overwrite. It is then laid
			// out again over PDFRectangle for the current rotation, which fits the line to the
			// annotation rectangle.
			double[] points = GetLinePoints(this.LineDirection, this.PDFRectangle);
			RawAnnotation.SetItem("/L", new PDFArray(points));

			// LineDirection now reads the /L just written; diagonal lines then get /Rect
			// recomputed with border padding before Refresh.
			if (this.LineDirection < PDFLineDirection.LeftToRight)
			{
				double[] points2 = GetBoundingBox();
				RawAnnotation.SetItem("/Rect", new PDFArray(points2));
			}

			Refresh();
		}

		#endregion

	}
}
