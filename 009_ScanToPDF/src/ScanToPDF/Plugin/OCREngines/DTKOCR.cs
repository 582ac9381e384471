/*
 * Wraps a native OCR library behind the IOCREngine interface, keeping the single engine object the
 * library hands back in one field. Initialise must run first: it asks the DLL to create the
 * engine, and every later member checks that field before touching it. IsEngineAvailable probes
 * the live engine by asking for its version string. GetOCRFromFile reads an image file and turns
 * each recognised block into one token, passing its rectangle through the caller's coordinate
 * converter. Terminate destroys the engine and clears the field, so later calls behave as if no
 * engine exists.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DTKOCRLib;
using ScanToPDF;
using ScanToPDF.Plugin.OCRRecognition;

namespace ScanToPDF.Plugin.OCREngines {
    public class DTKOCR : IOCREngine {
        #region data
        /// <summary>
        /// Supplies the plugin settings read by MaxNumberOfWorkerThreads.
        /// </summary>
        private PlugInMain plugInMain;
        #endregion

        #region "private" content
        //
        // actual engine
        //
        private DTKOCRLib.OCREngine internalDTKOCREngine = null;
        #endregion

        #region DLL entry points
        /// <summary>
        /// The DLL fills the ref argument with the engine; its int return is only traced, and
        /// success is judged by whether the engine came back non-null.
        /// </summary>
        [DllImport("DTKOCR.dll", EntryPoint="CreateOCREngine", CharSet=CharSet.Unicode)]
        private static extern int CreateOCREngine(ref DTKOCRLib.OCREngine engine);
        [DllImport("DTKOCR.dll", EntryPoint="DestroyOCREngine", CharSet=CharSet.Unicode)]
        private static extern int DestroyOCREngine(DTKOCRLib.OCREngine engine);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion

        //
        //
        // supporting routines
        //
        //

        public DTKOCR(PlugInMain plugInMain) {
            this.plugInMain = plugInMain;
        }

        //
        // engine initialisation
        //
        public OCREngineExitCode Initialise() {
            // Same as Initialise(false).
            return Initialise(false);
        }
        public OCREngineExitCode Initialise(bool silent) {
            Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] initialising DTK engine");
            int rc = CreateOCREngine(ref internalDTKOCREngine);
            Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRRecognition] DTK engine init={0}", rc));
            // Success is decided by the returned engine reference, not by rc.
            return (internalDTKOCREngine != null ? OCREngineExitCode.OK : OCREngineExitCode.OCREngineNotAvailable);
        }
        public OCREngineExitCode Terminate() {
            // Safe to call more than once: with no engine it just returns OK.
            if (internalDTKOCREngine != null) {
                Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] DestroyOCREngine");
                try {
                    // Errors from the native destroy call are swallowed, so the field is cleared
                    // even when destruction fails.
                    DestroyOCREngine(internalDTKOCREngine);
                }catch {
                }
                internalDTKOCREngine = null;
            }
            return OCREngineExitCode.OK;
        }
        /// <summary>
        /// True only when an engine exists and reports a non-empty version; if GetVersion throws,
        /// the exception is traced and dVersion stays null, so the result is false.
        /// </summary>
        public bool IsEngineAvailable {
            get {
                if (internalDTKOCREngine == null)
                    return false;
                string dVersion = null;
                Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] Grab engine version");
                try {
                    internalDTKOCREngine.GetVersion(ref dVersion);
                }catch(Exception e) {
                    string innerMessages = string.Empty;
                    if (e.InnerException != null)
                        innerMessages = e.InnerException.Message;
                    Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRRecognition] Exception raised by DTK engine:\n{0}\n{1}",
                        e.Message, innerMessages));
                }
                Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRRecognition] DTK engine v={0}",
                    dVersion));
                return ! string.IsNullOrEmpty(dVersion);
            }
        }
        public int MaxNumberOfWorkerThreads {
            //
            // we must return 1 until we manage to synchronise calls to the DLL 
            // between the UI and the worker thread...
            //
            get {
                // Math.Min caps the setting at 1, so a setting of 4 gives 1, while a setting of 0
                // or below is passed through unchanged.
                return Math.Min(1, plugInMain.PlugInSettings.MaxWorkerThreads);
            }
        }
        public OCREngineExitCode WorkerThreadInitialise() {
            return OCREngineExitCode.OK;
        }
        public OCREngineExitCode WorkerThreadTerminate() {
            OCREngineExitCode rc = OCREngineExitCode.OK;
            return rc;
        }

        #region GetOCRFromFile
        /// <summary>
        /// The outputs are assigned first, so every return path leaves an empty list and an empty
        /// message; the resolution stays SizeF.Empty.
        /// </summary>
        public OCREngineExitCode GetOCRFromFile(string fileName, int secondsTimeout, bool optimiseTextExtraction, CheckIfJobIsCancelled jobIsCancelled, ConvertCoordinatesDelegate convertCoordinatesHandler, out SizeF ocrImageResolution, out List<IOCRToken> ocrWordArray, out string ocrErrorMsg) {
            ocrImageResolution = SizeF.Empty;
            ocrWordArray = new List<IOCRToken>();
            ocrErrorMsg = string.Empty;
            //
            // if we dont have the engine - exit giving a fail OCR
            //
            if (internalDTKOCREngine == null) {
                Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] DTK engine missing skip");
                // This is OCRJobNotAvailable, which is distinct from the OCREngineNotAvailable
                // returned by Initialise.
                return OCREngineExitCode.OCRJobNotAvailable;
            }

            OCREngineExitCode rc = OCREngineExitCode.OK;
            //
            // set up parameters in the DLL
            //
            internalDTKOCREngine.SetScanRectangle(0, 0, 0, 0);
            // These are set on every call before ReadFromFile, so the read uses them whatever an
            // earlier call left on the shared engine.
            internalDTKOCREngine.TextType = TextTypeEnum.TT_Normal;
            internalDTKOCREngine.UseDictionary = false;
            //
            // fetch the task...
            //
            Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRRecognition] DTK perform recognition on {0}", fileName));
            // Nothing here catches errors from the read, so exceptions reach the caller.
            internalDTKOCREngine.ReadFromFile(fileName);
            // A null Result or null Blocks still returns OK, with an empty token list.
            if (internalDTKOCREngine.Result != null && internalDTKOCREngine.Result.Blocks != null) {
                for (int i = 0; i < internalDTKOCREngine.Result.Blocks.Count; i++) {
                    Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRRecognition] DTK processing block {0}", i));
                    Block block = internalDTKOCREngine.Result.Blocks[i];
                    string lineText = string.Empty;
                    Rectangle boundingBox = Rectangle.Empty;
                    float angle = 0.0f;

                    // FromLTRB turns edges into position and size: left 10, top 20, right 110,
                    // bottom 50 gives a rectangle at (10,20) that is 100 wide and 30 high.
                    boundingBox = Rectangle.FromLTRB(block.left, block.top, block.right, block.bottom);
                    lineText = block.Text;

                    // One token is produced per block, not per word, and its angle is always
                    // 0.
                    ocrWordArray.Add(new OCRToken(lineText, convertCoordinatesHandler(boundingBox), angle));
                }
            } else
                Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] DTKno valid results nor blocks");

            // rc is never changed, so any call that gets past the engine check returns OK.
            return rc;
        }
        #endregion
    }
}
