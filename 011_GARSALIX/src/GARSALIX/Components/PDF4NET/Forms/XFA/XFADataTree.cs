using System.Collections.Generic;
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// The data tree of an XFA form: the nodes of the &lt;xfa:data&gt; dataset, built from the form
    /// (to write the dataset) or from a dataset (to import its values).
    /// </summary>
    internal class XFADataTree
    {
        /// <summary>
        /// One data node: a group (subform, area) or a field with its canonical value.
        /// </summary>
        internal class Node
        {
            private List<Node> nodes = new List<Node>();

            internal string Name { get; set; }

            internal string CanonicalValue { get; set; }

            internal bool IsField { get; set; }

            internal Node Parent { get; set; }

            /// <summary>
            /// Position of the node among the siblings of the same name (0 for the first).
            /// </summary>
            internal int RelativeIndex { get; set; }

            internal List<Node> Nodes
            {
                get { return nodes; }
            }

            /// <summary>
            /// Writes the node and its children as dataset elements; a field writes its value, an
            /// image reference ("imagehref:" value) as the href attribute.
            /// </summary>
            internal void CreateDataset(XmlTextWriter writer)
            {
                writer.WriteStartElement(Name);
                if (IsField)
                {
                    if (CanonicalValue != null)
                    {
                        if (CanonicalValue.StartsWith("imagehref:"))
                        {
                            writer.WriteAttributeString("href", CanonicalValue.Substring("imagehref:".Length));
                        }
                        else
                        {
                            writer.WriteString(CanonicalValue);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        nodes[i].CreateDataset(writer);
                    }
                }
                writer.WriteEndElement();
            }
        }
    }
}
