/*
 * Writes a media clip data dictionary (/S /MCD) together with its embedded file object. The file
 * is numbered and written before the clip, so the clip's /D file specification can refer to it by
 * number. Document must be set before WriteObject, since every string is encoded through its
 * security manager.
 */
using GARSALIX.Components.PDF4NET.PDFFile;
using System;
using System.IO;
using System.Text;

internal class PdfMediaClip : GARSALIX.Components.PDF4NET.PDFObject
{
	protected string clipName = "";
	protected string contentType = "";
	protected GARSALIX.Components.PDF4NET.PDFDocument document = null;
	protected PdfEmbeddedFile fileSpec = null;

	public PdfMediaClip()
	{
		// A fresh clip always carries an embedded file; setting FileSpec to null drops both that
		// object and the /D entry.
		this.fileSpec = new PdfEmbeddedFile();
	}

	public string ClipName
	{
		get
		{
			return this.clipName;
		}
		set
		{
			this.clipName = value;
		}
	}

	public string ContentType
	{
		get
		{
			return this.contentType;
		}
		set
		{
			this.contentType = value;
		}
	}

	public GARSALIX.Components.PDF4NET.PDFDocument Document
	{
		get
		{
			return this.document;
		}
		set
		{
			this.document = value;
		}
	}

	public PdfEmbeddedFile FileSpec
	{
		get
		{
			return this.fileSpec;
		}
		set
		{
			this.fileSpec = value;
		}
	}

	internal override void AssignObjectId(ref int objectID)
	{
		// The embedded file gets its number first, matching WriteObject, which writes it first.
		if (this.fileSpec != null)
		{
			this.fileSpec.AssignObjectId(ref objectID);
		}
		base.AssignObjectId(ref objectID);
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		if (this.fileSpec != null)
		{
			this.fileSpec.Document = this.document;
			this.fileSpec.WriteObject(outputStream, ref objID);
		}
		base.WriteObject(outputStream, ref objID);
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("{0} 0 obj\n<<\n/S /MCD\n", this.objectID);
		if (this.clipName != "")
		{
			// The clip name is written as UTF-16 big-endian with a leading byte order mark, so
			// non-ASCII names survive; the content type below is plain ASCII.
			stringBuilder.AppendFormat("/N {0}\n", PdfStringWriter.Encode(this.document.SecurityManager, (int)this.objectID, 0, System.Text.Encoding.BigEndianUnicode.GetBytes("\ufeff" + this.clipName)));
		}
		if (this.contentType != "")
		{
			stringBuilder.AppendFormat("/CT {0}\n", PdfStringWriter.Encode(this.document.SecurityManager, (int)this.objectID, 0, System.Text.Encoding.ASCII.GetBytes(this.contentType)));
		}
		stringBuilder.AppendFormat("/P <</TF {0} >>\n", PdfStringWriter.Encode(this.document.SecurityManager, (int)this.objectID, 0, System.Text.Encoding.ASCII.GetBytes("TEMPACCESS")));
		if (this.fileSpec != null)
		{
			// The clip name is reused as the file specification's /F string, next to a reference
			// to the embedded file's object number.
			stringBuilder.AppendFormat("/D <</Type /Filespec /F {0} /EF <</F {1} 0 R>> >>\n", PdfStringWriter.Encode(this.document.SecurityManager, (int)this.objectID, 0, System.Text.Encoding.BigEndianUnicode.GetBytes("\ufeff" + this.clipName)), this.fileSpec.ObjectNumber);
		}
		stringBuilder.Append(">>\nendobj\n");
		base.writeStringToStream(outputStream, stringBuilder.ToString());
	}

	internal override void EndWrite(Stream outputStream)
	{
		if (this.fileSpec != null)
		{
			this.fileSpec.EndWrite(outputStream);
		}
		base.EndWrite(outputStream);
	}
}
