/*
 * Holds a pane's modules and tracks which one is current, keeping the current module inside
 * Modules and started. Setting CurrentModule adds a missing module, sets IsStarted, and raises
 * PropertyChanged only when the value changes. When Modules loses the current module, the
 * collection handler falls back to the first remaining module, or null.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Veltabex.Wpf.ViewModels
{
    public class LayoutPaneViewModel : INotifyPropertyChanged
    {
        ModuleItem _currentModule;

        public LayoutPaneViewModel()
        {
            Modules.CollectionChanged += Modules_CollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<ModuleItem> Modules { get; } = new ObservableCollection<ModuleItem>();

        /// <summary>
        /// A module that is not in Modules is added; the current module is started.
        /// </summary>
        public ModuleItem CurrentModule
        {
            get { return _currentModule; }
            set
            {
                if (value != null)
                {
                    if (!Modules.Contains(value))
                    {
                        // The CollectionChanged raised here finds _currentModule still present, so
                        // it changes nothing.
                        Modules.Add(value);
                    }
                    value.IsStarted = true;
                }
                // IsStarted is set above even when the value equals the current one.
                if (_currentModule != value)
                {
                    _currentModule = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentModule)));
                }
            }
        }

        void Modules_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_currentModule != null && !Modules.Contains(_currentModule))
            {
                // Removing the last module sets CurrentModule to null.
                CurrentModule = Modules.FirstOrDefault();
            }
        }
    }
}
