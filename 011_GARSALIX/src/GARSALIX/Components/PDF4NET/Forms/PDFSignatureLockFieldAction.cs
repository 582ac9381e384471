/*
 * Wraps a signature field lock dictionary so that its /Action and /Fields entries can be read and
 * written as an enum and a string array. Each property works directly on the wrapped dictionary,
 * so changes show up wherever that object is referenced.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFSignatureLockFieldAction
	{
		private PDFCosObject rawLockAction;

		/// <summary>
		/// A new lock dictionary locks all fields by default.
		/// </summary>
		public PDFSignatureLockFieldAction() : this(new PDFCosObject())
		{
			this.rawLockAction.Dictionary.SetValue("/Type", "/SigFieldLock");
			this.rawLockAction.Dictionary.SetValue("/Action", "/All");
		}

		internal PDFSignatureLockFieldAction(PDFCosObject rawLockAction)
		{
			this.rawLockAction = rawLockAction;
		}

		internal PDFCosObject RawLockAction
		{
			get { return this.rawLockAction; }
		}

		public PDFSignatureLockFieldMode SignatureLockFieldMode
		{
			get
			{
				PDFSignatureLockFieldMode mode = PDFSignatureLockFieldMode.All;

				try
				{
					// A missing /Action reads as /All; the leading slash is stripped before
					// parsing, so "/Include" becomes "Include".
					string value = this.rawLockAction.Dictionary.GetString("/Action", "/All");
					if (value.Length > 1)
					{
						value = value.Substring(1);
					}

					// Parsing ignores case, and any value that fails to parse, such as a bare "/",
					// falls back to All.
					mode = (PDFSignatureLockFieldMode)Enum.Parse(typeof(PDFSignatureLockFieldMode), value, true);
				}
				catch
				{
				}

				return mode;
			}

			set
			{
				this.rawLockAction.Dictionary.SetValue("/Action", "/" + value.ToString());
			}
		}

		/// <summary>
		/// Names are read back with nameItem, while the setter writes PDFString entries; null
		/// removes /Fields, and an empty array writes an empty /Fields array.
		/// </summary>
		public string[] Fields
		{
			get
			{
				List<string> fields = new List<string>();

				PDFArray fieldsArray = this.rawLockAction.Dictionary.GetArray("/Fields", null);
				if (fieldsArray != null)
				{
					for (int i = 0; i < fieldsArray.Length; i++)
					{
						fields.Add(fieldsArray.nameItem(i));
					}
				}

				return fields.ToArray();
			}

			set 
			{
				if (value == null)
				{
					this.rawLockAction.Dictionary.RemoveObject("/Fields");
				}
				else
				{
					PDFArray fieldsArray = new PDFArray();
					for (int i = 0; i < value.Length; i++)
					{
						fieldsArray.Add(new PDFString(value[i]));
					}
					this.rawLockAction.Dictionary.SetValue("/Fields", fieldsArray);
				}
			}
		}
	}
}
