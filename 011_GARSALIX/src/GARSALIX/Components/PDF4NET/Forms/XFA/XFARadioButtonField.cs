/*
 * Represents a radio button, or a check box through its subclass, whose value is one of a checked,
 * an unchecked and an optional neutral string. CheckedState maps that value to a state, and
 * setting it keeps an optional group in step before storing the new value. SetInternalValue limits
 * the stored value to the known strings and maps empty and off to the unchecked value.
 */
using System;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFARadioButtonField.
    /// </summary>
    public class XFARadioButtonField : XFAField
    {
        protected string checkedValue;
        protected string uncheckedValue;
        protected bool allowNeutral;
        protected string neutralValue;

        /// <summary>
        /// Group the button belongs to, or null for a standalone button.
        /// </summary>
        protected XFARadioButtonListField radioButtonListField;

        internal XFARadioButtonField()
        {
            this.valueType = XFAContentType.Text;
        }
        internal string CheckedValue
        {
            get
            {
                return this.checkedValue;
            }
            set
            {
                this.checkedValue = value;
            }
        }

        internal string UncheckedValue
        {
            get
            {
                return this.uncheckedValue;
            }
            set
            {
                this.uncheckedValue = value;
            }
        }

        internal string NeutralValue
        {
            get
            {
                return this.neutralValue;
            }
            set
            {
                this.neutralValue = value;
            }
        }

        internal XFARadioButtonListField Group
        {
            get
            {
                return this.radioButtonListField;
            }
            set
            {
                this.radioButtonListField = value;
            }
        }

        internal XFACheckButtonState InternalCheckedState
        {
            // Sets the value directly, without touching the XML node or the AcroForm field and
            // without any group update; Neutral is ignored.
            set
            {
                if (this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
                    return;
                if (value == XFACheckButtonState.Checked)
                {
                    this.internalValue = checkedValue;
                }
                if (value == XFACheckButtonState.Unchecked)
                {
                    this.internalValue = uncheckedValue;
                }
            }
        }
        public XFACheckButtonState CheckedState
        {
            get
            {
                XFACheckButtonState state = XFACheckButtonState.Unchecked;
                // A null value counts as unchecked. The checks run in order and the last match
                // wins, so any unknown value reads as Unchecked; example: with checked 1 and
                // unchecked 0, 1 gives Checked and 7 gives Unchecked.
                string checkState = internalValue != null ? internalValue.ToString() : uncheckedValue;
                if (checkState == checkedValue) state = XFACheckButtonState.Checked;
                if (checkState == uncheckedValue) state = XFACheckButtonState.Unchecked;
                if (checkState == neutralValue && allowNeutral) state = XFACheckButtonState.Neutral;
                return state;
            }
            set
            {
                if (this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
                    return;
                if (value == XFACheckButtonState.Checked)
                {
                    // The group is told about the selection before the value is stored.
                    if (radioButtonListField != null)
                    {
                        radioButtonListField.SelectedItem = this;

                    }
                    SetInternalValue(checkedValue);
                }
                if (value == XFACheckButtonState.Unchecked)
                {
                    // Only the currently checked button clears the group's selection, so
                    // unchecking a member that is already unchecked leaves the group's choice
                    // alone.
                    if (radioButtonListField != null && CheckedState == XFACheckButtonState.Checked)
                    {
                        radioButtonListField.SelectedIndex = -1;
                    }
                    SetInternalValue(uncheckedValue);
                }
                if (value == XFACheckButtonState.Neutral)
                {
                    if (allowNeutral == true)
                    {
                        SetInternalValue(neutralValue);
                    }
                    else
                        throw new ArgumentOutOfRangeException("CheckedState", "The field does not support Neutral state");
                }
            }
        }
        /// <summary>
        /// Accepts the checked value, the unchecked value, the neutral value when allowed, an empty
        /// string, or off in any case; empty and off are stored as the unchecked value. Only
        /// accepted values reach the XML node and the AcroForm field.
        /// </summary>
        protected override void SetInternalValue(object internalValue)
        {
            if (this.access == XFAContentAccess.ReadOnly || this.access == XFAContentAccess.Protected)
                return;
            if (internalValue != null)
            {
                string value = internalValue.ToString();
                if (value == checkedValue || value == uncheckedValue || value == "" || value == null || value.ToLower() == "off" || (value == neutralValue && allowNeutral))
                {
                    if (value == null || value == "" || value.ToLower() == "off")
                    {
                        internalValue = uncheckedValue;
                    }
                    this.internalValue = internalValue;
                    this.UpdateXmlNode();
                    this.SynchronizeAcroFormField();
                }
                else
                {
                    // Any other value, and a null one below, resets the stored value to unchecked
                    // without updating the XML node or synchronizing.
                    this.internalValue = uncheckedValue;
                }
            }
            else
            {
                this.internalValue = uncheckedValue;
            }
        }
    }
}
