// Stand-in for the native AxBar32 barcode engine (outside code: axbar32.dll) that 010_VallatorToolKitBarcode's
// BarcodeEngine wraps. It is the missing half of that partial class -- DoRecognizeBarCode and DoWriteBarCode, the
// two calls its public GetBarCode and WriteBarCode hand on -- and, in place of the native engine, it hands the
// reading and the drawing of barcodes to the NuGet package ZXing.Net. Compiled into Vallator.ToolKit.Barcode.dll
// by 010's project. Return codes are the engine's: 0 (AxtelReturnCode.NORMAL) or a BarcodeErrors value.
using System;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace Vallator.ToolKit.Barcode
{
	public partial class BarcodeEngine
	{
		private static readonly BarCodeType[] readTypes = {
			BarCodeType.EAN_13, BarCodeType.EAN_8, BarCodeType.UPCA, BarCodeType.UPCE, BarCodeType.CODE_39,
			BarCodeType.CODE_128, BarCodeType.UCCEAN_128, BarCodeType.CODE_I25, BarCodeType.CODA_BAR, BarCodeType.CODE_93 };
		private static readonly BarcodeFormat[] readFormats = {
			BarcodeFormat.EAN_13, BarcodeFormat.EAN_8, BarcodeFormat.UPC_A, BarcodeFormat.UPC_E, BarcodeFormat.CODE_39,
			BarcodeFormat.CODE_128, BarcodeFormat.CODE_128, BarcodeFormat.ITF, BarcodeFormat.CODABAR, BarcodeFormat.CODE_93 };

		/// <summary>
		/// Reads up to numberRequested barcodes (at least one) of the given types inside recognitionRectangle
		/// (Rectangle.Empty: the whole bitmap) and joins their texts with delim. Returns 0 when at least one
		/// was read, BarcodeErrors.NOTFOUND when none, BarcodeErrors.TYPE when no type is asked for.
		/// </summary>
		private static long DoRecognizeBarCode(Bitmap bmp, out string rtnBarcode, BarCodeType barCodeType, BarCodeDirection barCodeDirection, int granularity, int whiteLines, int minLength, bool errorCheck, BarCodeFlags barCodeFlags, Rectangle recognitionRectangle, int numberRequested, string delim)
		{
			rtnBarcode = string.Empty;
			var formats = new List<BarcodeFormat>();
			for (int i = 0; i < readTypes.Length; i++)
				if ((barCodeType & readTypes[i]) == readTypes[i] && !formats.Contains(readFormats[i])) formats.Add(readFormats[i]);
			if (formats.Count == 0) return (long)BarcodeErrors.TYPE;

			Rectangle area = new Rectangle(0, 0, bmp.Width, bmp.Height);
			if (recognitionRectangle != Rectangle.Empty) area.Intersect(recognitionRectangle);
			if (area.Width <= 0 || area.Height <= 0) return (long)BarcodeErrors.NOTFOUND;

			// The area is copied onto a white sheet with a quiet zone of whiteLines pixels around it.
			int margin = Math.Max(0, whiteLines);
			using (Bitmap sheet = new Bitmap(area.Width + 2 * margin, area.Height + 2 * margin))
			{
				using (Graphics g = Graphics.FromImage(sheet))
				{
					g.Clear(Color.White);
					g.DrawImage(bmp, new Rectangle(margin, margin, area.Width, area.Height), area, GraphicsUnit.Pixel);
				}
				var reader = new BarcodeReader();
				reader.Options.PossibleFormats = formats;
				reader.Options.AssumeCode39CheckDigit = errorCheck;
				reader.Options.AssumeGS1 = (barCodeType & BarCodeType.UCCEAN_128) == BarCodeType.UCCEAN_128 && (barCodeType & BarCodeType.CODE_128) != BarCodeType.CODE_128;
				// A coarse granularity scans fewer lines.
				reader.Options.TryHarder = granularity <= 1;
				reader.AutoRotate = (barCodeDirection & BarCodeDirection.Vertical) != 0;
				Result[] results = reader.DecodeMultiple(sheet);

				var texts = new List<string>();
				int wanted = Math.Max(1, numberRequested);
				if (results != null)
					foreach (Result r in results)
					{
						if (r.Text == null || r.Text.Length < minLength) continue;
						if (!ReadInDirection(r, barCodeDirection)) continue;
						texts.Add(r.Text);
						if (texts.Count >= wanted) break;
					}
				if (texts.Count == 0) return (long)BarcodeErrors.NOTFOUND;
				rtnBarcode = string.Join(delim ?? string.Empty, texts.ToArray());
				return (long)AxtelReturnCode.NORMAL;
			}
		}

		/// <summary>Whether the direction the barcode was read in (from its scan line) is one of those asked for.</summary>
		private static bool ReadInDirection(Result r, BarCodeDirection barCodeDirection)
		{
			ResultPoint[] p = r.ResultPoints;
			if (p == null || p.Length < 2 || p[0] == null || p[1] == null) return true;
			float dx = p[1].X - p[0].X, dy = p[1].Y - p[0].Y;
			BarCodeDirection read;
			if (Math.Abs(dx) >= Math.Abs(dy)) read = dx >= 0 ? BarCodeDirection.LeftToRight : BarCodeDirection.RightToLeft;
			else read = dy >= 0 ? BarCodeDirection.TopToBottom : BarCodeDirection.BottomToTop;
			return (barCodeDirection & read) != 0;
		}

		/// <summary>
		/// Draws barCode as a barcode of the given type filling positionRectangle of bmp, with its text under
		/// it when includeText is set. Returns 0, BarcodeErrors.TYPE for a type it cannot write,
		/// BarcodeErrors.STRING when the text is not valid for the type, BarcodeErrors.WIDTH/HEIGHT when
		/// the rectangle is empty.
		/// </summary>
		private static long DoWriteBarCode(Bitmap bmp, string barCode, BarcodeEngine.BarCodeWriteType barCodeType, BarcodeEngine.BarCodeFlags barCodeFlags, Rectangle positionRectangle, bool includeText)
		{
			BarcodeFormat format;
			switch (barCodeType)
			{
				case BarCodeWriteType.EAN_13: format = BarcodeFormat.EAN_13; break;
				case BarCodeWriteType.EAN_8: format = BarcodeFormat.EAN_8; break;
				case BarCodeWriteType.UPCA: format = BarcodeFormat.UPC_A; break;
				case BarCodeWriteType.UPCE: format = BarcodeFormat.UPC_E; break;
				case BarCodeWriteType.CODE_39: format = BarcodeFormat.CODE_39; break;
				case BarCodeWriteType.CODE_128: format = BarcodeFormat.CODE_128; break;
				case BarCodeWriteType.CODE_I25: format = BarcodeFormat.ITF; break;
				default: return (long)BarcodeErrors.TYPE;
			}
			if (positionRectangle.Width <= 0) return (long)BarcodeErrors.WIDTH;
			if (positionRectangle.Height <= 0) return (long)BarcodeErrors.HEIGHT;
			Bitmap drawn;
			try
			{
				var writer = new BarcodeWriter
				{
					Format = format,
					Options = new EncodingOptions { Width = positionRectangle.Width, Height = positionRectangle.Height, Margin = 0, PureBarcode = !includeText }
				};
				drawn = writer.Write(barCode);
			}
			catch (ArgumentException)
			{
				return (long)BarcodeErrors.STRING;
			}
			using (drawn)
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.DrawImage(drawn, positionRectangle);
			}
			return (long)AxtelReturnCode.NORMAL;
		}
	}
}
