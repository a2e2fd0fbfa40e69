using System.Windows;
using System.ComponentModel;


namespace Veltabex.Wpf.MarkupExtensions
{
    /// <summary>
    /// Markup extension giving access to each individual sides if a thicknesses.
    /// </summary>
    public class Padding
    {

        #region Attached dependency : Left

        /// <summary>
        /// Unlike Margin, these work on any type with a Thickness dependency property named
        /// Padding, such as Control or Border; other elements are ignored.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached(
                "Left", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnLeftChanged));

        /// <summary>
        /// Returns the attached value, not the element's current Padding.
        /// </summary>
        public static double GetLeft(DependencyObject obj)
        {
            return (double)obj.GetValue(LeftProperty);
        }

        public static void SetLeft(DependencyObject obj, double value)
        {
            obj.SetValue(LeftProperty, value);
        }

        /// <summary>
        /// With a default of 0, setting 0 on an element that never had it set raises no change, so
        /// an existing left padding stays.
        /// </summary>
        private static void OnLeftChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The descriptor is looked up on every change; null means the element has no usable
            // Padding.
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                // Reading the current padding first keeps sides set by other Padding properties.
                Thickness value = (Thickness)padding.GetValue(d);
                // Writes a local value, which overrides a Padding coming from a style.
                padding.SetValue(d, new Thickness(val, value.Top, value.Right, value.Bottom));
            }
        }

        #endregion

        #region Attached dependency : Right

        public static readonly DependencyProperty RightProperty = DependencyProperty.RegisterAttached(
                "Right", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnRightChanged));

        public static double GetRight(DependencyObject obj)
        {
            return (double)obj.GetValue(RightProperty);
        }

        public static void SetRight(DependencyObject obj, double value)
        {
            obj.SetValue(RightProperty, value);
        }

        private static void OnRightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                Thickness value = (Thickness)padding.GetValue(d);
                padding.SetValue(d, new Thickness(value.Left, value.Top, val, value.Bottom));
            }
        }

        #endregion

        #region Attached dependency : LeftRight

        public static readonly DependencyProperty LeftRightProperty = DependencyProperty.RegisterAttached(
                "LeftRight", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnLeftRightChanged));

        public static double GetLeftRight(DependencyObject obj)
        {
            return (double)obj.GetValue(LeftRightProperty);
        }

        public static void SetLeftRight(DependencyObject obj, double value)
        {
            obj.SetValue(LeftRightProperty, value);
        }

        private static void OnLeftRightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                Thickness value = (Thickness)padding.GetValue(d);
                // Example: Padding 1,2,3,4 with LeftRight 10 becomes 10,2,10,4.
                padding.SetValue(d, new Thickness(val, value.Top, val, value.Bottom));
            }
        }

        #endregion

        #region Attached dependency : Top

        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached(
                "Top", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnTopChanged));

        public static double GetTop(DependencyObject obj)
        {
            return (double)obj.GetValue(TopProperty);
        }

        public static void SetTop(DependencyObject obj, double value)
        {
            obj.SetValue(TopProperty, value);
        }

        private static void OnTopChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                Thickness value = (Thickness)padding.GetValue(d);
                padding.SetValue(d, new Thickness(value.Left, val, value.Right, value.Bottom));
            }
        }

        #endregion

        #region Attached dependency : Bottom

        public static readonly DependencyProperty BottomProperty = DependencyProperty.RegisterAttached(
                "Bottom", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnBottomChanged));

        public static double GetBottom(DependencyObject obj)
        {
            return (double)obj.GetValue(BottomProperty);
        }

        public static void SetBottom(DependencyObject obj, double value)
        {
            obj.SetValue(BottomProperty, value);
        }

        private static void OnBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                Thickness value = (Thickness)padding.GetValue(d);
                padding.SetValue(d, new Thickness(value.Left, value.Top, value.Right, val));
            }
        }

        #endregion

        #region Attached dependency : TopBottom

        public static readonly DependencyProperty TopBottomProperty = DependencyProperty.RegisterAttached(
                "TopBottom", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnTopBottomChanged));

        public static double GetTopBottom(DependencyObject obj)
        {
            return (double)obj.GetValue(TopBottomProperty);
        }

        public static void SetTopBottom(DependencyObject obj, double value)
        {
            obj.SetValue(TopBottomProperty, value);
        }

        private static void OnTopBottomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                Thickness value = (Thickness)padding.GetValue(d);
                padding.SetValue(d, new Thickness(value.Left, val, value.Right, val));
            }
        }

        #endregion

        #region Attached dependency : All

        public static readonly DependencyProperty AllProperty = DependencyProperty.RegisterAttached(
                "All", typeof(double), typeof(Padding),
                new PropertyMetadata(0.0, OnAllChanged));

        public static double GetAll(DependencyObject obj)
        {
            return (double)obj.GetValue(AllProperty);
        }

        public static void SetAll(DependencyObject obj, double value)
        {
            obj.SetValue(AllProperty, value);
        }

        private static void OnAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var padding = GetPaddingProperty(d);
            if (padding != null && e.NewValue is double)
            {
                double val = (double)e.NewValue;
                // Replaces all four sides, so All 8 then Top 4 gives 8,4,8,8, but Top 4 then All 8
                // gives 8,8,8,8.
                padding.SetValue(d, new Thickness(val));
            }
        }

        #endregion


        private static DependencyPropertyDescriptor GetPaddingProperty(DependencyObject d)
        {
            if (d == null)
            {
                return null;
            }

            var dpd = DependencyPropertyDescriptor.FromName("Padding", d.GetType(), d.GetType());
            // The type check lets the handlers cast the value to Thickness without failing.
            if (dpd == null || dpd.PropertyType != typeof(Thickness))
            {
                return null;
            }

            return dpd;
        }
    }

}
