/*
 * Serializes an interactive form dictionary into the output stream. It writes each field object
 * and the resource dictionary first, then its own dictionary, which refers to them. String
 * settings use the empty string and integer settings use -1 to mean "not set", and such entries
 * are left out of the output. EndWrite and CountObjects walk the same children in the same order.
 * CountObjects marks the form as counted, so a later walk skips it.
 */
using System.Collections;
using System.IO;

internal class PdfAcroForm : GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
{
	/// <summary>
	/// Every entry is cast to WidgetAnnotation in WriteObject, EndWrite and CountObjects, so any
	/// other type throws InvalidCastException there. Null means no /Fields entry at all, while an
	/// empty list writes "/Fields []".
	/// </summary>
	private ArrayList fields = null;
	/// <summary>
	/// Appended verbatim after /NeedAppearances, so it must already be PDF syntax; the empty string
	/// omits the key.
	/// </summary>
	private string needAppearances = "";
	private int signatureFlags = -1;
	private string calculationOrder = "";
	private ResourceDictionary resources = null;
	private string defaultAppearance = "";
	private int quadding = -1;

	public ArrayList Fields
	{
		get
		{
			return this.fields;
		}
		set
		{
			this.fields = value;
		}
	}

	public string NeedAppearances
	{
		get
		{
			return this.needAppearances;
		}
		set
		{
			this.needAppearances = value;
		}
	}

	public int SignatureFlags
	{
		get
		{
			return this.signatureFlags;
		}
		set
		{
			this.signatureFlags = value;
		}
	}

	public string CalculationOrder
	{
		get
		{
			return this.calculationOrder;
		}
		set
		{
			this.calculationOrder = value;
		}
	}

	public ResourceDictionary Resources
	{
		get
		{
			return this.resources;
		}
		set
		{
			this.resources = value;
		}
	}

	public string DefaultAppearance
	{
		get
		{
			return this.defaultAppearance;
		}
		set
		{
			this.defaultAppearance = value;
		}
	}

	public int Quadding
	{
		get
		{
			return this.quadding;
		}
		set
		{
			this.quadding = value;
		}
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		// A form reached twice while saving to the same stream is written only once; saving to a
		// different stream writes it again.
		if (this.isObjectSaved && this.lastSaveObjectStream == outputStream)
		{
			return;
		}
		if (this.fields != null)
		{
			for (int i = 0; i < this.fields.Count; i++)
			{
				WidgetAnnotation widget = (WidgetAnnotation)this.fields[i];
				widget.WriteObject(outputStream, ref objID);
			}
		}
		if (this.resources != null)
		{
			this.resources.WriteObject(outputStream, ref objID);
		}
		base.WriteObject(outputStream, ref objID);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.AppendFormat("{0} 0 obj\n<<\n", this.objectID);
		if (this.fields != null)
		{
			stringBuilder.Append("/Fields [");
			for (int j = 0; j < this.fields.Count; j++)
			{
				GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject widget2 = (WidgetAnnotation)this.fields[j];
				stringBuilder.AppendFormat("{0} 0 R ", widget2.ObjectReference);
			}
			stringBuilder.Append("]\n");
		}
		if (this.needAppearances != "")
		{
			stringBuilder.AppendFormat("/NeedAppearances {0}\n", this.needAppearances);
		}
		if (this.signatureFlags != -1)
		{
			stringBuilder.AppendFormat("/SigFlags {0}\n", this.signatureFlags);
		}
		if (this.calculationOrder != "")
		{
			stringBuilder.AppendFormat("/CO {0}\n", this.calculationOrder);
		}
		if (this.resources != null)
		{
			stringBuilder.AppendFormat("/DR {0} 0 R\n", ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.resources).ObjectReference);
		}
		if (this.defaultAppearance != "")
		{
			// Only the default appearance goes through PdfStringWriter.Encode, with the document's
			// security manager and this object's number at generation 0. The ASCII conversion
			// turns any non-ASCII character into '?', and document must be set before this line
			// runs.
			string str = PdfStringWriter.Encode(this.document.SecurityManager, this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.defaultAppearance));
			stringBuilder.AppendFormat("/DA {0}\n", str);
		}
		if (this.quadding != -1)
		{
			stringBuilder.AppendFormat("/Q {0}\n", this.quadding);
		}
		stringBuilder.Append(">>\nendobj\n");
		base.writeStringToStream(outputStream, stringBuilder.ToString());
	}

	internal override void EndWrite(Stream outputStream)
	{
		if (this.fields != null)
		{
			for (int i = 0; i < this.fields.Count; i++)
			{
				WidgetAnnotation widget = (WidgetAnnotation)this.fields[i];
				widget.EndWrite(outputStream);
			}
		}
		if (this.resources != null)
		{
			this.resources.EndWrite(outputStream);
		}
		base.EndWrite(outputStream);
	}

	/// <summary>
	/// Each field that has not been counted yet adds 1 for itself plus its child count; a field
	/// already counted elsewhere adds nothing.
	/// </summary>
	internal override int CountObjects()
	{
		int num = 0;
		if (this.fields != null)
		{
			for (int i = 0; i < this.fields.Count; i++)
			{
				WidgetAnnotation widget = (WidgetAnnotation)this.fields[i];
				if (!((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)widget).IsObjectCounted)
				{
					// Example: two uncounted widgets with no children of their own, plus an
					// uncounted resource dictionary holding one object, give 1+0 + 1+0 + 1+1 = 4.
					num++;
					num += widget.CountObjects();
				}
			}
		}
		if (this.resources != null && !((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)this.resources).IsObjectCounted)
		{
			num++;
			num += this.resources.CountObjects();
		}
		this.isObjectCounted = true;
		return num;
	}
}
