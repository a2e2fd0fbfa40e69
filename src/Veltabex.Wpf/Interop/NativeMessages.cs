/*
 * Gives Win32 window message identifiers names, for code that handles native window messages. It
 * also defines a structure of animation settings passed to a native call, whose constructor fills
 * in the structure's own size.
 */
using System.Runtime.InteropServices;



namespace Veltabex.Wpf.Interop
{
    public class WindowMessages
    {
        public const int WM_GETMINMAXINFO = 0x0024;

        public const int WM_SYSCOMMAND = 0x0112;

        public const int WM_NCHITTEST = 0x0084;

        public const int WM_ENTERSIZEMOVE = 0x0231;

        public const int WM_EXITSIZEMOVE = 0x0232;

        public const int WM_NCCALCSIZE = 0x0083;

        public const int WM_MOVE = 0x0003;

        public const int WM_MOVING = 0x0216;

        public const int WM_LBUTTONUP = 0x0202;

        public const int WM_NCLBUTTONUP = 0x00A2;

        public const int WM_NCLBUTTONDOWN = 0x00A1;

        public const int WM_CAPTURECHANGED = 0x0215;

        public const int WM_MOUSEMOVE = 0x0200;

        public const int WM_SHOWWINDOW = 0x0018;

    }


    /// <summary>
    /// Native API structure for animation parameters
    /// </summary>
    public struct ANIMATIONINFO
    {
        public uint cbSize;
        public int iMinAnimate;

        /// <summary>
        /// Use this constructor rather than the default one: the default leaves cbSize at 0, and
        /// native calls that read this structure expect cbSize to hold the marshaled size.
        /// </summary>
        public ANIMATIONINFO(int iMinAnimate)
        {
            // Marshal.SizeOf measures the unmanaged layout, which for these two 4-byte fields is 8
            // bytes.
            this.cbSize = (uint)Marshal.SizeOf(typeof(ANIMATIONINFO));
            this.iMinAnimate = iMinAnimate;
        }
    }
}
