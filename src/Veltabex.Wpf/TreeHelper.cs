using System.Windows;
using System.Windows.Media;

namespace Veltabex.Wpf
{
    public static class TreeHelper
    {
        /// <summary>
        /// Returns the child itself or its nearest visual ancestor that is a T.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : class
        {
            while (child != null && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }

        /// <summary>
        /// Returns the nearest visual ancestor of the child that is a T.
        /// </summary>
        public static T FindVisualParentSelfOmit<T>(DependencyObject child) where T : class
        {
            return child == null ? null : FindVisualParent<T>(VisualTreeHelper.GetParent(child));
        }

        /// <summary>
        /// As FindVisualParent, going on through the logical parent where an element has no visual parent.
        /// </summary>
        public static T FindVisualParentEx<T>(DependencyObject child) where T : class
        {
            while (child != null && !(child is T))
            {
                child = (child is Visual ? VisualTreeHelper.GetParent(child) : null) ?? LogicalTreeHelper.GetParent(child);
            }
            return child as T;
        }
    }
}
