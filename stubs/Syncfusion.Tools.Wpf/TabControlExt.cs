// Stand-in for Syncfusion.Windows.Tools.Controls.TabControlExt and TabItemExt (Syncfusion.Tools.Wpf):
// the suite's tab control and tab. Besides what WPF's TabControl has, a tab is moved by dragging its
// header onto another tab's header; TabItemsReordered then tells the window the order changed.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    public class TabControlExt : TabControl
    {
        private const string DragFormat = "Syncfusion.TabItemExt";

        private TabItem dragItem;
        private Point dragStart;

        public TabControlExt()
        {
            this.AllowDrop = true;
        }

        /// <summary>Raised after a dragged tab was put at its new place.</summary>
        public event EventHandler TabItemsReordered;

        /// <summary>The tab whose header holds the element, when that tab belongs to this control.</summary>
        private TabItem HeaderOf(object source)
        {
            var element = source as DependencyObject;
            while (element != null && !(element is TabItem))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            var tab = element as TabItem;
            return tab != null && ItemsControlFromItemContainer(tab) == this ? tab : null;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            this.dragItem = this.HeaderOf(e.OriginalSource);
            this.dragStart = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (this.dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(this) - this.dragStart;
            if (Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                TabItem item = this.dragItem;
                this.dragItem = null;
                DragDrop.DoDragDrop(item, new DataObject(DragFormat, item), DragDropEffects.Move);
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            var source = e.Data.GetData(DragFormat) as TabItem;
            TabItem target = this.HeaderOf(e.OriginalSource);
            if (source == null || target == null || source == target || !this.Items.Contains(source) || !this.Items.Contains(target))
            {
                return;
            }
            int index = this.Items.IndexOf(target);
            this.Items.Remove(source);
            this.Items.Insert(index, source);
            this.SelectedItem = source;
            e.Handled = true;
            if (this.TabItemsReordered != null)
            {
                this.TabItemsReordered(this, EventArgs.Empty);
            }
        }
    }

    public class TabItemExt : TabItem
    {
    }
}
