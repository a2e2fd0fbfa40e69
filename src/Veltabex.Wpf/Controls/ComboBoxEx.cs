/*
 * Makes Home and End in an editable combo box move the caret to the ends of the text and scroll
 * there, and keeps both keys from reaching the ComboBox. The handler moves to the new editable
 * TextBox each time a template is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veltabex.Wpf.Controls;

public class ComboBoxEx : ComboBox
{
    private TextBox _textBox;

    static ComboBoxEx()
    {
        // Reuses the ComboBox theme style, whose template supplies PART_EditableTextBox.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBoxEx), new FrameworkPropertyMetadata(typeof(ComboBox)));
    }

    public ComboBoxEx()
    { }



    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Unhooks the old text box first, so a re-applied template leaves no handler behind.
        Detach();
        this._textBox = base.Template.FindName("PART_EditableTextBox", this) as TextBox;
        Attach();
    }

    private void Attach()
    {
        if (_textBox != null)
        {
            _textBox.PreviewKeyDown += _textBox_KeyDown;
        }
    }

    private void Detach()
    {
        if (this._textBox != null)
        {
            this._textBox.PreviewKeyDown -= _textBox_KeyDown;
        }
    }

    private void _textBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.End)
        {
            if (_textBox.Text != null)
            {
                _textBox.CaretIndex = _textBox.Text.Length;
                _textBox.ScrollToHorizontalOffset(Double.MaxValue);
            }
            e.Handled = true;
        }
        else if (e.Key == Key.Home)
        {
            if (_textBox.Text != null)
            {
                _textBox.CaretIndex = 0;
                _textBox.ScrollToHorizontalOffset(0);
            }
            e.Handled = true;
        }
    }
}
