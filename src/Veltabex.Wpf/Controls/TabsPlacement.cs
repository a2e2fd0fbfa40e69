namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// Where tabs sit; only TitleBar also affects when the title shows.
    /// </summary>
    public enum TabsPlacement
    {
        Top,
        Bottom,

        /// <summary>
        /// Tabs stand in the title bar; the title shows only while there are fewer than two modules.
        /// </summary>
        TitleBar
    }
}
