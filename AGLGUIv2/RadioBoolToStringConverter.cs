using Converters = System.Windows.Data;
using System;
using System.Globalization;

namespace ControlConsole
{
    /// <summary>
    /// Checks a radio button when the bound value's text equals the ConverterParameter text, for
    /// example value "Compression" with parameter "Compression" gives true.
    /// </summary>
    public class RadioBoolToStringConverter : Converters.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string boolparam = value.ToString();
            if (boolparam == parameter.ToString())
                return true;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A checked button pushes its parameter; the button the group unchecks leaves the
            // bound value as it is.
            return true.Equals(value) ? parameter : Converters.Binding.DoNothing;
        }
    }
}
