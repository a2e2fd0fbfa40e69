/*
 * Example window. OnNotify opens a new 280 by 110 NotifWindow with a title and a line of text, and
 * shows it straight away.
 */
using System.Windows;
using Veltabex.Wpf.Controls;

namespace Veltabex.Wpf.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call creates and shows another window. This code never reuses or closes earlier
        /// ones.
        /// </summary>
        void OnNotify(object sender, RoutedEventArgs e)
        {
            new NotifWindow
            {
                TitleBar = "Veltabex.Wpf",
                Content = "A notification slides in at the screen's edge.",
                Width = 280,
                Height = 110
            }.Show();
        }
    }
}
