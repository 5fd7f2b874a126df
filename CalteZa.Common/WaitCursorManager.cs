/*
 * Shows the wait cursor on a control for the lifetime of a using block. Dispose restores the
 * cursor the control had at construction.
 */
using System.Windows.Forms;

namespace CalteZa.Common {

    public class WaitCursorManager : System.IDisposable
    {
        Control ctrl;
        Cursor saveCursor;

        public WaitCursorManager(Control c)
        {
            ctrl = c;
            // The cursor is saved before it is replaced, so Dispose can put back whatever cursor
            // the control had, not just the default one.
            saveCursor = ctrl.Cursor;
            ctrl.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            ctrl.Cursor = saveCursor;
        }
    }

}
