namespace Veltabex.Wpf.Models
{
    /// <summary>
    /// What the application registers for each kind of module, handed in through Layout.ModuleRegistrations.
    /// </summary>
    public interface IModuleRegistration
    {
        string Id { get; }

        string Title { get; }

        double DefaultWidth { get; }

        double DefaultHeight { get; }

        object CreateContent();
    }
}
