/*
 * Hosts a tree of LayoutItem nodes as its Content and hands itself to every node through Init
 * whenever Content is set. Split wraps the current content and a new item into a half-and-half
 * split. Close and Replace act only on the root item, so deeper changes go through LayoutSplit.
 * Changes in visibility, or in the state of the owning window, are passed down the tree through
 * UpdateIsShown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Veltabex.Wpf.Models;

namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// The root of a docking layout: a tree of panes and splits.
    /// </summary>
    [ContentProperty("Content")]
    [TemplatePart(Name = "PART_Layout", Type = typeof(Panel))]
    public class Layout : Control, ILayoutContainer
    {
        public static readonly RoutedEvent LayoutCloseEvent = EventManager.RegisterRoutedEvent(
            "LayoutClose", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Layout));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(LayoutItem), typeof(Layout),
                new PropertyMetadata(OnContentChanged));

        /// <summary>
        /// The window whose StateChanged is hooked; it is kept so the hook can be moved when the
        /// layout is loaded again.
        /// </summary>
        Window _window;

        static Layout()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Layout),
                new FrameworkPropertyMetadata(typeof(Layout)));
        }

        public Layout()
        {
            IsVisibleChanged += (s, e) => UpdateIsShown();
            Loaded += Layout_Loaded;
        }

        public LayoutItem Content
        {
            get { return (LayoutItem)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = e.NewValue as LayoutItem;
            if (item != null)
            {
                // Init passes this Layout down to every descendant; clearing Content does nothing
                // to the old item.
                item.Init((Layout)d);
            }
        }

        /// <summary>
        /// The panel that fills the layout.
        /// </summary>
        public Panel LayoutElement { get; protected set; }

        public IEnumerable<IModuleRegistration> ModuleRegistrations { get; set; }

        public Window ParentWindow
        {
            get { return Window.GetWindow(this); }
        }

        public bool IsShown
        {
            get { return IsVisible; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            LayoutElement = Template.FindName("PART_Layout", this) as Panel;
        }

        public LayoutWindow CreateWindow(object module)
        {
            return new LayoutWindow(this, module);
        }

        public void Split(LayoutSplitOrientation orientation, int ix, LayoutItem item)
        {
            var content = Content;
            var split = new LayoutSplit();
            split.Orientation = orientation;
            // An ix of 0 puts item first; any other ix puts it second. The split is built with no
            // Layout set, so its children get Init only once Content is set.
            split.First = ix == 0 ? item : content;
            split.Second = ix == 0 ? content : item;
            split.FirstSize = new GridLength(50, GridUnitType.Star);
            split.SecondSize = new GridLength(50, GridUnitType.Star);
            Content = split;
        }

        public void Close(LayoutItem item)
        {
            // Only the root item can be closed here, and closing it leaves the layout empty.
            if (Content == item)
            {
                Content = null;
            }
        }

        public void Replace(LayoutItem oldItem, LayoutItem newItem)
        {
            if (Content == oldItem)
            {
                Content = newItem;
            }
        }

        void Layout_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, so the previous window's handler is removed before
            // the current one is hooked. Outside a window, ParentWindow is null and nothing is
            // hooked.
            if (_window != null)
            {
                _window.StateChanged -= Window_StateChanged;
            }
            _window = ParentWindow;
            if (_window != null)
            {
                _window.StateChanged += Window_StateChanged;
            }
        }

        void Window_StateChanged(object sender, EventArgs e)
        {
            UpdateIsShown();
        }

        void UpdateIsShown()
        {
            if (Content != null)
            {
                Content.UpdateIsShown();
            }
        }
    }
}
