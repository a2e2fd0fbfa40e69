/*
 * TextBox with its own Text property that selects all on a triple click and drops its selection
 * when any window gets a left mouse press or Escape. The last instance whose selection changed is
 * kept in static _current, and class handlers registered on Window call its CancelSelection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veltabex.Wpf.Controls;

public class TextBlockEx : TextBox
{
    private static TextBlockEx _current;

    static TextBlockEx()
    {
        EventManager.RegisterClassHandler(
            typeof(Window),
            PreviewMouseDownEvent,
            new MouseButtonEventHandler(OnPreviewMouseDown)
        );

        EventManager.RegisterClassHandler(
            typeof(Window),
            PreviewKeyDownEvent,
            new KeyEventHandler(OnPreviewKeyDown)
        );

        DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBlockEx),
            new FrameworkPropertyMetadata(typeof(TextBlockEx)));

        // The new metadata keeps TextBox's default value, animation flag and update trigger, but
        // its options are only Journal.
        var tbDefMetadata = (FrameworkPropertyMetadata)TextBox.TextProperty.GetMetadata(typeof(TextBox));

        var tbMetadata = new FrameworkPropertyMetadata(tbDefMetadata.DefaultValue, FrameworkPropertyMetadataOptions.Journal, OnTextChanged,
            null, tbDefMetadata.IsAnimationProhibited, tbDefMetadata.DefaultUpdateSourceTrigger);

        TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(TextBlockEx), tbMetadata);
    }

    /// <summary>
    /// The value goes to TextBox.Text through the TextBox-typed variable, not to the Text declared
    /// here, so the displayed text follows this property.
    /// </summary>
    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var txt = d as TextBox;
        if (d != null)
        {
            txt.Text = e.NewValue as string;
        }
    }

    public static readonly new DependencyProperty TextProperty;

    public new string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        // ClickCount 3 marks a triple click.
        if (e.ClickCount == 3)
        {
            SelectAll();
        }

        base.OnMouseDown(e);
    }

    protected override void OnSelectionChanged(RoutedEventArgs e)
    {
        // Any selection change makes this the box whose selection the next press or Escape clears;
        // _current is never set back to null.
        _current = this;
        base.OnSelectionChanged(e);
    }

    static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Preview handlers on windows run before the pressed element's own handling, so a press
        // inside this box first clears its selection and then proceeds normally.
        if (_current != null && e.LeftButton == MouseButtonState.Pressed)
        {
            _current.CancelSelection();
        }
    }

    static void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape && _current != null)
        {
            _current.CancelSelection();
        }
    }

    public void CancelSelection()
    {
        Select(0, 0);
    }
}
