/*
 * An ordered list of page sets that is also its own enumerator. GetEnumerator resets the single
 * cursor, currentIndex, and returns the collection itself, so each foreach starts at the first
 * item. All enumerations of the collection share and restart that cursor. MoveNext sets the cursor
 * back to -1 after the last item. Items are read by checked index or by exact name, and changes
 * are internal.
 */
using System;
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAPageSetCollection: IEnumerator, IEnumerable
    {
        private int currentIndex;
        private ArrayList pageSets;

        internal XFAPageSetCollection()
        {
            this.pageSets = new ArrayList();
            this.currentIndex = -1;
        }

        public int Count
        {
            get
            {
                return this.pageSets.Count;
            }
        }

        public XFAPageSet this[int index]
        {
            get
            {
                if (index < 0 || index >= this.pageSets.Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "The page set index is out of range.");
                }
                return (XFAPageSet)this.pageSets[index];
            }
        }

        /// <summary>
        /// A linear scan that returns the first page set whose Name equals name exactly, case
        /// included, or null if none does.
        /// </summary>
        public XFAPageSet this[string name]
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        public object Current
        {
            get
            {
                // Valid only after MoveNext has returned true; at -1 the ArrayList indexer throws
                // ArgumentOutOfRangeException.
                return this.pageSets[this.currentIndex];
            }
        }

        public bool MoveNext()
        {
            this.currentIndex++;
            if (this.currentIndex >= this.pageSets.Count)
            {
                this.Reset();
                return false;
            }
            return true;
        }

        public void Reset()
        {
            this.currentIndex = -1;
        }

        public IEnumerator GetEnumerator()
        {
            // Because of this reset, a foreach started inside another foreach over the same
            // collection also moves the outer loop back to the start.
            this.Reset();
            return this;
        }

        internal void Add(XFAPageSet pageSet)
        {
            this.Insert(this.pageSets.Count, pageSet);
        }

        internal void Insert(int index, XFAPageSet pageSet)
        {
            this.pageSets.Insert(index, pageSet);
        }

        internal void RemoveAt(int index)
        {
            this.pageSets.RemoveAt(index);
        }

        internal void Remove(XFAPageSet pageSet)
        {
            this.pageSets.Remove(pageSet);
        }

        internal void Clear()
        {
            this.pageSets.Clear();
        }

        internal int IndexOf(XFAPageSet pageSet)
        {
            return this.pageSets.IndexOf(pageSet);
        }
    }
}
