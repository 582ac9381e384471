/*
 * Keeps a list of cross-section wrappers and the parent dictionary's /SA array in step, so each
 * insert, replace, removal or clear done through the collection is applied to both. The
 * constructor reads any existing /SA entries and wraps each one without going through the
 * overridden insert. /SA is created on the first insert or replace and deleted when the collection
 * becomes empty.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDF3DCrossSectionCollection : System.Collections.ObjectModel.Collection<PDF3DCrossSection>
    {
        private PDFDictionary parentDictionary;

        internal PDF3DCrossSectionCollection(PDFDictionary parentDictionary)
        {
            this.parentDictionary = parentDictionary;

            PDFArray crossSectionsArray = parentDictionary.GetValue("/SA", (PDFArray)null);
            if (crossSectionsArray != null)
            {
                for (int i = 0; i < crossSectionsArray.Length; i++)
                {
                    // An entry can be an object or an inline dictionary. An inline dictionary is
                    // wrapped in a new object and written back into its slot, so the array and the
                    // wrapper share the same object that later IndexOf and Remove calls look for.
                    // Entries of any other kind are skipped.
                    PDFCosObject crossSectionObject = crossSectionsArray.cosObjectItem(i);
                    
                    if (crossSectionObject == null)
                    {
                        PDFDictionary crossSectionDictionary = crossSectionsArray.dictItem(i);
                        if (crossSectionDictionary != null)
                        {
                            crossSectionObject = new PDFCosObject(crossSectionDictionary);
                            crossSectionsArray[i] = crossSectionObject;
                        }
                    }

                    if (crossSectionObject != null)
                    {
                        PDF3DCrossSection crossSection = new PDF3DCrossSection(crossSectionObject);
                        // Adding through Items bypasses InsertItem, so existing entries are not
                        // inserted into /SA a second time.
                        this.Items.Add(crossSection);
                    }
                }
            }
        }

        protected override void InsertItem(int index, PDF3DCrossSection newItem)
        {
            PDFArray crossSectionsArray = this.parentDictionary.GetValue("/SA", (PDFArray)null);
            if (crossSectionsArray == null)
            {
                crossSectionsArray = new PDFArray();
                this.parentDictionary.SetValue("/SA", crossSectionsArray);
            }

            // If the same object is already in /SA, nothing happens: it is added neither to the
            // list nor to the array, and no exception is raised.
            if (crossSectionsArray.IndexOf(newItem.EntityObject) == -1)
            {
                base.InsertItem(index, newItem);

                crossSectionsArray.Insert(index, newItem.EntityObject);
            }
        }

        protected override void SetItem(int index, PDF3DCrossSection newItem)
        {
            PDFArray crossSectionsArray = this.parentDictionary.GetValue("/SA", (PDFArray)null);
            if (crossSectionsArray == null)
            {
                crossSectionsArray = new PDFArray();
                this.parentDictionary.SetValue("/SA", crossSectionsArray);
            }

            // Unlike InsertItem, there is no duplicate check here, and the slot at the same index
            // in /SA is overwritten.
            base.SetItem(index, newItem);

            crossSectionsArray[index] = newItem.EntityObject;
        }

        protected override void RemoveItem(int index)
        {
            // The item is captured before the base removal, because its object is needed
            // afterwards to find it in /SA by identity.
            PDF3DCrossSection removedItem = this[index];

            base.RemoveItem(index);

            PDFArray crossSectionsArray = this.parentDictionary.GetValue("/SA", (PDFArray)null);
            if (crossSectionsArray != null)
            {
                crossSectionsArray.Remove(removedItem.EntityObject);
                // When the last entry is removed, /SA is deleted rather than left as an empty
                // array.
                if (crossSectionsArray.Length == 0)
                {
                    this.parentDictionary.RemoveObject("/SA");
                }
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            this.parentDictionary.RemoveObject("/SA");
        }
    }
}
