/*
 * Writes a PDF action dictionary and the objects it points to: follow-up actions, a sound and an
 * annotation. WriteObject first hands its own document to each of those children and writes them.
 * It then builds "/Type /Action" plus only the keys whose values differ from their "unset"
 * markers: the empty string, -1 for volume and null for references. Four text values are encoded
 * as PDF strings through the security manager, and the rest are appended as they are. EndWrite and
 * CountObjects visit the same children in the same order.
 */
using System;
using System.IO;

internal class PdfAction : GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
{
	/// <summary>
	/// Appended verbatim after /S, so it must already be written as a PDF name; empty leaves /S
	/// out.
	/// </summary>
	private string actionType = "";
	/// <summary>
	/// Each entry must be a PdfAction; the entries are written as separate objects and listed by
	/// reference under /Next in list order.
	/// </summary>
	private System.Collections.ArrayList nextActions = null;
	private string destination = "";
	private string filePath = "";
	private string newWindow = "";
	private string uri = "";
	private string isMap = "";
	private PdfSound sound = null;
	/// <summary>
	/// -1 is the "not set" marker; any other value, including 0, is written as /Volume.
	/// </summary>
	private float volume = -1f;
	private string synchronous = "";
	private string repeat = "";
	private string mix = "";
	private PdfAnnotation annotation = null;
	private string target = "";
	private string operation = "";
	private string highlightMode = "";
	private string namedAction = "";

	public string ActionType
	{
		get
		{
			return this.actionType;
		}
		set
		{
			this.actionType = value;
		}
	}

	public System.Collections.ArrayList NextActions
	{
		get
		{
			return this.nextActions;
		}
		set
		{
			this.nextActions = value;
		}
	}

	public string Destination
	{
		get
		{
			return this.destination;
		}
		set
		{
			this.destination = value;
		}
	}

	public string FilePath
	{
		get
		{
			return this.filePath;
		}
		set
		{
			this.filePath = value;
		}
	}

	public string NewWindow
	{
		get
		{
			return this.newWindow;
		}
		set
		{
			this.newWindow = value;
		}
	}

	public string Uri
	{
		get
		{
			return this.uri;
		}
		set
		{
			this.uri = value;
		}
	}

	public string IsMap
	{
		get
		{
			return this.isMap;
		}
		set
		{
			this.isMap = value;
		}
	}

	public PdfSound Sound
	{
		get
		{
			return this.sound;
		}
		set
		{
			this.sound = value;
		}
	}

	public float Volume
	{
		get
		{
			return this.volume;
		}
		set
		{
			this.volume = value;
		}
	}

	public string Synchronous
	{
		get
		{
			return this.synchronous;
		}
		set
		{
			this.synchronous = value;
		}
	}

	public string Repeat
	{
		get
		{
			return this.repeat;
		}
		set
		{
			this.repeat = value;
		}
	}

	public string Mix
	{
		get
		{
			return this.mix;
		}
		set
		{
			this.mix = value;
		}
	}

	public PdfAnnotation Annotation
	{
		get
		{
			return this.annotation;
		}
		set
		{
			this.annotation = value;
		}
	}

	public string Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
		}
	}

	public string Operation
	{
		get
		{
			return this.operation;
		}
		set
		{
			this.operation = value;
		}
	}

	public string HighlightMode
	{
		get
		{
			return this.highlightMode;
		}
		set
		{
			this.highlightMode = value;
		}
	}

	public string NamedAction
	{
		get
		{
			return this.namedAction;
		}
		set
		{
			this.namedAction = value;
		}
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		// An action shared by several parents is emitted once per stream; later calls for the same
		// stream return here.
		if (this.isObjectSaved && this.lastSaveObjectStream == outputStream)
		{
			return;
		}
		if (this.nextActions != null)
		{
			for (int i = 0; i < this.nextActions.Count; i++)
			{
				PdfAction action = (PdfAction)this.nextActions[i];
				// Children encode their strings with document.SecurityManager, so the document is
				// copied down before each write. A child with no document of its own would
				// otherwise fail when it encodes a string.
				action.Document = this.document;
				action.WriteObject(outputStream, ref objID);
			}
		}
		if (this.sound != null)
		{
			this.sound.Document = this.document;
			this.sound.WriteObject(outputStream, ref objID);
		}
		if (this.annotation != null)
		{
			this.annotation.Document = this.document;
			this.annotation.WriteObject(outputStream, ref objID);
		}
		base.WriteObject(outputStream, ref objID);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Reused for each encoded string below; it only carries the latest encoded value into the
		// AppendFormat that follows it.
		string value = "";
		stringBuilder.AppendFormat("{0} 0 obj\n<<\n/Type /Action\n", this.objectID);
		if (this.actionType != "")
		{
			stringBuilder.AppendFormat("/S {0}\n", this.actionType);
		}
		if (this.nextActions != null)
		{
			stringBuilder.Append("/Next [");
			for (int j = 0; j < this.nextActions.Count; j++)
			{
				GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject action2 = (PdfAction)this.nextActions[j];
				stringBuilder.AppendFormat("{0} 0 R ", action2.ObjectReference);
			}
			stringBuilder.Append("]\n");
		}
		if (this.destination != "")
		{
			// Destination, FilePath, URI and Target go through PdfStringWriter.Encode with this
			// object's number and generation 0. The ASCII conversion replaces any non-ASCII
			// character with '?'.
			value = PdfStringWriter.Encode(this.document.SecurityManager, this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.destination));
			stringBuilder.AppendFormat("/D {0}\n", value);
		}
		if (this.filePath != "")
		{
			value = PdfStringWriter.Encode(this.document.SecurityManager, this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.filePath));
			stringBuilder.AppendFormat("/F {0}\n", value);
		}
		// NewWindow, IsMap, Synchronous, Repeat, Mix, Operation, HighlightMode and NamedAction are
		// appended unencoded, so each must already be valid PDF syntax.
		if (this.newWindow != "")
		{
			stringBuilder.AppendFormat("/NewWindow {0}\n", this.newWindow);
		}
		if (this.uri != "")
		{
			value = PdfStringWriter.Encode(this.document.SecurityManager, this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.uri));
			stringBuilder.AppendFormat("/URI {0}\n", value);
		}
		if (this.isMap != "")
		{
			stringBuilder.AppendFormat("/IsMap {0}\n", this.isMap);
		}
		if (this.sound != null)
		{
			// The sound and annotation referenced here were written at the top of this method,
			// before this dictionary.
			stringBuilder.AppendFormat("/Sound {0} 0 R\n", ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.sound).ObjectReference);
		}
		if (this.volume != -1f)
		{
			stringBuilder.AppendFormat("/Volume {0}\n", this.volume);
		}
		if (this.synchronous != "")
		{
			stringBuilder.AppendFormat("/Synchronous {0}\n", this.synchronous);
		}
		if (this.repeat != "")
		{
			stringBuilder.AppendFormat("/Repeat {0}\n", this.repeat);
		}
		if (this.mix != "")
		{
			stringBuilder.AppendFormat("/Mix {0}\n", this.mix);
		}
		if (this.target != "")
		{
			value = PdfStringWriter.Encode(this.document.SecurityManager, this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.target));
			stringBuilder.AppendFormat("/T {0}\n", value);
		}
		if (this.annotation != null)
		{
			stringBuilder.AppendFormat("/Annot {0} 0 R\n", ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.annotation).ObjectReference);
		}
		if (this.operation != "")
		{
			stringBuilder.AppendFormat("/Operation {0}\n", this.operation);
		}
		if (this.highlightMode != "")
		{
			stringBuilder.AppendFormat("/H {0}\n", this.highlightMode);
		}
		if (this.namedAction != "")
		{
			stringBuilder.AppendFormat("/N {0}\n", this.namedAction);
		}
		stringBuilder.Append(">>\nendobj\n");
		base.writeStringToStream(outputStream, stringBuilder.ToString());
	}

	internal override void EndWrite(Stream outputStream)
	{
		// Finishes the children in the same order WriteObject wrote them, then this action itself.
		if (this.nextActions != null)
		{
			for (int i = 0; i < this.nextActions.Count; i++)
			{
				PdfAction action = (PdfAction)this.nextActions[i];
				action.EndWrite(outputStream);
			}
		}
		if (this.sound != null)
		{
			this.sound.EndWrite(outputStream);
		}
		if (this.annotation != null)
		{
			this.annotation.EndWrite(outputStream);
		}
		base.EndWrite(outputStream);
	}

	internal override int CountObjects()
	{
		int num = 0;
		if (this.nextActions != null)
		{
			for (int i = 0; i < this.nextActions.Count; i++)
			{
				PdfAction action = (PdfAction)this.nextActions[i];
				if (!((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)action).IsObjectCounted)
				{
					num++;
					// Example: in a chain A to B to C, where each action lists the next, C returns
					// 0 and B returns 1+0 = 1. A returns 1+1 = 2, and the caller adds 1 for A
					// itself to reach 3.
					num += action.CountObjects();
				}
			}
		}
		if (this.sound != null && !((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.sound).IsObjectCounted)
		{
			num++;
			num += this.sound.CountObjects();
		}
		if (this.annotation != null && !((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.annotation).IsObjectCounted)
		{
			num++;
			num += this.annotation.CountObjects();
		}
		// Set whatever the count, so any other parent that checks IsObjectCounted afterwards skips
		// this action and its children.
		this.isObjectCounted = true;
		return num;
	}
}
