/*
 * Models a choice-list form field whose value is either one entry from its item list or, when text
 * entry is enabled, free text that is not in the list. Every selection change goes through
 * InternalSelectedIndex, which silently ignores writes on read-only or protected fields and
 * otherwise pushes the new state to the XML node and the linked AcroForm field. SelectedValue
 * turns a string into an index by matching item values, and falls back to free text when nothing
 * matches. UpdateTemplateDefinition rewrites the template's item lists, putting display names in
 * one items element and stored values in the one marked save="1".
 */
using System;
using System.Xml;


namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// Represents a XFA choice list field.
	/// </summary>
	public class XFAChoiceListField : XFAField
	{
		/// <summary>
		/// When true, SelectedValue returns editValue instead of the selected item; it is cleared
		/// whenever a real item gets selected.
		/// </summary>
		bool editValueFlag;					//allow editing the value?
		string editValue;					//edited value

		XFAChoiceListDisplayMode displayMode;	//XFA display mode
		/// <summary>
		/// Gets the XFA display mode.
		/// </summary>
		public XFAChoiceListDisplayMode DisplayMode
		{
			get {
				return displayMode;
			}
		}
		/// <summary>
		/// Write-only counterpart of DisplayMode, set by the template parser from the ui element's
		/// open attribute.
		/// </summary>
		internal XFAChoiceListDisplayMode _DisplayMode
		{
			set {
				displayMode = value;
			}
		}

		//list with available values
		protected XFAListItemCollection items;				
		/// <summary>
		/// Gets the available values in list.
		/// </summary>
		public XFAListItemCollection Items
		{
			get {
				return items;
			}
		}


		//index of selected value in list
		protected int selectedIndex = -1;	
		/// <summary>
		/// Gets or sets the selected index in list.
		/// </summary>
		public int SelectedIndex
		{
			get {
				return selectedIndex;
			}
			set {
				// Valid range is -1 (no selection) to Items.Count - 1; with three items, 3 throws.
				if ( value < -1 || value >= items.Count )
				{
					throw new ArgumentOutOfRangeException("SelectedIndex", value, "SelectedIndex can not be lower than -1 or greater than or equal to Items.Count");
				}
				else
				{
					InternalSelectedIndex = value;
				}
			}
		}
		internal int InternalSelectedIndex
		{
			set {
				// Read-only and protected fields drop the change without throwing.
				if ( access == XFAContentAccess.ReadOnly || access == XFAContentAccess.Protected )
					return;

				selectedIndex = value;
				// Selecting an item replaces any free-text value.
				if ( value != -1 )
				{
					editValueFlag = false;
					editValue = null;
				}
				// Both the XFA node and the AcroForm counterpart are refreshed on every accepted
				// change, including a change to -1.
				UpdateXmlNode();
				SynchronizeAcroFormField();
			}
		}

		/// <summary>
		/// Gets or sets the selected item in list.
		/// </summary>
		public XFAListItem SelectedItem
		{
			get {
				if (selectedIndex == -1)
					return null;
				return items[selectedIndex];
			}
			set {
				int vIndex = items.IndexOf(value);
				if (vIndex == -1)
				{
					if (value == null)
					{
						InternalSelectedIndex = -1;
						return;
					}
				}
				else
				{
					InternalSelectedIndex = vIndex;
				}
			}
		}
        
		/// <summary>
		/// Gets or sets the selected value.
		/// </summary>
		public string SelectedValue
		{
			get {
				// Free text takes precedence over the index, which is -1 whenever free text is
				// held.
				if ( editValueFlag )
					return editValue;
				if (selectedIndex == -1)
					return null;
				return items[selectedIndex].Value;
			}
			set {
				// Null clears both the selection and any free text.
				if (value == null)
				{
					InternalSelectedIndex = -1;
					editValueFlag = false;
					editValue = null;
					return;
				}

				bool foundSelectedItem = false;
				// Items are matched by Value, not Name; the loop breaks, so the first matching
				// item wins.
				for (int i=0; i<items.Count; i++)
					if ( items[i].Value == value )
					{
						InternalSelectedIndex = i;
						foundSelectedItem = true;
						editValueFlag = false;
						editValue = null;
						break;
					}

				if (!foundSelectedItem)
				{
					// Unmatched text is kept only if text entry is allowed and the text is
					// non-empty; otherwise the field ends up with no value.
					if ( Edit && value != String.Empty )
					{
						editValueFlag = true;
						editValue = value;
					}
					// The index is then cleared, so a value that is not in the list never leaves
					// an older item selected.
					InternalSelectedIndex = -1;
				}
			}
		}

		/// <summary>
		/// Mirrors the ui element's textEntry attribute; SelectedValue checks it before keeping
		/// unmatched text.
		/// </summary>
		bool edit;							//allow edit?
		internal bool Edit
		{
			get {
				return edit;
			}
			set {
				edit = value;
			}
		}


		internal XFAChoiceListField()
		{
			// Defaults: user-control display, text content, no free-text entry.
			displayMode = XFAChoiceListDisplayMode.UserControl;
			items = new XFAListItemCollection(this);

			valueType = XFAContentType.Text;

			edit = false;
			editValueFlag = false;
		}

		protected override void SetInternalValue(object internalValue)
		{
			if (access == XFAContentAccess.ReadOnly || access == XFAContentAccess.Protected)
				return;

			// Only strings and null are accepted; null clears the selection through SelectedValue.
			if ( internalValue is string || internalValue == null )
			{
				SelectedValue = (internalValue!=null ? internalValue.ToString() : null); 
				UpdateXmlNode();
				SynchronizeAcroFormField();
			}
			else 
			{
				throw new ArgumentException("The field accepts only string values.", "Value");
			}
		}

		protected override object GetInternalValue()
		{
			return SelectedValue;
		}

		protected internal override string GetCanonicalValue()
		{
			// No value is written as an empty string in canonical form.
			if ( SelectedValue == null )
				return "";
			
			return SelectedValue;
		}


		protected internal override void UpdateTemplateDefinition()
		{
			base.UpdateTemplateDefinition ();

			// Sorts the existing items children: the one with save="1" holds values, any other
			// holds display names.
			XmlNode saveItemsNode = null;
			XmlNode noSaveItemsNode = null;
			for (int i=0; i<xmlNode.ChildNodes.Count; i++)
			{
				XmlNode childNode = xmlNode.ChildNodes[i];
				if ( childNode.LocalName == "items" )
				{
					string save = XFAHelper.GetAttributeValue(childNode, "save");
					if (save == "1")
						saveItemsNode = childNode;
					else
						noSaveItemsNode = childNode;
					
				}
			}
	
			// An empty list leaves the template untouched.
			if ( items.Count > 0 )
			{
				//create saveItems if needed
				if ( saveItemsNode == null && noSaveItemsNode == null )
				{
					saveItemsNode = xmlNode.OwnerDocument.CreateElement("items", "http://www.xfa.org/schema/xfa-template/2.2/");
					xmlNode.AppendChild(saveItemsNode);

					XmlAttribute attrSave = xmlNode.OwnerDocument.CreateAttribute("save");
					attrSave.Value = "1";
					saveItemsNode.Attributes.Append(attrSave);
					XmlAttribute attrPresence = xmlNode.OwnerDocument.CreateAttribute("presence");
					attrPresence.Value = "hidden";
					saveItemsNode.Attributes.Append(attrPresence);
				
					noSaveItemsNode = xmlNode.OwnerDocument.CreateElement("items", "http://www.xfa.org/schema/xfa-template/2.2/");
					xmlNode.AppendChild(noSaveItemsNode);
				}
				//remove all items
				if ( saveItemsNode != null )
				{
					// Children are removed from the end so each removal does not shift the indices
					// still to be visited.
					for (int i=saveItemsNode.ChildNodes.Count-1; i>=0; i--)
						saveItemsNode.RemoveChild(saveItemsNode.ChildNodes[i]);
				}
				if ( noSaveItemsNode != null )
				{
					for (int i=noSaveItemsNode.ChildNodes.Count-1; i>=0; i--)
						noSaveItemsNode.RemoveChild(noSaveItemsNode.ChildNodes[i]);
				}
				
				//add items
				for (int i=0; i<items.Count; i++)
				{
					XFAListItem item = items[i];
					// If only one of the two items elements existed, only that one is rewritten:
					// the save list gets item values, the other gets item names.
					if ( saveItemsNode != null )
					{
						XmlNode valueItemNode = xmlNode.OwnerDocument.CreateElement("text", saveItemsNode.NamespaceURI);
						valueItemNode.InnerText = item.Value;
						saveItemsNode.AppendChild(valueItemNode);
					}
					if ( noSaveItemsNode != null )
					{
						XmlNode nameItemNode = xmlNode.OwnerDocument.CreateElement("text", noSaveItemsNode.NamespaceURI);
						nameItemNode.InnerText = item.Name;
						noSaveItemsNode.AppendChild(nameItemNode);
					}
				}
			}
		}
	}
}
