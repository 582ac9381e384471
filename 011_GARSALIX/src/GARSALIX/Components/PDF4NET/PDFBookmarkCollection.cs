using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET
{
 /// <summary>
 /// Represents a collection of <see cref="PDFBookmark"/>s.
 /// </summary>
 public class PDFBookmarkCollection : PDFCollection<PDFBookmark, PDFBookmark>
 {
 private PDFDocument document;

 internal PDFBookmarkCollection(PDFBookmark parent) : base(parent)
 {}

 internal PDFDocument Document
 {
 get { return document; }
 set { document = value; }
 }

 protected override void InsertItem(int index, PDFBookmark newItem)
 {
 if (newItem == null)
 {
 throw new ArgumentNullException("bookmark", "Bookmark cannot be null");
 }

 base.InsertItem(index, newItem);

 // Parent is set before /Parent is overwritten with the /Outlines object for top-level items; the
 // order matters because setting Parent to null removes /Parent.
 newItem.Parent = parent;

 // set parent ref to /Outlines instead
 if (parent == null)
 {
 PDFCosObject outlines = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFCosObject)null);
 if (outlines != null)
 {
 newItem.Dictionary["/Parent"] = outlines;
 }
 }

 LinkSiblings(index, newItem);

 PDFDictionary outlineDictionary = null;

 if (parent != null)
 {
 outlineDictionary = parent.RawBookmark.Dictionary;
 }
 else
 {
 outlineDictionary = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
 }
 // Only the magnitude of /Count grows; its sign keeps the expanded or collapsed state. For
 // example, 3 becomes 4 and -3 becomes -4, while 0 (no children yet, expanded) becomes 1.
 int count = outlineDictionary.GetValue("/Count", 0);
 if (count >= 0)
 {
 count++;
 }
 else
 {
 count--;
 }

 outlineDictionary.SetInt("/Count", count);
 }

 protected override void SetItem(int index, PDFBookmark newItem)
 {
 if (newItem == null)
 {
 throw new ArgumentNullException("bookmark", "Bookmark cannot be null");
 }

 // The replaced bookmark is detached from its sibling chain before the new one is linked in.
 // /Count is unchanged because the number of children stays the same.
 PDFBookmark oldItem = Items[index];

 oldItem.RawBookmark.Dictionary.RemoveObject("/Prev");
 oldItem.RawBookmark.Dictionary.RemoveObject("/Next");
 oldItem.Parent = null;

 base.SetItem(index, newItem);

 newItem.Parent = parent;

 LinkSiblings(index, newItem);
 }

 protected override void RemoveItem(int index)
 {
 PDFBookmark removedItem = Items[index];

 base.RemoveItem(index);

 // The removed item's /Prev and /Next are read after the list change, but the item still holds its
 // own links, so its neighbours can be joined to each other.
 PDFDictionary prevDictionary = removedItem.RawBookmark.Dictionary.GetValue("/Prev", (PDFDictionary)null);
 if (prevDictionary != null)
 {
 prevDictionary.RemoveObject("/Next");
 }

 PDFDictionary nextDictionary = removedItem.RawBookmark.Dictionary.GetValue("/Next", (PDFDictionary)null);
 if (nextDictionary != null)
 {
 nextDictionary.RemoveObject("/Prev");
 }

 if (prevDictionary != null && nextDictionary != null)
 {
 prevDictionary.SetValue("/Next", removedItem.RawBookmark.Dictionary.GetObject("/Next"));
 nextDictionary.SetValue("/Prev", removedItem.RawBookmark.Dictionary.GetObject("/Prev"));
 }

 removedItem.RawBookmark.Dictionary.RemoveObject("/Prev");
 removedItem.RawBookmark.Dictionary.RemoveObject("/Next");

 PDFDictionary outlineDictionary = null;

 if (parent != null)
 {
 outlineDictionary = parent.RawBookmark.Dictionary;
 }
 else
 {
 outlineDictionary = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
 }

 // After removal, Count is the new size; index == Count means the last item was removed.
 if (index == 0)
 {
 outlineDictionary.RemoveObject("/First");
 if (Count > 0)
 {
 outlineDictionary.SetValue("/First", Items[0].RawBookmark);
 }
 }
 if (index == Count)
 {
 outlineDictionary.RemoveObject("/Last");
 if (Count > 0)
 {
 outlineDictionary.SetValue("/Last", Items[Count - 1].RawBookmark);
 }
 }

 int count = outlineDictionary.GetValue("/Count", 0);
 // The magnitude shrinks and the sign is kept; a negative count moves toward zero.
 if (count > 0)
 {
 count--;
 }
 else
 {
 count++;
 }
 outlineDictionary.SetInt("/Count", count);

 removedItem.Parent = null;
 }

 protected override void ClearItems()
 {
 PDFDictionary outlineDictionary = null;

 if (parent != null)
 {
 outlineDictionary = parent.RawBookmark.Dictionary;
 }
 else
 {
 outlineDictionary = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
 }

 outlineDictionary.RemoveObject("/First");
 outlineDictionary.RemoveObject("/Last");
 outlineDictionary.SetInt("/Count", 0);

 // Children are cleared recursively before the list itself, so nested outline dictionaries are
 // also reset.
 foreach (PDFBookmark bookmark in Items)
 {
 bookmark.Bookmarks.Clear();
 }
 base.ClearItems();
 }

 /// <summary>
 /// Runs after the item is already in the list, so Count includes it. Relinked neighbour
 /// dictionaries stay marked modified, so an incremental save writes their new links.
 /// </summary>
 private void LinkSiblings(int index, PDFBookmark bookmark)
 {
 if (index == 0)
 {
 bookmark.RawBookmark.Dictionary.RemoveObject("/Prev");
 if (Count > 1)
 {
 bookmark.RawBookmark.Dictionary.SetValue("/Next", Items[1].RawBookmark);
 Items[1].RawBookmark.Dictionary.SetValue("/Prev", bookmark.RawBookmark);
 }
 else
 {
 bookmark.RawBookmark.Dictionary.RemoveObject("/Next");
 }

 PDFDictionary outlineDictionary = null;

 if (parent != null)
 {
 outlineDictionary = parent.RawBookmark.Dictionary;
 }
 else
 {
 outlineDictionary = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
 }

 outlineDictionary.SetValue("/First", bookmark.RawBookmark);
 }
 if (index == Count - 1)
 {
 bookmark.RawBookmark.Dictionary.RemoveObject("/Next");
 if (Count > 1)
 {
 bookmark.RawBookmark.Dictionary.SetValue("/Prev", Items[index - 1].RawBookmark);
 Items[index - 1].RawBookmark.Dictionary.SetValue("/Next", bookmark.RawBookmark);
 }
 else
 {
 bookmark.RawBookmark.Dictionary.RemoveObject("/Prev");
 }

 PDFDictionary outlineDictionary = null;

 if (parent != null)
 {
 outlineDictionary = parent.RawBookmark.Dictionary;
 }
 else
 {
 outlineDictionary = document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Outlines", (PDFDictionary)null);
 }

 outlineDictionary.SetValue("/Last", bookmark.RawBookmark);
 }
 // Only an item in the middle needs links on both sides; the first and last cases are handled
 // above and can both apply when the list holds a single item.
 if (index > 0 && index < Count - 1)
 {
 bookmark.RawBookmark.Dictionary.SetValue("/Prev", Items[index - 1].RawBookmark);
 Items[index - 1].RawBookmark.Dictionary.SetValue("/Next", bookmark.RawBookmark);

 bookmark.RawBookmark.Dictionary.SetValue("/Next", Items[index + 1].RawBookmark);
 Items[index + 1].RawBookmark.Dictionary.SetValue("/Prev", bookmark.RawBookmark);
 }
 }

 /// <summary>
 /// Creates a bookmark, add it to the bookmarks collection and then return it.
 /// </summary>
 /// <param name="title">The title of the bookmark.</param>
 /// <param name="bookmarkColor">The color to be used by the bookmark in the document outline.</param>
 /// <param name="expanded"><see langword="true"/> to indicate that the bookmark is expanded; otherwise, <see langword="false"/>.</param>
 /// <param name="displayStyle">The display style of the bookmark in the document outline.</param>
 /// <param name="destinationPage">The page to which the bookmark should jump on selection.</param>
 /// <param name="topDestination">The position in the destination page where the page should be scrolled until it appears at the top of the page.</param>
 /// <returns>The added bookmark.</returns>
 public PDFBookmark Add(string title, PDFRgbColor bookmarkColor, bool expanded, PDFBookmarkDisplayStyle displayStyle, PDFPage destinationPage, double topDestination)
 {
 PDFBookmark bookmark = new PDFBookmark();
 bookmark.Title = title;
 bookmark.Color = bookmarkColor;
 bookmark.Expanded = expanded;
 bookmark.DisplayStyle = displayStyle;

 PDFGoToAction action = new PDFGoToAction();
 action.Destination = new PDFPageDestination();
 action.Destination.Page = destinationPage;
 action.Destination.Top = topDestination;
 bookmark.Action = action;

 // The bookmark is fully configured before it is added, so the collection's linking and /Count
 // update apply to a complete object.
 base.Add(bookmark);

 return bookmark;
 }
 }
}
