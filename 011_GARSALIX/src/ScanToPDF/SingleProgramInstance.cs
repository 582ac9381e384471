using System;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using ScanToPDF.Core;
using Win32Interop.User32;

namespace ScanToPDF
{
    /// <summary>
    /// Provides application instance control, ensuring single instance
    /// applications only run a single instance and can identify when a
    /// 2nd instance tries to load.
    /// </summary>
    internal class SingleProgramInstance : IDisposable
    {

        #region Methods

        // Constructs this class using the running executable's full name
        public SingleProgramInstance()
        {
            // The initial owner is requested. _owned tells whether this process created the mutex
            // or only opened one that already exists.
            _processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name, out _owned);
        }

        public SingleProgramInstance(string identifier)
        {
            _processSync = new Mutex(true, Assembly.GetExecutingAssembly().GetName().Name + identifier, out _owned);
        }

        #endregion

        #region Properties
        // Indicates if this instance owns the underlying Mutex and therefore
        // exists as the single instance on the machine
        public bool IsSingleInstance
        {
            // True only when this process created and owns the named mutex.
            get { return _owned; }
        }

        #endregion

        #region Variables

        // Defines the mutex used for process synchronization
        internal Mutex _processSync = null;
        private bool _owned = false;

        #endregion

        #region Methods

        // Release/cleanup our Mutex
        ~SingleProgramInstance()
        {
            try
            {
                Release();
            }
            catch (ApplicationException)
            {
                // The finalizer thread does not own the mutex; the system releases it when the process exits.
            }
        }

        #endregion

        internal void Release()
        {
            // ReleaseMutex throws unless the owning thread calls it, so it is skipped when the
            // mutex is not owned. The flag is cleared so a second call does nothing.
            if (_owned)
            {
                _processSync.ReleaseMutex();
                _owned = false;
            }
        }

        public void RaiseOtherProcess(string [] Args)
        {
            Process CurrentInstance = Process.GetCurrentProcess();
            string ModuleName = Assembly.GetExecutingAssembly().GetName().Name;
            nint hWnd = IntPtr.Zero;
            Process[] P = null;
            try
            {
                // Lookup errors are swallowed. A null array then leads to the window-class search
                // below.
                P = Process.GetProcessesByName(ModuleName);
            }
            catch { }
            if(P != null)
            {
                foreach (Process p in P)
                {
                    // The first process with the same name that is not this one supplies the
                    // target window. A zero handle means no window will be raised.
                    if (CurrentInstance.Id != p.Id)
                    {
                        hWnd = p.MainWindowHandle;
                        break;
                    }
                }
            }
            else
            {
                // Sometimes we cannot access the other process because it's running as a different user, e.g. SYSTEM
                hWnd = Win32Interop.User32.NativeMethods.FindWindow("WindowsForms10.Window.8.app2", "ScanToPDF");
            }
            // With no window found, the arguments are dropped as well.
            if (hWnd != IntPtr.Zero)
            {
                // Restore window if minimised. Do not restore if already in
                // normal or maximised window state, since we don't want to
                // change the current state of the window.
                if (Win32Interop.User32.NativeMethods.IsIconic(hWnd))
                {
                    Win32Interop.User32.NativeMethods.ShowWindowAsync(hWnd, (int)Win32Interop.User32.ShowWindowCommands.Restore);
                }

                // Set foreground window.
                Win32Interop.User32.NativeMethods.SetForegroundWindow(hWnd);

                PassArguments(hWnd, Args);
            }
        }

        void PassArguments(nint hWnd, string [] Args)
        {
            if (Args != null)
            {
                string StrArgs = null;
                string CmdLn = null;
                // The raw command line is used when it is available, since joining Args loses the
                // original quoting.
                if (ScanToPDFCore.GetCommandLineArguments(ref CmdLn))
                {
                    StrArgs = CmdLn;
                }
                else
                {
                    StrArgs = string.Join(" ", Args);
                }
                if (!string.IsNullOrEmpty(StrArgs))
                {
                    // Length in bytes of the UTF-16 text plus its two-byte null terminator; for
                    // example, "ab" gives 2*2+2 = 6.
                    int len = (StrArgs.Length * 2) + 2;
                    var dataPtr = Marshal.StringToHGlobalUni(StrArgs);
                    if (dataPtr != IntPtr.Zero)
                    {
                        var userData = new Win32Interop.User32.COPYDATASTRUCT
                        {
                            dwData = 0,
                            cbData = len,
                            lpData = dataPtr
                        };
                        var userDataPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Win32Interop.User32.COPYDATASTRUCT)));
                        if (userDataPointer != IntPtr.Zero)
                        {
                            Marshal.StructureToPtr(userData, userDataPointer, false);
                            // SendMessage blocks until the target has handled WM_COPYDATA, so both
                            // buffers can be freed right after it returns.
                            NativeMethods.SendMessage(hWnd, WindowsMessages.COPYDATA, IntPtr.Zero, userDataPointer);
                            Marshal.FreeHGlobal(userDataPointer);
                        }
                        Marshal.FreeHGlobal(dataPtr);
                    }
                }
            }
        }

        #region IDisposable pattern

        /// <summary>
        /// Releases ownership before disposing the handle, then suppresses the finalizer so the
        /// mutex is not released twice.
        /// </summary>
        public void Dispose()
        {
            Release();
            if (_processSync != null)
            {
                _processSync.Dispose();
                _processSync = null;
            }
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
