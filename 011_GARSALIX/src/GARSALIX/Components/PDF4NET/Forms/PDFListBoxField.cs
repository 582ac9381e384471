namespace GARSALIX.Components.PDF4NET.Forms
{
	using System;

	using GARSALIX.Components.PDF4NET.Cos;
	using GARSALIX.Components.PDF4NET.Forms;
	using GARSALIX.Components.PDF4NET.Graphics;
	using GARSALIX.Components.PDF4NET.Graphics.Fonts;

	/// <summary>
	/// Represents a list box. It is a rectangular box enclosing a series of text strings, 
	/// from which the user can select one or more.
	/// </summary>
	/// <remarks>For more information, refer to 8.6.3 Field Types from PDF 1.7 Reference</remarks>
	public class PDFListBoxField : PDFListField
	{
		/// <summary>
		/// Creates a new list box field with the specified name. 
		/// This type of constructor is required to create a new field.
		/// </summary>
		/// <param name="name">Field's name.</param>
		public PDFListBoxField(string name)
			: base(name)
		{
			this.ValidateFieldName(name);
			this.Type = PDFFieldType.ListBox;
			this.FieldObject.Dictionary.SetValue("/FT", "/Ch");
			this.FieldObject.Dictionary.SetValue("/Type", "/Annot");
			this.FieldObject.Dictionary.SetValue("/Subtype", "/Widget");
			double[] rect = { 0, 0, 0, 0 };
			PDFArray rectangle = new PDFArray(rect);
			this.FieldObject.Dictionary.SetValue("/Rect", rectangle);
			this.FieldObject.Dictionary.SetValue("/F", 4);
			this.FieldObject.Dictionary.SetString("/T", name);
			// A choice field starts with an empty /Opt array, which the item collection edits in
			// place.
			this.FieldObject.Dictionary.SetValue("/Opt", new PDFArray());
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
		internal PDFListBoxField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)

		{
            this.Type = PDFFieldType.ListBox;
			// Options (required)
			// array of text strings to be presented in the list
			PDFArray options = fieldObject.Dictionary.GetArray("/Opt", null);
			if (options == null)
			{
				options = new PDFArray();
				fieldObject.Dictionary.SetValue("/Opt", options);
			}
			this.FieldObject = fieldObject;
			if (isPageExtraction == true)
			{
				this.name = name;
				this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			}
			// Widgets are set up before PopulateField fills the items from the dictionary.
			this.EnumWidgets();
			this.PopulateField();
		}

		internal override void ApplyFDFSettings(FDFField field)
		{
			// ReadOnly is lifted only while the selection is written, then restored.
			bool isReadOnly = this.ReadOnly;
			this.ReadOnly = false;
			this.SelectedValue = field.Value;
			this.ReadOnly = isReadOnly;
			base.ApplyFDFSettings(field);

			// Field Flags

			if (field.Ff != Int64.MaxValue)
			{
				this.Sort = ((field.Ff & (int)PDFFieldFlags.ListSort) == (int)PDFFieldFlags.ListSort);
				this.CommitOnSelChange = ((field.Ff & (int)PDFFieldFlags.CommitOnSelChange) == (int)PDFFieldFlags.CommitOnSelChange);
				return;
			}
			else if (field.SetFf != Int64.MaxValue)
			{
				this.Sort = this.Sort || ((field.SetFf & (int)PDFFieldFlags.ListSort) == (int)PDFFieldFlags.ListSort);
				this.CommitOnSelChange = this.CommitOnSelChange || ((field.SetFf & (int)PDFFieldFlags.CommitOnSelChange) == (int)PDFFieldFlags.CommitOnSelChange);
			}
			if (field.ClrFf != Int64.MaxValue)
			{
				// Flags named in ClrFf are cleared; the others keep their current value.
				this.Sort = this.Sort && !((field.ClrFf & (int)PDFFieldFlags.ListSort) == (int)PDFFieldFlags.ListSort);
				this.CommitOnSelChange = this.CommitOnSelChange && !((field.ClrFf & (int)PDFFieldFlags.CommitOnSelChange) == (int)PDFFieldFlags.CommitOnSelChange);
			}
		}
	}
}
