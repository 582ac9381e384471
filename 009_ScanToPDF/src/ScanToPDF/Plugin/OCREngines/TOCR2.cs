/*
 * Wraps the native TOCRRDLL library as an OCR engine. Each worker thread claims its own job slot
 * through WorkerThreadInitialise, keeps it in thread-static storage, and releases it in
 * WorkerThreadTerminate. GetOCRFromFile submits a TIFF file to that slot and polls until the job
 * is done, fails, is cancelled or times out. It then copies the packed results buffer into managed
 * structures and joins its characters into word tokens, each with a bounding rectangle and a
 * rotation angle. Initialise and Terminate pass the all-jobs value instead of a slot, so they
 * bracket the per-thread calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;

namespace ScanToPDF.Plugin.OCREngines
{
    public class TOCR2 : ScanToPDF.Plugin.OCRRecognition.IOCREngine
    {
		#region Constants
		/// <summary>
		/// These codes are passed to or returned by the native library, so their values must match
		/// what it uses.
		/// </summary>
		const int TOCR_OK = 0;
        /// <summary>
        /// This is the sentinel stored and returned while the current thread holds no job slot.
        /// GetOCRFromFile refuses to run while it is set.
        /// </summary>
        const int TOCR_UNALLOCATEDJOBSLOT = -1;
		const string dll = "TOCRRDLL";
		const int OIC_OK = 0;
		/// <summary>
		/// Initialise and Terminate pass this as the job number instead of any one thread's slot.
		/// </summary>
		const int TOCRSHUTDOWNALL = -1;
		const int TOCRJOBTYPE_TIFFFILE = 0;
		const int TOCRDEFERRORMODE = -1;
		const int TOCRERRORMODE_NONE = 0;
		const int TOCRERRORMODE_MSGBOX = 1;
		const int TOCRJOBSTATUS_ERROR = -1;
		const int TOCRJOBSTATUS_BUSY = 0;
		const int TOCRJOBSTATUS_DONE = 1;
		const int TOCRJOBSTATUS_IDLE = 2;
		const int TOCRJOBORIENT_AUTO = 0;
		const int TOCRJOBORIENT_OFF = 255;
		const int TOCRJOBORIENT_90 = 1;
		const int TOCRJOBORIENT_180 = 2;
		const int TOCRJOBORIENT_270 = 3;
		/// <summary>
		/// Sets the capacity of the StringBuilder that receives a failed job's status message.
		/// </summary>
		const int TOCRJOBMSGLENGTH = 512;
		#endregion
        /// <summary>
        /// Supplies MaxWorkerThreads for the thread limit and the trace switch for every log line.
        /// </summary>
        OCRRecognition.PlugInMain plugInMain;


        #region TOCR2 implementation
        /// <summary>
        /// With sequential layout the field order and types must match the native structure. Bool
        /// fields marshal by default as 4-byte Win32 BOOLs, and the array is laid out inline as 255
        /// elements.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
            class TOCRPROCESSOPTIONS
            {
                int StructId = 1;
                bool InvertWholePage, DeskewOff;
		        byte Orientation;
		        bool NoiseRemoveOff, LineRemoveOff, DeshadeOff, InvertOff, SectioningOn, MergeBreakOff, LineRejectOff, CharacterRejectOff, LexOff;
		        [MarshalAs(UnmanagedType.ByValArray, SizeConst=255)]
		        bool[] DisableCharacter;
            }

            /// <summary>
            /// Passed to TOCRDoJob as a class, which means the native side receives a pointer to
            /// the marshalled copy.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            class TOCRJOBINFO
            {
                int StructId;
		        public int JobType;
		        public string InputFile;
                public int PageNo;
                public TOCRPROCESSOPTIONS ProcessOptions = new TOCRPROCESSOPTIONS();
            }

            /// <summary>
            /// Read first from the results buffer. NumItems says how many item records follow it.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            class TOCRRESULTSHEADER
		    {
                internal int StructId;
			    internal int XPixelsPerInch, YPixelsPerInch;
			    internal int NumItems;
			    internal float MeanConfidence;
            }

            /// <summary>
            /// Each record holds one recognised character code, its confidence and its box as
            /// 16-bit values. GetResults steps through the buffer by this record's marshalled size.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            class TOCRRESULTSITEM
            {
                internal short StructId;
			    internal short OCRCha;
			    internal float Confidence;
			    internal short XPos, YPos;
			    internal short XDim, YDim;
            }
		
            /// <summary>
            /// This is a managed holder that GetResults fills piece by piece. It is never
            /// marshalled as a whole.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            class TOCRRESULTS
            {
                internal TOCRRESULTSHEADER Hdr = new TOCRRESULTSHEADER();
                internal TOCRRESULTSITEM[] Item;
		    }

            #region TOCR API functions
            /// <summary>
            /// Every native call returns a status, and TOCR_OK (0) means success.
            /// </summary>
            [DllImport(TOCR2.dll)]
            static extern int TOCRInitialise(ref int JobNo, ref ulong RegNo);
            [DllImport(TOCR2.dll)]
            static extern int TOCRShutdown(int JobNo);
            [DllImport(TOCR2.dll)]
            static extern int TOCRSetErrorMode(int JobNo, int ErrorMode);
            [DllImport(TOCR2.dll)]
            static extern int TOCRDoJob(int JobNo, TOCRJOBINFO JobInfo);
            [DllImport(TOCR2.dll)]
            static extern int TOCRGetJobStatus(int JobNo, ref int JobStatus);
            /// <summary>
            /// Besides the status, this reports progress and the orientation the library detected.
            /// GetOCRFromFile uses that orientation to set each token's angle.
            /// </summary>
            [DllImport(TOCR2.dll)]
            static extern int TOCRGetJobStatusEx(int JobNo, ref int JobStatus, ref double progress, ref int AutoOrientation);
            /// <summary>
            /// Passing IntPtr.Zero makes the call report the needed size in ResultsInf. A second
            /// call then fills a buffer of that size.
            /// </summary>
            [DllImport(TOCR2.dll)]
		    static extern int TOCRGetJobResults(int JobNo, ref int ResultsInf, IntPtr Results);
            [DllImport(TOCR2.dll)]
		    static extern int TOCRWaitForJob(int JobNo, ref int JobStatus);
            [DllImport(TOCR2.dll)]
		    static extern int TOCRGetJobStatusMsg(int JobNo, StringBuilder sBuilder);

            #endregion


            /// <summary>
            /// ThreadStatic gives each thread its own value. The field is a boxed object rather
            /// than an initialised int, so a thread that never set it sees null, which OCRJobNumber
            /// turns into the unallocated sentinel.
            /// </summary>
            [ThreadStatic]
            static object threadSpecificOCRJobNumber;

            /// <summary>
            /// Reading this on a thread that never stored a slot returns -1.
            /// </summary>
            internal int OCRJobNumber
            {
                get
                {
                    if (threadSpecificOCRJobNumber == null)
                    {
                        return TOCR_UNALLOCATEDJOBSLOT;
                    }

                    return (int)threadSpecificOCRJobNumber;
                }
                private set
                {
                    threadSpecificOCRJobNumber = value;
                }
            }
            /// <summary>
            /// Any exception from the slot count is swallowed, so the property then reports false
            /// instead of throwing.
            /// </summary>
            public bool IsEngineAvailable
            {
                get
                {
                    bool isAvailable = false;
                    try
                    {
                        isAvailable = GetNumberOfLicencedJobSlots() > 0;
                    }
                    catch
                    { }

                    return isAvailable;
                }
            }
            /// <summary>
            /// Returning the fixed value 1 caps MaxNumberOfWorkerThreads at one thread.
            /// </summary>
            private int GetNumberOfLicencedJobSlots()
            {
                //TOCR licensing is not available - assume 1 licence
                return 1;
            }
            /// <summary>
            /// Calls the native API twice: first with a null buffer to learn the size, then with an
            /// allocated buffer to fill it. Returns true when the size query succeeds and the second
            /// call, where one is made, succeeds too, even if nothing was recognised.
            /// </summary>
            private static bool GetResults(int jobNo, TOCRRESULTS Results)
            {
                // Status starts as TOCR_OK. If the size query succeeds but reports 0 bytes, the
                // method therefore returns true with NumItems 0 and makes no second call.
                int Status = 0, ResultsSize = 0;
                bool ret = false;

                // Free any current results
                Results.Hdr.NumItems = 0;

		
                // Firstly find how much space we need for all the results.
                if (TOCRGetJobResults(jobNo, ref ResultsSize, IntPtr.Zero) == TOCR_OK)
                {
                    if (ResultsSize > 0)
                    {
                        // Allocate the space required for the results
                        IntPtr resultsPtr;

                        resultsPtr = Marshal.AllocHGlobal(ResultsSize);
                        if (resultsPtr != IntPtr.Zero)
                        {
                            Status = TOCRGetJobResults(jobNo, ref ResultsSize, resultsPtr);
                            if (Status == TOCR_OK)
                            {
                                // Fill in the structures
                                Marshal.PtrToStructure(resultsPtr, Results.Hdr);

                                // Only a positive count allocates the item array, so with zero
                                // items Results.Item keeps whatever it held before.
                                if (Results.Hdr.NumItems > 0)
                                {
                                    Results.Item = new TOCRRESULTSITEM[Results.Hdr.NumItems];
                                    // Item addresses are computed as a 64-bit value, so the walk
                                    // also holds in a 64-bit process. Each item starts right after
                                    // the previous one with no padding.
                                    long nextItemPtr = resultsPtr.ToInt64() + Marshal.SizeOf(Results.Hdr);
                                    for (int i = 0; i < Results.Hdr.NumItems; i++)
                                    {
                                        Results.Item[i] = new TOCRRESULTSITEM();
                                        Marshal.PtrToStructure(new IntPtr(nextItemPtr), Results.Item[i]);
                                        // The header marshals to 20 bytes (four ints and a float)
                                        // and each item to 16. For example, item 2 is read at
                                        // offset 20 + 2 × 16 = 52.
                                        nextItemPtr += Marshal.SizeOf(Results.Item[i]);
                                    }
                                }
                            }

                            // The items are managed objects filled from the buffer before it is
                            // released, so nothing afterwards reads the native memory.
                            Marshal.FreeHGlobal(resultsPtr);
                        }
                    }
                    ret = Status == TOCR_OK;
                }
                return ret;
            }



            #endregion

        /// <summary>
        /// The plug-in host is kept for its settings and its trace switch.
        /// </summary>
        public TOCR2(OCRRecognition.PlugInMain plugInMain)
        {
            this.plugInMain = plugInMain;
        }

        /// <summary>
        /// The parameterless form is not silent, so native errors use the message-box mode.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Initialise()
        {
            return Initialise(false/*silent*/);
        }

        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Initialise(bool silent)
        {
            OCRRecognition.OCREngineExitCode exitCode = OCRRecognition.OCREngineExitCode.OCREngineNotAvailable;
            if (IsEngineAvailable)
            {
                // Silent mode selects TOCRERRORMODE_NONE. Otherwise TOCRERRORMODE_MSGBOX is set
                // for all jobs before any thread claims a slot.
                int mode = silent ? TOCRERRORMODE_NONE : TOCRERRORMODE_MSGBOX;
                TOCRSetErrorMode(TOCRSHUTDOWNALL, mode);
                exitCode = OCRRecognition.OCREngineExitCode.OK;
            }
            return exitCode;
        }
        /// <summary>
        /// Exceptions are swallowed, including a DllNotFoundException when the native library
        /// cannot be loaded. As a result, shutdown always reports OK.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode Terminate()
        {
            try
            {
                TOCRShutdown(TOCRSHUTDOWNALL);
            }
            catch
            { }

            return OCRRecognition.OCREngineExitCode.OK;
        }
        /// <summary>
        /// This is the smaller of the licensed slots and the configured limit. For example, with
        /// MaxWorkerThreads 5 it gives Math.Min(1, 5) = 1.
        /// </summary>
        public int MaxNumberOfWorkerThreads
        {
            get
            {
                return Math.Min(GetNumberOfLicencedJobSlots(), plugInMain.PlugInSettings.MaxWorkerThreads);
            }
        }
        /// <summary>
        /// Because the slot is thread-static, this must run on the same thread that later calls
        /// GetOCRFromFile. A repeat call on that thread keeps the slot it already holds.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode WorkerThreadInitialise()
        {
            int JobNo = OCRJobNumber;
            if (JobNo == TOCR_UNALLOCATEDJOBSLOT)
            {
                ulong toclicense = 0x0000000000000000UL;
		
                // Only a successful call stores the slot. Otherwise the thread stays unallocated
                // and the method returns OCRJobNotAvailable.
                int Status = TOCRInitialise(ref JobNo, ref toclicense);
                if (Status == TOCR_OK)
                {
                    OCRJobNumber = JobNo;
                }
            }
            if (OCRJobNumber != TOCR_UNALLOCATEDJOBSLOT)
            {
                return OCRRecognition.OCREngineExitCode.OK;
            }

            return OCRRecognition.OCREngineExitCode.OCRJobNotAvailable;
        }
        /// <summary>
        /// Releases only the calling thread's slot, then resets it to the sentinel so that a later
        /// WorkerThreadInitialise on the same thread allocates a new one.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode WorkerThreadTerminate()
        {
            OCRRecognition.OCREngineExitCode exitCode = OCRRecognition.OCREngineExitCode.OK;

            int JobNo = OCRJobNumber;
            if (JobNo != TOCR_UNALLOCATEDJOBSLOT)
            {
                TOCRShutdown(JobNo);
                OCRJobNumber = TOCR_UNALLOCATEDJOBSLOT;
            }

            return exitCode;
        }

        /// <summary>
        /// A secondsTimeout of -1 disables the timeout. All out parameters are set before the first
        /// return, so every exit path leaves them defined.
        /// </summary>
        public ScanToPDF.Plugin.OCRRecognition.OCREngineExitCode GetOCRFromFile
            (string fileName
            , int secondsTimeout
            , bool optimiseTextExtraction
            , ScanToPDF.Plugin.OCRRecognition.CheckIfJobIsCancelled jobIsCancelled
            , ScanToPDF.Plugin.OCRRecognition.ConvertCoordinatesDelegate convertCoordinatesHandler
            , out SizeF ocrImageResolution 
            , out List<IOCRToken> ocrWordArray
            , out string ocrErrorMsg 
            )
        { 
            ocrImageResolution = SizeF.Empty;
            ocrWordArray = new List<IOCRToken>();
            ocrErrorMsg = string.Empty;

            int JobNo = OCRJobNumber;
            // A negative job number means this thread has no slot, because WorkerThreadInitialise
            // was not called on it or did not succeed.
            if (JobNo < 0)
            {
                Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                    String.Format("[TOCR2] Error=OCRJobNotAvailable"));
                return OCRRecognition.OCREngineExitCode.OCRJobNotAvailable;
            }

            OCRRecognition.OCREngineExitCode exitCode = OCRRecognition.OCREngineExitCode.OK;


            int jobStatus = TOCRJOBSTATUS_BUSY;
            TOCRJOBINFO JobInfo = new TOCRJOBINFO();
            TOCRRESULTS Results = new TOCRRESULTS();

            JobInfo.JobType = TOCRJOBTYPE_TIFFFILE;
            JobInfo.InputFile = fileName;
            JobInfo.PageNo = 0;

            // The timer starts before the job is submitted, so the timeout covers the whole job.
            DateTime startTime = DateTime.Now;

            int apiStatus = TOCRDoJob(JobNo, JobInfo);
            if (apiStatus != TOCR_OK)
            {
                Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                    String.Format("[TOCR2] Error={0} {1}", apiStatus, String.Empty));
                // The native status number is cast directly to the exit-code enum.
                return (OCRRecognition.OCREngineExitCode)apiStatus;
            }

            int autoOrientation = TOCRJOBORIENT_AUTO;
            // Polling stops when a status query fails, the job leaves the busy state, or the
            // cancel callback returns true for this job number. A cancelled job leaves jobStatus
            // busy and matches neither branch below, so the method returns OK with an empty word
            // list.
            while (apiStatus == TOCR_OK
                    && jobStatus == TOCRJOBSTATUS_BUSY
                    && (jobIsCancelled == null || false == jobIsCancelled(JobNo))
                    )
            {
                double progress = 0;
                apiStatus = TOCRGetJobStatusEx(JobNo, ref jobStatus, ref progress, ref autoOrientation);
                if (jobStatus == TOCRJOBSTATUS_BUSY)
                {
                    if (secondsTimeout != -1)
                    {
                        // For example, secondsTimeout 60 allows 60000 ms. The elapsed time is
                        // checked only after a poll that still reports busy.
                        long millisecondsTimeout = (secondsTimeout * 1000);
                        if ((int)((DateTime.Now - startTime).TotalMilliseconds) > millisecondsTimeout)
                        {
                            exitCode = OCRRecognition.OCREngineExitCode.OCRTimeOut;
                            break;
                        }
                    }
                    // Sleeping 1 ms between polls yields the processor while the native job runs.
                    Thread.Sleep(1);
                }
            }

            // A failed status query is reported as a failed TOCRDoJob is.
            if (apiStatus != TOCR_OK)
            {
                Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                    String.Format("[TOCR2] Error={0} {1}", apiStatus, String.Empty));
                return (OCRRecognition.OCREngineExitCode)apiStatus;
            }

            if (exitCode == OCRRecognition.OCREngineExitCode.OK
                && apiStatus == TOCR_OK
                )
            {
                // For a failed job, a message of up to TOCRJOBMSGLENGTH characters is fetched and
                // returned through ocrErrorMsg when the library supplies one.
                if (jobStatus == TOCRJOBSTATUS_ERROR)
                {
                    StringBuilder sBuilder = new StringBuilder(TOCRJOBMSGLENGTH);
                    apiStatus = TOCRGetJobStatusMsg(JobNo, sBuilder);
                    if (apiStatus == TOCR_OK && sBuilder.Length > 0)
                    {
                        ocrErrorMsg = sBuilder.ToString();
                        Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                            String.Format("[TOCR2] Error apiStatus={0} jobStatus={1} {2}", apiStatus, jobStatus, ocrErrorMsg));
                    }

                    exitCode = OCRRecognition.OCREngineExitCode.OCRFailure;
                }
                else if (jobStatus == TOCRJOBSTATUS_DONE)
                {

                    if (GetResults(JobNo, Results))
                    {

                        Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose,
                            String.Format("[TOCR2] Items found={0}", Results.Hdr.NumItems));

                        // Orientation codes 1, 2 and 3 map to 90, 180 and 270 degrees. OFF, AUTO
                        // and any other value leave the angle at 0.
                        float textRotationAngle= 0;
                        if (autoOrientation == TOCRJOBORIENT_OFF || autoOrientation == TOCRJOBORIENT_AUTO)
                        {
                            textRotationAngle = 0;
                        }
                        else if (autoOrientation == TOCRJOBORIENT_90)
                        {
                            textRotationAngle = 90;
                        }
                        else if (autoOrientation == TOCRJOBORIENT_180)
                        {
                            textRotationAngle = 180;
                        }
                        else if (autoOrientation == TOCRJOBORIENT_270)
                        {
                            textRotationAngle = 270;
                        }

                        // The resolution is filled only when items exist. Otherwise it stays
                        // SizeF.Empty.
                        if (Results.Hdr.NumItems > 0)
                        {
                            ocrImageResolution.Width = (float)Results.Hdr.XPixelsPerInch;
                            ocrImageResolution.Height = (float)Results.Hdr.YPixelsPerInch;

                            // Starting with wordBreak true makes the first item open a rectangle.
                            // A space or line break ends a word, and the next item then flushes
                            // that word and opens a new rectangle at its own position. For
                            // example, the items A, B, space, C give the tokens "AB" and "C".
                            bool wordBreak = true;
                            int countWordParts = 0;
                            string ocrWord=string.Empty;
                            Rectangle ocrEnclosingRectangle= Rectangle.Empty;
                            for (int i = 0; i < Results.Hdr.NumItems; i++)
                            {
                                TOCRRESULTSITEM wordPart = Results.Item[i];

                                if (wordBreak)
                                {
                                    if (ocrWord != string.Empty)
                                    {
                                        ocrWordArray.Add(new ScanToPDF.Plugin.OCRRecognition.OCRToken(ocrWord, convertCoordinatesHandler(ocrEnclosingRectangle), textRotationAngle));
                                        ocrWord = string.Empty;
                                    }

                                    // At 90 degrees the first character's YPos is moved down by
                                    // its height before the rectangle is built. For example, YPos
                                    // 200 and YDim 30 give a rectangle Y of 230.
                                    if (textRotationAngle == 90f)
                                    {
                                        wordPart.YPos += wordPart.YDim;
                                    }
                            
                                    ocrEnclosingRectangle = new Rectangle(wordPart.XPos, wordPart.YPos, wordPart.XDim, wordPart.YDim);
                                    countWordParts++;
                                }
                                // The 16-bit character code becomes a UTF-16 char. A newline is
                                // folded into a carriage return so that both count as word breaks.
                                char ch=(char)wordPart.OCRCha;
                                if (ch == '\n')
                                {
                                    ch = '\r';
                                }

                                wordBreak =  (ch == '\r' || ch == ' ');

                                if (wordBreak==false)
                                {
                                    ocrWord += new string(ch, 1);

                                    // The width runs from the first character's left edge to the
                                    // current character's right edge, and the height is the
                                    // tallest seen so far. For example, A at X 100 with XDim 10,
                                    // then B at X 112 with XDim 9, gives a width of 112 + 9 − 100
                                    // = 21.
                                    ocrEnclosingRectangle.Width = wordPart.XPos + wordPart.XDim - ocrEnclosingRectangle.Left;
                                    ocrEnclosingRectangle.Height = Math.Max(ocrEnclosingRectangle.Height, wordPart.YDim);
                                }


                            }

                            // The last word has no break after it, so it is flushed here.
                            if (ocrWord != string.Empty)
                            {
                                ocrWordArray.Add(new ScanToPDF.Plugin.OCRRecognition.OCRToken(ocrWord, convertCoordinatesHandler(ocrEnclosingRectangle), textRotationAngle));
                                ocrWord = string.Empty;
                            }
                        }

                    }
                    else
                    {
                        // A false result from GetResults turns the whole call into OCRFailure,
                        // even though the job itself finished.
                        Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                            String.Format("[TOCR2] GetResultsEx failed"));
                        exitCode = OCRRecognition.OCREngineExitCode.OCRFailure;
                    }
                }
            }
            return exitCode;
        }
    }
}
