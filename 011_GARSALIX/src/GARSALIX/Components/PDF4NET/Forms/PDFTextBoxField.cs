namespace GARSALIX.Components.PDF4NET.Forms
{
	using System;

	using GARSALIX.Components.PDF4NET.Annotations;
	using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
	using GARSALIX.Components.PDF4NET.Forms;
	using GARSALIX.Components.PDF4NET.Graphics.Fonts;

	/// <summary>
	/// Represents a text box field.
	/// It is an interactive form field that enables the user to enter and edit text in it.
	/// </summary>
	/// <remarks>For more information, refer to 8.6.3 Field Types from PDF 1.7 Reference</remarks>
	public class PDFTextBoxField : PDFField
	{
		/// <summary>
		/// Gets/sets a value to indicate that text is wrapped when is too long to fit within the field's display area.
		/// </summary>
		public bool Multiline
		{
			get
			{
				int ff = this.Flags;

				return ((ff & (int)PDFFieldFlags.Multiline) == (int)PDFFieldFlags.Multiline);
			}
			set
			{
				int ff = this.Flags;

				if (value == true)
				{
					ff |= (int)PDFFieldFlags.Multiline;
				}
				else
				{
					ff &= ~(int)PDFFieldFlags.Multiline;
				}

				this.Flags = ff;

                // Multiline, Password and Comb are kept mutually exclusive: turning one on clears
                // the other two, so the flags never hold more than one of them.
                if (this.Multiline == true)
                {
                    this.Password = false;
                    this.Comb = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets a value to indicate that  no text scrolling occurs when the text is longer than the field's display area.
        /// </summary>
        public bool ScrollLongText
        {
            // The stored flag is the negative DoNotScroll, so the property returns its inverse; a
            // field with no flags set scrolls.
            get
            {
                int ff = this.Flags;

                return !((ff & (int)PDFFieldFlags.DoNotScroll) == (int)PDFFieldFlags.DoNotScroll);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff &= ~(int)PDFFieldFlags.DoNotScroll;
                }
                else
                {
                    ff |= (int)PDFFieldFlags.DoNotScroll;
                }
                this.Flags = ff;
            }
        }

        /// <summary>
        /// Gets/sets a value to indicate  that field shall be subject to spell checking.
        /// </summary>
        public bool CheckSpelling
        {
            get
            {
                int ff = this.Flags;

                // Inverse of the DoNotSpellCheck flag: spelling is checked unless the flag is set.
                return !((ff & (int)PDFFieldFlags.DoNotSpellCheck) == (int)PDFFieldFlags.DoNotSpellCheck);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff &= ~(int)PDFFieldFlags.DoNotSpellCheck;
                }
                else
                {
                    ff |= (int)PDFFieldFlags.DoNotSpellCheck;
                }
                this.Flags = ff;
            }
        }

        /// <summary>
        /// Gets/sets a value that indicates that text entered in the field is represented by asterisks 
        /// or bullet characters instead of actual text.
        /// </summary>
        public bool Password
        {
            get
            {
                int ff = this.Flags;

                return ((ff & (int)PDFFieldFlags.Password) == (int)PDFFieldFlags.Password);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff |= (int)PDFFieldFlags.Password;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.Password;
                }

                this.Flags = ff;

                // The check reads the flag back after writing it, so clearing Password never
                // touches Multiline or Comb.
                if (this.Password == true)
                {
                    this.Multiline = false;
                    this.Comb = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that indicates that the field is automatically divided into as many 
        /// equally spaced po-sitions, or combs, as specified in MaxLen property. 
        /// </summary>
        public bool Comb
        {
            get
            {
                int ff = this.Flags;

                return ((ff & (int)PDFFieldFlags.Comb) == (int)PDFFieldFlags.Comb);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff |= (int)PDFFieldFlags.Comb;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.Comb;
                }

                this.Flags = ff;

                // Turning Comb on clears Multiline and Password; Comb also relies on MaxLength for
                // the number of positions.
                if (this.Comb == true)
                {
                    this.Multiline = false;
                    this.Password = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets a value that indicates that the field is intended for file selection instead of text entry.
        /// </summary>
        public bool FileSelect
        {
            get
            {
                int ff = this.Flags;

                return ((ff & (int)PDFFieldFlags.FileSelect) == (int)PDFFieldFlags.FileSelect);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff |= (int)PDFFieldFlags.FileSelect;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.FileSelect;
                }

                this.Flags = ff;

                // A file-select field never spell checks, always scrolls and is never a password
                // or multiline box, so those flags are forced here.
                if (this.FileSelect == true)
                {
                    this.CheckSpelling = false;
                    this.ScrollLongText = true;
                    this.Password = false;
                    this.Multiline = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets the default value of the field. This value is only used when ResetForm action of 
        /// JavaScript is executed on the field.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                // Returns null when /DV is absent; assigning null removes the entry rather than
                // storing an empty string.
                return this.FieldObject.Dictionary.GetString("/DV", null);
            }
            set
            {
                if (value == null)
                {
                    this.FieldObject.Dictionary.RemoveObject("/DV");
					return;
				}

                this.FieldObject.Dictionary.SetString("/DV", value);
            }
        }

        internal bool RichText
        {
            get
            {
                int ff = this.Flags;

                return ((ff & (int)PDFFieldFlags.RichText) == (int)PDFFieldFlags.RichText);
            }
            set
            {
                int ff = this.Flags;

                if (value == true)
                {
                    ff |= (int)PDFFieldFlags.RichText;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.RichText;
                }

                this.Flags = ff;
            }
        }

        /// <summary>
        /// The user interface shall limit the number of characters that the user may type into the text field. Also used for Comb type text field.
        /// </summary>
        public int MaxLength
        {
            get
            {
                // A missing /MaxLen reads as 0, which means no limit is stored.
                int maxLength = this.FieldObject.Dictionary.GetInt("/MaxLen", 0);
                return maxLength;
            }
            set
            {
                // Writes only on change, so setting the current value never adds a /MaxLen entry.
                if (this.MaxLength != value)
                {
                    this.FieldObject.Dictionary.SetValue("/MaxLen", value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the text of the field.
        /// </summary>
        public string Text
        {
            get
            {
                // /TV takes precedence over /V; when neither exists the text is an empty string,
                // never null.
                string tmpVal = this.FieldObject.Dictionary.GetString("/TV", null);
                if (tmpVal == null)
                {
                    tmpVal = this.FieldObject.Dictionary.GetString("/V", "");
                }
                return tmpVal;
            }
            set
            {
                // /V is written while no /TV exists yet or /TV still matches /V; a /TV that
                // differs from /V is a text of its own, updated alone.
                string tmpVal = this.FieldObject.Dictionary.GetString("/TV", null);
                if (tmpVal == null || tmpVal == this.FieldObject.Dictionary.GetString("/V", ""))
                {
                    this.SetFieldValue(value);
                }

                this.FieldObject.Dictionary.SetString("/TV", value);

                // update field's widgets

                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    this.Widgets[i].UpdateAppearance();
                }
            }
        }

		/// <summary>
		/// Sets the value of the field.
		/// </summary>
		/// <param name="value">Field's value.</param>
		protected override void SetFieldValue(object value)
		{
			// This compares object references, so an equal string held in a different instance
			// still counts as a change and raises the event.
			if (value != this.Value)
			{
				if (value != null)
				{
					string newValue = value.ToString();
					this.FieldObject.Dictionary.SetString("/V", newValue);
				}
				else
					this.FieldObject.Dictionary.RemoveObject("/V");

				// Every widget redraws before the changed event fires, so handlers see the updated
				// appearance.
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					this.Widgets[i].UpdateAppearance();
				}
				this.UpdateXFA();
			}
		}

		/// <summary>
		/// Creates a new text box field with the specified name. 
		/// This type of constructor is required to create a new field.
		/// </summary>
		/// <param name="name">Field's name.</param>
		public PDFTextBoxField(string name)
			: base(name)
		{
			// The field dictionary doubles as its own widget annotation (/Type /Annot, /Subtype
			// /Widget), with an empty rectangle until it is placed; /F 4 is the print flag.
			this.ValidateFieldName(name);
			this.Type = PDFFieldType.TextBox;
			this.FieldObject.Dictionary.SetValue("/FT", "/Tx");
			this.FieldObject.Dictionary.SetValue("/Type", "/Annot");
			this.FieldObject.Dictionary.SetValue("/Subtype", "/Widget");
			double[] rect = { 0, 0, 0, 0 };
			PDFArray rectangle = new PDFArray(rect);
			this.FieldObject.Dictionary.SetValue("/Rect", rectangle);
			this.FieldObject.Dictionary.SetValue("/F", 4);
			this.FieldObject.Dictionary.SetString("/T", name);
			// Set before the widget is created, so the new field starts without the DoNotScroll
			// flag.
			this.ScrollLongText = true;
			// default is for user editing. programmer'll decide to change it or not
			this.ReadOnly = false;
			// The top-level field has to be known before InitAcrobatWidget runs, and Widgets[0]
			// exists only after that call.
			this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			this.EnumWidgets();
			this.Widgets[0].Font = new PDFFont(FontFace.Helvetica, 10);
			this.Widgets[0].TextColor = new Graphics.PDFRgbColor(0, 0, 0);
		}

		/// <summary>
		/// Used for page extraction only..
		/// </summary>
		/// <param name="fieldObject">Field object.</param>
		/// <param name="name">Field name.</param>
		/// <param name="isPageExtraction">Extraction page.</param>
		internal PDFTextBoxField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)
		{
			this.Type = PDFFieldType.TextBox;
			this.FieldObject = fieldObject;
			// An existing dictionary is wrapped as is; only page extraction overrides the name and
			// resolves the top-level field.
			if (isPageExtraction == true)
			{
				this.name = name;
				this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			}
			this.EnumWidgets();
		}

		internal override void ApplyFDFSettings(FDFField field)
		{
			// ReadOnly is cleared for the duration of the value write and restored afterward, so
			// imported data lands even on read-only fields.
			bool isReadOnly = this.ReadOnly;
			this.ReadOnly = false;
			this.Value = field.Value;
			this.Text = field.Value;
			this.ReadOnly = isReadOnly;
			base.ApplyFDFSettings(field);

			// Field Flags

			if (field.Ff != Int64.MaxValue)
			{
				this.Multiline = ((field.Ff & (int)PDFFieldFlags.Multiline) == (int)PDFFieldFlags.Multiline);
				this.Password = ((field.Ff & (int)PDFFieldFlags.Password) == (int)PDFFieldFlags.Password);
				this.CheckSpelling = !((field.Ff & (int)PDFFieldFlags.DoNotSpellCheck) == (int)PDFFieldFlags.DoNotSpellCheck);
				this.ScrollLongText = !((field.Ff & (int)PDFFieldFlags.DoNotScroll) == (int)PDFFieldFlags.DoNotScroll);
				this.Comb = ((field.Ff & (int)PDFFieldFlags.Comb) == (int)PDFFieldFlags.Comb);
				return;
			}
			else if (field.SetFf != Int64.MaxValue)
			{
				if ((field.SetFf & (int)PDFFieldFlags.Multiline) == (int)PDFFieldFlags.Multiline) this.Multiline = true;
				if ((field.SetFf & (int)PDFFieldFlags.Password) == (int)PDFFieldFlags.Password) this.Password = true;
				if ((field.SetFf & (int)PDFFieldFlags.DoNotSpellCheck) == (int)PDFFieldFlags.DoNotSpellCheck) this.CheckSpelling = false;
				if ((field.SetFf & (int)PDFFieldFlags.DoNotScroll) == (int)PDFFieldFlags.DoNotScroll) this.ScrollLongText = false;
                if ((field.SetFf & (int)PDFFieldFlags.Comb) == (int)PDFFieldFlags.Comb) this.Comb = true;
            }
			// Only the bits named in ClrFf are cleared; all other flags keep their current values.
			if (field.ClrFf != Int64.MaxValue)
			{
				if ((field.ClrFf & (int)PDFFieldFlags.Multiline) == (int)PDFFieldFlags.Multiline) this.Multiline = false;
				if ((field.ClrFf & (int)PDFFieldFlags.Password) == (int)PDFFieldFlags.Password) this.Password = false;
				if ((field.ClrFf & (int)PDFFieldFlags.DoNotSpellCheck) == (int)PDFFieldFlags.DoNotSpellCheck) this.CheckSpelling = true;
				if ((field.ClrFf & (int)PDFFieldFlags.DoNotScroll) == (int)PDFFieldFlags.DoNotScroll) this.ScrollLongText = true;
                if ((field.ClrFf & (int)PDFFieldFlags.Comb) == (int)PDFFieldFlags.Comb) this.Comb = false;
            }
		}

		internal override void ApplyXFDFSettings(XFDFField field)
		{
			// The XFDF import carries only the value: no flags and no base import.
			bool isReadOnly = this.ReadOnly;
			this.ReadOnly = false;
			this.Value = field.Value;
			this.Text = field.Value;
			this.ReadOnly = isReadOnly;
		}
	}
}
