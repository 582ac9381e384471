using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Radio buttons are similar to checkboxes except that, when a group of radio buttons 
	/// are used together, only one button in the group can be checked at any given time. 
	/// If the user selects another button in the group, the button that was previously selected is turned off.
	/// Obviously, a radio button field should contain more than one field widget; otherwise, it behaves just like a check box.
	/// </summary>
	public class PDFRadioButtonListField : PDFField
	{
		#region Constructors
		/// <summary>
		/// Creates new instance of PDFRadioButtonField class by field name.
		/// </summary>
		/// <param name="name">Field's name.</param>
		public PDFRadioButtonListField(string name)
			: base(name)
		{
            // The field name is handled before any dictionary entry is written.
            this.ValidateFieldName(name);

			Type = PDFFieldType.RadioButton;

			FieldObject.Dictionary.SetName("/FT", "/Btn");
			FieldObject.Dictionary.SetString("/T", name);
			FieldObject.Dictionary.SetName("/V", "/Off");
			// 0x8000 is the Radio flag (bit 16) of /Ff; it marks this /Btn field as a radio group
			// rather than a check box.
			FieldObject.Dictionary.SetInt("/Ff", 0x8000);
			PDFArray widgetList = new PDFArray();
			FieldObject.Dictionary.SetArray("/Kids", widgetList);

			TopParentObject = XFAFieldHelper.GetTopParent(FieldObject);
		}
        
		/// <param name="name"></param>
		/// <param name="fieldObject"></param>
		/// <param name="isPageExtraction"></param>
		internal PDFRadioButtonListField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)
		{
            this.ValidateFieldName(name);

			Type = PDFFieldType.RadioButton;
			FieldObject = fieldObject;
			// Only page extraction sets the name and top parent here; otherwise the caller is
			// expected to attach the object.
			if (isPageExtraction)//make the difference between init and when extract
			{
				this.name = name;
				TopParentObject = XFAFieldHelper.GetTopParent(FieldObject);
			}

			EnumWidgets();
		}
		#endregion

		#region Properties
        /// <summary>
        /// When this flag is set, exactly one radio button in the group shall be selected at all times; 
        /// by contrast, in the default state, it is possible to deselect the currently selected button, 
        /// leaving the entire group with no buttons selected. New in PDF 1.4
        /// </summary>
        public bool NoToggleToOff
        {
            // 16384 is bit 15, NoToggleToOff.
            get { int iFlags = Flags; return (iFlags & 16384) == 16384; }
            set { int iFlags = Flags; if( value ) iFlags |= 16384; else iFlags &= ~16384; Flags = iFlags; }
        }

		/// <summary>
		/// If set, a group of radio buttons within a radio button field that use the same value for 
		/// the on state will turn on and off in unison; that is if one is checked, 
		/// they are all checked. If clear, the buttons are mutually exclusive (the same behavior as HTML radio buttons). 
		/// Default to <b>false</b>.
		/// </summary>
		public bool RadiosInUnison
		{
			// 0x02000000 is bit 26, RadiosInUnison.
			get { int iFlags = Flags; return ( iFlags & 0x02000000 ) == 0x02000000; }
			set { int iFlags = Flags; if( value ) iFlags |= 0x02000000; else iFlags &= ~0x02000000; Flags = iFlags;}
		}

		public int SelectedIndex
		{
			get
			{
				int index = -1;
				for (int i = 0; i < Widgets.Count; i++)
				{
					PDFRadioButtonItem widget = Widgets[i] as PDFRadioButtonItem;
					// Each widget is cast with "as" and used without a null check, so every widget
					// must be a PDFRadioButtonItem.
					if (widget.Checked)
					{
						index = i;
						break;
					}
				}

				return index;
			}
			set
			{
				if (value < -1 || value >= Widgets.Count)
					throw new ArgumentOutOfRangeException("SelectedIndex", "Radiobutton' SelectedIndex is out of range.");

				if (value == -1)
				{
					// An index of -1 unchecks every widget.
					Checked = false;
				}
				else
				{
					PDFRadioButtonItem widget = Widgets[value] as PDFRadioButtonItem;
					// Only the chosen widget is set; clearing its siblings is left to the item's
					// own Checked logic.
					widget.Checked = true;
				}

				UpdateXFA();
			}
		}

		public string SelectedValue
		{
			get
			{
				if( SelectedIndex != -1 )
				{
					string exportValue = ( Widgets[this.SelectedIndex] as PDFCheckWidget ).ExportValue;

					return exportValue;
				}
				
				return null;
			}
			set 
			{
                // "Off" is the PDF off state, so it deselects like null rather than matching an
                // export value.
                if (value == null || value == "Off")
                {
                    SelectedIndex = -1;
                    return;
                }

				bool valueChecked = false;
				for( int i = 0; i < Widgets.Count; i ++ )
				{
					PDFCheckWidget item = Widgets[i] as PDFCheckWidget;
					if( item.ExportValue == value )
					{
						SelectedIndex = i;
						valueChecked = true;
						break;
					}
				}

                if (!valueChecked)
                {
                    // An unknown non-empty value throws, while an empty string deselects all.
                    if (value != string.Empty)
                        throw new ArgumentOutOfRangeException("SelectedValue", "Field \"" + Name + "\" does not contain the value \"" + value + "\"");
					else
						SelectedIndex = -1;
				}
			}
		}

		public bool Checked
		{
			get
			{
				bool isChecked = false;
				for (int i = 0; i < Widgets.Count; i++)
				{
					PDFRadioButtonItem widget = Widgets[i] as PDFRadioButtonItem;
					isChecked = isChecked || widget.Checked;
				}
				return isChecked;
			}
			set
			{
				for (int i = 0; i < Widgets.Count; i++)
				{
					PDFRadioButtonItem widget = Widgets[i] as PDFRadioButtonItem;
					widget.Checked = value;
				}
			}
		}
		#endregion
		
		#region Overrides
		/// <summary>
		/// Gets Field's value.
		/// </summary>
		/// <returns>Field's exportValue of its Checked widget or empty string.</returns>
		protected override object GetFieldValue()
		{
			// Returns the first checked widget's export value, or an empty string when none is
			// checked.
			for (int i = 0; i < Widgets.Count; i++)
			{
				PDFRadioButtonItem widget = Widgets[i] as PDFRadioButtonItem;
				if (widget.Checked)
				{
					return widget.ExportValue;
				}
			}

			return "";
		}
		/// <summary>
		/// Sets new field's value. First widget with such exportValue will be Checked. 
		/// If there is no such widget/exportValue, no widget will be Checked.
		/// </summary>
		/// <param name="value">Field's exportValue of needed widget.</param>
		protected override void SetFieldValue(object value)
		{
			if (value == null)
			{
				Checked = false;
				return;
			}

			// A bool checks or unchecks every widget at once.
			if (value.GetType() == typeof(bool))
			{
				Checked = (bool)value;
				return;
			}

			string exportValue = value.ToString();

			// Everything is cleared first, so an unmatched value leaves no widget checked and does
			// not throw, unlike SelectedValue.
			Checked = false;
			for (int i = 0; i < Widgets.Count; i ++)
			{
				PDFRadioButtonItem widget = Widgets[i] as PDFRadioButtonItem;
				if (widget.ExportValue == exportValue)
				{
					widget.Checked = true;
					return;
				}
			}
		}

		internal override void ApplyFDFSettings(FDFField fdfField)
		{	
			bool isReadOnly = ReadOnly;
			// ReadOnly is lifted for the import so the value can be written, then restored.
			ReadOnly = false;

			if (fdfField.Value.Length > 0)
			{
				// A leading slash from an FDF name value is stripped, e.g. "/Yes" becomes "Yes".
				int iSlashLength = ( fdfField.Value.StartsWith("/") ? 1 : 0 );
				SelectedValue = fdfField.Value.Substring(iSlashLength);
			}

			ReadOnly = isReadOnly;

			base.ApplyFDFSettings(fdfField);
			// A full /Ff takes precedence; /SetFf and /ClrFf apply only when /Ff is absent, with
			// ClrFf winning when both are present.
			if (fdfField.Ff != long.MaxValue)
			{
				NoToggleToOff = (fdfField.Ff & 16384) == 16384;
				return;
			}
			if (fdfField.SetFf != long.MaxValue && (fdfField.SetFf & 16384) == 16384)
				NoToggleToOff = true;
			if (fdfField.ClrFf != long.MaxValue && (fdfField.ClrFf & 16384) == 16384)
				NoToggleToOff = false;
		}

		internal override void ApplyXFDFSettings(XFDFField fdfField)
		{
			bool isReadOnly = ReadOnly;
			ReadOnly = false;

			SelectedValue = fdfField.Value;

			ReadOnly = isReadOnly;
		}
		#endregion
	}
}
