/*
 * Pairs a form field with the exception raised while importing a value into it.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary/>
	public class PDFFieldImportError
	{
		/// <summary/>
		private PDFField field;
		/// <summary/>
		private Exception exception;

		/// <summary/>
		internal PDFFieldImportError(PDFField field, Exception exception)
		{
			this.field = field;
			this.exception = exception;
		}

		/// <summary/>
		public PDFField Field
		{
			get {return this.field;}
		}
		
		/// <summary/>
		public System.Exception Exception
		{
			get {return exception;}
		}
	}
}
