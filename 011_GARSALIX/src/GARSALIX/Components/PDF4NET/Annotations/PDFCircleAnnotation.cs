/*
 * Writes a circle markup annotation as a PDF dictionary with /Type /Annot and /Subtype /Circle,
 * through two save paths that build the same keys. SavePDFObject serves the counter-based path:
 * the inherited call runs first, then the dictionary is written with strings passed through the
 * security manager of page.Document. SaveObject serves the session-based path: it returns early if
 * the object was already saved in the current save session, passes strings through
 * doc.SecurityManager, and reports the written byte length to doc.AssignObjectNumber. Optional
 * keys are emitted only when their values are set.
 */
using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Logical;
using GARSALIX.Components.PDF4NET.Forms;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// Represents circle annotation.
	/// </summary>
	public class PDFCircleAnnotation : PDFBaseMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFCircleAnnotation"/> class.
		/// </summary>
		public PDFCircleAnnotation()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="PDFCircleAnnotation"/> instance.
		/// </summary>
		/// <param name="caption">Annotation caption.</param>
		/// <param name="contents">Contents/content/body of the annotation (depends on the SubType of an annotation).</param>
		public PDFCircleAnnotation(String caption, String contents)
		{
			this.caption = caption;
			this.contents = contents;
		}

		/// <summary>
		/// Fill color for the circle's interior; when null, no /IC key is written.
		/// </summary>
		private PDFColor interiorColor;

		/// <summary>
		/// Gets or sets interior color.
		/// </summary>
		public PDFColor InteriorColor
		{
			get
			{
				return interiorColor;
			}
			set
			{
				interiorColor = value;
			}
		}

		/// <summary>
		/// objectID is read for the header only after the inherited call has returned.
		/// </summary>
		internal override void SavePDFObject(Stream stm, ref int i)
		{
			base.SavePDFObject(stm, ref i);

			StringBuilder dict = new StringBuilder();

			PDFRect fixedRect = SecurityManager.FixInversedRect(Rectangle, Page, rotate);

			// Coordinates keep up to three decimals, so 12.3456 prints as 12.346 and 100 as 100;
			// /CA divides opacity by 100, so 75 becomes 0.75.
			dict.AppendFormat("{0} 0 obj\n<<\n/Type /Annot\n/Subtype /Circle\n/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n/F {5}\n/CA {6:0.###}\n",
				objectID, fixedRect.LLX, fixedRect.LLY, fixedRect.URX, fixedRect.URY,
				(int)flags, opacity / 100f);

			if (annotationBorder != null)
			{
				// The style is written as the first letter of its enum name, and the dash array
				// repeats three times the width, so width 2 gives /W 2 and /D [6 6].
				dict.AppendFormat("/BS <</Type /Border /W {0:0.###} /S /{1} /D [{2:0.###} {2:0.###}]>>\n",
					annotationBorder.Width,
					annotationBorder.BorderStyle.ToString("g").Substring(0, 1),
					3 * annotationBorder.Width);
			}

			// /P points back to the owning page by its object number.
			if (page != null)
			{
				dict.AppendFormat("/P {0} 0 R\n", page.ObjectID);
			}

			if (popup != null)
			{
				dict.AppendFormat("/Popup {0} 0 R\n", popup.ObjectID);
			}

			{
				if (id != "" && id != null)
				{
					// Prefixing U+FEFF and encoding as big-endian UTF-16 yields bytes FE FF
					// followed by the text, the byte order mark PDF uses for Unicode text strings;
					// an empty or null id writes no /NM.
					byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\xfeff" + id);
					dict.AppendFormat("/NM {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, bytes));
				}
			}
			{
				// The modification date is always written, as the ASCII bytes of the string from
				// Utils.ConvertPDFDateToString.
				byte[] bytes = Encoding.ASCII.GetBytes(Utils.ConvertPDFDateToString(lastModified));
				dict.AppendFormat("/M {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, bytes));
			}

			if (caption != "")
			{
				// Line endings become CR; CRLF is replaced first so it turns into one CR rather
				// than two, e.g. "a\r\nb\nc" becomes "a\rb\rc".
				String strVal = caption.Replace("\r\n", "\r");
				strVal = strVal.Replace("\n", "\r");
				byte[] str = SecurityManager.WriteString(strVal);
				dict.AppendFormat("/T {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, str));
			}

			if (contents != "")
			{
				String strVal = contents.Replace("\r\n", "\r");
				strVal = strVal.Replace("\n", "\r");
				byte[] str = SecurityManager.WriteString(strVal);
				dict.AppendFormat("/Contents {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, str));
			}

			// Unlike caption and contents, the subject is written without line-ending changes.
			if (subject != "")
			{
				byte[] str = SecurityManager.WriteString(subject);
				dict.AppendFormat("/Subj {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, str));
			}

			{
				// Each channel is divided by 255 and printed with three fixed decimals, so 128
				// writes 0.502 and 255 writes 1.000.
				if (interiorColor != null)
					dict.AppendFormat("/IC [{0:0.000} {1:0.000} {2:0.000}]\n", interiorColor.R / 255f, interiorColor.G / 255f, interiorColor.B / 255f);
			}

			{
				if (borderColor != null)
					dict.AppendFormat("/C [{0:0.000} {1:0.000} {2:0.000}]\n", borderColor.R / 255f, borderColor.G / 255f, borderColor.B / 255f);
			}

			dict.Append(">>\nendobj\n");
			writeStringToStream(stm, dict.ToString());
		}

		/// <summary>
		/// Returns at once if the object was already written in the current save session, so an
		/// object reached by several paths is written once per save.
		/// </summary>
		protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			if (IsSaved(doc.SaveSessionID))
				return;

			base.SaveObject(doc, pdfStream);

			StringBuilder dict = new StringBuilder();

			PDFRect fixedRect = SecurityManager.FixInversedRect(Rectangle, Page, rotate);

			dict.AppendFormat("{0} 0 obj\n<<\n/Type /Annot\n/Subtype /Circle\n/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n/F {5}\n/CA {6:0.###}\n",
				objectID, fixedRect.LLX, fixedRect.LLY, fixedRect.URX, fixedRect.URY,
				(int)flags, opacity / 100f);

			if (annotationBorder != null)
			{
				dict.AppendFormat("/BS <</Type /Border /W {0:0.###} /S /{1} /D [{2:0.###} {2:0.###}]>>\n",
					annotationBorder.Width,
					annotationBorder.BorderStyle.ToString("g").Substring(0, 1),
					3 * annotationBorder.Width);
			}

			if (page != null)
			{
				dict.AppendFormat("/P {0} 0 R\n", page.ObjectID);
			}

			if (popup != null)
			{
				dict.AppendFormat("/Popup {0} 0 R\n", popup.ObjectID);
			}

			{
				if (id != "" && id != null)
				{
					byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\xfeff" + id);
					dict.AppendFormat("/NM {0}\n", SecurityManager.HandleString(doc.SecurityManager, (int)objectID, 0, bytes));
				}
			}
			{
				byte[] bytes = Encoding.ASCII.GetBytes(Utils.ConvertPDFDateToString(lastModified));
				dict.AppendFormat("/M {0}\n", SecurityManager.HandleString(doc.SecurityManager, (int)objectID, 0, bytes));
			}

			if (caption != "")
			{
				String strVal = caption.Replace("\r\n", "\r");
				strVal = strVal.Replace("\n", "\r");
				byte[] str = SecurityManager.WriteString(strVal);
				dict.AppendFormat("/T {0}\n", SecurityManager.HandleString(doc.SecurityManager, (int)objectID, 0, str));
			}

			if (contents != "")
			{
				String strVal = contents.Replace("\r\n", "\r");
				strVal = strVal.Replace("\n", "\r");
				byte[] str = SecurityManager.WriteString(strVal);
				dict.AppendFormat("/Contents {0}\n", SecurityManager.HandleString(doc.SecurityManager, (int)objectID, 0, str));
			}

			if (subject != "")
			{
				byte[] str = SecurityManager.WriteString(subject);
				dict.AppendFormat("/Subj {0}\n", SecurityManager.HandleString(doc.SecurityManager, (int)objectID, 0, str));
			}

			{
				if (interiorColor != null)
					dict.AppendFormat("/IC [{0:0.000} {1:0.000} {2:0.000}]\n", interiorColor.R / 255f, interiorColor.G / 255f, interiorColor.B / 255f);
			}

			{
				if (borderColor != null)
					dict.AppendFormat("/C [{0:0.000} {1:0.000} {2:0.000}]\n", borderColor.R / 255f, borderColor.G / 255f, borderColor.B / 255f);
			}

			dict.Append(">>\nendobj\n");
			// The stream positions before and after the write give the object's byte length.
			// WriteObjectToStream encodes as ASCII, so any non-ASCII character becomes '?' here,
			// unlike the UTF-8 writer used by SavePDFObject.
			long start = pdfStream.Position;
			WriteObjectToStream(pdfStream, dict);
			long end = pdfStream.Position;
			doc.AssignObjectNumber(objectID, end - start);
		}
	}
}
