using System.Windows.Forms;

namespace SnooperMultiChannel
{
    /// <summary>
    /// Asks for the password; the caller compares edtPassword with the stored one.
    /// </summary>
    partial class frmPassword : Form
    {
        public frmPassword()
        {
            InitializeComponent();
        }
    }
}
