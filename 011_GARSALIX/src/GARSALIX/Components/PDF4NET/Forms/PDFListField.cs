/*
 * Base of the list-type choice fields. It keeps the items, the selected index and an optional
 * typed-in value that matches no item. Choosing an index writes the item's export value as the
 * field value, mirrors it in /I, and redraws every widget. PopulateField rebuilds the items from
 * /Opt and picks the one matching /V. String values find items by export value.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary/>
	public abstract class PDFListField : PDFField
	{
		/// <summary/>
		protected bool isUnlistedValue;
		/// <summary/>
		protected bool edit;
		/// <summary/>
		internal PDFListItemCollection itemsInternal;
		/// <summary/>
		protected int selectedIndex = -1;

		/// <summary/>
		internal PDFListField (string name) : base(name)
		{
			edit = false;
			isUnlistedValue = false;
			itemsInternal = new PDFListItemCollection(this);
		}
		/// <summary/>
		public PDFListItemCollection Items
		{
			get {return itemsInternal;}
		}
		/// <summary/>
		public bool Sort 
		{
			get 
			{
				int flags = Flags;
				return ((flags & 524288) == 524288);
			}
			set
			{
				int flags = Flags;
				if (value)
					flags = flags | 524288;	
				else
					flags = flags & ~524288;
				Flags = flags;	
			}
		}
		/// <summary/>
		public bool CommitOnSelChange 
		{
			get 
			{
				int flags = Flags;
				return ((flags & 67108864) == 67108864);
			}
			set
			{
				int flags = Flags;
				if (value)
					flags = flags | 67108864;	
				else
					flags = flags & ~67108864;
				Flags = flags;
			}
		}

		/// <summary/>
		private int InternalSelectedIndex
		{
			get {return selectedIndex;}
			set 
			{
				// Acts only when the index changes. It stores the selected item's export value, or
				// null, then redraws every widget and updates XFA. It does not touch /I.
				if (selectedIndex != value)
				{
					selectedIndex = value;
					base.SetFieldValue(selectedIndex != -1 ? SelectedItem.Value : null);

					// Refresh widgets
					for (int i = 0; i < Widgets.Count; i++)
						Widgets[i].UpdateAppearance();

					// Refresh page annotations
					UpdateXFA();
				}
			}
		}

		/// <summary/>
		public int SelectedIndex
		{
			get {return selectedIndex;}
			set 
			{
				// Accepts -1 through Count - 1. With 3 items, 3 throws and -1 clears.
				if ((value < -1) || (value >= itemsInternal.Count))
					throw new ArgumentOutOfRangeException("SelectedIndex", value, 
						"SelectedIndex can not be lower than -1 or greater than or equal to Items.Count");

				isUnlistedValue = false;
				InternalSelectedIndex = value;

				// /I is written even when the index did not change.
				if (selectedIndex >= 0)
					FieldObject.Dictionary.SetValue("/I", new PDFArray(new double[] { selectedIndex }));
				else
					FieldObject.Dictionary.RemoveObject("/I");
			}
		}

		/// <summary/>
		public PDFListItem SelectedItem
		{
			get 
			{
				if (selectedIndex == -1) 
					return null;
				return itemsInternal[selectedIndex];
			}
			set 
			{
				// A null value passes the check, and when IndexOf gives -1 for it the selection is
				// cleared.
				int pos = itemsInternal.IndexOf(value);
				if ((pos == -1) && (value != null))
					throw new ArgumentOutOfRangeException("SelectedItem", "Field \"" + Name + "\" does not contain the selected item.");

				isUnlistedValue = false;
				SelectedIndex = pos;
			}
		}

		/// <summary/>
		public string SelectedValue
		{
			get 
			{
				// An unlisted value comes back as the raw field value, with an empty string when
				// that value is null.
				if (isUnlistedValue)
				{
					if (Value == null)
						return "";
					return Value.ToString();
				}
				return selectedIndex != -1 ? itemsInternal[selectedIndex].Value : null;
			}
			set 
			{
				// A read-only field ignores the assignment without throwing.
				if (!ReadOnly)
				{
					if (value == null)
					{
						isUnlistedValue = false;
						InternalSelectedIndex = -1;
					}
					else
					{
						bool found = false;
						// Items are matched by exact export value and the first match wins. The
						// match goes through SelectedIndex, so /I is updated too.
						for (int i = 0; i < itemsInternal.Count; i++)
						{
							if (itemsInternal[i].Value == value)
							{
								SelectedIndex = i;
								found = true;
								break;
							}
						}
						if (!found)
						{
							// Without the edit flag an unmatched value only clears the selection
							// and is dropped. The selection is cleared first, since that writes an
							// empty value.
							InternalSelectedIndex = -1;
							if (edit)
							{
								isUnlistedValue = true;
								base.SetFieldValue(value);
							}
						}
					}
				}
			}
		}

		/// <summary/>
		protected internal void PopulateField()
		{
			// Reads /V and the edit bit first, so each item can be compared with the stored value
			// as it is added.
			PDFDictionary dictionary = FieldObject.Dictionary;
			string value = dictionary.GetValue("/V", null as string);
			edit = ((Flags & 262144) == 262144);
			
			itemsInternal.IsLoading = true;
			PDFArray options = dictionary.GetValue("/Opt", (PDFArray)null);
			if (options != null)
			{
				for (int i = 0; i < options.Length; i++)
				{
					PDFListItem item = null;
					PDFArray pair = options.GetItem(i) as PDFArray;
					if (pair != null)
					{
						string exportValue = null;
						string displayText = null;
						PDFString exportString = pair.GetItem(0) as PDFString; 
						if (exportString != null)
							exportValue = exportString.Value;
						PDFString displayString = pair.GetItem(1) as PDFString;
						if (displayString != null)
							displayText = displayString.Value;
						// A pair with only one usable string uses it for both parts. A pair with
						// neither is skipped.
						if (exportValue == null)
							exportValue = displayText;
						if (displayText == null)
							displayText = exportValue;
						// PDFListItem takes the second string first, so for ["e","Export"] exportValue is
						// "e" and displayText is "Export".
						if ((exportValue != null) && (displayText != null))
							item = new PDFListItem(displayText, exportValue);
					}
					else
					{
						// A bare string option becomes a [s, s] pair, and that pair replaces the
						// string in /Opt itself.
						PDFString opt = options.GetItem(i) as PDFString;
						if (opt != null)
						{
							item = new PDFListItem(opt.Value, opt.Value);
							pair = new PDFArray();
							pair.Add(new PDFString(opt.Value));
							pair.Add(new PDFString(opt.Value));
							options[i] = pair;
						}
					}
					if (item != null)
					{
						itemsInternal.Add(item);
						// The index is set on the field directly, so loading neither rewrites the
						// value nor redraws. If several items match /V, the last one wins.
						if (item.Value == value)
							selectedIndex = itemsInternal.Count - 1;
					}
				}
			}
			itemsInternal.IsLoading = false;
		}
		
		/// <summary/>
		protected override void SetFieldValue(object value)
		{
			// Null clears the selection, and an int is taken as an index. Any other value is
			// matched by its string form: 2 selects index 2, while "2" selects the item whose
			// export value is "2".
			if (value == null)
			{
				InternalSelectedIndex = (-1);
				return;
			}
				
			if (value is int)
			{
				InternalSelectedIndex = (int)value;
				return;
			}

			SelectedValue = value.ToString();
		}
		/// <summary/>
		internal override void ApplyXFDFSettings(XFDFField field)
		{
			// ReadOnly is lifted the same way as in the FDF import, because SelectedValue ignores
			// writes on a read-only field.
			bool rFlags = ReadOnly;
			ReadOnly = false;
			SelectedValue = field.Value;
			ReadOnly = rFlags;
		}
	}
}
