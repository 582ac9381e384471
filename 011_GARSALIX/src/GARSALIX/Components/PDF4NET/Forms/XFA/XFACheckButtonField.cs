/*
 * Represents a check box as a radio button that never belongs to a group and can allow a neutral
 * state, with a conversion to a plain radio button field.
 */
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFACheckButtonField.
    /// </summary>
    public class XFACheckButtonField : XFARadioButtonField
    {
        internal XFACheckButtonField()
        {
            this.radioButtonListField = null;
        }

        public bool AllowNeutral
        {
            get
            {
                return this.allowNeutral;
            }
        }

        internal bool _AllowNeutral
        {
            set
            {
                this.allowNeutral = value;
            }
        }

        /// <summary>
        /// The checked and unchecked values are copied first because the CheckedState setter maps
        /// the state onto those values.
        /// </summary>
        internal XFARadioButtonField ToRadioButtonField()
        {
            XFARadioButtonField radioButton = new XFARadioButtonField();
            radioButton.CheckedValue = this.checkedValue;
            radioButton.UncheckedValue = this.uncheckedValue;
            radioButton.CheckedState = this.CheckedState;
            return radioButton;
        }
    }
}
