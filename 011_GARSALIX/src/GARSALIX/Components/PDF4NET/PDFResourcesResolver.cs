using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Helpers for page resources and for placing canvas rectangles on a page.
	/// </summary>
	internal static class PDFResourcesResolver
	{
		/// <summary>
		/// Turns a rectangle given as the page is displayed (left, top, width, height; Y down
		/// from the top edge) into the page space that the canvas sets up (origin at the lower
		/// left corner of the displayed page, Y up). Example: on a page 792 high, top 10 and
		/// height 20 give lly 762 and ury 782.
		/// </summary>
		internal static PDFRectangle TranslateDisplayRectangleToPDFRectangle(DisplayRectangle displayRectangle, PDFPage page)
		{
			double ury = page.Height - displayRectangle.Top;
			double lly = ury - displayRectangle.Height;
			return new PDFRectangle(displayRectangle.Left, lly, displayRectangle.Left + displayRectangle.Width, ury);
		}

		/// <summary>
		/// Copies into target every resource of source that target does not have yet, category by
		/// category (/Font, /XObject ...). A null target starts as an empty dictionary.
		/// </summary>
		internal static PDFDictionary AppendResources(PDFDictionary target, PDFDictionary source)
		{
			if (target == null)
			{
				target = new PDFDictionary();
			}
			if (source == null)
			{
				return target;
			}
			foreach (string category in source.Keys)
			{
				PDFDictionary sourceEntries = source.GetDictionary(category, null);
				if (sourceEntries == null)
				{
					// /ProcSet and other plain entries are copied when missing.
					if (target.GetObject(category) == null)
					{
						target.SetObject(category, source.GetObject(category));
					}
					continue;
				}
				PDFDictionary targetEntries = target.GetDictionary(category, null);
				if (targetEntries == null)
				{
					targetEntries = new PDFDictionary();
					target.SetDictionary(category, targetEntries);
				}
				foreach (string key in sourceEntries.Keys)
				{
					if (targetEntries.GetObject(key) == null)
					{
						targetEntries.SetObject(key, sourceEntries.GetObject(key));
					}
				}
			}
			return target;
		}

		/// <summary>
		/// Gives each resource category that is stored as a reference to another object its own
		/// direct dictionary (a copy of the referenced one), so the page's resources can be
		/// changed without changing the resources shared with other pages.
		/// </summary>
		internal static void Resolve(PDFDictionary resources)
		{
			foreach (string category in resources.Keys)
			{
				PDFCosObject shared = resources.GetObject(category) as PDFCosObject;
				if (shared != null && shared.Dictionary != null)
				{
					PDFDictionary copy = new PDFDictionary();
					foreach (string key in shared.Dictionary.Keys)
					{
						copy.SetObject(key, shared.Dictionary.GetObject(key));
					}
					resources.SetDictionary(category, copy);
				}
			}
		}
	}
}
