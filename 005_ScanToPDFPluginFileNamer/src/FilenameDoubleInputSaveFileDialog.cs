/*
 * Shows the Win32 save-file dialog through GetSaveFileName with a hook procedure that adds a label
 * and a second file-name edit box below the standard controls, and accepts the choice only when
 * both typed names agree. ShowDialog fills the shared OPENFILENAME field from the public
 * properties, records the main window's screen and sets a status-bar prompt before the blocking
 * call. HookProc then centers and enlarges the dialog on WM_INITDIALOG, and copies the selected
 * name into the second box when the selection changes. On the OK notification it compares the two
 * names and stores the chosen full path in FileName. It destroys the added controls on WM_DESTROY.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace ScanToPDF.Plugin.FileNamer
{
    /// <summary>
    /// Callers set up an instance through the constructor, call ShowDialog, and read FileName only
    /// after an OK result, because the hook writes the final path there.
    /// </summary>
    public class FilenameDoubleInputSaveFileDialog
    {
        #region Variables 

        // File extensions
        const string STR_PDF_extension = ".pdf";

        /// <summary>
        /// Kept as an instance field so the hook delegate stored in it stays referenced for as long
        /// as this object is alive.
        /// </summary>
        private OPENFILENAME ofn = new OPENFILENAME();

        /// <summary>
        /// OFN flag bits are ORed into OPENFILENAME.Flags; ShowDialog combines the hook,
        /// explorer-style, hide-read-only, no-test-create and path-must-exist bits.
        /// </summary>
        private const int OFN_ENABLEHOOK = 0x00000020;
        private const int OFN_EXPLORER = 0x00080000;
        private const int OFN_FILEMUSTEXIST = 0x00001000;
        private const int OFN_HIDEREADONLY = 0x00000004;
        private const int OFN_CREATEPROMPT = 0x00002000;
        private const int OFN_NOTESTFILECREATE = 0x00010000;
        private const int OFN_OVERWRITEPROMPT = 0x00000002;
        private const int OFN_PATHMUSTEXIST = 0x00000800;

        /// <summary>
        /// SetWindowPos flags; the hook passes only SWP_NOZORDER, so the dialog is both moved and
        /// resized.
        /// </summary>
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;

        /// <summary>
        /// Window messages that HookProc switches on or sends to the dialog's controls.
        /// </summary>
        private const int WM_INITDIALOG = 0x0110;
        private const int WM_DESTROY = 0x0002;
        private const int WM_SETFONT = 0x0030;
        private const int WM_GETFONT = 0x0031;

        private const uint WS_VISIBLE = 0x10000000;
        private const uint WS_CHILD = 0x40000000;
        private const uint WS_TABSTOP = 0x00010000;
        private const int WS_BORDER = 0x00800000;

        private const int WM_NOTIFY = 0x004E;
        private const int WM_GETTEXTLENGTH = 0x000E;
        private const int WM_GETTEXT = 0x000D;
        private const int WM_USER = 0x0400;

        /// <summary>
        /// Common-dialog messages start 100 above WM_USER; they are sent to the dialog's parent
        /// window to read the current name or path.
        /// </summary>
        private const int CDM_FIRST = (WM_USER + 100);
        private const int CDM_GETSPEC = (CDM_FIRST + 0);
        private const int CDM_GETFILEPATH = (CDM_FIRST + 1);

        /// <summary>
        /// Index into the dialog's window data where a hook's message result is stored; a nonzero
        /// value there refuses the OK on a file-OK notification.
        /// </summary>
        private const int DWL_MSGRESULT = 0;

        /// <summary>
        /// Handles of the label and edit box created in WM_INITDIALOG; they stay zero until then,
        /// which is what WM_DESTROY checks before destroying them.
        /// </summary>
        private nint secondFilenameLabelHandle = IntPtr.Zero;
        private nint secondFilenameTextBoxHandle = IntPtr.Zero;

        /// <summary>
        /// Captured in ShowDialog before the dialog opens, so WM_INITDIALOG can center the dialog
        /// on the same screen as the main window.
        /// </summary>
        private Screen m_ActiveScreen;

        private PlugInMain plugInMain
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string InitialDir
        {
            get;
            set;
        }

        public string Filter
        {
            get;
            set;
        }

        public string DefaultExt
        {
            get;
            set;
        }

        #endregion Variables

        #region Imports
        /// <summary>
        /// SetLastError lets CommDlgExtendedError-style diagnostics be read after a false return,
        /// which means cancel or failure.
        /// </summary>
        [DllImport("Comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetSaveFileName(ref OPENFILENAME lpofn);

        [DllImport("Comdlg32.dll")]
        static extern int CommDlgExtendedError();

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(nint hWnd, int hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(nint hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        static extern nint GetParent(nint hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool SetWindowText(nint hWnd, string lpString);

        [DllImport("user32.dll")]
        static extern int SendMessage(nint hWnd, int Msg,
            int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(nint hwnd, int msg, int wParam, string lParam);

        [DllImport("user32.dll")]
        static extern int SendMessage(nint hWnd, uint Msg,
            long wParam, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lParam);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(nint hWnd, uint Msg,
            IntPtr wParam, [MarshalAs(UnmanagedType.LPStr)] string lParam);

        [DllImport("user32.dll")]
        static extern bool DestroyWindow(nint hwnd);


        /// <summary>
        /// Sequential layout matching the Win32 OPENFILENAME; field order must not change, because
        /// the native side reads it by offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct OPENFILENAME
        {
            public int lStructSize;
            public nint hwndOwner;
            public int hInstance;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFilter;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFile;
            public int nMaxFile;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrInitialDir;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrDefExt;
            public int lCustData;
            /// <summary>
            /// Marshalled as a function pointer that the dialog calls for each message it sends to
            /// the hook.
            /// </summary>
            public OFNHookProcDelegate lpfnHook;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpTemplateName;
            /// <summary>
            /// These last three ints are 12 bytes, which is the amount ShowDialog trims from
            /// lStructSize on non-NT platforms.
            /// </summary>
            public int pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern nint GetDlgItem(nint hDlg, int nIDDlgItem);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern nint CreateWindowEx(int dwExStyle, string lpClassName,
           string lpWindowName, uint dwStyle, int x, int y, int nWidth, int nHeight,
           nint hWndParent, int hMenu, int hInstance, int lpParam);

        [DllImport("user32.dll")]
        static extern bool ScreenToClient(nint hWnd, ref POINT lpPoint);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(nint hWnd, int nIndex, int dwNewLong);
        #endregion Imports

        #region Supporting Structures and Classes

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }


        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Header at the start of every WM_NOTIFY lParam; the hook reads only Code to tell the
        /// file-OK and selection-change notifications apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NMHDR
        {
            public nint HwndFrom;
            public nuint IdFrom;
            public int Code;
        }

        #endregion Supporting Structures and Classes

        #region Constructor

        /// <summary>
        /// Only stores the arguments; no native state is touched until ShowDialog.
        /// </summary>
        public FilenameDoubleInputSaveFileDialog(
            PlugInMain plugInMain,
            string title,
            string initialDir,
            string filter,
            string filename)
        {
            this.plugInMain = plugInMain;
            // A null name becomes empty, so the string concatenation and Path.GetFileName in
            // ShowDialog do not receive null.
            this.FileName = filename ?? string.Empty;
            this.Filter = filter;
            this.InitialDir = initialDir;
            this.Title = title;
        }

        #endregion Constructor

        #region ShowDialog
        public DialogResult ShowDialog()
        {
            DialogResult dialogResult = DialogResult.OK;
            plugInMain.ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(
                plugInMain.ScanToPDFInstance.Localiser.ResourceString("StatusBar.EnterFileName"));

            // The size is measured before any non-NT adjustment below.
            ofn.lStructSize = Marshal.SizeOf(ofn);
            // With no filter given, the localised PDF filter is used and ".pdf" becomes the
            // default extension; a caller-supplied filter leaves DefaultExt as it was.
            if (string.IsNullOrEmpty(Filter))
            {
                Filter = plugInMain.ScanToPDFInstance.Localiser.ResourceString("OutputFormat.Filter.PDF");
                DefaultExt = STR_PDF_extension;
            }

            // The native API expects each filter entry to end in a null and the list to end in
            // two; for example "PDF|*.pdf" becomes "PDF\0*.pdf\0", and marshalling adds the final
            // null.
            ofn.lpstrFilter = Filter.Replace('|', '\0') + '\0';
            ofn.lpstrInitialDir = InitialDir + '\0';
            // Padding with 512 spaces gives the native side room to write the result, and nMaxFile
            // reports that length; for example "scan.pdf" gives 520 characters.
            ofn.lpstrFile = FileName + new string(' ', 512);
            ofn.nMaxFile = ofn.lpstrFile.Length;
            ofn.lpstrFileTitle = Path.GetFileName(FileName) + new string(' ', 512);
            ofn.nMaxFileTitle = ofn.lpstrFileTitle.Length;

            if (!string.IsNullOrEmpty(Title))
            {
                ofn.lpstrTitle = Title;
            }

            // May be null when a filter was supplied; the dialog then appends no extension.
            ofn.lpstrDefExt = DefaultExt;
            ofn.hwndOwner = plugInMain.ScanToPDFInstance.ScanToPDFUI.IWin32Window.Handle;

            // Must run before GetSaveFileName, because the hook reads m_ActiveScreen during
            // WM_INITDIALOG.
            m_ActiveScreen = Screen.FromControl(plugInMain.ScanToPDFInstance.ScanToPDFUI.MainWindow);

            ofn.Flags = OFN_ENABLEHOOK | OFN_HIDEREADONLY | OFN_EXPLORER | OFN_NOTESTFILECREATE | OFN_PATHMUSTEXIST;
            ofn.lpfnHook = new OFNHookProcDelegate(HookProc);

            // On non-NT platforms the size shrinks by 12 bytes, so the three trailing fields are
            // left out of the size the API sees.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                ofn.lStructSize -= 12;
            }

            // Save the file if they didn't cancel
            if (!GetSaveFileName(ref ofn))
            {
                // A false return covers both cancel and failure; either way the result is Cancel.
                plugInMain.ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(string.Empty);
                dialogResult = DialogResult.Cancel;
            }
            else
            {
                dialogResult = DialogResult.OK;
            }

            // The prompt is cleared after both outcomes, so the status bar never keeps the
            // file-name prompt.
            plugInMain.ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(string.Empty);
            return dialogResult;
        }
        #endregion ShowDialog

        #region HookProc

        /// <summary>
        /// Signature the dialog uses for hook calls; returning zero lets default processing
        /// continue.
        /// </summary>
        delegate nint OFNHookProcDelegate(nint
            hDialog, int msg, nint wParam, nint lParam);

        /// <summary>
        /// Runs on the dialog's thread for each message. hDialog is the hook's child window, so
        /// every call that works on the real dialog first goes through GetParent.
        /// </summary>
        private nint HookProc(nint
            hDialog, int msg, nint wParam, nint lParam)
        {
            nint hParent = IntPtr.Zero;

            switch (msg)
            {
                case WM_INITDIALOG:
                    // Centering example: screen Left 0 and Right 1920 with an 800-pixel-wide
                    // dialog gives X = (1920 + 0 - 800) / 2 = 560.
                    Rectangle rScreen = m_ActiveScreen.Bounds;
                    RECT rDialog = new RECT();
                    hParent = GetParent(hDialog);
                    GetWindowRect(hParent, ref rDialog);

                    // Centers the dialog on the active screen and makes it taller
                    int dialogX = (rScreen.Right + rScreen.Left - (rDialog.Right - rDialog.Left)) / 2;
                    // The same formula on the vertical axis uses the screen's Top and Bottom and
                    // the dialog height.
                    int dialogY = (rScreen.Bottom + rScreen.Top - (rDialog.Bottom - rDialog.Top)) / 2;
                    SetWindowPos(hParent, 0, dialogX, dialogY, rDialog.Right - rDialog.Left, rDialog.Bottom - rDialog.Top + OFN_ENABLEHOOK, SWP_NOZORDER);

                    // Get the rect for the filename text box
                    nint hFname = GetDlgItem(hParent, 1089);
                    RECT rFname = new RECT();
                    GetWindowRect(hFname, ref rFname);
                    // Despite its name, this point holds the bottom-left corner of the filename
                    // box, converted into dialog client coordinates so it can place a child
                    // window.
                    POINT pFNameTopLeft = new POINT();
                    pFNameTopLeft.X = rFname.Left;
                    pFNameTopLeft.Y = rFname.Bottom;
                    ScreenToClient(hParent, ref pFNameTopLeft);

                    // The label goes 16 pixels below the filename box's left edge.
                    secondFilenameLabelHandle = CreateWindowEx(0, "STATIC",
                        "secondFilenameLabel",
                        WS_VISIBLE | WS_CHILD | WS_TABSTOP, pFNameTopLeft.X, pFNameTopLeft.Y + 16, 200, 100,
                        hParent, 0, 0, 0);

                    SetWindowText(secondFilenameLabelHandle, plugInMain.ScanToPDFInstance.Localiser.ResourceString("FileNamer.SaveFileDialogWithFilenameDoubleInput.SecondaryFilename.Text"));

                    // The font is copied from the filename box, so the new label and edit box
                    // match the dialog's own text.
                    nint hFont = SendMessage(hFname, WM_GETFONT, 0, 0);
                    SendMessage(secondFilenameLabelHandle, WM_SETFONT, (int)hFont, 0);

                    // Get the rect for the file type combo box
                    nint hFileType = GetDlgItem(hParent, 1136);
                    RECT rFileType = new RECT();
                    GetWindowRect(hFileType, ref rFileType);
                    // This point is the combo box's bottom-left corner; together with the X of the
                    // next point it gives the combo box's width.
                    POINT pFileTypeTopLeft = new POINT();
                    pFileTypeTopLeft.X = rFileType.Left;
                    pFileTypeTopLeft.Y = rFileType.Bottom;
                    ScreenToClient(hParent, ref pFileTypeTopLeft);
                    POINT pFileTypeBotRight = new POINT();
                    pFileTypeBotRight.X = rFileType.Right;
                    pFileTypeBotRight.Y = rFileType.Top;
                    ScreenToClient(hParent, ref pFileTypeBotRight);

                    // The edit box sits 8 pixels below the combo box, is 20 pixels high and has
                    // the combo box's width, so the second name lines up with the standard
                    // controls.
                    secondFilenameTextBoxHandle = CreateWindowEx(
                        0,
                        "EDIT",
                        string.Empty,
                        WS_CHILD | WS_VISIBLE | WS_BORDER, pFileTypeTopLeft.X, pFileTypeTopLeft.Y + 8, pFileTypeBotRight.X - pFileTypeTopLeft.X, 20,
                        hParent,
                        0,
                        0,
                        0);

                    SendMessage(secondFilenameTextBoxHandle, WM_SETFONT, (int)hFont, 0);
                    break;

                // Destroys only the controls this hook created; a zero handle means creation never
                // happened.
                case WM_DESTROY:
                    if (secondFilenameTextBoxHandle != System.IntPtr.Zero) { DestroyWindow(secondFilenameTextBoxHandle); }
                    if (secondFilenameLabelHandle != System.IntPtr.Zero) { DestroyWindow(secondFilenameLabelHandle); }
                    break;

                case WM_NOTIFY:

                    // lParam points to the notification header the dialog sends with WM_NOTIFY.
                    NMHDR nmhdr = (NMHDR)Marshal.PtrToStructure(lParam, typeof(NMHDR));

                    // Open
                    // It has value -606
                    if (nmhdr.Code == (int)DialogChangeStatus.CDN_FILEOK)
                    {
                        // Both names are read at the moment OK is pressed, before the dialog
                        // closes.
                        string firstFilename = GetMainFileName(hDialog);
                        string secondFilename = GetSecondaryFileName(secondFilenameTextBoxHandle);

                        // If Path.GetExtension throws on an unusable name, the exception is
                        // swallowed and the extension stays null, so it falls back to ".pdf"
                        // below.
                        string firstExt = null;
                        try
                        {
                            firstExt = Path.GetExtension(firstFilename);
                        }
                        catch
                        {
                        }
                        // A missing extension counts as ".pdf", so "report" and "report.pdf" match
                        // each other.
                        if (string.IsNullOrEmpty(firstExt))
                        {
                            firstExt = STR_PDF_extension;
                        }

                        string secondExt = null;
                        try
                        {
                            secondExt = Path.GetExtension(secondFilename);
                        }
                        catch
                        {
                        }
                        if (string.IsNullOrEmpty(secondExt))
                        {
                            secondExt = STR_PDF_extension;
                        }

                        // These calls sit outside the try blocks, so an exception here propagates
                        // out of the hook.
                        string firstName = Path.GetFileNameWithoutExtension(firstFilename);
                        string secondName = Path.GetFileNameWithoutExtension(secondFilename);

                        // The comparison ignores case for both name and extension; for example
                        // "Scan.PDF" against "scan.pdf" passes.
                        if (string.Compare(firstName, secondName, true) != 0 ||
                            string.Compare(firstExt, secondExt, true) != 0)
                        {
                            string error = plugInMain.ScanToPDFInstance.Localiser.ResourceString("FileNamer.SaveFileDialogWithFilenameDoubleInput.Error.NonMatchingFilenames");

                            error = string.Format(error, firstName, firstExt, secondName, secondExt);

                            plugInMain.ScanToPDFInstance.ScanToPDFUI.MessageBoxError(error);
                            // A nonzero DWL_MSGRESULT refuses the OK, keeping the dialog open
                            // after the error box so the user can correct either name.
                            SetWindowLong(hDialog, DWL_MSGRESULT, -1);
                            return -1;
                        }

                        // FileName is written only here, so it holds the dialog's choice only
                        // after a file-OK that passed the check.
                        FileName = GetMainFilePath(hDialog);

                        break;
                    }
                    else if (nmhdr.Code == (int)DialogChangeStatus.CDN_SELCHANGE)
                    {
                        // On each selection change the selected name is copied into the second
                        // box; an empty selection leaves its text unchanged.
                        string firstFilename = GetMainFileName(hDialog);

                        if (!string.IsNullOrEmpty(firstFilename))
                        {
                            // WM_SETTEXT
                            SendMessage(secondFilenameTextBoxHandle, 12, firstFilename.Length, firstFilename);
                        }
                    }

                    break;

            }

            // Zero lets the dialog do its default handling for every message the hook does not
            // refuse.
            return 0;
        }

        #endregion HookProc

        #region Retrieving Source Dialog Controls' States

        // Called to get the full file path selected in the main dialog
        private string GetMainFilePath(nint hWindow)
        {
            // The 256-character buffer bounds the path; retCode is the length the dialog reports
            // including the terminating null, so "C:\a.pdf" gives 9 and returns the first 8
            // characters, capped at 255.
            string path = new string(' ', 256);
            nint hParent = GetParent(hWindow);
            int retCode = SendMessage(hParent, CDM_GETFILEPATH, 256, path);

            if (retCode > 1)
            {
                return path.Substring(0, Math.Min(retCode - 1, path.Length - 1));
            }

            return string.Empty;
        }

        /// <summary>
        /// Works like GetMainFilePath but returns only the name typed or selected in the dialog,
        /// without its folder.
        /// </summary>
        private string GetMainFileName(nint hWindow)
        {
            string path = new string(' ', 256);
            nint hParent = GetParent(hWindow);
            // Sent to the parent because the common-dialog messages go to the dialog itself and
            // not to the hook window.
            int retCode = SendMessage(hParent, CDM_GETSPEC, 256, path);

            if (retCode > 1)
            {
                return path.Substring(0, Math.Min(retCode - 1, path.Length - 1));
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the text of the second edit box; an empty box yields an empty string, which makes
        /// the file-OK check fail unless the main name is empty too.
        /// </summary>
        private string GetSecondaryFileName(nint hWindow)
        {
            // The length excludes the null, so the buffer below adds 2 to leave room for the
            // terminator.
            int fileNameLength = SendMessage(hWindow, WM_GETTEXTLENGTH, 0, 0);

            if (fileNameLength > 0)
            {

                string fileName = new string(' ', fileNameLength + 2);
                int retCode2 = SendMessage(secondFilenameTextBoxHandle, WM_GETTEXT, fileNameLength + 2, fileName);

                // retCode2 is the count of characters copied, so the substring drops the padding;
                // zero returns empty.
                if (retCode2 > 0)
                {
                    return fileName.Substring(0, retCode2);
                }

                return string.Empty;
            }

            return string.Empty;

        }

        #endregion Retrieving Source Dialog Controls' States
    }
}
