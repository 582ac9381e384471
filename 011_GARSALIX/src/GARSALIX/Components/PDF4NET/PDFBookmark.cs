using System;
using System.Drawing;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET
{
 /// <summary>
 /// Represents a node in a tree-structured document outline (bookmarks).
 /// </summary>
 public class PDFBookmark
 {
 private PDFCosObject raw;
 private PDFBookmark parentBookmark;
 private PDFBookmarkCollection children;
 private PDFAction action;

 /// <summary>
 /// Initializes a new instance of the <see cref="PDFBookmark"/> class.
 /// </summary>
 public PDFBookmark() : this(new PDFCosObject())
 {
 // A new bookmark starts with no children; a Count of 0 makes Expanded read true.
 raw.Dictionary.SetInt("/Count", 0);
 }

 /// <summary>
 /// Initializes a new instance of the <see cref="PDFBookmark"/> class.
 /// </summary>
 /// <param name="rawBookmark">The raw bookmark to fill the bookmark information with.</param>
 internal PDFBookmark(PDFCosObject rawBookmark)
 {
 children = new PDFBookmarkCollection(this);
 raw = rawBookmark;

 // convert /A /Dest from GoTo to Action format

 if (rawBookmark.Dictionary.GetObject("/A") != null)
 {
 // /A may hold either a direct dictionary or a reference; when the direct lookup returns null, the
 // referenced object's dictionary is used instead.
 PDFDictionary actionDictionary = rawBookmark.Dictionary.GetValue("/A", (PDFDictionary)null);

 if (actionDictionary == null)
 {
 PDFCosObject actionReference = rawBookmark.Dictionary.GetValue("/A", (PDFCosObject)null);
 actionDictionary = actionReference.Dictionary;
 }
 action = PDFAction.GetAction(actionDictionary);
 }

 if (rawBookmark.Dictionary.GetObject("/Dest") != null)
 {
 // An explicit /Dest array is rewritten as an equivalent GoTo action under /A. Both dictionaries
 // are then marked unmodified, so loading alone does not flag the document as changed.
 PDFArray rawDestination = rawBookmark.Dictionary.GetValue("/Dest", (PDFArray)null);
 if (rawDestination != null)
 {
 PDFPageDestination destination = new PDFPageDestination(rawDestination);
 action = new PDFGoToAction();
 ((PDFGoToAction)action).Destination = destination;
 rawBookmark.Dictionary.RemoveObject("/Dest");
 rawBookmark.Dictionary.SetDictionary("/A", action.Dictionary);
 action.Dictionary.Modified = false;
 rawBookmark.Dictionary.Modified = false;
 }
 else
 {
 // A named destination is also moved into a GoTo action under /D. The modified flags are left set
 // here, unlike the array case.
 PDFString destName = rawBookmark.Dictionary.GetObject("/Dest") as PDFString;
 if (destName != null)
 {
 action = new PDFGoToAction();
 action.Dictionary.SetValue("/D", destName);
 rawBookmark.Dictionary.RemoveObject("/Dest");
 rawBookmark.Dictionary.SetDictionary("/A", action.Dictionary);
 }
 }
 }
 }

 /// <summary>
 /// Gets or sets the raw PDF object that describes this bookmark.
 /// </summary>
 /// <value>The raw PDF object that describes this bookmark.</value>
 internal PDFCosObject RawBookmark
 {
 get { return raw; }
 set { raw = value; }
 }

 /// <summary>
 /// Gets the <c>PDFDictionary</c> object of the bookmark.
 /// </summary>
 /// <value>The <c>PDFDictionary</c> object of the bookmark.</value>
 public PDFDictionary Dictionary
 {
 get { return RawBookmark.Dictionary; }
 }

 /// <summary>
 /// Gets or sets the bookmark's title that will be displayed in the outline.
 /// </summary>
 /// <value>The bookmark's title that will be displayed in the outline.</value>
 public string Title
 {
 get { return raw.Dictionary.GetValue("/Title", ""); }
 set
 {
 if (value == null)
 {
 raw.Dictionary.RemoveObject("/Title");
 }
 else
 {
 raw.Dictionary.SetString("/Title", value);
 }
 }
 }

 /// <summary>
 /// Gets the parent bookmark that contains this bookmark.
 /// </summary>
 /// <value>The parent bookmark that contains this bookmark.</value>
 public PDFBookmark Parent
 {
 get { return parentBookmark; }
 internal set
 {
 // Reference comparison avoids rewriting /Parent when the same parent is assigned again.
 if ((object)value != parentBookmark)
 {
 parentBookmark = value;
 if (parentBookmark != null)
 {
 raw.Dictionary.SetCosObject("/Parent", parentBookmark.RawBookmark);
 }
 else
 {
 raw.Dictionary.RemoveObject("/Parent");
 }
 }
 }
 }

 /// <summary>
 /// Gets the collection of bookmarks that are actually children of this bookmark.
 /// </summary>
 /// <value>The collection of bookmarks that are actually children of this bookmark.</value>
 public PDFBookmarkCollection Bookmarks
 {
 get { return children; }
 }

 /// <summary>
 /// Gets or sets the bookmark's color.
 /// </summary>
 /// <value>The bookmark's color.</value>
 public PDFRgbColor Color
 {
 get
 {
 PDFArray colorComponents = raw.Dictionary.GetValue("/C", (PDFArray)null);
 if (colorComponents != null)
 {
 double[] components = colorComponents.ToDoubleArray();
 // Components are stored in the 0–1 range. Adding 0.5 before truncation rounds to nearest, so 0.5
 // becomes 128. Missing /C reads as black.
 return new PDFRgbColor((byte)(255.0 * components[0] + 0.5),
 (byte)(255.0 * components[1] + 0.5),
 (byte)(255.0 * components[2] + 0.5));
 }
 return new PDFRgbColor(0, 0, 0);
 }
 set
 {
 PDFArray newColor = new PDFArray(new double[] { value.R / 255.0, value.G / 255.0, value.B / 255.0 });
 raw.Dictionary.SetArray("/C", newColor);
 }
 }
 /// <summary>
 /// Gets or sets the bookmark's display style in the outline.
 /// </summary>
 /// <value>The bookmark's display style in the outline.</value>
 public PDFBookmarkDisplayStyle DisplayStyle
 {
 get
 {
 int style = raw.Dictionary.GetValue("/F", 0);

 // Values above 3 are read as 0 so that any undefined flag bits fall back to the plain style.
 if (style > 3)
 {
 style = 0;
 }

 return (PDFBookmarkDisplayStyle)style;
 }
 set
 {
 if (value != DisplayStyle)
 {
 int newStyle = (int)value;
 if (newStyle < 0 ||
 newStyle > 3)
 {
 newStyle = 0;
 }
 raw.Dictionary.SetInt("/F", newStyle);
 }
 }
 }

 /// <summary>
 /// Gets or sets the action to be performed when the bookmark is selected.
 /// </summary>
 /// <value>The action to be performed when the bookmark is selected.</value>
 public PDFAction Action
 {
 get { return action; }
 set
 {
 if ((object)action != value)
 {
 action = value;
 if (action == null)
 {
 raw.Dictionary.RemoveObject("/A");
 }
 else
 {
 raw.Dictionary.SetDictionary("/A", action.Dictionary);
 }
 }
 }
 }

 /// <summary>
 /// Gets or sets a value indicating whether this bookmark is expanded.
 /// </summary>
 /// <value><see langword="true"/> if expanded; otherwise, <see langword="false"/>.</value>
 public bool Expanded
 {
 // The sign of /Count carries the expanded state: zero or positive means expanded, negative means
 // collapsed. Toggling negates it, so a bookmark with no children (Count 0) cannot be collapsed.
 get { return Count >= 0; }
 set
 {
 if (value != Expanded)
 {
 Count = -Count;
 }
 }
 }

 /// <summary>
 /// Gets or sets the number of direct descendants of the bookmark with sign indicating whether the bookmark is expanded or not.
 /// </summary>
 /// <value>The number of direct descendants of the bookmark with sign indicating whether the bookmark is expanded or not.</value>
 internal int Count
 {
 get { return raw.Dictionary.GetValue("/Count", 0); }
 set
 {
 if (value != Count)
 {
 raw.Dictionary.SetInt("/Count", value);
 }
 }
 }
 }
}
