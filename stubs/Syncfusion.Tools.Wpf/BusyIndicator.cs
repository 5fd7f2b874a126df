// Stand-in for Syncfusion.Windows.Tools.Controls.BusyIndicator (Syncfusion.Tools.Wpf): a running
// progress bar between a Header and a LoadingDescription.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(BusyIndicator), new PropertyMetadata(null, OnTextChanged));

        public static readonly DependencyProperty LoadingDescriptionProperty = DependencyProperty.Register(
            "LoadingDescription", typeof(string), typeof(BusyIndicator), new PropertyMetadata(null, OnTextChanged));

        private readonly ContentPresenter header = new ContentPresenter { HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(4) };
        private readonly TextBlock description = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) };

        public BusyIndicator()
        {
            var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8) };
            panel.Children.Add(header);
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 14, MinWidth = 160 });
            panel.Children.Add(description);
            Content = panel;
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string LoadingDescription
        {
            get { return (string)GetValue(LoadingDescriptionProperty); }
            set { SetValue(LoadingDescriptionProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (BusyIndicator)d;
            indicator.header.Content = indicator.Header;
            indicator.description.Text = indicator.LoadingDescription;
        }
    }
}
