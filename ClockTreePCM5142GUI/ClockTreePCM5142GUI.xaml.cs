/*
 * A WPF window that stores the property accessor it is given at construction and closes itself
 * when its click handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Timers;

using CalteZa.Gde;
namespace ControlConsole {
    /// <summary>
    /// Interaction logic for ClockTreePCM5142GUI.xaml
    /// </summary>
    public partial class ClockTreePCM5142GUI : Window {
        private IPropertyAccess prop;

        public ClockTreePCM5142GUI(IPropertyAccess pAccess) {
            InitializeComponent();

            prop = pAccess;
        }
        private void BtnCloseClick(object sender, RoutedEventArgs e) {
            // Closing the window raises its Closing and Closed events.
            this.Close();
        }
    }
}
