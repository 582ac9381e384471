/*
 * Models a PDF rectangle as a view over a four-element Cos array ordered lower-left x, lower-left
 * y, upper-right x, upper-right y. The corner properties read and write that array directly, so
 * changes land in whichever array is currently held. Width and Height are derived from the
 * corners, and their setters move only the upper-right corner. Only the double array constructor
 * reorders corners so the lower-left values are the smaller ones.
 */
using System;

namespace GARSALIX.Components.PDF4NET
{
    public class PDFRectangle
    {
        // fields.
        private GARSALIX.Components.PDF4NET.Cos.PDFArray rawRectangle;


        //--------------------------------------------------------------------
        // construction methods.
        //--------------------------------------------------------------------

        // default constructor.
        public PDFRectangle()
        {
            // Four zero entries give the corner setters indices 0 to 3 to overwrite; the
            // four-value constructor chains here first for that reason.
            rawRectangle = new GARSALIX.Components.PDF4NET.Cos.PDFArray(new double[] { 0.0, 0.0, 0.0, 0.0 });
        }

        // parameteriezed constructor.
        public PDFRectangle(double llx, double lly, double urx, double ury)
            : this()
        {
            this.LLX = llx;
            this.LLY = lly;
            this.URX = urx;
            this.URY = ury;
        }

        // wraps an existing array.
        internal PDFRectangle(GARSALIX.Components.PDF4NET.Cos.PDFArray rawRectangle)
        {
            // The array is held by reference, so corner edits also appear in the caller's array.
            this.rawRectangle = rawRectangle;
        }

        // parameteriezed constructor.
        internal PDFRectangle(double[] rectArray)
        {
            // insure LLX/LLY is the bottom left corner.
            if (rectArray[0] > rectArray[2])
            {
                // Swaps in place, so the caller's array is altered too; for example [10, 5, 2, 8]
                // becomes [2, 5, 10, 8].
                double tmp = rectArray[0];
                rectArray[0] = rectArray[2];
                rectArray[2] = tmp;
            }
            if (rectArray[1] > rectArray[3])
            {
                double tmp = rectArray[1];
                rectArray[1] = rectArray[3];
                rectArray[3] = tmp;
            }

            rawRectangle = new GARSALIX.Components.PDF4NET.Cos.PDFArray(rectArray);
        }


        //--------------------------------------------------------------------
        // properties.
        //--------------------------------------------------------------------

        internal GARSALIX.Components.PDF4NET.Cos.PDFArray RawRectangle
        {
            get { return rawRectangle; }
            set { rawRectangle = value; }
        }

        // lower-left x-coordinate.
        public double LLX
        {
            get { return rawRectangle.doubleItem(0); }
            // Replaces the element with a new number object rather than editing the existing one.
            set { rawRectangle[0] = new GARSALIX.Components.PDF4NET.Cos.PDFNumber(value); }
        }

        // lower-left y-coordinate.
        public double LLY
        {
            get { return rawRectangle.doubleItem(1); }
            set { rawRectangle[1] = new GARSALIX.Components.PDF4NET.Cos.PDFNumber(value); }
        }

        // upper-right x-coordinate.
        public double URX
        {
            get { return rawRectangle.doubleItem(2); }
            set { rawRectangle[2] = new GARSALIX.Components.PDF4NET.Cos.PDFNumber(value); }
        }

        // upper-right y-coordinate.
        public double URY
        {
            get { return rawRectangle.doubleItem(3); }
            set { rawRectangle[3] = new GARSALIX.Components.PDF4NET.Cos.PDFNumber(value); }
        }

        // width.
        public double Width
        {
            get { return URX - LLX; }
            set
            {
                // A negative width is refused; otherwise the lower-left corner stays put, so LLX
                // 10 with width 5 gives URX 15.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Width cannot be less than zero.");

                URX = LLX + value;
            }
        }

        // height.
        public double Height
        {
            // Can come out negative when URY is below LLY, since only the double array constructor
            // orders the corners.
            get { return URY - LLY; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Height cannot be less than zero.");

                URY = LLY + value;
            }
        }

        // return string representation of the rectangle.
        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, and each value shows at most six
            // decimals without trailing zeros.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "[LLX:{0:0.######} LLY:{1:0.######} URX:{2:0.######} URY:{3:0.######} W:{4:0.######} H:{5:0.######} ]",
                LLX, LLY, URX, URY, Width, Height);
        }

        
        // privates.
        internal double[] ToArray()
        {
            return rawRectangle.ToDoubleArray();
        }


        // is rectangle empty (Where all the value are zero)?
        internal bool IsEmpty { get { return rawRectangle == null || LLX == 0 && LLY == 0 && URX == 0 && URY == 0; } }
    }
}
