namespace Veltabex.Wpf.Models
{
    /// <summary>
    /// A saved layout item, as LayoutItem.ToModel returns it.
    /// </summary>
    public interface ILayoutItemModel
    {
    }
}
