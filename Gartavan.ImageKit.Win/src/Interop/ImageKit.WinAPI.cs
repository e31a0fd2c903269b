/*
 * Declares the Windows API calls the library uses: kernel32 global-memory functions and user32
 * touch and gesture functions, plus flag constants. Global memory follows the usual order:
 * GlobalAlloc gives a handle, GlobalLock turns it into a pointer, CopyMemory copies bytes, then
 * GlobalUnlock and GlobalFree release it. Touch and gesture data are read through a handle, which
 * is then closed with the matching Close call. The two gesture-registration functions are reached
 * through managed wrappers that take a ulong.
 */
using System;
using System.Runtime.InteropServices;
using Gartavan.ImageKit.Win;

namespace Gartavan.ImageKit.Win.Interop {
	internal class NativeMethods {
		#region API
		internal const uint Flag0 = 0;
		internal const uint Flag1 = 1;
		internal const uint Flag2 = 2;
		internal const uint Flag3 = 3;

		/// <summary>
		/// Win32 
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GlobalAlloc", ExactSpelling = true)]
		internal static extern IntPtr GlobalAlloc(
			uint uFlags,
			uint dwBytes);

		/// <summary>
		/// Call only after the block has been unlocked; a non-zero return means the free failed.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GlobalFree", ExactSpelling = true)]
		internal static extern IntPtr GlobalFree(IntPtr hMem);

		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report why a zero pointer was returned.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GlobalLock", SetLastError = true)]
		internal static extern IntPtr GlobalLock(IntPtr hMem);

		[DllImport("kernel32.dll", EntryPoint = "GlobalUnlock", SetLastError = true)]
		internal static extern bool GlobalUnlock(IntPtr hMem);

		/// <summary>
		/// Binds RtlMoveMemory under another name; dwBytes must fit in both buffers.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = true)]
		internal static extern void CopyMemory(IntPtr hgDest, IntPtr hgSource, UInt32 dwBytes);

		/// <summary>
		/// 引入Touch 库 
		/// </summary>
		internal const uint TouchWindowFlags = 0x00000000;

		[DllImport("user32", EntryPoint = "RegisterTouchWindow")]
		internal static extern bool RegisterTouchWindow(IntPtr hWnd, uint ulFlags);

		[DllImport("user32", EntryPoint = "UnregisterTouchWindow")]
		internal static extern bool UnregisterTouchWindow(IntPtr hWnd);

		/// <summary>
		/// cbSize is the size of one TOUCHINPUT; [In, Out] copies the filled entries back into the
		/// array.
		/// </summary>
		[DllImport("user32", EntryPoint = "GetTouchInputInfo")]
		internal static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [In, Out] TOUCHINPUT[] pInputs, int cbSize);

		[DllImport("user32", EntryPoint = "CloseTouchInputHandle")]
		internal static extern bool CloseTouchInputHandle(IntPtr hTouchInput);

		/// <summary>
		/// 引入Guesture库
		/// </summary>
		[DllImport("user32", EntryPoint = "RegisterGestureHandlerWindow")]
		private static extern bool RegisterGestureHandlerWindowNative(IntPtr hwnd, uint dwFlags);

		/// <summary>
		/// The cast keeps only the low 32 bits in an unchecked context, so 0x1_0000_0002 is passed
		/// as 2.
		/// </summary>
		internal static bool RegisterGestureHandlerWindow(IntPtr hwnd, ulong dwFlags) {
			return RegisterGestureHandlerWindowNative(hwnd, (uint)dwFlags);
		}

		[DllImport("user32", EntryPoint = "UnregisterGestureHandlerWindow")]
		private static extern bool UnregisterGestureHandlerWindowNative(IntPtr hwnd, uint dwFlags);

		internal static bool UnregisterGestureHandlerWindow(IntPtr hwnd, ulong dwFlags) {
			return UnregisterGestureHandlerWindowNative(hwnd, (uint)dwFlags);
		}

		[DllImport("user32", EntryPoint = "GetGestureInfo")]
		internal static extern bool GetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

		[DllImport("user32", EntryPoint = "CloseGestureInfoHandle")]
		internal static extern bool CloseGestureInfoHandle(IntPtr hGestureInfo);

		[DllImport("user32", EntryPoint = "GetMessageExtraInfo")]
		internal static extern int GetMessageExtraInfo();

		#endregion
	}
}
