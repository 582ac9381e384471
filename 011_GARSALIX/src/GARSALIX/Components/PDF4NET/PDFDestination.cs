using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Actions;

namespace GARSALIX.Components.PDF4NET
{
 /// <summary>
 /// Specifies the destination in a PDF document.
 /// </summary>
 public abstract class PDFDestination
 {
 private PDFArray destination;

 /// <summary>
 /// The default is an XYZ destination with a null page slot, left 0, top 792 and zoom factor 1
 /// (100%).
 /// </summary>
 public PDFDestination()
 {
 destination = new PDFArray();
 destination.Add(new PDFNull());
 destination.Add(new PDFName("/XYZ"));
 destination.Add(new PDFNumber(0d));
 destination.Add(new PDFNumber(792d));
 destination.Add(new PDFNumber(1d));
 }

 /// <summary>
 /// Gets or sets the underlying destination raw PDF object.
 /// </summary>
 /// <value>
 /// The underlying destination raw PDF object.
 /// </value>
 internal PDFArray RawDestination
 {
 get { return destination; }
 set { destination = value; }
 }
 }

 /// <summary>
 /// Specifies a direct destination in the PDF document.
 /// </summary>
 public abstract class PDFDirectDestination : PDFDestination
 {
 /// <summary>
 /// Initializes a new instance of the <see cref="PDFDirectDestination"/> class.
 /// </summary>
 public PDFDirectDestination()
 {}

 /// <summary>
 /// Gets or sets the magnification mode which describes the fit values for the destination.
 /// </summary>
 /// <value>
 /// The magnification mode which describes the fit values for the destination.
 /// </value>
 public PDFMagnificationMode MagnificationMode
 {
 get
 {
 PDFName name = RawDestination.GetItem(1) as PDFName;
 // The mode is read from the name at index 1 without its "/", case-insensitively. A name that is
 // not a known mode makes Enum.Parse throw.
 return (PDFMagnificationMode)Enum.Parse(typeof(PDFMagnificationMode), name.Value.Substring(1), true);
 }
 set
 {
 if (value != MagnificationMode)
 {
 PDFName name = RawDestination.GetItem(1) as PDFName;
 name.Value = "/" + value.ToString();
 // Resizes the array for the new mode. Values carried over from the old mode keep their array
 // positions even where their meaning changes.
 AdjustParameters();
 }
 }
 }

 /// <summary>
 /// Gets or sets the top coordinate of the destination.
 /// </summary>
 /// <value>The top coordinate of the destination.</value>
 public virtual double Top
 {
 // The array position of top depends on the mode; modes that have no top read 0 and ignore writes.
 get
 {
 double top = 0;
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 top = RawDestination.doubleItem(3);
 break;
 case PDFMagnificationMode.FitH:
 case PDFMagnificationMode.FitBH:
 top = RawDestination.doubleItem(2);
 break;
 case PDFMagnificationMode.FitR:
 top = RawDestination.doubleItem(5);
 break;
 }

 return top;
 }
 set
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 RawDestination[3] = new PDFNumber(value);
 break;
 case PDFMagnificationMode.FitH:
 case PDFMagnificationMode.FitBH:
 RawDestination[2] = new PDFNumber(value);
 break;
 case PDFMagnificationMode.FitR:
 RawDestination[5] = new PDFNumber(value);
 break;
 }
 }
 }

 /// <summary>
 /// Gets or sets the left coordinate of the destination.
 /// </summary>
 /// <value>The left coordinate of the destination.</value>
 public double Left
 {
 get
 {
 double left = 0;
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 case PDFMagnificationMode.FitR:
 case PDFMagnificationMode.FitV:
 case PDFMagnificationMode.FitBV:
 left = RawDestination.doubleItem(2);
 break;
 }

 return left;
 }
 set
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 case PDFMagnificationMode.FitR:
 case PDFMagnificationMode.FitV:
 case PDFMagnificationMode.FitBV:
 RawDestination[2] = new PDFNumber(value);
 break;
 }
 }
 }

 /// <summary>
 /// Gets or sets the bottom coordinate of the destination.
 /// </summary>
 /// <value>The bottom coordinate of the destination.</value>
 public double Bottom
 {
 get
 {
 double bottom = 0;
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.FitR:
 bottom = RawDestination.doubleItem(3);
 break;
 }

 return bottom;
 }
 set
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.FitR:
 RawDestination[3] = new PDFNumber(value);
 break;
 }
 }
 }

 /// <summary>
 /// Gets or sets the right coordinate of the destination.
 /// </summary>
 /// <value>The right coordinate of the destination.</value>
 public double Right
 {
 get
 {
 double right = 0;
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.FitR:
 right = RawDestination.doubleItem(4);
 break;
 }

 return right;
 }
 set
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.FitR:
 RawDestination[4] = new PDFNumber(value);
 break;
 }
 }
 }

 /// <summary>
 /// Gets or sets the zoom of the destination, in percent.
 /// </summary>
 /// <value>The zoom of the destination, in percent.</value>
 public double Zoom
 {
 get
 {
 double zoom = 0;
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 zoom = RawDestination.doubleItem(4);
 break;
 }

 // The array stores a scale factor, while this property works in percent: 1.5 stored reads as 150.
 return zoom * 100;
 }

 set
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 RawDestination[4] = new PDFNumber(value / 100);
 break;
 }
 }
 }

 /// <summary>
 /// Forces the array length to match each mode: 5 for XYZ, 2 for Fit/FitB, 3 for the horizontal and
 /// vertical fit modes, and at least 6 for FitR. Slots added this way are filled with 0.
 /// </summary>
 private void AdjustParameters()
 {
 switch (MagnificationMode)
 {
 case PDFMagnificationMode.XYZ:
 while (RawDestination.Length > 5)
 {
 RawDestination.RemoveAt(RawDestination.Length - 1);
 }
 while (RawDestination.Length < 5)
 {
 RawDestination.Add(new PDFNumber(0d));
 }
 break;
 case PDFMagnificationMode.Fit:
 case PDFMagnificationMode.FitB:
 while (RawDestination.Length > 2)
 {
 RawDestination.RemoveAt(RawDestination.Length - 1);
 }
 break;
 case PDFMagnificationMode.FitH:
 case PDFMagnificationMode.FitV:
 case PDFMagnificationMode.FitBH:
 case PDFMagnificationMode.FitBV:
 while (RawDestination.Length > 3)
 {
 RawDestination.RemoveAt(RawDestination.Length - 1);
 }
 while (RawDestination.Length < 3)
 {
 RawDestination.Add(new PDFNumber(0d));
 }
 break;
 case PDFMagnificationMode.FitR:
 while (RawDestination.Length < 6)
 {
 RawDestination.Add(new PDFNumber(0d));
 }
 break;
 }
 }
 }
}
