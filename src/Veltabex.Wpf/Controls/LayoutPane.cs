/*
 * A docked pane that hosts a tab list of module items and makes its own LayoutPaneViewModel as
 * DataContext. Its Modules and CurrentModule dependency properties are bound to that view model.
 * Module ids saved in a LayoutPaneModel become module items once the pane is attached with a
 * Layout, and ToModel writes them back as a comma-separated list. Dragging the title bar more than
 * 5 pixels, or dragging a tab out through TabDragger, undocks the pane or one module into a
 * LayoutWindow and hands the drag to it. Title bar placement and visibility are recomputed when
 * collapse state, tab placement or the module collection changes. Each module's IsShown tracks
 * whether it is current and its window is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Veltabex.Wpf.Interop;
using Veltabex.Wpf.Models;
using Veltabex.Wpf.ViewModels;

namespace Veltabex.Wpf.Controls
{
	[ContentProperty("Content")]
	[TemplatePart(Name = "PART_TitleBar", Type = typeof (PaneTitleBar))]
	[TemplatePart(Name = "PART_PaneTabs", Type = typeof (ListBox))]
	public class LayoutPane : LayoutItem, ILayoutDockable
	{
		#region Fields

		/// <summary>
		/// Screen cursor position at title bar mouse-down; OnMouseMove measures drag distance from
		/// it.
		/// </summary>
		Point _ptCapture;
		/// <summary>
		/// Grab point handed to LayoutWindow.StartDocking, taken from the title bar position or
		/// from the tab dragger's mouse-down point.
		/// </summary>
		Point _ptTitleBarScreen;
		/// <summary>
		/// True only from title bar mouse-down until capture is lost, so other captured moves never
		/// start an undock.
		/// </summary>
		bool _isDragCapture;
		TabDragger _tabDragger;
		/// <summary>
		/// Set only around the removal in Undock; if that removal changes CurrentModule, the
		/// outgoing module's IsShown is left to its new window.
		/// </summary>
		bool _isDocking;

		#endregion

		public ListBox Tabs { get; protected set; }

		public PaneTitleBar TitleBar { get; protected set; }

		/// <summary>
		/// Id of the module to select; resolved in OnVisualParentChanged once Layout is set.
		/// </summary>
		public string StartupModuleId { get; set; }

		/// <summary>
		/// Comma-separated module ids, e.g. "a,b", used only to fill an empty Modules list on
		/// attach; ids with no registration are skipped.
		/// </summary>
		public string StartupModules { get; set; }

		public LayoutPaneViewModel ViewModel
		{
			get { return DataContext as LayoutPaneViewModel; }
		}

		#region Constructors

		static LayoutPane()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (LayoutPane),
				new FrameworkPropertyMetadata(typeof (LayoutPane)));
		}

		public LayoutPane()
		{
			Init();
		}

		void Init()
		{
			// The bindings below resolve against DataContext, so replacing it later
			// (LayoutWindow's Open command does) points Modules and CurrentModule at the new
			// object.
			DataContext = new LayoutPaneViewModel();
			SetBinding(ModulesProperty, new Binding("Modules"));
			// TwoWay so a value set on the control, including a coerced one, also reaches the view
			// model.
			SetBinding(CurrentModuleProperty, new Binding("CurrentModule") { Mode = BindingMode.TwoWay });
			CommandBindings.Add(new CommandBinding(LayoutWindowCommands.Close, OnCloseCommand));
			CommandBindings.Add(new CommandBinding(LayoutWindowCommands.Undock, OnUndockCommand));
			CommandBindings.Add(new CommandBinding(LayoutWindowCommands.Open, OnOpenCommand));
			// Gives the read-only title bar properties their first values before any change
			// callback runs.
			InitTitleBarProps();
		}

		void OnOpenCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Parameters that are not an IModuleRegistration are ignored.
			var moduleRegistration = e.Parameter as IModuleRegistration;
			if (moduleRegistration != null)
			{
				ViewModel.CurrentModule = new ModuleItem(moduleRegistration);
			}
		}

		void OnUndockCommand(object sender, ExecutedRoutedEventArgs e)
		{
			Undock();
		}

		/// <summary>
		/// Moves content into a new floating LayoutWindow at the pane's screen position and size. A
		/// tab being dragged is moved first; otherwise the selected tab is moved if the pane holds
		/// two or more modules; otherwise the whole pane is detached and its current module goes to
		/// the window. With three modules and no drag, the selected one leaves and the pane keeps
		/// two.
		/// </summary>
		public LayoutWindow Undock()
		{

			Point pt = PointToScreen(new Point());
			var window = Layout.CreateWindow(null);
			window.WindowStartupLocation = WindowStartupLocation.Manual;
			ModuleItem moduleToUndock = null;
			if (_tabDragger.TrackedTabsItem != null)
			{
				var tabItem = _tabDragger.TrackedTabsItem;
				_tabDragger.StopTracking();
				moduleToUndock = tabItem.Content as ModuleItem;
			}
			if (moduleToUndock == null && ViewModel.Modules.Count > 1)
			{
				moduleToUndock = Tabs.SelectedItem as ModuleItem;
			}
			// One module or nothing selected: the pane leaves its container and its current module
			// moves over.
			if (moduleToUndock == null)
			{
				Detach();
				window.Module = CurrentModule as ModuleItem;
			}
			else
			{
				_isDocking = true;
				ViewModel.Modules.Remove(moduleToUndock);
				window.Module = moduleToUndock;
				_isDocking = false;
			}
			window.Left = pt.X;
			window.Top = pt.Y;
			window.Width = ActualWidth;
			window.Height = ActualHeight;
			// The returned window is used by UndockAndDrag to carry on the drag.
			window.Show();
			window.Activate();
			return window;
		}

		/// <summary>
		/// Closes the current module; if it was the last one, CloseAll removes the pane from the
		/// layout.
		/// </summary>
		void OnCloseCommand(object sender, ExecutedRoutedEventArgs e)
		{
			var currentModule = CurrentModule as ModuleItem;
			RemoveModule(currentModule);
			if (ViewModel.Modules.Count == 0)
			{
				CloseAll();
			}
		}

		/// <summary>
		/// 畫面上的 Module 全部關閉
		/// </summary>
		public void CloseAll()
		{
			// Removes from the front until empty, since RemoveModule changes the collection and a
			// foreach would fail.
			while (ViewModel.Modules.Any())
			{
				RemoveModule(ViewModel.Modules.First());
			}
			Detach();
		}

		/// <summary>
		/// Takes the module out of the pane and clears IsStarted; null does nothing.
		/// </summary>
		void RemoveModule(ModuleItem module)
		{
			if (module != null)
			{
				ViewModel.Modules.Remove(module);
				module.IsStarted = false;
			}
		}

		/// <summary>
		/// Raises LayoutCloseEvent on UIElement content, then asks the nearest ILayoutContainer
		/// found by TreeHelper to close this pane; with none found, only the event is raised.
		/// </summary>
		internal void Detach()
		{
			var uiElement = Content as UIElement;
			if (uiElement != null)
			{
				uiElement.RaiseEvent(new RoutedEventArgs(Layout.LayoutCloseEvent));
			}
			var parent = TreeHelper.FindVisualParent<ILayoutContainer>(this);
			if (parent != null)
			{
				parent.Close(this);
			}
		}

		/// <summary>
		/// The ids are only stored here and become modules when the pane is attached with a Layout.
		/// A null model throws ArgumentNullException.
		/// </summary>
		public LayoutPane(LayoutPaneModel model)
		{
			if (model == null)
				throw new ArgumentNullException();
			StartupModuleId = model.ModuleId;
			StartupModules = model.Modules;
			Init();
		}

		#endregion

		#region Title

		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof (string), typeof (LayoutPane), new PropertyMetadata());

		public string Title
		{
			get { return (string) GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		#endregion


		#region Content

		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register("Content", typeof (object), typeof (LayoutPane),
				new PropertyMetadata(OnContentChanged));
		/// <summary>
		/// Cached result for ParentWindow; cleared whenever the visual parent changes.
		/// </summary>
		private Window _parentWindow;

		public object Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((LayoutPane) d).OnContentChanged(e);
		}

		void OnContentChanged(DependencyPropertyChangedEventArgs e)
		{
		}

		#endregion

		public Layout Layout { get; internal set; }

		public Window ParentWindow
		{
			get
			{
				if (_parentWindow == null)
				{
					_parentWindow = TreeHelper.FindVisualParentEx<Window>(this);
				}
				return _parentWindow;
			}
		}

		/// <summary>
		/// Each re-parenting drops the cached window and, if Layout is set, fills an empty Modules
		/// list and resolves the current module. StartupModuleId is used only while the view model
		/// has no current module; otherwise a CurrentModule still holding a string id is coerced
		/// again now that registrations can be reached.
		/// </summary>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			base.OnVisualParentChanged(oldParent);
			_parentWindow = null;
			if (Layout != null)
			{
				var list = Modules as IList;
				// Only an empty list is filled, so re-parenting a populated pane adds no
				// duplicates.
				if (list != null && list.Count == 0)
				{
					if (StartupModules != null && Layout.ModuleRegistrations != null)
					{
						// Split on commas without trimming; each piece must match a registration
						// id exactly.
						var ids = StartupModules.Split(',');
						foreach (var id in ids)
						{
							var moduleRegistration = Layout.ModuleRegistrations.FirstOrDefault(
								x => x.Id == id);
							if (moduleRegistration != null)
							{
								list.Add(new ModuleItem(moduleRegistration));
							}
						}
					}
				}
				if (ViewModel.CurrentModule == null && StartupModuleId != null)
				{
					// Coercion searches existing modules first, so a startup id also listed in
					// StartupModules selects that same item rather than a new one.
					ViewModel.CurrentModule = OnCurrentModuleCoerceValue(StartupModuleId) as ModuleItem;
				}
				else if (CurrentModule is string)
				{
					ViewModel.CurrentModule = OnCurrentModuleCoerceValue(CurrentModule) as ModuleItem;
				}
			}

		}

		/// <summary>
		/// With modules a and b and b current, this gives ModuleId "b" and Modules "a,b". Throws
		/// when nothing is current; a current value that is not a ModuleItem leaves ModuleId unset.
		/// </summary>
		public override ILayoutItemModel ToModel()
		{
			if (CurrentModule == null)
			{
				throw new Exception("Module not loaded");
			}
			var model = new LayoutPaneModel();
			var module = CurrentModule as ModuleItem;
			if (module != null)
			{
				model.ModuleId = module.ModuleRegistration.Id;
			}
			model.Modules = String.Join(",", Modules.OfType<ModuleItem>().Select(x => x.ModuleRegistration.Id));
			return model;
		}

		/// <summary>
		/// Replaces this pane in its container with a split of this pane and itemToAdd at equal
		/// star sizes; ix 0 puts the new item first, any other value puts it second.
		/// </summary>
		public void Split(LayoutSplitOrientation orientation, int ix, LayoutItem itemToAdd)
		{

			var parent = TreeHelper.FindVisualParentSelfOmit<ILayoutContainer>(this);
			var split = new LayoutSplit();
			split.Orientation = orientation;
			if (ix == 0)
			{
				split.First = itemToAdd;
				split.Second = this;
			}
			else
			{
				split.First = this;
				split.Second = itemToAdd;
			}
			split.FirstSize = new GridLength(50, GridUnitType.Star);
			split.SecondSize = new GridLength(50, GridUnitType.Star);
			parent.Replace(this, split);
		}

		/// <summary>
		/// A template without PART_TitleBar throws. A new TabDragger is made only when the tab
		/// ListBox instance differs, and the old one is disposed.
		/// </summary>
		public override void OnApplyTemplate()
		{
			if (TitleBar != null)
			{
				TitleBar.MouseLeftButtonDown -= titleBar_OnMouseLeftButtonDown;
			}
			TitleBar = Template.FindName("PART_TitleBar", this) as PaneTitleBar;
			if (TitleBar == null)
			{
				throw new Exception("PART_TitleBar not found");
			}
			TitleBar.MouseLeftButtonDown += titleBar_OnMouseLeftButtonDown;
			var tabs = Template.FindName("PART_PaneTabs", this) as ListBox;
			if (Tabs != tabs)
			{
				if (Tabs != null)
				{
					_tabDragger.Dispose();
					_tabDragger = null;
				}
				if (tabs != null)
				{
					_tabDragger = new TabDragger(tabs);
					// A tab dragged out of the list undocks, using the dragger's mouse-down point
					// as the grab point.
					_tabDragger.Undocked += (s, a) =>
					{
						_ptTitleBarScreen = _tabDragger.PtMouseDown;
						UndockAndDrag();
					};
					Tabs = tabs;
				}
			}
			base.OnApplyTemplate();
		}

		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
			// Any loss of capture, including the release in UndockAndDrag or on button up, ends
			// the pending title bar drag.
			_isDragCapture = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (IsMouseCaptured && _isDragCapture)
			{

				var ptScreen = NativeWindowHelper.GetCursorPos();
				double dx = Math.Abs(ptScreen.X - _ptCapture.X);
				double dy = Math.Abs(ptScreen.Y - _ptCapture.Y);
				// Threshold of 5 on either axis: from (100,100), a move to (103,105) undocks and
				// one to (104,104) does not.
				if (dx >= 5 || dy >= 5)
				{
					UndockAndDrag();
				}
			}
		}

		/// <summary>
		/// Capture is released first so the new window's StartDocking can capture the mouse itself.
		/// </summary>
		void UndockAndDrag()
		{
			ReleaseMouseCapture();
			var window = Undock();
			window.StartDocking(_ptTitleBarScreen);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			ReleaseMouseCapture();
			base.OnMouseLeftButtonUp(e);
		}

		void titleBar_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_isDragCapture = true;
			_ptCapture = NativeWindowHelper.GetCursorPos();
			// Position inside the title bar, used as the grab offset in the floating window.
			_ptTitleBarScreen = Mouse.GetPosition(TitleBar);
			CaptureMouse();
		}

		public static LayoutPane Find(DependencyObject child)
		{
			return TreeHelper.FindVisualParent<LayoutPane>(child);
		}

		#region IsCollapsed

		public static readonly DependencyProperty
			IsCollapsedProperty =
				DependencyProperty.Register("IsCollapsed", typeof (bool), typeof (LayoutPane),
					new PropertyMetadata(false, OnIsCollapsedChanged));

		public bool IsCollapsed
		{
			get { return (bool) GetValue(IsCollapsedProperty); }
			set { SetValue(IsCollapsedProperty, value); }
		}

		static void OnIsCollapsedChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((LayoutPane) d).OnIsCollapsedChanged();
		}

		void OnIsCollapsedChanged()
		{
			InitTitleBarProps();
		}

		#endregion


		#region TabsPlacement

		public static readonly DependencyProperty TabsPlacementProperty =
			DependencyProperty.Register("TabsPlacement", typeof (TabsPlacement), typeof (LayoutPane),
				new PropertyMetadata(TabsPlacement.Top, OnTabsPlacementChanged));

		public TabsPlacement TabsPlacement
		{
			get { return (TabsPlacement) GetValue(TabsPlacementProperty); }
			set { SetValue(TabsPlacementProperty, value); }
		}

		static void OnTabsPlacementChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((LayoutPane) d).OnTabsPlacementChanged();
		}

		void OnTabsPlacementChanged()
		{
			InitTitleBarProps();
		}

		#endregion

		#region TitleBarPlacement

		protected static readonly DependencyPropertyKey TitleBarPlacementPropertyKey =
			DependencyProperty.RegisterReadOnly("TitleBarPlacement", typeof (PaneTitleBarPlacement),
				typeof (LayoutPane), new PropertyMetadata());

		public PaneTitleBarPlacement TitleBarPlacement
		{
			get { return (PaneTitleBarPlacement) GetValue(TitleBarPlacementPropertyKey.DependencyProperty); }
			protected set { SetValue(TitleBarPlacementPropertyKey, value); }
		}

		public static DependencyProperty TitleBarPlacementProperty
		{
			get { return TitleBarPlacementPropertyKey.DependencyProperty; }
		}

		#endregion

		#region Init TitleBar Props

		/// <summary>
		/// Placement is set first; both values depend on TabsPlacement, and placement also on
		/// IsCollapsed and the parent split.
		/// </summary>
		protected void InitTitleBarProps()
		{
			InitTitleBarPlacement();
			InitIsTitleVisible();
		}

		protected void InitTitleBarPlacement()
		{
			// A collapsed pane inside a split gets its title bar on the right for horizontal
			// splits and at the bottom otherwise; with no split, tab placement decides.
			if (IsCollapsed)
			{
				var split = TreeHelper.FindVisualParentSelfOmit<LayoutSplit>(this);
				if (split != null)
				{
					TitleBarPlacement = split.Orientation == LayoutSplitOrientation.Horizontal
						? PaneTitleBarPlacement.Right
						: PaneTitleBarPlacement.Bottom;
					return;
				}
			}
			switch (TabsPlacement)
			{
				case TabsPlacement.Top:
					TitleBarPlacement = PaneTitleBarPlacement.TopLeft;
					break;
				case TabsPlacement.Bottom:
					TitleBarPlacement = PaneTitleBarPlacement.TopBottom;
					break;
				default:
					TitleBarPlacement = PaneTitleBarPlacement.Top;
					break;
			}
		}

		#region IsTitleVisible

		static readonly DependencyPropertyKey IsTitleVisiblePropertyKey =
			DependencyProperty.RegisterReadOnly("IsTitleVisible", typeof (bool), typeof (LayoutPane),
				new PropertyMetadata(true));

		public static readonly DependencyProperty
			IsTitleVisibleProperty = IsTitleVisiblePropertyKey.DependencyProperty;

		public bool IsTitleVisible
		{
			get { return (bool) GetValue(IsTitleVisibleProperty); }
			protected set { SetValue(IsTitleVisiblePropertyKey, value); }
		}

		/// <summary>
		/// Title stays visible for top and bottom tabs; for other placements it shows only with
		/// fewer than two modules, e.g. hidden with 2, shown with 0 or 1 or when Modules is not an
		/// IList.
		/// </summary>
		protected void InitIsTitleVisible()
		{
			switch (TabsPlacement)
			{
				case TabsPlacement.Top:
					IsTitleVisible = true;
					break;
				case TabsPlacement.Bottom:
				{
					IsTitleVisible = true;
					break;
				}
				default:
				{
					var list = Modules as IList;
					IsTitleVisible = list != null ? list.Count < 2 : true;
					break;
				}
			}
		}

		#endregion

		#endregion

		#region Modules 

		/// <summary>
		/// Not public; Init binds it to the view model's Modules.
		/// </summary>
		static readonly DependencyProperty ModulesProperty =
			DependencyProperty.Register("Modules", typeof (IEnumerable), typeof (LayoutPane),
				new PropertyMetadata(OnModulesChanged));


		public IEnumerable Modules
		{
			get { return (IEnumerable) GetValue(ModulesProperty); }
			set { SetValue(ModulesProperty, value); }
		}

		static void OnModulesChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((LayoutPane) d).OnModulesChanged(e);
		}

		/// <summary>
		/// Moves the CollectionChanged subscription to the new collection, so only the current one
		/// updates title state; collections without change notification are not observed.
		/// </summary>
		void OnModulesChanged(DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				var old = e.OldValue as INotifyCollectionChanged;
				if (old != null)
				{
					old.CollectionChanged -= Modules_CollectionChanged;
				}
			}
			if (e.NewValue != null)
			{
				var value = e.NewValue as INotifyCollectionChanged;
				if (value != null)
				{
					value.CollectionChanged += Modules_CollectionChanged;
				}
			}
		}

		/// <summary>
		/// Recomputes title state on every change since visibility depends on the count; an added
		/// module is shown only if it is already current.
		/// </summary>
		void Modules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			InitTitleBarProps();
			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems.OfType<ModuleItem>())
				{
					item.IsShown = CurrentModule == item;
				}
			}
		}

		#endregion

		#region CurrentModule

		/// <summary>
		/// Typed object so it can hold a ModuleItem or a string id; the coerce callback turns ids
		/// into items.
		/// </summary>
		public static readonly DependencyProperty
			CurrentModuleProperty =
				DependencyProperty.Register("CurrentModule", typeof (object), typeof (LayoutPane),
					new PropertyMetadata(null, OnCurrentModuleChanged, OnCurrentModuleCoerceValue));

		public object CurrentModule
		{
			get { return GetValue(CurrentModuleProperty); }
			set { SetValue(CurrentModuleProperty, value); }
		}

		static void OnCurrentModuleChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((LayoutPane) d).OnCurrentModuleChanged(e);
		}

		/// <summary>
		/// Refreshes IsShown for the outgoing and incoming modules; the outgoing one is skipped
		/// while _isDocking is set.
		/// </summary>
		void OnCurrentModuleChanged(DependencyPropertyChangedEventArgs e)
		{
			var oldModuleItem = e.OldValue as ModuleItem;
			if (oldModuleItem != null)
			{
				if (!_isDocking)
				{
					UpdateIsShown(oldModuleItem);
				}
			}
			var newModuleItem = e.NewValue as ModuleItem;
			if (newModuleItem != null)
			{
				UpdateIsShown(newModuleItem);
			}
		}

		private static object OnCurrentModuleCoerceValue(DependencyObject d, object baseValue)
		{
			return ((LayoutPane) d).OnCurrentModuleCoerceValue(baseValue);
		}

		/// <summary>
		/// Resolves a string id first against ModuleItems already in Modules, then against Layout's
		/// registrations by making a new ModuleItem. Anything else, including an unmatched id, is
		/// returned as is, so CurrentModule can stay a string.
		/// </summary>
		private object OnCurrentModuleCoerceValue(object baseValue)
		{
			var moduleId = baseValue as string;
			if (moduleId != null)
			{
				if (Modules != null)
				{
					var moduleItem =
						Modules.OfType<ModuleItem>().FirstOrDefault(x => x.ModuleRegistration.Id == moduleId);
					if (moduleItem != null)
						return moduleItem;
				}
				if (Layout != null && Layout.ModuleRegistrations != null)
				{
					var moduleRegistration =
						Layout.ModuleRegistrations.FirstOrDefault(x => x.Id == moduleId);
					if (moduleRegistration != null)
					{
						return new ModuleItem(moduleRegistration);
					}
				}
			}
			return baseValue;
		}

		#endregion


		/// <summary>
		/// Only stores the layout; modules are loaded later, in OnVisualParentChanged.
		/// </summary>
		public override void Init(Layout layout)
		{
			Layout = layout;
		}

		/// <summary>
		/// A pane has no child layout items.
		/// </summary>
		public override IEnumerable<LayoutItem> Items
		{
			get
			{
				yield break;
			}
		}

		public override void UpdateIsShown()
		{
			if (Modules != null)
			{
				foreach (var module in ViewModel.Modules)
				{
					UpdateIsShown(module);
				}
			}
		}

		/// <summary>
		/// A module is shown only if it is current, the layout reports IsShown, and the parent
		/// window exists, is visible and is not minimized.
		/// </summary>
		void UpdateIsShown(ModuleItem module)
		{
			bool visible = ParentWindow != null &&
						   ParentWindow.IsVisible &&
						   ParentWindow.WindowState != WindowState.Minimized;
			module.IsShown = visible &&
							 Layout.IsShown &&
							 CurrentModule == module;

		}


	}
}
