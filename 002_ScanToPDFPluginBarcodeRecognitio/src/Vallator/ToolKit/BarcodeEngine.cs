/*
 * Wraps a single DTKBarReader.BarcodeReader created in the constructor and uses it to read
 * barcodes from scanned pages. For each page, DoRecognizeBarCodes copies the parameters onto that
 * shared reader through SetBCRecognitionParameters and reads the page bitmap. When the reader
 * throws its own exception, the configured timeout action is applied. The results go through
 * ProcessResults, which uses GetBarcodeToken to turn each reader barcode into a BarcodeToken with
 * coordinates in inches. Reader settings persist between calls, so any value a call does not set
 * carries over from the previous page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using ScanToPDF;
using ScanToPDF.Plugin;
using ScanToPDF.Plugin.BarcodeRecognition;

using DTKBarReader;

namespace Vallator.ToolKit {
    public class BarcodeEngine : IBarcodeRecognitionEngine, IDisposable {

        #region private members
        /// <summary>
        /// Null when construction failed; IsEngineAvailable reports exactly this.
        /// </summary>
        DTKBarReader.BarcodeReader barReader;

        PlugInMain plugInMain;
        /// <summary>
        /// Stays null when no PlugInMain is given, and that turns every trace call off.
        /// </summary>
        System.Diagnostics.TraceSwitch traceSwitch = null;


        /// <summary>
        /// When false, the 2D barcode types are stripped before each read. It is also false when no
        /// PlugInMain is given.
        /// </summary>
        bool CanDo2DBarcodes;

        #endregion private members

        #region constructor
        /// <summary>
        /// the engine constructor
        /// </summary>
        /// 

        public BarcodeEngine(PlugInMain plugInMain) {
            this.plugInMain = plugInMain;
            if (plugInMain != null) {
                this.traceSwitch = plugInMain.ScanToPDFInstance.TraceSwitch;
                this.CanDo2DBarcodes = plugInMain.CanDo2DBarcode;
            }

            bool success = false;

            this.Dispose();
            try {
                if (this.traceSwitch != null)
                    Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                        , "[BarcodeRecognition] Create BC engine...");

                // Any exception here leaves barReader null and the engine unavailable; the
                // constructor does not rethrow.
                barReader = new DTKBarReader.BarcodeReader();

                success = true;
            } catch (Exception ex) {
                if (this.traceSwitch != null)
                    Trace.WriteLineIf(this.traceSwitch.TraceError
                        , "[BarcodeRecognition] bc engine error " + ex.Message);

                barReader = null;
            } finally {

                if (this.traceSwitch != null)
                    Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                        , String.Format("[BarcodeRecognition] bc engine creation succces={0} barreader{1} "
                            , success, barReader != null));
            }
            // Licence keys are registered only on a reader that was actually created.
            if (success && barReader!=null) {
                barReader.LicenseManager.AddLicenseKey("YOUR-DTK-LICENSE-KEY-1");
                barReader.LicenseManager.AddLicenseKey("YOUR-DTK-LICENSE-KEY-2");
            }
        }

        #endregion constructor

        #region public IEngine

        /// <summary>
        /// True exactly when the reader was created in the constructor.
        /// </summary>
        public bool IsEngineAvailable() {
            return (barReader != null);
        }

        /// <summary>
        /// Return codes: 0 means success, -1 a timeout handled with DoNothing or ErrorCase, 1 any
        /// other read error, 2 a timeout on both reads of the retry. The out list is always
        /// assigned, even when nothing is read.
        /// </summary>
        public int DoRecognizeBarCodes(ScanToPDFPage page,
            IBarcodeRecognitionParameters parameters, out List<IBarcodeToken> returnedBarcodes) {

            int returnCode = 0;  // SUCCESS

            // The list is assigned first so that every return path, including the skip path, hands
            // back a list.
            returnedBarcodes = new List<IBarcodeToken>();
            if (this.traceSwitch != null)
                Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                    , "[BarcodeRecognition] DoRecognizeBarCodes start");

            /////////////////////////
            // make  call
            if (barReader != null && IsEngineAvailable() && parameters.Enabled && (
                (parameters.RecognitionRectangle == Rectangle.Empty
                    || (parameters.RecognitionRectangle.Width > 0 || parameters.RecognitionRectangle.Height > 0))
                ) == true
            ) {

                // Reached only when the reader exists, the settings are enabled, and the rectangle
                // is Empty or has a positive width or height. For example (5,5,0,0) fails this
                // test, so the page is skipped and 0 is returned with an empty list.
                DTKBarReader.Barcode[] barcodes = null;

                try {
                    // A failure here is only traced. The read still runs with whatever settings
                    // the reader kept from the previous call.
                    SetBCRecognitionParameters(parameters);
                } catch (Exception ex) {
                    if (this.traceSwitch != null)
                        Trace.WriteLineIf(this.traceSwitch.TraceError
                            , "[BarcodeRecognition] Error SetBCRecognitionParameters " + ex.Message);
                }

                if (this.traceSwitch != null)
                    Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                        , "[BarcodeRecognition] ReadFromBitmap from page.Bitmap");
                try {
                    // The reader's own exception is treated as a timeout. Any other exception goes
                    // to the general catch and gives code 1.
                    barcodes = barReader.ReadFromBitmap(page.Bitmap);

                } catch (DTKBarReader.BarcodeReaderException dtkEx) {
                    if (this.traceSwitch != null)
                        Trace.WriteLineIf(this.traceSwitch.TraceError
                            , String.Format("[BarcodeRecognition] ReadFromBitmap Timed Out ({0}secs)\n{1} - "
                                , parameters.RecognitionTimeout, dtkEx.Message));

                    switch (parameters.OnTimeoutProceedWithAction) {
                        case OnTimeoutProceedWithAction.TryAgainWithExtraImageCleaning:
                            // This dilation level stays on the shared reader after the retry until
                            // the next SetBCRecognitionParameters overwrites it.
                            try {
                                // extra image cleaning
                                barReader.ImageDilate = 3;

                                // retry once again
                                barcodes = barReader.ReadFromBitmap(page.Bitmap);
                                returnCode = 0; // SUCCESS
                            } catch (DTKBarReader.BarcodeReaderException dtkEx2) {
                                if (this.traceSwitch != null)
                                    Trace.WriteLineIf(this.traceSwitch.TraceError
                                        , String.Format("[BarcodeRecognition] ReadFromBitmap (2nd) Timed Out\n{0} - "
                                            , dtkEx2.Message));

                                // barcodes stays null here, so nothing is processed and the caller
                                // gets an empty list.
                                returnCode = 2; // TRY-AGAIN
                            }
                            break;

                        // The message is shown and the timeout returned as an error, with an
                        // empty list.
                        case OnTimeoutProceedWithAction.ErrorCase: {
                                // report the error with a message
                                string str = plugInMain.ScanToPDFInstance.Localiser.ResourceString(
                                        "BarcodeRecognition.Timeout.Error"
                                        , parameters.RecognitionTimeout
                                        , dtkEx.Message
                                        , String.Empty);

                                plugInMain.ScanToPDFInstance.ScanToPDFUI.MessageBoxError(str);
                            }
                            returnCode = -1; // ERROR
                            break;
                        case OnTimeoutProceedWithAction.DoNothing:
                        default:
                            returnCode = -1; // ERROR
                            break;
                    }
                } catch (Exception ex) {
                    if (this.traceSwitch != null)
                        Trace.WriteLineIf(this.traceSwitch.TraceError
                            , "[BarcodeRecognition] Error ReadFromXX " + ex.Message);

                    returnCode = 1; // RECOVERABLE BUT NO BARCODES
                }

                // Results are processed only for code 0 with an array. The -1 paths leave barcodes
                // null, so they also return an empty list.
                if (returnCode <= 0 && barcodes != null) {
                    try {
                        ProcessResults(barcodes, page, returnedBarcodes);
                    } catch (Exception ex) {
                        // Tokens added before the failure stay in the list, and the return code is
                        // not changed.
                        if (this.traceSwitch != null)
                            Trace.WriteLineIf(this.traceSwitch.TraceError
                                , "[BarcodeRecognition] Error ProcessResults " + ex.Message);
                    }
                }
            }

            return returnCode;
        }

        #region private engine methods
        #region BarcodeRecognition
        /// <summary>
        /// Copies the parameters onto the shared reader. ScanInterval, when advanced mode has
        /// Granularity outside 1..10, keeps the value left by the previous call.
        /// </summary>
        private void SetBCRecognitionParameters(IBarcodeRecognitionParameters parameters) {
            if (this.traceSwitch != null)
                Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                    , "[BarcodeRecognition] SetBCRecognitionParameters");
            // A numeric cast between the plug-in's type and the reader's flag type. Clearing bits
            // removes only those types, so a mask holding one linear type plus QRCODE keeps just
            // the linear type when 2D is unavailable.
            DTKBarReader.BarcodeTypeEnum barcodeType = (DTKBarReader.BarcodeTypeEnum)parameters.BarCodeType;
            if (!this.CanDo2DBarcodes) {
                barcodeType &= ~DTKBarReader.BarcodeTypeEnum.QRCODE;
                barcodeType &= ~DTKBarReader.BarcodeTypeEnum.DATAMATRIX;
                barcodeType &= ~DTKBarReader.BarcodeTypeEnum.PDF417;
            }
            this.barReader.BarcodeTypes = barcodeType;
            // One ErrorCheck flag drives the checksum for all four symbologies.
            this.barReader.I2of5Checksum = parameters.ErrorCheck;
            this.barReader.Code11Checksum = parameters.ErrorCheck;
            this.barReader.Code39Checksum = parameters.ErrorCheck;
            this.barReader.Code93Checksum = parameters.ErrorCheck;

            this.barReader.BarcodeOrientation = (DTKBarReader.BarcodeOrientationEnum)parameters.BarCodeDirection;
            this.barReader.BarcodesToRead = parameters.NumberOfBarcodeRequested;
            // Converts seconds for the reader: 30 becomes 30000.
            this.barReader.RecognitionTimeout = parameters.RecognitionTimeout * 1000;

            // Threshold is passed as 128 in every branch; the parameter's Threshold value only
            // selects the mode.
            if (parameters.AdvancedModeEnabled) {
                // limited to 10
                if (parameters.IsUsingAutomaticThresholdMode) {
                    barReader.ThresholdMode = DTKBarReader.ThresholdModeEnum.Automatic;
                    barReader.Threshold = 128;
                } else if (parameters.IsUsingAdaptiveThresholdMode) {
                    barReader.ThresholdMode = DTKBarReader.ThresholdModeEnum.Adaptive;
                    barReader.Threshold = 128;
                } else {
                    barReader.ThresholdMode = DTKBarReader.ThresholdModeEnum.Fixed;
                    barReader.Threshold = 128;
                }

                // Each clean-up flag maps to a fixed non-zero level when on and to 0 when off.
                this.barReader.ImageDespeckle = (parameters.ImageDespekle == true ? 1 : 0);
                this.barReader.ImageErode = (parameters.ImageErode == true ? 2 : 0);
                this.barReader.ImageDilate = (parameters.ImageDilate == true ? 3 : 0);
                this.barReader.ImageSharp = (parameters.ImageSharpen == true ? 4 : 0);
                this.barReader.QuietZoneSize = parameters.QuietZoneSize;

                if (parameters.Granularity > 0 && parameters.Granularity <= 10) {
                    barReader.ScanInterval = parameters.Granularity;
                }

            } else {
                // Basic mode resets every advanced value, so turning advanced mode off does not
                // carry clean-up settings over from an earlier page.
                barReader.ThresholdMode = DTKBarReader.ThresholdModeEnum.Automatic;
                barReader.Threshold = 128;

                this.barReader.ImageDespeckle = 0;
                this.barReader.ImageErode = 0;
                this.barReader.ImageDilate = 0;
                this.barReader.ImageSharp = 0;
                this.barReader.QuietZoneSize = DTKBarReader.QuietZoneSizeEnum.Normal;
                this.barReader.ScanInterval = 1;
            }

            // set the recognition rectangle
            if (parameters.RecognitionRectangle != Rectangle.Empty) {
                // An Empty rectangle resets ScanRectangle to the whole page.
                this.barReader.ScanRectangle = parameters.RecognitionRectangle;
            } else {
                this.barReader.ScanRectangle = Rectangle.Empty;
            }
        }

        private void ProcessResults(DTKBarReader.Barcode[] barcodeResults
            , ScanToPDF.ScanToPDFPage page
            , List<IBarcodeToken> returnedBarcodes) {
            // Null entries in the array are skipped, and tokens are added in the reader's order.
            int barcodesFoundCount = barcodeResults.Length;
            if (this.traceSwitch != null)
                Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                    , String.Format("[BarcodeRecognition] found {0} barcode(s) ", barcodesFoundCount));
            if (barcodesFoundCount > 0) {
                for (int i = 0; i < barcodesFoundCount; i++) {
                    DTKBarReader.Barcode BarcodeResult = barcodeResults[i];
                    if (BarcodeResult != null) {
                        // log trace of found barcode
                        IBarcodeToken barcodeToken = GetBarcodeToken(page, BarcodeResult);
                        if (barcodeToken != null) {
                            returnedBarcodes.Add(barcodeToken);
                            if (this.traceSwitch != null)
                                Trace.WriteLineIf(this.traceSwitch.TraceVerbose
                                    , String.Format("[BarcodeRecognition] BC={0}  at {1} ", barcodeToken.Text, barcodeToken.Coordinates));
                        }
                    }
                }
            }
        }

        private ScanToPDF.Plugin.BarcodeRecognition.BarcodeToken GetBarcodeToken
            (ScanToPDFPage page, DTKBarReader.Barcode dtkBarcode) {

            // Builds the bounding box in pixels from the reader's edges. Left 100, Top 50, Right
            // 400, Bottom 120 gives (100, 50, 300, 70), which the page then converts to inches.
            Rectangle enclosingRectangle = new Rectangle(
                dtkBarcode.Left
                , dtkBarcode.Top
                , dtkBarcode.Right - dtkBarcode.Left
                , dtkBarcode.Bottom - dtkBarcode.Top
            );
            RectangleF enclosedRectangleInInches = page.InchesFromPixelCoordinates(enclosingRectangle);


            Rectangle quadrilateral = new Rectangle(dtkBarcode.Left, dtkBarcode.Top, dtkBarcode.Right - dtkBarcode.Left, dtkBarcode.Bottom - dtkBarcode.Top);
            page.InchesFromPixelCoordinates(quadrilateral);

            // The corners come from the reader's border start and end points: start 1 as top left,
            // start 2 as bottom left, end 1 as top right and end 2 as bottom right, each converted
            // to inches.
            PointF topLeftPoint = page.InchesFromPixelCoordinates(new PointF(dtkBarcode.BorderStartX1, dtkBarcode.BorderStartY1));
            PointF bottomLeftPoint = page.InchesFromPixelCoordinates(new PointF(dtkBarcode.BorderStartX2, dtkBarcode.BorderStartY2));
            PointF topRightPoint = page.InchesFromPixelCoordinates(new PointF(dtkBarcode.BorderEndX1, dtkBarcode.BorderEndY1));
            PointF bottomRightPoint = page.InchesFromPixelCoordinates(new PointF(dtkBarcode.BorderEndX2, dtkBarcode.BorderEndY2));

            // Type and orientation are cast numerically back to the plug-in enums, orientation by
            // way of byte. Angle is passed through unchanged.
            ScanToPDF.Plugin.BarcodeRecognition.BarcodeToken barcodeToken = new ScanToPDF.Plugin.BarcodeRecognition.BarcodeToken(
            dtkBarcode.BarcodeString,
            (BarcodeType)dtkBarcode.Type,
            (BarcodeDirection)(byte)dtkBarcode.Orientation,
            enclosedRectangleInInches,
            topLeftPoint, bottomLeftPoint, topRightPoint, bottomRightPoint, dtkBarcode.Angle);
            return barcodeToken;
        }

        #endregion BarcodeRecognition
        #endregion private engine methods
        #endregion public IEngine

        #region public IDisposable
        public void Dispose() {
            // DTK object is not disposable.
        }
        #endregion public IDisposable
    }
}
