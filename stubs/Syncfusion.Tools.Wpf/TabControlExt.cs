// Stand-in for Syncfusion.Windows.Tools.Controls.TabControlExt and TabItemExt (Syncfusion.Tools.Wpf):
// the suite's tab control and tab. The console uses only what WPF's TabControl and TabItem have.
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
    public class TabControlExt : TabControl
    {
    }

    public class TabItemExt : TabItem
    {
    }
}
