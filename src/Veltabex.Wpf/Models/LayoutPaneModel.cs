namespace Veltabex.Wpf.Models
{
    /// <summary>
    /// Saved state of one pane: its modules and which one is current.
    /// </summary>
    public class LayoutPaneModel : ILayoutItemModel
    {
        /// <summary>
        /// Id of the current module.
        /// </summary>
        public string ModuleId { get; set; }

        /// <summary>
        /// Ids of the pane's modules, joined by commas.
        /// </summary>
        public string Modules { get; set; }
    }
}
