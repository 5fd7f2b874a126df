using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;



namespace ControlConsole
{
    /// <summary>
    /// Binds a radio button's IsChecked to a string or enum value. The converter parameter is the
    /// value that button stands for.
    /// </summary>
    public class RadioBoolToStringConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Throws if value or parameter is null. The comparison is an exact, case-sensitive
                // string match.
                string RadioButtonValue = value.ToString();
                if (RadioButtonValue.Equals(parameter.ToString()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A checked button pushes its own parameter back to the source; the button the
                // group unchecks leaves the source as it is.
                return true.Equals(value) ? parameter : Binding.DoNothing;
            }
        }
}
