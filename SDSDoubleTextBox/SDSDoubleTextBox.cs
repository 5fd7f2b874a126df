using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ControlConsole
{
    /// <summary>
    /// A text box that holds a double between Minimum and Maximum, shown with a format string.
    /// Typing a number sets Value and raises ValueChanged; the text is rewritten in the format when
    /// focus leaves or Enter is pressed. Up and Down step the value by Increment unless IsReadOnly.
    /// </summary>
    public class SDSDoubleTextBox : TextBox
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(SDSDoubleTextBox));

        private double current;
        private double minimum = double.MinValue;
        private double maximum = double.MaxValue;
        private string format = "0.###";
        /// <summary>
        /// Set while the text box writes its own text, so that the write isn't read back as typing.
        /// </summary>
        private bool settingText;

        public SDSDoubleTextBox()
        {
            Increment = 1;
            ShowValue();
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double Increment { get; set; }

        public double Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                Value = current;
            }
        }

        public double Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                Value = current;
            }
        }

        /// <summary>
        /// The value, kept between Minimum and Maximum. Setting it rewrites the text.
        /// </summary>
        public double Value
        {
            get { return current; }
            set
            {
                ChangeValue(value);
                ShowValue();
            }
        }

        /// <summary>
        /// Sets the range, the step of the Up and Down keys, the display format and then the value.
        /// </summary>
        public void Setup(double val, double min, double max, double step, string fmt)
        {
            minimum = min;
            maximum = max;
            Increment = step;
            format = fmt;
            Value = val;
        }

        private void ChangeValue(double newValue)
        {
            newValue = Math.Max(minimum, Math.Min(maximum, newValue));
            double oldValue = current;
            current = newValue;
            if (oldValue != newValue)
            {
                RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, ValueChangedEvent));
            }
        }

        private void ShowValue()
        {
            settingText = true;
            Text = current.ToString(format, CultureInfo.CurrentCulture);
            settingText = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double typed;
            if (!settingText && double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed))
            {
                ChangeValue(typed);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!IsReadOnly && (e.Key == Key.Up || e.Key == Key.Down))
            {
                Value = current + (e.Key == Key.Up ? Increment : -Increment);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                ShowValue();
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            ShowValue();
            base.OnLostFocus(e);
        }
    }
}
