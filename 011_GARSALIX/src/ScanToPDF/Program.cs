/*
 * Starts the Windows Forms application and makes sure only one copy runs unless a switch allows
 * several. A named mutex detects an existing instance. If one exists, this process brings that
 * window forward, passes its arguments to it as a WM_COPYDATA message, and then ends without a UI.
 * Otherwise LaunchNewInstance creates the core and the main frame, placed inside a tabbed frame
 * when themes allow. It then runs the message loop, handles exit or restart, and waits for the
 * telemetry upload. ThreadExceptionHandler deals with unhandled UI-thread exceptions, either by
 * showing a dialog or, in unattended mode, by exiting.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ScanToPDF.UI;
using ScanToPDF.Plugin;
using ScanToPDF.Core;
using System.Reflection;

namespace ScanToPDF
{
    static internal partial class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] Args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Either switch, matched case-insensitively, skips the single-instance check, so
            // several copies may run side by side.
            bool bMultipleInstance = false;
            if (Args != null)
            {
                foreach (var s in Args)
                {
                    if (string.Compare(s, "/multipleinstance", true) == 0 ||
                      string.Compare(s, "/randomserial", true) == 0)
                    {
                        bMultipleInstance = true;
                        break;
                    }
                }
            }
            if (bMultipleInstance)
            {
                LaunchNewInstance(Args);
            }
            else
            {
                bool bPrevInstance = true;
                // The mutex name is the assembly name plus this suffix, and it is created with
                // initial ownership; IsSingleInstance is true only if this process got ownership.
                using (SingleProgramInstance spi = new SingleProgramInstance("lannoTro"))
                {
                    if (!spi.IsSingleInstance)
                    {
                        bPrevInstance = false;
                        // Restores the other window if it is minimised, brings it to the
                        // foreground and sends it the command line; this process then returns
                        // without showing any UI.
                        spi.RaiseOtherProcess(Args);
                    }

                    if (bPrevInstance)
                    {
                        // Passing spi lets LaunchNewInstance release the mutex before a restart,
                        // so the restarted process can own it instead of forwarding its arguments
                        // back here.
                        LaunchNewInstance(Args, spi);
                        bPrevInstance = false;
                    }
                    // Keeps the mutex object referenced until the run ends; if spi was disposed
                    // for a restart, this field is already null.
                    GC.KeepAlive(spi._processSync);
                }
                if (bPrevInstance)
                {
                    LaunchNewInstance(Args);
                }
            }
        }

        static void LaunchNewInstance(string[] Args, SingleProgramInstance spi = null)
        {
            // The tabbed frame is used only on Vista or later, when P/Invoke works and visual
            // styles are rendered; otherwise MainFrame itself is the top-level form.
            bool ThemeOk = EnvironmentHelper.IsVistaOrHigher() && EnvironmentHelper.PInvokeOK &&
              (System.Windows.Forms.Application.RenderWithVisualStyles == true);
            using (var scanToPDFCore = new ScanToPDFCore(ScanToPDFMode.Default, Args))
            {
                if (scanToPDFCore != null)
                {
                    MainFrame mf = null;
                    TabbedMainFrame tabbedMainFrame = null;
                    if (ThemeOk)
                    {
                        tabbedMainFrame = new TabbedMainFrame(scanToPDFCore);
                        tabbedMainFrame.AeroPeekEnabled = true;
                    }
                    try
                    {
                        mf = new MainFrame(scanToPDFCore, tabbedMainFrame);
                        scanToPDFCore.ResourceSuppliers.Add(mf);

                        if (tabbedMainFrame != null)
                        {
                            // Both frames start hidden and mf is hosted as the main tab; Aero Peek
                            // is switched back off on Windows 10.
                            mf.Visible = false;
                            tabbedMainFrame.Visible = false;
                            if (EnvironmentHelper.IsWin10())
                            {
                                tabbedMainFrame.AeroPeekEnabled = false;
                            }
                            tabbedMainFrame.AddMainTab(mf);
                        }
                    }
                    catch (Exception e)
                    {
                        // A construction failure is only reported; if mf is still null, the method
                        // falls through without running a message loop.
                        MessageBox.Show(e.Message);
                    }

                    if (mf != null)
                    {
                        var mainForm = (tabbedMainFrame == null) ? (Form)mf : (Form)tabbedMainFrame;
                        // The About box is shown before the message loop only when the
                        // executable's base name is one of these four.
                        var strAssembly = Path.GetFileNameWithoutExtension(ScanToPDFCore.GetPathFromAssembly(Assembly.GetExecutingAssembly()));
                        if (strAssembly == "ScanToPDF" || strAssembly == "ScanToEmail" ||
                          strAssembly == "ScanToPDF32" || strAssembly == "ScanToPDFx64")
                        {
                            mf.ExecuteCommand(UICommand.AboutBox);
                        }

                        // The UI runs only if the core accepts the attached frame; otherwise the
                        // core is disposed and the process ends.
                        if (scanToPDFCore.AttachUI(mf, true))
                        {
                            var tht = new ThreadExceptionHandler(scanToPDFCore);
                            // The handler is attached just for the life of the message loop and
                            // removed right after Run returns.
                            Application.ThreadException +=
                              new ThreadExceptionEventHandler(tht.Application_ThreadException);

                            // Run the application
                            Application.Run(mainForm);

                            Application.ThreadException -=
                              new ThreadExceptionEventHandler(tht.Application_ThreadException);

                            if (mf.IsRestarting)
                            {
                                // Disposing releases and closes the mutex before
                                // Application.Restart, so the new process becomes the single
                                // instance rather than a forwarder.
                                if (spi != null)  // release mutex for new instance
                                {
                                    spi.Dispose();
                                    spi = null;
                                }
                            }
                            else
                            {
                                if (tabbedMainFrame != null)
                                {
                                    scanToPDFCore.ExitApplication(TerminationMode.User);
                                }
                            }

                            // this ensures that the task has been committed
                            scanToPDFCore.TelemetryUploadTask?.Wait();

                            // The restart comes after the telemetry wait, so a pending upload is
                            // finished before the process is replaced.
                            if (mf.IsRestarting)
                            {
                                Application.Restart();
                            }
                        }
                    }
                }
            }
        }

        internal partial class ThreadExceptionHandler
        {
            private readonly ScanToPDFCore scanToPDFCore;

            public ThreadExceptionHandler(ScanToPDFCore parent)
            {
                scanToPDFCore = parent;

            }
            public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
            {
                // In unattended mode every UI-thread exception ends the application at once, with
                // no dialog.
                if (!scanToPDFCore.Unattended)
                {
                    try
                    {
                        // Abort exits the application; Retry and Ignore both return, and the
                        // message loop keeps running.
                        if (ShowThreadExceptionDialog(e.Exception) == DialogResult.Abort)
                        {
                            Application.Exit();
                        }

                    }
                    catch
                    {
                        // If the detailed dialog itself throws, a minimal message is tried, and
                        // finally guarantees the exit even if that also fails.
                        try
                        {
                            MessageBox.Show("Fatal Error", "Fatal Error", MessageBoxButtons.OK,
                                  MessageBoxIcon.Stop);
                        }
                        finally
                        {
                            Application.Exit();
                        }
                    }
                }
                else
                {
                    Application.Exit();
                }
            }

            // Creates the error message and displays it.
            private DialogResult ShowThreadExceptionDialog(Exception ex)
            {
                // A null TargetSite adds empty text, so the message still shows the type and the
                // stack trace.
                string errorMsg =
                  "Unhandled Exception:\n\n" +
                  ex.Message + "\n\n" +
                  ex.GetType()?.ToString() + "\n\n" +
                  "Target Site:\n" + ex.TargetSite?.ToString() + "\n\n" +
                  "Stack Trace:\n" + ex.StackTrace;

                return MessageBox.Show(errorMsg, "Application Error", MessageBoxButtons.AbortRetryIgnore,
                  MessageBoxIcon.Stop);
            }
        }
    }
}
