/*
 * Wraps one native window handle and its HwndSource behind instance methods that pass the handle
 * to WinImports. Static helpers cover the cursor, monitors and the system animation setting. Build
 * it from a WPF Window whose HWND already exists, or through FindWindow. Depending on the call, a
 * failure comes back as false, null or an empty value.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Interop;

namespace Veltabex.Wpf.Interop
{
	public class NativeWindowHelper
	{
		public HwndSource Source
		{
			get;
			protected set;
		}

		public IntPtr Handle
		{
			get;
			protected set;
		}

		public NativeWindowHelper(Window wnd)
		{
			// Before the window's source is initialised, WindowInteropHelper gives a zero handle,
			// so build this in OnSourceInitialized or later.
			if (wnd == null)
			{
				throw new ArgumentNullException();
			}
			WindowInteropHelper wih = new WindowInteropHelper(wnd);
			Handle = wih.Handle;
			Source = HwndSource.FromHwnd(Handle);
		}

		private NativeWindowHelper(IntPtr handle)
		{
			Handle = handle;
			// FindWindow yields zero when no window matches, and then Source stays null.
			if (handle != IntPtr.Zero)
				Source = HwndSource.FromHwnd(handle);
		}

		/// <summary>
		/// Adds a shadow to a window
		/// </summary>
		public void ApplyWindowShadow()
		{
			int val = 2;
			WinImports.DwmSetWindowAttribute(Handle, 2, ref val, 4);

			Margins m = new Margins()
			{
				bottomHeight = -1,
				leftWidth = -1,
				rightWidth = -1,
				topHeight = -1
			};
			// Margins of -1 extend the DWM frame across the whole client area.
			WinImports.DwmExtendFrameIntoClientArea(Handle, ref m);
		}

		public static Point GetCursorPos()
		{
			POINT pt;
			if (WinImports.GetCursorPos(out pt))
			{
				return new Point(pt.x, pt.y);
			}
			// A failed call gives the point (0, 0).
			return new Point();
		}

		public void AddWindowHook(HwndSourceHook hook)
		{
			Source.AddHook(hook);
		}

		public void RemoveWindowHook(HwndSourceHook hook)
		{
			// Looks the source up again from the handle instead of using Source.
			HwndSource.FromHwnd(Handle).RemoveHook(hook);
		}

		public IntPtr SendMessage(int msg, IntPtr wParam, IntPtr lParam)
		{
			return WinImports.SendMessage(Handle, msg, wParam, lParam);
		}

		public bool PostMessage(uint msg, IntPtr wParam, IntPtr lParam)
		{
			return WinImports.PostMessage(Handle, msg, wParam, lParam);
		}

		[SecurityCritical]
		public bool ModifyStyle(WS removeStyle, WS addStyle)
		{
			Int64 dwStyle = WinImports.GetWindowLongPtr(Handle, GWL.STYLE).ToInt64();
			// Clears the removed bits, then sets the added ones: a style of 0x0F with 0x03 removed
			// and 0x10 added gives 0x1C. An unchanged style returns false and is not written.
			Int64 dwNewStyle = (dwStyle & ~(UInt32)removeStyle) | (UInt32)addStyle;
			if (dwNewStyle == dwStyle)
				return false;
			WinImports.SetWindowLongPtr(Handle, GWL.STYLE, (IntPtr)dwNewStyle);
			return true;
		}

		public static bool IsMinimizeRestoreAnimationEnabled()
		{
			var info = new ANIMATIONINFO(0);
			// SystemParametersInfo fills info in place; a non-zero iMinAnimate means minimise and
			// restore are animated.
			WinImports.SystemParametersInfo(SPI.SPI_GETANIMATION, info.cbSize, ref info, SPIF.None);
			return info.iMinAnimate != 0;
		}

		public void SetWindowPos(IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SWP uFlags)
		{
			WinImports.SetWindowPos(Handle, hWndInsertAfter, x, y, cx, cy, uFlags);
		}

		public WINDOWPLACEMENT? GetWindowPlacement()
		{
			// Default presets length, which GetWindowPlacement needs set; null means the call
			// failed.
			var placement = WINDOWPLACEMENT.Default;
			bool success = WinImports.GetWindowPlacement(Handle, ref placement);
			if (!success)
			{
				return null;
			}
			return placement;
		}

		public bool SetWindowPlacement(WINDOWPLACEMENT placement)
		{
			return WinImports.SetWindowPlacement(Handle, ref placement);
		}

		/// <summary>
		/// Returns the monitor that a window is currently on.
		/// </summary>
		public IntPtr MonitorFromWindow(MonitorOptions flags)
		{
			return WinImports.MonitorFromWindow(Handle, flags);
		}

		/// <summary>
		/// Returns the monitor that a rect is on.
		/// </summary>
		public static IntPtr MonitorFromRect(RECT r, MonitorOptions flags)
		{
			return WinImports.MonitorFromRect(ref r, flags);
		}

		public static IntPtr GetPrimaryMonitor()
		{
			// A null window matches no monitor, so the flag makes the call return the primary one.
			return WinImports.MonitorFromWindow(IntPtr.Zero, MonitorOptions.MONITOR_DEFAULTTOPRIMARY);
		}

		public static MONITORINFO GetMonitorInfo(IntPtr monitor)
		{
			// cbSize is preset by the field initialiser; null means the call failed.
			MONITORINFO info = new MONITORINFO();
			return WinImports.GetMonitorInfo(monitor, info) ? info : null;
		}

		public RECT GetWindowRect()
		{
			RECT r;
			WinImports.GetWindowRect(Handle, out r);
			return r;
		}

		public bool ShowWindowAsync(SW showCommand)
		{
			return WinImports.ShowWindowAsync(Handle, showCommand);
		}

		public IntPtr GetSystemMenu(bool bRevert)
		{
			return WinImports.GetSystemMenu(Handle, bRevert);
		}

		public Int32 TrackPopupMenuEx(IntPtr hmenu, uint flags, int x, int y, IntPtr lptpm)
		{
			// This window owns the popup menu.
			return WinImports.TrackPopupMenuEx(hmenu, flags, x, y, Handle, lptpm);
		}

		public RECT? GetClientRect()
		{
			RECT r;
			// Null means the call failed.
			if (WinImports.GetClientRect(Handle, out r))
				return r;
			return null;
		}

		public static NativeWindowHelper FindWindow(string className, string windowName)
		{
			return new NativeWindowHelper(WinImports.FindWindow(className, windowName));
		}

		public bool MoveWindow(int X, int Y, int nWidth, int nHeight, bool bRepaint)
		{
			return WinImports.MoveWindow(Handle, X, Y, nWidth, nHeight, bRepaint);
		}


		public bool RedrawWindow(ref RECT lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags)
		{
			return WinImports.RedrawWindow(Handle, ref lprcUpdate, hrgnUpdate, flags);
		}
	}
}
