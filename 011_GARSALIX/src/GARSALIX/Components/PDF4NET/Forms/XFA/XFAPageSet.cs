/*
 * A template node for a page set, holding nested page sets and page areas in two collections. Load
 * builds the subtree recursively from XML, and each new page set adds itself to a parent page set
 * or subform. UpdateTemplateDefinition, SaveToDataset and AddDataNodes recurse into page sets
 * first, then page areas. SaveToDataset and AddDataNodes add a level of their own only when the
 * page set has a name.
 */
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAPageSet: XFABasicContainer
    {
        /// <summary>
        /// Both lists are created in the constructor and set to null by Clear.
        /// </summary>
        protected XFAPageSetCollection pageSets;
        protected XFAPageAreaCollection pageAreas;

        internal XFAPageSet()
        {
            this.pageSets = new XFAPageSetCollection();
            this.pageAreas = new XFAPageAreaCollection();
        }

        public XFAPageSetCollection PageSets
        {
            get
            {
                return this.pageSets;
            }
        }

        public XFAPageAreaCollection PageAreas
        {
            get
            {
                return this.pageAreas;
            }
        }

        /// <summary>
        /// Clears every child page set and page area first, then the lists, and finally the base.
        /// Afterwards PageSets and PageAreas return null, so the object cannot be traversed again.
        /// </summary>
        protected internal override void Clear()
        {
            for (int i = 0; i < this.pageSets.Count; i++)
            {
                this.pageSets[i].Clear();
            }
            this.pageSets.Clear();
            this.pageSets = null;

            for (int i = 0; i < this.pageAreas.Count; i++)
            {
                this.pageAreas[i].Clear();
            }
            this.pageAreas.Clear();
            this.pageAreas = null;

            base.Clear();
        }

        internal static XFAPageSet Load(XmlNode node, XFAForm form, XFAElement parent)
        {
            XFAPageSet pageSet = new XFAPageSet();
            pageSet.Form = form;
            pageSet.Parent = parent;
            pageSet.Node = node;

            // A page set with any other kind of parent is not added to a collection here, although
            // its Parent is still set.
            if (parent is XFAPageSet)
            {
                (parent as XFAPageSet).PageSets.Add(pageSet);
            }
            if (parent is XFASubform)
            {
                (parent as XFASubform).PageSets.Add(pageSet);
            }

            if (node.Attributes["id"] != null)
            {
                pageSet._ID = node.Attributes["id"].Value;
            }
            if (node.Attributes["name"] != null)
            {
                pageSet._Name = node.Attributes["name"].Value;
            }

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                // Only pageSet and pageArea children are read. Each loader registers the new
                // object in this page set's matching collection.
                if (childNode.Name == "pageSet")
                {
                    XFAPageSet.Load(childNode, form, pageSet);
                }
                if (childNode.Name == "pageArea")
                {
                    XFAPageArea.Load(childNode, form, pageSet);
                }
            }

            return pageSet;
        }

        protected internal override void UpdateTemplateDefinition()
        {
            for (int i = 0; i < this.PageSets.Count; i++)
            {
                this.PageSets[i].UpdateTemplateDefinition();
            }
            for (int i = 0; i < this.PageAreas.Count; i++)
            {
                this.PageAreas[i].UpdateTemplateDefinition();
            }
        }

        protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
            // The start and end tags share the same test, which keeps the output balanced. An
            // unnamed page set writes its children straight into the enclosing element.
            if (this.name.Length > 0)
            {
                xtw.WriteStartElement(this.name);
            }
            for (int i = 0; i < this.PageSets.Count; i++)
            {
                this.PageSets[i].SaveToDataset(xtw, includeNamespace);
            }
            for (int i = 0; i < this.PageAreas.Count; i++)
            {
                this.PageAreas[i].SaveToDataset(xtw, includeNamespace);
            }
            if (this.name.Length > 0)
            {
                xtw.WriteEndElement();
            }
        }

        /// <summary>
        /// For example, a page set named P under b adds P to b.Nodes with Parent b, and its
        /// children's data nodes then hang under P. An unnamed page set passes b through unchanged.
        /// </summary>
        internal override void AddDataNodes(XFADataTree.Node b)
        {
            if (this.name.Length > 0)
            {
                XFADataTree.Node field = new XFADataTree.Node();
                field.Name = this.name;
                field.Parent = b;
                b.Nodes.Add(field);
                b = field;
            }

            for (int i = 0; i < this.PageSets.Count; i++)
            {
                this.PageSets[i].AddDataNodes(b);
            }
            for (int i = 0; i < this.PageAreas.Count; i++)
            {
                this.PageAreas[i].AddDataNodes(b);
            }
        }
    }
}
