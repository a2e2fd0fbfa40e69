/*
 * Runs drag-to-dock for layout panes. StartDocking undocks an item into a floating LayoutWindow
 * and listens for its moves. On each move the navigator is hosted in a shared topmost overlay
 * window over the layout element. It rebuilds the pane rectangles, hit-tests the cursor against
 * nine template buttons and the current pane's title bar, and shows PART_Rect as a preview of
 * where the pane would land. A mouse down or lost capture calls StopDocking, which applies the
 * last hovered target through DoDocking and hides the overlay. Layout, _dockedWnd, _currentRect
 * and _activeNavBtnIx carry the session state between these calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veltabex.Wpf.Interop;
using Point = System.Windows.Point;

namespace Veltabex.Wpf.Controls
{
  [TemplatePart(Name = "PART_Cross", Type = typeof(Grid))]
  [TemplatePart(Name = "PART_Rect", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_RootL", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_RootT", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_RootR", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_RootB", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_CrossL", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_CrossT", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_CrossR", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_CrossB", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_CrossM", Type = typeof(FrameworkElement))]
  public class DockNavigator : Control
  {
    public DockNavigator()
    { }

    static DockNavigator()
    {
      // Lets the theme style supply the template that provides the PART_ elements looked up in
      // OnApplyTemplate.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(DockNavigator), new FrameworkPropertyMetadata(typeof(DockNavigator)));
    }

    /// <summary>
    /// Set by StartDocking and not reset by StopDocking, so a non-null value makes the next
    /// StartDocking end the earlier session first.
    /// </summary>
    public Layout Layout
    {
      get;
      protected set;
    }

    LayoutWindow _dockedWnd;
    public LayoutWindow DockedWnd { get { return _dockedWnd; } }

    

    /// <summary>
    /// Pane bounds in Layout coordinates, rebuilt by CreateNavWnd on every move of the floating
    /// window.
    /// </summary>
    List<DockNavRect> _rects = new List<DockNavRect>();


    /// <summary>
    /// Ends any earlier session, restores a minimized parent window and undocks the item. An empty
    /// layout is filled at once; otherwise docking waits for the floating window to move.
    /// </summary>
    public void StartDocking(ILayoutDockable dockedItem)
    {
      if (Layout != null)
        StopDocking();

      // Items without a layout cannot be docked back anywhere, so nothing is undocked.
      if (dockedItem.Layout == null)
        return;

      Layout = dockedItem.Layout;

      if (Layout.ParentWindow != null)
      {
        if (Layout.ParentWindow.WindowState == WindowState.Minimized)
          Layout.ParentWindow.WindowState = WindowState.Normal;
      }

      _dockedWnd = dockedItem.Undock();

      


      // An empty layout offers no targets, so the pane becomes the whole content without showing
      // the overlay.
      if (Layout.Content == null)
      {
        DoDocking(-1);
        return;
      }

      _dockedWnd.LocationChanged += _dockedWnd_LocationChanged;
    }

    /// <summary>
    /// Create returns early while the navigator is already hosted, so only the rectangle list is
    /// refreshed on later moves.
    /// </summary>
    private void CreateNavWnd()
    {
      DockNavWindow.Create(this);
      _rects.Clear();
      AddRect(Layout.Content);
    }



    void _dockedWnd_LocationChanged(object sender, EventArgs e)
    {
      OnMoving();
    }


    Grid _partCross;
    FrameworkElement _partRect;
    /// <summary>
    /// Indexed by the IxNavBtn constants and filled in OnApplyTemplate.
    /// </summary>
    FrameworkElement[] _navBtn = new FrameworkElement[IxNavBtnMax];

    public override void OnApplyTemplate()
    {
      _partCross = this.Template.FindName("PART_Cross", this) as Grid;
      // The cross stays hidden until SetCurrentRect places it over a pane.
      _partCross.Visibility = Visibility.Hidden;
      _partRect = this.Template.FindName("PART_Rect", this) as FrameworkElement;
      _navBtn[IxNavBtnRootL] = this.Template.FindName("PART_RootL", this) as FrameworkElement;
      _navBtn[IxNavBtnRootT] = this.Template.FindName("PART_RootT", this) as FrameworkElement;
      _navBtn[IxNavBtnRootR] = this.Template.FindName("PART_RootR", this) as FrameworkElement;
      _navBtn[IxNavBtnRootB] = this.Template.FindName("PART_RootB", this) as FrameworkElement;
      _navBtn[IxNavBtnCrossL] = this.Template.FindName("PART_CrossL", this) as FrameworkElement;
      _navBtn[IxNavBtnCrossT] = this.Template.FindName("PART_CrossT", this) as FrameworkElement;
      _navBtn[IxNavBtnCrossR] = this.Template.FindName("PART_CrossR", this) as FrameworkElement;
      _navBtn[IxNavBtnCrossB] = this.Template.FindName("PART_CrossB", this) as FrameworkElement;
      _navBtn[IxNavBtnCrossM] = this.Template.FindName("PART_CrossM", this) as FrameworkElement;
    }

    /// <summary>
    /// Indices 0-3 split the whole layout at its edges, 4-7 split the current pane and 8 merges
    /// into it. IxNavBtnMax is the count and the hit-test loop bound.
    /// </summary>
    public const int IxNavBtnRootL = 0;
    public const int IxNavBtnRootT = 1;
    public const int IxNavBtnRootR = 2;
    public const int IxNavBtnRootB = 3;
    public const int IxNavBtnCrossL = 4;
    public const int IxNavBtnCrossT = 5;
    public const int IxNavBtnCrossR = 6;
    public const int IxNavBtnCrossB = 7;
    public const int IxNavBtnCrossM = 8;
    public const int IxNavBtnMax = 9;

    /// <summary>
    /// -1 means no target is hovered; OnMoving sets it and StopDocking consumes it.
    /// </summary>
    private int _activeNavBtnIx = -1;
    private DockNavRect _currentRect;

    /// <summary>
    /// Detaches the pane from the floating window and closes that window before inserting the pane.
    /// Index 0 of a split is left or top, and 1 is right or bottom, matching the preview drawn by
    /// NavBtnOnMouseEnter.
    /// </summary>
    void DoDocking(int navBtnIx)
    {
      if (_dockedWnd == null)
        return;

      LayoutPane pane = _dockedWnd.Detach();
      _dockedWnd.Close();

      // -1 is the empty-layout case from StartDocking: the pane replaces the content.
      if (navBtnIx == -1)
      {
        Layout.Content = pane;
        return;
      }

      if (navBtnIx == IxNavBtnRootL)
      {
        Layout.Split(LayoutSplitOrientation.Vertical, 0, pane);
      }
      else if (navBtnIx == IxNavBtnRootT)
      {
        Layout.Split(LayoutSplitOrientation.Horizontal, 0, pane);
      }
      else if (navBtnIx == IxNavBtnRootR)
      {
        Layout.Split(LayoutSplitOrientation.Vertical, 1, pane);
      }
      else if (navBtnIx == IxNavBtnRootB)
      {
        Layout.Split(LayoutSplitOrientation.Horizontal, 1, pane);
      }
      else if (navBtnIx == IxNavBtnCrossL)
      {
        _currentRect.Pane.Split(LayoutSplitOrientation.Vertical, 0, pane);
      }
      else if (navBtnIx == IxNavBtnCrossT)
      {
        _currentRect.Pane.Split(LayoutSplitOrientation.Horizontal, 0, pane);
      }
      else if (navBtnIx == IxNavBtnCrossR)
      {
        _currentRect.Pane.Split(LayoutSplitOrientation.Vertical, 1, pane);
      }
      else if (navBtnIx == IxNavBtnCrossB)
      {
        _currentRect.Pane.Split(LayoutSplitOrientation.Horizontal, 1, pane);
      }
      else if (navBtnIx == IxNavBtnCrossM)
      {
        // Merge moves every module into the target pane and then empties the source; the detached
        // pane itself is not inserted. If either list is null, nothing moves.
        var sourceModules = pane.ViewModel.Modules;
        var targetModules = _currentRect.Pane.ViewModel.Modules;

        if ((sourceModules != null) && (targetModules != null))
        {
          foreach (var m in sourceModules)
          {
            targetModules.Add(m);
          }
          sourceModules.Clear();
        }
      }
    }



    /// <summary>
    /// Walks the tree depth-first, First before Second, so panes are listed in layout order.
    /// OnMoving takes the first listed pane that contains the cursor. Null items and other item
    /// types add nothing.
    /// </summary>
    private void AddRect(LayoutItem item)
    {
      if (item == null)
        return;

      if (item is LayoutSplit)
      {
        var split = item as LayoutSplit;
        AddRect(split.First);
        AddRect(split.Second);
      }
      else if (item is LayoutPane)
      {
        var pane = item as LayoutPane;
        // The pane's top-left corner mapped into Layout coordinates, so rectangles and cursor
        // positions compare in one space.
        var pt = pane.TransformToAncestor(Layout).Transform(new Point());
        _rects.Add(new DockNavRect(pane, new Rect(pt, new Size(pane.ActualWidth, pane.ActualHeight))));
      }
    }

    /// <summary>
    /// Docks only if a target is hovered; otherwise the pane stays in its floating window.
    /// DoDocking runs before _dockedWnd is cleared because it needs that window.
    /// </summary>
    public void StopDocking()
    {
      if (_activeNavBtnIx > -1)
      {
        DoDocking(_activeNavBtnIx);
        _activeNavBtnIx = -1;
        NavBtnOnMouseLeave();
      }

      if (_dockedWnd != null)
      {
        _dockedWnd.LocationChanged -= _dockedWnd_LocationChanged;
        _dockedWnd = null;
      }

      if (Layout != null)
      { Layout.LayoutElement.Children.Remove(this); }

      // If capture was held, this raises OnLostMouseCapture and re-enters StopDocking. That call
      // finds _activeNavBtnIx at -1 and _dockedWnd null, so docking is not repeated.
      ReleaseMouseCapture();

      if (DockNavWindow.Current != null)
        DockNavWindow.Current.HideAndClear();
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      StopDocking();
    }

    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
      StopDocking();
    }

    /// <summary>
    /// Each move refreshes the overlay, updates the current pane under the cursor and then works
    /// out the hovered target.
    /// </summary>
    protected void OnMoving()
    {
      CreateNavWnd();

      if (_partCross == null)
        return;

      var cursorPos = NativeWindowHelper.GetCursorPos();

      int navBtnIx = NavBtnIxFromScreenPoint(cursorPos);

      // Picks the first rectangle containing the cursor unless it is already current. Outside
      // every rectangle, the last current pane is kept.
      foreach (var rect in _rects)
      {
        var pos = Layout.PointFromScreen(cursorPos);
        if (rect.R.Contains(pos) && _currentRect != rect)
        {
          SetCurrentRect(rect);
          break;
        }
      }

      // With no button hit, hovering the current pane's title bar counts as the merge target. Its
      // right and bottom edges are exclusive, unlike the buttons'.
      if ((navBtnIx == -1) && (_currentRect != null) && (_currentRect.Pane.TitleBar != null))
      {
        PaneTitleBar bar = _currentRect.Pane.TitleBar;
        var pos = bar.PointFromScreen(cursorPos);
        if ((pos.X >= 0) && (pos.Y >= 0) && (pos.X < bar.ActualWidth) && (pos.Y < bar.ActualHeight))
          navBtnIx = IxNavBtnCrossM;
      }

      // The preview is only redrawn when the target changes; leaving all targets hides it.
      if ((navBtnIx > -1) && (_activeNavBtnIx != navBtnIx))
      {
        _activeNavBtnIx = navBtnIx;
        NavBtnOnMouseEnter(navBtnIx);
        return;
      }
      else if ((navBtnIx == -1) && (_activeNavBtnIx > -1))
      {
        _activeNavBtnIx = -1;
        NavBtnOnMouseLeave();
      }
    }

    /// <summary>
    /// Centers the cross on the pane. Example: Left 100, Right 300 and a cross 60 wide give a left
    /// margin of (100+300-60)/2 = 170, so the cross spans 170 to 230 around the center at 200.
    /// </summary>
    private void SetCurrentRect(DockNavRect r)
    {
      _partCross.Margin = new Thickness(
        (r.R.Left + r.R.Right - _partCross.ActualWidth) / 2,
        (r.R.Top + r.R.Bottom - _partCross.ActualHeight) / 2, 0, 0);
      _partCross.Visibility = Visibility.Visible;
      _currentRect = r;
    }

    /// <summary>
    /// Root targets use half of the navigator's own size, and cross targets use half or all of the
    /// current pane. Example: with ActualWidth 800, RootR gives a width of 400 and a left margin of
    /// 800-400 = 400.
    /// </summary>
    private void NavBtnOnMouseEnter(int ix)
    {
      if (_currentRect == null)
        return;

      if (ix == IxNavBtnRootL)
      {
        _partRect.Width = ActualWidth / 2;
        _partRect.Height = ActualHeight;
        _partRect.Margin = new Thickness(0, 0, 0, 0);
      }
      else if (ix == IxNavBtnRootT)
      {
        _partRect.Width = ActualWidth;
        _partRect.Height = ActualHeight / 2;
        _partRect.Margin = new Thickness(0, 0, 0, 0);
      }
      else if (ix == IxNavBtnRootR)
      {
        _partRect.Width = ActualWidth / 2;
        _partRect.Height = ActualHeight;
        _partRect.Margin = new Thickness(ActualWidth - _partRect.Width, 0, 0, 0);
      }
      else if (ix == IxNavBtnRootB)
      {
        _partRect.Width = ActualWidth;
        _partRect.Height = ActualHeight / 2;
        _partRect.Margin = new Thickness(0, ActualHeight - _partRect.Height, 0, 0);
      }
      else if (ix == IxNavBtnCrossL)
      {
        _partRect.Margin = new Thickness(_currentRect.R.Left, _currentRect.R.Top, 0, 0);
        _partRect.Width = _currentRect.R.Width / 2;
        _partRect.Height = _currentRect.R.Height;
      }
      else if (ix == IxNavBtnCrossT)
      {
        _partRect.Margin = new Thickness(_currentRect.R.Left, _currentRect.R.Top, 0, 0);
        _partRect.Width = _currentRect.R.Width;
        _partRect.Height = _currentRect.R.Height / 2;
      }
      else if (ix == IxNavBtnCrossR)
      {
        _partRect.Width = _currentRect.R.Width / 2;
        _partRect.Height = _currentRect.R.Height;
        _partRect.Margin = new Thickness(_currentRect.R.Right - _partRect.Width, _currentRect.R.Top, 0, 0);
      }
      else if (ix == IxNavBtnCrossB)
      {
        _partRect.Width = _currentRect.R.Width;
        _partRect.Height = _currentRect.R.Height / 2;
        _partRect.Margin = new Thickness(_currentRect.R.Left, _currentRect.R.Bottom - _partRect.Height, 0, 0);
      }
      else if (ix == IxNavBtnCrossM)
      {
        _partRect.Width = _currentRect.R.Width;
        _partRect.Height = _currentRect.R.Height;
        _partRect.Margin = new Thickness(_currentRect.R.Left, _currentRect.R.Top, 0, 0);
      }

      _partRect.Visibility = Visibility.Visible;
    }

    private void NavBtnOnMouseLeave()
    {
      _partRect.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Tests buttons in index order and returns the first hit with inclusive edges, so root buttons
    /// win over cross buttons where they overlap. Returns -1 when none is hit.
    /// </summary>
    private int NavBtnIxFromScreenPoint(Point ptScreen)
    {
      for (int i = 0; i < IxNavBtnMax; i++)
      {
        var pt = _navBtn[i].PointFromScreen(ptScreen);

        if ((pt.X >= 0) && (pt.Y >= 0) && (pt.X <= _navBtn[i].ActualWidth) && (pt.Y <= _navBtn[i].ActualHeight))
          return i;
      }

      return -1;
    }
  }

  /// <summary>
  /// Pairs a pane with its bounds in Layout coordinates, captured when AddRect ran.
  /// </summary>
  class DockNavRect
  {
    public DockNavRect(LayoutPane pane, Rect r)
    {
      Pane = pane;
      R = r;
    }

    public Rect R;
    public LayoutPane Pane;
  }

  /// <summary>
  /// Borderless overlay window that hosts the navigator above the layout element while a pane is
  /// dragged.
  /// </summary>
  [TemplatePart(Name = "PART_Container", Type = typeof(Grid))]
  class DockNavWindow : Window
  {
    #region Properties

    /// <summary>
    /// One shared overlay, created by Create and cleared when the main window closes.
    /// </summary>
    public static DockNavWindow Current
    {
      get;
      protected set;
    }

    public Grid Container
    {
      get;
      protected set;
    }

    #endregion public Properties

    #region Construction

    /// <summary>
    /// Transparency with no border or resize lets only the template's drawing show over the layout.
    /// </summary>
    static DockNavWindow()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(DockNavWindow), new FrameworkPropertyMetadata(typeof(DockNavWindow)));

      WindowStyleProperty.OverrideMetadata(typeof(DockNavWindow),
          new FrameworkPropertyMetadata(WindowStyle.None));

      ResizeModeProperty.OverrideMetadata(typeof(DockNavWindow),
          new FrameworkPropertyMetadata(ResizeMode.NoResize));

      AllowsTransparencyProperty.OverrideMetadata(typeof(DockNavWindow),
          new FrameworkPropertyMetadata(true));
    }

    /// <summary>
    /// Keeps the overlay out of focus and the taskbar and closes it together with the main window.
    /// Each new instance adds its own handler.
    /// </summary>
    public DockNavWindow()
    {
      Focusable = false;
      Topmost = true;
      ShowInTaskbar = false;

      System.Windows.Application.Current.MainWindow.Closing += MainWindow_Closing;
    }

    /// <summary>
    /// Clearing Current makes the next Create build a new window instead of using the closed one.
    /// </summary>
    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
      Window window = sender as Window;

      if (window != null)
        window.Closing -= MainWindow_Closing;

      Close();
      DockNavWindow.Current = null;
    }
    #endregion Construction

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      Container = this.Template.FindName("PART_Container", this) as Grid;

      // Create and HideAndClear both depend on Container, so a template without it fails here.
      if (Container == null)
        throw new Exception("DockNavWindow: Failed to find PART_Container.");
    }

    /// <summary>
    /// Reuses the shared window. If the navigator is already in the container, it keeps the current
    /// position and size. Otherwise it places the window on the layout element's screen top-left,
    /// converted through DpiHelper, and matches the element's size. The window is shown without
    /// activation before the navigator is added.
    /// </summary>
    public static void Create(DockNavigator navigator)
    {
      if (Current == null)
        Current = new DockNavWindow();
      else if (Current.Container.Children.Count != 0)
        return;

      var dpi = new DpiHelper(navigator.Layout.ParentWindow);
      var pt = dpi.FromScreen(navigator.Layout.LayoutElement.PointToScreen(new Point()));

      Current.Left = pt.X;
      Current.Top = pt.Y;
      Current.Width = navigator.Layout.LayoutElement.ActualWidth;
      Current.Height = navigator.Layout.LayoutElement.ActualHeight;
      Current.Topmost = true;
      Current.ShowActivated = false;
      Current.Show();
      Current.Container.Children.Add(navigator);
    }

    /// <summary>
    /// Emptying the container makes the next Create reposition the window. Hiding instead of
    /// closing keeps the instance for reuse.
    /// </summary>
    public void HideAndClear()
    {
      Container.Children.Clear();
      Hide();
    }
  }
}
