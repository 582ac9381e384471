/*
 * Builds XFA field objects from template XML nodes. NodeToField is the entry point: a node named
 * field is dispatched on its UI type to one builder per field kind, and then the shared layout,
 * access, visibility, binding and margin settings are read onto the result. Any other node is
 * treated as a group of radio buttons built from its field children. Each builder reads the id and
 * name attributes and walks the node's children, applying ui, value, items and format settings.
 * Values are set only after the settings they depend on, such as content type, text-entry mode or
 * item lists, have been read.
 */
using System;
using System.Xml;


namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    internal class XFAFieldParser
    {
        /// <summary>
        /// All members are static, so no instance is needed.
        /// </summary>
        protected XFAFieldParser ()
        {   
        }

        /// <summary>
        /// Returns null for a field node whose UI type matches none of the handled types.
        /// </summary>
        public static GARSALIX.Components.PDF4NET.Forms.XFA.XFAField NodeToField(XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFAField field = null;

            //process the template node 
            if ( node.Name == "field" )
            {
                // The checks are independent, but at most one can match because ft holds a single
                // string.
                string ft = XFAHelper.GetUIType(node);

                if ( ft == "textEdit" )
                    field = textEditNodeToField(node);
                if ( ft == "passwordEdit" )
                    field = passwordEditNodeToField(node);
                if ( ft == "numericEdit" )
                    field = numericEditNodeToField(node);
                if ( ft == "imageEdit" )
                    field = imageEditNodeToField(node);
                if ( ft == "dateTimeEdit" )
                    field = dateTimeEditNodeToField(node);
                if ( ft == "choiceList")
                    field = choiceListNodeToField(node);
                if ( ft == "checkButton" )
                    field = checkButtonNodeToField(node, "");
                if ( ft == "button" )
                    field = buttonNodeToField(node);
                if ( ft == "barcode" )
                    field = barCodeNodeToField(node);

                if ( field != null )
                {
                    // Access is applied after the builder has already stored the value, so the
                    // value setters' read-only and protected checks run against the field's
                    // initial access.
                    field.Access = XFAHelper.ParseAccess(node);
					field._Visibility = XFAHelper.ParseVisibility(node);
					// Position, size and size limits come from the attributes x, y, w, h, minW,
					// maxW, minH and maxH.
					field.X = XFAHelper.ParseMeasurement(node, "x");
                    field.Y = XFAHelper.ParseMeasurement(node, "y");
                    field.Width = XFAHelper.ParseMeasurement(node, "w");
                    field.Height = XFAHelper.ParseMeasurement(node, "h");
                    field.MinWidth = XFAHelper.ParseMeasurement(node, "minW");
                    field.MaxWidth = XFAHelper.ParseMeasurement(node, "maxW");
                    field.MinHeight = XFAHelper.ParseMeasurement(node, "minH");
                    field.MaxHeight = XFAHelper.ParseMeasurement(node, "maxH");
                    field._BindRef = XFAHelper.GetBindingRef(node);

                    // Margins come from a margin child's inset attributes; if several margin
                    // children exist, the last one wins.
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        if ( node.ChildNodes[i].Name == "margin" )
                        {
                            field.LeftMargin = XFAHelper.ParseMeasurement(node.ChildNodes[i], "leftInset");
                            field.TopMargin = XFAHelper.ParseMeasurement(node.ChildNodes[i], "topInset");
                            field.RightMargin = XFAHelper.ParseMeasurement(node.ChildNodes[i], "rightInset");
                            field.BottomMargin = XFAHelper.ParseMeasurement(node.ChildNodes[i], "bottomInset");
                        }
                    }
                }
            }
            else
            {
                // Any node not named field is built as a radio-button group, whatever its actual
                // name.
                field = radioButtonListNodeToField(node);
            }

            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFATextEditField textEditNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFATextEditField field = new global::GARSALIX.Components.PDF4NET.Forms.XFA.XFATextEditField ();

            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "value" )
                {
                    field.Value = XFAHelper.GetFirstChildText(childNode);
                }
                if ( childNode.Name == "para" )
                {
                    string vAlign = XFAHelper.GetAttributeValue(childNode, "vAlign");
                    // Top alignment is forced when vAlign is top or an empty string.
                    field.ForceTopAlign = (vAlign=="top" || vAlign.Length == 0);
                }
                if ( childNode.Name == "ui" )
                {
                    for (int j=0; j<childNode.ChildNodes.Count; j++)
                    {
                        if ( childNode.ChildNodes[j].Name == "textEdit" )
                        {
                            // Multi-line is on only when multiLine is exactly "1".
                            field._Multiline = ( XFAHelper.GetAttributeValue(childNode.ChildNodes[j], "multiLine") == "1" );
                        }
                    }
                }
                if ( childNode.Name == "format" )
                {
                    XmlNodeList formatChildNodes = childNode.ChildNodes;
                    for (int j=0; j<formatChildNodes.Count; j++)
                    {
                        // The picture clause is kept as raw text; with several picture elements
                        // the last one wins.
                        if ( formatChildNodes[j].Name == "picture" )
                            field.Picture = formatChildNodes[j].InnerText;
                    }
                }
            }

            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFAPasswordEditField passwordEditNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFAPasswordEditField field = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAPasswordEditField ();
            
            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                // Password fields take only their value text from the template.
                if ( childNode.Name == "value" )
                {
                    field.Value = XFAHelper.GetFirstChildText(childNode);
                }
            }
            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFANumericEditField numericEditNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFANumericEditField field = new GARSALIX.Components.PDF4NET.Forms.XFA.XFANumericEditField ();            

            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "value" )
                {
                    // The content type is read before the text because SetCanonicalValue
                    // interprets the text according to it; a Null type keeps the field's default
                    // type.
                    GARSALIX.Components.PDF4NET.Forms.XFA.XFAContentType contentType = XFAHelper.ParseContentType(childNode);
                    if ( contentType != GARSALIX.Components.PDF4NET.Forms.XFA.XFAContentType.Null )
                    {
                        field._ValueType = contentType;
                    }
                    string s = XFAHelper.GetFirstChildText(childNode);
                    field.SetCanonicalValue(s);
                }

                if ( childNode.Name == "format" )
                {
                    XmlNodeList formatChildNodes = childNode.ChildNodes;
                    for (int j=0; j<formatChildNodes.Count; j++)
                    {
                        if ( formatChildNodes[j].Name == "picture" )
                            field.Picture = formatChildNodes[j].InnerText;
                    }
                }
            }
            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageEditField imageEditNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageEditField field = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageEditField ();

            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "value" )
                {
                    // Unlike the numeric and date builders, this one assigns the content type even
                    // when it is Null.
                    field._ValueType = XFAHelper.ParseContentType(childNode);

                    string s = XFAHelper.GetFirstChildText(childNode);
                    // Empty text leaves ImageData unset; otherwise the text is decoded as Base64,
                    // which throws FormatException on malformed data.
                    if ( s != "" )
                    {
                        field.ImageData = Convert.FromBase64String (s);
                    }

                    // contentType and aspect come from the value's first child; an aspect that is
                    // not an XFAImageAspect member name, compared case-insensitively, leaves the
                    // aspect unchanged.
                    XmlNode imageNode = childNode.FirstChild;
                    if ( imageNode != null )
                    {
                        field.ContentType = XFAHelper.GetAttributeValue(imageNode, "contentType");
                        string imageAspect = XFAHelper.GetAttributeValue(imageNode, "aspect");
                        try
                        {
                            field._ImageAspect = (GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageAspect) Enum.Parse (typeof(GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageAspect), imageAspect, true);
                        }
                        catch
                        {
                        }
                    }
                }
                if ( childNode.Name == "ui" )
                {
                    XmlNode imageEditNode = childNode.FirstChild;
                    // A data attribute of embed selects embedded storage; any other value selects
                    // Href.
                    string hrefSetting = XFAHelper.GetAttributeValue(imageEditNode, "data");
                    field._ImageStorageMode = ( hrefSetting=="embed" ? GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageStorageMode.Embed : GARSALIX.Components.PDF4NET.Forms.XFA.XFAImageStorageMode.Href );
                }
            }
            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFADateTimeEditField dateTimeEditNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFADateTimeEditField field = new GARSALIX.Components.PDF4NET.Forms.XFA.XFADateTimeEditField ();
            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "value" )
                {
                    GARSALIX.Components.PDF4NET.Forms.XFA.XFAContentType contentType = XFAHelper.ParseContentType(childNode);
                    if ( contentType != GARSALIX.Components.PDF4NET.Forms.XFA.XFAContentType.Null )
                    {
                        field._ValueType = contentType;
                    }
                    // Surrounding whitespace is trimmed before parsing, and the content type is
                    // applied first because SetCanonicalValue branches on it.
                    string s = XFAHelper.GetFirstChildText(childNode).Trim();
                    field.SetCanonicalValue(s);
                }
            }
            
            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFAChoiceListField choiceListNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFAChoiceListField outField = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAChoiceListField ();
            outField._ID = XFAHelper.GetAttributeValue(node, "id");
            outField._Name = XFAHelper.GetAttributeValue(node, "name");

            // The selection is held until all children are read, because the value element can
            // come before the items lists it must be matched against.
            string selectedValue = null;

            // Stays true until the first items element has been read.
            bool saveItems = true;
            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "ui" )
                {
                    XmlNode uiChildNode = childNode.FirstChild;

                    // Only ui's first child is read for open and textEntry; open is parsed
                    // case-insensitively as a display-mode member name, and an empty value keeps
                    // the constructor default.
                    string displayMode = XFAHelper.GetAttributeValue(uiChildNode, "open");
                    if ( displayMode.Length > 0  )
                        outField._DisplayMode = (GARSALIX.Components.PDF4NET.Forms.XFA.XFAChoiceListDisplayMode)Enum.Parse (typeof(GARSALIX.Components.PDF4NET.Forms.XFA.XFAChoiceListDisplayMode), displayMode, true);

                    // Edit must be set before SelectedValue is applied at the end, since unmatched
                    // text is kept only when Edit is true.
                    outField.Edit = ( XFAHelper.GetAttributeValue(uiChildNode, "textEntry") == "1" );
                }
                if ( childNode.Name == "value" )
                {
                    selectedValue = XFAHelper.GetFirstChildText(childNode);
                }
                if ( childNode.Name == "items" )
                {
                    // The first items element, whatever its save attribute, creates the entries
                    // with the same text as both name and value. Later items elements only
                    // overwrite the Value (save="1") or the Name of entries at the same position,
                    // and extra entries are ignored.
                    if ( saveItems )
                    {
                        for (int j=0; j<childNode.ChildNodes.Count; j++)
                        {
                            string sValue = childNode.ChildNodes[j].InnerText;
                            GARSALIX.Components.PDF4NET.Forms.XFA.XFAListItem vItem = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAListItem(sValue, sValue);
                            outField.Items.Add(vItem);
                        }
                        saveItems = false;
                    }
                    else
                    {
                        // Example: items A, B followed by items save="1" holding 1, 2 gives
                        // entries named A and B with values 1 and 2.
                        bool valuesFlag = (XFAHelper.GetAttributeValue(childNode, "save") == "1");
                        for (int j=0; j<childNode.ChildNodes.Count; j++)
                        {
                            string itemVal = childNode.ChildNodes[j].InnerText;
                            if ( j<outField.Items.Count )
                            {
                                if (valuesFlag)
                                    outField.Items[j].Value = itemVal;
                                else
                                    outField.Items[j].Name = itemVal;
                            }
                        }
                    }
                }
            }

            // A null selectedValue, meaning no value element was found, clears the selection.
            outField.SelectedValue = selectedValue;

            return outField;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFACheckButtonField checkButtonNodeToField (XmlNode node, string groupName)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFACheckButtonField field = new GARSALIX.Components.PDF4NET.Forms.XFA.XFACheckButtonField ();

            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");
            // Radio buttons without their own name take the group's name.
            if ( field.Name.Length == 0 )
                field._Name = groupName;

            string itemVal = null;
            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "ui" )
                {
                    XmlNode uiChildNode = childNode.FirstChild;
                    // allowNeutral is true only for the exact value "1".
                    field._AllowNeutral = (XFAHelper.GetAttributeValue(uiChildNode, "allowNeutral") == "1");
                }
                if ( childNode.Name == "value" )
                {
                    itemVal = XFAHelper.GetFirstChildText(childNode, null);
                }
                // Item positions map to states: the first is checked, the second unchecked, the
                // third neutral; any further entries are ignored.
                if ( childNode.Name == "items" )
					{
						for (int j=0; j<childNode.ChildNodes.Count; j++)
						{
							string sValue = childNode.ChildNodes[j].InnerText;
							if ( j==0 )
								field.CheckedValue = sValue;
							if ( j==1 )
								field.UncheckedValue = sValue;
							if ( j==2 )
								field.NeutralValue = sValue;
						}
					}
            }

			// The value is set after the loop so the checked, unchecked and neutral values are
			// already known when it is applied.
			field.Value = itemVal;

            return field;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFAButtonField buttonNodeToField(XmlNode node)
        {
            XmlNode childNode;

			//retrieve the button action
			XmlNode submitNode = null;
            // Looks for the first event whose activity is click, compared case-insensitively, that
            // holds a submit child; the outer loop stops once one is found.
            for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				childNode = node.ChildNodes[i];
                if (childNode.Name == "event")
				{
					string activity = XFAHelper.GetAttributeValue(childNode,"activity");
					if (activity.ToLower() == "click")
					{
						for (int j = 0; j < childNode.ChildNodes.Count; j++)
						{
							if (childNode.ChildNodes[j].Name == "submit")
							{
								submitNode = childNode.ChildNodes[j];
								break;
							}
						}
						if (submitNode != null)
							break;
					}
                }
            }

			GARSALIX.Components.PDF4NET.Forms.XFA.XFAButtonField retval = null;
			// Without a submit action a plain button is built; with one, an HTTP submit button is
			// built whose Url is the submit element's target.
			if (submitNode == null)
			{
				retval = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAButtonField();
				retval._ID = XFAHelper.GetAttributeValue(node, "id");
				retval._Name = XFAHelper.GetAttributeValue(node, "name");
				retval.Relevant = XFAHelper.GetAttributeValue(node, "relevant");
			}
			else
			{
				retval = new GARSALIX.Components.PDF4NET.Forms.XFA.XFAHttpSubmitButtonField()
				{
					Url = XFAHelper.GetAttributeValue(submitNode, "target"),
					Relevant = XFAHelper.GetAttributeValue(node, "relevant")
				};
			}


            return retval;
        }

        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeField barCodeNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeField field = new global::GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeField ();

            field._ID = XFAHelper.GetAttributeValue(node, "id");
            field._Name = XFAHelper.GetAttributeValue(node, "name");

            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "ui" )
                {
                    XmlNode barcodeNode = childNode.FirstChild;
                    // A type string that is not an XFABarcodeType member name falls back to
                    // Unknown instead of letting the parse exception propagate.
                    string type = XFAHelper.GetAttributeValue(barcodeNode, "type");

                    try
                    {
                        field._Type = (GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeType) Enum.Parse (typeof(GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeType), type, true);
                    }
                    catch
                    {
                        field._Type = GARSALIX.Components.PDF4NET.Forms.XFA.XFABarcodeType.Unknown;
                    }
                }
                if ( childNode.Name == "value" )
                {
                    // The barcode data is the value text, taken as is.
                    field.Data = XFAHelper.GetFirstChildText(childNode);
                }
            }
            return field;
        }


        private static GARSALIX.Components.PDF4NET.Forms.XFA.XFARadioButtonListField radioButtonListNodeToField (XmlNode node)
        {
            GARSALIX.Components.PDF4NET.Forms.XFA.XFARadioButtonListField buttonGroup = new global::GARSALIX.Components.PDF4NET.Forms.XFA.XFARadioButtonListField ();
            buttonGroup._ID = XFAHelper.GetAttributeValue(node, "id");
            buttonGroup._Name = XFAHelper.GetAttributeValue(node, "name");

            // Each field child is parsed as a check button (named after the group when unnamed),
            // converted to a radio button, and appended in document order.
            for (int i=0; i<node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if ( childNode.Name == "field" )
                {
                    GARSALIX.Components.PDF4NET.Forms.XFA.XFACheckButtonField cbf = checkButtonNodeToField(childNode, buttonGroup.Name);
                    GARSALIX.Components.PDF4NET.Forms.XFA.XFARadioButtonField rbf = cbf.ToRadioButtonField ();
                    buttonGroup.Items.Add (rbf);
                }
            }
            return buttonGroup;
        }
    }
}
