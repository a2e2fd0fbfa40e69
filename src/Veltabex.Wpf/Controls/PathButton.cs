/*
 * Button whose template draws a Path; PathStyle and Fill are dependency properties for that
 * template to bind, and the default style is keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Veltabex.Wpf.Controls;

[TemplatePart(Name = "PART_Path", Type = typeof(Path))]
public class PathButton : Button
{
    Path _path;
    public static readonly DependencyProperty PathStyleProperty
        = DependencyProperty.Register(nameof(PathStyle), typeof(Style), typeof(PathButton),
            new PropertyMetadata());

    public static readonly DependencyProperty FillProperty
        = DependencyProperty.Register(nameof(Fill), typeof(Brush), typeof(PathButton),
            new PropertyMetadata());

    static PathButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PathButton),
            new FrameworkPropertyMetadata(typeof(PathButton)));
    }

    public Style PathStyle
    {
        get => (Style)GetValue(PathStyleProperty);
        set => SetValue(PathStyleProperty, value);
    }

    public Brush Fill
    {
        get => (Brush)GetValue(FillProperty);
        set => SetValue(FillProperty, value);
    }

    public PathButton()
    {
    }

    /// <summary>
    /// Stores the template's PART_Path part; _path is null when the part is missing or is not a
    /// Path.
    /// </summary>
    public override void OnApplyTemplate()
    {
        _path = Template.FindName("PART_Path", this) as Path;
    }
}
