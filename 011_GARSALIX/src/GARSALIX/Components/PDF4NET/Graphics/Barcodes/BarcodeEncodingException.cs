/*
 * Raised when barcode data cannot be encoded in the chosen scheme.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	public class BarcodeEncodingException: ApplicationException
	{
		public BarcodeEncodingException(string message) : base(message)
		{
			
		}
	}
}
