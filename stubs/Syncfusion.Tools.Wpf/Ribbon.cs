// Stand-in for the ribbon items of Syncfusion.Tools.Wpf (RibbonButton, RibbonCheckBox,
// QuickAccessToolBar): a button showing its Label, a check box, and a tool bar that holds them.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>A button whose Label is its caption; the icons show only when made visible.</summary>
    public class RibbonButton : Button
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(string), typeof(RibbonButton), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty SmallIconProperty = DependencyProperty.Register(
            "SmallIcon", typeof(ImageSource), typeof(RibbonButton), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty LargeIconProperty = DependencyProperty.Register(
            "LargeIcon", typeof(ImageSource), typeof(RibbonButton), new PropertyMetadata(null, OnLookChanged));

        public static readonly DependencyProperty IsSmallImageVisibleProperty = DependencyProperty.Register(
            "IsSmallImageVisible", typeof(bool), typeof(RibbonButton), new PropertyMetadata(true, OnLookChanged));

        public static readonly DependencyProperty IsLargeImageVisibleProperty = DependencyProperty.Register(
            "IsLargeImageVisible", typeof(bool), typeof(RibbonButton), new PropertyMetadata(true, OnLookChanged));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ImageSource SmallIcon
        {
            get { return (ImageSource)GetValue(SmallIconProperty); }
            set { SetValue(SmallIconProperty, value); }
        }

        public ImageSource LargeIcon
        {
            get { return (ImageSource)GetValue(LargeIconProperty); }
            set { SetValue(LargeIconProperty, value); }
        }

        public bool IsSmallImageVisible
        {
            get { return (bool)GetValue(IsSmallImageVisibleProperty); }
            set { SetValue(IsSmallImageVisibleProperty, value); }
        }

        public bool IsLargeImageVisible
        {
            get { return (bool)GetValue(IsLargeImageVisibleProperty); }
            set { SetValue(IsLargeImageVisibleProperty, value); }
        }

        private static void OnLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RibbonButton)d).Compose();
        }

        /// <summary>The caption is the Label, after the icon that is set and made visible.</summary>
        private void Compose()
        {
            ImageSource icon = IsLargeImageVisible && LargeIcon != null ? LargeIcon
                : (IsSmallImageVisible && SmallIcon != null ? SmallIcon : null);
            if (icon == null)
            {
                Content = Label;
                return;
            }
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new System.Windows.Controls.Image { Source = icon, Height = icon == LargeIcon ? 32 : 16 });
            panel.Children.Add(new TextBlock { Text = Label, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 0, 0) });
            Content = panel;
        }
    }

    /// <summary>A check box for a ribbon or menu.</summary>
    public class RibbonCheckBox : CheckBox
    {
    }

    /// <summary>The tool bar of quick-access buttons above the window's tabs.</summary>
    public class QuickAccessToolBar : ToolBar
    {
    }
}
