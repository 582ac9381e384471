/*
 * Wraps four WinForms controls (a combo box, a check box, a label and a date picker) so that a
 * dynamically built form can drive them all through IDynaControl. Each wrapper keeps its DynaField
 * in the control's Tag. Each one reads and writes its content through StringValue and Value,
 * converting to and from text. When fixedSize is false, a wrapper anchors left, top and right so
 * it stretches as its container is resized. Only the combo box does anything with ValueList, and
 * every CharacterCasing setter ignores its value.
 */
namespace ScanToPDF.Plugin.MetaDataPlugin
{
	using System;
	using System.Windows.Forms;

	internal class DynaDropdownList: ComboBox, IDynaControl
	{
		public DynaDropdownList(bool fixedSize, ComboBoxStyle comboBoxStyle)
		{
			// The caller picks the style, so one class serves the DropDownList, DropDownCombo and
			// DropDownSimple field types.
			this.DropDownStyle = comboBoxStyle;
			if(!fixedSize)
			{
				// Anchoring to both left and right widens the control with its parent; with
				// fixedSize true the default Top|Left anchor keeps its width.
				this.Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Right;
			}
		}

		public DynaField DynaField
		{
			// The cast throws InvalidCastException if Tag holds any other type.
			get{return (DynaField)this.Tag;}
			set{this.Tag = value;}
		}
		public Object[] ValueList
		{
			// AddRange appends, so setting ValueList twice adds the second set after the first
			// rather than replacing it.
			set{this.Items.AddRange(value);}
		}
		public string StringValue
		{
			get{return this.Text;}
			set{this.Text = value;}
		}
		public Object Value
		{
			get{return this.Text;}
			set
			{
				string sValue = Convert.ToString(value);
				// Text is set before the lookup so that a value missing from the list can still
				// show in editable styles.
				this.Text = sValue;
				if(sValue!=string.Empty && sValue!=null)
				{
					// FindStringExact ignores case, so with items {"A","B"} the value "b" selects
					// index 1; a string with no match gives -1, which clears the selection.
					int p = this.FindStringExact(sValue);
					this.SelectedIndex = p;
				}
			}
		}
		public CharacterCasing CharacterCasing
		{
			// The setter discards its value.
			set{}
		}

		bool   IDynaControl.Focus()
		{
			return this.Focus();
		}
		int    IDynaControl.Top
		{
			get{return this.Top;}
			set{this.Top = value;}
		}
		int    IDynaControl.Height
		{
			get{return this.Height;}
			set{this.Height = value;}
		}
	}

	internal class DynaCheckBox: CheckBox, IDynaControl
	{
		public DynaCheckBox(bool fixedSize)
		{
			if(!fixedSize)
			{
				this.Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Right;
			}
		}

		public DynaField DynaField
		{
			get{return (DynaField)this.Tag;}
			set{this.Tag = value;}
		}
		public Object[] ValueList
		{
			set{}
		}
		public string StringValue
		{
			// Checked.ToString yields "True" or "False", which Convert.ToBoolean parses back; any
			// other non-null string throws FormatException.
			get{return this.Checked.ToString();}
			set{this.Checked = Convert.ToBoolean(value);}
		}
		public Object Value
		{
			get{return this.Checked.ToString();}
			set{this.Checked = Convert.ToBoolean(value);}
		}
		public CharacterCasing CharacterCasing
		{
			set{}
		}

		bool   IDynaControl.Focus()
		{
			return this.Focus();
		}
		int    IDynaControl.Top
		{
			get{return this.Top;}
			set{this.Top = value;}
		}
		int    IDynaControl.Height
		{
			get{return this.Height;}
			set{this.Height = value;}
		}
	}
	internal class DynaLabel: Label, IDynaControl
	{
		public DynaLabel(bool fixedSize)
		{
			// AutoSize makes the label size itself to its text.
			this.AutoSize = true;
			if(!fixedSize)
			{
				this.Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Right;
			}
		}

		public DynaField DynaField
		{
			get{return (DynaField)this.Tag;}
			set{this.Tag = value;}
		}
		public Object[] ValueList
		{
			set{}
		}
		public string StringValue
		{
			get{return this.Text;}
			set{this.Text = value;}
		}
		public Object Value
		{
			get{return this.Text;}
			set{this.Text = Convert.ToString(value);}
		}
		public CharacterCasing CharacterCasing
		{
			set{}
		}
		
		bool   IDynaControl.Focus()
		{
			return this.Focus();
		}
		int    IDynaControl.Top
		{
			get{return this.Top;}
			set{this.Top = value;}
		}
		int    IDynaControl.Height
		{
			get{return this.Height;}
			set{this.Height = value;}
		}
	}

	internal class DynaDate: DateTimePicker, IDynaControl
	{
		public DynaDate(bool fixedSize)
		{
			if(!fixedSize)
			{
				this.Anchor = AnchorStyles.Left|AnchorStyles.Top|AnchorStyles.Right;
			}
		}

		public DynaField DynaField
		{
			get{return (DynaField)this.Tag;}
			set{this.Tag = value;}
		}
		public Object[] ValueList
		{
			set{}
		}
		public string StringValue
		{
			// Date drops the time of day, and ToString formats with the current culture.
			get{return base.Value.Date.ToString();}
			set
			{
				// If parsing fails, the picker falls back to the current date and time.
				DateTime v = DateTime.Now;
				try
				{
					v = Convert.ToDateTime(value);
				}
				catch
				{
					// ignore errors
				}
				base.Value = v;
			}
		}
		/// <summary>
		/// The new keyword hides DateTimePicker.Value behind an object-typed member, so callers
		/// that use the base type still get a DateTime. If conversion or assignment fails, the
		/// previous value is kept.
		/// </summary>
		public new Object Value
		{
			get{return base.Value.Date;}
			set
			{
				try
				{
					base.Value = Convert.ToDateTime(value);
				}
				catch
				{
					// ignore
				}
			}
		}
		public CharacterCasing CharacterCasing
		{
			set{}
		}


		bool   IDynaControl.Focus()
		{
			return this.Focus();
		}
		int    IDynaControl.Top
		{
			get{return this.Top;}
			set{this.Top = value;}
		}
		int    IDynaControl.Height
		{
			get{return this.Height;}
			set{this.Height = value;}
		}
	}


}
