/*
 * Runs OCR on one image file through the TOCR engine and wraps the source path and the recognised
 * text in an OcrResult. The engine is shared static state. OCREngineInitialise sets the
 * Initialised flag only when the server start call returns 0. DoWork starts the engine on demand
 * and returns null while the DLL or the engine is unavailable. OCREngineTerminate shuts the engine
 * down and clears the flag so that a later DoWork can start it again.
 */
using System;
using Vallator.Core;
using Vallator.Toolkit.OCR;
using Vallator.Toolkit.OCR.Transym;
using System.Drawing;
using System.IO;
using ScanToPDF;

namespace ScanToPDF.Ocr
{
	// Class that performs OCR processing on an image file
	internal class OcrWorkTask 
	{
		/// <summary>
		/// Any exception thrown while probing for the DLL counts as "not here", so callers get
		/// false instead of a load error.
		/// </summary>
		internal static bool DllHere
		{
			get
			{
				bool dllHere = false;
				try
				{
					dllHere = TOCR.IsDllHere();
				}
				catch
				{
					dllHere = false;	
				}
				return dllHere;
			}
		}		

		private string filePath = "";
		private bool needConvertingToTiff = false;
		internal OcrWorkTask (string filePath, bool needConvertingToTiff) 
		{
			this.filePath = filePath;
			this.needConvertingToTiff = needConvertingToTiff;
		}
		
		/// <summary>
		/// Shared by every instance; the first successful initialisation serves all later tasks
		/// until OCREngineTerminate clears it.
		/// </summary>
		private static bool Initialised = false;
		internal static void OCREngineInitialise()
		{
			if (Initialised) return;
			
			Initialised = false;
			if (OcrWorkTask.DllHere && TOCR.IsEngineAvailable())
			{
				int status = TOCR.OCR_initocrserver();

				if (status == 0) Initialised = true;
			}
		}

		internal static void OCREngineTerminate()
		{
			if (!Initialised) return;
			try
			{
				TOCR.OCR_runout();
			}
			catch
			{
			}
			Initialised = false;
		}

		/// <summary>
		/// The state argument is not read. After the early null returns the result is always an
		/// OcrResult, whose text stays empty when conversion fails.
		/// </summary>
		public object DoWork(object state)
		{
			if (!DllHere) return null;

			if (!Initialised) OCREngineInitialise();
			
			if (!Initialised) return null;

			string fileText = string.Empty;
			string ocrImagePath = filePath;
			bool conversionDone = false;
			// Conversion writes a TIFF copy into a temp file. If any step fails, that file is
			// deleted and the empty path makes the code below skip OCR.
			if (needConvertingToTiff && filePath.Length > 0 && File.Exists(filePath))
			{
				try
				{
					ocrImagePath = Path.GetTempFileName();
					FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
					using (Image im = Image.FromStream(fs))
						im.Save(ocrImagePath, System.Drawing.Imaging.ImageFormat.Tiff);
					conversionDone = true;
					fs.Close();
				}
				catch
				{
					GlobalHelper.DeleteFile(ocrImagePath);
					ocrImagePath = String.Empty;
				}
			}
			
			if (ocrImagePath != String.Empty)
				fileText = TOCR.GetOCRFromFile(ocrImagePath);
			
			// Only the temporary copy is deleted, never the caller's file.
			if (conversionDone) GlobalHelper.DeleteFile(ocrImagePath);

			return new OcrResult(filePath, fileText);
		}
	} // class OcrWorkTask

	// Result of OCR processing on one image file
	internal class OcrResult
	{
		internal string filePath;
		internal string fileText;

		internal OcrResult(string filePath, string fileText)
		{
			this.filePath = filePath;
			this.fileText = fileText;
		}
	} // class OcrResult
} // namespace ScanToPDF.Ocr
