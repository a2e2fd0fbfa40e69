namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// Names the line that divides the two items, not the direction they line up in.
    /// </summary>
    public enum LayoutSplitOrientation
    {
        /// <summary>
        /// First above Second.
        /// </summary>
        Horizontal,

        /// <summary>
        /// First left of Second.
        /// </summary>
        Vertical
    }
}
