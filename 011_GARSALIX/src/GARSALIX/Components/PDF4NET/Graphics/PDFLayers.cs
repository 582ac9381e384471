/*
 * Keeps a page's layers as an ordered list and walks them as a tree, because each layer's canvas
 * has its own nested Layers collection. Nearly every internal method handles a layer's canvas and
 * then calls the same method on that canvas's Layers, so results cover all depths, depth-first and
 * in list order. Counting methods add up per-canvas sizes. String methods join the fragments each
 * canvas returns. Stream methods hand every object the same Stream, and the (Stream, ref int) and
 * (Stream, ref long) forms let each write move a shared counter that the next write then sees.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>Represents the collection of layers on a page. This class cannot be inherited.</summary>
	/// <remarks>To create an instance of this class, call the <see cref="P:GARSALIX.Components.PDF4NET.PDFPage.Layers" />.</remarks>
	/// <category>Layers</category>
	/// <altgroup>Properties</altgroup>
	public sealed class PDFLayers : PDFObject, IEnumerator, IEnumerable
	{
		/// <summary>
		/// Page handed to every layer that Insert creates. Its Document is attached to imported
		/// content while that content is written in pdf4net_symbol00(Stream, ref int).
		/// </summary>
		private PDFPage page;

		/// <summary>
		/// Cursor for the IEnumerator members; -1 means before the first layer. It is shared by
		/// every caller of MoveNext, Current and Reset on this instance.
		/// </summary>
		private int position;

		/// <summary>
		/// PDFLayer objects in index order, which is also the order every walk in this class visits
		/// them. Only Insert adds to it, so every element is a PDFLayer created here.
		/// </summary>
		private ArrayList layers;

		internal PDFLayers(PDFPage page)
		{
			// Starting at -1 makes the first MoveNext land on index 0.
			position = -1;
			layers = new ArrayList();
			this.page = page;
		}

		internal PDFPage Page
		{
			get
			{
				return page;
			}
			set
			{
				// Only layers inserted after a set are built with the new page. Layers that
				// already exist received whichever page was current when they were created.
				page = value;
			}
		}

		/// <summary>Gets the number of layers in the collection.</summary>
		/// <value>An integer value specifying the number of layers in the collection.</value>
		/// <category>Layers</category>
		/// <altgroup>Properties</altgroup>
		public int Count
		{
			get
			{
				return layers.Count;
			}
		}

		/// <summary>Gets a layer from the collection.</summary>
		/// <value>A PDFLayer object representing the layer to get.</value>
		/// <category>Layers</category>
		/// <altgroup>Properties</altgroup>
		public PDFLayer this[int index]
		{
			get
			{
				// The explicit check reports the parameter name and the bad value. For example,
				// index 3 on a collection of 3 layers throws here instead of inside ArrayList.
				if (index < 0 || index >= layers.Count)
				{
					throw new ArgumentOutOfRangeException("index", index, "The index for the layer you are trying to access is out of range.");
				}
				return (PDFLayer)layers[index];
			}
		}

		public object Current
		{
			get
			{
				// No bounds check is made here. Reading before the first MoveNext (position -1) or
				// after MoveNext has returned false makes the ArrayList indexer throw
				// ArgumentOutOfRangeException.
				return layers[position];
			}
		}

		public bool MoveNext()
		{
			// The position grows on every call, even past the end. With 2 layers, calls return
			// true, true, false, false while position goes 0, 1, 2, 3, and only Reset brings it
			// back.
			position++;
			if (position >= layers.Count)
			{
				return false;
			}
			return true;
		}

		public void Reset()
		{
			position = -1;
		}

		/// <summary>
		/// Returns a new enumerator over the layers, so each walk has its own position.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// foreach uses this ArrayList enumerator, not the class's own position field, so a
			// foreach loop neither reads nor disturbs MoveNext/Current state. Changing the list
			// during such a loop makes that enumerator throw InvalidOperationException.
			return layers.GetEnumerator();
		}

		/// <summary>Adds a layer.</summary>
		/// <param name="name">The name of the layer.</param>
		/// <returns>A PDFLayer object specifying the layer created.</returns>
		/// <category>Layers</category>
		/// <altgroup>Methods</altgroup>
		public PDFLayer Add(string name)
		{
			// Appending is an insert at index Count, so both entry points build layers the same
			// way.
			return Insert(layers.Count, name);
		}

		/// <summary>Inserts a layer at the specified position.</summary>
		/// <param name="index">The position.</param>
		/// <param name="name">The name of the layer.</param>
		/// <returns>A PDFLayer object specifying the layer created.</returns>
		/// <category>Layers</category>
		/// <altgroup>Methods</altgroup>
		public PDFLayer Insert(int index, string name)
		{
			// The new layer gets this collection's page. Names are not checked, so duplicates and
			// null are accepted.
			PDFLayer pDFLayer = new PDFLayer(page);
			pDFLayer.Name = name;
			// ArrayList.Insert accepts 0 through Count inclusive; any other index throws and no
			// layer is added.
			layers.Insert(index, pDFLayer);
			return pDFLayer;
		}

		/// <summary>Removes a layer.</summary>
		/// <param name="layer">A PDFLayer object specifying the layer to remove.</param>
		/// <returns>A bool value specifying whether the layer has been removed.</returns>
		/// <category>Layers</category>
		/// <altgroup>Methods</altgroup>
		public bool Remove(PDFLayer layer)
		{
			// IndexOf finds the layer with Equals. A layer not in the list, null included, returns
			// false and leaves the list unchanged.
			if (layers.IndexOf(layer) != -1)
			{
				// Removes only the first match. Layers after it shift down one index.
				layers.Remove(layer);
				return true;
			}
			return false;
		}

		/// <summary>Removes the layer at the specifed position.</summary>
		/// <param name="index">The position.</param>
		/// <category>Layers</category>
		/// <altgroup>Methods</altgroup>
		public void RemoveAt(int index)
		{
			// There is no check of its own, so an out-of-range index raises ArrayList's
			// ArgumentOutOfRangeException.
			layers.RemoveAt(index);
		}

		internal int pdf4net_symbol00(PDFLayer layer)
		{
			// Searches only the direct layers of this collection, not nested ones, and returns -1
			// when the layer is absent.
			return layers.IndexOf(layer);
		}

		/// <summary>
		/// Adds each canvas's pdf4net_symbol03() value to the same total from its nested layers.
		/// For example, two layers whose canvases give 2 and 1, where the first has one nested
		/// layer giving 4, yield 2 + 4 + 1 = 7.
		/// </summary>
		internal int pdf4net_symbol00()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03();
				total += layer.Canvas.Layers.pdf4net_symbol00();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Same recursive sum as above, but using each canvas's pdf4net_symbol06() value.
		/// </summary>
		internal int pdf4net_symbol01()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06();
				total += layer.Canvas.Layers.pdf4net_symbol01();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Recursive sum of the sizes of each canvas's pdf4net_symbol01() list.
		/// </summary>
		internal int pdf4net_symbol04()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol01().Count;
				total += layer.Canvas.Layers.pdf4net_symbol04();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Recursive sum of the sizes of each canvas's pdf4net_symbol03() list, read through the
		/// PDFBasicCanvas cast.
		/// </summary>
		internal int pdf4net_symbol05()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03().Count;
				total += layer.Canvas.Layers.pdf4net_symbol05();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Recursive sum of the sizes of each canvas's pdf4net_symbol06() list.
		/// </summary>
		internal int pdf4net_symbol06()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06().Count;
				total += layer.Canvas.Layers.pdf4net_symbol06();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Recursive sum of the sizes of each canvas's pdf4net_symbol07() list.
		/// </summary>
		internal int pdf4net_symbol07()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07().Count;
				total += layer.Canvas.Layers.pdf4net_symbol07();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Counts nested layers at every depth below this collection, not the direct layers
		/// themselves. For example, 2 direct layers where the first holds 3 nested layers, one of
		/// which holds 1 more, gives 3 + 1 = 4.
		/// </summary>
		internal int pdf4net_symbol08()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += layer.Canvas.Layers.Count;
				total += layer.Canvas.Layers.pdf4net_symbol08();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Recursive sum of the sizes of pdf4net_symbol03() read directly from Canvas, without the
		/// PDFBasicCanvas cast.
		/// </summary>
		internal int pdf4net_symbol09()
		{
			int total = 0;
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				total += layer.Canvas.pdf4net_symbol03().Count;
				total += layer.Canvas.Layers.pdf4net_symbol09();
				index++;
			}
			return total;
		}

		/// <summary>
		/// Mode 0 takes only hidden layers, mode 1 only visible ones, and mode 2 all of them. Any
		/// other mode adds nothing but still descends. Each match adds "N 0 R ", where N is the
		/// number of the layer's own object. Nested layers are filtered by their own Visible flag,
		/// whatever their parent's is.
		/// </summary>
		internal string pdf4net_symbol00(int mode)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				if (mode == 0 && !layer.Visible)
				{
					// For example, with a visible layer A and a hidden layer B whose object number
					// is 12, mode 0 returns only "12 0 R ".
					stringBuilder.AppendFormat("{0} 0 R ", ((PDFBaseObject)layer.pdf4net_symbol00()).pdf4net_symbol00());
				}
				if (mode == 1 && layer.Visible)
				{
					stringBuilder.AppendFormat("{0} 0 R ", ((PDFBaseObject)layer.pdf4net_symbol00()).pdf4net_symbol00());
				}
				if (mode == 2)
				{
					stringBuilder.AppendFormat("{0} 0 R ", ((PDFBaseObject)layer.pdf4net_symbol00()).pdf4net_symbol00());
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol00(mode));
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Per layer, the nested layers' output is placed between the canvas's pdf4net_symbol08()
		/// and pdf4net_symbol09() fragments, so children end up enclosed by their parent's pair.
		/// </summary>
		internal string dhz()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.pdf4net_symbol08());
				stringBuilder.Append(layer.Canvas.Layers.dhz());
				stringBuilder.Append(layer.Canvas.pdf4net_symbol09());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The parent canvas's dms() fragment comes before the fragments of all its descendants.
		/// The next six methods follow the same parent-first order with a different canvas call.
		/// </summary>
		internal string dib()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dms());
				stringBuilder.Append(layer.Canvas.Layers.dib());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dmu() output.
		/// </summary>
		internal string did()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dmu());
				stringBuilder.Append(layer.Canvas.Layers.did());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dmw() output.
		/// </summary>
		internal string die()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dmw());
				stringBuilder.Append(layer.Canvas.Layers.die());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dmy() output.
		/// </summary>
		internal string dif()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dmy());
				stringBuilder.Append(layer.Canvas.Layers.dif());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dna() output.
		/// </summary>
		internal string dig()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dna());
				stringBuilder.Append(layer.Canvas.Layers.dig());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dnb() output.
		/// </summary>
		internal string dih()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dnb());
				stringBuilder.Append(layer.Canvas.Layers.dih());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Parent-first concatenation of each canvas's dnc() output.
		/// </summary>
		internal string dii()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dnc());
				stringBuilder.Append(layer.Canvas.Layers.dii());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// For each item in a canvas's pdf4net_symbol03() list, the imported content's
		/// pdf4net_symbol01() list is turned into one line per entry. Every item must be a
		/// pdf4net_symbol07.pdf4net_symbol021, and every entry must hold a
		/// pdf4net_symbol06.pdf4net_symbol021, or the casts throw.
		/// </summary>
		internal string pdf4net_symbol001()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					// A null list is skipped. An empty list also writes nothing, but through the
					// loop bound.
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol01() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol01().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol01()[j];
							pdf4net_symbol06.pdf4net_symbol021 resource = (pdf4net_symbol06.pdf4net_symbol021)entry.pdf4net_symbol00();
							// The first field formats the object from entry.pdf4net_symbol00(),
							// and the second is that same object's number. An object formatting as
							// K and numbered 15 gives "K 15 0 R" and a newline.
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol001());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same line-per-entry walk as pdf4net_symbol001, over the imported content's
		/// pdf4net_symbol05() list. Its entries must hold pdf4net_symbol04.o objects.
		/// </summary>
		internal string pdf4net_symbol011()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol05() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol05().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol05()[j];
							pdf4net_symbol04.o resource = (pdf4net_symbol04.o)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol011());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same walk over the pdf4net_symbol06() list, whose entries must hold
		/// pdf4net_symbol03.pdf4net_symbol011 objects.
		/// </summary>
		internal string pdf4net_symbol021()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol06() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol06().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol06()[j];
							pdf4net_symbol03.pdf4net_symbol011 resource = (pdf4net_symbol03.pdf4net_symbol011)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol021());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same walk over the pdf4net_symbol09() list, whose entries must hold
		/// pdf4net_symbol021.pdf4net_symbol05 objects.
		/// </summary>
		internal string pdf4net_symbol031()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol09() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol09().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol09()[j];
							pdf4net_symbol021.pdf4net_symbol05 resource = (pdf4net_symbol021.pdf4net_symbol05)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol031());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same walk over the bcg() list, whose entries must hold pdf4net_symbol04.pdf4net_symbol08
		/// objects.
		/// </summary>
		internal string pdf4net_symbol041()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().bcg() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().bcg().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().bcg()[j];
							pdf4net_symbol04.pdf4net_symbol08 resource = (pdf4net_symbol04.pdf4net_symbol08)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol041());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same walk over the pdf4net_symbol08() list, whose entries must hold
		/// pdf4net_symbol001.pdf4net_symbol08 objects.
		/// </summary>
		internal string pdf4net_symbol051()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol08() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol08().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol08()[j];
							pdf4net_symbol001.pdf4net_symbol08 resource = (pdf4net_symbol001.pdf4net_symbol08)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol051());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Same walk over the pdf4net_symbol001() list, whose entries must hold
		/// pdf4net_symbol031.pdf4net_symbol00 objects.
		/// </summary>
		internal string pdf4net_symbol061()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
				{
					pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
					PDFImportedContent pDFImportedContent = importedPage.pdf4net_symbol00();
					if (pDFImportedContent.pdf4net_symbol00().pdf4net_symbol001() != null)
					{
						for (int j = 0; j < pDFImportedContent.pdf4net_symbol00().pdf4net_symbol001().Count; j++)
						{
							pdf4net_symbol011.pdf4net_symbol02 entry = (pdf4net_symbol011.pdf4net_symbol02)pDFImportedContent.pdf4net_symbol00().pdf4net_symbol001()[j];
							pdf4net_symbol031.pdf4net_symbol00 resource = (pdf4net_symbol031.pdf4net_symbol00)entry.pdf4net_symbol00();
							stringBuilder.AppendFormat("{0} {1} 0 R\n", entry.pdf4net_symbol00(), ((PDFBaseObject)resource).pdf4net_symbol00());
						}
					}
				}
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol061());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes every imported item on every canvas, sharing number so each write sees the value
		/// left by the one before. The Count check only skips the loop when the list is empty.
		/// </summary>
		internal void pdf4net_symbol00(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				if (layer.Canvas.pdf4net_symbol03().Count > 0)
				{
					for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
					{
						pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
						// The document comes from this collection's page field. A nested
						// collection uses its own page here, not its parent's.
						importedPage.pdf4net_symbol00().pdf4net_symbol05(page.Document);
						// The write happens while the document is attached. It is cleared on the
						// next line, so the imported object keeps it only for this call.
						importedPage.pdf4net_symbol00().pdf4net_symbol02(stream, ref number);
						((PDFImportedObject)importedPage.pdf4net_symbol00()).pdf4net_symbol05((PDFDocument)null);
					}
				}
				layer.Canvas.Layers.pdf4net_symbol00(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only counterpart of the walk above. It calls pdf4net_symbol03(stream) on each
		/// imported item and attaches no document.
		/// </summary>
		internal void pdf4net_symbol00(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				if (layer.Canvas.pdf4net_symbol03().Count > 0)
				{
					for (int i = 0; i < layer.Canvas.pdf4net_symbol03().Count; i++)
					{
						pdf4net_symbol07.pdf4net_symbol021 importedPage = (pdf4net_symbol07.pdf4net_symbol021)layer.Canvas.pdf4net_symbol03()[i];
						importedPage.pdf4net_symbol00().pdf4net_symbol03(stream);
					}
				}
				layer.Canvas.Layers.pdf4net_symbol00(stream);
				index++;
			}
		}

		/// <summary>
		/// Per layer, canvas pdf4net_symbol02 runs first, then all nested layers, then canvas
		/// pdf4net_symbol00, all on one number. Reordering these calls changes which values each
		/// step sees.
		/// </summary>
		internal void pdf4net_symbol01(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.pdf4net_symbol02(stream, ref number);
				layer.Canvas.Layers.pdf4net_symbol01(stream, ref number);
				layer.Canvas.pdf4net_symbol00(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only counterpart with the same order: canvas pdf4net_symbol00, then nested
		/// layers, then canvas pdf4net_symbol01.
		/// </summary>
		internal void pdf4net_symbol01(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.pdf4net_symbol00(stream);
				layer.Canvas.Layers.pdf4net_symbol01(stream);
				layer.Canvas.pdf4net_symbol01(stream);
				index++;
			}
		}

		/// <summary>
		/// Writes each layer's own object, whose number is what the "N 0 R" references from
		/// pdf4net_symbol00(int mode) use, and then its nested layers, all on the shared number.
		/// </summary>
		internal override void pdf4net_symbol02(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.pdf4net_symbol00().pdf4net_symbol02(stream, ref number);
				layer.Canvas.Layers.pdf4net_symbol02(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only counterpart that passes each layer's own object and then its nested layers
		/// to pdf4net_symbol03.
		/// </summary>
		internal override void pdf4net_symbol03(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.pdf4net_symbol00().pdf4net_symbol03(stream);
				layer.Canvas.Layers.pdf4net_symbol03(stream);
				index++;
			}
		}

		/// <summary>
		/// Writes the brushes in each canvas's pdf4net_symbol03() list. Any brush that is not a
		/// PDFHatchBrush is cast to PDFGradientBrush, so other brush types throw
		/// InvalidCastException.
		/// </summary>
		internal void pdf4net_symbol04(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03().Count; i++)
				{
					if (((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03()[i] is PDFHatchBrush)
					{
						PDFHatchBrush pDFHatchBrush = (PDFHatchBrush)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03()[i];
						((pdf4net_symbol08.pdf4net_symbol021)pDFHatchBrush.pdf4net_symbol00()).pdf4net_symbol00(pDFHatchBrush.Color);
						pDFHatchBrush.pdf4net_symbol00().pdf4net_symbol00(((PDFBasicCanvas)layer.Canvas).pdf4net_symbol00().Document);
						pDFHatchBrush.pdf4net_symbol00().pdf4net_symbol02(stream, ref number);
						pDFHatchBrush.pdf4net_symbol00().pdf4net_symbol00((PDFDocument)null);
					}
					else
					{
						// Gradient brushes use the same attach, write, detach steps through their
						// PDFCustomBrush inner object, without a color step.
						PDFGradientBrush pDFGradientBrush = (PDFGradientBrush)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03()[i];
						((PDFCustomBrush)pDFGradientBrush).pdf4net_symbol00().pdf4net_symbol00(((PDFBasicCanvas)layer.Canvas).pdf4net_symbol00().Document);
						((PDFCustomBrush)pDFGradientBrush).pdf4net_symbol00().pdf4net_symbol02(stream, ref number);
						((PDFCustomBrush)pDFGradientBrush).pdf4net_symbol00().pdf4net_symbol00((PDFDocument)null);
					}
				}
				layer.Canvas.Layers.pdf4net_symbol04(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only pass over the same brush list. Here every brush must cast to PDFCustomBrush.
		/// </summary>
		internal void pdf4net_symbol04(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03().Count; i++)
				{
					PDFCustomBrush pDFCustomBrush = (PDFCustomBrush)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol03()[i];
					pDFCustomBrush.pdf4net_symbol00().pdf4net_symbol03(stream);
				}
				layer.Canvas.Layers.pdf4net_symbol04(stream);
				index++;
			}
		}

		/// <summary>
		/// Writes every pdf4net_symbol04.pdf4net_symbol031 item from each canvas's
		/// pdf4net_symbol06() list, then the nested layers, on the shared number.
		/// </summary>
		internal void pdf4net_symbol05(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06().Count; i++)
				{
					pdf4net_symbol04.pdf4net_symbol031 item = (pdf4net_symbol04.pdf4net_symbol031)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06()[i];
					item.pdf4net_symbol02(stream, ref number);
				}
				layer.Canvas.Layers.pdf4net_symbol05(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only counterpart that calls pdf4net_symbol03 on the same items.
		/// </summary>
		internal void pdf4net_symbol05(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06().Count; i++)
				{
					pdf4net_symbol04.pdf4net_symbol031 item = (pdf4net_symbol04.pdf4net_symbol031)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol06()[i];
					item.pdf4net_symbol03(stream);
				}
				layer.Canvas.Layers.pdf4net_symbol05(stream);
				index++;
			}
		}

		/// <summary>
		/// Writes the color spaces in each canvas's pdf4net_symbol07() list. Entries of type
		/// PDFImportedSeparationColorSpace are skipped, and every other entry must be a
		/// PDFBaseColorSpace.
		/// </summary>
		internal void pdf4net_symbol06(Stream stream, ref int number)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07().Count; i++)
				{
					if (!(((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07()[i] is GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFImportedSeparationColorSpace))
					{
						GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFBaseColorSpace pDFBaseColorSpace = (GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFBaseColorSpace)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07()[i];
						pDFBaseColorSpace.pdf4net_symbol02(stream, ref number);
					}
				}
				layer.Canvas.Layers.pdf4net_symbol06(stream, ref number);
				index++;
			}
		}

		/// <summary>
		/// Stream-only counterpart with the same PDFImportedSeparationColorSpace skip, so both
		/// passes handle exactly the same entries.
		/// </summary>
		internal void pdf4net_symbol06(Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				for (int i = 0; i < ((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07().Count; i++)
				{
					if (!(((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07()[i] is GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFImportedSeparationColorSpace))
					{
						GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFBaseColorSpace pDFBaseColorSpace = (GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFBaseColorSpace)((PDFBasicCanvas)layer.Canvas).pdf4net_symbol07()[i];
						pDFBaseColorSpace.pdf4net_symbol03(stream);
					}
				}
				layer.Canvas.Layers.pdf4net_symbol06(stream);
				index++;
			}
		}

		/// <summary>
		/// Nested collections are emptied before their parent canvas runs pdf4net_symbol04, deepest
		/// first. This collection is cleared last, so Count is 0 afterwards.
		/// </summary>
		internal void dia()
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.Layers.dia();
				layer.Canvas.pdf4net_symbol04();
				index++;
			}
			layers.Clear();
		}

		/// <summary>
		/// Per layer, canvas dne runs, then the nested layers, then canvas dng, giving the same
		/// enclosing order as dhz.
		/// </summary>
		internal void dic()
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.dne();
				layer.Canvas.Layers.dic();
				layer.Canvas.dng();
				index++;
			}
		}

		/// <summary>
		/// The same value reaches every canvas at every depth, each parent before its children.
		/// </summary>
		internal void dij(int value)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.pdf4net_symbol00(value);
				layer.Canvas.Layers.dij(value);
				index++;
			}
		}

		/// <summary>
		/// The object number and generation are passed unchanged to each call, while offset is
		/// shared by ref so each write can move it forward for the next one. The order is canvas
		/// pdf4net_symbol01, nested layers, then canvas pdf4net_symbol03.
		/// </summary>
		internal void pdf4net_symbol00(int objectNumber, ref long offset, int generation)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.pdf4net_symbol01(objectNumber, ref offset, generation);
				layer.Canvas.Layers.pdf4net_symbol00(objectNumber, ref offset, generation);
				layer.Canvas.pdf4net_symbol03(objectNumber, ref offset, generation);
				index++;
			}
		}

		/// <summary>
		/// Joins canvas dnh(), then the nested output, then canvas pdf4net_symbol06(), so each
		/// layer's children are enclosed between its two fragments.
		/// </summary>
		internal string pdf4net_symbol071()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				stringBuilder.Append(layer.Canvas.dnh());
				stringBuilder.Append(layer.Canvas.Layers.pdf4net_symbol071());
				stringBuilder.Append(layer.Canvas.pdf4net_symbol06());
				index++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Every canvas at every depth gets the same document and stream: canvas pdf4net_symbol01
		/// first, then the nested layers, then canvas pdf4net_symbol03.
		/// </summary>
		internal void pdf4net_symbol00(PDFDocument document, Stream stream)
		{
			int index = 0;
			while (index < layers.Count)
			{
				PDFLayer layer = (PDFLayer)layers[index];
				layer.Canvas.pdf4net_symbol01(document, stream);
				layer.Canvas.Layers.pdf4net_symbol00(document, stream);
				layer.Canvas.pdf4net_symbol03(document, stream);
				index++;
			}
		}
	}
}
