/*
 * An ordered list of page areas that is also its own enumerator: GetEnumerator returns the
 * collection itself, and the single cursor, currentIndex, is stored in it. Every enumeration of
 * the same collection therefore moves that one position. GetEnumerator does not reset the cursor,
 * so after a loop that is left early, the next loop resumes after the last item read. Items are
 * looked up by checked index or by name, and changes are internal.
 */
using System;
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAPageAreaCollection: IEnumerator, IEnumerable
    {
        private int currentIndex;
        private ArrayList pageAreas;

        internal XFAPageAreaCollection()
        {
            this.pageAreas = new ArrayList();
            this.currentIndex = -1;
        }

        public int Count
        {
            get
            {
                return this.pageAreas.Count;
            }
        }

        public XFAPageArea this[int index]
        {
            get
            {
                if (index < 0 || index >= this.pageAreas.Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "The page area index is out of range.");
                }
                return (XFAPageArea)this.pageAreas[index];
            }
        }

        /// <summary>
        /// A linear scan that returns the first page area whose Name equals name exactly, case
        /// included, or null if none does.
        /// </summary>
        public XFAPageArea this[string name]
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
                return this.pageAreas[this.currentIndex];
            }
        }

        /// <summary>
        /// After the last item the cursor goes back to -1, so a loop that runs to the end leaves
        /// the collection ready for the next enumeration.
        /// </summary>
        public bool MoveNext()
        {
            this.currentIndex++;
            if (this.currentIndex >= this.pageAreas.Count)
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
            return this;
        }

        internal void Add(XFAPageArea pageArea)
        {
            this.Insert(this.pageAreas.Count, pageArea);
        }

        internal void Insert(int index, XFAPageArea pageArea)
        {
            this.pageAreas.Insert(index, pageArea);
        }

        internal void RemoveAt(int index)
        {
            this.pageAreas.RemoveAt(index);
        }

        internal void Remove(XFAPageArea pageArea)
        {
            this.pageAreas.Remove(pageArea);
        }

        internal void Clear()
        {
            this.pageAreas.Clear();
        }

        internal int IndexOf(XFAPageArea pageArea)
        {
            return this.pageAreas.IndexOf(pageArea);
        }
    }
}
