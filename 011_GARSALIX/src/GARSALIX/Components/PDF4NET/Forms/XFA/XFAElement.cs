/*
 * Base of every XFA element, holding its links to the parent element, the owning form and the XML
 * node, its relative indexes, and its position, size and margins. GetAbsoluteBounds turns the
 * parent-relative position into page coordinates by walking up the parent chain. Clear drops the
 * three links so a torn-down tree no longer refers to the form or the document.
 */
using System.Xml;
using System.Drawing;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAElement.
    /// </summary>
    public abstract  class XFAElement
    {
        protected XFAElement parent;
        protected XFAForm form;
        protected XmlNode  xmlNode;
        /// <summary>
        /// Occurrence index among same-named XML nodes, assigned while the AcroForm field name is
        /// built.
        /// </summary>
        protected int relativeIndex;
        protected int dataRelativeIndex;
        /// <summary>
        /// Position relative to the parent's content origin, and the outer size before margins are
        /// removed.
        /// </summary>
        protected float x;
        protected float y;
        protected float width;
        protected float height;
        protected float topMargin;
        protected float bottomMargin;
        protected float leftMargin;
        protected float rightMargin;

        protected XFAElement()
        {
            // Starts at -1 until a data index is assigned.
            this.dataRelativeIndex = -1;
        }

        internal XFAElement Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        internal XFAForm Form
        {
            get
            {
                return this.form;
            }
            set
            {
                this.form = value;
            }
        }

        internal XmlNode Node
        {
            get
            {
                return this.xmlNode;
            }
            set
            {
                this.xmlNode = value;
            }
        }

        internal int RelativeIndex
        {
            get
            {
                return this.relativeIndex;
            }
            set
            {
                this.relativeIndex = value;
            }
        }

        internal int DataRelativeIndex
        {
            get
            {
                return this.dataRelativeIndex;
            }
            set
            {
                this.dataRelativeIndex = value;
            }
        }

        internal float X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        internal float Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        internal float Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }

        internal float Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        internal float TopMargin
        {
            get
            {
                return this.topMargin;
            }
            set
            {
                this.topMargin = value;
            }
        }

        internal float BottomMargin
        {
            get
            {
                return this.bottomMargin;
            }
            set
            {
                this.bottomMargin = value;
            }
        }

        internal float LeftMargin
        {
            get
            {
                return this.leftMargin;
            }
            set
            {
                this.leftMargin = value;
            }
        }

        internal float RightMargin
        {
            get
            {
                return this.rightMargin;
            }
            set
            {
                this.rightMargin = value;
            }
        }

        /// <summary>
        /// Returns the rectangle in absolute page coordinate system
        /// </summary>
        /// <returns>bounds of element in absolute page coordinate system</returns>
        internal RectangleF GetAbsoluteBounds()
        {
            // Each ancestor adds its own offset plus its left and top margins, so the result is
            // measured from the page origin. The element's own margins do not shift its position
            // but shrink the returned size. Example: x 10 inside a parent at X 20 with LeftMargin
            // 5, whose own parent sits at X 0 with no margin, gives 10 + 25 + 0 = 35.
            float x = this.x;
            float y = this.y;
            XFAElement parent = this.parent;
            while (parent != null)
            {
                x = x + parent.X + parent.LeftMargin;
                y = y + parent.Y + parent.TopMargin;

                parent = parent.Parent;
            }
            return new RectangleF(x, y, width - leftMargin - rightMargin, height - topMargin - bottomMargin);
        }

        /// <summary>
        /// Empty by default; fields write their access attribute and containers forward the call to
        /// their children.
        /// </summary>
        protected internal  virtual void UpdateTemplateDefinition ()
        {
        }

        protected internal virtual void Clear()
        {
            // Breaks the references to the node, form and parent; containers override this to
            // clear their children first.
            this.xmlNode = null;
            this.form = null;
            this.parent = null;
        }
    }
}
