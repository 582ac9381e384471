using System;
using System.Collections;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Logical;
using GARSALIX.Components.PDF4NET.IO;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Filters;
using GARSALIX.Components.PDF4NET.Graphics.Images;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// Implements annotation collection.
	/// </summary>
	public sealed class PDFAnnotations : PDFObject, IEnumerator, IEnumerable
	{
		/// <summary>
		/// Every inserted annotation is pointed at this page, so it can write its /P reference.
		/// </summary>
		PDFPage page;
		/// <summary>
		/// Enumeration cursor. -1 means positioned before the first item.
		/// </summary>
		int currentIndex;
		private ArrayList annotations;

		internal PDFAnnotations(PDFPage page)
		{
			this.currentIndex = -1;
			this.annotations = new ArrayList();
			this.page = page;
		}

		internal PDFPage Page { get { return page; } set { page = value; } }

		internal ArrayList Annotations { get { return annotations; } }

		/// <summary>
		/// Get annotation count.
		/// </summary>
		public int Count
		{
			get
			{
				return annotations.Count;
			}
		}

		/// <summary>
		/// Gets or sets annotation at the specified index.
		/// </summary>
		public PDFAnnotation this[int index]
		{
			get
			{
				if (index < 0 || index >= annotations.Count)
				{
					throw new ArgumentOutOfRangeException("index", index, "The annotation index is out of range.");
				}
				return (PDFAnnotation)(annotations[index]);
			}
		}

		/// <summary>
		/// Gets a current element of the collection.
		/// </summary>
		public Object Current
		{
			get
			{
				// Valid only after MoveNext has returned true. At -1 the indexer throws.
				return (annotations[currentIndex]);
			}
		}

		/// <summary>
		/// Moves to next element of the collection.
		/// </summary>
		public bool MoveNext()
		{
			// When the end is reached, the cursor resets, so a later foreach over the same
			// collection starts again from the first item.
			currentIndex++;
			if (currentIndex >= annotations.Count)
			{
				Reset();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Resets the iterator, so that it is pointing to the beginning.
		/// </summary>
		public void Reset()
		{
			currentIndex = -1;
		}

		/// <summary>
		/// Get enumerator object.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Returns a separate enumerator over the list, so every enumeration has its own cursor.
			return (annotations.GetEnumerator());
		}

		/// <summary>
		/// Add annotation.
		/// </summary>
		public void Add(PDFAnnotation annotation)
		{
			Insert(annotations.Count, annotation);
		}

		/// <summary>
		/// Insert annotation at specified location.
		/// </summary>
		public void Insert(int index, PDFAnnotation annotation)
		{
			// Sets the page before adding, so the annotation already refers to this page when it
			// is added.
			annotation.Page = page;
			annotations.Insert(index, annotation);

			// A movie poster is registered as a document image XObject when inserted, so it is
			// written with the document. It is stored as RGB at quality 100 with no interpolation.
			if (annotation is PDFMovieAnnotation && (annotation as PDFMovieAnnotation).Poster != null)
			{
				PDFImage poster = (annotation as PDFMovieAnnotation).Poster;

				PDFImageXObject poterImageXObject = new PDFImageXObject(page.Document, poster.FileName, poster.Width, poster.Height, null, null, null);
				poterImageXObject.ColorSpaceType = PDFColorSpaceType.PDFDeviceRGBColorSpace;
				poterImageXObject.ImageQuality = 100;
				poterImageXObject.Interpolate = false;
				page.Document.XObjects.Add(poterImageXObject);

				poster.XObject = poterImageXObject;
			}
		}

		/// <summary>
		/// Remove annotation at specified location.
		/// </summary>
		public void RemoveAt(int index)
		{
			// Throws ArgumentOutOfRangeException for a bad index. Remove does nothing when the
			// annotation is not in the list.
			annotations.RemoveAt(index);
		}

		/// <summary>
		/// Remove annotation.
		/// </summary>
		public void Remove(PDFAnnotation annotation)
		{
			annotations.Remove(annotation);
		}
		/// <summary>
		/// Clear all annotations.
		/// </summary>
		public void Clear()
		{
			annotations.Clear();
		}
	}
}
