using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;

namespace ScanToPDF.KeyActivation
{
	/// <summary>
	/// This class checks to make sure that only one instance of 
	/// this application is running at a time.
	/// </summary>
	/// <remarks>
	/// Note: this class should be used with some caution, because it does no
	/// security checking. For example, if one instance of an app that uses this class
	/// is running as Administrator, any other instance, even if it is not
	/// running as Administrator, can activate it with command line arguments.
	/// For most apps, this will not be much of an issue.
	/// </remarks>
	public class SingleProgramInstance : IDisposable
	{
		[DllImport("user32.dll", SetLastError = true)]
		static extern IntPtr FindWindow(string lpClassName, string  lpWindowName);
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);
		const int SW_RESTORE = 9;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(
              IntPtr hWnd,      // Handle to destination control
              int wMsg,      // Message
              IntPtr wParam,  // First message parameter
              IntPtr lParam   // Second message parameter
              );

		/// <summary>
		/// Perhaps the simplest of all the "Windows Messages" -- more documented here:
		/// http://msdn.microsoft.com/en-us/library/ms644948(VS.85).aspx
		/// </summary>
		public enum WindowMessages : int
		{
			/// <summary>
			/// A window receives this message when the user chooses a command from the Window menu,
			/// or when the user chooses the maximize button, minimize button, restore button, or close button. 
			/// </summary>
			wmSysCommand = 0x112,
			/// <summary>
			/// A window receives this message when the user scrolls horizontally. 
			/// </summary>
			wmHScroll = 0x114,
			/// <summary>
			/// A window receives this message when the user scrolls vertically. 
			/// </summary>
			wmVScroll = 0x115,
			/// <summary>
			/// Passes data to another application. 
			/// </summary>
			wmCopyData = 0x4A,
		}

		/// <summary>
		/// Structure that gets sent to our other application
		/// </summary>
		public struct COPYDATASTRUCT
		{
			/// <summary>
			/// An application defined value. When the receiving application handles the WM_COPYDATA
			/// message, it can use the value of the dwData member to determine how to process the data. 
			/// </summary>
			public IntPtr dwData;
			/// <summary>
			/// The size, in bytes, of the data pointed to by the lpData member. 
			/// </summary>
			public Int32 cbData;
			/// <summary>
			/// The data to be passed to the receiving application. This member can be IntPtr.Zero. 
			/// </summary>
			public IntPtr lpData;
		}

		readonly Mutex _processSync;
		bool _owned;

		/// <summary>
		/// This constructor checks to see if another process exists using a Mutex Object.
		/// </summary>
		public SingleProgramInstance()
		{
			// The mutex is named after this assembly, so copies launched from any folder share it;
			// _owned is true only for the first process to create it, and ReleaseMutex must run on
			// this same thread.
			this._processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name, out this._owned);
		}

        /// <summary>
        /// This constructor checks to see if another process exists using a Mutex Object.
        /// </summary>
        public SingleProgramInstance(String identifier)
        {
            // The identifier is appended to the assembly name, so different identifiers give
            // independent single-instance groups.
            this._processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name+identifier, out this._owned);
        }

		/// <summary>
		/// When the class is destroyed, it releases any resources including Mutex Objects.
		/// </summary>
		~SingleProgramInstance()
		{
			// Runs only if Dispose was not called; ReleaseMutex from the finalizer thread throws
			// because that thread does not own the mutex.
			this.Release();
		}
	
		/// <summary>
		/// Checks to see if this is the only instance of this application.
		/// </summary>
		public bool IsSingleInstance
		{
			get { return this._owned; }
		}

		/// <summary>
		/// Shifts focus to the other window.
		/// This method uses the "FindWindow" external function,
		/// and the "SetForgroundWindow" and "ShowWindow" external methods to change the focus.
		/// </summary>
		/// <param name="Args">Command line arguments passed on to the other instance.</param>
        public void RaiseOtherProcess(String[] Args)
        {
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            String appName = Assembly.GetExecutingAssembly().GetName().Name;
            IntPtr hWnd = IntPtr.Zero;
            System.Diagnostics.Process[] processes = null;
            try
            {
                // The lookup uses this assembly's name, so it finds only other copies of this
                // launcher, not scantopdf.exe; a failed query leaves processes null and falls
                // through to FindWindow.
                processes = System.Diagnostics.Process.GetProcessesByName(appName);
            }
            catch { }
            if (processes != null)
            {
                foreach (System.Diagnostics.Process process in processes)
                {
                    // The current process has the same name and must be skipped, or it would raise
                    // itself.
                    if (currentProcess.Id != process.Id)
                    {
                        // MainWindowHandle is zero when the other process has no visible main
                        // window, and then nothing is raised or sent.
                        hWnd = process.MainWindowHandle;
                        break;
                    }
                }
            }
            else
            {
                // Looks up a top-level window by class and title when the process list could not
                // be read.
                hWnd = FindWindow("WindowsForms10.Window.8.app2", "ScanToPDF");
            }
            if (hWnd != IntPtr.Zero)
            {
                // A minimized window is restored before it is brought forward, since
                // SetForegroundWindow alone leaves it minimized.
                if (IsIconic(hWnd))
                {
                    ShowWindowAsync(hWnd, SW_RESTORE);
                }
                SetForegroundWindow(hWnd);
                // Arguments go only to the window that was found, after it has been brought
                // forward.
                PassArguments(hWnd, Args);
            }
        }

        internal void PassArguments(IntPtr hWnd, String[] Args)
        {
            String argsStr = String.Empty;
            if (Args != null)
            {
                for (int i = 0; i < Args.Length; i++)
                {
                    // Each argument is followed by a space, so the joined string always ends with
                    // one and quoting is not kept; "a b" and "c" arrive as "a b c ".
                    argsStr += Args[i] + ' ';
                }
            }
            // With no arguments nothing is sent, so the other window is only brought forward.
            if (argsStr != String.Empty)
            {
                // Size counts two bytes per UTF-16 character plus the terminating null; "x " gives
                // 2 * 2 + 2 = 6 bytes.
                int datasize = argsStr.Length * 2 + 2;
                IntPtr uniStr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(argsStr);
                if (uniStr != IntPtr.Zero)
                {
                    COPYDATASTRUCT cpd = new COPYDATASTRUCT();
                    cpd.dwData = IntPtr.Zero;
                    cpd.cbData = datasize;
                    cpd.lpData = uniStr;
                    IntPtr data = System.Runtime.InteropServices.Marshal.AllocHGlobal(Marshal.SizeOf(typeof(COPYDATASTRUCT)));
                    if (data != IntPtr.Zero)
                    {
                        Marshal.StructureToPtr(cpd, data, false);
                        // SendMessage blocks until the receiver has handled WM_COPYDATA, so both
                        // buffers may be freed right after it returns.
                        SendMessage(hWnd, (int)WindowMessages.wmCopyData, IntPtr.Zero, data);
                        Marshal.FreeHGlobal(data);
                    }
                    Marshal.FreeHGlobal(uniStr);
                }
            }
        }

        private void Release()
        {
            if (this._owned)
            {
                this._processSync.ReleaseMutex();
                // Clearing the flag keeps a second Release, from Dispose and then the finalizer,
                // from releasing twice.
                this._owned = false;
            }
        }

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            this.Release();
            // Once released here, the finalizer has nothing left to do and is skipped.
            GC.SuppressFinalize(this);
        }
	}
}
