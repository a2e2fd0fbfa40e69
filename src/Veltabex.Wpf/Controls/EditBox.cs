/*
 * TextBox that clears its text when the templated PART_BtnReset button is clicked or, while
 * ResetOnEscKey is true (its default), when Escape is pressed. PlaceholderText defaults to
 * "Search..." for the template to show.
 */
using System.Windows;
using System.Windows.Input;

namespace Veltabex.Wpf.Controls;

public class EditBox : System.Windows.Controls.TextBox
{
    /// <summary>
    /// Reset button from the current template; null when PART_BtnReset is absent or is not a
    /// PathButton, in which case only Escape clears the text.
    /// </summary>
    PathButton _btnReset;
    public static readonly DependencyProperty ResetOnEscKeyProperty
        = DependencyProperty.Register(
            nameof(ResetOnEscKey), typeof(bool), typeof(EditBox),
            new PropertyMetadata(true)
        );

    public static readonly DependencyProperty PlaceholderTextProperty
        = DependencyProperty.Register(nameof(PlaceholderText), typeof(string), typeof(EditBox),
            new PropertyMetadata("Search..."));

    static EditBox()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(EditBox),
            new FrameworkPropertyMetadata(typeof(EditBox)));
    }

    public bool ResetOnEscKey
    {
        get => (bool)GetValue(ResetOnEscKeyProperty);
        set => SetValue(ResetOnEscKeyProperty, value);
    }

    public string PlaceholderText
    {
        get => (string)GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Detaching from the previous template's button first keeps a reapplied template from
        // leaving an extra live Click handler.
        if (_btnReset != null)
        {
            _btnReset.Click -= BtnReset_Click;
        }

        _btnReset = Template.FindName("PART_BtnReset", this) as PathButton;
        if (_btnReset != null)
        {
            _btnReset.Click += BtnReset_Click;
        }
    }

    private void BtnReset_Click(object sender, RoutedEventArgs e)
    {
        ResetText();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Handled is set before the base call, so the base TextBox receives Escape already marked
        // handled.
        if (e.Key == Key.Escape && ResetOnEscKey)
        {
            ResetText();
            e.Handled = true;
        }

        base.OnKeyDown(e);
    }

    private void ResetText()
    {
        Text = "";
    }
}
