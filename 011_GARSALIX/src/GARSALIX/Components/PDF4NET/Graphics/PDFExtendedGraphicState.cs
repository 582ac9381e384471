using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Defines a PDF dictionary of type /ExtGState holding rendering parameters.
	/// </summary>
	public class PDFExtendedGraphicState
	{
		/// <summary>
		/// The PDF4NET-made state gets a /Name of "GS_" plus 32 uppercase hex digits from a new
		/// GUID, so every instance has its own resource name.
		/// </summary>
		private PDFCosObject extGStateObject;
		public PDFExtendedGraphicState()
			: this(new PDFCosObject())
		{
			extGStateObject.Dictionary.SetValue("/Type", new PDFName("/ExtGState"));

			Guid guid = Guid.NewGuid();
			string guidString = guid.ToString("N").ToUpper();

			extGStateObject.Dictionary.SetValue("/Name", new PDFName("/GS_" + guidString));
		}
		internal PDFExtendedGraphicState(PDFCosObject extGStateObject)
		{
			this.extGStateObject = extGStateObject;
		}
		internal PDFCosObject ExtendedGraphicStateObject
		{
			get
			{
				return extGStateObject;
			}
			set
			{
				extGStateObject = value;
			}
		}

		internal string Name
		{
			get
			{
				return extGStateObject.Dictionary.GetString("/Name", "");
			}
		}
		/// <summary>
		/// Gets the underlying dictionary where the parameters are stored.
		/// </summary>
		public PDFDictionary Dictionary
		{
			get
			{
				return extGStateObject.Dictionary;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether stroking operations (for any overprint mode) 
		/// shall be performed with overprinting.
		/// </summary>
		public bool StrokeOverprint
		{
			get
			{
				return extGStateObject.Dictionary.GetBoolean("/OP", false);
			}
			set
			{
				extGStateObject.Dictionary.SetValue("/OP", value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether nonstroking operations shall be performed
		/// with overprinting.
		/// </summary>
		public bool FillOverprint
		{
			get
			{
				return extGStateObject.Dictionary.GetBoolean("/op", false);
			}
			set
			{
				extGStateObject.Dictionary.SetValue("/op", value);
			}
		}

		/// <summary>
		/// Gets or sets the current blend mode to be used in the transparent imaging model.
		/// </summary>
		public BlendMode BlendMode
		{
			get
			{
				// A missing or unrecognized /BM name falls back to None; parse errors are
				// swallowed.
				BlendMode mode = BlendMode.None;
				string blendMode = extGStateObject.Dictionary.GetString("/BM", "/None");
				try
				{
					// Substring(1) drops the leading slash of the stored name, and the match
					// ignores case.
					mode = (BlendMode)Enum.Parse(typeof(BlendMode), blendMode.Substring(1), true);
				}
				catch { }

				return mode;
			}
			set
			{
				// None is never written; the /BM entry is removed so the mode can be inherited.
				if (value == BlendMode.None)
				{
					extGStateObject.Dictionary.RemoveObject("/BM");
					return;
				}

				extGStateObject.Dictionary.SetValue("/BM", new PDFName("/" + value.ToString()));
			}
		}

		/// <summary>
		/// Gets or sets the constant shape or constant opacity value to be used for stroking operations
		/// in the transparent imaging model. Expresed as a precentage between 0 and 100. If the value is equal to -1
		/// then the stroke Alpha PDFObject doesn't exist in the PDF Dictionary, and thus can be inherited from a 
		/// previous PDFGraphicState.
		/// </summary>
		public double StrokeAlpha
		{
			get
			{
				// Stored as 0..1 and shown as a percentage; a missing /CA reads as 100. A cleared
				// value therefore reads back as 100, not -1.
				return extGStateObject.Dictionary.GetDouble("/CA", 1.0) * 100.0;
			}
			set
			{
				// Only exactly -1 removes the entry. Any other value is clamped to 0..100, so -5
				// gives 0 and 150 gives 1.0 in the dictionary.
				if (value == -1)
				{
					extGStateObject.Dictionary.RemoveObject("/CA");
					return;
				}
				if (value < 0)
				{
					value = 0;
				}
				if (value > 100)
				{
					value = 100;
				}
				extGStateObject.Dictionary.SetValue("/CA", (double)value / 100.0);
			}
		}

		/// <summary>
		/// Gets or sets the constant shape or constant opacity value to be used for nonstroking operations
		/// in the transparent imaging model. Expressed as a precentage between 0 and 100. If the value is
		/// equal to -1 then the brush Alpha PDFObject doesn't exist in the PDF Dictionary, and thus can be
		/// inherited from a previous PDFGraphicState.
		/// </summary>
		public double FillAlpha
		{
			get
			{
				// Same scale as StrokeAlpha: for example, setting 40 stores /ca 0.4 and reads back
				// as 40.
				return extGStateObject.Dictionary.GetDouble("/ca", 1.0) * 100.0;
			}
			set
			{
				// Only exactly -1 removes /ca. Other values are clamped to 0..100 before being
				// divided by 100.
				if (value == -1)
				{
					extGStateObject.Dictionary.RemoveObject("/ca");
					return;
				}
				if (value < 0)
				{
					value = 0;
				}
				if (value > 100)
				{
					value = 100;
				}
				extGStateObject.Dictionary.SetValue("/ca", (double)value / 100.0);
			}
		}
	}
}
