/*
 * Exposes a free-text annotation as a text box field, so setting the field's value also copies it,
 * as text, into that annotation's contents.
 */
namespace GARSALIX.Components.PDF4NET.Forms
{
	using System;

	using GARSALIX.Components.PDF4NET.Annotations;
	using GARSALIX.Components.PDF4NET.Cos;
	using GARSALIX.Components.PDF4NET.Forms;

	internal class FreeTextField : PDFTextBoxField
	{
		private PDFFreeTextAnnotation baseAnnotation;

		internal FreeTextField(string name, PDFFreeTextAnnotation baseAnnotation)
			: base(name)
		{
			this.Type = PDFFieldType.TextBox;
			this.baseAnnotation = baseAnnotation;
		}

		protected override void SetFieldValue(object value)
		{
			// Null becomes an empty string so ToString below has an object, and the base call
			// receives a string rather than taking its remove-/V path.
			if (value == null) value = "";
			base.SetFieldValue(value);
			this.baseAnnotation.Contents = value.ToString();
		}

	}
}
