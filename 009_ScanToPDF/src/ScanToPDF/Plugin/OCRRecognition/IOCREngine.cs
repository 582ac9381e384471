using System.Collections.Generic;
using System.Drawing;

namespace ScanToPDF.Plugin.OCRRecognition
{
	/// <summary>
	/// Outcome of an OCR engine call. A native engine status that the engine passes on by a cast
	/// is positive, so it never equals OK.
	/// </summary>
	public enum OCREngineExitCode
	{
		OK = 0,
		OCREngineNotAvailable = -1,
		OCRJobNotAvailable = -2,
		OCRTimeOut = -3,
		OCRFailure = -4,
		InsufficientLicence = -5,
	}

	/// <summary>
	/// Asked while a job runs; true stops waiting for it.
	/// </summary>
	public delegate bool CheckIfJobIsCancelled(int jobNumber);

	/// <summary>
	/// Turns a rectangle in the OCR'd image's pixels into the page's coordinates (inches).
	/// </summary>
	public delegate RectangleF ConvertCoordinatesDelegate(RectangleF pixelRectangle);

	/// <summary>
	/// An OCR engine, picked by the plug-in from the engine files in its folder. Initialise and
	/// Terminate run once; each worker thread runs WorkerThreadInitialise before its first
	/// GetOCRFromFile and WorkerThreadTerminate when it ends.
	/// </summary>
	public interface IOCREngine
	{
		OCREngineExitCode Initialise(bool silent);
		OCREngineExitCode Terminate();
		bool IsEngineAvailable { get; }
		int MaxNumberOfWorkerThreads { get; }
		OCREngineExitCode WorkerThreadInitialise();
		OCREngineExitCode WorkerThreadTerminate();
		OCREngineExitCode GetOCRFromFile(string fileName, int secondsTimeout, bool optimiseTextExtraction,
			CheckIfJobIsCancelled jobIsCancelled, ConvertCoordinatesDelegate convertCoordinatesHandler,
			out SizeF ocrImageResolution, out List<IOCRToken> ocrWordArray, out string ocrErrorMsg);
	}
}
