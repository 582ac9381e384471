/*
 * Base for containers that hold subforms, areas and fields, and that walk those three child lists
 * in that order for every recursive operation. Clear tears the subtree down, and
 * UpdateTemplateDefinition pushes changes back into the template XML. SaveToDataset writes the
 * dataset XML and AddDataNodes builds the in-memory data tree. In those last two, only a named
 * container adds a level of its own, while an unnamed one passes its children straight to its
 * parent's level.
 */
using System.Xml;
using GARSALIX.Components.PDF4NET.Forms.XFA;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAExtendedContainer.
    /// </summary>
    public abstract class XFAExtendedContainer: XFABasicContainer
    {
        protected XFASubformCollection subforms;
        protected XFAAreaCollection areas;
        protected XFAFieldCollection fields;

        internal XFAExtendedContainer()
        {
            this.subforms = new XFASubformCollection();
            this.areas = new XFAAreaCollection();
            this.fields = new XFAFieldCollection();
        }


        public XFASubformCollection  Subforms
        {
            get
            {
                return subforms;
            }
        }
        public XFAAreaCollection Areas { 
            get
            {
                return areas;
            }
        }

        public XFAFieldCollection  Fields
        {
            get
            {
                return fields;
            }
        }

        /// <summary>
        /// Clears each child before emptying and nulling each collection, so after Clear the
        /// Subforms, Areas and Fields properties return null and the container must not be reused.
        /// </summary>
        protected internal override void Clear()
        {
            for (int i = 0; i < this.subforms.Count; i++)
            {
                this.subforms[i].Clear();
            }
            this.subforms.Clear();
            this.subforms = null;

            for (int i = 0; i < this.areas.Count; i++)
            {
                this.areas[i].Clear();
            }
            this.areas.Clear();
            this.areas = null;

            for (int i = 0; i < this.fields.Count; i++)
            {
                this.fields[i].Clear();
            }
            this.fields.Clear();
            this.fields = null;

            base.Clear();
        }
        protected internal override void UpdateTemplateDefinition()
        {
            for (int i = 0; i < this.Subforms.Count; i++)
            {
                this.Subforms[i].UpdateTemplateDefinition();
            }
            for (int i = 0; i < this.Areas.Count; i++)
            {
                this.Areas[i].UpdateTemplateDefinition();
            }

            for (int i = 0; i < this.Fields.Count; i++)
            {
                this.Fields[i].UpdateTemplateDefinition();
            }
        }

        protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
            // Unnamed containers write no element, so their children's elements land directly
            // inside the enclosing element; the start and end checks must stay paired.
            if (this.name.Length > 0)
                xtw.WriteStartElement(this.name);
            for (int i = 0; i < this.Subforms.Count; i++)
            {
                Subforms[i].SaveToDataset(xtw, includeNamespace);
            }
            for (int i = 0; i < this.Areas.Count; i++)
            {
                Areas[i].SaveToDataset(xtw, includeNamespace);
            }
            for (int i = 0; i < this.Fields.Count; i++)
            {
                Fields[i].SaveToDataset(xtw, includeNamespace);
            }
            if (this.name.Length > 0)
                xtw.WriteEndElement();
        }

        internal override void AddDataNodes(XFADataTree.Node dataNode)
        {
            XFADataTree.Node subform = dataNode;
            // A named container gets its own data node appended under the given one, and its
            // children attach beneath it; example: a container named form1 holding a field named
            // total with no bindRef yields a form1 node with a total child.
            if (this.name.Length > 0)
            {
                subform = new XFADataTree.Node();
                subform.Name = this.name;
                subform.Parent = dataNode;
                dataNode.Nodes.Add(subform);
                dataNode = subform;
            }
            for (int i = 0; i < this.Subforms.Count; i++)
            {
                this.Subforms[i].AddDataNodes(dataNode);
            }
            for (int i = 0; i < this.Areas.Count; i++)
            {
                this.Areas[i].AddDataNodes(dataNode);
            }
            for (int i = 0; i < this.Fields.Count; i++)
            {
                this.Fields[i].AddDataNodes(dataNode);
            }
        }

    };

}
