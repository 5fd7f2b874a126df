using System.Windows;
using System.Windows.Controls.Primitives;

namespace ControlConsole
{
    /// <summary>
    /// An on/off switch. The callers read and set IsChecked and listen to Checked and Unchecked,
    /// which it keeps from ToggleButton; it shows its state as "ON" or "OFF".
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
        public ToggleSwitch()
        {
            IsChecked = false;
            MinWidth = 50;
            Content = "OFF";
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            Content = "ON";
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            Content = "OFF";
            base.OnUnchecked(e);
        }
    }
}
