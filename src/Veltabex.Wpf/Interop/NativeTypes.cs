using System;
using System.Runtime.InteropServices;

namespace Veltabex.Wpf.Interop
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Native MARGINS structure for DwmExtendFrameIntoClientArea
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Margins
    {
        public int leftWidth;
        public int rightWidth;
        public int topHeight;
        public int bottomHeight;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public SW showCmd;
        public POINT ptMinPosition;
        public POINT ptMaxPosition;
        public RECT rcNormalPosition;

        public static WINDOWPLACEMENT Default
        {
            get { return new WINDOWPLACEMENT { length = Marshal.SizeOf(typeof(WINDOWPLACEMENT)) }; }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public class MONITORINFO
    {
        public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
        public RECT rcMonitor;
        public RECT rcWork;
        public int dwFlags;
    }

    public enum GWL
    {
        STYLE = -16
    }

    public enum SPI : uint
    {
        SPI_GETANIMATION = 0x0048
    }

    [Flags]
    public enum SPIF
    {
        None = 0
    }

    public enum MonitorOptions : uint
    {
        MONITOR_DEFAULTTOPRIMARY = 0x00000001
    }

    /// <summary>
    /// Window styles, passed through from the caller.
    /// </summary>
    [Flags]
    public enum WS : uint
    {
    }

    /// <summary>
    /// SetWindowPos flags, passed through from the caller.
    /// </summary>
    [Flags]
    public enum SWP : uint
    {
    }

    /// <summary>
    /// ShowWindow commands, passed through from the caller.
    /// </summary>
    public enum SW
    {
    }

    /// <summary>
    /// RedrawWindow flags, passed through from the caller.
    /// </summary>
    [Flags]
    public enum RedrawWindowFlags : uint
    {
    }
}
