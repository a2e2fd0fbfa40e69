using Veltabex.Wpf.Controls;

namespace Veltabex.Wpf.Models
{
    public class LayoutSplitModel : ILayoutItemModel
    {
        public LayoutSplitOrientation Orientation { get; set; }

        /// <summary>
        /// Star weight of First.
        /// </summary>
        public double FirstSize { get; set; }

        /// <summary>
        /// Star weight of Second.
        /// </summary>
        public double SecondSize { get; set; }

        public ILayoutItemModel First { get; set; }

        public ILayoutItemModel Second { get; set; }
    }
}
