using System.Windows.Forms;

namespace SnooperMultiChannel
{
    /// <summary>
    /// A FlowLayoutPanel drawn double-buffered to cut flicker on redraw.
    /// </summary>
    public class CustomFlowLayoutPanel : FlowLayoutPanel
    {
        public CustomFlowLayoutPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
