// Stand-in for Syncfusion.Windows.Tools.Controls.DockingManager (Syncfusion.Tools.Wpf): its children
// are shown as documents, one tab each, titled by the attached Header. Selecting a tab makes that
// child the ActiveWindow and raises ActiveWindowChanged with the old and new child.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
    public enum DockState
    {
        Dock,
        Float,
        Hidden,
        AutoHidden,
        Document
    }

    public class DockingManager : TabControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached(
            "Header", typeof(object), typeof(DockingManager), new PropertyMetadata(null));

        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached(
            "State", typeof(DockState), typeof(DockingManager), new PropertyMetadata(DockState.Dock));

        public static readonly DependencyProperty ActiveWindowProperty = DependencyProperty.Register(
            "ActiveWindow", typeof(FrameworkElement), typeof(DockingManager), new PropertyMetadata(null, OnActiveWindowChanged));

        public static readonly DependencyProperty UseDocumentContainerProperty = DependencyProperty.Register(
            "UseDocumentContainer", typeof(bool), typeof(DockingManager), new PropertyMetadata(false));

        /// <summary>Raised when another child becomes the active one.</summary>
        public event PropertyChangedCallback ActiveWindowChanged;

        public FrameworkElement ActiveWindow
        {
            get { return (FrameworkElement)GetValue(ActiveWindowProperty); }
            set { SetValue(ActiveWindowProperty, value); }
        }

        public bool UseDocumentContainer
        {
            get { return (bool)GetValue(UseDocumentContainerProperty); }
            set { SetValue(UseDocumentContainerProperty, value); }
        }

        public static object GetHeader(DependencyObject obj)
        {
            return obj.GetValue(HeaderProperty);
        }

        public static void SetHeader(DependencyObject obj, object value)
        {
            obj.SetValue(HeaderProperty, value);
        }

        public static DockState GetState(DependencyObject obj)
        {
            return (DockState)obj.GetValue(StateProperty);
        }

        public static void SetState(DependencyObject obj, DockState value)
        {
            obj.SetValue(StateProperty, value);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var tab = element as TabItem;
            var child = item as DependencyObject;
            if (tab != null && child != null && tab != child)
            {
                tab.Header = GetHeader(child);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            ActiveWindow = SelectedItem as FrameworkElement;
        }

        private static void OnActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            if (manager.ActiveWindowChanged != null)
            {
                manager.ActiveWindowChanged(d, e);
            }
        }
    }
}
