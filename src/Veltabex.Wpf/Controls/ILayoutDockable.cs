namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// What DockNavigator docks: a pane or a floating window.
    /// </summary>
    public interface ILayoutDockable
    {
        Layout Layout { get; }

        /// <summary>
        /// Moves the item out of its layout into a floating window and returns that window.
        /// </summary>
        LayoutWindow Undock();
    }
}
