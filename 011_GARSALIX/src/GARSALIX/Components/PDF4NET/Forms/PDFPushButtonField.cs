namespace GARSALIX.Components.PDF4NET.Forms
{
	using System;

	using GARSALIX.Components.PDF4NET.Annotations;
	using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
	using GARSALIX.Components.PDF4NET.Forms;
	using GARSALIX.Components.PDF4NET.Graphics.Fonts;

	/// <summary>
	/// Represents a PushButton field
	/// </summary>
	/// <remarks>For more information, refer to 8.6.3 Field Types from PDF 1.7 Reference</remarks>
	public class PDFPushButtonField : PDFField
	{
		/// <summary>
		/// Creates a new instance of <see cref="PDFPushButtonField"/> class.
		/// </summary>
		/// <param name="name">Name of the pushButton field.</param>
		public PDFPushButtonField(string name)
			: base(name)
		{
			this.ValidateFieldName(name);
			this.Type = PDFFieldType.PushButton;
			this.FieldObject.Dictionary.SetValue("/FT", "/Btn");
			this.FieldObject.Dictionary.SetString("/T", name);
			this.FieldObject.Dictionary.SetValue("/Type", "/Annot");
			this.FieldObject.Dictionary.SetValue("/Subtype", "/Widget");
			// /H /I sets the highlight mode that inverts the button when it is pressed.
			this.FieldObject.Dictionary.SetValue("/H", "/I");
			double[] rect = { 0, 0, 0, 0 };
			PDFArray rectangle = new PDFArray(rect);
			this.FieldObject.Dictionary.SetValue("/Rect", rectangle);
			this.FieldObject.Dictionary.SetValue("/F", 4);
			// 65536 is bit 17, the push-button flag, which tells push buttons apart from check
			// boxes and radio buttons sharing /Btn.
			this.FieldObject.Dictionary.SetValue("/Ff", 65536);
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
        internal PDFPushButtonField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)
		{
			this.Type = PDFFieldType.PushButton;
			this.FieldObject = fieldObject;
			if (isPageExtraction == true)
			{
				this.name = name;
				this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			}
			this.EnumWidgets();
		}

		/// <summary>
		/// Caption of the button.
		/// </summary>
		public string Caption
		{
            // The caption is read from the first widget's /MK /CA; an empty string is returned
            // when either is missing.
            get
            {
                // Caption

                string caption = "";

                PDFFieldWidget widget = this.Widgets[0] as PDFFieldWidget;
                PDFDictionary appChar = widget.RawAnnotation.GetDictionary("/MK", null);
                if (appChar != null)
                {
                    // text to display
                    // Caption

                    caption = (appChar as PDFDictionary).GetString("/CA", "");
                }

                return caption;
			}
		}

		/// <value>Gets/Sets button's tooltip (alias name)</value>
		public override string Tooltip
		{
			get
			{
				string tooltip = base.Tooltip;

				// An empty tooltip falls back to the caption, which leaves the stored value
				// unchanged.
				if (tooltip == "")
				{
					tooltip = Caption;
				}

				return tooltip;
			}
			set
			{
				base.Tooltip = value;
			}
		}
	}
}
