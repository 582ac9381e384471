/*
 * Message-only exception; the image code catches it to switch to its TIFF fallback.
 */
using System;

namespace Pdf4Net.Compression.Ccitt
{
	internal class DecoderException : ApplicationException
	{
		public DecoderException(string message) : base(message)
		{
		}
	}
}
