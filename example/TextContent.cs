namespace Veltabex.Wpf.Example
{
    /// <summary>
    /// A module's content, shown through the DataTemplate in App.xaml.
    /// </summary>
    public class TextContent
    {
        public string Text { get; set; }
    }
}
