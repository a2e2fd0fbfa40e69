/*
 * Title bar control for a pane that pushes its Content into the template's PART_Content host and
 * opens its own ContextMenu when the DockMenu command runs. Both a Content change and template
 * application call InitContent, so the content appears whichever happens last. At template time it
 * also finds the enclosing LayoutPane.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Veltabex.Wpf.Controls
{
    [TemplatePart(Name = "PART_Content", Type = typeof(ContentControl))]
    [ContentProperty(nameof(Content))]
    public class PaneTitleBar : Control
    {
        public static readonly ComponentResourceKey TitleTemplateKey
            = new ComponentResourceKey(typeof(PaneTitleBar),
                "PaneTitleBar.TitleTemplateKey");

        public static readonly ComponentResourceKey TitleVertTemplateKey
            = new ComponentResourceKey(typeof(PaneTitleBar),
                "PaneTitleBar.TitleVertTemplateKey");

        public static readonly DependencyProperty ContentProperty
            = DependencyProperty.Register(nameof(Content), typeof(object), typeof(PaneTitleBar),
                new PropertyMetadata(OnContentChanged)
            );

        /// <summary>
        /// Static property callback that forwards to the instance method.
        /// </summary>
        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PaneTitleBar)d).OnContentChanged();
        }

        protected void OnContentChanged()
        {
            InitContent();
        }

        static PaneTitleBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PaneTitleBar),
                new FrameworkPropertyMetadata(typeof(PaneTitleBar)));
        }

        public PaneTitleBar()
        {
            // The binding makes this bar handle DockMenu when the command is routed through it,
            // from the bar itself or a descendant.
            CommandBindings.Add(new System.Windows.Input.CommandBinding(LayoutWindowCommands.DockMenu, OnDockMenuCommand));
        }

        private void OnDockMenuCommand(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (ContextMenu != null)
            {
                // Setting the placement target opens the menu relative to this bar.
                ContextMenu.PlacementTarget = this;
                ContextMenu.IsOpen = true;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Pane is null when no LayoutPane is above the bar in the visual tree.
            Pane = TreeHelper.FindVisualParent<LayoutPane>(this);

            var oldContent = _content;

            _content = GetTemplateChild("PART_Content") as ContentControl;

            // A template without a ContentControl named PART_Content is rejected outright.
            if (_content == null)
            {
                throw new Exception("PART_Content is missing or is not ContentControl");
            }

            // Clearing the old host when the template changes frees the content, since a UIElement
            // cannot be the content of two hosts at once.
            if (oldContent != null && oldContent != _content)
            {
                oldContent.Content = null;
            }

            InitContent();
        }

        protected void InitContent()
        {
            if (_content != null)
            {
                _content.Content = Content;
            }
        }

        public ContentControl _content { get; protected set; }

        public LayoutPane Pane { get; protected set; }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        protected override void OnMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // The bar takes focus before the base right-button handling runs.
            Focus();
            base.OnMouseRightButtonDown(e);
        }
    }
}
