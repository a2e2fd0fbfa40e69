/*
 * Menu item that starts collapsed and, when it sits in a ContextMenu, tidies that menu's
 * separators each time the menu opens.
 */
using System.Windows;
using System.Windows.Controls;

namespace Veltabex.Wpf.Controls;

public class SmartMenuItem : MenuItem
{
    ItemsControl _parent;

    protected override void OnInitialized(System.EventArgs e)
    {
        // Collapsed before base initialization, so the item never shows as a visible entry.
        Visibility = Visibility.Collapsed;

        base.OnInitialized(e);
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
        base.OnVisualParentChanged(oldParent);
        // Only a ContextMenu ancestor gets the Opened hook; with another ItemsControl, separators
        // are tidied only through an explicit HideOddSeparators call.
        _parent = TreeHelper.FindVisualParentSelfOmit<ItemsControl>(this);
        if (_parent != null)
        {
            var parentMenu = _parent as ContextMenu;
            if (parentMenu != null)
            {
                parentMenu.Opened += OnMenuOpened;
            }
        }
    }

    private void OnMenuOpened(object sender, RoutedEventArgs e)
    {
        HideOddSeparators();
    }

    /// <summary>
    /// Walks the items with count as the number left. For A, Sep1, Sep2, B, Sep3: Sep1 stays
    /// visible, Sep2 is collapsed as a repeat, B resets the state, and Sep3 is collapsed as last.
    /// For A, Sep1, hidden X, Sep2: X is not visible so state stays, and Sep2, being last,
    /// collapses itself and Sep1. Non-UIElement items count as visible content.
    /// </summary>
    public void HideOddSeparators()
    {
        bool firstFound = false;

        if (_parent == null) return;

        int count = _parent.Items.Count;

        Separator sep = null;

        foreach (var item in _parent.Items)
        {
            count--;
            var element = item as UIElement;

            if (element is Separator)
            {
                if (firstFound || count == 0)
                {
                    element.Visibility = Visibility.Collapsed;
                    if (count == 0 && sep != null)
                    {
                        sep.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    sep = element as Separator;
                    element.Visibility = Visibility.Visible;
                    firstFound = true;
                }
            }
            else if (element == null || element.IsVisible)
            {
                firstFound = false;
                sep = null;
            }
        }
    }
}
