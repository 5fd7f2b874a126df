// Stand-in for Syncfusion.Windows.Forms.Office2007Colors of the paid Syncfusion Windows Forms
// suite: ApplyManagedColors gives the ribbons of a form a "Managed" scheme drawn in one color.
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Syncfusion.Windows.Forms
{
    public static class Office2007Colors
    {
        public static void ApplyManagedColors(Form form, Color color)
        {
            foreach (Control control in form.Controls)
            {
                RibbonControlAdv ribbon = control as RibbonControlAdv;
                if (ribbon != null)
                {
                    ribbon.ManagedColor = color;
                    ribbon.OfficeColorScheme = ToolStripEx.ColorScheme.Managed;
                }
            }
        }
    }
}
