using System.Windows;

namespace Veltabex.Wpf.Interop
{
    /// <summary>
    /// Converts screen pixels to device-independent units of a window's presentation source.
    /// </summary>
    public class DpiHelper
    {
        readonly Window _window;

        public DpiHelper(Window window)
        {
            _window = window;
        }

        public Point FromScreen(Point pt)
        {
            return PresentationSource.FromVisual(_window).CompositionTarget.TransformFromDevice.Transform(pt);
        }
    }
}
