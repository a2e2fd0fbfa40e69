/*
 * Adorner over a ListBox of tabs that reorders tabs as the user drags and raises Undocked when the
 * drag leaves the list above or below. A preview mouse-down on the list records the item under the
 * pointer; a move with the left button held adds the adorner to the adorner layer and captures the
 * mouse; the adorner's OnMouseMove then hit-tests the list and reorders ItemsSource through its
 * Move method. Button release, loss of capture or StopTracking ends the drag.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Veltabex.Wpf.Controls
{
    public class TabDragger : Adorner
    {
        public static TabDragger Current { get; protected set; }

        public event EventHandler Undocked;

        private ListBox _listBox;
        public Point PtMouseDown { get; set; }

        public ListBoxItem TrackedTabsItem { get; protected set; }
        public ListBoxItem SwapTabsItem { get; protected set; }

        /// <summary>
        /// Indices of the tracked and swap items in Items; -1 when no swap is under way.
        /// </summary>
        private int _trackedTabsItemIx = -1, _swapTabsItemIx = -1;

        public TabDragger(ListBox listBox) : base(listBox)
        {
            if (listBox == null) throw new ArgumentNullException();

            if (listBox == _listBox) return;

            _listBox = listBox;
            _listBox.PreviewMouseLeftButtonDown += _listBox_LeftMouseDown;
            _listBox.PreviewMouseMove += _listBox_MouseMove;
        }

        public void Dispose()
        {
            StopTracking();

            if (_listBox != null)
            {
                _listBox = null;
            }
        }

        private void _listBox_LeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any earlier drag is ended first; TrackedTabsItem stays null when the press is not on
            // an item container.
            StopTracking();
            TrackedTabsItem = ItemsControl.ContainerFromElement(_listBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            PtMouseDown = Mouse.GetPosition(_listBox);
        }

        private void _listBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (TrackedTabsItem != null)
            {
                if ((e.LeftButton & MouseButtonState.Pressed) == MouseButtonState.Pressed)
                {
                    // An existing capture, such as one taken by the clicked item, is released so
                    // the adorner can take it.
                    if (Mouse.Captured != null)
                    {
                        Mouse.Captured.ReleaseMouseCapture();
                    }

                    AdornerLayer.GetAdornerLayer(AdornedElement).Add(this);

                    if (!CaptureMouse())
                    {
                        StopTracking();
                        return;
                    }
                }
                else
                {
                    StopTracking();
                }
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            StopTracking();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            StopTracking();
        }

        /// <summary>
        /// When the adorner holds capture, releasing it raises LostMouseCapture, whose override
        /// calls back in here and takes the other branch to remove the adorner and reset items and
        /// indices.
        /// </summary>
        public void StopTracking()
        {
            if (Mouse.Captured == this)
            {
                ReleaseMouseCapture();
            }
            else
            {
                if (TrackedTabsItem != null)
                {
                    ReleaseMouseCapture();
                    AdornerLayer.GetAdornerLayer(_listBox).Remove(this);
                    TrackedTabsItem = SwapTabsItem = null;
                    _trackedTabsItemIx = _swapTabsItemIx = -1;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (TrackedTabsItem != null)
            {
                ListBoxItem overItem = null;

                var ptOverTab = Mouse.GetPosition(_listBox);
                var ht = VisualTreeHelper.HitTest(_listBox, ptOverTab);

                if (ht != null)
                {
                    overItem = ItemsControl.ContainerFromElement(_listBox, ht.VisualHit) as ListBoxItem;
                }

                // No item under the pointer: Undocked is raised only when the pointer is above or
                // below the list and a handler is attached.
                if (overItem == null) // Undock
                {
                    if ((ptOverTab.Y < 0 || ptOverTab.Y > _listBox.ActualHeight) && Undocked != null)
                    {
                        Undocked.Invoke(this, EventArgs.Empty);
                        return;
                    }
                }
                else
                {
                    // Over the tracked item the swap target is cleared; over a new item both
                    // indices are looked up and swapped at once.
                    if (overItem == TrackedTabsItem)
                    {
                        SwapTabsItem = null;
                    }
                    else if (overItem == SwapTabsItem)
                    {
                        // Against a wider swap tab the swap is reversed only once the pointer
                        // enters the span the tracked tab would take. Swap tab 200 wide, tracked
                        // 80: cut is 120, so with tracked left of it the pointer must pass X 120,
                        // and with tracked right of it must be below X 80.
                        if (SwapTabsItem.ActualWidth > TrackedTabsItem.ActualWidth)
                        {
                            var pt = Mouse.GetPosition(SwapTabsItem);

                            var cut = SwapTabsItem.ActualWidth - TrackedTabsItem.ActualWidth;

                            if (_trackedTabsItemIx < _swapTabsItemIx && pt.X > cut)
                            {
                                SwapTabsItems(ref _swapTabsItemIx, ref _trackedTabsItemIx);
                                return;
                            }

                            if (_trackedTabsItemIx > _swapTabsItemIx && pt.X < TrackedTabsItem.ActualWidth)
                            {
                                SwapTabsItems(ref _swapTabsItemIx, ref _trackedTabsItemIx);
                                return;
                            }
                        }
                        else
                        {
                            SwapTabsItems(ref _swapTabsItemIx, ref _trackedTabsItemIx);
                            return;
                        }
                    }
                    else if (overItem != TrackedTabsItem)
                    {
                        SwapTabsItem = overItem;
                        _trackedTabsItemIx = _listBox.Items.IndexOf(TrackedTabsItem.Content);
                        _swapTabsItemIx = _listBox.Items.IndexOf(SwapTabsItem.Content);

                        SwapTabsItems(ref _swapTabsItemIx, ref _trackedTabsItemIx);
                    }
                }
            }
        }

        /// <summary>
        /// Calls a public Move(int, int) on ItemsSource's runtime type by reflection; a null
        /// ItemsSource or a failing call is swallowed, and only selection and indices change.
        /// Tracked at 2, over 3: Move(3, 2) puts the tracked tab at 3, SelectedIndex becomes 3,
        /// then swap index becomes 2 and tracked index 3.
        /// </summary>
        private void SwapTabsItems(ref int ix1, ref int ix2)
        {
            try
            {
                var lbType = _listBox.ItemsSource.GetType();
                var method = lbType.GetMethod("Move");
                if (method != null)
                {
                    method.Invoke(_listBox.ItemsSource, new object[] { ix1, ix2 });
                }
            }
            catch (Exception)
            {
            }

            _listBox.SelectedIndex = ix1;

            ix1 = ix2;
            ix2 = _listBox.SelectedIndex;
        }
    }
}
