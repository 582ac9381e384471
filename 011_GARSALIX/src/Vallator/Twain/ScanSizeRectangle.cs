/*
 * Stores a scan-area rectangle together with its units, converts it between inches and centimetres
 * on request, and reads or writes it as an XML element. ExportToXmlElement writes the units as the
 * enum name and the rectangle as Left/Top/Width/Height joined by slashes in invariant culture, the
 * form ImportFromXmlElement parses back. Clone copies both values into a new instance.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Vallator.Twain
{
    public class ScanSizeRectangle : ICloneable
    {
        public RectangleF Coordinates { get; set; }
        public TwUN       DeviceSizeUnits { get; set; }

        public ScanSizeRectangle ()
        {
            // A new instance defaults to inches with an empty rectangle, so IsEmpty is true.
            this.DeviceSizeUnits = TwUN.Inches;
            this.Coordinates = RectangleF.Empty;
        }

        public ScanSizeRectangle (TwUN deviceSizeUnits, RectangleF coordinates)
        {
            this.DeviceSizeUnits = deviceSizeUnits;
            this.Coordinates = coordinates;
        }

        public void SetCoordinates (TwUN deviceSizeUnits, RectangleF coordinates)
        {
            this.DeviceSizeUnits = deviceSizeUnits;
            this.Coordinates = coordinates;
        }

        /// <summary>
        /// Matching units come back unchanged, and only the inches/centimetres pairs are converted.
        /// Any other pair returns RectangleF.Empty, which IsEmpty cannot tell apart from an unset
        /// area. Example: an 8.5-inch width requested in centimetres becomes 21.59.
        /// </summary>
        public RectangleF GetCoordinates (TwUN outputUnits)
        {
            if (outputUnits == this.DeviceSizeUnits)
                return this.Coordinates;

            if (outputUnits == TwUN.Inches && this.DeviceSizeUnits == TwUN.Centimeters)
                return RectCMToInches(this.Coordinates);

            if (outputUnits == TwUN.Centimeters && this.DeviceSizeUnits == TwUN.Inches)
                return RectInchesToCM(this.Coordinates);

            return RectangleF.Empty;
        }

        private RectangleF RectInchesToCM (RectangleF iRect)
        {
            // Position and size are both scaled by 2.54 centimetres per inch.
            return new RectangleF(InchesToCM(iRect.Left), InchesToCM(iRect.Top), InchesToCM(iRect.Width), InchesToCM(iRect.Height));
        }

        private float InchesToCM (float inches)
        {
            return inches * 2.54f;
        }

        private RectangleF RectCMToInches (RectangleF cmRect)
        {
            return new RectangleF(CMToInches(cmRect.Left), CMToInches(cmRect.Top), CMToInches(cmRect.Width), CMToInches(cmRect.Height));
        }

        private float CMToInches (float cm)
        {
            return cm / 2.54f;
        }

        public void SetToEmpty ()
        {
            this.Coordinates = RectangleF.Empty;
        }

        public bool IsEmpty
        {
            get
            {
                // Compares against the all-zero rectangle, so a zero-size area at a non-zero
                // origin does not count as empty.
                return this.Coordinates == RectangleF.Empty;
            }
        }

        public void ImportFromXmlElement (XmlElement element)
        {
            try
            {
                // A missing or unparsable units attribute is ignored and the previous units are
                // kept.
                this.DeviceSizeUnits = (TwUN)Enum.Parse(typeof(TwUN), element.Attributes["deviceSizeUnits"].InnerText);
            }
            catch
            {
            }

            // This parse has no catch: a missing attribute, fewer than four parts or a bad number
            // throws. A valid value looks like "0/0/8.5/11".
            string[] parts = element.Attributes["customScanSize"].InnerText.Split(new char[] { '/' });
            this.Coordinates = new RectangleF(
                float.Parse(parts[0], CultureInfo.InvariantCulture),
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                float.Parse(parts[2], CultureInfo.InvariantCulture),
                float.Parse(parts[3], CultureInfo.InvariantCulture));
        }

        public XmlElement ExportToXmlElement (XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("CustomSize");

            XmlAttribute attribute = doc.CreateAttribute("deviceSizeUnits");
            attribute.InnerText = this.DeviceSizeUnits.ToString();
            element.Attributes.Append(attribute);

            attribute = doc.CreateAttribute("customScanSize");
            attribute.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}",
                this.Coordinates.Left, this.Coordinates.Top, this.Coordinates.Width, this.Coordinates.Height);
            element.Attributes.Append(attribute);

            return element;
        }

        public object Clone ()
        {
            return new ScanSizeRectangle(this.DeviceSizeUnits, this.Coordinates);
        }
    }
}
