/*
 * About dialog that shows the assembly version and opens links through a command bound from its
 * XAML; a nested RelayCommand adapts a typed action to ICommand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Reflection;
using static WpfApp1.MainWindow;

namespace WpfApp1
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            // Setting the window as its own DataContext lets XAML bindings reach OpenLinkCommand.
            this.DataContext = this;
            VersionText.Text = GetAppVersion(); // Set version
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close(); // Close the window
        }
       
        /// <summary>
        /// A new command object is built on every read of the property.
        /// </summary>
        public ICommand OpenLinkCommand => new RelayCommand<string>(OpenLink);

        private void OpenLink(string url)
        {
            try
            {
                // With UseShellExecute the system opens the string with its default handler, such
                // as a browser for a web address; any failure is shown in a message box.
                Process.Start(new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось открыть ссылку: " + ex.Message);
            }
        }
        /// <summary>
        /// Always executable and never raises CanExecuteChanged; Execute casts its parameter to T,
        /// so a parameter of another type throws InvalidCastException.
        /// </summary>
        public class RelayCommand<T> : ICommand
        {
            private readonly Action<T> _execute;

            public RelayCommand(Action<T> execute)
            {
                _execute = execute;
            }

            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) => _execute((T)parameter);
            public event EventHandler CanExecuteChanged;
        }
        public static string GetAppVersion()
        {
            // Get the version from the application assembly
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            // Format the version (e.g. v1.0.0)
            return $"v{version.Major}.{version.Minor}.{version.Build}";
        }
    }
}
