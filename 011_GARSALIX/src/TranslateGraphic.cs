/*
 * Moves the drawing origin of its owner canvas by the single point held as X and Y.
 */
using GARSALIX.Components.PDF4NET.Graphics;
using System.IO;

internal class TranslateGraphic : PDFGraphic {

    public TranslateGraphic() {
        pointsCount = 1;
        pointsList = new PDFPoint[pointsCount];
        pointsList[0] = new PDFPoint();
    }

    public float X {
        get {
            return pointsList[0].X;
        }
        set {
            pointsList[0].X = value;
        }
    }

    public float Y {
        get {
            return pointsList[0].Y;
        }
        set {
            pointsList[0].Y = value;
        }
    }

    internal override void WriteObject(Stream OutputStream, ref int ObjID) {
        // Example: OffsetX 10, ScaleX 2 and an X that converts to 5 give newX 20 and deltaX 10.
        // Only the delta is emitted as a translation matrix, and OffsetX then becomes 20, so later
        // graphics and translations build on it.
        float newX = ownerCanvas.OffsetX + ownerCanvas.ScaleX * ownerCanvas.Units.ToPDFUnitX(X);
        float newY = ownerCanvas.OffsetY + ownerCanvas.ScaleY * ownerCanvas.Units.ToPDFUnitY(Y);
        float deltaX = newX - ownerCanvas.OffsetX;
        float deltaY = newY - ownerCanvas.OffsetY;
        var stringBuilder = new System.Text.StringBuilder(32);
        // InvariantCulture keeps a dot as the decimal separator in the content stream.
        stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0} {1} cm\r", deltaX, deltaY);
        writeStringToStream(OutputStream, stringBuilder.ToString());
        ownerCanvas.OffsetX = newX;
        ownerCanvas.OffsetY = newY;
    }
}
