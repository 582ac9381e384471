/*
 * Records whether DeviceRGB, DeviceCMYK or DeviceGray colour is used. A colour counts when CS or
 * cs names one of those spaces, or when RG/rg, K/k or G/g runs. The base processor tokenizes the
 * stream and calls OnOperator after pushing the operands. Form XObjects drawn with Do are scanned
 * by a child detector, and its flags are OR-ed into this one. Call Detect, then read the
 * properties.
 */
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using PDF.NET.Contents.Operators;

namespace PDF.NET.Contents.Analysis
{
	/// <summary>
	/// For internal use, Subject to change
	/// </summary>
    internal class PageOriginalColorSpaceUsageDetector : PDF.NET.Contents.Processing.ContentStreamProcessor
	{

		bool rgbUsed;
		bool cmykUsed;
		bool grayUsed;
		/// <summary>
		/// Holds the forms being scanned on the current Do chain. Child detectors share this same
		/// set, so a form that draws itself, directly or through other forms, is skipped instead of
		/// recursing forever.
		/// </summary>
		private HashSet<PDFCosObject> formsInProgress = new HashSet<PDFCosObject>();

		#region Constructor

		public PageOriginalColorSpaceUsageDetector(byte[] contentStream,
						 PDFDictionary resources)
			: base(contentStream, resources, null)
		{ }

		#endregion

		#region Properties
		public bool IsRgbUsed
		{
			get { return rgbUsed; }
		}

		public bool IsCmykUsed
		{
			get { return cmykUsed; }
		}

		public bool IsGrayUsed
		{
			get { return grayUsed; }
		}

		#endregion

		#region Methods

		internal void Detect()
		{
			Process();
		}

		protected internal override void OnOperator(StreamOperator operatorCode)
		{
			switch (operatorCode)
			{
				case StreamOperator.CS:
					OnStrokeColorSpace();
					break;
				case StreamOperator.cs:
					OnFillColorSpace();
					break;
				case StreamOperator.RG:
					OnStrokeRgb();
					break;
				case StreamOperator.rg:
					OnFillRgb();
					break;
				case StreamOperator.K:
					OnStrokeCmyk();
					break;
				case StreamOperator.k:
					OnFillCmyk();
					break;
				case StreamOperator.G:
					OnStrokeGray();
					break;
				case StreamOperator.g:
					OnFillGray();
					break;
				case StreamOperator.Do:
					OnXObject();
					break;
				default:
					break;
			}

			operandStack.Clear();
		}

		private void OnStrokeColorSpace()
		{
			// The operand is the raw name token including its slash, so only the exact device
			// names match. A named resource such as /CS0 is not looked up and sets nothing. With
			// no operand, Pop throws and Process silently ends the scan.
			string csname = ASCIIEncoding.ASCII.GetString((byte[])operandStack.Pop());
			if (csname == "/DeviceRGB")
				rgbUsed = true;

			if (csname == "/DeviceCMYK")
				cmykUsed = true;

			if (csname == "/DeviceGray")
				grayUsed = true;
		}

		private void OnFillColorSpace()
		{
			string csname = ASCIIEncoding.ASCII.GetString((byte[])operandStack.Pop());
			if (csname == "/DeviceRGB")
				rgbUsed = true;

			if (csname == "/DeviceCMYK")
				cmykUsed = true;

			if (csname == "/DeviceGray")
				grayUsed = true;
		}

		private void OnStrokeRgb()
		{
			rgbUsed = true;
		}

		private void OnFillRgb()
		{
			rgbUsed = true;
		}

		private void OnStrokeCmyk()
		{
			cmykUsed = true;
		}

		private void OnFillCmyk()
		{
			cmykUsed = true;
		}

		private void OnStrokeGray()
		{
			grayUsed = true;
		}

		private void OnFillGray()
		{
			grayUsed = true;
		}

		private void OnXObject()
		{
			string name = ASCIIEncoding.ASCII.GetString((byte[])operandStack.Pop());
			if (pageResources != null)
			{
				PDFDictionary xobjectsDict = pageResources.GetValue("/XObject", (PDFDictionary)null);

				if (xobjectsDict != null)
				{
					PDFCosObject obj = xobjectsDict[name] as PDFCosObject;
					if (obj != null)
					{
						string subType = obj.Dictionary.GetValue("/Subtype", "");
						// Only forms are followed; images and other subtypes add nothing.
						if (subType == "/Form" && !formsInProgress.Contains(obj))
						{
							byte[] rawData = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(obj.Stream, obj.Dictionary.GetValue("/Filter", ""));

							// The child uses the form's own /Resources. If the form has none, it
							// gets null, and Do operators inside it are ignored.
							PageOriginalColorSpaceUsageDetector formDetector = new PageOriginalColorSpaceUsageDetector(rawData, obj.Dictionary.GetValue("/Resources", (PDFDictionary)null));
							formDetector.formsInProgress = formsInProgress;
							// Adding the form before Detect lets nested detectors see it. Removing
							// it in finally lets the same form be scanned again from another
							// branch.
							formsInProgress.Add(obj);
							try
							{
								formDetector.Detect();
							}
							finally
							{
								formsInProgress.Remove(obj);
							}
							rgbUsed |= formDetector.IsRgbUsed;
							cmykUsed |= formDetector.IsCmykUsed;
							grayUsed |= formDetector.IsGrayUsed;

							formDetector.Dispose();
						}
					}
				}
			}
		}

		#endregion

	}
}
