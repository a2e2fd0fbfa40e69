/*
 * ContextMenu subclass that only switches to a default style keyed to its own type and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Veltabex.Wpf.Controls
{
    public class WindowDockMenu : ContextMenu
    {
        static WindowDockMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowDockMenu),
                new FrameworkPropertyMetadata(typeof(WindowDockMenu)));
        }

        public WindowDockMenu()
        {
        }
    }
}
