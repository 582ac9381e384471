/*
 * Implements the OCR engine interface as an engine that never runs. It reports itself unavailable,
 * refuses worker threads a job slot, and answers initialisation and shutdown with
 * InsufficientLicence. GetOCRFromFile sets every out parameter to an empty value before returning
 * OCREngineNotAvailable, so callers can still read them safely.
 */
using System.Drawing;
using DTKOCRLib;

namespace ScanToPDF.Plugin.OCREngines
{

    public class Transym : ScanToPDF.Plugin.OCRRecognition.IOCREngine
    {
        /// <summary>
        /// The plug-in host argument is ignored, and no state is kept.
        /// </summary>
        public Transym(OCRRecognition.PlugInMain plugInMain)
        {

        }

        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Initialise()
        {
            return Initialise(false);
        }

        /// <summary>
        /// The silent flag makes no difference, because the licence code is returned in every case.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Initialise(bool silent)
        {
            return ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode.InsufficientLicence;
        }
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Terminate()
        {
            return ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode.InsufficientLicence;
        }
        public bool IsEngineAvailable
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// A single thread is reported, even though WorkerThreadInitialise never grants a slot.
        /// </summary>
        public int MaxNumberOfWorkerThreads
        { 
            get
            {
                return 1;
            }
        }
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode WorkerThreadInitialise()
        {
            return ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode.OCRJobNotAvailable;
        }
        /// <summary>
        /// Returns OK because no slot is ever allocated, so there is nothing to release.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode WorkerThreadTerminate()
        {
            return ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode.OK;
        }





        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode GetOCRFromFile
            (string fileName
            , int secondsTimeout
            , bool optimiseTextExtraction
            , ScanToPDF.Plugin.OCRRecognition.CheckIfJobIsCancelled jobIsCancelled
            , ScanToPDF.Plugin.OCRRecognition.ConvertCoordinatesDelegate convertCoordinatesHandler
            , out SizeF ocrImageResolution 
            , out System.Collections.Generic.List<IOCRToken> ocrWordArray
            , out string ocrErrorMsg 
            )
        {
            ocrImageResolution = SizeF.Empty;

            ocrWordArray = new System.Collections.Generic.List<IOCRToken>();
            ocrErrorMsg = string.Empty;

            return ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode.OCREngineNotAvailable;
        }
    }
}
