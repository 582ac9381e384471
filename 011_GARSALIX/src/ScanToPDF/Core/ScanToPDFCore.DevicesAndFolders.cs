/*
 * Connects the core to TWAIN and WIA scanners and works out the folders and settings files it
 * uses. WIA device arrival, removal and scan-button events are forwarded to the plug-in
 * capture-device event. The TWAIN and WIA scan routines wrap each captured image in a
 * ScanToPDFPage and hand it to preprocessing, either inline or as a Task on
 * pageCaptureTaskScheduler kept in pageCaptureTasks. Capture source selection, page deletion and
 * batch clearing go through plug-in events, and a handler can cancel them by setting Cancel.
 * Folder and file paths come from the entry assembly's folder or Windows special folders, and most
 * of them are computed once and cached in fields.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Vallator;
using Vallator.Capture;
using Vallator.Core;
using Vallator.Core.Localisation;
using Vallator.Twain;
using Vallator.Twain.EZTwain;
using Vallator.Wia;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using ScanToPDF.Plugin;


namespace ScanToPDF.Core
{
    /// <summary>
    ///  Encapsulates the business aspects of ScanToPDF
    /// </summary>
    public partial class ScanToPDFCore : IScanToPDF, System.IDisposable
    {
        #region Constructor and its helpers.

        /// <summary>
        /// Initialises WIAManager and subscribes three handlers that turn WIA device notifications
        /// into CaptureDeviceEventArgs for plugInCaptureDevice. Returns true only if every step
        /// completed, and false if any step threw.
        /// </summary>
        private bool CreateWIAControl()
        {
            bool isWiaInitialization = false;
            if (TraceSwitch.TraceVerbose) WriteLine("WiaDotNetCtrl()");
            try
            {
                // Initialisation comes first so that WIAManager.GetDevice can resolve device ids
                // by the time any handler runs.
                WIAManager.Initialise(this);
                WIAManager.DeviceConnected += (sender, evArgs) =>
                {
                    // The WIA system does not fire this event for devices which are already installed at the time that WIA starts up.
                    if (this.plugInCaptureDevice != null)
                    {
                        var ceEvArgs = new CaptureDeviceEventArgs(this, CaptureDeviceEventAction.DeviceAdded, WIAManager.GetDevice(evArgs.DeviceId));
                        this.plugInCaptureDevice(this as object, ceEvArgs);
                    }
                };
                // On removal the manager may no longer know the device. In that case a bare
                // CaptureDevice is built from the id alone, so plug-ins still receive a non-null
                // device for DeviceRemoved.
                WIAManager.DeviceDisconnected += (sender, evArgs) =>
                {
                    if (this.plugInCaptureDevice != null)
                    {
                        var dev = WIAManager.GetDevice(evArgs.DeviceId);
                        if (dev == null) dev = new CaptureDevice(this, ImageCaptureEngine.WIA, evArgs.DeviceId);
                        var ceEvArgs = new CaptureDeviceEventArgs(this, CaptureDeviceEventAction.DeviceRemoved, dev);
                        this.plugInCaptureDevice(this as object, ceEvArgs);
                    }
                };
                // Forwards a press of the scanner's own scan button as DeviceScanButton. Each of
                // the three handlers does nothing while no plug-in is subscribed to
                // plugInCaptureDevice.
                WIAManager.DeviceScanButton += (sender, evArgs) =>
                {
                    if (this.plugInCaptureDevice != null)
                    {
                        var ceEvArgs = new CaptureDeviceEventArgs(this, CaptureDeviceEventAction.DeviceScanButton, WIAManager.GetDevice(evArgs.DeviceId));
                        this.plugInCaptureDevice(this as object, ceEvArgs);
                    }
                };
                isWiaInitialization = true;
            }
            catch (Exception ex)
            {
                // The exception is only traced, so the caller sees just the false result. Handlers
                // that were subscribed before the throw stay subscribed.
                if (TraceSwitch.TraceError) WriteLine("An exception has been thrown by OIC Wia Control: " + ex.Message);
            }
            return isWiaInitialization;
        }

        /// <summary>
        /// Runs one TWAIN capture session. It first picks a device (unless TWAINBlindness is on)
        /// and applies command-line and edition settings. It then loops over Acquire, handing each
        /// DIB to page processing, until the TWAIN state drops below the stop threshold, the user
        /// interrupts, or the source stays idle. At the end it releases the source and can flag
        /// CaptureSourceInterruption on _CaptureStartEvArgs.
        /// </summary>
        private void EZTwainScan(object sender, ImageCaptureEventArgs evArgs)
        {
            if (TraceSwitch.TraceVerbose) WriteLine("EZTwainScan");

            Vallator.Twain.TwainDevice captureDevice = null;

            // This is the UI's default. When capture parameters are supplied they override it
            // further down.
            var showDeviceUI = this.ScanToPDFUI.DeviceUI;

            #region initial settings
            // In TWAINBlindness mode no TWAINManager device is chosen, and the EZTwain default
            // source is opened directly later on.
            if (!TWAINBlindness)
            {
                // Work out from the arguments, settings, or user-selection which capture device to use
                if (evArgs.DoSetParameters && evArgs.DeviceParameters != null)
                {
                    // An explicit DeviceId in the parameters wins. GetDevice may return null for
                    // an unknown id, which leads to the prompt further down.
                    if (!string.IsNullOrEmpty(evArgs.DeviceParameters.CaptureDeviceDescriptor.DeviceId))
                    {
                        if (TraceSwitch.TraceVerbose) WriteLine($"DeviceId={evArgs.DeviceParameters.CaptureDeviceDescriptor.DeviceId})");
                        captureDevice = Vallator.Capture.TWAINManager.GetDevice(evArgs.DeviceParameters.CaptureDeviceDescriptor.DeviceId);
                    }
                    else
                    {
                        // Fallback order when no id is given: the core's SelectedDevice, then the
                        // saved preference (first negotiation only), then the manager's selected
                        // device, then its default device.
                        captureDevice = this.SelectedDevice as TwainDevice;
                        // The saved CaptureDeviceDescriptor is read only until
                        // alreadyNegotiatedWithScanner is set, so later scans in the same session
                        // keep whatever device is current instead.
                        if (!alreadyNegotiatedWithScanner && captureDevice == null && this.CoreSettings.CapturePreferences.CaptureDeviceDescriptor != null)
                        {
                            captureDevice = Vallator.Capture.TWAINManager.GetDevice(this.CoreSettings.CapturePreferences.CaptureDeviceDescriptor.DeviceId);
                            if (captureDevice != null) Vallator.Capture.TWAINManager.SelectedDevice = captureDevice;
                        }
                        if (captureDevice == null)
                        {
                            if (Vallator.Capture.TWAINManager.SelectedDevice == null)
                                captureDevice = Vallator.Capture.TWAINManager.DefaultDevice;
                            else
                                captureDevice = Vallator.Capture.TWAINManager.SelectedDevice;
                            Vallator.Capture.TWAINManager.SelectedDevice = captureDevice;
                        }
                    }

                    if (captureDevice != null)
                    {
                        bool selectedCCaptureDevice = false;
                        // Select is called only when the device is not already the manager's
                        // selected one. SetTwainParameters is applied only if the device is (or
                        // becomes) selected.
                        if (Vallator.Capture.TWAINManager.SelectedDevice == null || Vallator.Capture.TWAINManager.SelectedDevice != captureDevice)
                        {
                            selectedCCaptureDevice = captureDevice.Select();
                        }
                        else
                        {
                            selectedCCaptureDevice = true;
                        }

                        if (selectedCCaptureDevice) captureDevice.SetTwainParameters(evArgs.DeviceParameters);
                    }

                    // The parameters' ShowDeviceUI is used even when no device could be resolved.
                    showDeviceUI = evArgs.DeviceParameters.ShowDeviceUI;
                }
                else
                {
                    // Without parameters, the saved preference is used on the first negotiation if
                    // it has a non-empty DeviceId. Otherwise the manager's selected or default
                    // device is made current.
                    if (!alreadyNegotiatedWithScanner && captureDevice == null && this.CoreSettings.CapturePreferences.CaptureDeviceDescriptor != null && !string.IsNullOrEmpty(this.CoreSettings.CapturePreferences.CaptureDeviceDescriptor.DeviceId))
                    {
                        captureDevice = Vallator.Capture.TWAINManager.GetDevice(this.CoreSettings.CapturePreferences.CaptureDeviceDescriptor.DeviceId);
                        if (captureDevice != null) Vallator.Capture.TWAINManager.SelectedDevice = captureDevice;
                    }
                    else
                    {
                        if (captureDevice == null)
                        {
                            if (Vallator.Capture.TWAINManager.SelectedDevice == null)
                                captureDevice = Vallator.Capture.TWAINManager.DefaultDevice;
                            else
                                captureDevice = Vallator.Capture.TWAINManager.SelectedDevice;
                        }
                        Vallator.Capture.TWAINManager.SelectedDevice = captureDevice;
                    }
                }

                // Set after the first pass whatever the outcome, so the saved preference is not
                // consulted again.
                this.alreadyNegotiatedWithScanner = true;

                if (captureDevice == null)
                {
                    // If no device is selected, pop up a Device Selector HACK - the layering of user interface components into the capture devices SDKs should be revised.
                    captureDevice = Vallator.Capture.TWAINManager.SelectedDevice;
                    // As a last resort the user is asked through the UI. The manager's
                    // SelectedDevice is re-read only if that dialog reports success.
                    if (captureDevice == null && SelectCaptureSource(ScanToPDFCommand.SelectTwainSource))
                    {
                        captureDevice = Vallator.Capture.TWAINManager.SelectedDevice;
                        this.SelectedDevice = captureDevice;
                    }
                }
            }
            #endregion

            // Source configuration runs only with a device or in blindness mode. The capture loop
            // below runs in every case.
            if (captureDevice != null || TWAINBlindness)
            {
                int maxBatchCount = GetMaxBatchCount;
                object commandLineValue;

                #region Twain aftermath
                if (TWAINBlindness)
                {
                    // The name is used only for tracing, and "??" stands in when EZTwain reports
                    // none. A failed OpenDefaultSource is only traced.
                    var defaultSourceName = Vallator.Twain.EZTwain.NativeMethods.DefaultSourceName();
                    if (defaultSourceName == null) defaultSourceName = "??";
                    if (TraceSwitch.TraceVerbose) WriteLine("TWAINBlindness -> " + defaultSourceName);
                    if (!Vallator.Twain.EZTwain.NativeMethods.OpenDefaultSource())
                        if (TraceSwitch.TraceVerbose) WriteLine("TWAINBlindness ->  OpenDefaultSource FAILED");
                }
                else
                    if (TraceSwitch.TraceVerbose) WriteLine($"Capture Twain(maxBatchCount={maxBatchCount} {captureDevice.DisplayName})");

                // The scanpapersize argument may be the enum's text, mapped through EnumHelper, or
                // an int cast directly to TwSS. Any conversion or driver failure is traced and the
                // scan continues.
                commandLineValue = this.CommandLineArguments["scanpapersize"];
                if (commandLineValue != null)
                {
                    try
                    {
                        TwSS val = TwSS.None;
                        if (commandLineValue is string) val = (TwSS)EnumHelper.GetInternalValueFromText(typeof(TwSS), commandLineValue as string);
                        else if (commandLineValue is int) val = (TwSS)System.Convert.ToInt32(commandLineValue);
                        // TwSS.None (no argument recognised) leaves the driver's paper size
                        // untouched.
                        if (val != TwSS.None)
                            NativeMethods.SetPaperSize((int)val);
                    }
                    catch
                    {
                        if (TraceSwitch.TraceError) WriteLine($"Paper size cannot be derived using the /scansize switch value specifiec ({commandLineValue}");
                    }
                }

                commandLineValue = this.CommandLineArguments["scanduplex"];
                // scanduplex is applied only when it is a string that bool.TryParse accepts, such
                // as "true" or "False". Other values are silently ignored.
                if (commandLineValue != null && commandLineValue is string s)
                {
                    if (bool.TryParse(s, out bool enableDuplexScan))
                        try
                        {
                            if (TraceSwitch.TraceVerbose) WriteLine($"EnableDuplex (switch)={enableDuplexScan}");
                            NativeMethods.EnableDuplex(enableDuplexScan);
                        }
                        catch
                        {
                            if (TraceSwitch.TraceError) WriteLine("Failed to set duplex using switch");
                        }
                }

                if (this.DisconnectTwainUI) Vallator.Twain.EZTwain.NativeMethods.DisableParent(false);
                // Asks for up to maxBatchCount transfers. With auto-scan on, the source keeps
                // feeding pages until that limit is reached.
                Vallator.Twain.EZTwain.NativeMethods.SetXferCount(maxBatchCount);
                Vallator.Twain.EZTwain.NativeMethods.SetAutoScan(true);                 // If set, TWAIN will be left to acquire images until the upper limit requested has been obtained- otherwise the user will be given the opportunity to cease scanning after the first image has been acquired.
                // Multi-transfer is enabled for every edition except Basic, and it is switched off
                // again after the loop.
                Vallator.Twain.EZTwain.NativeMethods.SetMultiTransfer(ScanToPDFLicence.Edition != ScanToPDFEdition.Basic);
                // HideUI is the inverse of showDeviceUI, so the driver's own dialog appears only
                // when showDeviceUI is true.
                NativeMethods.SetHideUI(!showDeviceUI);
                CurrentApplicationState = ApplicationState.Scan;
                #endregion
            }

            #region Capture iterations
            // The main form handle is the parent window for every Acquire call in the loop.
            nint acquiringWindowHandle = MainFormHandle;
            int twainState_Stop_MT;
            // The loop repeats while the TWAIN state is at or above this threshold. These are the
            // standard TWAIN states, where 5 means the source is enabled and 6 means a transfer is
            // ready. A threshold of 6 ends the loop once no transfer is pending. A threshold of 5
            // keeps looping while the source, and its UI, remain open.
            switch (this.CoreSettings.CapturePreferences.DeviceUIClosureMode)
            {
                case DeviceUIClosureMode.AutomaticallyCloseAfterCapture:
                    twainState_Stop_MT = 6;
                    break;
                case DeviceUIClosureMode.DoNotAutomaticallyClose:
                    twainState_Stop_MT = 5;
                    break;
                default:
                    twainState_Stop_MT = 6;
                    break;
            }
            int twainTransferState = 0;
            // Cleared at the start so that a flag left over from an earlier scan does not carry
            // into this one.
            _CaptureStartEvArgs.CaptureSourceInterruption = false;
            bool caughtTWAINStateOutWithPendingTransfers = false;     // Some capture sources fail after N images, leaving TWAIN with xfers pending. In this case we don't want to generate more images - we want to close twain source down.
            int iterationCount = 0;
            int lastCaptureErrorsCode = 0;
            // Counts consecutive Acquire calls that returned no image. It resets to 0 on every
            // successful image.
            int transferCountSinceLastDIBSpigotIdle = 0;
            do
            {
                nint dibFromTwain = IntPtr.Zero;
                lastCaptureErrorsCode = 0;
                if (TraceSwitch.TraceVerbose) DebugTwainLog("Loop top");

                // Checked before each Acquire, so an interruption requested between iterations
                // aborts pending transfers and cancels queued page tasks before another page is
                // pulled.
                if (evArgs.CaptureInterruption)
                {
                    NativeMethods.AbortAllPendingXfers();
                    this.pageCaptureCancellationTokenSource.Cancel();
                    break;
                }

                // Acquire      
                try
                {
                    // Returns a DIB handle, or zero when no image was transferred. Ownership of a
                    // non-zero handle passes to the ScanToPDFPage built from it.
                    dibFromTwain = NativeMethods.Acquire(acquiringWindowHandle);
                    if (TraceSwitch.TraceVerbose) DebugTwainLog($"Acquire(hDib={dibFromTwain} handle={acquiringWindowHandle})");
                }
                catch (Exception ex)
                {
                    if (TraceSwitch.TraceVerbose) DebugTwainLog($"Acquire failed: {ex.Message}");
                    // 99 marks a thrown Acquire. Any non-zero code makes the state check at the
                    // bottom of the loop count the iteration as an error.
                    lastCaptureErrorsCode = 99;
                }

                if (dibFromTwain != IntPtr.Zero)
                {
                    transferCountSinceLastDIBSpigotIdle = 0;

                    var newPage = new ScanToPDFPage(dibFromTwain);

                    // Captured by the lambda so that the cancellation continuation can tell
                    // whether doit ever ran and therefore whether the page still needs freeing.
                    bool pageTaskStarted = false;
                    Action<object> doit = (object stateObject) =>
                        {
                            ScanToPDFPage page = (ScanToPDFPage)stateObject;
                            pageTaskStarted = true;

                            // If cancellation was requested before processing began, the page's
                            // DIB and the page itself are released here. Throwing with the token
                            // moves a Task run into the Canceled state.
                            if (this.CancellationToken.IsCancellationRequested)
                            {
                                page.FreeDib();
                                page.Dispose();
                                throw new OperationCanceledException(this.CancellationToken);
                            }

                            var eArgs = new ImageEventArgs(this, page);

                            // The processing order is: record the current page, optionally compute
                            // the page's standard deviation for blank-page detection, run
                            // plugInScannedDib on the raw DIB, then convert to a Bitmap and run
                            // the capture-time subset of preprocessing. A cancelled event, a
                            // missing DIB or a failed conversion throws instead.
                            this.CurrentlyProcessedPage = eArgs.Page;

                            if (this.ComputeBlankPages && this.ShouldComputeStandardDeviationUsingDosadi) eArgs.Page.ComputeStandardDeviationFromDIB();

                            // Twain image DIBs are preprocessed here
                            TriggerPlugInEvent<ImageEventArgs>("plugInScannedDib", plugInScannedDib, null, eArgs, EventTriggerId.DibCapture, null);

                            // Convert the DIB to a Bitmap
                            if (eArgs.Cancel == false && eArgs.Page.HasDib && eArgs.Page.GetBitmapFromDib(this.ReverseMonochromePalette) == true)
                            {
                                // Execute a sub-set of the plugInPreprocessBitmap plug-in processing on already captured images at the time that the capture occurs.
                                this.DelegatedPreprocessBitmap(this, new ImagesEventArgs(eArgs));
                            }
                            else throw new Exception("no bitmap from DIB");
                        };

                    // With UseTasks, pages are processed on pageCaptureTaskScheduler while the
                    // loop continues acquiring. Otherwise each page is fully processed before the
                    // next Acquire.
                    if (UseTasks)
                    {
                        Task print_twain_dib = new Task(doit, newPage, this.CancellationToken);
                        // Runs only if the task is cancelled. If the token fired before doit
                        // started, the page was never touched and is freed here. If doit itself
                        // threw the cancellation, pageTaskStarted is true and the page has already
                        // been released.
                        print_twain_dib.ContinueWith(t =>
                        {
                            if (!pageTaskStarted)
                            {
                                newPage.FreeDib();
                                newPage.Dispose();
                            }
                        }, TaskContinuationOptions.OnlyOnCanceled);
                        print_twain_dib.Start(pageCaptureTaskScheduler);
                        pageCaptureTasks.Add(print_twain_dib);
                    }
                    else
                        doit(newPage);
                }
                else
                {
                    // With no image, the device's LastError is taken as the iteration's error code
                    // when a device is known. In blindness mode the code stays 0.
                    if (captureDevice != null)
                    {
                        lastCaptureErrorsCode = captureDevice.LastError;
                        if (lastCaptureErrorsCode != 0 && TraceSwitch.TraceVerbose) DebugTwainLog($"captureDevice.LastError={lastCaptureErrorsCode}");
                    }

                    transferCountSinceLastDIBSpigotIdle++;
                    // The source is shut down after more than 10 consecutive empty acquisitions.
                    // For example, 11 empty results in a row raise the counter from 0 to 11, and
                    // the 11th aborts pending transfers, closes the source and leaves the loop.
                    if (transferCountSinceLastDIBSpigotIdle > 10)
                    {
                        // Stop capturing
                        try
                        {
                            NativeMethods.AbortAllPendingXfers();
                            NativeMethods.CloseSource();
                        }
                        catch (Exception ex)
                        {
                            if (TraceSwitch.TraceVerbose) DebugTwainLog($"AbortAllPendingXfers/CloseSource failed: {ex.Message}");
                            // 88 marks a failed shutdown. The loop is left by the break below
                            // either way.
                            lastCaptureErrorsCode = 88;
                        }

                        break;
                    }
                }

                // The state is read after each transfer attempt, and the while condition compares
                // it to the threshold.
                twainTransferState = NativeMethods.State();
                if (TraceSwitch.TraceVerbose) DebugTwainLog("Loop bottom");
                // Recomputed on every full iteration, so only the last completed iteration counts.
                // For example, a state of 4 or a non-zero error code sets it. Exits through either
                // interruption check or through the idle shutdown skip this line and keep the
                // previous iteration's value.
                caughtTWAINStateOutWithPendingTransfers = ((twainTransferState < 5) || (lastCaptureErrorsCode != 0));

                if (evArgs.CaptureInterruption)
                {
                    NativeMethods.AbortAllPendingXfers();
                    this.pageCaptureCancellationTokenSource.Cancel();
                    break;
                }

                // The DoEvents command is broadcast once per iteration while capture runs on this
                // thread.
                this.BroadcastUICommand(UICommand.DoEvents);

            } while (twainTransferState >= twainState_Stop_MT);

            // Multi-transfer is switched off before the source is released, in every exit path.
            NativeMethods.SetMultiTransfer(false);
            // A selected device releases itself. Blindness mode closes the EZTwain source opened
            // earlier. Otherwise there is nothing to close and the case is only traced.
            if (captureDevice != null)
            {
                captureDevice.Release();

            }
            else if (TWAINBlindness)
            {
                NativeMethods.CloseSource();
            }
            else
            {
                if (TraceSwitch.TraceVerbose) DebugTwainLog("captureDevice == null!");
            }


            // A state or error failure is reported through CaptureSourceInterruption unless
            // IgnoreTwainCaptureSourceErrors is set.
            if (caughtTWAINStateOutWithPendingTransfers == true && this.IgnoreTwainCaptureSourceErrors == false)
            {
                if (TraceSwitch.TraceVerbose) DebugTwainLog("CaptureSourceInterruption = true ");
                _CaptureStartEvArgs.CaptureSourceInterruption = true;
            }
            #endregion
        }

        /// <summary>
        /// Appends the current EZTwain state number to each trace message, so every log line shows
        /// where in the TWAIN state machine it was written.
        /// </summary>
        private void DebugTwainLog(string msg)
        {
            var twainTransferState = NativeMethods.State();
            WriteLine($"(EZTwain) {msg} (TwainSate={twainTransferState})");
        }

        /// <summary>
        /// Runs one WIA capture session. WIAManager.ScanIteration yields Bitmaps, limited by
        /// GetMaxBatchCount, and each non-null one becomes a page sent to the capture-time subset
        /// of preprocessing. The selected WIA device is released at the end.
        /// </summary>
        private void WIAScan(object sender, ImageCaptureEventArgs evArgs)
        {
            bool showDeviceUI = this.ScanToPDFUI.DeviceUI;
            bool doScan = true;

            this.CurrentApplicationState = ApplicationState.Scan;
            // The loop is driven entirely by the iterator. Null bitmaps are skipped without
            // creating a page.
            foreach (Bitmap capturedBitmap in WIAManager.ScanIteration(this, showDeviceUI, doScan, this.GetMaxBatchCount, evArgs))
            {
                if (capturedBitmap != null)
                {
                    var newPageThread = new ScanToPDFPage(capturedBitmap);

                    Action<object> doit = (object stateObject) =>
                    {
                        ScanToPDFPage page = (ScanToPDFPage)stateObject;

                        // A page whose processing starts after cancellation is disposed and the
                        // task ends as Canceled.
                        if (this.CancellationToken.IsCancellationRequested)
                        {
                            page.Dispose();
                            throw new OperationCanceledException(this.CancellationToken);
                        }


                        var eArgs = new ImageEventArgs(this, page);


                        this.CurrentlyProcessedPage = eArgs.Page;
                        this.DelegatedPreprocessBitmap(this, new ImagesEventArgs(eArgs));
                    };

                    // Same inline-or-Task split as the TWAIN path, but with no continuation. Tasks
                    // go to pageCaptureTasks for the caller to track.
                    if (UseTasks)
                    {
                        Task print_twain_dib = new Task(doit, newPageThread, this.CancellationToken);
                        print_twain_dib.Start(pageCaptureTaskScheduler);
                        pageCaptureTasks.Add(print_twain_dib);

                    }
                    else
                        doit(newPageThread);

                    // The interruption flag is checked only after a non-null bitmap has been
                    // queued. Breaking out leaves the WIA iterator early, and queued tasks see the
                    // cancelled token.
                    if (evArgs.CaptureInterruption)
                    {
                        this.pageCaptureCancellationTokenSource.Cancel();
                        break;
                    }
                }
            }
            // Release runs whenever a WIA device is selected, also after an interruption.
            if (WIAManager.SelectedDevice != null) WIAManager.SelectedDevice.Release();
        }
        #endregion

        #region Capture source selection and recombination of Page images into existing batch

        /// <summary>
        /// Delegates the choice to the UI's SelectCaptureSource command, passing cmd as its single
        /// argument. The command's out result is ignored, and only its success decides the return
        /// value.
        /// </summary>
        private bool SelectCaptureSource(ScanToPDFCommand cmd = ScanToPDFCommand.None)
        {
            object result = null;
            if (this.ScanToPDFUI.ExecuteCommand(UICommand.SelectCaptureSource, out result, new object[] { cmd })) return true;
            else return false;
        }


        /// <summary>  
        /// Sets the active capture driver based upon the capture engine specified.
        /// </summary>
        /// <param name="captureDevice">Capture device object to select for further access.</param>
        /// <returns>Success of this operation</returns>
        public bool SetCaptureSource(CaptureDevice captureDevice)
        {
            // The import folder is refreshed from preferences before the null check, so it is
            // updated even when false is returned.
            this.currentImportSourceDefinition.Folder = this.CoreSettings.CapturePreferences.ImportSourceDefinition.Folder;

            if (captureDevice != null)
            {
                this.SelectedDevice = captureDevice;
                this.SetCaptureDevice(captureDevice);
                return true;
            }
            else return false;
        }

        /// <summary>  
        /// Select a TWAIN device.
        /// </summary>
        private bool SelectTwainSource()
        {
            // Shows the TWAIN source dialog parented to the main form. On success the core's
            // SelectedDevice follows the manager's choice.
            if (Vallator.Capture.TWAINManager.SelectDeviceWithUI(this.MainFormHandle))
            {
                this.SelectedDevice = Vallator.Capture.TWAINManager.SelectedDevice;
                return true;
            }
            else return false;                // User cancelled without selection
        }

        /// <summary> 
        /// Select a WIA device.
        /// </summary>
        /// <returns>Returns true if a WIA device was selected otherwise false.</returns>
        public bool SelectWiaSource()
        {
            // On success the core's SelectedDevice follows the WIA manager's choice.
            if (WIAManager.SelectDeviceWithUI())
            {
                this.SelectedDevice = Vallator.Wia.WIAManager.SelectedDevice;
                return true;
            }
            else
            {
                return false;                // User cancelled without selection
            }
        }
        #endregion

        #region DocumentProcessing

        /// <summary> 
        /// Returns the index in the CapturedPages collection of the specified page, or -1 if it  not present.
        /// </summary>
        public int GetIndexFromScanToPDFPage(ScanToPDFPage page)
        {
            // Walks CapturedPageCollection comparing each item with ==, so the index is the first
            // match. Null input or no match gives -1.
            int index = -1;
            if (page != null)
            {
                foreach (ScanToPDFPage item in this.CapturedPageCollection)
                {
                    index++;
                    if (item == page) return index;
                }
            }
            return -1;
        }

        /// <summary> 
        /// Deletes the page at the specified position (counts from 0).
        /// </summary>
        public bool DeletePage(int position)
        {
            // Valid positions run from 0 to Count - 1. Outside that range nothing is deleted, but
            // the UI is still refreshed and true is returned.
            if ((position > -1) && (position < this.CapturedPageCollection.Count))
            {
                ScanToPDFPage page = this.CapturedPageCollection[position];
                var pageEventArgs = new ImageEventArgs(this, page);
                // Plug-ins see the page before removal. A handler setting Cancel aborts the delete
                // with false, before any change to the collection or the UI.
                TriggerPlugInEvent<ImageEventArgs>("plugInDeleteImage", this.plugInDeleteImage, null, pageEventArgs, EventTriggerId.DeletePage);
                if (pageEventArgs.Cancel) return false;
                this.CapturedPageCollection.Remove(page);
                // The page is removed from the collection and its thumbnails before being
                // disposed, so no view is left holding a disposed page.
                if (this.ScanToPDFUI.MainView != null)
                    this.ScanToPDFUI.MainView.RemoveThumbnailsCorrespondingToPage(page);
                page.Dispose();



                // After the deletion, subscribed plug-ins receive the whole remaining collection
                // through plugInDocumentVisualisation.
                if (this.plugInDocumentVisualisation != null)
                {
                    TriggerPlugInEvent<DocumentBatchEventArgs>("plugInDocumentVisualisation", this.plugInDocumentVisualisation, null, new DocumentBatchEventArgs(this, this.CapturedPageCollection), EventTriggerId.DeletePage);
                }
            }
            BroadcastUICommand(UICommand.Refresh);
            return true;
        }
        #endregion
        #region Miscellaneous supporting methods and properties

        /// <summary>  
        /// Event handler  for the ClearBatchCommand command (that is actually a toolbar button in iTI).
        /// </summary>
        public bool AbandonBatchCommand()
        {
            // Returns false when the batch is empty or was cleared, and true only when the user
            // answered no to the confirmation.
            bool result = false;
            if (CapturedPageCollection.Count > 0)
            {
                // A return value greater than 0 from MessageBoxQuestion counts as the user
                // confirming the clear.
                if (this.ScanToPDFUI.MessageBoxQuestion(MessageBoxType.Question
                    , this.Localiser.ResourceString("Dialog.ClearBatch.Message")
                    , this.Localiser.ResourceString("Dialog.ClearBatch.Caption")
                    , MessageBoxButtonType.YesNo, true)
                    > 0)
                    ClearTheBatch();        // We don't ask for confirmation, since trigger has already been through a verification process
                else
                    result = true;          // The user was prompted and clicked to abort.
            }

            // The application state is reset in every outcome, including an empty batch and a
            // declined prompt.
            ResetStateToIdleOrWaitingForSave();
            return result;
        }

        /// <summary>
        /// Lets plug-ins veto the clear, then empties the thumbnail view. It clears either every
        /// page or only the pages the view returns.
        /// </summary>
        private void ClearTheBatch()
        {
            // Allow the pages to be cleared to be manipulated by others, on the basis that we clear selection on the ThumbnailView except at the end of this method
            var eArgs = new DocumentJobEventArgs(this);
            TriggerPlugInEvent<DocumentJobEventArgs>("plugInClearBatch", this.plugInClearBatch, null, eArgs, EventTriggerId.ClearBatch);
            if (eArgs.Cancel) return;

            // Remove thumbnails from the ThumbnailView
            List<ScanToPDFPage> list = null;

            // Without a main view, list stays null and the whole batch is cleared.
            if (this.ScanToPDFUI.MainView != null)
                list = this.ScanToPDFUI.MainView.EmptyThumbnailList(eArgs);   // may return list of pages not to be cleared

            // A null or empty list clears every page and resets the batch counter. A non-empty
            // list removes and disposes only the listed pages and leaves the counter as it is.
            if (list == null || list.Count == 0)
            {
                this.CapturedPageCollection.ClearAllPages(true);
                ResetCaptureBatchCounter();
            }
            else
            {
                foreach (var page in list)
                {
                    this.CapturedPageCollection.Remove(page);
                    page.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets CaptureInterruption on _CaptureStartEvArgs. The scan loops test the flag on the
        /// event arguments they were given.
        /// </summary>
        public void SetInteruptionFlag()
        {
            this._CaptureStartEvArgs.CaptureInterruption = true;
        }

        /// <summary>
        /// One module name is returned as is, and several are joined with commas and no spaces. For
        /// example, ["A","B"] gives "A,B". A null or empty list gives an empty string.
        /// </summary>
        public string GetModuleNames(ScanToPDFModule module)
        {
            string s = string.Empty;
            var ls = module.ModuleNames;
            if (ls != null)
            {
                if (ls.Count == 1) s = ls[0];
                else s = string.Join(",", ls.ToArray<string>());
            }
            return s;
        }


        /// <summary>  
        /// Triggers GetNextPageToDisplay PlugInEvent.
        /// </summary>
        private void DealWithGetNextPageToDisplayEvent(ScanToPDFDocument document, EventTriggerId eventTriggerId)
        {
            // Plug-ins receive the document and the pages the user picked manually. The displayed
            // page changes only if a handler sets PageToSelect.
            var eArgs = new GetNextPageToDisplayEventArgs(this, document, this.UserManuallySelectedPages);
            TriggerPlugInEvent<GetNextPageToDisplayEventArgs>("plugInGetNextPageToDisplay", this.plugInGetNextPageToDisplay, null, eArgs, eventTriggerId);
            if (eArgs.PageToSelect != null) SelectPageToDisplay(eArgs.PageToSelect);

        }
        #endregion


        #region Folder and path informtion

        /// <summary>  
        /// Returns the path of the folder of the executing EXE.
        /// </summary>
        public static string StaticApplicationFolder
        {
            get
            {
                // Uses the entry assembly's Location. An empty location yields an empty string,
                // and every path below built on this folder then becomes relative.
                string assemblyLocation = Assembly.GetEntryAssembly().Location;
                if (!string.IsNullOrEmpty(assemblyLocation)) return System.IO.Path.GetDirectoryName(assemblyLocation);
                else return string.Empty;
            }
        }
        /// <summary>  
        /// Returns the path of the folder of the executing EXE.
        /// </summary>
        public string ApplicationFolder => StaticApplicationFolder;

        /// <summary>  
        /// Returns the path of the applications templates folder.
        /// </summary>
        public string TemplatesFolder
        {
            get
            {
                // The product name is used only in the non-Windows branch. On Windows NT the
                // result is the public Documents folder plus "Templates", with no product
                // subfolder.
                string folder = VallatorProductName;
                string systemDataFolder;
                if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                    systemDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
                else
                    systemDataFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Templates), folder);
                return System.IO.Path.Combine(systemDataFolder, "Templates");
            }
        }

        /// <summary>  
        /// Returns the names of the plugins folder.
        /// </summary>
        public static string PluginsFolderName => "Plugins";
        /// <summary>  
        /// Returns the paths of the plugins folder.
        /// </summary>
        public static string StaticPluginsFolder => System.IO.Path.Combine(StaticApplicationFolder, PluginsFolderName);

        /// <summary>
        /// Instance wrapper over StaticPluginsFolder, the application folder plus "Plugins".
        /// </summary>
        public string PluginsFolder => StaticPluginsFolder;
        /// <summary>  
        /// Returns the names of systematic plugins folder.
        /// </summary>
        private string SystematicPluginsFolder => System.IO.Path.Combine(ApplicationFolder, "SysPlugins");

        /// <summary>  
        /// Returns the names of activations folder.
        /// </summary>
        private string ActivationsFolder => System.IO.Path.Combine(this.ApplicationFolder, "Activations");

        /// <summary>  
        /// Returns the file info of external plugins.
        /// </summary>
        public List<FileInfo> GetInvisiblePluginsFileInfos()
        {
            List<FileInfo> list = new List<FileInfo>();

            // Collects files matching ExternalPluginFilter from the application folder and, if it
            // exists, from the Plugins subfolder. Files found in both places appear as separate
            // entries.
            DirectoryInfo parent = new DirectoryInfo(ApplicationFolder);

            // Find external plugins in the @"stpe-*.dll" format in the parent folder

            FileInfo[] fileList = parent.GetFiles(ExternalPluginFilter);
            if (fileList != null) list.AddRange(fileList);

            // Find external plugins in the @"stpe-*.dll" format in the plugins folder
            parent = new DirectoryInfo(PluginsFolder);
            // Only the Plugins subfolder is checked for existence. The application folder is
            // searched directly.
            if (parent.Exists)
            {
                fileList = parent.GetFiles(ExternalPluginFilter);
                if (fileList != null) list.AddRange(fileList);
            }

            return list;
        }

        /// <summary>  
        /// Returns the file info of internal plugins.
        /// </summary>
        public List<FileInfo> GetSystematicPluginsFileInfos()
        {
            List<FileInfo> list = new List<FileInfo>();
            // Returns an empty list when the SysPlugins folder is absent, otherwise the files
            // matching InternalPluginFilter.
            DirectoryInfo parent = new DirectoryInfo(SystematicPluginsFolder);
            if (parent.Exists)
            {
                FileInfo[] fileList = parent.GetFiles(InternalPluginFilter);
                if (fileList != null) list.AddRange(fileList);
            }
            return list;
        }

        /// <summary>  
        /// The default ScanToPDF LocalApplicationDataFolder folder for all ScanToPDF users.
        /// </summary>
        /// <returns>
        /// The default Scan to ScanToPDF LocalApplicationDataFolder folder for all ScanToPDF users.
        /// </returns>
        public string ScanToPDFCommonApplicationDataFolder => GetUserApplicationDataFolder(false, this.SystemName);

        /// <summary>  
        /// The default ScanToPDF Local(User)ApplicationDataFolder folder for the current user.
        /// </summary>
        public string ScanToPDFUserApplicationDataFolder => GetUserApplicationDataFolder(true, null);

        /// <summary>  
        /// The folders used to persist settings data.
        /// </summary>
        public string SettingsVaultFolder => GetUserApplicationDataFolder(false, null) + "_SettingsVault";

        /// <summary>
        /// The suffix is appended to the folder name itself rather than added as a subfolder,
        /// giving a sibling folder ending in "_AutoLoad". TmpSettingsFolder and SettingsVaultFolder
        /// follow the same pattern.
        /// </summary>
        public string AutoLoadSettingsFolder => GetUserApplicationDataFolder(false, null) + "_AutoLoad";

        public string TmpSettingsFolder => GetUserApplicationDataFolder(false, null) + "_Tmp";

        /// <summary>  
        /// Builds the application data folder for both user and all users.
        /// </summary>
        /// <param name="userFlag">
        /// if set to <c>true</c> [user flag].
        /// </param>
        /// <param name="systemName">
        /// Allows the settings and logging systems for successive applications instantiating ScanToPDFCore to be segregated.
        /// </param>
        /// <returns>
        /// The application data folder for both user and all users
        /// </returns>
        private string GetUserApplicationDataFolder(bool userFlag, string systemName)
        {
            // A systemName containing a directory separator is returned unchanged as the full
            // folder. Any other non-blank name becomes a " - name" suffix. For example, "Office"
            // gives <special folder>\<product>_5 - Office, while null or whitespace gives <special
            // folder>\<product>_5.
            string subFolderName = string.Empty;
            if (!string.IsNullOrWhiteSpace(systemName))
            {
                if (IsSystemNameAPath(systemName)) return systemName;
                else subFolderName = subFolderName + " - " + systemName;
            }
            // userFlag picks between the current user's local application data and the all-users
            // application data.
            return Path.Combine(Environment.GetFolderPath(userFlag ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData),
                VallatorProductName + "_5" + subFolderName);
        }

        /// <summary>  
        /// Determine whether the specified name presents as a path
        /// </summary>
        /// <param name="systemName">
        /// The specified name
        /// </param>
        /// <returns>
        /// True if the specified name presents as a path otherwise false
        /// </returns>
        private bool IsSystemNameAPath(string systemName)
        {
            // Treats a name as a path if it contains either the primary or the alternate directory
            // separator character anywhere.
            bool result = false;
            if ((systemName.IndexOf(System.IO.Path.DirectorySeparatorChar) >= 0) || (systemName.IndexOf(System.IO.Path.AltDirectorySeparatorChar) >= 0)) result = true;
            return result;
        }

        /// <summary>  
        /// The local licence file path.
        /// </summary>
        public string LocalLicenceFilePath
        {
            get
            {
                // Computed on first access and cached in _LocalLicenceFilePath. The licence file
                // sits beside the executable and is named after the product.
                if (this._LocalLicenceFilePath == null) this._LocalLicenceFilePath = System.IO.Path.Combine(this.ApplicationFolder, VallatorProductName + ".lic");

                return this._LocalLicenceFilePath;
            }
        }

        /// <summary>  
        /// The global licence file path.
        /// </summary>
        public string GlobalLicenceFilePath
        {
            get
            {
                if (_GlobalLicenceFilePath == null)
                {
                    // First access creates the all-users data folder if it is missing, so reading
                    // this property can write to disk.
                    var globalLicenceFolder = GetUserApplicationDataFolder(false, null);
                    if (!System.IO.Directory.Exists(globalLicenceFolder)) System.IO.Directory.CreateDirectory(globalLicenceFolder);
                    _GlobalLicenceFilePath = System.IO.Path.Combine(globalLicenceFolder, VallatorProductName + ".lic");
                }

                return _GlobalLicenceFilePath;
            }
        }

        /// <summary>  
        /// Path to the application wide settings xml file.
        /// </summary>
        public string AppSettingsFilePath
        {
            get
            {
                // Uses the common data folder, which includes the SystemName suffix, and is cached
                // after the first call.
                if (appSettingsFilePath == null) this.appSettingsFilePath = System.IO.Path.Combine(this.ScanToPDFCommonApplicationDataFolder, AppConfigXMLFile);
                return this.appSettingsFilePath;
            }
        }

        /// <summary>  
        /// Path to the application settings suite settings xml file.
        /// </summary>
        public string AllUsersPreferencesFilePath
        {
            get
            {
                if (allUsersPreferencesFilePath == null) this.allUsersPreferencesFilePath = System.IO.Path.Combine(this.ScanToPDFCommonApplicationDataFolder, OptionsConfigXMLFile);
                return this.allUsersPreferencesFilePath;
            }
        }

        /// <summary>
        /// The per-user preferences file. It shares its file name with AllUsersPreferencesFilePath
        /// but lives under the current user's local application data.
        /// </summary>
        public string UserPreferencesFilePath
        {
            get
            {
                if (this.userPreferencesFilePath == null) this.userPreferencesFilePath = System.IO.Path.Combine(this.ScanToPDFUserApplicationDataFolder, OptionsConfigXMLFile);
                return this.userPreferencesFilePath;
            }
        }


        /// <summary>  
        /// Path to the application settings suite settings xml file.
        /// </summary>
        public string ServiceUserPreferencesFilePath => System.IO.Path.Combine(this.ScanToPDFCommonApplicationDataFolder, ServiceOptionsConfigXMLFile);

        /// <summary>  
        /// Path to the application settings suite settings xml file.
        /// </summary>
        public string AppInfoTextFilePath
        {
            get
            {
                if (this.appInfoTextFilePath == null) this.appInfoTextFilePath = System.IO.Path.Combine(this.ScanToPDFCommonApplicationDataFolder, this.VallatorProductName + "Info.txt");
                return this.appInfoTextFilePath;
            }
        }
        #endregion

        #region Application version and installation

        /// <summary>  
        /// Path to application version (as set in build options).
        /// </summary>
        public static Version ProductVersion => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>  
        /// Whether this the first time the application has been run.
        /// </summary>
        /// <returns>
        /// True if this is the first time this application has been run otherwise false.
        /// </returns>
        public bool FirstTimeRun
        {
            get
            {
                // _FirstTimeRun caches the answer, where -1 means not yet determined, 1 means
                // first run and 0 means not.
                if (_FirstTimeRun != -1) return _FirstTimeRun > 0;

                try
                {
                    var info = new FileInfo(this.AppSettingsFilePath);
                    // A first run requires that the app settings file is missing or was created
                    // today, and that no usage counters exist yet.
                    if (!info.Exists || info.CreationTime.Date == DateTime.Now.Date)
                    {
                        // The following means that we only do the next setting of defaults if this is the first time starting ScanToPDF  (   AppSettings file created date is today) or at Vallator info is missing
                        if (NoUsageCountersPresent())
                        {
                            _FirstTimeRun = 1;
                            // The first detection seeds the three usage counters with 0, so the
                            // next evaluation finds counters present and reports false.
                            SaveApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageCaptureCount), 0);
                            SaveApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageSavedCount), 0);
                            SaveApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.DocumentSavedCount), 0);
                            return true;
                        }
                    }
                }
                catch { }

                // Any exception during the check, including one from saving the counters, ends up
                // here and is cached as not a first run.
                _FirstTimeRun = 0;
                return false;
            }
        }

        /// <summary>  
        /// Gets the install date of this application.
        /// </summary>
        public DateTime InstallDate
        {
            get
            {
                try
                {
                    // The creation time of the app settings file is preferred, then that of the
                    // user preferences file, and the current time if neither exists or an error
                    // occurs.
                    var info = new FileInfo(this.AppSettingsFilePath);
                    if (info.Exists) return info.CreationTime;
                    info = new FileInfo(this.UserPreferencesFilePath);
                    if (info.Exists) return info.CreationTime;
                    return DateTime.Now;
                }
                catch { return DateTime.Now; }
            }
        }

        public AppSettings AppSettings => this._AppSettings;

        #endregion





        #region Static methods


        /// <summary>  
        /// Get path to the file associated with an executing assembly.
        /// </summary>
        public static string GetPathFromAssembly(Assembly assembly)
        {
            string path=string.Empty;
            if (assembly == null) return path;
            // Converts the assembly's escaped code base URI to a local file path and unescapes it.
            // A null assembly gives an empty string.
            path = new Uri(assembly.EscapedCodeBase).LocalPath;
            return Uri.UnescapeDataString(path);
        }


        /// <summary>  
        /// Expand relative file or folder path.
        /// </summary>
        /// <param name="relativePath">
        /// The relative path.
        /// </param>
        /// <returns>
        /// The expanded path
        /// </returns>
        public static string ExpandPathRelativeToApplicationFolder(string relativePath)
        {
            string absolutePath = string.Empty;
            if (!string.IsNullOrEmpty(relativePath))
            {
                var applicationFolder = StaticApplicationFolder;
                // The process-wide current directory is switched to the application folder so that
                // GetFullPath resolves relative paths against it. The change is visible to all
                // threads until it is restored below.
                var oldCurrentDirectory = Directory.GetCurrentDirectory();
                // The folders are compared case-insensitively, and the directory is changed, and
                // later restored, only when they differ.
                if (string.Compare(oldCurrentDirectory, applicationFolder, true) != 0)
                    Directory.SetCurrentDirectory(applicationFolder);

                try
                {
                    // A path that fails to resolve is swallowed and leaves the empty result. An
                    // already absolute path comes back as GetFullPath normalises it.
                    absolutePath = Path.GetFullPath(relativePath);
                }
                catch { }

                if (string.Compare(oldCurrentDirectory, applicationFolder, true) != 0)
                    Directory.SetCurrentDirectory(oldCurrentDirectory);

            }
            return absolutePath;
        }
        #endregion

    }
}
