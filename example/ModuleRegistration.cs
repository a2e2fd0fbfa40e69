using Veltabex.Wpf.Models;

namespace Veltabex.Wpf.Example
{
    /// <summary>
    /// One kind of module: a text with a title.
    /// </summary>
    public class ModuleRegistration : IModuleRegistration
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public double DefaultWidth { get; set; } = 400;

        public double DefaultHeight { get; set; } = 300;

        public object CreateContent()
        {
            return new TextContent { Text = Title };
        }
    }
}
