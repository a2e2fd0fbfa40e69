using System.Windows;
using System.Windows.Media;

namespace Veltabex.Wpf.Theming
{
    /// <summary>
    /// Puts an accent brush into an element's resources; the library's templates draw their accent
    /// through a DynamicResource on AccentBrushKey.
    /// </summary>
    public class ThemeManager
    {
        public static readonly ComponentResourceKey AccentBrushKey
            = new ComponentResourceKey(typeof(ThemeManager), "AccentBrush");

        public static ThemeManager Instance { get; } = new ThemeManager();

        public void SetAccent(FrameworkElement element, string name)
        {
            var color = (Color)ColorConverter.ConvertFromString(name);
            element.Resources[AccentBrushKey] = new SolidColorBrush(color);
        }

        public void UnsetAccent(FrameworkElement element)
        {
            element.Resources.Remove(AccentBrushKey);
        }
    }
}
