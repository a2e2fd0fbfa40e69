/*
 * Borderless, transparent, topmost notification window that stays out of the taskbar, is not
 * activated when shown, and slides its PART_Border in from a screen edge on show and out on hide
 * or close. InitAnimation maps the primary screen's working area into device-independent units,
 * InitPlacement picks the window's resting corner (_wndPt) and the off-screen start offset
 * (_fromPt), and StartAnimation animates the border's TranslateTransform between that offset and
 * zero. OnClosing and the WM_SHOWWINDOW hook both defer the real close or hide until the slide-out
 * completes. The window also closes when the application's main window starts closing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Veltabex.Wpf.Interop;

namespace Veltabex.Wpf.Controls;

public class NotifWindow : Window
{
    /// <summary>
    /// ResourceKey with no assembly and no Equals override, so TitleBarStyleKey matches only itself
    /// by reference as a resource dictionary key.
    /// </summary>
    public class MyResourceKey  : ResourceKey
    {
        public override Assembly Assembly => null;
    }

    Border _border;
    public static readonly ResourceKey TitleBarStyleKey = new MyResourceKey();

    /// <summary>
    /// Slide time in milliseconds, since StartAnimation passes it to TimeSpan.FromMilliseconds;
    /// default 425.
    /// </summary>
    public static readonly DependencyProperty DurationProperty
        = DependencyProperty.Register(nameof(Duration), typeof(double), typeof(NotifWindow),
            new PropertyMetadata(425d));

    public static readonly DependencyProperty PlacementProperty
        = DependencyProperty.Register(nameof(Placement), typeof(NotificationPlacement), typeof(NotifWindow),
            new PropertyMetadata(NotificationPlacement.RightBottom));

    /// <summary>
    /// Offset of the border from its resting spot where the slide starts on show and ends on hide;
    /// InitPlacement sets only one axis to nonzero.
    /// </summary>
    Point _fromPt;
    /// <summary>
    /// Top-left of the window on screen, in device-independent units.
    /// </summary>
    Point _wndPt;

    public static readonly DependencyProperty TitleBarProperty
        = DependencyProperty.Register(nameof(TitleBar), typeof(object), typeof(NotifWindow),
            new PropertyMetadata());

    public static readonly DependencyProperty TitleBarTemplateProperty
        = DependencyProperty.Register(nameof(TitleBarTemplate), typeof(ControlTemplate), typeof(NotifWindow),
            new PropertyMetadata());

    static NotifWindow()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(typeof(NotifWindow)));

        WindowStyleProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(WindowStyle.None));

        AllowsTransparencyProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(true));

        TopmostProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(true));

        ShowInTaskbarProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(false));

        ShowActivatedProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(false));

        ResizeModeProperty.OverrideMetadata(typeof(NotifWindow),
            new FrameworkPropertyMetadata(ResizeMode.CanResize));
    }

    public NotifWindow()
    {
        SizeChanged += OnSizeChanged;
    }

    /// <summary>
    /// Attached to the main window's Closing in OnSourceInitialized and detached in OnClosed, so
    /// this window closes along with the main window.
    /// </summary>
    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
        Close();
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
    }

    /// <summary>
    /// Holds a reference to the Helper that is associated with this object.
    /// </summary>
    public NativeWindowHelper Helper { get; protected set; }

    public double Duration
    {
        get => (double)GetValue(DurationProperty);
        set => SetValue(DurationProperty, value);
    }

    public NotificationPlacement Placement
    {
        get => (NotificationPlacement)GetValue(PlacementProperty);
        set => SetValue(PlacementProperty, value);
    }

    public object TitleBar
    {
        get => GetValue(TitleBarProperty);
        set => SetValue(TitleBarProperty, value);
    }

    public ControlTemplate TitleBarTemplate
    {
        get => (ControlTemplate)GetValue(TitleBarTemplateProperty);
        set => SetValue(TitleBarTemplateProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Handlers come off the previous template's parts before new ones are looked up, so a
        // reapplied template does not leave duplicate handlers.
        if (_border != null)
        {
            _border.Loaded -= OnBorderLoaded;
            _border.MouseLeftButtonDown -= Border_OnMouseLeftButtonDown;
        }

        if (_btnClose != null)
        {
            _btnClose.Click -= OnBtnCloseClicked;
        }

        _border = GetTemplateChild("PART_Border") as Border;
        _btnClose = GetTemplateChild("PART_BtnClose") as Button;

        if (_border != null)
        {
            _border.Loaded += OnBorderLoaded;
            _border.MouseLeftButtonDown += Border_OnMouseLeftButtonDown;
        }

        if (_btnClose != null)
        {
            _btnClose.Click += OnBtnCloseClicked;
        }
    }

    /// <summary>
    /// Pressing on the border drags the whole window.
    /// </summary>
    private void Border_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        DragMove();
    }

    private void OnBtnCloseClicked(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void OnBorderLoaded(object sender, RoutedEventArgs e)
    {
    }

    private Button _btnClose;

    /// <summary>
    /// Falls back to the main window's presentation source while this window has none yet, and
    /// returns false when no source or no primary screen exists, which makes StartAnimation center
    /// on the owner instead. TransformFromDevice turns pixels into device-independent units: at
    /// 150% scaling a working-area right edge at 2880 px becomes 1920.
    /// </summary>
    private bool InitAnimation()
    {
        var src = PresentationSource.FromVisual(this) ?? PresentationSource.FromVisual(Application.Current.MainWindow);
        if (src == null) return false;

        var screen = System.Windows.Forms.Screen.PrimaryScreen;
        if (screen == null) return false;

        var mat = src.CompositionTarget.TransformFromDevice;

        // Get area
        var workingRect = new Rect(
            mat.Transform(new Point(screen.WorkingArea.Left, screen.WorkingArea.Top)),
            mat.Transform(new Point(screen.WorkingArea.Right, screen.WorkingArea.Bottom)));

        InitPlacement(workingRect);

        return true;
    }

    /// <summary>
    /// Example for BottomRight with working area 0,0 to 1920,1040 and a 300 by 100 window: _wndPt
    /// is (1620, 940) and _fromPt is (0, 101), so the border rises from one unit below its own
    /// height. The default branch covers RightBottom, the property's default, and any other value,
    /// sliding in from the right by ActualWidth + 1.
    /// </summary>
    public void InitPlacement(Rect workingRect)
    {
        // Get pos
        switch (Placement)
        {
            case NotificationPlacement.LeftBottom:
                _fromPt = new Point(-ActualWidth - 1, 0);
                _wndPt = new Point(workingRect.Left, workingRect.Bottom - ActualHeight);
                break;
            case NotificationPlacement.LeftTop:
                _fromPt = new Point(-ActualWidth - 1, 0);
                _wndPt = new Point(workingRect.Left, workingRect.Top);
                break;
            case NotificationPlacement.TopLeft:
                _fromPt = new Point(0, -ActualHeight - 1);
                _wndPt = new Point(workingRect.Left, workingRect.Top);
                break;
            case NotificationPlacement.TopRight:
                _fromPt = new Point(0, -ActualHeight - 1);
                _wndPt = new Point(workingRect.Right - ActualWidth, workingRect.Top);
                break;
            case NotificationPlacement.BottomLeft:
                _fromPt = new Point(0, ActualHeight + 1);
                _wndPt = new Point(workingRect.Left, workingRect.Bottom - ActualHeight);
                break;
            case NotificationPlacement.BottomRight:
                _fromPt = new Point(0, ActualHeight + 1);
                _wndPt = new Point(
                    workingRect.Right - ActualWidth,
                    workingRect.Bottom - ActualHeight);
                break;
            case NotificationPlacement.RightTop:
                _fromPt = new Point(ActualWidth + 1, 0);
                _wndPt = new Point(workingRect.Right - ActualWidth, workingRect.Top);
                break;
            default:
                _fromPt = new Point(ActualWidth + 1, 0);
                _wndPt = new Point(
                    workingRect.Right - ActualWidth,
                    workingRect.Bottom - ActualHeight);
                break;
        }
    }

    /// <summary>
    /// Returns false without animating when there is no border or no placement; on show it then
    /// falls back to centering on the owner. Otherwise the window is placed manually at _wndPt and
    /// the border's translation is animated.
    /// </summary>
    private bool StartAnimation(bool hide = false, Action after = null)
    {
        if (_border == null || !InitAnimation())
        {
            if (!hide) WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return false;
        }

        WindowStartupLocation = WindowStartupLocation.Manual;
        Left = _wndPt.X;
        Top = _wndPt.Y;

        // PART_Border's RenderTransform is expected to be a TranslateTransform; its current X is
        // read as a start value.
        var tfMain = _border.RenderTransform as TranslateTransform;
        double from = 0, to = 0;
        DependencyProperty dp = null;

        // FillBehavior.Stop drops the animated value when the slide ends, so the translation
        // returns to its base value, zero on show; on hide the after callback closes or hides the
        // window when the slide completes.
        var da = new DoubleAnimation
        {
            Duration = new Duration(TimeSpan.FromMilliseconds(Duration)),
            FillBehavior = FillBehavior.Stop,
            EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut, Exponent = 5 },
        };

        // The axis is the one with a nonzero offset; the Y check runs second, so a nonzero Y picks
        // YProperty.
        if (_fromPt.X != 0)
        {
            from = _fromPt.X;
            da.From = hide ? _fromPt.X : tfMain.X;
            dp = TranslateTransform.XProperty;
        }

        if (_fromPt.Y != 0)
        {
            from = _fromPt.Y;
            dp = TranslateTransform.YProperty;
        }

        if (dp != null)
        {
            // Hide slides from the current offset, or zero, out to the off-screen offset and then
            // runs after; show slides from the offset back to zero. For RightBottom and a 300-wide
            // window, show animates X from 301 to 0 and hide from 0 to 301.
            if (hide)
            {
                da.Completed += (s, a) => after?.Invoke();
                da.From = tfMain.X == 0 ? to : tfMain.X;
                da.To = from;
            }
            else
            {
                da.From = from;
                da.To = to;
            }

            _border.RenderTransform.BeginAnimation(dp, da);
        }

        return true;
    }

    /// <summary>
    /// Set once the first close is cancelled, so the Close issued when the slide-out completes goes
    /// through.
    /// </summary>
    bool _isClosing;

    /// <summary>
    /// The first Close is cancelled and starts the slide-out, whose completion calls Close again;
    /// if the animation cannot start, the close proceeds at once.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);

        if (_isClosing || !StartAnimation(true, () => { Close(); })) return;

        e.Cancel = true;
        _isClosing = true;
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        if (Application.Current.MainWindow != null)
            Application.Current.MainWindow.Closing -= MainWindow_Closing;
    }

    /// <summary>
    /// The native helper and message hook need the window handle, which exists only from this point
    /// on.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);

        if (Application.Current.MainWindow != null)
            Application.Current.MainWindow.Closing += MainWindow_Closing;

        Helper = new NativeWindowHelper(this);
        Helper.AddWindowHook(WindowHook);
    }

    /// <summary>
    /// Tells the window's own deferred Hide, issued after the slide-out, apart from an outside hide
    /// request.
    /// </summary>
    bool _isHiding;

    /// <summary>
    /// A WM_SHOWWINDOW with wParam 0 is a hide. On the first one the window is shown again and
    /// slides out, then Hide sends a second hide, which finds _isHiding true, clears it and lets
    /// the window hide. A show clears the flag and runs the slide-in. Zero is returned and handled
    /// is left alone, so each message still gets its normal processing.
    /// </summary>
    public virtual IntPtr WindowHook(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        if (msg == WindowMessages.WM_SHOWWINDOW)
        {
            if (wParam == 0)
            {
                if (!_isHiding)
                {
                    Show();
                    _isHiding = true;

                    if (!StartAnimation(true, () => { Hide(); }))
                    {
                        Hide();
                    }
                }
                else
                {
                    _isHiding = false;
                }
            }
            else
            {
                _isHiding = false;
                StartAnimation();
            }
        }

        return IntPtr.Zero;
    }
}
