// Stand-in for Syncfusion.Windows.Shared.MaskedTextBox (Syncfusion.Shared.Wpf): a TextBox whose Mask
// limits what may be typed. In the mask, 'A' takes a letter or digit, '0' and '9' a digit, and any
// other character stands for itself and is put in as the text reaches it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            "Mask", typeof(string), typeof(MaskedTextBox), new PropertyMetadata(string.Empty, OnMaskChanged));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (MaskedTextBox)d;
            string mask = box.Mask ?? string.Empty;
            box.MaxLength = mask.Length;
            if (box.Text.Length > mask.Length)
                box.Text = box.Text.Substring(0, mask.Length);
        }

        private static bool Fits(char maskChar, char c)
        {
            switch (maskChar)
            {
                case 'A': return char.IsLetterOrDigit(c);
                case '0':
                case '9': return char.IsDigit(c);
                default: return c == maskChar;
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string mask = Mask ?? string.Empty;
            if (mask.Length > 0)
            {
                foreach (char c in e.Text)
                {
                    int pos = SelectionStart;
                    if (pos >= mask.Length)
                        break;
                    string text = Text.Remove(pos, SelectionLength);
                    // Literal characters of the mask are put in on their own before the typed one.
                    while (pos < mask.Length && mask[pos] != 'A' && mask[pos] != '0' && mask[pos] != '9' && c != mask[pos])
                    {
                        text = text.Insert(pos, mask[pos].ToString());
                        pos++;
                    }
                    if (pos < mask.Length && Fits(mask[pos], c))
                    {
                        text = text.Insert(pos, c.ToString());
                        pos++;
                    }
                    if (text.Length > mask.Length)
                        text = text.Substring(0, mask.Length);
                    Text = text;
                    CaretIndex = pos;
                }
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }
    }
}
