using System;
using System.Drawing;
using ScanToPDF;

namespace ScanToPDF.Plugin.BarcodeRecognition
{
	/// <summary>
	/// Immutable record of one recognized barcode; all values are fixed by the constructor and the
	/// corner points are kept as given.
	/// </summary>
	public class BarcodeToken : IBarcodeToken, IToken
	{
        public String Text { get; private set; }
        public float Angle { get; private set; }
        public RectangleF Coordinates { get; private set; }
        /// <summary>
        /// True only when this barcode's whole rectangle lies inside the given area; partial
        /// overlap returns false.
        /// </summary>
        public bool ContainedIn(RectangleF coordinates)
        {
            return coordinates.Contains(Coordinates);
        }
        /// <summary>
        /// Barcode coordinates are taken from the page image, never absolute PDF page coordinates.
        /// </summary>
        public bool AbsoluteCoordinates { get { return false; } }
        public BarcodeType Type { get; private set; }
        /// <summary>
        /// A barcode token holds no named values of its own: the capture pattern's named groups
        /// are added to the page's variables (PlugInMain.PerformBCRecognition), so every name
        /// reads as null here and the lookup goes on to the page and the plug-ins.
        /// </summary>
        public object Read(string varName)
        {
            return null;
        }
        public BarcodeDirection Direction { get; private set; }
        public PointF TopLeftPoint { get; private set; }
        public PointF BottomLeftPoint { get; private set; }
        public PointF TopRightPoint { get; private set; }
        public PointF BottomRightPoint { get; private set; }
		public BarcodeToken(String barcodeString, BarcodeType type, BarcodeDirection direction, RectangleF coordinates, PointF topLeftPoint, PointF bottomLeftPoint, PointF topRightPoint, PointF bottomRightPoint, float angle)
		{
			Type = type;
			Direction = direction;
			Text = barcodeString;
			Coordinates = coordinates;
			TopLeftPoint = topLeftPoint;
			BottomLeftPoint = bottomLeftPoint;
			TopRightPoint = topRightPoint;
			BottomRightPoint = bottomRightPoint;
			Angle = angle;
		}
	}
}
