/*
 * Models an XFA form bound to an AcroForm. At construction it joins the decoded streams of the
 * form's /XFA array into one XML document, builds the subforms from the template packet, matches
 * each XFA field to an AcroForm field, and applies values from the datasets packet. Synchronize
 * copies values between the two models in either direction. Matching uses AcroFieldName on the XFA
 * side and a name-to-field table on the AcroForm side. CreateXFAPackages regenerates the datasets
 * packet from current field values, writes object state back into the template, and returns every
 * packet as a name/stream pair between an xdp:xdp header and trailer. ImportData and ExportData
 * read and write data as plain XML or XDP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using GARSALIX.Components.PDF4NET.Cos;

using GARSALIX.Components.PDF4NET.Annotations;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// The main object for a XFA form. Contains all other XFA objects that defines the XFA form.
    /// </summary>
    public class XFAForm: XFAElement
    {
        #region Private members
        
        /// <summary>
        /// The AcroForm this XFA form belongs to. Its form dictionary supplies the /XFA packets,
        /// and its field collection is the counterpart searched during synchronization and field
        /// matching.
        /// </summary>
        private PDFForm _acroForm;
        private bool _forceRendering;
        /// <summary>
        /// Top-level subforms. Load and ReadXmlData read Subforms[0], so they need at least one
        /// entry once the template is parsed.
        /// </summary>
        private XFASubformCollection _subforms;

        /// <summary>
        /// The parsed XDP document. Each child of its root is one packet (template, datasets and so
        /// on), and CreateXFAPackages writes each one back as a separate stream.
        /// </summary>
        private XmlDocument _rawXFAData;
        /// <summary>
        /// Maps a field name to the first XFAField registered under that name.
        /// SynchronizeXFATree(PDFField) uses it to find the XFA counterpart of an AcroForm field.
        /// </summary>
        private Hashtable _xfaFields = new Hashtable();
        #endregion

        #region Construction

        /// <summary>
        /// Creates the XFA form attached to the given AcroForm.
        /// </summary>
        internal XFAForm(PDFForm acroForm)
        {
            // The collection must exist before CreateXMLData runs, because Load and both ApplyData
            // passes read Subforms.
            this._subforms = new XFASubformCollection();
            _acroForm = acroForm;
            // Parsing happens inside the constructor, so an /XFA array whose joined text is not
            // well-formed XML makes construction throw the XmlException raised by LoadXml.
            CreateXMLData();
        }

        #endregion

        #region Internal properties
        
        internal PDFForm AcroForm
        {
            get
            {
                return _acroForm;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether the XFA form should be used with the XFA rendering engine or not.
        /// </summary>
        public bool ForceRendering
        {
            get
            {
                return this._forceRendering;
            }
            set
            {
                this._forceRendering = value;
            }
        }

        /// <summary>
        /// Gets the collection of top level subforms found into the XFA form.
        /// </summary>
        public XFASubformCollection Subforms
        {
            get
            {
                return this._subforms;
            }
        }

        internal XmlDocument RawXFAData
        {
            get
            {
                return this._rawXFAData;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Clears each subform before emptying the collection, then drops the XML document, the
        /// AcroForm and the name table. Afterwards most members fail, because they dereference
        /// these fields without null checks.
        /// </summary>
        protected internal override void Clear()
        {
            if (_subforms != null)
            {
                for (int i = 0; i < _subforms.Count; i++)
                {
                    _subforms[i].Clear();
                }
                _subforms.Clear();
            }
            _subforms = null;
            _rawXFAData = null;
            _acroForm = null;

            if (_xfaFields != null)
            {
                _xfaFields.Clear();
            }
            _xfaFields = null;

            base.Clear();
        }

        #endregion

        #region Internal methods
        
        #region Creation format based methods
        
        /// <summary>
        /// Only array entries that are PDFCosObject streams contribute. Their decoded bytes are
        /// read as UTF-8 and concatenated in array order, so the header stream, the packet streams
        /// and the trailer stream join into one XDP document. When no /XFA array is found, nothing
        /// is loaded and _rawXFAData stays null.
        /// </summary>
        internal void CreateXMLData()
        {
            PDFArray val;
            string templateXML = "";

            val = _acroForm.FormObject.Dictionary.GetArray("/XFA", null);
            if (val != null)
            {
                for (int i = 0; i < val.Length; i++)
                {
                    PDFCosObject o = val[i] as PDFCosObject;
                    if (o != null)
                    {
                        string s = System.Text.Encoding.UTF8.GetString(o.DecodedStream);
                        templateXML += s;
                    }
                }
                Load(templateXML);
            }
        }

        /// <summary>
        /// Root children are matched by LocalName, so any prefix works for "template" and
        /// "datasets". Inside the template, a child is loaded only if its full Name is exactly
        /// "subform". The first child of the datasets packet is taken as the data root, and its
        /// children are parsed into node paths for the first ApplyData pass.
        /// </summary>
        internal void Load(string templateXML)
        {
            this._rawXFAData = new XmlDocument();
            this._rawXFAData.LoadXml(templateXML);

            XmlElement documentRoot = _rawXFAData.DocumentElement;
            System.Collections.ArrayList data = null;
            XmlNode datasetsRoot = null;

            for (int i = 0; i < documentRoot.ChildNodes.Count; i++)
            {
                XmlNode node = documentRoot.ChildNodes[i];
                if (node.LocalName == "template")
                {
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        XmlNode packetNode = node.ChildNodes[j];
                        if (packetNode.Name == "subform")
                        {
                            XFASubform subformNode = XFASubform.Load(packetNode, this, this);
                        }
                    }
                }
                if (node.LocalName == "datasets")
                {
                    datasetsRoot = node.FirstChild;
                    if (datasetsRoot != null)
                    {
                        data = XFAHelper.ParseDataNodes(datasetsRoot.ChildNodes);
                    }
                }
            }

            // Every XFA field is matched to an AcroForm field (by name, else by position on its
            // page) before any value is applied, so synchronization during the binding pass can
            // find its counterpart.
            UpdateFieldsDefinition();
            if (data != null)
            {
                // Path-based values from the dataset are applied with synchronization switched off
                // on each field while its value is set. Each field's CanSynchronize is restored to
                // true afterwards.
                ApplyData(data, false);
            }
            // The second pass resolves explicit bind references of fields under the first
            // top-level subform. It starts from the first child of the data root, the record. When
            // there is no datasets packet it passes null and the pass returns at once.
            ApplyData(Subforms[0], datasetsRoot == null ? null : datasetsRoot.FirstChild, true);
        }

        /// <summary>
        /// Each top-level subform adds its nodes to one shared data-tree root. Each child of that
        /// root is then written under an xfa:data element into a UTF-8 memory stream, and the bytes
        /// are returned as text.
        /// </summary>
        private string CreateDataset()
        {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
            writer.WriteStartElement("xfa:data");
            XFADataTree.Node datasetRoot = new XFADataTree.Node();

            int i;
            for (i = 0; i < Subforms.Count; i++)
            {
                Subforms[i].AddDataNodes(datasetRoot);
            }
            for (i = 0; i < datasetRoot.Nodes.Count; i++)
            {
                datasetRoot.Nodes[i].CreateDataset(writer);
            }

            writer.WriteEndElement();
            // ToArray only sees what the writer has pushed into the memory stream, so Flush must
            // come before reading the bytes.
            writer.Flush();

            string ds = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            writer.Close();

            writer = null;
            ms = null;

            return ds;
        }

        /// <summary>
        /// Replaces the contents of every root child whose Name is exactly "xfa:datasets" with
        /// freshly generated dataset XML. A datasets packet under another prefix is left unchanged.
        /// Only InnerXml changes, so the datasets element and its attributes remain.
        /// </summary>
        internal void FlattenForm()
        {
            string xfaDataset = CreateDataset();
            for (int i = 0; i < _rawXFAData.DocumentElement.ChildNodes.Count; i++)
            {
                XmlNode node = _rawXFAData.DocumentElement.ChildNodes[i];
                if (node.Name == "xfa:datasets")
                {
                    // Drops every character before the first '<', such as a byte-order mark, so
                    // that only markup is assigned to InnerXml.
                    int index = xfaDataset.IndexOf("<");
                    node.InnerXml = xfaDataset.Substring(index);
                }
            }

        }
        #endregion

        /// <summary>
        /// Asks each top-level subform, in order, to write its current object state back into the
        /// template XML.
        /// </summary>
        protected internal override void UpdateTemplateDefinition()
        {
            for (int i = 0; i < Subforms.Count; i++)
            {
                Subforms[i].UpdateTemplateDefinition();
            }
        }

        /// <summary>
        /// FlattenForm runs first so the datasets packet reflects current field values, and the
        /// template update follows before serialization. For a root holding template and datasets,
        /// the result has eight entries: "xdp:xdp" and its stream, "template" and its stream,
        /// "datasets" and its stream, and "/xdp:xdp" and its stream.
        /// </summary>
        internal PDFArray CreateXFAPackages()
        {
            PDFArray packets = new PDFArray();

            FlattenForm(); 

            //Synchronize the raw XFA template and raw XFA data documents with XFA objects.
            UpdateTemplateDefinition();
            // The header stream holds the XML declaration and the opening xdp:xdp tag only. It is
            // well-formed XML only once joined with the packet streams and the closing trailer, as
            // CreateXMLData does when reading.
            string node = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"+
                "<xdp:xdp xmlns:xdp=\"http://ns.adobe.com/xdp/\">";
            PDFCosObject cosObject = CreateCosObjectFromXMlString("xdp:xdp", node);

            packets.Add(new PDFString("xdp:xdp"));
            packets.Add(cosObject);
            
            // Each packet is named by LocalName, so the prefix is dropped: xfa:datasets becomes
            // "datasets". The stream holds the packet's full OuterXml.
            for (int i = 0; i < _rawXFAData.DocumentElement.ChildNodes.Count; i++)
            {
                XmlNode n = _rawXFAData.DocumentElement.ChildNodes[i];
                cosObject = CreateCosObjectFromXMlString(n.LocalName, n.OuterXml);

                packets.Add(new PDFString(n.LocalName));
                packets.Add(cosObject);
            }

            cosObject = CreateCosObjectFromXMlString("/xdp:xdp", "</xdp:xdp>");
            packets.Add(new PDFString("/xdp:xdp"));
            packets.Add(cosObject);

            return packets;
        }

        /// <summary>
        /// Compresses the UTF-8 bytes of the text with Flate and labels the stream /FlateDecode. It
        /// also sets /EmbeddedFile as the type and stores the packet key under /Name.
        /// </summary>
        private PDFCosObject CreateCosObjectFromXMlString(string key, string data)
        {
            PDFCosObject cosObject = new PDFCosObject();
            cosObject.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(System.Text.Encoding.UTF8.GetBytes(data));

            cosObject.Dictionary.SetValue("/Filter", "/FlateDecode");
            cosObject.Dictionary.SetValue("/Type", "/EmbeddedFile");
            cosObject.Dictionary.SetString("/Name", key);

            return cosObject;
        }

        /// <summary>
        /// The first registration wins: a later field with the same name does not replace it, so
        /// duplicate names resolve to the earliest field. The Hashtable indexer yields null for an
        /// absent key, which is what the test relies on.
        /// </summary>
        internal void UpdateFieldsReferences(string key, XFAField field)
        {
            if (_xfaFields[key] == null)
            {
                _xfaFields[key] = field;
            }
        }

        /// <summary>
        /// Returns null when no field was registered under the name.
        /// </summary>
        internal XFAField GetXFAFieldByName(string fieldName)
        {
            return (XFAField)_xfaFields[fieldName];
        }

        /// <summary>
        /// Dispatches on the runtime type. An XFAField pushes its value into the AcroForm, a
        /// PDFField pulls its value into the XFA tree, and any other object is ignored.
        /// </summary>
        internal void Synchronize(object value)
        {
            if (value is XFAField)
            {
                SynchronizeXFATree((XFAField)value);
            }
            if (value is PDFField)
            {
                SynchronizeXFATree((PDFField)value);
            }
        }

        /// <summary>
        /// Finds the AcroForm counterpart through the XFA field's AcroFieldName; when no field has
        /// that name, the change is not mirrored. Text, password, numeric and date/time fields copy
        /// their formatted value. A text box also gets Text set to the value's string, or "" for
        /// null.
        /// </summary>
        private void SynchronizeXFATree(XFAField field)
        {
            if (field is XFATextEditField || 
                field is XFAPasswordEditField ||
                field is XFANumericEditField ||
                field is XFADateTimeEditField)
            {
                PDFField acroField = _acroForm.Fields[field.AcroFieldName];
                if (acroField != null)
                {
                    acroField.UpdateInProgress = true;
                    acroField.Value = field.GetFormattedValue();
                    if (acroField is PDFTextBoxField)
                    {
                        ((PDFTextBoxField)acroField).Text = acroField.Value == null? "": acroField.Value.ToString();
                    }
                    acroField.UpdateInProgress = false;
                }
            }
            // A barcode's AcroForm counterpart is cleared, not given the barcode value.
            if (field is XFABarcodeField)
            {
                PDFField acroField = _acroForm.Fields[field.AcroFieldName];
                if (acroField != null)
                {
                    acroField.UpdateInProgress = true;
                    acroField.Value = null;
                    if (acroField is PDFTextBoxField)
                    {
                        ((PDFTextBoxField)acroField).Text = null;
                    }
                    acroField.UpdateInProgress = false;
                }
            }
            // Only the selected index is copied, and only when the counterpart is a PDFListField.
            if (field is XFAChoiceListField)
            {
                XFAChoiceListField xfaField = (XFAChoiceListField)field;
                PDFField acroField = _acroForm.Fields[xfaField.AcroFieldName];
                if (acroField != null)
                {
                    acroField.UpdateInProgress = true;
                    if (acroField is PDFListField)
                    {
                        ((PDFListField)acroField).SelectedIndex = xfaField.SelectedIndex;
                    }
                    acroField.UpdateInProgress = false;
                }
            }
            if (field is XFACheckButtonField)
            {
                XFACheckButtonField xfaField = (XFACheckButtonField)field;
                PDFField acroField = _acroForm.Fields[xfaField.AcroFieldName];
                if (acroField != null)
                {
                    acroField.UpdateInProgress = true;
                    if (acroField is PDFCheckBoxField)
                    {
                        ((PDFCheckBoxField)acroField).Checked = (xfaField.CheckedState == XFACheckButtonState.Checked);
                    }
                    acroField.UpdateInProgress = false;
                }
            }
            if (field is XFARadioButtonListField)
            {
                XFARadioButtonListField xfaField = (XFARadioButtonListField)field;
                PDFField acroField = _acroForm.Fields[xfaField.AcroFieldName];
                if (acroField != null)
                {
                    acroField.UpdateInProgress = true;
                    if (acroField is PDFRadioButtonListField)
                    {
                        ((PDFRadioButtonListField)acroField).SelectedIndex = xfaField.SelectedIndex;
                    }
                    acroField.UpdateInProgress = false;
                }
            }
            // For image fields, the counterpart is looked up but no value is copied.
            if (field is XFAImageEditField)
            {
                XFAImageEditField xfaField = (XFAImageEditField)field;
                PDFField acroField = _acroForm.Fields[xfaField.AcroFieldName];
            }
        }

        /// <summary>
        /// Finds the XFA counterpart through the AcroForm field's Name in _xfaFields and brackets
        /// each write with the XFA field's UpdateInProgress flag. Text and password fields receive
        /// the raw value. A barcode receives the value, and then the text box is emptied, mirroring
        /// the outward direction.
        /// </summary>
        private void SynchronizeXFATree(PDFField acroField)
        {
            if (acroField is PDFTextBoxField)
            {
                PDFTextBoxField _acroField = (PDFTextBoxField)acroField;
                XFAField xfaField = GetXFAFieldByName(_acroField.Name);
                if (xfaField != null)
                {
                    xfaField.UpdateInProgress = true;

                    if (xfaField is XFATextEditField || xfaField is XFAPasswordEditField)
                    {
                        xfaField.Value = _acroField.Value;
                    }
                    if (xfaField is XFABarcodeField)
                    {
                        xfaField.Value = _acroField.Value;

                        _acroField.UpdateInProgress = true;
                        _acroField.Value = null;
                        _acroField.Text = null;
                        _acroField.UpdateInProgress = false;
                    }
                    // The text is parsed according to ValueType. Any failure, including a null
                    // AcroForm value whose ToString throws, leaves the XFA value null.
                    if (xfaField is XFADateTimeEditField)
                    {
                        try
                        {
                            if (xfaField.ValueType == XFAContentType.Date)
                            {
                                xfaField.Value = XFAHelper.ParseDate(_acroField.Value.ToString());
                            }
                            if (xfaField.ValueType == XFAContentType.Time)
                            {
                                xfaField.Value = XFAHelper.ParseTime(_acroField.Value.ToString());
                            }
                            if (xfaField.ValueType == XFAContentType.DateTime)
                            {
                                xfaField.Value = XFAHelper.ParseDateTime(_acroField.Value.ToString());
                            }
                        }
                        catch
                        {
                            xfaField.Value = null;
                        }
                    }
                    // Parsing uses the invariant culture. "1.5" becomes 1.5 for Float, while "1,5"
                    // for Float or "12.0" for Integer fails and sets the value to null.
                    if (xfaField is XFANumericEditField)
                    {
                        try
                        {
                            if (xfaField.ValueType == XFAContentType.Integer)
                            {
                                xfaField.Value = int.Parse(_acroField.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            if (xfaField.ValueType == XFAContentType.Float)
                            {
                                xfaField.Value = double.Parse(_acroField.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            if (xfaField.ValueType == XFAContentType.Decimal)
                            {
                                xfaField.Value = decimal.Parse(_acroField.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        catch
                        {
                            xfaField.Value = null;
                        }
                    }

                    xfaField.UpdateInProgress = false;
                }
            }
            if (acroField is PDFListField)
            {
                PDFListField _acroField = (PDFListField)acroField;
                XFAField xfaField = GetXFAFieldByName(_acroField.Name);
                if (xfaField != null)
                {
                    xfaField.UpdateInProgress = true;

                    if (xfaField is XFAChoiceListField)
                    {
                        ((XFAChoiceListField)xfaField).SelectedIndex = _acroField.SelectedIndex;
                    }

                    xfaField.UpdateInProgress = false;
                }
            }
            // Maps the boolean Checked state to XFACheckButtonState.Checked or
            // XFACheckButtonState.UnChecked.
            if (acroField is PDFCheckBoxField)
            {
                PDFCheckBoxField _acroField = (PDFCheckBoxField)acroField;
                XFAField xfaField = GetXFAFieldByName(_acroField.Name);
                if (xfaField != null)
                {
                    xfaField.UpdateInProgress = true;
                    if (xfaField is XFACheckButtonField)
                    {
                        ((XFACheckButtonField)xfaField).CheckedState = _acroField.Checked? XFACheckButtonState.Checked: XFACheckButtonState.UnChecked;
                    }

                    xfaField.UpdateInProgress = false;
                }
            }
            if (acroField is PDFRadioButtonListField)
            {
                PDFRadioButtonListField _acroField = (PDFRadioButtonListField)acroField;
                XFAField xfaField = GetXFAFieldByName(_acroField.Name);
                if (xfaField != null)
                {
                    xfaField.UpdateInProgress = true;
                    if (xfaField is XFARadioButtonListField)
                    {
                        ((XFARadioButtonListField)xfaField).SelectedIndex = _acroField.SelectedIndex;
                    }

                    xfaField.UpdateInProgress = false;
                }
            }
        }

        /// <summary>
        /// Each entry is a list of data nodes forming a path from the data root to a value. At form
        /// level the path step is searched among top-level subforms. Inside an extended container
        /// it tries subforms, then areas, then fields, then page sets (subforms only). Inside a
        /// page set it tries nested page sets, then page areas. For example, the path [form1,
        /// page1, name] resolves subform form1, then page1 among its subforms, then field name
        /// among page1's fields. A failed step yields null, which no later branch matches, so the
        /// entry is skipped.
        /// </summary>
        private void ApplyData(System.Collections.ArrayList fields, bool canSynchronize)
        {
            int indexOffset = 0;
            for (int k = 0; k < fields.Count; k++)
            {
                System.Collections.Generic.List<XFADataTree.Node> nodes = (System.Collections.Generic.List<XFADataTree.Node>)fields[k];

                XFAElement current = this;
                for (int j = 0; j < nodes.Count; j++)
                {
                    bool found = false;
                    if (current == this)
                    {
                        current = SearchField(Subforms.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                    }
                    else if (current is XFAExtendedContainer)
                    {
                        XFAExtendedContainer container = (XFAExtendedContainer)current;
                        current = SearchField(container.Subforms.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                        if (!found)
                        {
                            current = SearchField(container.Areas.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                            if (!found)
                            {
                                current = SearchField(container.Fields.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                                if (!found)
                                {
                                    XFASubform subform = container as XFASubform;
                                    if (subform != null)
                                    {
                                        current = SearchField(subform.PageSets.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                                    }
                                }
                            }
                        }
                    }
                    else if (current is XFAPageSet)
                    {
                        XFAPageSet pageSet = (XFAPageSet)current;
                        current = SearchField(pageSet.PageSets.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                        if (!found)
                        {
                            current = SearchField(pageSet.PageAreas.GetEnumerator(), nodes[j], -1, indexOffset, out found);
                        }
                    }
                }

                XFAField searchedField = current as XFAField;
                if (searchedField != null)
                {
                    string val = nodes[nodes.Count - 1].CanonicalValue;
                    // Synchronization follows the caller's flag only while the value is set and is
                    // switched back on afterwards.
                    searchedField.CanSynchronize = canSynchronize;
                    searchedField.SetCanonicalValue(val);
                    searchedField.CanSynchronize = true;
                    indexOffset = 0;
                }
            }
        }

        /// <summary>
        /// A candidate matches when its Name equals the node's name and its RelativeIndex equals
        /// the node's RelativeIndex plus indexOffset. Areas never match directly, and field nodes
        /// match only XFAField objects. A candidate with an empty name, or a subform with bind
        /// "none", is transparent: its children are searched as if they sat at this level. Returns
        /// null with found false when nothing matches.
        /// </summary>
        private XFABasicContainer SearchField(System.Collections.IEnumerator fields, XFADataTree.Node node, int depth, int indexOffset, out bool found)
        {
            XFABasicContainer foundField = null;
            found = false;
            fields.Reset();
            while (fields.MoveNext())
            {
                XFABasicContainer field = (XFABasicContainer)fields.Current;
                if (field.Name == node.Name && !(field is XFAArea))
                {
                    if (node.IsField)
                    {
                        if (field is XFAField && node.RelativeIndex + indexOffset == field.RelativeIndex)
                        {
                            found = true;
                            return field;
                        }
                    }
                    else if (node.RelativeIndex + indexOffset == field.RelativeIndex)
                    {
                        found = true;
                        return field;
                    }
                }

                string bind = "";
                XFASubform subform = field as XFASubform;
                if (subform != null)
                {
                    bind = subform.Bind;
                }
                // This check runs even when the name matched but the index did not, so a named
                // subform with bind "none" is still searched through.
                if (field.Name.Length == 0 || bind == "none")
                {
                    if (field is XFAExtendedContainer)
                    {
                        XFAExtendedContainer container = (XFAExtendedContainer)field;
                        foundField = SearchField(container.Subforms.GetEnumerator(), node, depth, indexOffset, out found);
                        if (found)
                        {
                            return foundField;
                        }
                        foundField = SearchField(container.Areas.GetEnumerator(), node, depth, indexOffset, out found);
                        if (found)
                        {
                            return foundField;
                        }
                        foundField = SearchField(container.Fields.GetEnumerator(), node, depth, indexOffset, out found);
                        if (found)
                        {
                            return foundField;
                        }
                    }
                    if (field is XFAPageSet)
                    {
                        XFAPageSet pageSet = (XFAPageSet)field;
                        foundField = SearchField(pageSet.PageSets.GetEnumerator(), node, depth, indexOffset, out found);
                        if (found)
                        {
                            return foundField;
                        }
                        foundField = SearchField(pageSet.PageAreas.GetEnumerator(), node, depth, indexOffset, out found);
                        if (found)
                        {
                            return foundField;
                        }
                    }
                }
            }
            return foundField;
        }

        /// <summary>
        /// Walks the template tree depth-first, handing every field with a non-empty BindRef the
        /// same data node to resolve its bind against. A subform's page sets are visited first,
        /// then its child subforms, areas and bound fields. The return after the extended-container
        /// branch means the page-set branch only handles non-extended containers. A null node
        /// returns at once.
        /// </summary>
        private void ApplyData(XFABasicContainer container, XmlNode node, bool canSynchronize)
        {
            if (node == null)
            {
                return;
            }
            XFASubform subform = container as XFASubform;
            if (subform != null)
            {
                for (int i = 0; i < subform.PageSets.Count; i++)
                {
                    ApplyData(subform.PageSets[i], node, canSynchronize);
                }
            }
            XFAExtendedContainer extendedContainer = container as XFAExtendedContainer;
            if (extendedContainer != null)
            {
                for (int i = 0; i < extendedContainer.Subforms.Count; i++)
                {
                    ApplyData(extendedContainer.Subforms[i], node, canSynchronize);
                }
                for (int i = 0; i < extendedContainer.Areas.Count; i++)
                {
                    ApplyData(extendedContainer.Areas[i], node, canSynchronize);
                }
                for (int i = 0; i < extendedContainer.Fields.Count; i++)
                {
                    if (extendedContainer.Fields[i].BindRef.Length > 0)
                    {
                        ApplyData(extendedContainer.Fields[i], node, canSynchronize);
                    }
                }
                return;
            }
            XFAPageSet pageSet = container as XFAPageSet;
            if (pageSet != null)
            {
                for (int i = 0; i < pageSet.PageAreas.Count; i++)
                {
                    ApplyData(pageSet.PageAreas[i], node, canSynchronize);
                }
            }
        }

        /// <summary>
        /// Strips a "$record." prefix and moves to the node's first child, or strips "$data." or
        /// "$.", then turns dots into slashes. For example, "$record.customer.name" becomes the
        /// relative XPath "customer/name". A null first child skips the field.
        /// </summary>
        private void ApplyData(XFAField field, XmlNode node, bool canSynchronize)
        {
            string bindRef = field.BindRef;
            if (bindRef.StartsWith("$record"))
            {
                bindRef = bindRef.Substring("$record".Length + 1);
                node = node.FirstChild;
            }
            if (bindRef.StartsWith("$data"))
            {
                bindRef = bindRef.Substring("$data".Length + 1);
            }
            if (bindRef.StartsWith("$."))
            {
                bindRef = bindRef.Substring("$.".Length);
            }
            bindRef = bindRef.Replace(".", "/");

            if (node != null)
            {
                XmlNamespaceManager nsm = null;
                // For namespaced data, the node's prefix (or "x" for a default namespace) is
                // registered and added to every step, so "customer/name" becomes
                // "x:customer/x:name" and "/a/b" becomes "/x:a/x:b".
                if (node.NamespaceURI != null && node.NamespaceURI.Length > 0)
                {
                    nsm = new XmlNamespaceManager(node.OwnerDocument.NameTable);
                    string namespaceValue = node.GetPrefixOfNamespace(node.NamespaceURI);
                    if (namespaceValue == "")
                        namespaceValue = "x";
                    nsm.AddNamespace(namespaceValue, node.NamespaceURI);
                    if (!bindRef.StartsWith("/"))
                    {
                        bindRef = namespaceValue + ":" + bindRef;
                    }
                    bindRef = bindRef.Replace("/", "/" + namespaceValue + ":");
                }

                XmlNode fieldDataNode = node.SelectSingleNode(bindRef, nsm);
                // Blank or whitespace-only data is skipped, so the field keeps its current value.
                if (fieldDataNode != null && fieldDataNode.InnerText.Trim().Length > 0)
                {
                    field.CanSynchronize = canSynchronize;
                    XFAContentAccess oldValue = field.Access;
                    // Access is opened for the duration of the write so read-only and protected
                    // fields, whose setters otherwise ignore writes, still take imported data; the
                    // old access is then restored.
                    field.Access = XFAContentAccess.Open;
                    field.SetCanonicalValue(fieldDataNode.InnerText.Trim());
                    field.Access = oldValue;
                    field.CanSynchronize = true;
                }
            }
        }

        #region Updating coordinates to be more accurate
        /// <summary>
        /// Visits every field under every top-level subform. Areas are cast to XFAExtendedContainer
        /// and walked like subforms.
        /// </summary>
        private void UpdateFieldsDefinition()
        {
            for (int i = 0; i < Subforms.Count; i++)
            {
                UpdateFieldsDefinition((XFAExtendedContainer)Subforms[i]);
            }
        }
        private void UpdateFieldsDefinition(XFAExtendedContainer container)
        {
            for (int i = 0; i < container.Subforms.Count; i++)
            {
                UpdateFieldsDefinition((XFAExtendedContainer)container.Subforms[i]);
            }
            for (int i = 0; i < container.Areas.Count; i++)
            {
                UpdateFieldsDefinition((XFAExtendedContainer)container.Areas[i]);
            }
            for (int i = 0; i < container.Fields.Count; i++)
            {
                UpdateFieldDefinition(container.Fields[i]);
            }
        }
        /// <summary>
        /// When no AcroForm field has the XFA field's name and the AcroForm has fields, it matches
        /// by position. It climbs to the ancestor whose grandparent is the form, finds that
        /// ancestor's index among its siblings, and subtracts one for each sibling between the
        /// first and the ancestor that does not start a new page. For example, an ancestor at index
        /// 3 whose sibling 1 is not a new page and sibling 2 is gives page 2. On that page the
        /// field whose rectangle matches the XFA field's absolute bounds supplies the
        /// AcroFieldName. A negative index is clamped to 0, and an index past the last page gives
        /// no match.
        /// </summary>
        private void UpdateFieldDefinition(XFAField field)
        {
            PDFField acroField = AcroForm.Fields[field.AcroFieldName];
            if (acroField == null && AcroForm.Fields.Count > 0)
            {
                XFAElement parent = field.Parent;
                while (parent.Parent != null && parent.Parent.Parent is XFAForm == false)
                {
                    parent = parent.Parent;
                }

                XFASubform subformParent = parent.Parent as XFASubform;
                int parentIndex = subformParent != null ? subformParent.Subforms.IndexOf(parent as XFASubform) : 0;
                int pageIndex = parentIndex;
                for (int j = 0; j < parentIndex; j++)
                {
                    if (j > 0 && !subformParent.Subforms[j].IsNewPage)
                    {
                        pageIndex--;
                    }
                }
                parentIndex = pageIndex < 0? 0: pageIndex;
                if (parentIndex < AcroForm.Document.Pages.Count)
                {
                    System.Drawing.RectangleF fieldBounds = field.GetAbsoluteBounds();
                    acroField = AcroForm.Document.Pages[parentIndex].Fields.GetField(new DisplayRectangle(fieldBounds));
                    if (acroField != null)
                    {
                        field.AcroFieldName = acroField.Name;
                    }
                }
            }
            
            // A push button whose Relevant contains "-print" (shown on screen but not printed) has
            // the Print flag removed from its first widget.
            if (acroField is PDFPushButtonField)
            {
                XFAButtonField buttonField = field as XFAButtonField;
                if (buttonField != null)
                {
                    if (buttonField.Relevant.IndexOf("-print") != -1)
                    {
                        ((PDFPushButtonField)acroField).Widgets[0].Flags &= ~PDFAnnotationFlags.Print;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Import methods

        #region FromFile methods
        /// <summary>
        /// The file is opened read-only with read sharing and is closed in the finally block even
        /// when import fails. Exceptions propagate unchanged.
        /// </summary>
        public void ImportData(string fileName, XFADataFormat dataFormat)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                ImportData(fs, dataFormat);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// Formats other than XML and XDP are ignored and nothing is imported.
        /// </summary>
        public void ImportData(Stream stream, XFADataFormat dataFormat)
        {
            if (dataFormat == XFADataFormat.XML)
            {
                ReadXmlData(stream);
            }
            if (dataFormat == XFADataFormat.XDP)
            {
                ReadXdpData(stream);
            }
        }
        #endregion

        /// <summary>
        /// The loaded root is moved under a new xfa:data element so ParseDataNodes sees the same
        /// shape as a datasets data root. Both passes then run with synchronization on. The bind
        /// pass starts at the file's root element, matching the record Load uses.
        /// </summary>
        private void ReadXmlData(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);

            XmlNode data = doc.DocumentElement;
            XmlElement parent = doc.CreateElement("xfa:data");
            parent.AppendChild(data);

            ArrayList arr = XFAHelper.ParseDataNodes(parent.ChildNodes);
            ApplyData(arr, true);

            ApplyData(Subforms[0], data, true);

            doc = null;
        }
        /// <summary>
        /// Only root children named exactly "xfa:datasets" are used. The first child of each such
        /// packet is the data root, and its first child is the record for the bind pass.
        /// </summary>
        private void ReadXdpData(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);

            XmlNode root = doc.DocumentElement;
            XmlNodeList packets = root.ChildNodes;
            for (int i = 0; i < packets.Count; i++)
            {
                if (packets[i].Name == "xfa:datasets")
                {
                    XmlNode data = packets[i].FirstChild;
                    ArrayList arr = XFAHelper.ParseDataNodes(data.ChildNodes);
                    ApplyData(arr, true);

                    ApplyData(Subforms[0], data.FirstChild, true);

                    doc = null;
                }
            }
        }
        #endregion

        #region Export methods

        #region ToFile methods

        /// <summary>
        /// The file is created or truncated and opened exclusively; it is closed in the finally
        /// block even when export fails.
        /// </summary>
        public void ExportData(string fileName, XFADataFormat format, PDFExportDataOptions options)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                ExportData(fs, format, options);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        public void ExportData(Stream stream, XFADataFormat format, PDFExportDataOptions options)
        {
            if (format == XFADataFormat.XML)
            {
                WriteXmlData(stream, options);
            }
            if (format == XFADataFormat.XDP)
            {
                WriteXdpData(stream, options);
            }
        }

        #endregion

        /// <summary>
        /// Writes the XML declaration and, only when the FormData flag is set, each top-level
        /// subform's data, with no wrapping element. The writer is flushed but not closed, leaving
        /// the stream open for the caller.
        /// </summary>
        private void WriteXmlData(Stream stream, PDFExportDataOptions options)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, new System.Text.UTF8Encoding());
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();

            if ((options & PDFExportDataOptions.FormData) == PDFExportDataOptions.FormData)
            {
                for (int i = 0; i < Subforms.Count; i++)
                {
                    Subforms[i].SaveToDataset(writer, true);
                }
            }

            writer.Flush();
        }
        /// <summary>
        /// Wraps the data in xdp:xdp, xfa:datasets and xfa:data elements with their namespace
        /// declarations. When FormData is not requested, the output holds an empty data element.
        /// </summary>
        private void WriteXdpData(Stream stream, PDFExportDataOptions options)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, new System.Text.UTF8Encoding());
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();

            writer.WriteStartElement("xdp:xdp");
                writer.WriteAttributeString("xmlns:xdp", "http://ns.adobe.com/xdp/");
                    writer.WriteStartElement("xfa:datasets");
                    writer.WriteAttributeString("xmlns:xfa", "http://www.xfa.org/schema/xfa-data/1.0/");

                    writer.WriteStartElement("xfa:data");

            if ((options & PDFExportDataOptions.FormData) == PDFExportDataOptions.FormData)
            {
                for (int i = 0; i < Subforms.Count; i++)
                {
                    Subforms[i].SaveToDataset(writer, true);
                }
            }

                    // The three WriteEndElement calls close xfa:data, xfa:datasets and xdp:xdp, in
                    // that order.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
        }
        #endregion
    }
}
