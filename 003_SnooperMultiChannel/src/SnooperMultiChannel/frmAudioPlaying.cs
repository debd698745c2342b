using System.Windows.Forms;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Shown while listening to a channel; the caller ends listening when this closes.
    /// </summary>
    partial class frmAudioPlaying : Form
    {
        public frmAudioPlaying()
        {
            InitializeComponent();
        }
    }
}
