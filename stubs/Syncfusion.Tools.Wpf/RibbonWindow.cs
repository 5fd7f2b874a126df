// Stand-in for Syncfusion.Windows.Tools.Controls.RibbonWindow (Syncfusion.Tools.Wpf): the suite's
// window with a ribbon-styled frame. The console's windows use only what a WPF Window has.
using System.Windows;

namespace Syncfusion.Windows.Tools.Controls
{
    public class RibbonWindow : Window
    {
    }
}
