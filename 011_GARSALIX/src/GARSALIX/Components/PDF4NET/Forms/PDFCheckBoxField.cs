using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Annotations;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// PDFCheckBoxField's class is a type of field which used to create CheckBox button in the PDF document. 
	/// It can also be used to as an existing CheckBox fields when loading a document that contains interactive form.
	/// </summary>
	public class PDFCheckBoxField : PDFField
	{
		/// <summary>
		/// Initializes new instance of PDFCheckBoxField with specified field's name.
		/// </summary>
		/// <param name="name">The field's name</param>
		public PDFCheckBoxField(string name) 
			: base(name)
		{
			this.ValidateFieldName(name);
			Type = PDFFieldType.CheckBox;
			FieldObject.Dictionary.SetName("/FT", "/Btn");
			FieldObject.Dictionary.SetString("/T", name);
			FieldObject.Dictionary.SetName("/Type", "/Annot");
			FieldObject.Dictionary.SetName("/Subtype", "/Widget");
			FieldObject.Dictionary.SetName("/H", "/I");
			// A new check box starts unchecked: appearance state and value are both "/Off".
			FieldObject.Dictionary.SetName("/AS", "/Off");
			FieldObject.Dictionary.SetName("/V", "/Off" );
			double[] values = new double[4] { 0, 0, 0, 0 };
			PDFArray rectangle = new PDFArray(values);
			FieldObject.Dictionary.SetValue("/Rect", rectangle);
			// A flags value of 4 is the print flag, so the widget prints.
			FieldObject.Dictionary.SetInt("/F", 4);
			PDFDictionary same = new PDFDictionary();
			same.SetValue("/Yes", new PDFNull());
			PDFDictionary normalAppearance = new PDFDictionary();
			normalAppearance.SetValue("/N", same);
			FieldObject.Dictionary.SetValue("/AP", normalAppearance);
			
			TopParentObject = XFAFieldHelper.GetTopParent(FieldObject);
			//Create common properties of CheckBox widget
			EnumWidgets();
			//Set default properties
			Widgets[0].Font = new PDFFont(FontFace.ZapfDingbats, 0);
			Widgets[0].TextColor = new PDFRgbColor(0,0,0);
			(Widgets[0] as PDFCheckBoxWidget).CheckedNormalAppearance = new PDFAnnotationAppearance();
			(Widgets[0] as PDFCheckBoxWidget).UncheckedNormalAppearance = new PDFAnnotationAppearance();
		}

		internal PDFCheckBoxField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)
		{
			Type = PDFFieldType.CheckBox;
			FieldObject = fieldObject;
			// Only page extraction sets the name and top parent here; otherwise the base
			// constructor's state is used.
			if (isPageExtraction == true)
			{
				this.name = name;
				TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			}
			//Create common properties of CheckBox widget
			EnumWidgets();
		}

		/// <summary>
		/// Gets/sets boolean value indicates the CheckBox is checked or not
		/// </summary>
		public bool Checked
		{
			get
			{
				// The field reports checked when any one of its widgets is checked.
				bool result = false;
				for (int i = 0; i < this.Widgets.Count; i++ )
				{
					PDFCheckBoxWidget widget = this.Widgets[i] as PDFCheckBoxWidget;
					result = result || widget.Checked;
				}
				return result;
			}
			set
			{
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					PDFCheckBoxWidget widget = this.Widgets[i] as PDFCheckBoxWidget;
					widget.Checked = value;
				}
				// Appearances are refreshed only after every widget has taken the new state.
				this.CreateAppearance();
			}
		}
		
		/// <summary>
		/// Gets field's value, which should be the field's export value
		/// </summary>
		/// <returns>value of field</returns>
		protected override object GetFieldValue()
		{
			// The first checked widget supplies the value; when none is checked the result is an
			// empty string.
			for (int i = 0; i < this.Widgets.Count; i++ )
			{
				PDFCheckBoxWidget widget = this.Widgets[i] as PDFCheckBoxWidget;
				if (widget.Checked == true)
					return widget.ExportValue;
			}
			return "";
		}

		/// <summary>
		/// Sets field's value
		/// </summary>
		/// <param name="value">The value wants to setup</param>
		protected override void SetFieldValue(object value)
		{
			// A null value unchecks the field rather than being compared with export values.
			if (value == null)
			{
				this.Checked = false;
				return;
			}
			// Only an exact bool takes this path; any other type is compared against export values
			// through its ToString() text.
			if (value.GetType() == typeof(bool))
			{
				this.Checked = (bool)value;
				return;
			}
			
			string fieldValue = value.ToString();
			// Every widget is cleared first so that at most one widget ends up checked, and a
			// value matching no export value leaves the field unchecked.
			this.Checked = false;
			for (int i = 0; i < this.Widgets.Count; i++)
			{
				PDFCheckBoxWidget widget = this.Widgets[i] as PDFCheckBoxWidget;
				if (widget.ExportValue == fieldValue)
				{
					widget.Checked = true;
					return;
				}
			}
		}

		//Summary:
		//Import value from FDF to widget of checkbox
		internal override void ApplyFDFSettings(FDFField eSop)
		{
			// Read-only is lifted only while the imported value is applied, then restored to its
			// previous setting.
			bool isReadOnly = this.ReadOnly;
			this.ReadOnly = false;
			if (eSop.Value.Length > 0)
			{
				// An FDF value may arrive as a PDF name such as "/Yes"; the leading slash is
				// dropped so it can match a widget's export value.
				int adapterVal = eSop.Value.StartsWith("/") ? 1 : 0;
				this.Value = eSop.Value.Substring(adapterVal);
			}
			this.ReadOnly = isReadOnly;
			base.ApplyFDFSettings(eSop);
		}

		//Summary:
		//Import value from XFDF to widget of checkbox
		internal override void ApplyXFDFSettings(XFDFField eSop)
		{
			bool isReadOnly = this.ReadOnly;
			this.ReadOnly = false;
			this.Value = eSop.Value;
			this.ReadOnly = isReadOnly;
		}
	}
}
