/*
 * Holds up to six optional actions for a widget annotation, run on mouse enter, exit, up and down
 * and on focus and blur. It writes them as one PDF dictionary that refers to each set action by
 * object ID under the keys /E, /X, /U, /D, /Fo and /Bl. Every save-related override visits the six
 * fields in the same order, skips null ones and then calls the base method, so the actions are
 * handled before this object. SaveObjectProperties and SaveObject are separate write paths that
 * build the same dictionary; only SaveObject checks the save session and records the written
 * length.
 */
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// It defines the group of actions to take place when the user interacts with the PDF widget within the document.
	/// </summary>
	public class PDFWidgetActions : PDFObject
	{

		#region Private Variable

		private PDFWidgetAnnotation widgetAnnotation = null;
		/// <summary>
		/// Copied onto each non-null action's Document in SaveObjectProperties before that action
		/// is written; it stays null unless the Document setter is called.
		/// </summary>
		private PDFDocument pdfDocument = null;

		/// <summary>
		/// Each of the six action fields is optional; a null field is skipped by every save and
		/// numbering method, and its key is left out of the written dictionary.
		/// </summary>
		private PDFAction actionMouseEnter = null;
		private PDFAction actionMouseExit = null;
		private PDFAction actionMouseUp = null;
		private PDFAction actionMouseDown = null;
		private PDFAction actionFocus = null;
		private PDFAction actionBlur = null;

		#endregion
		
		#region Contructors

		internal PDFWidgetActions(PDFWidgetAnnotation widgetAnnotation)
		{
			this.widgetAnnotation = widgetAnnotation;
		}
		#endregion

		#region Public Properies

		public PDFDocument Document 
		{
			get
			{
				return pdfDocument;
			}
			set 
			{ 
				pdfDocument = value; 
			}
		
		}

		#region Mouse Events Actions
		public PDFAction MouseEnter 
		{
			get 
			{
				return actionMouseEnter;
			}
			set
			{
				actionMouseEnter = value;
			}			
		}
		public PDFAction MouseExit
		{
			get 
			{
				return actionMouseExit;
			}
			set 
			{
				actionMouseExit = value;
			}		
		}
		public PDFAction MouseDown 
		{
			get 
			{
				return actionMouseDown;
			}
			set 
			{
				actionMouseDown = value;
			}		
		}
		public PDFAction MouseUp 
		{
			get 
			{
				return actionMouseUp;
			}
			set
			{
				actionMouseUp = value;
			}
		}
		#endregion
		#region Focus Events Actions
		public PDFAction Focus 
		{
			get 
			{
				return actionFocus;
			}
			set
			{
				actionFocus = value;
			}			
		}
		public PDFAction Blur
		{
			get 
			{
				return actionBlur;
			}
			set 
			{
				actionBlur = value;
			}		
		}
		#endregion
		#endregion

		#region Public Methods
		/// <summary>
		/// True only when all six actions are null; either save method then writes a dictionary
		/// with no entries.
		/// </summary>
		internal bool IsEmpty()
		{
			if (actionMouseEnter == null && actionMouseExit == null && actionMouseUp == null && actionMouseDown == null && actionFocus == null && actionBlur == null)
				return true;

			return false;
		}

		/// <summary>
		/// Writes every set action first and then this object's dictionary, so each action is saved
		/// before the reference to it is emitted.
		/// </summary>
		internal override void SaveObjectProperties(Stream stream, ref int currFieldID)
		{

			if (actionMouseEnter != null)
			{
				actionMouseEnter.Document = pdfDocument;
				actionMouseEnter.SaveObjectProperties(stream, ref currFieldID);
			}
			if (actionMouseExit != null)
			{
				actionMouseExit.Document = pdfDocument;
				actionMouseExit.SaveObjectProperties(stream, ref currFieldID);
			}
			if (actionMouseUp != null)
			{
				actionMouseUp.Document = pdfDocument;
				actionMouseUp.SaveObjectProperties(stream, ref currFieldID);
			}
			if (actionMouseDown != null)
			{
				actionMouseDown.Document = pdfDocument;
				actionMouseDown.SaveObjectProperties(stream, ref currFieldID);
			}
			if (actionFocus != null)
			{
				actionFocus.Document = pdfDocument;
				actionFocus.SaveObjectProperties(stream, ref currFieldID);
			}
			if (actionBlur != null)
			{
				actionBlur.Document = pdfDocument;
				actionBlur.SaveObjectProperties(stream, ref currFieldID);
			}
			
			base.SaveObjectProperties (stream, ref currFieldID);


			StringBuilder sb = new StringBuilder();

			// Object header with generation 0, followed by one indirect reference per set action;
			// for example, with only MouseUp set to an action whose ID is 12 and this object's ID
			// 15, the text is "15 0 obj\n<</U 12 0 R >>\nendobj\n".
			sb.AppendFormat("{0} 0 obj\n<<", objectID);			
			if (actionMouseEnter != null)
				sb.AppendFormat("/E {0} 0 R ", actionMouseEnter.GetObjectID());
			if (actionMouseExit != null)
				sb.AppendFormat("/X {0} 0 R ", actionMouseExit.GetObjectID());
			if (actionMouseUp!= null)
				sb.AppendFormat("/U {0} 0 R ", actionMouseUp.GetObjectID());
			if (actionMouseDown != null)
				sb.AppendFormat("/D {0} 0 R ", actionMouseDown.GetObjectID());
			if (actionFocus != null)
				sb.AppendFormat("/Fo {0} 0 R ", actionFocus.GetObjectID());
			if (actionBlur != null)
				sb.AppendFormat("/Bl {0} 0 R ", actionBlur.GetObjectID());
			sb.Append(">>\nendobj\n");

			writeStringToStream(stream, sb.ToString());

		}

		internal override void SaveObjectStreams(Stream stream)
		{
			if (actionMouseEnter != null)
				actionMouseEnter.SaveObjectStreams(stream);
			if (actionMouseExit != null)
				actionMouseExit.SaveObjectStreams(stream);
			if (actionMouseUp != null)
				actionMouseUp.SaveObjectStreams(stream);
			if (actionMouseDown != null)
				actionMouseDown.SaveObjectStreams(stream);
			if (actionFocus != null)
				actionFocus.SaveObjectStreams(stream);
			if (actionBlur != null)
				actionBlur.SaveObjectStreams(stream);

			base.SaveObjectStreams(stream);
		}

		protected internal override void AssignObjectToFirstPage(int firstPageID)
		{
			if (actionMouseEnter != null)
				actionMouseEnter.AssignObjectToFirstPage(firstPageID);
			if (actionMouseExit != null)
				actionMouseExit.AssignObjectToFirstPage(firstPageID);
			if (actionMouseUp != null)
				actionMouseUp.AssignObjectToFirstPage(firstPageID);
			if (actionMouseDown != null)
				actionMouseDown.AssignObjectToFirstPage(firstPageID);
			if (actionFocus != null)
				actionFocus.AssignObjectToFirstPage(firstPageID);
			if (actionBlur != null)
				actionBlur.AssignObjectToFirstPage(firstPageID);

			base.AssignObjectToFirstPage(firstPageID);
		}

		/// <summary>
		/// Numbers each set action through the shared pdfObjectID counter before the base call
		/// numbers this object, in enter, exit, up, down, focus, blur order.
		/// </summary>
		protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
		{
			if (actionMouseEnter != null)
				actionMouseEnter.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			if (actionMouseExit != null)
				actionMouseExit.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			if (actionMouseUp != null)
				actionMouseUp.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			if (actionMouseDown != null)
				actionMouseDown.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			if (actionFocus != null)
				actionFocus.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			if (actionBlur != null)
				actionBlur.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

			base.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
		}

		/// <summary>
		/// This path passes doc to each action and does not set the actions' Document property.
		/// </summary>
		protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// Returns at once if this object was already written in the current save session, so
			// it is not emitted twice.
			if (IsSaved(doc.GetSaveSessionID()))
				return;

			if (actionMouseEnter != null)
				actionMouseEnter.SaveObject(doc, pdfStream);
			if (actionMouseExit != null)
				actionMouseExit.SaveObject(doc, pdfStream);
			if (actionMouseUp != null)
				actionMouseUp.SaveObject(doc, pdfStream);
			if (actionMouseDown != null)
				actionMouseDown.SaveObject(doc, pdfStream);
			if (actionFocus != null)
				actionFocus.SaveObject(doc, pdfStream);
			if (actionBlur != null)
				actionBlur.SaveObject(doc, pdfStream);

			base.SaveObject(doc, pdfStream);

			StringBuilder sb = new StringBuilder();

			// Same dictionary text as the one built in SaveObjectProperties.
			sb.AppendFormat("{0} 0 obj\n<<", objectID);
			if (actionMouseEnter != null)
				sb.AppendFormat("/E {0} 0 R ", actionMouseEnter.GetObjectID());
			if (actionMouseExit != null)
				sb.AppendFormat("/X {0} 0 R ", actionMouseExit.GetObjectID());
			if (actionMouseUp != null)
				sb.AppendFormat("/U {0} 0 R ", actionMouseUp.GetObjectID());
			if (actionMouseDown != null)
				sb.AppendFormat("/D {0} 0 R ", actionMouseDown.GetObjectID());
			if (actionFocus != null)
				sb.AppendFormat("/Fo {0} 0 R ", actionFocus.GetObjectID());
			if (actionBlur != null)
				sb.AppendFormat("/Bl {0} 0 R ", actionBlur.GetObjectID());
			sb.Append(">>\nendobj\n");

			// The stream positions before and after the write give the object's byte length, which
			// is recorded against objectID; a write from position 1000 to 1042 records 42.
			long currPosition = pdfStream.Position;
			WriteObjectToStream(pdfStream, sb);
			long endPosition = pdfStream.Position;
			doc.AddObjectRecord(objectID, endPosition - currPosition);
		}

		#endregion
	}
}
