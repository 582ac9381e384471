/*
 * Binds the exported functions of the native scanning library Eztwain3.dll to static C# methods
 * and adds a setup step for loading it. Every import resolves through the dllNamev3 constant, so
 * the runtime binds all of them to the same module name. Functions whose native result is a C
 * string are imported privately as IntPtr and exposed through small wrappers that copy the text
 * with Marshal.PtrToStringAnsi. Initialize can preload the library from a folder chosen by process
 * bitness, and in either of its modes it records in libraryIntPtr that setup has run, so later
 * calls return at once.
 */
using System.Runtime.InteropServices;
using System.Text;
using System;
using ScanToPDF.Core.Kernel32;

namespace Vallator.Twain.EZTwain
{
	/// <summary>
	/// Static only, so libraryIntPtr is one value shared by the whole process and no import needs
	/// an instance. Most members are internal; a few string wrappers and SourceName are public.
	/// </summary>
	public static class NativeMethods
	{
		// DLL imports

		#region API

		[DllImport(dllNamev3, EntryPoint = "TWAIN_Acquire", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern IntPtr Acquire(IntPtr hwndApp);

        /// <summary>
        /// ExactSpelling = true makes the runtime look up only the given EntryPoint text, without
        /// trying an A or W suffixed name, so each EntryPoint must match an export exactly.
        /// CharSet.Ansi converts string and StringBuilder arguments to single-byte text in the
        /// system ANSI code page. A bool argument or result is marshalled by default as a 4-byte
        /// Win32 BOOL, where any nonzero value reads back as true.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_SelectImageSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SelectImageSource(IntPtr hwnd);

        #region Options

        [DllImport(dllNamev3, EntryPoint = "TWAIN_SetMultiTransfer", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern void SetMultiTransfer(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetHideUI", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern void SetHideUI(bool bHide);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_DisableParent", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern void DisableParent(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsAvailable", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool IsAvailable();

		/// <summary>
		/// The result is a plain int passed through unchanged; this declaration gives no meaning to
		/// its values.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_State", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern int State();

		#endregion Options

		#region Acquire

        /// <summary>
        /// The StringBuilder reaches the library as a writable ANSI buffer sized from its capacity,
        /// and the text is copied back on return. No length is passed, so the capacity the caller
        /// chose is the only room the native side has; SourceName below uses 256.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetSourceName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void GetSourceName(StringBuilder sName);

		#endregion Acquire

		#region DIB mangling

		/// <summary>
		/// Image handles in the DIB functions are IntPtr, so they keep pointer width in both 32-bit
		/// and 64-bit processes.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "DIB_Size", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int DIB_Size(IntPtr hdib);

		/// <summary>
		/// A managed byte[] reaches the native side as a pointer to its first element with no
		/// length attached, so nbMax is the only thing that tells the library how many bytes it may
		/// write. The int result is returned exactly as the library gives it.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "DIB_WriteToBuffer", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int DIB_WriteToBuffer(IntPtr hdib, int nFormat, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nbMax);

        /// <summary>
        /// nBytes plays the same role for input: it is the count the library is told to read from
        /// pBuffer, so it must not exceed pBuffer.Length.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "DIB_LoadFromBuffer", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr DIB_LoadFromBuffer([MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nBytes);

		/// <summary>
		/// Returns a double straight from the library; the Y counterpart below has the same form.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "DIB_XResolution", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double DIB_XResolution(IntPtr hdib);

		[DllImport(dllNamev3, EntryPoint = "DIB_YResolution", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double DIB_YResolution(IntPtr hdib);

		[DllImport(dllNamev3, EntryPoint = "DIB_Darkness", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double DIB_Darkness(IntPtr hdibFull);

		/// <summary>
		/// histo is passed as a bare pointer to its first int with no length, so the caller must
		/// size the array for whatever the library writes for the chosen nComponent.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "DIB_GetHistogram", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void DIB_GetHistogram(IntPtr hdib, int nComponent, [MarshalAs(UnmanagedType.LPArray)] int[] histo);

		/// <summary>
		/// Nothing on the managed side tracks an IntPtr, so an image handle is released only if it
		/// is passed here.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "DIB_Free", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void DIB_Free(IntPtr hdib);
		#endregion DIB mangling

        #region Licensing

		/// <summary>
		/// The title string is converted to ANSI for the call; the licensing imports below pass
		/// their keys as plain 32-bit ints.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetAppTitle", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void SetAppTitle(string sAppTitle);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetApplicationKey", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void SetApplicationKey(int nKey);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ApplicationLicense", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void ApplicationLicense(string sAppTitle, int nAppKey);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_SetVendorKey", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void SetVendorKey(string sVendorName, int nKey);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_OrganizationLicense", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void OrganizationLicense(string sOrganization, int nKey);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_RenewTrialLicense", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool RenewTrialLicense(int uKey);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SingleMachineLicense", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SingleMachineLicense(string sMsg);

		/// <summary>
		/// Eight positional arguments whose order and types must match the export exactly, since
		/// the marshaller checks neither names nor meaning.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_RegisterApp", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void RegisterApp(int nMajorNum, int nMinorNum, int nLanguage, int nCountry, string sVersion, string sMfg, string sFamily, string sAppTitle);
		#endregion Licensing

        #region Error Handling

		/// <summary>
		/// Result and condition codes are returned as raw ints with no mapping on this side.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetResultCode", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetResultCode();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetConditionCode", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetConditionCode();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_UserClosedSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool UserClosedSource();

        [DllImport(dllNamev3, EntryPoint = "TWAIN_ErrorBox", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern void ErrorBox(string sMsg);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SuppressErrorMessages", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SuppressErrorMessages(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ReportLastError", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void ReportLastError(string msg);

        /// <summary>
        /// Fills a caller-supplied buffer with no size argument, the same pattern as GetSourceName;
        /// LastErrorText below reads the same kind of text through a pointer instead.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetLastErrorText", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void GetLastErrorText(StringBuilder sMsg);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_LastErrorText", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LastErrorTextPtr();

        /// <summary>
        /// The import returns IntPtr rather than string because a string return type would make the
        /// marshaller free the returned buffer with CoTaskMemFree after copying it. Reading from
        /// the raw pointer copies the ANSI text into a new managed string and leaves the native
        /// memory untouched. PtrToStringAnsi returns null for a zero pointer, so callers can get
        /// null rather than an empty string.
        /// </summary>
        internal static string LastErrorText()
        {
			return Marshal.PtrToStringAnsi(LastErrorTextPtr());
		}

		[DllImport(dllNamev3, EntryPoint = "TWAIN_LastErrorCode", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int LastErrorCode();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ClearError", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void ClearError();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ReportLeaks", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool ReportLeaks();
		#endregion Error Handling

        #region Session

        /// <summary>
        /// Takes and returns nothing, so any failure is visible only through the error functions
        /// above.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_Shutdown", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void Shutdown();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_OpenDefaultSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool OpenDefaultSource();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetSourceList", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetSourceList();

		/// <summary>
		/// Writes into a StringBuilder with no length argument, so its capacity bounds the name, as
		/// with GetSourceName.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetNextSourceName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetNextSourceName(StringBuilder sName);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_NextSourceName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr NextSourceNamePtr();

        /// <summary>
        /// Same pointer-to-string copy as LastErrorText: one native call, a managed copy of the
        /// text, and null when the library returns a zero pointer.
        /// </summary>
        public static string NextSourceName()
        {
			return Marshal.PtrToStringAnsi(NextSourceNamePtr());
		}

        /// <summary>
        /// The name of the open source, empty when none is open.
        /// </summary>
        public static string SourceName()
        {
            // 256 becomes the size of the buffer the marshaller hands to GetSourceName, because
            // that import takes no length of its own.
            StringBuilder sName = new StringBuilder(256);
            GetSourceName(sName);
            // ToString returns the characters the library wrote, up to its terminating null.
            return sName.ToString();
        }

        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetDefaultSourceName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetDefaultSourceName(StringBuilder sName);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_DefaultSourceName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr DefaultSourceNamePtr();

        /// <summary>
        /// Reads the name through a pointer, so no buffer size has to be chosen, unlike
        /// GetDefaultSourceName just above.
        /// </summary>
        public static string DefaultSourceName()
        {
			return Marshal.PtrToStringAnsi(DefaultSourceNamePtr());
		}

		[DllImport(dllNamev3, EntryPoint = "TWAIN_OpenSource", ExactSpelling = true)]
        internal static extern bool OpenSource(string sName);

		/// <summary>
		/// Same export as OpenSource, and like OpenSource it marshals the name as ANSI, so either
		/// one gives the library the same bytes for the source name.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_OpenSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool OpenSource64(string sName);

		/// <summary>
		/// The window handle is passed as IntPtr unchanged.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_EnableSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool EnableSource(IntPtr hwnd);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_DisableSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool DisableSource();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_CloseSource", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CloseSource();

		/// <summary>
		/// Returns the library's own result as a BOOL, with no exception on failure.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_AbortAllPendingXfers", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool AbortAllPendingXfers();
		#endregion Session

		/// <summary>
		/// The count is passed through as an int with no range check here.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetXferCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetXferCount(int nXfers);
		#endregion API

		#region Capabilities

        /// <summary>
        /// Units travel as plain ints in both directions; SetUnits takes the same kind of value
        /// that GetCurrentUnits returns.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetCurrentUnits", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetCurrentUnits();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetUnits", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetUnits(int nUnits);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetPixelType", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetPixelType(int nPixType);

		/// <summary>
		/// Resolution, contrast, brightness and threshold are all passed as doubles unchanged, and
		/// each returns the library's success flag.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetResolution", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetResolution(double dRes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetContrast", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetContrast(double dCon);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetBrightness", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetBrightness(double dBri);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetThreshold", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetThreshold(double dThresh);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetAutoNegate", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void SetAutoNegate(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetPaperSize", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetPaperSize(int nPaper);

        #region Feeder

        /// <summary>
        /// The feeder queries and setters below each return a BOOL from the library.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_HasFeeder", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool HasFeeder();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SelectFeeder", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SelectFeeder(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsAutoFeedOn", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsAutoFeedOn();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetAutoFeed", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetAutoFeed(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsFeederLoaded", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsFeederLoaded();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsPaperDetectable", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsPaperDetectable();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetAutoScan", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetAutoScan(bool bYes);
        #endregion Feeder

        #region Duplex

		/// <summary>
		/// Returns an int rather than a bool, so more than two answers can come back and none of
		/// them are mapped here.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetDuplexSupport", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetDuplexSupport();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_EnableDuplex", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool EnableDuplex(bool bYes);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsDuplexEnabled", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsDuplexEnabled();
        #endregion Duplex

        #region Advanced

        /// <summary>
        /// Also returns int rather than bool, so callers compare against the library's codes
        /// instead of true and false.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_HasControllableUI", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int HasControllableUI();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetIndicators", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetIndicators(bool bVisible);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetPixelFlavor", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetPixelFlavor(int flavor);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetLightPath", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetLightPath(bool bTransmissive);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetAutoBright", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetAutoBright(bool bOn);
		#endregion Advanced

		#region Frame

        /// <summary>
        /// Four positional doubles in left, top, right, bottom order; swapping any two changes the
        /// region passed to the library.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_SetRegion", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void SetRegion(double L, double T, double R, double B);
        #endregion Frame
		#endregion Capabilities

        #region EZ-TWAIN Open API

        #region CONTAINER API

		/// <summary>
		/// Container handles cross this boundary as plain int, unlike image handles, which are
		/// IntPtr. CONTAINER_Handle and CONTAINER_Unwrap below return IntPtr forms, and
		/// CONTAINER_Wrap takes one back.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Free", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void CONTAINER_Free(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Format", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_Format(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_ItemCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_ItemCount(int hcon);

		/// <summary>
		/// n selects an item within the container; the int and float getters take the same index.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_FloatValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double CONTAINER_FloatValue(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_IntValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_IntValue(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_StringValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr CONTAINER_StringValuePtr(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_DefaultValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double CONTAINER_DefaultValue(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_MinValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double CONTAINER_MinValue(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_MaxValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double CONTAINER_MaxValue(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_MinValueInt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_MinValueInt(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_MaxValueInt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_MaxValueInt(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_StepSize", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double CONTAINER_StepSize(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_StepSizeInt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_StepSizeInt(int hcon);

		/// <summary>
		/// Each constructor below returns its new container as an int handle that the CONTAINER_
		/// functions and TWAIN_Set accept.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_OneValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_OneValue(int nItemType, double dVal);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Range", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_Range(int nItemType, double dMin, double dMax, double dStep);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Array", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_Array(int nItemType, int nItems);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Enumeration", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_Enumeration(int nItemType, int nItems);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SetItem", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SetItem(int hcon, int n, double dVal);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SetItemInt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SetItemInt(int hcon, int n, int nVal);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SetItemString", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SetItemString(int hcon, int n, string sVal);

		/// <summary>
		/// The four frame edges are passed by value in left, top, right, bottom order, matching
		/// SetRegion.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SetItemFrame", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SetItemFrame(int hcon, int n, double l, double t, double r, double b);

		/// <summary>
		/// Each out double becomes a pointer to a managed double that the library writes into
		/// during the call.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_GetItemFrame", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_GetItemFrame(int hcon, int n, out double L, out double T, out double R, out double B);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SelectCurrentValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SelectCurrentValue(int hcon, double dVal);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SelectCurrentItem", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SelectCurrentItem(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SelectDefaultValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SelectDefaultValue(int hcon, double dVal);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_SelectDefaultItem", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_SelectDefaultItem(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_DeleteItem", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_DeleteItem(int hcon, int n);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_InsertItem", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_InsertItem(int hcon, int n, double dVal);

		#region Sharing

		/// <summary>
		/// nFormat and the IntPtr are passed through unchanged, and the result is an int handle of
		/// the kind the other CONTAINER_ functions take.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Wrap", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int CONTAINER_Wrap(int nFormat, IntPtr hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Unwrap", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr CONTAINER_Unwrap(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_Handle", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr CONTAINER_Handle(int hcon);

		[DllImport(dllNamev3, EntryPoint = "CONTAINER_IsValid", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool CONTAINER_IsValid(int hcon);
		#endregion Sharing
		#endregion CONTAINER API

		#region Generic Cap Set/Get/Inquire

		/// <summary>
		/// Capability codes are passed as int; the getters below return int container handles.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsCapAvailable", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsCapAvailable(int uCap);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_Get", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int Get(int uCap);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetDefault", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetDefault(int uCap);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_GetCurrent", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetCurrent(int uCap);

        /// <summary>
        /// Passes a capability code together with an int container handle, the form the CONTAINER_
        /// constructors return.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_Set", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool Set(int uCap, int hcon);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_Reset", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool Reset(int uCap);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_ResetAll", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void ResetAll();

        [DllImport(dllNamev3, EntryPoint = "TWAIN_QuerySupport", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int QuerySupport(int uCap);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapability", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetCapability(int cap, double dValue);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapString", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetCapString(int cap, string sValue);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapBool", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool SetCapBool(int cap, bool bValue);

		/// <summary>
		/// The second argument is a fallback passed to the library along with the capability code;
		/// the Fix32, Uint16 and Uint32 getters below follow the same pattern.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCapBool", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool GetCapBool(int cap, bool bDefault);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCapFix32", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern double GetCapFix32(int cap, double dDefault);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCapUint16", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern int GetCapUint16(int cap, int nDefault);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCapUint32", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern int GetCapUint32(int cap, int lDefault);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapFix32", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool SetCapFix32(int Cap, double dVal);

		/// <summary>
		/// ItemType and ItemVal are both plain ints, so the caller supplies the item type code
		/// along with the value.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapOneValue", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool SetCapOneValue(int Cap, int ItemType, int ItemVal);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCapFix32R", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool SetCapFix32R(int Cap, int Numerator, int Denominator);

		/// <summary>
		/// pVal is a raw pointer, so the caller must provide memory large enough for the item type
		/// it asks for and must free that memory itself.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCapCurrent", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern bool GetCapCurrent(int Cap, int ItemType, IntPtr pVal);

		/// <summary>
		/// Returns the packed 32-bit fixed-point form as an int; Fix32ToFloat below converts such a
		/// value back to a double.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_ToFix32", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern int ToFix32(double d);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ToFix32R", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern int ToFix32R(int Numerator, int Denominator);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_Fix32ToFloat", ExactSpelling = true, CharSet = CharSet.Ansi)]
		internal static extern double Fix32ToFloat(int nfix);

		#endregion Generic Cap Set/Get/Inquire

		#region TWAIN scanner custom capabilities

		/// <summary>
		/// The file name is converted to ANSI, so characters outside the current code page cannot
		/// be passed intact.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCustomDataToFile", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetCustomDataToFile(string sFilename);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCustomDataFromFile", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetCustomDataFromFile(string sFilename);

		/// <summary>
		/// nbytes is the count the library is told to read from data, since the array arrives
		/// without its length.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetCustomData", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetCustomData([MarshalAs(UnmanagedType.LPArray)] byte[] data, int nbytes);

		/// <summary>
		/// bufsize bounds what the library may write into buffer, and the int result comes back
		/// unchanged.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetCustomData", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetCustomData([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, int bufsize);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_CustomData", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr CustomDataPtr();

        /// <summary>
        /// Same pointer-to-string copy as the other wrappers, returning null for a zero pointer.
        /// </summary>
        internal static string CustomData()
        {
			return Marshal.PtrToStringAnsi(CustomDataPtr());
		}
		#endregion TWAIN scanner custom capabilities

		#region Extended image info

		/// <summary>
		/// Extended-info codes are passed as int to each of the functions below.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsExtendedInfoSupported", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsExtendedInfoSupported();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_EnableExtendedInfo", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool EnableExtendedInfo(int eiCode, bool enabled);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_IsExtendedInfoEnabled", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool IsExtendedInfoEnabled(int eiCode);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_DisableExtendedInfo", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void DisableExtendedInfo();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ExtendedInfoItemCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int ExtendedInfoItemCount(int eiCode);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ExtendedInfoItemType", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int ExtendedInfoItemType(int eiCode);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ExtendedInfoInt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int ExtendedInfoInt(int eiCode, int n);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ExtendedInfoFloat", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern double ExtendedInfoFloat(int eiCode, int n);

		/// <summary>
		/// Bufsize is the only limit the library sees, while the marshaller sizes the real buffer
		/// from the StringBuilder capacity, so the two values must agree.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetExtendedInfoString", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetExtendedInfoString(int eiCode, int n, StringBuilder Buffer, int Bufsize);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_ExtendedInfoString", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr ExtendedInfoStringPtr(int eiCode, int n);

        /// <summary>
        /// Copies the item text selected by eiCode and n into a managed string; a zero pointer
        /// gives null.
        /// </summary>
        public static string ExtendedInfoString(int eiCode, int n)
        {
			return Marshal.PtrToStringAnsi(ExtendedInfoStringPtr(eiCode, n));
		}

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetExtendedInfoFrame", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool GetExtendedInfoFrame(int eiCode, int n, out double L, out double T, out double R, out double B);
		#endregion Extended image info

		#region Generic triplets

        /// <summary>
        /// Passes three int codes and a raw data pointer; the memory behind pData is the caller's
        /// to allocate, size and free. Mgr below has the same form.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_DS", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool DS(int DG, int DAT, int MSG, IntPtr pData);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_Mgr", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool Mgr(int DG, int DAT, int MSG, IntPtr pData);

        [DllImport(dllNamev3, EntryPoint = "TWAIN_BeginAcquireMemory", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool BeginAcquireMemory(IntPtr hwnd, int nRows);

        /// <summary>
        /// Returns a raw IntPtr from the library; this declaration does not say who owns the block
        /// it points to.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_AcquireMemoryBlock", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr AcquireMemoryBlock();

        [DllImport(dllNamev3, EntryPoint = "TWAIN_EndAcquireMemory", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool EndAcquireMemory();
        #endregion Generic triplets

        #region Miscellaneous

        /// <summary>
        /// The timeout is passed as an int count of seconds, and an int comes back from the
        /// library.
        /// </summary>
        [DllImport(dllNamev3, EntryPoint = "TWAIN_SetImageReadyTimeout", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int SetImageReadyTimeout(int nSec);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_AutoClickButton", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void AutoClickButton(string sButtonName);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_BreakModalLoop", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void BreakModalLoop();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_EmptyMessageQueue", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void EmptyMessageQueue();

		[DllImport(dllNamev3, EntryPoint = "TWAIN_BuildName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr BuildNamePtr();

		/// <summary>
		/// Same pointer-to-string copy as the other wrappers; GetBuildName below fills a caller
		/// buffer instead.
		/// </summary>
		public static string BuildName()
        {
			return Marshal.PtrToStringAnsi(BuildNamePtr());
		}

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetBuildName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void GetBuildName(StringBuilder sName);

		/// <summary>
		/// ptwid must point to caller-owned memory large enough for what the library writes.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetSourceIdentity", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetSourceIdentity(IntPtr ptwid);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_GetImageInfo", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int GetImageInfo(IntPtr ptwinfo);

		/// <summary>
		/// Takes int rather than bool; because a bool would also be sent as a 4-byte BOOL, passing
		/// 0 or 1 gives the same bits that false or true would.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_LogFile", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void LogFile(int /*bool*/ fLog);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetLogFolder", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetLogFolder(string sFolder);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_SetLogName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool SetLogName(string sName);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_LogFileName", ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LogFileNamePtr();

        /// <summary>
        /// Copies the log file name through the pointer; a zero pointer gives null.
        /// </summary>
        public static string LogFileName()
        {
			return Marshal.PtrToStringAnsi(LogFileNamePtr());
		}

		[DllImport(dllNamev3, EntryPoint = "TWAIN_WriteToLog", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern void WriteToLog(string sText);

		/// <summary>
		/// The int flag and the int result are passed through unchanged.
		/// </summary>
		[DllImport(dllNamev3, EntryPoint = "TWAIN_SelfTest", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern int SelfTest(int f);

		[DllImport(dllNamev3, EntryPoint = "TWAIN_Blocked", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern bool Blocked();
        #endregion Miscellaneous

		#endregion EZ-TWAIN Open API

		#region Dynamic load
		private const string dllNamev4 = "Eztwain4.dll";
		/// <summary>
		/// Every DllImport in this class names this constant, so all of them bind to a module
		/// called Eztwain3.dll.
		/// </summary>
		private const string dllNamev3 = "Eztwain3.dll";
		/// <summary>
		/// The bare module name GetDllPath returns for a 32-bit process; with no directory in it,
		/// LoadLibrary uses the normal Windows DLL search order.
		/// </summary>
		private const string dllPath = dllNamev3;
		/// <summary>
		/// The subfolder under the given folder where GetDllPath looks in a 64-bit process.
		/// </summary>
		private const string STR_EZTwainx64Folder = "x64";
		/// <summary>
		/// Zero means Initialize has not yet succeeded. Otherwise it holds either the module handle
		/// from LoadLibrary or the marker value 1 from the non-dynamic path, and any nonzero value
		/// makes Initialize return true at once.
		/// </summary>
		private static IntPtr libraryIntPtr = IntPtr.Zero;

		private static string GetDllPath(string folder)
		{
			// Example: folder "lib" in a 64-bit process gives lib\x64\Eztwain3.dll; in a 32-bit
			// process the folder is ignored and the result is just Eztwain3.dll.
			var dllFilePath = Environment.Is64BitProcess ? System.IO.Path.Combine(System.IO.Path.Combine(folder, STR_EZTwainx64Folder), dllNamev3) : dllPath;
			return dllFilePath;
		}

		internal static bool Initialize(string folder, bool @dynamic = false)
		{
			// After any successful call, later calls return true whatever folder or mode they
			// pass. Example: Initialize("lib") followed by Initialize("lib", true) never loads the
			// library by path.
			if (libraryIntPtr != System.IntPtr.Zero) return true;
			if (@dynamic)
            {
				// Loads the library by path before any import is called; Windows matches an
				// already loaded module by its name, so later DllImport lookups of Eztwain3.dll
				// can bind to this copy. LoadLibrary returns zero on failure, which leaves
				// libraryIntPtr at zero, so a later call tries the load again.
				libraryIntPtr = ScanToPDF.Core.Kernel32.NativeMethods.LoadLibrary(GetDllPath(folder));
				if (libraryIntPtr != IntPtr.Zero) return true;
				return false;
			}
            else
            {
				// 1 is not a module handle; it only marks setup as done. The imports then load the
				// library on their first call through the normal search order.
				libraryIntPtr = new IntPtr(1);
				return true;
			}
		}
		#endregion Dynamic load
	}
}
