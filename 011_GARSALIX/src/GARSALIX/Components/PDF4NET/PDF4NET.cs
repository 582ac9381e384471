/*
 * Base classes that give PDF objects a number, a record of which save session wrote them, and
 * helpers for writing their text. PDFBaseObject drives the session-based path: AssignObjectID
 * hands out numbers from a shared counter at most once per session, SaveObject stamps the session
 * so IsSaved can skip repeats, and CheckSaveFlag filters by shared status. PDFObject adds the
 * counter-based path: SavePDFObject takes the next number and records the stream offset, and a
 * later call writes that offset as a cross-reference entry. It also tracks counting sessions and
 * provides hex and XML encoders.
 */
using System;
using System.Text;
using System.IO;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Base class for all PDF objects.
	/// </summary>
	public abstract class PDFBaseObject
	{
		protected long objectID;
		protected int saveSessionID;
		/// <summary>
		/// Last session in which a number was handed out; this keeps AssignObjectID from numbering
		/// the object twice in one session.
		/// </summary>
		protected int assignSessionID;
		protected int firstPageID;
		protected bool isShared;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFBaseObject"/> class.
		/// </summary>
		public PDFBaseObject()
		{
			isShared = false;
		}

		internal long ObjectID { get { return objectID; } set { objectID = value; } }

		internal bool IsShared { get { return isShared; } set { isShared = value; } }

		protected internal virtual void AssignObjectToFirstPage(int firstPageID)
		{
			this.firstPageID = firstPageID;
		}

		protected bool IsFirstPageObject(int documentID)
		{
			return (firstPageID == documentID);
		}

		protected bool IsSaved(int saveSessionID)
		{
			return (this.saveSessionID == saveSessionID);
		}

		protected internal virtual void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
		{
			// Mode 0 numbers any object, mode 1 only objects whose firstPageID equals the given
			// value, and mode 2 only the others. For example, with the counter at 10 the object
			// gets 10 and the counter moves to 11; a second call in that session changes nothing.
			if ((assignMode == 0 || (assignMode == 1 && IsFirstPageObject(saveSessionID)) 
				|| (assignMode == 2 && !IsFirstPageObject(saveSessionID))) && (assignSessionID != saveSessionID))
			{
				objectID = pdfObjectID;
				pdfObjectID++;
				assignSessionID = saveSessionID;
			}
		}

		internal bool CheckSaveFlag(ObjectSaveScope objectSaveScope)
		{
			bool ret = false;

			// AllObjects passes everything, SharedObjects only objects with IsShared set, and
			// NonSharedObjects only the rest; any other scope returns false.
			if (objectSaveScope == ObjectSaveScope.AllObjects || 
				(objectSaveScope == ObjectSaveScope.SharedObjects && IsShared) ||
				(objectSaveScope == ObjectSaveScope.NonSharedObjects && !IsShared))
			{
				ret = true;
			}

			return ret;
		}

		protected internal virtual void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// Recording the session here makes IsSaved true for the rest of this save.
			saveSessionID = doc.SaveSessionID;
		}

		protected void WriteObjectToStream(Stream pdfStream, StringBuilder objectData)
		{
			WriteObjectToStream(pdfStream, objectData.ToString());
		}

		protected void WriteObjectToStream(Stream pdfStream, string objectData)
		{
			// ASCII encoding turns any character above 127 into '?'.
			byte[] buffer = Encoding.ASCII.GetBytes(objectData);
			pdfStream.Write(buffer, 0, buffer.Length);
		}
	}

	/// <summary>
	/// Abstract class for all PDF objects.
	/// </summary>
	public abstract class PDFObject : PDFBaseObject
	{
		/// <summary>
		/// Byte position where this object's text begins, later written as its cross-reference
		/// offset.
		/// </summary>
		protected long inStreamOffset;

		protected bool isObjectSaved = false;
		//It stores last save objects stream.
		protected Stream lastSaveObjectStream = null;
		//It stores last save XRef object.
		protected Stream lastSaveXrefStream = null;

		protected bool isXrefSaved = false;

		protected bool isObjectCounted = false;
		/// <summary>
		/// Starts as a fresh GUID, so the first CountObject call with any other GUID marks the
		/// object as counted.
		/// </summary>
		protected Guid lastCountingSessionID = Guid.NewGuid();

		/// <summary>
		/// It initializes new instance.
		/// </summary>
		public PDFObject()
		{
			inStreamOffset = 0;
		}

		internal bool IsObjectSaved { get { return isObjectSaved; } set { isObjectSaved = value; } }

		internal Stream LastSaveObjectStream { get { return lastSaveObjectStream; } set { lastSaveObjectStream = value; } }

		internal Stream LastSaveXrefStream { get { return lastSaveXrefStream; } set { lastSaveXrefStream = value; } }

		internal bool IsXrefSaved { get { return isXrefSaved; } set { isXrefSaved = value; } }

		internal long InStreamOffset { get { return inStreamOffset; } set { inStreamOffset = value; } }

		internal static string CreateSecurityKey()
		{
			// Returns 32 upper-case hex digits with no hyphens.
			return Guid.NewGuid().ToString("N").ToUpper();
		}

		internal bool IsCounted(Guid guid)
		{
			// An object already saved counts as counted whatever GUID is given.
			return (guid == lastCountingSessionID || isObjectSaved);
		}

		internal Guid LastCountingSessionID { set { lastCountingSessionID = value; } }

		internal virtual int CountObject(Guid guid)
		{
			// isObjectCounted is true only when the GUID differs from the previous call's; the
			// method itself always contributes 0.
			isObjectCounted = (guid != lastCountingSessionID);
			lastCountingSessionID = guid;
			return 0;
		}

		internal virtual void AssignObjectID(ref int i)
		{
			objectID = i;
			i++;
		}

		internal virtual void SavePDFObject(Stream stm, ref int i)
		{
			// Takes the next number from the caller's counter and records the position before
			// anything is written, so the offset points at the start of "N 0 obj".
			base.ObjectID = i++;
			InStreamOffset = stm.Position;
		}

		internal virtual void SavePDFObject(Stream outputStream)
		{
			// Writes a fixed-width entry: offset 1234 gives "0000001234 00000 n " plus LF, 20
			// bytes in all.
			string objectData = string.Format("{0:0000000000} 00000 n \n", InStreamOffset);
			writeStringToStream(outputStream, objectData);
		}

		protected internal virtual void SavePDFObject(PDFDocument document, Stream outputStream, ref int objID)
		{
			objectID = objID;
			objID++;
			InStreamOffset = outputStream.Position;
		}

		protected internal virtual void SaveXRef(Stream outputStream)
		{
			string objectData = string.Format("{0:0000000000} 00000 n \n", InStreamOffset);
			writeStringToStream(outputStream, objectData);
		}

		protected void writeStringToStream(Stream outputStream, string stringData)
		{
			// Unlike WriteObjectToStream, this writes UTF-8, so non-ASCII characters take several
			// bytes instead of becoming '?'.
			byte[] buffer = Encoding.UTF8.GetBytes(stringData);
			outputStream.Write(buffer, 0, buffer.Length);
		}

		protected string encodeString(string str)
		{
			return encodeStringUnicode(str, false);
		}

		protected string encodeStringUnicode(string str, bool unicode)
		{
			return encodeStringUnicode(str, unicode, true);
		}

		protected string encodeStringUnicode(string str, bool unicode, bool lineBreak)
		{
			StringBuilder temp = new StringBuilder("");
			if (unicode)
			{
				// Encoding.Unicode is little-endian, so each byte pair is swapped to print
				// big-endian hex: 'A' (bytes 41 00) becomes "0041".
				byte[] data = Encoding.Unicode.GetBytes(str);
				for (int i = 0; i < data.Length; i += 2)
				{
					temp.AppendFormat("{0:X2}{1:X2}", data[i + 1], data[i]);
					// A newline follows the pair at i = 64 and every 64 bytes after that, i.e.
					// after the 33rd character and then every 32.
					if (lineBreak && (i % 64 == 0) && (i != 0))
					{
						temp.Append("\n");
					}
				}
			}
			else
			{
				// Single-byte code page: each character becomes two hex digits, with a newline
				// after byte 64 and every 64th byte after that.
				byte[] data = Encoding.GetEncoding("windows-1252").GetBytes(str);
				for (int i = 0; i < data.Length; i++)
				{
					temp.AppendFormat("{0:X2}", data[i]);
					if (lineBreak && (i % 64 == 0) && (i != 0))
					{
						temp.Append("\n");
					}
				}
			}
			return temp.ToString();
		}

		protected string encodeByteArrayAsHex(byte[] data)
		{
			StringBuilder temp = new StringBuilder("");
			for (int i = 0; i < data.Length; i++)
			{
				temp.AppendFormat("{0:X2}", data[i]);
				// A newline comes after byte 32 and every 32nd byte after that, so the first line
				// holds 33 bytes (66 hex digits).
				if (i % 32 == 0 && i != 0)
				{
					temp.Append("\n");
				}
			}
			return temp.ToString();
		}

		protected string xmlEncodeString(string str)
		{
			// Ampersand is replaced first so entities added by later replacements are not escaped
			// again: "<" becomes "&lt;", not "&amp;lt;".
			string temp = str.Replace("&", "&amp;");
			temp = temp.Replace("'", "&apos;");
			temp = temp.Replace("\"", "&quot;");
			temp = temp.Replace("<", "&lt;");
			temp = temp.Replace(">", "&gt;");
			return temp;
		}
	}
}
