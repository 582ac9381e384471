/*
 * Keeps an ordered list of areas for a container, with lookup by position or by name and two ways
 * to iterate. The collection acts as its own enumerator through a shared cursor. GetEnumerator
 * instead returns an enumerator over a snapshot array, so foreach loops neither move that cursor
 * nor see later changes. Adding and removing are internal to the assembly.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAAreaCollection.
    /// </summary>
    public class XFAAreaCollection : IEnumerator, IEnumerable
    {
        /// <summary>
        /// Cursor for the IEnumerator members; -1 means before the first item, so Current is valid
        /// only after MoveNext has returned true.
        /// </summary>
        private int crtIndex;
        private ArrayList elements;

        internal XFAAreaCollection()
        {
            this.elements = new ArrayList();
            this.crtIndex = -1;
        }



        public int Count
        {
            get
            {
                return elements.Count;
            }
        }

        public XFAArea this[int index]
        {
            get
            {
                if (index < 0 || index >= elements.Count)
                {
                    throw new ArgumentOutOfRangeException("index",
                               index, "The area index is out of range.");
                }
                return (XFAArea)elements[index];
            }
        }
        /// <summary>
        /// Linear search returning the first area whose Name matches exactly, or null when none
        /// does; unnamed areas have an empty name.
        /// </summary>
        public XFAArea this[string name]
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                        return this[i];
                }
                return null;
            }
        }
        public object Current
        {
            get
            {
                return this.elements[this.crtIndex];
            }
        }
        /// <summary>
        /// Advances the shared cursor; once it passes the end the cursor is reset to -1, so the
        /// next MoveNext starts over from the first item.
        /// </summary>
        public bool MoveNext()
        {
            this.crtIndex++;
            if (this.crtIndex >= this.elements.Count)
            {
                this.Reset();
                return false;
            }
            return true;
        }
        public void Reset()
        {
            this.crtIndex = -1;
        }
        public IEnumerator GetEnumerator()
        {
            return this.elements.ToArray().GetEnumerator();
        }

        internal void Add(XFAArea area)
        {
            this.Insert(elements.Count, area);
        }
        internal void Insert(int index, XFAArea area)
        {
            this.elements.Insert(index, area);
        }
        internal void RemoveAt(int index)
        {
            this.elements.RemoveAt(index);
        }
        internal void Remove(XFAArea area)
        {
            this.elements.Remove(area);
        }
        internal void Clear()
        {
            this.elements.Clear();
        }

        internal int IndexOf(XFAArea area)
        {
            return elements.IndexOf(area);
        }
    }
}
