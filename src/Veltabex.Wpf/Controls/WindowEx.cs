/*
 * Hooks the message loop of a window so that subclasses learn when a move or resize drag begins
 * and ends, through two empty virtual methods that they override.
 */
using System;
using System.Windows;
using Veltabex.Wpf.Interop;

namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// A window that reports when the user starts and ends moving or sizing it.
    /// </summary>
    public class WindowEx : Window
    {
        public NativeWindowHelper Helper { get; protected set; }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HWND first exists here, so the helper and the hook cannot be set up any earlier.
            Helper = new NativeWindowHelper(this);
            Helper.AddWindowHook(WndProcHook);
        }

        IntPtr WndProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Returning zero without setting handled lets every message, these two included, go on
            // to normal processing.
            if (msg == WindowMessages.WM_ENTERSIZEMOVE)
            {
                WndProcHook_OnEnterSizeMove();
            }
            else if (msg == WindowMessages.WM_EXITSIZEMOVE)
            {
                WndProcHook_OnExitSizeMove();
            }
            return IntPtr.Zero;
        }

        protected virtual void WndProcHook_OnEnterSizeMove()
        {
        }

        protected virtual void WndProcHook_OnExitSizeMove()
        {
        }
    }
}
