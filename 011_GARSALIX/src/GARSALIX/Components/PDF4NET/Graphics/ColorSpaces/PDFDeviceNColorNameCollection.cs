/*
 * Keeps a list of colorant name strings in step with the PDF array of name objects it wraps, so
 * each insert, replace, remove or clear made through the collection is copied into that array.
 * Names are decoded from the array once when the collection is built, and each write encodes the
 * name again with a leading slash.
 */
using GARSALIX.Components.PDF4NET.Cos;
using System.Collections.ObjectModel;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Holds the names of the color components found in a DeviceN color space
	/// </summary>
	public class PDFDeviceNColorNameCollection : Collection<string>
	{
        private PDFArray rawNames;

        internal PDFDeviceNColorNameCollection(PDFArray rawNames)
		{
            this.rawNames = rawNames;
            int i = 0;
            for (int k = 0; k < rawNames.Length; k++)
            {
                PDFName n = rawNames[k] as PDFName;
                if (n != null)
                {
                    string name = PDFEncoder.DecodeString(n.Value.Substring(1));
                    // Calling the base insert directly fills the list without going through the
                    // override, which would otherwise insert the same name into the raw array a
                    // second time.
                    base.InsertItem(i, name);
                    ++i;
                }
            }
        }

        protected override void InsertItem(int index, string newItem)
        {
            base.InsertItem(index, newItem);
            this.rawNames.Insert(index, new PDFName("/" + PDFEncoder.EncodeString(newItem)));
        }

        protected override void SetItem(int index, string newItem)
        {
            base.SetItem(index, newItem);
            this.rawNames[index] = new PDFName("/" + PDFEncoder.EncodeString(newItem));
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.rawNames.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.rawNames.Clear();
        }
    }
}
