/*
 * Abstract control for layout nodes: each maps to a model, lists child items, initializes against
 * a Layout and updates its shown state.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Veltabex.Wpf.Models;

namespace Veltabex.Wpf.Controls
{
    public abstract class LayoutItem : Control
    {
        public abstract ILayoutItemModel ToModel();

        public abstract IEnumerable<LayoutItem> Items { get; }

        public abstract void Init(Layout layout);

        public abstract void UpdateIsShown();
    }
}
