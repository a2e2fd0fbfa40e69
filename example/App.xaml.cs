using System.Windows;

namespace Veltabex.Wpf.Example
{
    public partial class App : Application
    {
    }
}
