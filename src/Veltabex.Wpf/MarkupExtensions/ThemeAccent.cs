/*
 * Attaches an accent name to an element through an attached string property and passes each change
 * to the shared ThemeManager instance. A non-null name is sent to SetAccent, and clearing the name
 * to null calls UnsetAccent. Elements that are not a FrameworkElement keep the stored name without
 * reaching the manager.
 */
using System.Windows;
using System.Windows.Controls;


namespace Veltabex.Wpf.MarkupExtensions
{
    public class ThemeAccent
    {

        #region Attached dependency : Name

        /// <summary>
        /// The default is null, so assigning null to a never-set name raises no callback.
        /// UnsetAccent runs only after a non-null name was assigned and then removed.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.RegisterAttached(
                "Name", typeof(string), typeof(ThemeAccent),
                new PropertyMetadata(default(string), OnNameChanged));

        public static string GetName(DependencyObject obj)
        {
            return (string)obj.GetValue(NameProperty);
        }

        public static void SetName(DependencyObject obj, string value)
        {
            obj.SetValue(NameProperty, value);
        }

        private static void OnNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement)
            {
                FrameworkElement element = (d as FrameworkElement);
                if (e.NewValue == null)
                {
                    Theming.ThemeManager.Instance.UnsetAccent(element);
                }
                else if (e.NewValue is string)
                {
                    Theming.ThemeManager.Instance.SetAccent(element, (string)e.NewValue);
                }
            }
        }

        #endregion
    }
}
