// Stand-in for Syncfusion.Windows.Shared.DoubleTextBox (Syncfusion.Shared.Wpf): a TextBox that edits
// a nullable double between MinValue and MaxValue, shown with NumberDecimalDigits decimals. Typing a
// number sets Value; Up/Down step it by Step; every change of Value raises ValueChanged.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
    public class DoubleTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(DoubleTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            "MinValue", typeof(double), typeof(DoubleTextBox), new PropertyMetadata(double.MinValue, OnLimitChanged));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            "MaxValue", typeof(double), typeof(DoubleTextBox), new PropertyMetadata(double.MaxValue, OnLimitChanged));

        public static readonly DependencyProperty StepProperty = DependencyProperty.Register(
            "Step", typeof(double), typeof(DoubleTextBox), new PropertyMetadata(1.0));

        public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register(
            "NumberDecimalDigits", typeof(int), typeof(DoubleTextBox), new PropertyMetadata(2, OnLimitChanged));

        private bool typing;

        /// <summary>Raised after Value changes, whether typed, stepped or set from code.</summary>
        public event PropertyChangedCallback ValueChanged;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public int NumberDecimalDigits
        {
            get { return (int)GetValue(NumberDecimalDigitsProperty); }
            set { SetValue(NumberDecimalDigitsProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var box = (DoubleTextBox)d;
            if (value == null)
                return null;
            double v = (double)value;
            return Math.Max(box.MinValue, Math.Min(box.MaxValue, v));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (DoubleTextBox)d;
            if (!box.typing)
                box.ShowValue();
            if (box.ValueChanged != null)
                box.ValueChanged(d, e);
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (DoubleTextBox)d;
            box.CoerceValue(ValueProperty);
            box.ShowValue();
        }

        private void ShowValue()
        {
            typing = true;
            Text = Value.HasValue ? Value.Value.ToString("F" + Math.Max(0, NumberDecimalDigits), CultureInfo.CurrentCulture) : string.Empty;
            typing = false;
        }

        private void Commit()
        {
            ShowValue();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (typing)
                return;
            double parsed;
            // This stub lets any character be typed. Text that is not a number stays in the box
            // with Value unchanged until Enter or loss of focus shows Value again. The real
            // DoubleTextBox keeps non-numeric characters from being typed.
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed))
            {
                typing = true;
                Value = parsed;
                typing = false;
            }
            else if (Text.Length == 0)
            {
                typing = true;
                Value = null;
                typing = false;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value = (Value ?? 0) + (e.Key == Key.Up ? Step : -Step);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                Commit();
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            Commit();
            base.OnLostKeyboardFocus(e);
        }
    }
}
