/*
 * Defines a combo-box choice field. The public constructor builds a new merged field and widget
 * dictionary with empty options and Helvetica 10 black text. The internal constructor wraps an
 * existing field dictionary and loads its options through PopulateField. Edit and CheckSpelling
 * each read and write one bit of Flags, and ApplyFDFSettings maps FDF flag masks onto those
 * properties and onto the inherited Sort and CommitOnSelChange.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFDropDownListField : PDFListField
	{
		public PDFDropDownListField (string name) : base(name)
		{
			ValidateFieldName(name);
			Type = PDFFieldType.DropDownList;

			FieldObject.Dictionary.SetValue("/FT", "/Ch");
			FieldObject.Dictionary.SetValue("/Type", "/Annot");
			// Flag value 131072 (1 << 17) is the combo bit of a choice field, which makes this a
			// drop-down rather than a plain list box.
			FieldObject.Dictionary.SetValue("/Ff", 131072);
			FieldObject.Dictionary.SetValue("/Subtype", "/Widget");
			// All four corners start at zero, so the widget rectangle stays empty until a caller
			// places it.
			double[] values = new double[4];
			PDFArray rect = new PDFArray(values);
			FieldObject.Dictionary.SetValue("/Rect", rect);
			FieldObject.Dictionary.SetValue("/F", 4);
			FieldObject.Dictionary.SetString("/T", name);
			FieldObject.Dictionary.SetValue("/Opt", new PDFArray());
			// The top parent is resolved before EnumWidgets runs, and Widgets[0] is indexed
			// straight away, so this merged dictionary must yield at least one widget.
			TopParentObject = XFAFieldHelper.GetTopParent(FieldObject);
			EnumWidgets();
			Widgets[0].Font = new PDFFont(FontFace.Helvetica, 10);
			Widgets[0].TextColor = new PDFRgbColor(0, 0, 0);
		}

		/// <summary>
		/// Wraps a dictionary read from a document. A missing /Opt is replaced with an empty array
		/// before PopulateField reads the options.
		/// </summary>
		internal PDFDropDownListField (string name, PDFCosObject fieldObject, bool isPageExtraction) : base(name)
		{
			Type = PDFFieldType.DropDownList;
			
			PDFArray opt = fieldObject.Dictionary.GetValue("/Opt", (PDFArray)null);
			if (opt == null)
			{
				opt = new PDFArray();
				fieldObject.Dictionary.SetValue("/Opt", opt);
			}

			FieldObject = fieldObject;
			
			// For page extraction the name passed in overrides the one set by the base
			// constructor, and the top parent is recomputed from the wrapped object.
			if (isPageExtraction)
			{
				base.name = name;
				TopParentObject = XFAFieldHelper.GetTopParent(FieldObject);
			}
			
			EnumWidgets();
			PopulateField();
		}

		/// <summary/>
		public bool Edit 
		{
			get 
			{
				int flags = Flags;
				return ((flags & 262144) == 262144);
			}
			set
			{
				int flags = Flags;
				if (value)
					flags = flags | 262144;	
				else
					flags = flags & ~262144;
				Flags = flags;
				// Keeps the cached edit field in step with the flag, because
				// PDFListField.SelectedValue reads that field to decide whether an unmatched value
				// is kept.
				edit = Edit;
			}
		}
		/// <summary/>
		public bool CheckSpelling 
		{
			get 
			{
				int flags = Flags;
				// The bit is inverted: a set bit turns spelling checks off. With Flags = 4194304
				// this returns false.
				return ((flags & 4194304) != 4194304);
			}
			set
			{
				int flags = Flags;

				if (value)
					flags = flags & ~4194304;
				else
					flags = flags | 4194304;
				Flags = flags;
			}
		}

		/// <summary/>
		internal override void ApplyFDFSettings(FDFField field)
		{
			// SelectedValue ignores writes while ReadOnly is set, so ReadOnly is lifted for the
			// assignment and then restored.
			bool rFlags = ReadOnly;
			ReadOnly = false;
			SelectedValue = field.Value;
			ReadOnly = rFlags;
			base.ApplyFDFSettings(field);
			// long.MaxValue marks an absent entry. A full Ff mask sets all four flags outright;
			// otherwise SetFf and then ClrFf apply bit by bit, so a bit present in both masks ends
			// up cleared.
			if (field.Ff != long.MaxValue)
			{
				Edit = (field.Ff & 262144L) == 262144L;
				Sort = (field.Ff & 524288L) == 524288L;
				CheckSpelling = (field.Ff & 4194304L) != 4194304L;
				CommitOnSelChange = (field.Ff & 67108864L) == 67108864L;
			}
			else
			{
				if (field.SetFf != long.MaxValue)
				{
					if ((field.SetFf & 262144L) == 262144L)
						Edit = true;
					if ((field.SetFf & 524288L) == 524288L)
						Sort = true;
					if ((field.SetFf & 4194304L) == 4194304L)
						CheckSpelling = false;
					if ((field.SetFf & 67108864L) == 67108864L)
						CommitOnSelChange = true;
				}
				if (field.ClrFf != long.MaxValue)
				{
					if ((field.ClrFf & 262144L) == 262144L)
						Edit = false;
					if ((field.ClrFf & 524288L) == 524288L)
						Sort = false;
					if ((field.ClrFf & 4194304L) == 4194304L)
						CheckSpelling = true;
					if ((field.ClrFf & 67108864L) == 67108864L)
						CommitOnSelChange = false;
				}
			}
		}
	}
}
