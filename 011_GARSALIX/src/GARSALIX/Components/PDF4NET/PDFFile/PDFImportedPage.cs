/*
 * Wraps a page loaded from an existing PDF so it can be drawn on and read back. When asked to, it
 * puts an extra content stream first in the page's /Contents, so drawing done there is painted
 * before the page's own content. It can return the page's raw content bytes, its images (found
 * through XObject resources and nested forms), text runs with orientation and display bounds,
 * plain text, and case-insensitive search hits. Text search runs in stages: FindMatches calls
 * ExtractTextRuns, then MatchText finds the start of each hit, then CollectMatchedRuns cuts the
 * runs into the matched pieces. SearchText then gives those pieces display bounds. The layer
 * queries list the under-canvas entries first and the canvas entries after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Search;
using GARSALIX.Components.PDF4NET.Text;

namespace GARSALIX.Components.PDF4NET.PDFFile
{
	/// <summary> Represents an imported PDF page.</summary>
	/// <remarks>
	/// Please look at <a href="pdf4net_Namespace.htm">GARSALIX.Components.PDF4NET Namespace</ a> for a full list of PDF Components.
	/// </remarks>
	public class PDFImportedPage : PDFPage
	{
		/// <summary>
		/// Compared against bitmap pixel formats in CollectImages; bitmaps in this format are
		/// skipped by the drawing step there and returned unchanged.
		/// </summary>
		private const PixelFormat Format32bppCmyk = (PixelFormat)8207;

		/// <summary>
		/// Set only when the constructor gets createPageCanvas; otherwise it stays null. Its stream
		/// sits at index 0 of /Contents, so what is drawn on it lies behind the page's existing
		/// content.
		/// </summary>
		private Graphics.PDFCanvas underCanvas;

		internal override int LayerCount
		{
			get
			{
				// UnderCanvas is dereferenced whenever Canvas is not null, so both are expected to
				// exist together.
				if (Canvas != null)
				{
					return UnderCanvas.Layers.Count + Canvas.Layers.Count;
				}
				return base.LayerCount;
			}
		}

		/// <summary>
		/// Gets Canvas behind text, images and vector graphics.
		/// </summary>
		public Graphics.PDFCanvas UnderCanvas => underCanvas;

		/// <summary>
		/// Gets the visible left of the page.
		/// </summary>
		public double VisibleLeft
		{
			get
			{
				// The crop box defines the visible area when present; otherwise the whole media
				// box is visible.
				PDFRectangle visibleBox = ((CropBox != null) ? CropBox : MediaBox);
				// This is the offset from the media box's left edge, not an absolute coordinate: a
				// MediaBox LLX of 0 and a CropBox LLX of 36 give 36.
				return visibleBox.LLX - MediaBox.LLX;
			}
		}

		/// <summary>
		/// Gets the visible top of the page.
		/// </summary>
		public double VisibleTop
		{
			get
			{
				PDFRectangle visibleBox = ((CropBox != null) ? CropBox : MediaBox);
				// Measured down from the media box top: a MediaBox URY of 792 and a CropBox URY of
				// 756 give 36.
				return MediaBox.URY - visibleBox.URY;
			}
		}

		/// <summary>
		/// Gets the visible width of the page.
		/// </summary>
		public double VisibleWidth
		{
			get
			{
				PDFRectangle visibleBox = ((CropBox != null) ? CropBox : MediaBox);
				return visibleBox.Width;
			}
		}

		/// <summary>
		/// Gets the visible height of the page.
		/// </summary>
		public double VisibleHeight
		{
			get
			{
				PDFRectangle visibleBox = ((CropBox != null) ? CropBox : MediaBox);
				return visibleBox.Height;
			}
		}

		/// <summary>
		/// Gets the content stream of the page in its raw format.
		/// </summary>
		public byte[] ContentStream
		{
			get
			{
				// Stays null when the page has no /Contents array, and callers such as
				// ExtractPageObjects test for that.
				byte[] result = null;
				PDFArray contents = ((PDFGraphicsContainer)this).GraphicsContainerObject.Dictionary.GetValue("/Contents", (PDFArray)null);
				if (contents != null)
				{
					MemoryStream memoryStream = new MemoryStream();
					for (int i = 0; i < contents.Length; i++)
					{
						PDFCosObject content = contents.cosObjectItem(i);
						// Streams carrying a /PDF4NET:Type key, such as the under canvas tagged in
						// the constructor, are left out, so only streams without that key are
						// joined.
						string text = content.Dictionary.GetValue("/PDF4NET:Type", "");
						if (text == "")
						{
							byte[] decodedStream = content.DecodedStream;
							memoryStream.Write(decodedStream, 0, decodedStream.Length);
							// A space byte (32) after each stream keeps the last token of one
							// stream from running into the first token of the next.
							memoryStream.WriteByte(32);
						}
					}
					result = memoryStream.ToArray();
					memoryStream.Close();
					memoryStream = null;
				}
				return result;
			}
		}

		internal PDFImportedPage(PDFCosObject rawPage, bool createPageCanvas)
			: base(rawPage, createPageCanvas)
		{
			if (createPageCanvas)
			{
				// The new stream is tagged /UnderCanvas so ContentStream skips it. It is inserted
				// at the front of /Contents so it is painted first, and it is bounded by the
				// visible box.
				underCanvas = new Graphics.PDFCanvas(this);
				((PDFBasicCanvas)underCanvas).RawStream.Dictionary.SetName("/PDF4NET:Type", "/UnderCanvas");
				PDFArray contents = ((PDFGraphicsContainer)this).GraphicsContainerObject.Dictionary.GetValue("/Contents", (PDFArray)null);
				contents.Insert(0, ((PDFBasicCanvas)underCanvas).RawStream);
				underCanvas.BoundingRectangle = ((CropBox != null) ? CropBox.ToArray() : MediaBox.ToArray());
			}
			// Page additional actions: /O is run when the page opens and /PC when it closes. Each
			// is turned into a PDFAction only when its dictionary exists.
			PDFDictionary additionalActions = rawPage.Dictionary.GetValue("/AA", (PDFDictionary)null);
			if (additionalActions != null)
			{
				PDFDictionary openActionDictionary = additionalActions.GetValue("/O", (PDFDictionary)null);
				if (openActionDictionary != null)
				{
					openAction = PDFAction.GetAction(openActionDictionary);
				}
				PDFDictionary closeActionDictionary = additionalActions.GetValue("/PC", (PDFDictionary)null);
				if (closeActionDictionary != null)
				{
					closeAction = PDFAction.GetAction(closeActionDictionary);
				}
			}
			// Inherited resources are copied into /Resources only when the page has none of its
			// own. The /ParentResources entry is then set to null in every case.
			if (rawPage.Dictionary["/ParentResources"] != null && rawPage.Dictionary["/Resources"] == null)
			{
				rawPage.Dictionary["/Resources"] = rawPage.Dictionary["/ParentResources"];
			}
			rawPage.Dictionary["/ParentResources"] = null;
		}

		/// <summary>
		/// Optional content groups of both canvases, under canvas first. The result is an empty
		/// array when Canvas is null; the three methods below follow the same rule with other layer
		/// lists.
		/// </summary>
		internal override PDFArray GetRenderableLayers()
		{
			PDFArray layers = new PDFArray();
			if (Canvas != null)
			{
				PDFArray underCanvasLayers = UnderCanvas.Layers.GetArrayOfOCGroups();
				for (int i = 0; i < underCanvasLayers.Length; i++)
				{
					layers.Add(underCanvasLayers[i]);
				}
				PDFArray canvasLayers = Canvas.Layers.GetArrayOfOCGroups();
				for (int i = 0; i < canvasLayers.Length; i++)
				{
					layers.Add(canvasLayers[i]);
				}
			}
			return layers;
		}

		/// <summary>
		/// Same merge as GetRenderableLayers, using each canvas's group hierarchy.
		/// </summary>
		internal override PDFArray GetBookmarksLayers()
		{
			PDFArray layers = new PDFArray();
			if (Canvas != null)
			{
				PDFArray underCanvasLayers = UnderCanvas.Layers.GetGroupsHierarchy();
				for (int i = 0; i < underCanvasLayers.Length; i++)
				{
					layers.Add(underCanvasLayers[i]);
				}
				PDFArray canvasLayers = Canvas.Layers.GetGroupsHierarchy();
				for (int i = 0; i < canvasLayers.Length; i++)
				{
					layers.Add(canvasLayers[i]);
				}
			}
			return layers;
		}

		/// <summary>
		/// Same merge, using each canvas's initially open layers.
		/// </summary>
		internal override PDFArray GetTransitionsLayers()
		{
			PDFArray layers = new PDFArray();
			if (Canvas != null)
			{
				PDFArray underCanvasLayers = UnderCanvas.Layers.GetInitialArrayOfOpenLayers();
				for (int i = 0; i < underCanvasLayers.Length; i++)
				{
					layers.Add(underCanvasLayers[i]);
				}
				PDFArray canvasLayers = Canvas.Layers.GetInitialArrayOfOpenLayers();
				for (int i = 0; i < canvasLayers.Length; i++)
				{
					layers.Add(canvasLayers[i]);
				}
			}
			return layers;
		}

		/// <summary>
		/// Same merge, using each canvas's initially closed layers.
		/// </summary>
		internal override PDFArray GetThumbnailsLayers()
		{
			PDFArray layers = new PDFArray();
			if (Canvas != null)
			{
				PDFArray underCanvasLayers = UnderCanvas.Layers.GetInitialArrayOfCloseLayers();
				for (int i = 0; i < underCanvasLayers.Length; i++)
				{
					layers.Add(underCanvasLayers[i]);
				}
				PDFArray canvasLayers = Canvas.Layers.GetInitialArrayOfCloseLayers();
				for (int i = 0; i < canvasLayers.Length; i++)
				{
					layers.Add(canvasLayers[i]);
				}
			}
			return layers;
		}

		/// <summary> Extracts all the images available on the page.</summary>
		/// <returns>An array of images available on the page.>. </returns>
		public Bitmap[] ExtractImages()
		{
			// The result is empty when the page has no /Resources. Only images reachable through
			// /XObject dictionaries are returned, including those inside Form XObjects.
			List<Bitmap> list = new List<Bitmap>();
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			if (resources != null)
			{
				CollectImages(resources, list);
			}
			return list.ToArray();
		}

		/// <summary> Extracts the objects drawn on the page: the images (as ExtractImages gives them) with the
		/// angle by which the page content turns each of them.</summary>
		/// <returns>The page objects, in the order of the page's image resources.</returns>
		public IEnumerable<GARSALIX.Components.PDF4NET.PageObjects.PDFPageObject> ExtractPageObjects()
		{
			// This is an iterator, so nothing runs until the caller enumerates it. Each
			// enumeration rereads the content stream and decodes the images again. Angles are
			// keyed by XObject resource name.
			Dictionary<string, double> angles = new Dictionary<string, double>();
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			byte[] content = ContentStream;
			if (content != null)
			{
				PDF.NET.Contents.Analysis.ImagePlacementCollector collector = new PDF.NET.Contents.Analysis.ImagePlacementCollector(content, resources);
				angles = collector.Collect();
				collector.Dispose();
			}
			// An image whose name has no recorded placement keeps an angle of 0.
			Bitmap[] images = ExtractImages();
			for (int i = 0; i < images.Length; i++)
			{
				double angle = 0.0;
				// The Tag holds the XObject key set in CollectImages, which ties each bitmap to
				// the collector's angle map.
				string name = images[i].Tag as string;
				if (name != null && angles.ContainsKey(name))
				{
					// The matrix angle is counterclockwise in page space; the page shows it turned
					// the other way, as Rotate90 turns a bitmap clockwise.
					angle = -Math.Round(angles[name]);
				}
				yield return new GARSALIX.Components.PDF4NET.PageObjects.PDFImagePageObject(images[i], angle);
			}
		}

		/// <summary> Replaces an image available on the page.</summary>
		/// <param name="imageID">The ID assigned to image  when it was inserted in the page. </param>
		/// <param name="newImage">A new image that should replace the old one. </param>
		/// <exception cref="T:System.ArgumentNullException">When imageID is null or empty.</exception>
		public void ReplaceImage(string imageID, PDFImage newImage)
		{
			if (string.IsNullOrEmpty(imageID))
			{
				throw new ArgumentNullException("imageID", "ImageID cannot be null or empty.");
			}
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			if (resources != null)
			{
				PDFDictionary xobjects = resources.GetValue("/XObject", (PDFDictionary)null);
				// Keys are stored with a leading slash, so "Im1" looks up "/Im1". Nothing happens
				// when there are no resources, no /XObject dictionary, or no such key.
				if (xobjects != null && xobjects["/" + imageID] != null)
				{
					xobjects["/" + imageID] = newImage.ImageObject;
				}
			}
		}

		/// <summary> Replaces an image available on the page.</summary>
		/// <param name="imageIndex">The index of the image within the page's images. </param>
		/// <param name="newImage">A new image that should replace the old one. </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">When imageIndex is out of the range.</exception>
		public void ReplaceImage(int imageIndex, PDFImage newImage)
		{
			if (imageIndex < 0)
			{
				throw new ArgumentOutOfRangeException("imageIndex", "ImageIndex cannot be less than zero.");
			}
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			if (resources == null)
			{
				return;
			}
			PDFDictionary xobjects = resources.GetValue("/XObject", (PDFDictionary)null);
			if (xobjects != null)
			{
				// The index counts every key of the page-level /XObject dictionary in Keys order,
				// forms included. When forms are present it can therefore differ from a position
				// in the ExtractImages array, which skips forms and recurses into them.
				int keyIndex = 0;
				string text = "";
				string[] keys = xobjects.Keys;
				foreach (string key in keys)
				{
					if (keyIndex == imageIndex)
					{
						text = key;
						break;
					}
					keyIndex++;
				}
				// No key was reached: with 3 keys, an index of 3 ends the loop without a match and
				// throws. A page without /Resources returns earlier without any error, whatever
				// the index.
				if (text == "")
				{
					throw new ArgumentOutOfRangeException("imageIndex", "imageIndex cannot be greater than number of images on the page.");
				}
				xobjects[text] = newImage.ImageObject;
			}
		}

		/// <summary> Extracts all text contents on page. Also the position of text extracted on page can be found using the PDFTextRun class.</summary>
		/// <returns>PDFTextRunCollection which conatins all the available text on page.</returns>
		public PDFTextRunCollection ExtractTextRuns()
		{
			Hashtable colorspaces = new Hashtable();
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			// Text runs are read from the joined content stream, so the under canvas is not
			// searched.
			PDF.NET.Contents.Analysis.TextExtractor extractor = new PDF.NET.Contents.Analysis.TextExtractor(ContentStream, resources, colorspaces);
			List<PDFTextRun> list = extractor.ExtractTextRuns();
			extractor.Dispose();
			for (int i = 0; i < list.Count; i++)
			{
				// The rotation angle of the text matrix is converted from radians to degrees, so a
				// result of π/2 gives an Orientation of 90.
				double dr = PdfContent.ContentOperatorWriter.GetRotationAngle(list[i].TextMatrix.Elements);
				list[i].Orientation = 180.0 * dr / Math.PI;
				PDFRectangle bounds = list[i].PDFBounds;
				// The corner returned by RotateCorner at minus the orientation replaces URX and
				// URY. Coordinates are then swapped where needed so that LLX ≤ URX and LLY ≤ URY.
				PdfContent.ContentOperatorWriter.RotateCorner(bounds.LLX, bounds.LLY, bounds.URX, bounds.URY, -list[i].Orientation, out double x, out double y);
				bounds.URX = x;
				if (bounds.LLX > bounds.URX)
				{
					double lLX = bounds.LLX;
					bounds.LLX = bounds.URX;
					bounds.URX = lLX;
				}
				bounds.URY = y;
				if (bounds.LLY > bounds.URY)
				{
					double lLY = bounds.LLY;
					bounds.LLY = bounds.URY;
					bounds.URY = lLY;
				}
				// Display bounds come from the PDF-space bounds through the page geometry, which
				// takes the page into account.
				list[i].DisplayBounds = PageGeometry.ToDisplayRectangle(list[i].PDFBounds, this);
				// Each glyph's bounds get the same corner rotation and reordering as its run,
				// using the run's orientation.
				for (int j = 0; j < list[i].Glyphs.Count; j++)
				{
					bounds = list[i].Glyphs[j].PDFBounds;
					PdfContent.ContentOperatorWriter.RotateCorner(bounds.LLX, bounds.LLY, bounds.URX, bounds.URY, -list[i].Orientation, out x, out y);
					bounds.URX = x;
					if (bounds.LLX > bounds.URX)
					{
						double lLX = bounds.LLX;
						bounds.LLX = bounds.URX;
						bounds.URX = lLX;
					}
					bounds.URY = y;
					if (bounds.LLY > bounds.URY)
					{
						double lLY = bounds.LLY;
						bounds.LLY = bounds.URY;
						bounds.URY = lLY;
					}
					list[i].Glyphs[j].DisplayBounds = PageGeometry.ToDisplayRectangle(list[i].Glyphs[j].PDFBounds, this);
				}
			}
			return new PDFTextRunCollection(list);
		}

		/// <summary> Extrcats the text contents of the page in a String.</summary>
		/// <returns>A string which contains all the text on the page.</returns>
		public string ExtractText()
		{
			StringBuilder stringBuilder = new StringBuilder();
			Matrix previousTextMatrix = null;
			double previousWidth = 0.0;
			PDFTextRunCollection textRuns = ExtractTextRuns();
			// Run positions are mapped through the visible box and the page rotation, so line and
			// gap tests work in the page's displayed orientation.
			Matrix pageTransform = new Matrix();
			PDFRectangle pageBox = CropBox;
			if (pageBox == null)
			{
				pageBox = MediaBox;
			}
			PageGeometry.BuildPageTransform(pageBox.LLX, pageBox.LLY, pageBox.URX, pageBox.URY, (int)Rotation, pageTransform);
			for (int i = 0; i < textRuns.Count; i++)
			{
				if (previousTextMatrix != null)
				{
					Matrix previousPosition = pageTransform.Clone();
					previousPosition.Multiply(previousTextMatrix, MatrixOrder.Prepend);
					Matrix currentPosition = pageTransform.Clone();
					currentPosition.Multiply(textRuns[i].TextMatrix, MatrixOrder.Prepend);
					// A line break is added when the vertical offsets differ by more than about
					// 0.9 × the current font size. With size 10, Y values of 700 and 688 differ by
					// 12, which is more than 9, so a newline is added. Otherwise a space is added
					// when the current X is more than about 0.3 × font size from the previous
					// run's X plus its width. With X 100 and width 50 the previous run ends at
					// 150, and a current X of 154 is 4 away, more than 3.
					if (Math.Abs(previousPosition.OffsetY - currentPosition.OffsetY) > 0.8999999761581421 * textRuns[i].FontSize)
					{
						stringBuilder.Append(Environment.NewLine);
					}
					else if (Math.Abs(currentPosition.OffsetX - (previousPosition.OffsetX + previousWidth)) > 0.30000001192092896 * textRuns[i].FontSize)
					{
						stringBuilder.Append(" ");
					}
				}
				stringBuilder.Append(textRuns[i].Text);
				previousTextMatrix = textRuns[i].TextMatrix;
				previousWidth = textRuns[i].PDFBounds.Width;
			}
			return stringBuilder.ToString();
		}

		private List<PDFTextSearchMatch> FindMatches(string searchText)
		{
			// Lowercasing here and in MatchText makes the search case-insensitive. A null text
			// throws at this point.
			searchText = searchText.ToLower();
			PDFTextRunCollection textRuns = ExtractTextRuns();
			List<PDFTextSearchMatch> list = MatchText(searchText, textRuns);
			CollectMatchedRuns(list, textRuns, searchText);
			return list;
		}

		private List<PDFTextSearchMatch> MatchText(string searchText, PDFTextRunCollection textRuns)
		{
			Matrix previousTextMatrix = null;
			double previousWidth = 0.0;
			Matrix pageTransform = new Matrix();
			double[] array = ((CropBox != null) ? CropBox.ToArray() : MediaBox.ToArray());
			PageGeometry.BuildPageTransform(array[0], array[1], array[2], array[3], (int)Rotation, pageTransform);
			int searchIndex = 0;
			PDFTextSearchMatch match = null;
			List<PDFTextSearchMatch> list = new List<PDFTextSearchMatch>();
			// An empty search text ends the loop at once, so no matches are returned. Runs are
			// separated with the same thresholds as ExtractText.
			for (int i = 0; i < textRuns.Count && searchText.Length > 0; i++)
			{
				bool separatedFromPrevious = false;
				if (previousTextMatrix != null)
				{
					Matrix previousPosition = pageTransform.Clone();
					previousPosition.Multiply(previousTextMatrix, MatrixOrder.Prepend);
					Matrix currentPosition = pageTransform.Clone();
					currentPosition.Multiply(textRuns[i].TextMatrix, MatrixOrder.Prepend);
					if (Math.Abs(previousPosition.OffsetY - currentPosition.OffsetY) > 0.8999999761581421 * textRuns[i].FontSize)
					{
						separatedFromPrevious = true;
					}
					else if (Math.Abs(currentPosition.OffsetX - (previousPosition.OffsetX + previousWidth)) > 0.30000001192092896 * textRuns[i].FontSize)
					{
						separatedFromPrevious = true;
					}
				}
				if (separatedFromPrevious)
				{
					// At a run break, whitespace in the search text is consumed by the break
					// itself. For "hello world" matched as far as "hello", the index moves past
					// the space to "w", and the hit continues in the next run.
					while (searchIndex < searchText.Length && (searchText[searchIndex] == ' ' || searchText[searchIndex] == '\r' || searchText[searchIndex] == '\n' || searchText[searchIndex] == '\t'))
					{
						searchIndex++;
					}
					// Whitespace that ends the search text is matched by the run break itself.
					if (searchIndex == searchText.Length)
					{
						// A pending partial match counts only when the search text had nothing
						// left but whitespace.
						if (match != null)
						{
							list.Add(match);
						}
						match = null;
						searchIndex = 0;
					}
				}
				string text = textRuns[i].Text.ToLower();
				for (int j = 0; j < text.Length; j++)
				{
					// A match object records the run and character where the first searched
					// character was found.
					if (text[j] == searchText[searchIndex])
					{
						if (match == null)
						{
							match = new PDFTextSearchMatch();
							match.MatchedTextRun = i;
							match.MatchPosition = j;
						}
						bool isMatch = true;
						// The comparison covers only what fits in the rest of this run, and the
						// remainder continues in later runs. Searching "abcdef" in run "xxabc" at
						// position 2 compares 3 characters, leaves the index at 3, and the next
						// run "def" completes the hit.
						int compareLength = Math.Min(text.Length - j, searchText.Length - searchIndex);
						for (int k = 0; k < compareLength; k++)
						{
							if (text[j + k] != searchText[searchIndex + k])
							{
								isMatch = false;
								match = null;
								if (searchIndex > 0)
								{
									// After a partial match from earlier runs fails, the current
									// character is tried again as a possible fresh start.
									j--;
								}
								searchIndex = 0;
								break;
							}
						}
						if (isMatch)
						{
							// Skips the characters just compared; the loop's increment then moves
							// to the next unread one.
							j += compareLength - 1;
							if (compareLength == searchText.Length - searchIndex)
							{
								list.Add(match);
								match = null;
								searchIndex = 0;
							}
							else
							{
								searchIndex += compareLength;
							}
						}
					}
					else
					{
						if (searchIndex > 0)
						{
							j--;
						}
						searchIndex = 0;
						match = null;
					}
				}
				previousTextMatrix = textRuns[i].TextMatrix;
				previousWidth = textRuns[i].PDFBounds.Width;
			}
			return list;
		}

		private void CollectMatchedRuns(List<PDFTextSearchMatch> matches, PDFTextRunCollection textRuns, string searchText)
		{
			for (int i = 0; i < matches.Count; i++)
			{
				// For each hit, runs are walked from the first matched one. Each run is cut with
				// BreakAt at the start position for the remaining length, and the pieces are kept.
				// text holds the part of the search string not yet covered.
				int remainingLength = searchText.Length;
				string text = searchText;
				int matchPosition = matches[i].MatchPosition;
				for (int j = matches[i].MatchedTextRun; j < textRuns.Count; j++)
				{
					PDFTextRun runPart = textRuns[j].BreakAt(matchPosition, remainingLength);
					if (runPart != null)
					{
						matches[i].TextRuns.Add(runPart);
						int runTextIndex = text.IndexOf(runPart.Text);
						text = text.Substring(runTextIndex + runPart.Text.Length);
					}
					// The remaining length drops by the characters this run supplied. Later runs
					// start at position 0. For example, "hello world" starting at 4 in "say hello"
					// leaves 11 − 5 = 6.
					remainingLength -= textRuns[j].Text.Length - matchPosition;
					matchPosition = 0;
					// The walk stops once the remaining length is used up or the whole search text
					// has been covered.
					if (remainingLength <= 0 || text.Length == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary> Search specific text on the page.</summary>
		/// <param name="text">Text that should searched on the page.</param>
		/// <returns>An instance of PDFSearchTextResultCollection which contains all found results.</returns>
		public PDFSearchTextResultCollection SearchText(string text)
		{
			// Returns null, not an empty collection, when nothing is found.
			PDFSearchTextResultCollection result = null;
			List<PDFTextSearchMatch> list = FindMatches(text);
			if (list.Count > 0)
			{
				List<PDFSearchTextResult> results = new List<PDFSearchTextResult>();
				for (int i = 0; i < list.Count; i++)
				{
					PDFSearchTextResult searchResult = new PDFSearchTextResult(list[i]);
					for (int j = 0; j < searchResult.TextRuns.Count; j++)
					{
						// Display bounds are set on each matched piece and each of its glyphs, as
						// ExtractTextRuns does for whole runs.
						searchResult.TextRuns[j].DisplayBounds = PageGeometry.ToDisplayRectangle(searchResult.TextRuns[j].PDFBounds, this);
						for (int k = 0; k < searchResult.TextRuns[j].Glyphs.Count; k++)
						{
							searchResult.TextRuns[j].Glyphs[k].DisplayBounds = PageGeometry.ToDisplayRectangle(searchResult.TextRuns[j].Glyphs[k].PDFBounds, this);
						}
					}
					results.Add(searchResult);
				}
				result = new PDFSearchTextResultCollection(results);
			}
			return result;
		}

		private void CollectImages(PDFDictionary resources, List<Bitmap> images)
		{
			// Pages or forms without an /XObject dictionary add nothing.
			PDFDictionary pDFDictionary = resources.GetValue("/XObject", (PDFDictionary)null);
			if (pDFDictionary == null)
			{
				return;
			}
			string[] keys = pDFDictionary.Keys;
			foreach (string pDFString in keys)
			{
				PDFCosObject pDFCosObject = pDFDictionary.GetValue(pDFString, (PDFCosObject)null);
				if (pDFCosObject == null)
				{
					continue;
				}
				// Form XObjects are not returned themselves; images in their own /Resources are
				// collected recursively, in key order.
				if (pDFCosObject.Dictionary.GetValue("/Subtype", "") == "/Form")
				{
					PDFDictionary pDFDictionary2 = pDFCosObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
					if (pDFDictionary2 != null)
					{
						CollectImages(pDFDictionary2, images);
					}
					continue;
				}
				// Every other XObject is decoded as an image. A null bitmap is skipped further
				// down.
				PDF4NETLibrary.Images.PDF4NETBitmapImage pDFObject = new PDF4NETLibrary.Images.PDF4NETBitmapImage(pDFCosObject);
				Bitmap bitmap = pDFObject.GetBitmap();
				// A red bold text is drawn at the top-left of the bitmap only when neither the
				// file-level nor the document serial check passes.
				bool flag = false;
				if (Document != null)
				{
					flag = Document.IsValidSerialNumber;
				}
				// The text drawn is the string decoded from the Base64 literal, used as a format
				// string with the assembly version's Major, Minor, Build and Revision.
				if (!PDFFile.IsValidSerialNumber && !flag)
				{
					string text = "";
					string bytes = Encoding.Default.GetString(Convert.FromBase64String(text));
					Version version = Assembly.GetExecutingAssembly().GetName().Version;
					bytes = string.Format(bytes, version.Major, version.Minor, version.Build, version.Revision);
					if (bitmap != null)
					{
						// GDI+ cannot create a Graphics on an indexed-format bitmap. Such images
						// are first copied into a new bitmap of the default format, and the
						// original is disposed and replaced.
						if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
						{
							Bitmap bitmap2 = new Bitmap(bitmap.Width, bitmap.Height);
							System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap2);
							graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
							Font font = new Font("Verdana", 16f, FontStyle.Bold, GraphicsUnit.Point);
							graphics.DrawString(bytes, font, Brushes.Red, 0f, 0f);
							font.Dispose();
							graphics.Dispose();
							bitmap.Dispose();
							bitmap = null;
							bitmap = bitmap2;
						}
						else if (bitmap.PixelFormat != Format32bppCmyk)
						{
							// Other non-indexed bitmaps are drawn on in place.
							System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromImage(bitmap);
							Font font2 = new Font("Verdana", 16f, FontStyle.Bold, GraphicsUnit.Point);
							graphics2.DrawString(bytes, font2, Brushes.Red, 0f, 0f);
							font2.Dispose();
							graphics2.Dispose();
						}
					}
				}
				if (bitmap != null)
				{
					// The Tag is the resource key within its own dictionary, so images inside
					// different forms can share a name.
					bitmap.Tag = pDFString;
					images.Add(bitmap);
				}
			}
		}

		/// <summary> Returns the color spaces used on the page.</summary>
		/// <returns> A <see cref="T:GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFColorSpaceCollection" /> object which represents a collection of <see cref="T:GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFColorSpace" /> objects available on the page.</returns>
		public PDFColorSpaceCollection ExtractColorSpaces()
		{
			// The result is empty when the page has no /Resources or no /ColorSpace entry. Form
			// XObject resources are not examined.
			List<PDFColorSpace> list = new List<PDFColorSpace>();
			PDFDictionary resources = Dictionary.GetValue("/Resources", (PDFDictionary)null);
			if (resources != null)
			{
				PDFDictionary pDFDictionary = resources.GetValue("/ColorSpace", (PDFDictionary)null);
				if (pDFDictionary != null)
				{
					string[] keys = pDFDictionary.Keys;
					foreach (string pDFString in keys)
					{
						// One color space is created per /ColorSpace key, in Keys order.
						PDFColorSpace item = PDFColorSpace.CreateColorSpace(pDFDictionary[pDFString]);
						list.Add(item);
					}
				}
			}
			return new PDFColorSpaceCollection(list);
		}
	}
}
