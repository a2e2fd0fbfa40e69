/*
 * Lists five places a pane title bar may take; values only.
 */
namespace Veltabex.Wpf.Controls
{
    public enum PaneTitleBarPlacement
    {
        Top,
        TopLeft,
        TopBottom,
        Right,
        Bottom
    }
}
