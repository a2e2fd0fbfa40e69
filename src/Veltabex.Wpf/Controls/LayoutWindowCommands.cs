/*
 * Defines five routed UI commands for layout windows, each owned by this class and carrying a
 * display text and a name. They do nothing until some element binds a handler to them through a
 * CommandBinding.
 */
using System.Windows.Input;

namespace Veltabex.Wpf.Controls
{
    public static class LayoutWindowCommands
    {
        public static readonly RoutedUICommand Close
            = new RoutedUICommand("Close", "Close", typeof(LayoutWindowCommands));

        public static readonly RoutedUICommand Undock
            = new RoutedUICommand("Undock", "Undock", typeof(LayoutWindowCommands));

        public static readonly RoutedUICommand Open
            = new RoutedUICommand("Open", "Open", typeof(LayoutWindowCommands));

        public static readonly RoutedUICommand Dock
            = new RoutedUICommand("Dock", "Dock", typeof(LayoutWindowCommands));

        public static readonly RoutedUICommand DockMenu
            = new RoutedUICommand("Dock menu", "DockMenu", typeof(LayoutWindowCommands));
    }
}
