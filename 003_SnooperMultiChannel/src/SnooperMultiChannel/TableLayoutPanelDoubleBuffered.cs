/*
 * Panel that turns on the protected DoubleBuffered setting, which reduces repaint flicker.
 */
using System.Windows.Forms;

namespace SnooperMultiChannel
{
    public class TableLayoutPanelDoubleBuffered : TableLayoutPanel
    {
        public TableLayoutPanelDoubleBuffered()
        {
            this.DoubleBuffered = true;
        }

    }
}
