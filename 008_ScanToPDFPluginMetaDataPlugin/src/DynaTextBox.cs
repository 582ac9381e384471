/*
 * A TextBox that implements IDynaControl, so the dialog can drive it like its other field
 * controls. The DynaField it shows is kept in the control's Tag. Value and StringValue both read
 * and write Text, and any value list is ignored. The explicitly implemented members pass casing,
 * focus, top and height straight to the TextBox's own members.
 */
using System;
using System.Windows.Forms;

namespace ScanToPDF.Plugin.MetaDataPlugin
{
	/// <summary>
	/// A text box which interacts with the MetaDataDialog.
	/// </summary>
	internal class DynaTextBox : System.Windows.Forms.TextBox, IDynaControl
    {
        /// <summary>
        /// When fixedSize is false, anchoring to left and right makes the box stretch with the
        /// form's width. Otherwise the default top-left anchor keeps its width.
        /// </summary>
        public DynaTextBox(bool fixedSize)
        {
            if(!fixedSize)
                this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

		#region IDynaControl Members

		public DynaField DynaField
		{
			get
			{
				// The cast returns null while Tag is unset, and throws if Tag holds anything other
				// than a DynaField.
				return (DynaField)(this.Tag);
			}
			set
			{
				this.Tag = value;
			}
		}

        public object[] ValueList
        {
            // The setter discards the list, because a free-text box has no items to offer.
            set {}
        }

		public string StringValue
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
            }
		}

		public object Value
		{
			get
			{
				return this.StringValue;
			}
			set
			{
				// Convert.ToString turns null into an empty string, so a null default leaves the
				// box blank.
				this.StringValue = Convert.ToString(value);
			}
		}

		#endregion

        #region IDynaControl Members


        System.Windows.Forms.CharacterCasing IDynaControl.CharacterCasing
        {
            set{this.CharacterCasing = value;}
        }
        #endregion


        #region IDynaControl Members

        bool IDynaControl.Focus()
        {
            return base.Focus();
        }

        #endregion

        #region IDynaControl Members


        int IDynaControl.Top
        {
            get { return this.Top;}
            set { this.Top = value;}
        }


        #endregion

        #region IDynaControl Members


        int IDynaControl.Height
        {
            get { return this.Height;  }
            set { this.Height = value; }
        }

        #endregion
    }
}
