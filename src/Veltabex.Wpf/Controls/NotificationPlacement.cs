/*
 * Lists eight placements for notifications; no behaviour is attached here.
 */
namespace Veltabex.Wpf.Controls;

public enum NotificationPlacement
{
    LeftBottom,
    LeftTop,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    RightTop,
    RightBottom
}
