/*
 * A binary node of the layout tree that holds two items with star-sized weights. It is built in
 * code or recursively from a LayoutSplitModel, and ToModel walks it back into models. The owning
 * Layout reaches it through Init, which it forwards to both children. Children set later get Init
 * from the property callback once the Layout is known. Close removes one child and puts the other
 * in this split's place in the nearest container above it.
 */
using System.Collections.Generic;
using System.Windows;
using Veltabex.Wpf.Models;

namespace Veltabex.Wpf.Controls
{
    /// <summary>
    /// Two layout items side by side (Vertical) or one above the other (Horizontal).
    /// </summary>
    public class LayoutSplit : LayoutItem, ILayoutContainer
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(LayoutSplitOrientation), typeof(LayoutSplit),
                new PropertyMetadata(LayoutSplitOrientation.Vertical));

        public static readonly DependencyProperty FirstProperty =
            DependencyProperty.Register("First", typeof(LayoutItem), typeof(LayoutSplit),
                new PropertyMetadata(OnItemChanged));

        public static readonly DependencyProperty SecondProperty =
            DependencyProperty.Register("Second", typeof(LayoutItem), typeof(LayoutSplit),
                new PropertyMetadata(OnItemChanged));

        public static readonly DependencyProperty FirstSizeProperty =
            DependencyProperty.Register("FirstSize", typeof(GridLength), typeof(LayoutSplit),
                new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public static readonly DependencyProperty SecondSizeProperty =
            DependencyProperty.Register("SecondSize", typeof(GridLength), typeof(LayoutSplit),
                new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        static LayoutSplit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LayoutSplit),
                new FrameworkPropertyMetadata(typeof(LayoutSplit)));
        }

        public LayoutSplit()
        {
        }

        public LayoutSplit(LayoutSplitModel model)
        {
            Orientation = model.Orientation;
            FirstSize = new GridLength(model.FirstSize, GridUnitType.Star);
            SecondSize = new GridLength(model.SecondSize, GridUnitType.Star);
            // Layout is still null here, so the children built from the model are not initialised
            // until a container calls Init on this split.
            First = FromModel(model.First);
            Second = FromModel(model.Second);
        }

        static LayoutItem FromModel(ILayoutItemModel model)
        {
            // Any model that is not a split is cast to LayoutPaneModel; any other type throws
            // InvalidCastException.
            var splitModel = model as LayoutSplitModel;
            if (splitModel != null)
            {
                return new LayoutSplit(splitModel);
            }
            return new LayoutPane((LayoutPaneModel)model);
        }

        public LayoutSplitOrientation Orientation
        {
            get { return (LayoutSplitOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public LayoutItem First
        {
            get { return (LayoutItem)GetValue(FirstProperty); }
            set { SetValue(FirstProperty, value); }
        }

        public LayoutItem Second
        {
            get { return (LayoutItem)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        public GridLength FirstSize
        {
            get { return (GridLength)GetValue(FirstSizeProperty); }
            set { SetValue(FirstSizeProperty, value); }
        }

        public GridLength SecondSize
        {
            get { return (GridLength)GetValue(SecondSizeProperty); }
            set { SetValue(SecondSizeProperty, value); }
        }

        public Layout Layout { get; protected set; }

        static void OnItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var split = (LayoutSplit)d;
            var item = e.NewValue as LayoutItem;
            // Before the first Init, Layout is null and the item is skipped; Init reaches it later
            // through Items.
            if (item != null && split.Layout != null)
            {
                item.Init(split.Layout);
            }
        }

        public override void Init(Layout layout)
        {
            Layout = layout;
            foreach (var item in Items)
            {
                item.Init(layout);
            }
        }

        public override IEnumerable<LayoutItem> Items
        {
            // Yields only the children that are set: zero, one or two.
            get
            {
                if (First != null)
                {
                    yield return First;
                }
                if (Second != null)
                {
                    yield return Second;
                }
            }
        }

        public override void UpdateIsShown()
        {
            foreach (var item in Items)
            {
                item.UpdateIsShown();
            }
        }

        public override ILayoutItemModel ToModel()
        {
            // Both children must be set, since ToModel is called on each; sizes are saved as star
            // weights, so 50* becomes 50.
            return new LayoutSplitModel
            {
                Orientation = Orientation,
                FirstSize = FirstSize.Value,
                SecondSize = SecondSize.Value,
                First = First.ToModel(),
                Second = Second.ToModel()
            };
        }

        public void Replace(LayoutItem oldItem, LayoutItem newItem)
        {
            // An item that is neither child is ignored.
            if (First == oldItem)
            {
                First = newItem;
            }
            else if (Second == oldItem)
            {
                Second = newItem;
            }
        }

        /// <summary>
        /// Takes the item out; the other child takes this split's place in its container.
        /// </summary>
        public void Close(LayoutItem item)
        {
            // An item that is neither child counts as Second, so First is the one kept.
            var other = item == First ? Second : First;
            // Both children are cleared first, so other is detached from this split before the
            // parent takes it.
            First = null;
            Second = null;
            // Finds the nearest visual ancestor that implements ILayoutContainer, so the split
            // must be in the visual tree. That container's Replace sets a property whose callback
            // runs Init on other again.
            var parent = TreeHelper.FindVisualParentSelfOmit<ILayoutContainer>(this);
            parent.Replace(this, other);
        }
    }
}
