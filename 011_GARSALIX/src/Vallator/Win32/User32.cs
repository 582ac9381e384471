using System;
using System.Runtime.InteropServices;

namespace Win32Interop.User32
{
	/// <summary>
	/// Commands of ShowWindow/ShowWindowAsync.
	/// </summary>
	public enum ShowWindowCommands
	{
		Hide = 0,
		Normal = 1,
		ShowMinimized = 2,
		Maximize = 3,
		ShowNoActivate = 4,
		Show = 5,
		Minimize = 6,
		ShowMinNoActive = 7,
		ShowNA = 8,
		Restore = 9,
		ShowDefault = 10,
		ForceMinimize = 11
	}

	/// <summary>
	/// Window messages sent between instances.
	/// </summary>
	public enum WindowsMessages : uint
	{
		COPYDATA = 0x004A
	}

	/// <summary>
	/// Data passed with WM_COPYDATA.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct COPYDATASTRUCT
	{
		public nint dwData;
		public int cbData;
		public IntPtr lpData;
	}

	public static class NativeMethods
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsIconic(IntPtr hWnd);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, WindowsMessages msg, IntPtr wParam, IntPtr lParam);
	}
}

namespace System.Windows.Win32API
{
	public static class User32
	{
		/// <summary>
		/// Cursor position of the last message read, x in the low word and y in the high word.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetMessagePos();

		/// <summary>
		/// Time of the last message read, in milliseconds since the system started.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetMessageTime();
	}

	public static class Kernel32
	{
		[DllImport("kernel32.dll")]
		public static extern IntPtr GlobalFree(IntPtr hMem);
	}
}
