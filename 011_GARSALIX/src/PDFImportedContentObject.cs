/*
 * Places previously imported page content on a page by writing raw content-stream operators around
 * the imported bytes, rotated, clipped and scaled to this object's box. Each variant first closes
 * the current graphics state with Q and opens a fresh one. It then applies translation, rotation,
 * clip offset, clip rectangle and scale in that order. Afterwards it opens a state that moves the
 * origin up by the page height and resets both colour spaces to DeviceRGB. WriteObject writes the
 * imported bytes itself. WriteContentStart and WriteContentEnd split the same work so other output
 * can sit between them, and they are meant to be called as a pair in that order.
 */
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.PDFFile;
using System;
using System.IO;
using System.Text;

internal sealed class PDFImportedContentObject : PDFRectangularObject
{
    private PDFImportedContent importedContent;
    private float rotation;

    public PDFImportedContentObject(PDFImportedContent importedContent)
    {
        this.rotation = 0f;
        this.importedContent = importedContent;
    }

    internal PDFImportedContent ImportedContent
    {
        get
        {
            return this.importedContent;
        }
        set
        {
            this.importedContent = value;
        }
    }

    /// <summary>
    /// Always returns null and ignores assignments.
    /// </summary>
    private PDFBrush Brush
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    /// <summary>
    /// In degrees; both writers convert it to radians.
    /// </summary>
    public float Rotation
    {
        get
        {
            return this.rotation;
        }
        set
        {
            this.rotation = value;
        }
    }

    internal override void WriteObject(Stream outputStream, ref int objID)
    {
        // Negative sizes are made positive and stored back on the object before any offsets are
        // computed.
        base.Width = Math.Abs(base.Width);
        base.Height = Math.Abs(base.Height);
        float sin = (float) Math.Sin((this.Rotation * 3.1415926535897931) / 180.0);
        float cos = (float) Math.Cos((this.Rotation * 3.1415926535897931) / 180.0);
        StringBuilder builder = new StringBuilder(0x40);
        // The anchor is the box's lower-left corner in PDF units, shifted by the rotation. At 0
        // degrees sin is 0 and cos is 1, so x is Left and y is the page height minus Height minus
        // Top. At 90 degrees x moves right by Height, and y is the page height minus Top.
        float x = base.ownerCanvas.GetPage().ToPDFUnitX(base.Left) + (base.Height * sin);
        float y = (base.ownerCanvas.GetPage().ToPDFUnitY(base.ownerCanvas.GetPage().Height) - (base.Height * cos)) - base.ownerCanvas.GetPage().ToPDFUnitY(base.Top);
        builder.AppendFormat("Q\nq\n1 0 0 1 {0:0.0000} {1:0.0000} cm\n", x, y);
        object[] args = new object[] { cos, sin, -sin, cos };
        builder.AppendFormat("{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} 0 0 cm\n", args);
        // The scale factors are box size over clip size: a 200-wide box over a 100-wide clip gives
        // 2, so ClipLeft 30 shifts the content left by 60. The vertical offset uses Height minus
        // ClipHeight minus ClipTop, because clip values are measured from the top while PDF y
        // grows upward; height 800, clip height 300 and clip top 100 give 400.
        builder.AppendFormat("1 0 0 1 -{0:0.0000} -{1:0.0000} cm\n", (float) ((base.Width / this.importedContent.ClipWidth) * this.importedContent.ClipLeft), (float) ((base.Height / this.importedContent.ClipHeight) * ((this.importedContent.Height - this.importedContent.ClipHeight) - this.importedContent.ClipTop)));
        args = new object[] { (base.Width / this.importedContent.ClipWidth) * this.importedContent.ClipLeft, (base.Height / this.importedContent.ClipHeight) * ((this.importedContent.Height - this.importedContent.ClipHeight) - this.importedContent.ClipTop), base.Width, base.Height };
        // The clip rectangle starts at the same offset the shift removed, so it covers exactly the
        // box, and W n clips without painting.
        builder.AppendFormat("{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} re\nh W n\n", args);
        builder.AppendFormat("{0:0.0000} 0 0 {1:0.0000} 0 0 cm\n", base.Width / this.importedContent.ClipWidth, base.Height / this.importedContent.ClipHeight);
        base.writeStringToStream(outputStream, builder.ToString());
        outputStream.Write(this.importedContent.GetContentBytes(), 0, this.importedContent.GetContentBytes().Length);
        StringBuilder builder2 = new StringBuilder();
        builder2.AppendFormat("\nQ\nq\n1 0 0 1 0 {0:0.000} cm\n/DeviceRGB CS\n/DeviceRGB cs\n", base.ownerCanvas.GetPage().Height);
        base.writeStringToStream(outputStream, builder2.ToString());
    }

    internal void WriteContentStart(Stream outputStream, ref int objID)
    {
        base.Width = Math.Abs(base.Width);
        base.Height = Math.Abs(base.Height);
        float sin = (float) Math.Sin((this.Rotation * 3.1415926535897931) / 180.0);
        float cos = (float) Math.Cos((this.Rotation * 3.1415926535897931) / 180.0);
        StringBuilder builder = new StringBuilder(0x40);
        float x = base.ownerCanvas.GetPage().ToPDFUnitX(base.Left) + (base.Height * sin);
        float y = (base.ownerCanvas.GetPage().ToPDFUnitY(base.ownerCanvas.GetPage().Height) - (base.Height * cos)) - base.ownerCanvas.GetPage().ToPDFUnitY(base.Top);
        builder.AppendFormat("Q\nq\n1 0 0 1 {0:0.0000} {1:0.0000} cm\n", x, y);
        object[] args = new object[] { cos, sin, -sin, cos };
        builder.AppendFormat("{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} 0 0 cm\n", args);
        // Same steps as WriteObject, except that the imported content's X and Y are added to the
        // clip offsets.
        builder.AppendFormat("1 0 0 1 {0:0.0000} {1:0.0000} cm\n", (float) (-(base.Width / this.importedContent.ClipWidth) * (this.importedContent.ClipLeft + this.importedContent.X)), (float) (-(base.Height / this.importedContent.ClipHeight) * (((this.importedContent.Height - this.importedContent.ClipHeight) - this.importedContent.ClipTop) + this.importedContent.Y)));
        args = new object[] { (base.Width / this.importedContent.ClipWidth) * (this.importedContent.ClipLeft + this.importedContent.X), (base.Height / this.importedContent.ClipHeight) * (((this.importedContent.Height - this.importedContent.ClipHeight) - this.importedContent.ClipTop) + this.importedContent.Y), base.Width, base.Height };
        builder.AppendFormat("{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} re\nh W n\n", args);
        builder.AppendFormat("{0:0.0000} 0 0 {1:0.0000} 0 0 cm\n", base.Width / this.importedContent.ClipWidth, base.Height / this.importedContent.ClipHeight);
        base.writeStringToStream(outputStream, builder.ToString());
    }

    internal void WriteContentEnd(Stream outputStream, ref int objID)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("\nQ\nq\n1 0 0 1 0 {0:0.000} cm\n/DeviceRGB CS\n/DeviceRGB cs\n", base.ownerCanvas.GetPage().Height);
        base.writeStringToStream(outputStream, builder.ToString());
    }
}
