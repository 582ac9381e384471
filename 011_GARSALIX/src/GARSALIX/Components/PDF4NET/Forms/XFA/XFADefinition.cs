using System.Collections.Generic;
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Represents a node in XFA definition tree.
    /// Gives the possiblity to represent the XFA definition in the required format.
    /// </summary>
    /// <remarks>
    /// A non-field node is written as an element enclosing the elements of its child nodes.
    /// A field node is written as a simple textual element holding its canonical value.
    /// </remarks>
    internal class XFADefinition
    {       
        private string name;
        private string canonicalValue;
        /// <summary>
        /// The value is stored here but never read by Write.
        /// </summary>
        private int relativeIndex;
        private bool isField;
        /// <summary>
        /// The parent link is set by the caller; adding to Nodes does not set it.
        /// </summary>
        private XFADefinition parent;

        private List<XFADefinition> nodes;

        internal XFADefinition ()
        {
            nodes = new List<XFADefinition> ();
        }

        internal string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        internal string CanonicalValue
        {
            get
            {
                return canonicalValue;
            }
            set
            {
                canonicalValue = value;
            }
        }

        internal int RelativeIndex
        {
            get
            {
                return relativeIndex;
            }
            set
            {
                relativeIndex = value;
            }
        }

        internal bool IsField
        {
            get
            {
                return isField;
            }
            set
            {
                isField = value;
            }
        }

        internal XFADefinition Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        internal List<XFADefinition> Nodes
        {
            get
            {
                return nodes;
            }
        }

        internal void Write (XmlTextWriter textWriter)
        {
            // A field writes one element whose text is its canonical value and has no children; a
            // null value gives an empty element.
            if ( isField ) //simple, textual node
            {
                textWriter.WriteElementString (name, canonicalValue);
            }
            else //explore fields under this node
            {
                textWriter.WriteStartElement (name);

                // Children are written in list order, so the order of Nodes is the order of the
                // XML written.
                for (int i=0; i<nodes.Count; i++)
                {
                    nodes[i].Write (textWriter);
                }

                textWriter.WriteEndElement ();
            }
        }

    }
}
