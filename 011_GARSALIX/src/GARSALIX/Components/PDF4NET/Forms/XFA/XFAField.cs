/*
 * Models a single form field: its size limits, data binding, access, visibility and value, kept in
 * step with the template XML and the matching AcroForm field. FromXmlNode builds a field from its
 * node and registers it in the parent's Fields. It then gives the field a full AcroForm name
 * derived from its position among same-named XML nodes. Setting Value goes through
 * SetInternalValue, which updates the XML value element and then asks the form to synchronize.
 * SaveToDataset and AddDataNodes export the canonical value by name or along the bindRef path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using GARSALIX.Components.PDF4NET.Forms;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAField.
    /// </summary>
    public class XFAField : XFABasicContainer
    {
        /// <summary>
        /// value expressed as a real number greater than or equal to 0 that represents a distance
        /// </summary>
        protected float minWidth;
        protected float maxWidth;
        protected float minHeight;
        protected float maxHeight;
        protected string picture;
        /// <summary>
        /// Data binding path read from the template; empty means the field binds by its own name in
        /// AddDataNodes.
        /// </summary>
        protected string bindRef;
        /// <summary>
        /// Full AcroForm field name built by BuildAcroFieldName, such as form1[0].total[0]; also
        /// the key used to look up the matching AcroForm field.
        /// </summary>
        private string acroFormFullName;
        protected XFAContentAccess access;
        protected XFAContentVisibility visibility;
        /// <summary>
        /// Raw value behind Value; subclasses restrict what may be stored here.
        /// </summary>
        protected object internalValue;
        protected XFAContentType valueType;

        /// <summary>
        /// While set, value changes are not pushed to the AcroForm field.
        /// </summary>
        protected bool updateInProgress;
        /// <summary>
        /// Stays false while FromXmlNode sets the field up and becomes true at its end, so values
        /// set during loading are not synchronized.
        /// </summary>
        protected bool canSynchronize;


        internal XFAField()
        {
            this.access = XFAContentAccess.Open;
            this.visibility = XFAContentVisibility.Visible;
            this.internalValue = null;
            this.valueType = XFAContentType.Null;
            this.canSynchronize = false;
            minWidth = maxWidth = minHeight = maxHeight = 0;
            bindRef = "";
        }

        internal float MinWidth
        {
            get
            {
                return this.minWidth;
            }
            set
            {
                this.minWidth = value;
            }
        }

        internal float MaxWidth
        {
            get
            {
                return this.maxWidth;
            }
            set
            {
                this.maxWidth = value;
            }
        }

        internal float MinHeight
        {
            get
            {
                return this.minHeight;
            }
            set
            {
                this.minHeight = value;
            }
        }

        internal float MaxHeight
        {
            get
            {
                return this.maxHeight;
            }
            set
            {
                this.maxHeight = value;
            }
        }

        internal string Picture
        {
            get
            {
                return this.picture;
            }
            set
            {
                this.picture = value;
            }
        }
        public string BindRef
        {
            get
            {
                return this.bindRef;
            }
        }

        internal string _BindRef
        {
            set
            {
                this.bindRef = value;
            }
        }

        internal string AcroFieldName
        {
            get
            {
                return acroFormFullName;
            }
            set
            {
                this.acroFormFullName = value;
            }
        }

        public XFAContentAccess Access
        {
            get
            {
                return this.access;
            }
            set
            {
                // The new access is stored even without a form, but only the AcroForm field's
                // ReadOnly flag changes here; the XML access attribute is written later by
                // UpdateTemplateDefinition.
                if (access != value)
                {
                    this.access = value;
                    if (form != null)
                    {
                        // synchronizing acroform
                        PDFField acroField = form.AcroForm.Fields[acroFormFullName];
                        if (acroField != null)
                        {
                            acroField.ReadOnly = ((access == XFAContentAccess.Protected) || (access == XFAContentAccess.ReadOnly));
                        }
                    }
                }
            }
        }

        public XFAContentVisibility Visibility
        {
            get
            {
                return this.visibility;
            }
        }

        internal XFAContentVisibility _Visibility
        {
            set
            {
                this.visibility = value;
            }
        }

        public object Value
        {
            get
            {
                return this.GetInternalValue();
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        public XFAContentType ValueType
        {
            get
            {
                return this.valueType;
            }
        }
        internal XFAContentType _ValueType
        {
            set
            {
                this.valueType = value;
            }
        }

        internal bool UpdateInProgress
        {
            get
            {
                return this.updateInProgress;
            }
            set
            {
                this.updateInProgress = value;
            }
        }


        internal bool CanSynchronize
        {
            get
            {
                return this.canSynchronize;
            }
            set
            {
                this.canSynchronize = value;
            }
        }

        /// <summary>
        /// Example: a text field named total gives total::XFATextEditField.
        /// </summary>
        public override string ToString()
        {
            return name + "::" + GetType().Name;
        }

        protected virtual void SetInternalValue(object internalValue)
        {
            // Writes to ReadOnly or Protected fields are silently ignored; otherwise the XML node
            // is updated before the AcroForm field is synchronized.
            if (this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
                return;

            this.internalValue = internalValue;
            this.UpdateXmlNode();
            this.SynchronizeAcroFormField();
        }
        protected virtual object GetInternalValue()
        {
            return internalValue;
        }

        /// <summary>
        /// Defaults to the canonical text; virtual for subclasses that format differently.
        /// </summary>
        protected internal virtual string GetFormattedValue()
        {
            return GetCanonicalValue();
        }

        protected internal virtual string GetCanonicalValue()
        {
            // A null value becomes the empty string; subclasses may override this to apply their
            // own canonical format.
            if (Value == null)
                return "";
            return Value.ToString();
        }

        protected internal virtual void SetCanonicalValue(string canonicalValue)
        {
            // Goes through SetInternalValue, so the same access checks and synchronization apply.
            SetInternalValue(canonicalValue);
        }

        internal static XFAField FromXmlNode(XmlNode node, XFAForm form, XFAElement parentContainer)
        {
            // The parser picks the field subclass from the node; a null result is returned as is
            // and nothing is registered.
            XFAField field = XFAFieldParser.NodeToField(node);
            if (field != null)
            {
                field.Form = form;
                field.Parent = parentContainer;
                (parentContainer as XFAExtendedContainer).Fields.Add(field);
                field._ID = XFAHelper.GetAttributeValue(node, "id");
                field._Name = XFAHelper.GetAttributeValue(node, "name");
                // Node must be set before BuildAcroFieldName, which counts same-named nodes in the
                // XML around it.
                field.Node = node;
                field.Locale = XFAHelper.GetAttributeValue(node, "locale");
                // Normalizes underscores to hyphens, for example en_US becomes en-US.
                field.Locale = field.Locale.Replace("_", "-");
                field.X = XFAHelper.ParseMeasurement(node, "x");
                field.Y = XFAHelper.ParseMeasurement(node, "y");
                field.Width = XFAHelper.ParseMeasurement(node, "w");
                field.Height = XFAHelper.ParseMeasurement(node, "h");

                // Builds and stores the AcroForm name, then lets the form record this field under
                // it.
                string fullName = field.BuildAcroFieldName();
                form.UpdateFieldsReferences(fullName, field);

                if (field is XFABarcodeField)
                {
                    // For a barcode, the matching AcroForm field has its value cleared.
                    PDFField acroField = form.AcroForm.Fields[field.AcroFieldName];
                    if (acroField != null)
                        acroField.Value = null;
                }

                if (field is XFATextEditField)
                {
                    PDFField acroField = form.AcroForm.Fields[field.AcroFieldName];
                    if (acroField != null)
                    {
                        PDFTextBoxField textField = acroField as PDFTextBoxField;
                    }
                }
                field.CanSynchronize = true;
            }
            return field;
        }


        /// <summary>
        /// Walks from the field up through its ancestors and prepends one part for each area,
        /// subform, page set or page area. A named element is written as name[occurrence] with dots
        /// in the name escaped as \. and an unnamed one as #type[position]. Example: the second
        /// field named total inside a single subform form1, with no other named ancestors on the
        /// chain, yields form1[0].total[1]. The result is stored in acroFormFullName as well as
        /// returned, and each named element's RelativeIndex is updated on the way.
        /// </summary>
        private string BuildAcroFieldName()
        {
            for (XFAElement element = this; element != null; element = element.Parent)
            {
                if (element is XFAArea)
                {
                    XFAArea area = (XFAArea)element;
                    XFAAreaCollection areas = null;
                    if (area.Parent is XFAExtendedContainer)
                    {
                        XFAExtendedContainer parent = (XFAExtendedContainer)area.Parent;
                        areas = parent.Areas;
                    }

                    string partialName = "";
                    if (area.Name.Length > 0)
                    {
                        area.RelativeIndex = GetRelativeIndex(areas, (XFABasicContainer)area);
                        partialName = String.Format("{0}[{1}]", area.Name.Replace(".", "\\."), area.RelativeIndex);
                    }
                    else
                    {
                        partialName = String.Format("#area[{0}]", areas.IndexOf(area));
                    }
                    acroFormFullName = partialName + "." + acroFormFullName;
                }
                if (element is XFASubform)
                {
                    XFASubform subform = (XFASubform)element;
                    XFASubformCollection subforms = null;
                    if (subform.Parent is XFAExtendedContainer)
                    {
                        XFAExtendedContainer parent = (XFAExtendedContainer)subform.Parent;
                        subforms = parent.Subforms;
                    }
                    // For a subform directly under the form, the form's own Subforms list supplies
                    // the position.
                    if (subform.Parent == form)
                    {
                        subforms = form.Subforms;
                    }
                    string partialName = "";
                    if (subform.Name.Length > 0)
                    {
                        subform.RelativeIndex = GetRelativeIndex(subforms, (XFABasicContainer)subform);
                        partialName = String.Format("{0}[{1}]", subform.Name.Replace(".", "\\."), subform.RelativeIndex);
                    }
                    else
                    {
                        partialName = String.Format("#subform[{0}]", subforms.IndexOf(subform));
                    }
                    acroFormFullName = partialName + "." + acroFormFullName;
                }
                if (element is XFAPageSet)
                {
                    XFAPageSet pageSet = (XFAPageSet)element;
                    XFAPageSetCollection pageSets = null;
                    if (pageSet.Parent is XFAPageSet)
                    {
                        XFAPageSet parent = (XFAPageSet)pageSet.Parent;
                        pageSets = parent.PageSets;
                    }
                    if (pageSet.Parent is XFASubform)
                    {
                        XFASubform parent = (XFASubform)pageSet.Parent;
                        pageSets = parent.PageSets;
                    }
                    string partialName = "";
                    if (pageSet.Name.Length > 0)
                    {
                        pageSet.RelativeIndex = GetRelativeIndex(pageSets, (XFABasicContainer)pageSet);
                        partialName = String.Format("{0}[{1}]", pageSet.Name.Replace(".", "\\."), pageSet.RelativeIndex);
                    }
                    else
                    {
                        partialName = String.Format("#pageSet[{0}]", pageSets.IndexOf(pageSet));
                    }
                    acroFormFullName = partialName + "." + acroFormFullName;
                }
                if (element is XFAPageArea)
                {
                    XFAPageArea pageArea = (XFAPageArea)element;
                    // A page area's parent must be a page set.
                    XFAPageSet parent = (XFAPageSet)pageArea.Parent;

                    string partialName = "";
                    if (pageArea.Name.Length > 0)
                    {
                        pageArea.RelativeIndex = GetRelativeIndex(parent.PageAreas, (XFABasicContainer)pageArea);
                        partialName = String.Format("{0}[{1}]", pageArea.Name.Replace(".", "\\."), pageArea.RelativeIndex);
                    }
                    else
                    {
                        partialName = String.Format("#pageArea[{0}]", parent.PageAreas.IndexOf(pageArea));
                    }
                    acroFormFullName = partialName + "." + acroFormFullName;
                }
                // For the field itself this assigns rather than prepends, so a name left from an
                // earlier call is replaced.
                if (element is XFAField)
                {
                    XFAField field = (XFAField)element;
                    XFAExtendedContainer parent = (XFAExtendedContainer)field.Parent;
                    if (field.Name.Length > 0)
                    {
                        field.RelativeIndex = GetRelativeIndex(parent.Fields, (XFABasicContainer)field);
                        acroFormFullName = String.Format("{0}[{1}]", field.Name.Replace(".", "\\."), field.RelativeIndex);
                    }
                    else
                    {
                        acroFormFullName = String.Format("#field[{0}]", parent.Fields.IndexOf(field));
                    }
                }


            }

            return acroFormFullName;

        }

        /// <summary>
        /// Counts same-named occurrences in the XML rather than in the object lists. It climbs from
        /// the element's parent node to the nearest ancestor with a non-empty name attribute,
        /// falling back to the direct parent when there is none, and numbers matches from there.
        /// Example: if two earlier nodes under that ancestor, reachable through unnamed wrappers,
        /// are also named row, this row gets index 2.
        /// </summary>
        private int GetRelativeIndex(IEnumerator elements, XFABasicContainer container)
        {
            XmlNode node = container.Node.ParentNode;
            string name = XFAHelper.GetAttributeValue(node, "name");
            while (name.Length == 0)
            {
                node = node.ParentNode;
                if (node == null)
                    break;
                name = XFAHelper.GetAttributeValue(node, "name");
            }
            if (node == null)
                node = container.Node.ParentNode;

            XmlNodeList list = node.ChildNodes;


            // Starts at -1 because the element's own node is counted too, which makes the first
            // occurrence 0.
            int index = -1;
            bool found;
            FindRelativeIndex(list, container.Node, container.Name, ref index, out found);
            return index;
        }

        /// <summary>
        /// Depth-first scan in document order that stops at the target node and sets found. Each
        /// node whose name attribute equals the target's name adds one. Only unnamed nodes are
        /// searched inside, so named subtrees keep their contents out of the count.
        /// </summary>
        private void FindRelativeIndex(XmlNodeList list, XmlNode node, string name, ref int index, out bool found)
        {
            found = false;
            for (int i = 0; i < list.Count; i++)
            {
                string nodeName = XFAHelper.GetAttributeValue(list[i], "name");
                if (nodeName == name)
                    index++;
                if (list[i] == node)
                {
                    found = true;
                    break;
                }
                if (nodeName.Length == 0)
                {
                    //drill down only inside unnamed elements
                    FindRelativeIndex(list[i].ChildNodes, node, name, ref index, out found);
                    if (found == true)
                        break;
                }
            }
        }

        protected internal override void UpdateTemplateDefinition()
        {
            this.UpdateAccessAttribute();
        }

        // updates the access attribute of the xml node
        private void UpdateAccessAttribute()
        {
            // Enum names become attribute values by lowering the first letter, for example
            // ReadOnly gives readOnly and Open gives open; the shift by 32 expects an uppercase
            // ASCII first letter.
            string stringAccess = this.access.ToString();
            // converts the first character to lower case				
            string windType = stringAccess.Substring(0, 1);
            string windType2 = String.Format("{0}", (char)(windType[0] + 32));
            stringAccess = stringAccess.Replace(windType, windType2);
            // Creates the access attribute with no namespace when the node lacks one, so its value
            // can be set next.
            if (xmlNode.Attributes["access"] == null)
            {
                XmlAttribute attribute = xmlNode.OwnerDocument.CreateAttribute("", "access", "");
                this.xmlNode.Attributes.Append(attribute);
            }
            this.xmlNode.Attributes["access"].Value = stringAccess;
        }
        protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
            // Unnamed fields write nothing; a named field becomes a single element named after it
            // that holds its canonical value.
            if (this.name.Length > 0)
                xtw.WriteElementString(this.name, this.GetCanonicalValue());
        }
        #region XFA template definition
        internal override void AddDataNodes(XFADataTree.Node dataNode)
        {
            // Unnamed fields add no data node; with no bindRef, the field is added under the
            // current container's node by its own name.
            if (this.name.Length > 0)
            {
                if (this.bindRef == "")
                {
                    XFADataTree.Node field = new XFADataTree.Node();
                    field.Name = this.name;
                    field.CanonicalValue = this.GetCanonicalValue();
                    field.IsField = true;
                    field.Parent = dataNode;
                    dataNode.Nodes.Add(field);
                }
                else
                {
                    // Strips a leading $record. , $data. or $. so the rest is a dotted path;
                    // example: $record.customer.address[1].city gives customer, address[1] and
                    // city.
                    string bindRef = this.bindRef;
                    if (this.bindRef.StartsWith("$record"))
                        bindRef = this.bindRef.Substring("$record".Length + 1);
                    if (this.bindRef.StartsWith("$data"))
                        bindRef = this.bindRef.Substring("$data".Length + 1);
                    if (this.bindRef.StartsWith("$."))
                        bindRef = this.bindRef.Substring("$.".Length);

                    string[] items = bindRef.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    // The path is resolved from the ancestor that sits directly below the tree's
                    // top node, found by climbing until the grandparent is null; dataNode must
                    // therefore have a parent.
                    XFADataTree.Node rootNode = dataNode.Parent.Parent == null ? dataNode : dataNode.Parent;
                    while (rootNode.Parent.Parent != null)
                    {
                        rootNode = rootNode.Parent;
                    }
                    int i = 0;							
                    for (i = 0; i < items.Length; i++)
                    {
                        bool found = false;
                        // A step like address[1] matches the second existing child named address,
                        // because wanted is decremented only on name matches. A step without
                        // brackets, or with an index that does not parse, takes the first match.
                        int bracket = items[i].IndexOf("[");
                        string stepName = bracket > 0 ? items[i].Substring(0, bracket) : items[i];
                        int wanted = 0;
                        if (bracket > 0)
                            int.TryParse(items[i].Substring(bracket + 1).TrimEnd(']'), out wanted);
                        for (int j = 0; j < rootNode.Nodes.Count; j++)
                        {
                            if (rootNode.Nodes[j].Name == stepName && wanted-- == 0)
                            {
                                rootNode = rootNode.Nodes[j];
                                found = true;
                                break;
                            }
                        }
                        // Stops at the first step that does not exist; i then marks where new
                        // nodes begin.
                        if (found == false)
                            break;
                    }
                    // Creates each missing step as a new node chained under the last one found,
                    // and only the final step becomes a field carrying the canonical value. If
                    // every step already exists, nothing is added and the existing node's value is
                    // not set.
                    for (int i2 = i; i2 < items.Length; i2++)
                    {
                        XFADataTree.Node parent = new XFADataTree.Node();
                        // A part like "item[2]" creates a node named "item". Matching against
                        // existing nodes likewise uses the name without the brackets.
                        int index = items[i2].IndexOf("[");
                        if (index > 0)
                        {
                            parent.Name = items[i2].Substring(0, index);
                        }
                        else
                        {
                            parent.Name = items[i2];
                        }
                        parent.Parent = rootNode;
                        rootNode.Nodes.Add(parent);

                        if (i2 == items.Length - 1)
                        {
                            parent.IsField = true;
                            parent.CanonicalValue = this.GetCanonicalValue();
                        }
                        else
                        {
                            rootNode = parent;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns at once when there is no XML node. Otherwise it writes the canonical value into
        /// the first child of the first value element, adding a text child when that element is
        /// empty. A new value element is appended only when none exists.
        /// </summary>
        protected virtual void UpdateXmlNode()
        {
            if (this.xmlNode == null)
                return;
            bool found = false;
            for (int i = 0; i < this.xmlNode.ChildNodes.Count; i++)
            {
                XmlNode node = this.xmlNode.ChildNodes[i];
                if (node.Name == "value")
                {
                    if (node.FirstChild == null)
                    {
                        XmlNode child = node.OwnerDocument.CreateElement("text", node.NamespaceURI);
                        node.AppendChild(child);
                    }
                    node.FirstChild.InnerText = this.GetCanonicalValue();
                    found = true;
                    break;
                }
            }
            if (found == false)
            {
                CreateValueNode();
            }
        }
        protected void SynchronizeAcroFormField()
        {
            // Synchronizes with the AcroForm only when the field belongs to a form, loading has
            // finished and no update is in progress.
            if (this.updateInProgress == false && form != null && canSynchronize)
                form.Synchronize(this);
        }

        protected virtual void CreateValueNode()
        {
            // The element name is the value type in lower case; Null falls back to text and
            // DateTime is restored to dateTime. Example: a Null-typed field holding 5 gets a value
            // element containing a text element with 5, in the field node's namespace.
            string valueType = this.valueType.ToString().ToLower();
            if (valueType == "null")
                valueType = "text";
            if (valueType == "datetime")
                valueType = "dateTime";
            XmlNode valueNode = this.xmlNode.OwnerDocument.CreateElement("value", this.xmlNode.NamespaceURI);
            this.xmlNode.AppendChild(valueNode);
            XmlNode typeNode = this.xmlNode.OwnerDocument.CreateElement(valueType, this.xmlNode.NamespaceURI);
            valueNode.AppendChild(typeNode);
            typeNode.InnerText = this.GetCanonicalValue();
        }
    }
}
