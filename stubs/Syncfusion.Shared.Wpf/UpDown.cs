// Stand-in for Syncfusion.Windows.Shared.UpDown (Syncfusion.Shared.Wpf): a number box with up and down
// buttons. The buttons, the Up/Down keys and typing a number change Value by Step; every change of
// Value raises ValueChanged.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
    public class UpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(UpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty StepProperty = DependencyProperty.Register(
            "Step", typeof(double), typeof(UpDown), new PropertyMetadata(1.0));

        private readonly TextBox box = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private bool typing;

        public UpDown()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(box, 2);
            grid.Children.Add(box);
            grid.Children.Add(MakeButton("\u25B2", 0, 1));
            grid.Children.Add(MakeButton("\u25BC", 1, -1));
            Content = grid;
            box.TextChanged += BoxTextChanged;
            box.PreviewKeyDown += BoxPreviewKeyDown;
        }

        /// <summary>Raised after Value changes, whether typed, stepped or set from code.</summary>
        public event PropertyChangedCallback ValueChanged;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        private RepeatButton MakeButton(string glyph, int row, int direction)
        {
            var button = new RepeatButton { Content = glyph, FontSize = 6, Padding = new Thickness(2, 0, 2, 0), Focusable = false };
            Grid.SetColumn(button, 1);
            Grid.SetRow(button, row);
            // Stepping has no bounds in this stub. The real UpDown holds Value between its
            // MinValue and MaxValue.
            button.Click += (s, e) => Value = (Value ?? 0) + direction * Step;
            return button;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (UpDown)d;
            if (!upDown.typing)
            {
                upDown.typing = true;
                upDown.box.Text = upDown.Value.HasValue ? upDown.Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
                upDown.typing = false;
            }
            if (upDown.ValueChanged != null)
                upDown.ValueChanged(d, e);
        }

        private void BoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (typing)
                return;
            double parsed;
            // Text that does not parse, including empty text, leaves Value as it was while the
            // text stays in the box.
            if (double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed))
            {
                typing = true;
                Value = parsed;
                typing = false;
            }
        }

        private void BoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Value = (Value ?? 0) + (e.Key == Key.Up ? Step : -Step);
                e.Handled = true;
            }
        }
    }
}
