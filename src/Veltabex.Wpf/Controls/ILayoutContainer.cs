namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// A parent of layout items: Layout and LayoutSplit.
    /// </summary>
    public interface ILayoutContainer
    {
        void Close(LayoutItem item);

        /// <summary>
        /// Puts newItem where oldItem was, for example a new split around a pane.
        /// </summary>
        void Replace(LayoutItem oldItem, LayoutItem newItem);
    }
}
