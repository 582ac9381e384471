/*
 * Builds one form field description from an XML element. The element's name becomes the field
 * name, and its attributes supply the prompt, type, mandatory flag, validation pattern and
 * message, default values and character casing. A missing or unparseable attribute leaves the
 * field's default in place. The FormControl and FormLabel fields hold the controls built for the
 * field, and RequiresPromptLabel tells whether it needs a separate prompt label.
 */
namespace ScanToPDF.Plugin.MetaDataPlugin
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using System.Drawing;

	internal class DynaField
	{
		internal string name = string.Empty;
		internal string prompt = string.Empty;
		internal FieldType fieldType = FieldType.TextBox;
		internal bool mandatory = false;
		internal string validationPattern = string.Empty;
		internal string validationError = string.Empty;
		internal string defaultValueFormat = string.Empty;
		internal string defaultValueListFormat = string.Empty;
		/// <summary>
		/// The constructor does not read position or size from the element.
		/// </summary>
		internal Point position = Point.Empty;
		internal Size size = Size.Empty;
		internal CharacterCasing characterCasing = System.Windows.Forms.CharacterCasing.Normal;

		internal IDynaControl FormControl = null;
		internal Label FormLabel      = null;

		internal DynaField(XmlElement element)
		{
			this.name = element.Name;

			this.prompt = this.GetElementAttribute(element, "Prompt");

			try
			{
				// A missing attribute arrives as an empty string, which Convert.ToBoolean rejects,
				// so mandatory stays false; "yes" is rejected the same way.
				this.mandatory = Convert.ToBoolean( 
					GetElementAttribute(element, "Mandatory") );
			}
			catch
			{
				// Assume at the moment it cannot be parsed
			}

			try
			{
				// Matching ignores case, so "dropdownlist" parses to DropDownList. A numeric
				// string such as "2" parses to ListBox. An empty string throws, which leaves
				// TextBox.
				this.fieldType = (FieldType)Enum.Parse(
					typeof(FieldType),
					GetElementAttribute(element, "Type"),
					true // ignore case
					);
			}
			catch
			{
				// Assume default
			}

			this.validationPattern     = GetElementAttribute(element, "Pattern");
			this.validationError       = GetElementAttribute(element, "Error");
			this.defaultValueFormat    = GetElementAttribute(element, "Default");
			this.defaultValueListFormat= GetElementAttribute(element, "DefaultList");
			try
			{
				this.characterCasing = (CharacterCasing)Enum.Parse(
					typeof(CharacterCasing),
					GetElementAttribute(element, "CharacterCasing"),
					true); // ignore case
			}
			catch
			{
				// Assume default
			}
		}

		private string GetElementAttribute(XmlElement element, string attr)
		{
			// This method returns an string attribute "attr" of a given element.
			// If the "atrr" does not exists, an empty string is returned
			string attrVal = string.Empty;
			try
			{
				// When the attribute is absent, the indexer returns null and reading InnerText
				// throws NullReferenceException; the empty catch turns that into the empty
				// default.
				attrVal = element.Attributes[attr].InnerText;
			}
			catch
			{
			}
			return attrVal;
		}

		public bool RequiresPromptLabel
		{
			get
			{
				// CheckBox and Label return false; the other six types return true.
				return(
					(  (this.fieldType == FieldType.TextBox)
					|| (this.fieldType == FieldType.ListBox)
					|| (this.fieldType == FieldType.DropDownList)
					|| (this.fieldType == FieldType.DropDownCombo)
					|| (this.fieldType == FieldType.DropDownSimple)
					|| (this.fieldType == FieldType.Date)
				));
			}
		}

		public enum FieldType
		{ 
			/// <summary>
			/// Member order sets the numbers 0 to 7 that a numeric Type attribute parses to.
			/// </summary>
			TextBox, CheckBox, ListBox, DropDownList, DropDownCombo, DropDownSimple, Label, Date
		}
	}
}
