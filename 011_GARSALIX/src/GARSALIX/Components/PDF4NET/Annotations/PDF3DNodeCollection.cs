/*
 * Keeps a list of node wrappers and the parent dictionary's /NA array in step, so each insert,
 * replace, removal or clear done through the collection is also applied to the array. On
 * construction, the existing /NA entries are wrapped in order. /NA is created on demand by inserts
 * and replaces, and it is dropped once no nodes remain.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDF3DNodeCollection : System.Collections.ObjectModel.Collection<PDF3DNode>
    {
        private PDFDictionary parentDictionary;

        internal PDF3DNodeCollection(PDFDictionary parentDictionary)
        {
            this.parentDictionary = parentDictionary;

            PDFArray nodesArray = parentDictionary.GetValue("/NA", (PDFArray)null);
            if (nodesArray != null)
            {
                for (int i = 0; i < nodesArray.Length; i++)
                {
                    // Inline node dictionaries are wrapped in new objects and stored back into
                    // /NA, so later lookups by identity find them. Entries that are neither an
                    // object nor a dictionary are skipped.
                    PDFCosObject nodeObject = nodesArray.cosObjectItem(i);

                    if (nodeObject == null)
                    {
                        PDFDictionary nodeDictionary = nodesArray.dictItem(i);
                        if (nodeDictionary != null)
                        {
                            nodeObject = new PDFCosObject(nodeDictionary);
                            nodesArray[i] = nodeObject;
                        }
                    }

                    if (nodeObject != null)
                    {
                        PDF3DNode node = new PDF3DNode(nodeObject);
                        // Items.Add avoids the InsertItem override, which would otherwise insert
                        // nodes that are already in /NA again.
                        this.Items.Add(node);
                    }
                }
            }
        }

        protected override void InsertItem(int index, PDF3DNode newItem)
        {
            PDFArray nodesArray = this.parentDictionary.GetValue("/NA", (PDFArray)null);
            if (nodesArray == null)
            {
                nodesArray = new PDFArray();
                this.parentDictionary.SetValue("/NA", nodesArray);
            }

            // A node whose object is already present is ignored silently.
            if (nodesArray.IndexOf(newItem.EntityObject) == -1)
            {
                base.InsertItem(index, newItem);

                nodesArray.Insert(index, newItem.EntityObject);
            }
        }

        protected override void SetItem(int index, PDF3DNode newItem)
        {
            PDFArray nodesArray = this.parentDictionary.GetValue("/NA", (PDFArray)null);
            if (nodesArray == null)
            {
                nodesArray = new PDFArray();
                this.parentDictionary.SetValue("/NA", nodesArray);
            }

            // The /NA slot at this index is replaced without any duplicate check.
            base.SetItem(index, newItem);

            nodesArray[index] = newItem.EntityObject;
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before removal so that its object can then be removed from /NA by
            // identity.
            PDF3DNode removedItem = this[index];

            base.RemoveItem(index);

            PDFArray nodesArray = this.parentDictionary.GetValue("/NA", (PDFArray)null);
            if (nodesArray != null)
            {
                nodesArray.Remove(removedItem.EntityObject);
                // An emptied /NA is deleted so that no empty array is left behind.
                if (nodesArray.Length == 0)
                {
                    this.parentDictionary.RemoveObject("/NA");
                }
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            this.parentDictionary.RemoveObject("/NA");
        }
    }
}
