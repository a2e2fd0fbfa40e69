/*
 * Makes one GridView column fill the width the other columns leave free. Each change to the items
 * posts one deferred Update. Update re-applies every column width and shrinks the chosen column to
 * MinAutoColumnWidth. It then lays out and widens that column by the gap between the
 * ScrollViewer's actual and desired width.
 */
using System.Collections.Specialized;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veltabex.Wpf.Controls
{
  public class AutoAdjustListView : ListView
  {
    public static CoreLib.Logger _logger = new CoreLib.Logger();

    /// <summary>
    /// Set while an Update is posted but has not yet run, so a burst of item changes yields a
    /// single Update.
    /// </summary>
    private bool _itemsChanged;

    private int _autoColumnId;
    public static readonly DependencyProperty AutoColumnIdProperty =
        DependencyProperty.Register("AutoColumnId", typeof(int), typeof(AutoAdjustListView),
          new PropertyMetadata(0, OnAutoColumnIdChanged));
    public int AutoColumnId
    {
      get { return (int)GetValue(AutoColumnIdProperty); }
      set { SetValue(AutoColumnIdProperty, value); }
    }

    private static void OnAutoColumnIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AutoAdjustListView c = (AutoAdjustListView)d;
      c._autoColumnId = (int)e.NewValue;
      // Only lays out again; column widths follow the new id at the next Update, which runs after
      // an items change.
      c.UpdateLayout();
    }

    private double _minAutoColumnWidth;
    public static readonly DependencyProperty MinAutoColumnWidthProperty =
        DependencyProperty.Register("MinAutoColumnWidth", typeof(double), typeof(AutoAdjustListView),
          new PropertyMetadata(50.0, OnMinAutoColumnWidthChanged));
    public double MinAutoColumnWidth
    {
      get { return (double)GetValue(MinAutoColumnWidthProperty); }
      set { SetValue(MinAutoColumnWidthProperty, value); }
    }

    private static void OnMinAutoColumnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      AutoAdjustListView c = (AutoAdjustListView)d;
      c._minAutoColumnWidth = (double)e.NewValue;
    }

    public AutoAdjustListView()
    {
      // Change callbacks do not run for default values, so the mirrors are seeded from the
      // metadata: 0 and 50.
      _autoColumnId = (int)AutoColumnIdProperty.DefaultMetadata.DefaultValue;
      _minAutoColumnWidth = (double)MinAutoColumnWidthProperty.DefaultMetadata.DefaultValue;	
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
      _logger.Debug("OnItemsChanged");
      base.OnItemsChanged(e);
      if (!_itemsChanged)
      {
        _itemsChanged = true;
        SynchronizationContext.Current?.Post((s) => { Update(); }, null);
      }
    }

    private void Update()
    {
      _logger.Debug("Update");
      _itemsChanged = false;
      var view = View as GridView;
      // Runs only when the id names an existing column: with three columns, ids 0 to 2 pass and 3
      // skips all sizing.
      if ((view != null) && (view.Columns.Count > _autoColumnId))
      {
        for (int i = 0; i < view.Columns.Count; i++)
        {
          var column = view.Columns[i];
          if (i == _autoColumnId)
          {
            // Passing through 0 makes each set a real change, so the GridView re-measures the
            // column even when the width ends up the same.
            column.Width = 0;
            column.Width = _minAutoColumnWidth;
          }
          else
          {
            var savedWidth = column.Width;
            column.Width = 0;
            column.Width = savedWidth;
          }
        }

        UpdateLayout();
        if (VisualTreeHelper.GetChildrenCount(this) > 0)
        {
          var border = VisualTreeHelper.GetChild(this, 0) as Decorator;
          if ((border != null) && (border.Child is ScrollViewer))
          {
            var scrollViewer = border.Child as ScrollViewer;
            var viewportWidth = scrollViewer.DesiredSize.Width;
            var width = scrollViewer.ActualWidth;
            // Example: an ActualWidth of 600 against a DesiredSize of 450 adds 150, so a 50-wide
            // auto column ends at 200.
            if (viewportWidth < width)
            {
              width = width - viewportWidth;
              view.Columns[_autoColumnId].Width += width;
            }
          }
        }
      }
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
      _logger.Debug("ArrangeOverride");
      return base.ArrangeOverride(arrangeBounds);
    }

    protected override Size MeasureOverride(Size constraint)
    {
      _logger.Debug("MeasureOverride");
      return base.MeasureOverride(constraint);
    }
  }
}
