/*
 * Places a form XObject on a page. PdfXObjectBlock holds a position, size and rotation and writes
 * the content-stream operators that draw the form, while PdfFormXObject writes the form object
 * itself. The drawing operators name the form as /XObject followed by its object number, the same
 * name the form writes in its own /Name entry. Blocks built from another block share that block's
 * form object instead of owning a new one.
 */
using System;
using System.IO;

internal sealed class PdfXObjectBlock : GARSALIX.Components.PDF4NET.Graphics.Shapes.PDFRectangularObject
{
	private PdfFormXObject formXObject;

	/// <summary>
	/// Rotation in degrees; WriteObject converts it to radians for its sine and cosine.
	/// </summary>
	private float orientation;

	public PdfXObjectBlock()
	{
		this.orientation = 0f;
		this.formXObject = new PdfFormXObject(null);
	}

	public PdfXObjectBlock(float left, float top, float width, float height, float orientation) : base(null, null, left, top, width, height)
	{
		this.orientation = orientation;
		this.formXObject = new PdfFormXObject(null);
	}

	public PdfXObjectBlock(System.Drawing.RectangleF rect, float orientation) : base(null, null, rect.Left, rect.Top, rect.Width, rect.Height)
	{
		this.orientation = orientation;
		this.formXObject = new PdfFormXObject(null);
	}

	public PdfXObjectBlock(PdfXObjectBlock block)
	{
		if (block == null)
		{
			throw new System.ArgumentNullException("block", "\"block\" parameter can not be null.");
		}
		this.orientation = 0f;
		// The form object is shared by reference, so ContentWidth or ContentHeight set through
		// either block changes both.
		this.formXObject = block.FormXObject;
	}

	public PdfXObjectBlock(PdfXObjectBlock block, float left, float top, float width, float height, float orientation) : base(null, null, left, top, width, height)
	{
		if (block == null)
		{
			throw new System.ArgumentNullException("block", "\"block\" parameter can not be null.");
		}
		this.orientation = orientation;
		this.formXObject = block.FormXObject;
	}

	public PdfXObjectBlock(PdfXObjectBlock block, System.Drawing.RectangleF rect, float orientation) : base(null, null, rect.Left, rect.Top, rect.Width, rect.Height)
	{
		if (block == null)
		{
			throw new System.ArgumentNullException("block", "\"block\" parameter can not be null.");
		}
		this.orientation = orientation;
		this.formXObject = block.FormXObject;
	}

	internal PdfFormXObject FormXObject
	{
		get
		{
			return this.formXObject;
		}
		set
		{
			this.formXObject = value;
		}
	}

	/// <summary>
	/// Within this class, Brush always reads null and drops assignments; Pen below behaves the same
	/// way.
	/// </summary>
	private new GARSALIX.Components.PDF4NET.Graphics.PDFBrush Brush
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	public float ContentWidth
	{
		get
		{
			return this.formXObject.Width;
		}
		set
		{
			this.formXObject.Width = value;
		}
	}

	public float ContentHeight
	{
		get
		{
			return this.formXObject.Height;
		}
		set
		{
			this.formXObject.Height = value;
		}
	}

	private new GARSALIX.Components.PDF4NET.Graphics.PDFPen Pen
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	public float Orientation
	{
		get
		{
			return this.orientation;
		}
		set
		{
			this.orientation = value;
		}
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		// Negative sizes are made positive and stored back on the block before the matrix is
		// built.
		base.Width = System.Math.Abs(base.Width);
		base.Height = System.Math.Abs(base.Height);
		float num = (float)System.Math.Sin((double)this.Orientation * 3.1415926535897931 / 180.0);
		float num2 = (float)System.Math.Cos((double)this.Orientation * 3.1415926535897931 / 180.0);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(64);
		// Saves the graphics state, applies rotation [cos sin -sin cos] with a translation, then
		// scales the form's unit space to the block size, draws the form and restores the state.
		// Example: with both scales 1, conversions that return their input, Left 10, Top 100,
		// Width 50, Height 20 and Orientation 0, the translation is (10, 80) and the scale is 50
		// by 20.
		stringBuilder.AppendFormat("q\n{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} {4:0.0000} {5:0.00000} cm\n{6:0.0000} 0 0 {7:0.0000} 0 0 cm\n/XObject{8} Do\nQ\n", new object[]
		{
			num2,
			num,
			-num,
			num2,
			base.ownerCanvas.ScaleX * (base.ownerCanvas.UnitConverter.ToPDFUnitX(base.Left) + base.ownerCanvas.ScaleX * base.ownerCanvas.UnitConverter.ToPDFUnitY(base.Height) * num),
			base.ownerCanvas.ScaleY * (base.ownerCanvas.UnitConverter.ToPDFUnitY(base.Top) - base.ownerCanvas.ScaleY * base.ownerCanvas.UnitConverter.ToPDFUnitY(base.Height) * num2),
			base.ownerCanvas.UnitConverter.ToPDFUnitX(base.Width),
			base.ownerCanvas.UnitConverter.ToPDFUnitY(base.Height),
			this.formXObject.ObjectNumber
		});
		base.writeStringToStream(outputStream, stringBuilder.ToString());
	}
}

internal class PdfFormXObject : GARSALIX.Components.PDF4NET.PDFObject
{
	private GARSALIX.Components.PDF4NET.PDFFile.PDFImportedContent importedContent;

	private float width;

	private float height;

	public PdfFormXObject(GARSALIX.Components.PDF4NET.PDFFile.PDFImportedContent importedContent)
	{
		this.objectID = -1L;
		this.width = 0f;
		this.height = 0f;
		this.importedContent = importedContent;
		// With no imported content, the size starts at 0 by 0 until ContentWidth or ContentHeight
		// sets it.
		if (importedContent != null)
		{
			this.width = importedContent.Width;
			this.height = importedContent.Height;
		}
	}

	internal GARSALIX.Components.PDF4NET.PDFFile.PDFImportedContent ImportedContent
	{
		get
		{
			return this.importedContent;
		}
		set
		{
			this.importedContent = value;
			// Assigning content overwrites any size set earlier; assigning null keeps the previous
			// size.
			if (this.importedContent != null)
			{
				this.width = this.importedContent.Width;
				this.height = this.importedContent.Height;
			}
		}
	}

	internal float Width
	{
		get
		{
			return this.width;
		}
		set
		{
			this.width = value;
		}
	}

	internal float Height
	{
		get
		{
			return this.height;
		}
		set
		{
			this.height = value;
		}
	}

	internal override void WriteObject(Stream outputStream, ref int objID)
	{
		base.WriteObject(outputStream, ref objID);
		// Forms backed by imported content leave all their output to WriteImportedContent.
		if (this.importedContent != null)
		{
			this.WriteImportedContent(outputStream, ref objID);
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(64);
		stringBuilder.AppendFormat("{0} 0 obj\n<</Type /XObject\n/Subtype /Form\n/Name /XObject{0}\n/FormType 1\n/BBox [0 0 {1:0.000} {2:0.000}]\n/Length {3}\n>>\nstream\n", new object[]
		{
			this.ObjectNumber,
			this.width,
			this.height,
			0
		});
		base.writeStringToStream(outputStream, stringBuilder.ToString());
		base.writeStringToStream(outputStream, "\nendstream\nendobj\n");
	}

	private void WriteImportedContent(Stream outputStream, ref int objID)
	{
	}
}
