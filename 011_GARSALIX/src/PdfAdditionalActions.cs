/*
 * Writes an additional-actions dictionary that maps up to six trigger slots to separate action
 * objects under the keys /E, /X, /D, /U, /Fo and /Bl. Each set slot gets this object's document
 * and is written before the dictionary that refers to it; empty slots are left out. EndWrite and
 * CountObjects visit the slots in the same fixed order. The same action may sit in more than one
 * slot.
 */
using GARSALIX.Components.PDF4NET.PDFFile;
using System.IO;

internal class PdfAdditionalActions : GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
{
	/// <summary>
	/// Null means the slot is absent; a non-null action is written as its own object and referenced
	/// by number, never inlined into this dictionary.
	/// </summary>
	private PdfAction enterAction = null;
	private PdfAction exitAction = null;
	private PdfAction downAction = null;
	private PdfAction upAction = null;
	private PdfAction focusAction = null;
	private PdfAction blurAction = null;

	public PdfAction EnterAction
	{
		get
		{
			return this.enterAction;
		}
		set
		{
			this.enterAction = value;
		}
	}

	public PdfAction ExitAction
	{
		get
		{
			return this.exitAction;
		}
		set
		{
			this.exitAction = value;
		}
	}

	public PdfAction DownAction
	{
		get
		{
			return this.downAction;
		}
		set
		{
			this.downAction = value;
		}
	}

	public PdfAction UpAction
	{
		get
		{
			return this.upAction;
		}
		set
		{
			this.upAction = value;
		}
	}

	public PdfAction FocusAction
	{
		get
		{
			return this.focusAction;
		}
		set
		{
			this.focusAction = value;
		}
	}

	public PdfAction BlurAction
	{
		get
		{
			return this.blurAction;
		}
		set
		{
			this.blurAction = value;
		}
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		// Returns early when this dictionary was already written to the same stream, so a shared
		// dictionary is emitted once per stream.
		if (this.isObjectSaved && this.lastSaveObjectStream == outputStream)
		{
			return;
		}
		if (this.enterAction != null)
		{
			// Setting Document before the write matters because PdfAction.WriteObject encodes its
			// strings through document.SecurityManager.
			this.enterAction.Document = this.document;
			this.enterAction.WriteObject(outputStream, ref objID);
		}
		if (this.exitAction != null)
		{
			this.exitAction.Document = this.document;
			this.exitAction.WriteObject(outputStream, ref objID);
		}
		if (this.downAction != null)
		{
			this.downAction.Document = this.document;
			this.downAction.WriteObject(outputStream, ref objID);
		}
		if (this.upAction != null)
		{
			this.upAction.Document = this.document;
			this.upAction.WriteObject(outputStream, ref objID);
		}
		if (this.focusAction != null)
		{
			this.focusAction.Document = this.document;
			this.focusAction.WriteObject(outputStream, ref objID);
		}
		if (this.blurAction != null)
		{
			this.blurAction.Document = this.document;
			this.blurAction.WriteObject(outputStream, ref objID);
		}
		base.WriteObject(outputStream, ref objID);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Each reference below points at an action written above; each slot always maps to the
		// same fixed key.
		stringBuilder.AppendFormat("{0} 0 obj\n<<\n", this.objectID);
		if (this.enterAction != null)
		{
			stringBuilder.AppendFormat("/E {0} 0 R\n", ((PDFImportedObject)this.enterAction).ObjectReference);
		}
		if (this.exitAction != null)
		{
			stringBuilder.AppendFormat("/X {0} 0 R\n", ((PDFImportedObject)this.exitAction).ObjectReference);
		}
		if (this.downAction != null)
		{
			stringBuilder.AppendFormat("/D {0} 0 R\n", ((PDFImportedObject)this.downAction).ObjectReference);
		}
		if (this.upAction != null)
		{
			stringBuilder.AppendFormat("/U {0} 0 R\n", ((PDFImportedObject)this.upAction).ObjectReference);
		}
		if (this.focusAction != null)
		{
			stringBuilder.AppendFormat("/Fo {0} 0 R\n", ((PDFImportedObject)this.focusAction).ObjectReference);
		}
		if (this.blurAction != null)
		{
			stringBuilder.AppendFormat("/Bl {0} 0 R\n", ((PDFImportedObject)this.blurAction).ObjectReference);
		}
		stringBuilder.Append(">>\nendobj\n");
		base.writeStringToStream(outputStream, stringBuilder.ToString());
	}

	internal override void EndWrite(Stream outputStream)
	{
		// Finishes the slots in the order they were written, then the dictionary itself.
		if (this.enterAction != null)
		{
			this.enterAction.EndWrite(outputStream);
		}
		if (this.exitAction != null)
		{
			this.exitAction.EndWrite(outputStream);
		}
		if (this.downAction != null)
		{
			this.downAction.EndWrite(outputStream);
		}
		if (this.upAction != null)
		{
			this.upAction.EndWrite(outputStream);
		}
		if (this.focusAction != null)
		{
			this.focusAction.EndWrite(outputStream);
		}
		if (this.blurAction != null)
		{
			this.blurAction.EndWrite(outputStream);
		}
		base.EndWrite(outputStream);
	}

	internal override int CountObjects()
	{
		int num = 0;
		// Example: Enter and Exit holding the same action with no children give 1. The first check
		// counts it, and that action's CountObjects then sets its own counted flag, so the second
		// check is skipped once IsObjectCounted reports that flag.
		if (this.enterAction != null && !((PDFImportedObject)this.enterAction).IsObjectCounted)
		{
			num++;
			num += this.enterAction.CountObjects();
		}
		if (this.exitAction != null && !((PDFImportedObject)this.exitAction).IsObjectCounted)
		{
			num++;
			num += this.exitAction.CountObjects();
		}
		if (this.downAction != null && !((PDFImportedObject)this.downAction).IsObjectCounted)
		{
			num++;
			num += this.downAction.CountObjects();
		}
		if (this.upAction != null && !((PDFImportedObject)this.upAction).IsObjectCounted)
		{
			num++;
			num += this.upAction.CountObjects();
		}
		if (this.focusAction != null && !((PDFImportedObject)this.focusAction).IsObjectCounted)
		{
			num++;
			num += this.focusAction.CountObjects();
		}
		if (this.blurAction != null && !((PDFImportedObject)this.blurAction).IsObjectCounted)
		{
			num++;
			num += this.blurAction.CountObjects();
		}
		// Marks the dictionary itself, so parents that test IsObjectCounted skip it afterwards.
		this.isObjectCounted = true;
		return num;
	}
}
