/*
 * A floating window that hosts one ModuleItem undocked from a LayoutPane, closes when the layout's
 * parent window closes, and keeps the module's IsStarted and IsShown in line with its own open and
 * minimized state. A move is either native, reported by the size-move hooks, or driven by the
 * mouse after StartDocking. Either way a DockNavigator starts on the first location change during
 * the move and stops when the move ends. Detach goes the other way, handing the module to a new
 * LayoutPane.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Veltabex.Wpf.Interop;
using Veltabex.Wpf.ViewModels;

namespace Veltabex.Wpf.Controls
{
	public class LayoutWindow : WindowEx, ILayoutDockable
	{
		#region Layout

		public Layout Layout { get; internal set; }

		#endregion

		#region Fields

		/// <summary>
		/// Window whose Closing also closes this one; taken from Layout.ParentWindow.
		/// </summary>
		Window _mainWindow;
		/// <summary>
		/// Exists only during a move: created on the first location change, cleared on exit.
		/// </summary>
		DockNavigator _dockNavigator;
		bool _inSizeMove;
		bool _isDragMove;
		/// <summary>
		/// Grab offset inside the window, clamped to its size and kept fixed while the window
		/// follows the cursor.
		/// </summary>
		Point _ptWindow;

		#endregion


		public Window MainWindow
		{
			get { return _mainWindow; }
			// Moves the Closing subscription so only the current main window closes this one.
			protected set
			{
				if (_mainWindow != null)
				{
					_mainWindow.Closing -= _mainWindow_Closing;
				}
				_mainWindow = value;
				if (_mainWindow != null)
				{
					_mainWindow.Closing += _mainWindow_Closing;
				}
			}
		}

		void _mainWindow_Closing(object sender, EventArgs e)
		{
			Close();
		}

		#region Module

		public static readonly DependencyProperty ModuleProperty =
			DependencyProperty.Register("Module", typeof (ModuleItem), typeof (LayoutWindow),
				new PropertyMetadata(OnModuleChanged));

		public ModuleItem Module
		{
			get { return (ModuleItem) GetValue(ModuleProperty); }
			set { SetValue(ModuleProperty, value); }
		}

		/// <summary>
		/// A new module is marked started and its IsShown refreshed; setting null leaves the old
		/// module untouched.
		/// </summary>
		static void OnModuleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var moduleItem = e.NewValue as ModuleItem;
			var window = (LayoutWindow) d;
			if (moduleItem != null)
			{
				moduleItem.IsStarted = true;
				window.UpdateModuleVisibility();
			}
		}

		#endregion


		static LayoutWindow()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (LayoutWindow),
				new FrameworkPropertyMetadata(typeof (LayoutWindow)));
		}

		/// <summary>
		/// Accepts a ModuleItem or a registration id string; the registration's default size is
		/// applied only when a module resolves.
		/// </summary>
		public LayoutWindow(Layout layout, object module)
		{
			Layout = layout;
			MainWindow = Layout.ParentWindow;
			CommandBindings.Add(new CommandBinding(LayoutWindowCommands.Dock, OnDockCommand));
			CommandBindings.Add(new CommandBinding(LayoutWindowCommands.Open, OnOpenWindow));
			IsVisibleChanged += LayoutWindow_IsVisibleChanged;
			InitModule(module);
			if (Module != null)
			{
				Width = Module.ModuleRegistration.DefaultWidth;
				Height = Module.ModuleRegistration.DefaultHeight;
			}
			Focus();
		}

		void LayoutWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			OnStateChanged();
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
		}

		void OnOpenWindow(object sender, ExecutedRoutedEventArgs e)
		{
			var pane = Content as LayoutPane;
			if (pane != null)
			{
				pane.DataContext = e.Parameter;
			}
		}


		~LayoutWindow()
		{
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Unsubscribes first so the main window no longer closes this one; the module is
			// stopped after the base handler runs.
			MainWindow = null;
			base.OnClosing(e);
			if (Module != null)
			{
				Module.IsStarted = false;
			}
		}

		void OnDockCommand(object sender, ExecutedRoutedEventArgs e)
		{
			new DockNavigator().StartDocking(this);
		}


		public override void OnApplyTemplate()
		{

			base.OnApplyTemplate();
		}


		/// <summary>
		/// An id with no matching registration, or any other type, leaves Module null.
		/// </summary>
		protected void InitModule(object module)
		{
			var moduleItem = module as ModuleItem;
			if (moduleItem == null && module is string)
			{
				var id = module as string;
				var moduleRegistration = Layout.ModuleRegistrations.
					FirstOrDefault(x => x.Id == id);
				if (moduleRegistration != null)
				{
					moduleItem = new ModuleItem(moduleRegistration);
				}
			}
			Module = moduleItem;
		}


		public LayoutWindow Undock()
		{
			return this;
		}

		/// <summary>
		/// Module is cleared before the pane takes it, so the window no longer holds it.
		/// </summary>
		public LayoutPane Detach()
		{
			var pane = new LayoutPane();
			pane.Init(Layout);
			var module = Module;
			Module = null;
			pane.ViewModel.CurrentModule = module;
			return pane;
		}

		protected override void OnStateChanged(EventArgs e)
		{
			base.OnStateChanged(e);
			OnStateChanged();
		}

		public void OnStateChanged()
		{
			UpdateModuleVisibility();
		}

		#region Moving

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			// Docking starts only while a move is in progress and Helper is set.
			if (_inSizeMove && Helper != null)
			{
				if (_dockNavigator == null)
				{
					_dockNavigator = new DockNavigator();
					_dockNavigator.StartDocking(this);
				}
			}
		}

		protected override void WndProcHook_OnEnterSizeMove()
		{
			_inSizeMove = true;
		}

		protected override void WndProcHook_OnExitSizeMove()
		{
			_inSizeMove = false;
			if (_dockNavigator != null)
			{
				_dockNavigator.StopDocking();
				_dockNavigator = null;
			}
		}
		#endregion

		#region Shown

		/// <summary>
		/// Only a started module is updated; IsShown is true unless the window is minimized.
		/// </summary>
		protected void UpdateModuleVisibility()
		{
			if (Module != null && Module.IsStarted)
			{
				Module.IsShown = WindowState != WindowState.Minimized;
			}
		}

		#endregion


		/// <summary>
		/// Starts a mouse-driven move that runs the same hooks as a native size-move; does nothing
		/// if already dragging or if capture fails. The offset is clamped, e.g. (-10, 300) in a
		/// 400x200 window becomes (0, 200).
		/// </summary>
		public void StartDocking(Point ptWindow)
		{
			if (!_isDragMove)
			{
				if (CaptureMouse())
				{
					_isDragMove = true;
					WndProcHook_OnEnterSizeMove();
					_ptWindow = ptWindow;
					if (_ptWindow.X > Width)
						_ptWindow.X = Width;
					if (_ptWindow.X < 0)
						_ptWindow.X = 0;
					if (_ptWindow.Y > Height)
						_ptWindow.Y = Height;
					if (_ptWindow.Y < 0)
						_ptWindow.Y = 0;
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_isDragMove)
			{
				// Cursor position goes through DpiHelper, then the grab offset is subtracted so
				// that point stays under the cursor.
				var helper = new DpiHelper(this);
				var ptm = helper.FromScreen(NativeWindowHelper.GetCursorPos());
				Left = ptm.X - _ptWindow.X;
				Top = ptm.Y - _ptWindow.Y;
			}
		}

		/// <summary>
		/// Losing capture ends the drag and the docking session.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
			if (_isDragMove)
			{
				_isDragMove = false;
				WndProcHook_OnExitSizeMove();
			}
		}

		/// <summary>
		/// Releasing capture triggers OnLostMouseCapture, which finishes the drag.
		/// </summary>
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			if (_isDragMove)
			{
				ReleaseMouseCapture();
			}
		}
	}
}
