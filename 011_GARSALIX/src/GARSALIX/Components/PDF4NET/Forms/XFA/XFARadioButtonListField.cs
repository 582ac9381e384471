using System;
using System.Collections;
using GARSALIX.Components.PDF4NET.Forms.XFA;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// The collection of XFARadioButtonField objects.
	/// </summary>
	public class XFARadioButtonFieldCollection : IEnumerator, IEnumerable
	{
		#region private members

		private XFARadioButtonListField radioButtonListField = null;
		/// <summary>
		/// The collection is its own enumerator, so one shared position serves every foreach;
		/// nested or concurrent enumerations over the same instance interfere with each other.
		/// </summary>
		private int pos = -1; //Enumerator

		private ArrayList _radioButtons = null;

		#endregion

		#region construction and destruction

		/// <summary>
		/// Creates a new XFARadioButtonFieldCollection instance.
		/// </summary>
		/// <param name="radioButtonListField">The XFARadioButtonListField instance.</param>
		internal XFARadioButtonFieldCollection(XFARadioButtonListField radioButtonListField)
		{
			pos = -1;
			_radioButtons = new ArrayList();
			this.radioButtonListField = radioButtonListField;
		}

		#endregion

		#region public functions

		/// <summary>
		/// Returns the number of radio buttons in the collection.
		/// </summary>
        public int Count
		{
			get
			{
				return _radioButtons.Count;
			}
		}

        /// <summary>
		/// Returns the radio button at the specified index.
		/// </summary>
		public XFARadioButtonField this[int index]
		{
			get
			{
				if (index < 0 || index >= _radioButtons.Count)
				{
                    throw new ArgumentOutOfRangeException("index", index, "The index is out of range.");
				}
                
                return (XFARadioButtonField)_radioButtons[index];
			}
		}

		#endregion

		#region internal functions

		/// <summary>
		/// Appends at the end by delegating to Insert, so the group link and checked-state handling
		/// apply to added buttons too.
		/// </summary>
		internal void Add(XFARadioButtonField rb)
		{
			Insert(_radioButtons.Count, rb);
		}

		internal void Insert(int index, XFARadioButtonField value)
		{
			if (value == null)
				throw new ArgumentNullException("item", "The radio button can not be null.");

			// The button is stored before selection is attempted, because the SelectedItem setter
			// looks the button up by IndexOf and would find -1 otherwise.
			_radioButtons.Insert(index, value);
			// Every inserted button is tied to this group, which is the owner passed to the
			// constructor.
			value.Group = this.radioButtonListField;
			
			//If the radiobutton is checked, then select it
			if (value.CheckedState == XFACheckButtonState.Checked)
				this.radioButtonListField.SelectedItem = value;
		}

		internal int IndexOf(XFARadioButtonField item)
		{
			return _radioButtons.IndexOf(item);
		}

		/// <summary>
		/// Only the list is updated: the group's selected index is not adjusted, so removing a
		/// button at or before the selection shifts which button the stored index points to.
		/// </summary>
		internal void Remove(XFARadioButtonField item)
		{
			_radioButtons.Remove(item);
		}

		internal void RemoveAt(int index)
		{
			_radioButtons.RemoveAt(index);
		}

		internal void Clear()
		{
			_radioButtons.Clear();
		}

		#endregion

		#region IEnumerator methods

		public object Current
		{
			get 
			{
				// Valid only between a MoveNext that returned true and the next Reset; at position
				// -1 or past the end the ArrayList indexer throws.
				return _radioButtons[pos];
			}
		}

		public bool MoveNext()
		{
			pos++;
			if (pos >= _radioButtons.Count)
			{
				// Reaching the end resets the position, so the next foreach over the same instance
				// starts again from the first item.
				Reset();
				return false;
			}
			return true;
		}

		public void Reset()
		{
			pos = -1;
		}

		#endregion

		#region IEnumerable methods

		public IEnumerator GetEnumerator()
		{
			Reset();
			return this;
		}

		#endregion
	}

	/// <summary>
	/// Base class for XFARadioButtonList classes and all classes that implement radio buttons in XML Forms.
	/// </summary>
	public class XFARadioButtonListField : XFAField
	{
		#region public properties

		/// <summary>
		/// Returns the collection of XFARadioButtonField objects that make up the group.
		/// </summary>
		public XFARadioButtonFieldCollection Items
		{
			get
			{
				return items;
			}
		}

		/// <summary>
		/// Returns or sets the radio button selected from the group, using the index.
		/// </summary>
		/// <remarks>
		/// If -1, then no radio button in the collection is selected.
		/// </remarks>
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
                // Read-only and protected fields ignore the assignment silently instead of
                // throwing.
                if (access == XFAContentAccess.ReadOnly || access == XFAContentAccess.Protected)
                    return;

				// -1 is accepted and means no selection; any other value must index an existing
				// button.
				if (value < -1 || value >= items.Count)
                    throw new ArgumentOutOfRangeException("SelectedIndex", value, "The selected index is out of range.");
				
				// The previously selected button is unchecked first so that at most one button in
				// the group is checked at a time.
				if (selectedIndex != -1)
					items[selectedIndex].InternalCheckedState = XFACheckButtonState.Unchecked;
				
				selectedIndex = value;

				if (selectedIndex != -1)
					items[selectedIndex].InternalCheckedState = XFACheckButtonState.Checked;

                // The XML node and the AcroForm field are refreshed only after the checked states
                // are consistent.
                UpdateXmlNode();

                SynchronizeAcroFormField();
			}
		}

		/// <summary>
		/// Returns or sets the currently selected radio button in the group.
		/// </summary>
		public XFARadioButtonField SelectedItem
		{
			get
			{
				if (selectedIndex != -1)
					return items[selectedIndex];
				else
					return null;
			}
			set
			{
				// A button that is not in this group gives IndexOf -1, which clears the selection
				// rather than throwing.
				SelectedIndex = items.IndexOf(value);
			}
		}

		/// <summary>
		/// Returns or sets the value of the currently selected radio button.
		/// </summary>
		public string SelectedValue
		{
			get
			{
				if (selectedIndex != -1)
					return items[selectedIndex].CheckedValue;

				return null;
			}
			set
			{
				if (value == null)
				{
					this.SelectedIndex = -1;
				}
				else
				{
					bool found = false;
					for (int i = 0; i < items.Count; i++)
					{
						// Only the stored value is trimmed; the incoming value is compared as
						// given, so " A" never matches a button whose value is "A". The first
						// match wins.
						if (items[i].CheckedValue.Trim() == value)
						{
							this.SelectedIndex = i;
							found = true;
							break;
						}
					}
					// An unknown value clears the selection instead of throwing.
					if (!found)
						this.SelectedIndex = -1;
				}
			}
		}

		#endregion

		#region internal functions

		/// <summary>
		/// Initializes a new XFARadioButtonListField instance.
		/// </summary>
		internal XFARadioButtonListField()
		{
			items = new XFARadioButtonFieldCollection(this);
			// Starts with no selection, overriding the field initializer's 0, which would
			// otherwise point at a button that does not exist yet.
			selectedIndex = -1;
		}

		#endregion

		#region protected functions

		/// <summary>
		/// Sets the field data value.
		/// </summary>
		/// <remarks>
		/// The value to be set is a string.
		/// </remarks>
		/// <param name="internalValue"></param>
		protected override void SetInternalValue(object internalValue)
		{
            if (access == XFAContentAccess.ReadOnly || access == XFAContentAccess.Protected)
                return;

			// Null is accepted and clears the selection through SelectedValue.
			if (!(internalValue is string || internalValue == null))
			{
                throw new ArgumentException("The field accepts only string values.", "Value");
			}
			
			SelectedValue = internalValue != null ? internalValue.ToString() : null;
		}

		/// <summary>
		/// Returns the field data value.
		/// </summary>
		/// <remarks>
		/// The value is a string.
		/// </remarks>
		/// <returns></returns>
		protected override object GetInternalValue()
		{
			return SelectedValue;
		}

		/// <summary>
		/// Used to update the value of the current node when the bound data represents an 
		/// XML node.
		/// </summary>
		protected override void UpdateXmlNode()
		{
		}

		#endregion

		#region protected members

		/// <summary>
		/// The collection of XFARadioButtonField items.
		/// </summary>
		protected XFARadioButtonFieldCollection items = null;

		/// <summary>
		/// The index of the selected radio button.
		/// </summary>
		protected int selectedIndex = 0;

		#endregion
	}
}
