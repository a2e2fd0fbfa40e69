/*
 * Wraps one module registration with content created lazily and two flags, IsStarted and IsShown,
 * which notify only when they change. LayoutPaneViewModel sets IsStarted when the item becomes its
 * pane's current module.
 */
using System.ComponentModel;
using Veltabex.Wpf.Models;

namespace Veltabex.Wpf.ViewModels
{
    public class ModuleItem : INotifyPropertyChanged
    {
        object _content;
        bool _isStarted;
        bool _isShown;

        public ModuleItem(IModuleRegistration moduleRegistration)
        {
            ModuleRegistration = moduleRegistration;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IModuleRegistration ModuleRegistration { get; }

        /// <summary>
        /// Made on first read and kept, so the module keeps its state when it moves between a pane and a window.
        /// </summary>
        public object Content
        {
            // If CreateContent returns null, the field stays null and the next read calls
            // CreateContent again.
            get { return _content ?? (_content = ModuleRegistration.CreateContent()); }
        }

        public bool IsStarted
        {
            get { return _isStarted; }
            set { SetFlag(ref _isStarted, value, nameof(IsStarted)); }
        }

        public bool IsShown
        {
            get { return _isShown; }
            set { SetFlag(ref _isShown, value, nameof(IsShown)); }
        }

        /// <summary>
        /// Takes the backing field by ref so both flags share one compare, assign and notify path.
        /// Setting an equal value raises nothing.
        /// </summary>
        void SetFlag(ref bool field, bool value, string propertyName)
        {
            if (field != value)
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
