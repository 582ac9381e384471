/*
 * Writes a square markup annotation as a PDF /Annot dictionary with /Subtype /Square, with the
 * same keys as the circle annotation apart from the subtype and the key order. SavePDFObject
 * writes through the counter-based path using the security manager of page.Document. SaveObject
 * skips objects already saved in the current session, uses doc.SecurityManager, and passes the
 * measured byte length to doc.AssignObjectNumber. In both paths caption, contents and subject come
 * before /NM and /M.
 */
using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Logical;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// Represents square annotation.
	/// </summary>
	public class PDFSquareAnnotation : PDFBaseMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFSquareAnnotation"/> class.
		/// </summary>
		public PDFSquareAnnotation()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="PDFSquareAnnotation"/> instance.
		/// </summary>
		/// <param name="caption">Annotation caption.</param>
		/// <param name="contents">Contents/content/body of the annotation (depends on the SubType of an annotation).</param>
		public PDFSquareAnnotation(String caption, String contents)
		{
			this.caption = caption;
			this.contents = contents;
		}

		/// <summary>
		/// Interior fill color; when null, no /IC entry is emitted.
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
		/// Header, border, page and popup references come first, then text strings, identifier,
		/// date and colors, all in one dictionary closed by "&gt;&gt;" and "endobj".
		/// </summary>
		internal override void SavePDFObject(Stream stm, ref int i)
		{
			base.SavePDFObject(stm, ref i);

			StringBuilder dict = new StringBuilder();

			PDFRect fixedRect = SecurityManager.FixInversedRect(Rectangle, Page, rotate);

			// The header carries the object number with generation 0; flags go out as their
			// integer value and opacity divided by 100, so 40 becomes 0.4.
			dict.AppendFormat("{0} 0 obj\n<<\n/Type /Annot\n/Subtype /Square\n/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n/F {5}\n/CA {6:0.###}\n",
				objectID, fixedRect.LLX, fixedRect.LLY, fixedRect.URX, fixedRect.URY,
				(int)flags, opacity / 100f);

			if (annotationBorder != null)
			{
				// Width 1.5 writes /W 1.5 and a dash pattern of [4.5 4.5]; the style letter is the
				// first character of the enum's name.
				dict.AppendFormat("/BS <</Type /Border /W {0:0.###} /S /{1} /D [{2:0.###} {2:0.###}]>>\n",
					annotationBorder.Width,
					annotationBorder.BorderStyle.ToString("g").Substring(0, 1),
					3 * annotationBorder.Width);
			}

			if (page != null)
			{
				dict.AppendFormat("/P {0} 0 R\n", page.ObjectID);
			}

			// The popup's current ObjectID is read here, so it must already hold its number when
			// this dictionary is built.
			if (popup != null)
			{
				dict.AppendFormat("/Popup {0} 0 R\n", popup.ObjectID);
			}

			if (caption != "")
			{
				// CRLF is collapsed before lone LF, so each line break ends up as a single CR.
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

			if (subject != "")
			{
				byte[] str = SecurityManager.WriteString(subject);
				dict.AppendFormat("/Subj {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, str));
			}
			
			{
				// When set, the identifier is written as UTF-16BE bytes led by FE FF; the date
				// that follows is always written.
				if (id != "" && id != null)
				{
					byte[] bytes = Encoding.BigEndianUnicode.GetBytes("\xfeff" + id);
					dict.AppendFormat("/NM {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, bytes));
				}
			}
			{
				byte[] bytes = Encoding.ASCII.GetBytes(Utils.ConvertPDFDateToString(lastModified));
				dict.AppendFormat("/M {0}\n", SecurityManager.HandleString(page.Document.SecurityManager, (int)objectID, 0, bytes));
			}

			// Three fixed decimals per channel in this path, e.g. 64 gives 0.251.
			if (interiorColor != null)
				dict.AppendFormat("/IC [{0:0.000} {1:0.000} {2:0.000}]\n", interiorColor.R / 255f, interiorColor.G / 255f, interiorColor.B / 255f);

			if (borderColor != null)
				dict.AppendFormat("/C [{0:0.000} {1:0.000} {2:0.000}]\n", borderColor.R / 255f, borderColor.G / 255f, borderColor.B / 255f);

			dict.Append(">>\nendobj\n");

			writeStringToStream(stm, dict.ToString());
		}

		protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// An object already saved in this save session is skipped and nothing is written.
			if (IsSaved(doc.SaveSessionID))
				return;

			base.SaveObject(doc, pdfStream);

			StringBuilder dict = new StringBuilder();

			PDFRect fixedRect = SecurityManager.FixInversedRect(Rectangle, Page, rotate);

			dict.AppendFormat("{0} 0 obj\n<<\n/Type /Annot\n/Subtype /Square\n/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n/F {5}\n/CA {6:0.###}\n",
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

			// Strings in this path go through doc.SecurityManager together with the object number
			// and generation 0.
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

			// This path prints up to four decimals and drops trailing zeros, so 255 prints 1 and
			// 128 prints 0.502.
			if (interiorColor != null)
				dict.AppendFormat("/IC [{0:0.####} {1:0.####} {2:0.####}]\n", interiorColor.R / 255f, interiorColor.G / 255f, interiorColor.B / 255f);

			if (borderColor != null)
				dict.AppendFormat("/C [{0:0.####} {1:0.####} {2:0.####}]\n", borderColor.R / 255f, borderColor.G / 255f, borderColor.B / 255f);

			dict.Append(">>\nendobj\n");
			// The byte count between the two positions is what AssignObjectNumber records for this
			// object.
			long start = pdfStream.Position;
			WriteObjectToStream(pdfStream, dict);
			long end = pdfStream.Position;
			doc.AssignObjectNumber(objectID, end - start);
		}
	}
}
