// Stand-in for Syncfusion.Windows.Shared.IntegerTextBox (Syncfusion.Shared.Wpf): a TextBox that edits
// a nullable whole number. Typing a number sets Value; setting Value shows it.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    public class IntegerTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(long?), typeof(IntegerTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool typing;

        public long? Value
        {
            get { return (long?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (IntegerTextBox)d;
            if (box.typing)
                return;
            box.typing = true;
            box.Text = box.Value.HasValue ? box.Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            box.typing = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (typing)
                return;
            long parsed;
            typing = true;
            // Text that is not a whole number is left in the box with Value unchanged. The real
            // IntegerTextBox keeps such characters from being typed.
            if (long.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out parsed))
                Value = parsed;
            else if (Text.Length == 0)
                Value = null;
            typing = false;
        }
    }
}
